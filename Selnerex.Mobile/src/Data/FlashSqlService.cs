/*
 * Keeps queued Flash records in the local SQLite database. SaveFlash chooses between update and
 * insert by first looking the record up by its FlashSqlId key through GetFlashBySyncId, while
 * GetFlashById scans the whole queue loaded by GetAllFlashQueue. Lookups swallow exceptions and
 * return null; delete and the list queries let database errors propagate.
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
    public class FlashSqlService : BaseDataClass<Flash>,IFlashSqlService
    {
        public FlashSqlService()
        {
            
        }

        /// <summary>
        /// Primary-key lookup; GetAsync throws when the key is absent, so null here means the flash
        /// is not stored, and that sends SaveFlash down its insert branch.
        /// </summary>
        private async Task<Flash> GetFlashBySyncId(Guid id)
        {
            try
            {
                var _database = await GetConnection();
                var flash = await _database.GetAsync<Flash>(id);
                return flash;
            }
            catch (Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// Loads every queued Flash and matches FlashId in memory; null when the queue is empty or
        /// no item matches.
        /// </summary>
        private async Task<Flash> GetFlashById(Guid id)
        {
            try
            {
                var flashList = await GetAllFlashQueue();
                return flashList?.FirstOrDefault(n => n.FlashId == id);
            }
            catch (Exception )
            {
                return null;
            }
        }
        public async Task<ObservableCollection<Flash>> GetAllFlashQueue()
        {
            var _database = await GetConnection();
            if (await _database.Table<Flash>().CountAsync().ConfigureAwait(false) <= 0)
                return null;
            var flashList =
                new ObservableCollection<Flash>(
                    await _database.Table<Flash>().ToListAsync().ConfigureAwait(false));
            return flashList;
        }

        public async Task<int> SaveFlash(Flash flash)
        {
               try
                {

                   SQLite.SQLiteAsyncConnection _database = await GetConnection();
                    // The update branch returns flash.SqlId, while the insert branch returns
                    // whatever InsertAsync reports, so callers get different kinds of number
                    // depending on which branch ran.
                    if (await GetFlashBySyncId(flash.FlashSqlId) != null)
                    {
                        await _database.UpdateAsync(flash).ConfigureAwait(false);
                        return flash.SqlId;
                    }
                    else
                    {
                        return await _database.InsertAsync(flash).ConfigureAwait(false);
                    }
                }
                catch (Exception e)
                {
                    // A failure in the lookup, update or insert is logged to the console and
                    // reported as 0.
                    Console.WriteLine(e.Message);
                    return 0;
                }
        }
        
        public async Task<bool> HasFlashQueue()
        {
            var _database = await GetConnection();
            if (await _database.Table<Flash>().CountAsync().ConfigureAwait(false) <= 0) return false;
            return true;
        }
        
        public async Task<ObservableCollection<Flash>> GetAllFlashesInQueue()
        {
            var _database = await GetConnection();
            if (await _database.Table<Flash>().CountAsync().ConfigureAwait(false) < 0) return null;
            var flashList = new ObservableCollection<Flash>(await _database.Table<Flash>().ToListAsync().ConfigureAwait(false));
            return flashList;
        }
        public async Task<int> DeleteFlash(Guid flashSqlId)
        {
                    var _database = await GetConnection();
                    // Returns the number of rows deleted, 0 when no row has this FlashSqlId.
                    var result = await _database.DeleteAsync<Flash>(flashSqlId);
                    return result;
        }
    }
}
