/*
 * Stores FlashType entries in the local SQLite database, one at a time or as a batch, and reads
 * them all back. Saves use insert-or-replace, so re-saving a type with an existing key overwrites
 * it, and a failed save is logged and reported as 0.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Selnerex.Mobile.Core.Helpers;
using Xamarin.Forms;

namespace Selnerex.Mobile.Data
{
    public class FlashTypeSqlService : BaseDataClass<FlashType>,IFlashTypeSqlService
    {
        public FlashTypeSqlService()
        {
        }

        /// <summary>
        /// Integer key lookup; a missing row makes GetAsync throw, and the catch returns null.
        /// </summary>
        private async Task<FlashType> GetFlashBySyncId(int id)
        {
            try
            {
                var _database = await GetConnection();
                var flash = await _database.GetAsync<FlashType>(id).ConfigureAwait(false);
                return flash;
            }
            catch (Exception )
            {
                return null;
            }
        }

        public async Task<int> SaveFlashType(FlashType flash)
        {
            try
            {
                var _database = await GetConnection();
                // Returns the affected-row count from the insert-or-replace.
                var sucess = await _database.InsertOrReplaceAsync(flash).ConfigureAwait(false);
                return sucess;
            }
            catch (Exception e)
            {
                Console.WriteLine("SaveFlashType => " + e);
                return 0;
            }
        }
        
        public async Task<List<FlashType>> GetAllFlashType()
        {
            var _database = await GetConnection();
            // Returns null rather than an empty list when no types are stored.
            if (await _database.Table<FlashType>().CountAsync().ConfigureAwait(false) < 1) return null;
            var list = new List<FlashType>(await _database.Table<FlashType>().ToListAsync().ConfigureAwait(false));
            return list;
        }

        public async Task<int> SaveFlashTypes(List<FlashType> flashes)
        {
            try
            {
                var _database = await GetConnection();
                // The whole list goes through one insert-or-replace call; an exception during the
                // batch is logged and reported as 0.
                var success = await _database.InsertOrReplaceAllAsync(flashes).ConfigureAwait(false);
                return success;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return 0;
            }
        }
    }
}
