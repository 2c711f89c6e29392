/*
 * File queue: check whether files are queued, save one or a list, read the whole queue, delete one
 * or all, and look up files by entity id alone or by entity id together with an entity name.
 */
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IFileSqlService
    {
        Task<bool> HasFileQueue();
        Task<int> SaveFile(File file);
        Task<ObservableCollection<File>> GetAllFileQueue();
        Task<int> DeleteFile(Guid id);
        Task<int> DeleteAll();
        Task<List<File>> SaveCollectionLocally(List<File> files);
        Task<List<File>> GetFileByEntityId(Guid draftId);
        Task<List<File>> GetFilesByEntityIdEntity(Guid entityId, string entity);
    }
}
