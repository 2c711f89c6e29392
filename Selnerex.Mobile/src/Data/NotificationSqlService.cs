/*
 * Keeps queued Notification rows in the local SQLite database. GetAllNotificationQueue returns
 * them sorted by DateTime ascending, and GetNotificationBySyncId builds on it by filtering that
 * full list in memory. Saves use insert-or-replace and report failure as 0.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Selnerex.Mobile.Core.Helpers;

namespace Selnerex.Mobile.Data
{
    public class NotificationSqlService : BaseDataClass<Notification>, INotificationSqlService
    {
        public NotificationSqlService()
        {
        }

        public async Task<ObservableCollection<Notification>> GetAllNotificationQueue()
        {
            var database = await GetConnection();
            // An empty table returns null, which GetNotificationBySyncId passes through via the
            // null-conditional operator.
            if (await database.Table<Notification>().CountAsync().ConfigureAwait(false) < 1)
                return null;
            var flashList =
                new ObservableCollection<Notification>(
                    await database.Table<Notification>().OrderBy(sl => sl.DateTime).ToListAsync().ConfigureAwait(false));
            return flashList;
        }

        public async Task<bool> HasNotificationQueue()
        {
            var database = await GetConnection();
            if (await database.Table<Notification>().CountAsync().ConfigureAwait(false) <= 0) return false;
            return true;
        }

        public async Task<Notification> GetNotificationBySyncId(Guid id)
        {
            var flashList = await GetAllNotificationQueue();
            // Null when the queue is empty or no notification has this NotificationSqlId; every
            // call loads the whole table first.
            return flashList?.FirstOrDefault(n => n.NotificationSqlId == id);
        }
        public async Task<int> SaveNotification(Notification notification)
        {
            
                try
                {
                    var _database = await GetConnection();
                    // INSERT OR REPLACE overwrites a notification with the same primary key; the
                    // returned value is the affected-row count.
                    var success = await _database.InsertOrReplaceAsync(notification).ConfigureAwait(false);
                    return success;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    return 0;
                }
        }

        public async Task<int> DeleteNotification(Guid id)
        {
            var _database = await GetConnection();
            // Returns the number of rows deleted, 0 when the id is not stored; exceptions are not
            // caught here.
            var result = await _database.DeleteAsync<Notification>(id);
            return result;
        }
    }
}
