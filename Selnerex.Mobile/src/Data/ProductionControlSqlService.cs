/*
 * Holds production control records in a local queue. SaveLocally adds or replaces a record,
 * HasQueue and GetAllInQueue read the queue, and DeleteById removes one entry by its Guid. Only
 * SaveLocally catches exceptions; the other methods let them reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;

namespace Selnerex.Mobile.Data
{
    public class ProductionControlSqlService : BaseDataClass<ProductionControlModel>, IProductionControlSqlService
    {
        public async Task<ProductionControlModel> SaveLocally(ProductionControlModel p)
        {
            try
            {
                // A new check has no id yet: each queued one gets its own, so a second check kept
                // offline doesn't replace the first.
                if (p.ProductionControlId == Guid.Empty)
                {
                    p.ProductionControlId = Guid.NewGuid();
                }
                // Returns the same instance it was given when a row was written, and null when the
                // write count is 0 or the write throws.
                return await (await GetConnection()).InsertOrReplaceAsync(p) != 0 ? p : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<bool> HasQueue()
        {
            // With no catch, connection or query errors reach the caller.
            return await (await GetConnection()).Table<ProductionControlModel>().CountAsync() > 0;
        }

        public async Task<List<ProductionControlModel>> GetAllInQueue()
        {
            var _database = await GetConnection();
            // An empty queue gives null, never an empty list.
            if (await _database.Table<ProductionControlModel>().CountAsync() <= 0)
            {
                return null;
            }
            return new List<ProductionControlModel>(await _database.Table<ProductionControlModel>().ToListAsync());
        }

        public async Task<int> DeleteById(Guid id)
        {
            // Returns the number of rows removed, which is 0 when no record has that id.
            return await (await GetConnection()).DeleteAsync<ProductionControlModel>(id);
        }

    }
}
