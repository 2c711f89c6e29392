/*
 * Stores the union types list on the device, replacing rows that match, reading them all back or
 * clearing them.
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
    /// Union types kept on the device for the production control form.
    /// </summary>
    public class UnionsSqlService : BaseDataClass<UnionModel>, IUnionsSqlService
    {
        public async Task<int> SaveUnions(List<UnionModel> list)
        {
            try
            {
                // Returns the count from InsertOrReplaceAllAsync, or 0 when an exception is
                // caught.
                return await (await GetConnection()).InsertOrReplaceAllAsync(list, true).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public async Task<List<UnionModel>> GetAllUnions()
        {
            try
            {
                return await (await GetConnection()).Table<UnionModel>().ToListAsync().ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Null signals a failed read, while an empty table gives an empty list, so callers
                // can tell the two apart.
                return null;
            }
        }

        public async Task<int> DeleteAllUnions()
        {
            // Clears the whole table and returns how many rows went.
            return await (await GetConnection()).DeleteAllAsync<UnionModel>();
        }
    }
}
