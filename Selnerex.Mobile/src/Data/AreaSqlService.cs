/*
 * Keeps a local copy of the Area list: it clears the table, reads all rows, or bulk-writes a list.
 * Delete reports failure as false, and insert swallows errors. GetAllAreas has no catch, so any
 * database error reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;

namespace Selnerex.Mobile.Data
{
    public class AreaSqlService : BaseDataClass<Area>, IAreaSqlService
    {
        public async Task<bool> DeleteAreasFromDb()
        {
            try
            {
                var database = await GetConnection();
                // Removes every Area row.
                await database.DeleteAllAsync<Area>();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<List<Area>> GetAllAreas()
        {
            var database = await GetConnection();
            // An empty table gives an empty list, not null.
            var a = await database.Table<Area>().ToListAsync().ConfigureAwait(false);
            return a;
        }

        public async Task InsertAreasInDb(List<Area> areas)
        {
            try
            {
                var database = await GetConnection();
                // Replaces rows with matching keys and adds new ones. Errors are discarded without
                // notice.
                await database.InsertOrReplaceAllAsync(areas, true).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

        }
    }
}
