/*
 * Stores the user's SLA notifications in the device database through the connection that
 * BaseDataClass supplies. It also stores their FC follow-ups in a separate table. That FC table is
 * created on demand in SaveAllFc and DeleteAll, so neither call depends on the table already
 * existing. The save methods catch every exception and report failure only through their return
 * value, so callers must check it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;

namespace Selnerex.Mobile.Data
{
    /// <summary>
    /// The user's open SLAs kept on the device, with their follow-ups (FC) in a table of their own.
    /// </summary>
    public class SLANotificationSqlService : BaseDataClass<SlaNotificationItem>, ISLANotificationSqlService
    {
        /// <summary>
        /// Newest first; null when none is stored.
        /// </summary>
        public async Task<ObservableCollection<SlaNotificationItem>> GetAllNotificationQueue()
        {
            var database = await GetConnection();
            // Sorting on Date in descending order puts the newest notification first.
            var items = await database.Table<SlaNotificationItem>().OrderByDescending(n => n.Date).ToListAsync().ConfigureAwait(false);
            // An empty table gives null rather than an empty collection, so callers must test for
            // null before binding or counting.
            return items.Count < 1 ? null : new ObservableCollection<SlaNotificationItem>(items);
        }

        /// <summary>
        /// Returns the notification's key, or Guid.Empty when nothing was written.
        /// </summary>
        public async Task<Guid> SaveNotification(SlaNotificationItem notification)
        {
            try
            {
                // InsertOrReplaceAsync returns the number of rows written; any nonzero count turns
                // into the notification's FlashId, and zero or an exception turns into Guid.Empty.
                return await (await GetConnection()).InsertOrReplaceAsync(notification) != 0 ? notification.FlashId : Guid.Empty;
            }
            catch (Exception)
            {
                return Guid.Empty;
            }
        }

        public async Task<int> DeleteNotification(Guid id)
        {
            // Deletes by primary key and returns the rows removed, which is 0 when no notification
            // has that id.
            return await (await GetConnection()).DeleteAsync<SlaNotificationItem>(id);
        }

        public async Task<bool> SaveAllNotification(List<SlaNotificationItem> items)
        {
            try
            {
                await (await GetConnection()).InsertOrReplaceAllAsync(items, true).ConfigureAwait(false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> SaveAllFc(List<FCModel> items)
        {
            try
            {
                var database = await GetConnection();
                // CreateTableAsync leaves an existing table in place, so it is harmless on every
                // call and lets the first save of follow-ups succeed.
                await database.CreateTableAsync<FCModel>().ConfigureAwait(false);
                await database.InsertOrReplaceAllAsync(items, true).ConfigureAwait(false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<int> GetUnreadNotifications()
        {
            // Counts only the rows whose NotRead flag is set.
            return await (await GetConnection()).Table<SlaNotificationItem>().CountAsync(n => n.NotRead);
        }

        /// <summary>
        /// Removes the stored SLAs and their follow-ups; returns how many SLAs were removed.
        /// </summary>
        public async Task<int> DeleteAll()
        {
            var database = await GetConnection();
            // Creating the FC table first keeps DeleteAllAsync from failing on a device that never
            // saved any follow-ups.
            await database.CreateTableAsync<FCModel>().ConfigureAwait(false);
            await database.DeleteAllAsync<FCModel>().ConfigureAwait(false);
            // Only the SLA count is returned; the number of FC rows deleted is discarded.
            return await database.DeleteAllAsync<SlaNotificationItem>().ConfigureAwait(false);
        }
    }
}
