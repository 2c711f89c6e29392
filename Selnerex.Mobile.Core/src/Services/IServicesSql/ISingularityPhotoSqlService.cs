/*
 * Declares a local queue of singularity photo additions, where entries are deleted by an int id
 * rather than a Guid.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface ISingularityPhotoSqlService
    {
        Task<AddSingularityPhoto> SaveLocally(AddSingularityPhoto s);
        Task<bool> HasInQueue();
        Task<List<AddSingularityPhoto>> GetAllInQueue();
        Task<int> DeleteById(int id);
    }
}
