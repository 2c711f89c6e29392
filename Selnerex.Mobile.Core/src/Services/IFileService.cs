/*
 * Remote file operations: send one file, post a list, fetch files for one entity id with an entity
 * name and app id, or fetch them by several ids. Resend treats null results as failures.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IFileService
    {
        Task<File> SendFile(File file);
        Task<List<File>> GetFileByEntityId(System.Guid EntityId, string Entity, int app);
        Task<List<File>> PostCollection(List<File> files);
        Task<List<File>> GetFileByEntityIds(List<System.Guid> ids);
    }
}
