/*
 * Declares local storage for SLA notification items: reading the queue as an ObservableCollection,
 * saving one or a list, counting unread items, and deleting one by id or all.
 */
using Selnerex.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface ISLANotificationSqlService
    {
        Task<ObservableCollection<SlaNotificationItem>> GetAllNotificationQueue();

        Task<Guid> SaveNotification(SlaNotificationItem notification);

        Task<int> DeleteNotification(Guid id);

        Task<bool> SaveAllNotification(List<SlaNotificationItem> items);

        /// <summary>
        /// FCModel lists are saved through this same service and report a bool, like the
        /// notification list save.
        /// </summary>
        Task<bool> SaveAllFc(List<FCModel> items);

        Task<int> GetUnreadNotifications();

        Task<int> DeleteAll();
    }
}
