/*
 * Keeps a local copy of the ActivityType list: it clears the table, reads every row, or
 * bulk-writes a list. DeleteFromDb reports failure as false, and InsertInDb discards errors.
 * GetAll has no catch, so a database error, or a null connection from GetConnection, reaches the
 * caller as an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;


namespace Selnerex.Mobile.Data
{
    public class ActivityTypeSqlService : BaseDataClass<ActivityType>, IActivityTypeSqlService
    {
        public async Task<bool>  DeleteFromDb()
        {
            try
            {
                var database = await GetConnection();
                // Deletes every ActivityType row, not a filtered set.
                await database.DeleteAllAsync<ActivityType>();
                return true;
            }
            catch (Exception)
            {
            return false;
            }
        }

        public async Task<List<ActivityType>> GetAll()
        {
            var database = await GetConnection();
            // Returns an empty list, not null, when the table is empty.
            var a = await database.Table<ActivityType>().ToListAsync().ConfigureAwait(false);
            return a;
        }

        public async Task InsertInDb(List<ActivityType> areas)
        {
            try
            {
                var database = await GetConnection();
                // Rows with an existing key are replaced, and new ones are added. Any failure is
                // silently dropped.
                await database.InsertOrReplaceAllAsync(areas, true).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

        }
    }
}
