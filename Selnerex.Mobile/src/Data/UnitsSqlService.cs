/*
 * Keeps the measurement units on the device; saving replaces matching rows, and the reads and
 * deletes cover the whole table.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;

namespace Selnerex.Mobile.Data
{
    /// <summary>
    /// Measurement units kept on the device for the production control form.
    /// </summary>
    public class UnitsSqlService : BaseDataClass<UnitModel>, IUnitsSqlService
    {
        public async Task<int> SaveUnits(List<UnitModel> list)
        {
            try
            {
                // A caught exception becomes 0, the same result as saving nothing.
                return await (await GetConnection()).InsertOrReplaceAllAsync(list, true).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public async Task<List<UnitModel>> GetAllUnits()
        {
            try
            {
                return await (await GetConnection()).Table<UnitModel>().ToListAsync().ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Null means the read failed; an empty table gives an empty list instead.
                return null;
            }
        }

        public async Task<int> DeleteAllUnits()
        {
            // Returns the number of units deleted.
            return await (await GetConnection()).DeleteAllAsync<UnitModel>();
        }
    }
}
