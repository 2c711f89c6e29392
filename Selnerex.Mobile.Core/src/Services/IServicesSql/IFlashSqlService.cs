/*
 * Flash queue: save a flash, check whether any are queued, read all queued flashes as an
 * observable collection, and delete one by Guid.
 */
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using System.Collections.ObjectModel;
using System;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IFlashSqlService
    {
        Task<int> SaveFlash(Flash flash);
        Task<bool> HasFlashQueue();
        Task<ObservableCollection<Flash>> GetAllFlashesInQueue();
        Task<int> DeleteFlash(Guid flashSqlId);
    }
}
