/*
 * Stores grid Cell rows in the local database, each tagged with the planned asset method detail id
 * it belongs to. Cells are written with that id stamped on and read back filtered by that id plus
 * a type string. The delete and insert methods log errors to the console and carry on. The two
 * read methods have no catch, so their errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.Services.IServicesSql;


namespace Selnerex.Mobile.Data
{
    public class CellSqlService : BaseDataClass<Cell>, ICellSqlService
    {
        public async Task<bool>  DeleteCellsFromDb()
        {
            try
            {
                
                var database = await GetConnection();
                // Clears all cells, for every planned asset method, not just one.
                await database.DeleteAllAsync<Cell>();
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            return false;
            }
        }

        public async Task InsertCellsInDb(List<Cell> cells, Guid plannedAssetMethodId)
        {
            try
            {
                var database = await GetConnection();
                // Stamps the owning id onto each cell before saving, mutating the caller's
                // objects. SelectCellsByTypeFromDb later filters on this same field.
                cells.ForEach(c =>
                {
                    c.PlannedAssetMethodDetailId = plannedAssetMethodId;
                });
                await database.InsertOrReplaceAllAsync(cells, true).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                  // Failures are only logged, so the caller cannot tell whether the cells were
                  // saved.
                  Console.WriteLine("CellSQL:InsertCellsInDb" +e);
            }

        }

        public async Task<List<Cell>> SelectCellsByTypeFromDb(Guid plannedAssetMethodId, string type)
        {
            var database = await GetConnection();
            // Both the owner id and the type string must match exactly. An empty list comes back
            // when nothing matches.
            var data = await database.Table<Cell>().Where(c => c.PlannedAssetMethodDetailId == plannedAssetMethodId && c.Type == type).ToListAsync();
            return data;
        }

        public async Task<ObservableRangeCollection<Cell>> GetAllCells()
        {
            var database = await GetConnection();
            var number = await database.Table<Cell>().CountAsync();
            // An empty table returns null rather than an empty collection.
            if (number <= 0)
            {
                return null;
            }

            return new ObservableRangeCollection<Cell>(await database.Table<Cell>().ToListAsync());
        }
    }
}
