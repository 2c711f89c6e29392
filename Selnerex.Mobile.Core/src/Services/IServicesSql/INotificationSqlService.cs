/*
 * Notification queue: read all queued notifications as an observable collection, check whether any
 * are queued, save one, and delete one by Guid.
 */
using Selnerex.Mobile.Core.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface INotificationSqlService
    {
        Task<ObservableCollection<Notification>> GetAllNotificationQueue();
        Task<bool> HasNotificationQueue();
        Task<int> SaveNotification(Notification notification);
        Task<int> DeleteNotification(Guid id);
    }
}
