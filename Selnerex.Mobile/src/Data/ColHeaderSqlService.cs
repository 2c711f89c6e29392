/*
 * Stores column header rows for a planned asset method and reads them back with one header per
 * title. The insert method stamps the method id onto each header before a bulk write. Delete and
 * insert log errors to the console. The select has no catch, so errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Selnerex.Mobile.Core.Models;


namespace Selnerex.Mobile.Data
{
    public class ColHeaderSqlService : BaseDataClass<ColHeader>, IColHeaderSqlService
    {
        public async System.Threading.Tasks.Task<bool>  DeleteColHeadersFromDb() {
            try
            {
                var database = await GetConnection();
                // Removes every header for every planned asset method.
                await database.DeleteAllAsync<ColHeader>();
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        public async System.Threading.Tasks.Task InsertColHeadersInDb(List<ColHeader> colHeaders, Guid plannedAssetMethodId)
        {
            try
            {
                var database = await GetConnection();
                // headers refers to the same list as colHeaders, so the caller's objects receive
                // the id.
                var headers = colHeaders;
                headers.ForEach(c =>
                {
                    c.PlannedAssetMethodId = plannedAssetMethodId;
                });
                await database.InsertOrReplaceAllAsync(headers, true).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);

            }
        }

        public async System.Threading.Tasks.Task<List<ColHeader>> SelectColHeadersFromDb(Guid plannedAssetMethodId)
        {
            var database = await GetConnection();
            // Loads every header stored for this planned asset method.
            var data = await database.Table<ColHeader>().Where(c => c.PlannedAssetMethodId == plannedAssetMethodId).ToListAsync();
            // Collapses headers that share a title, keeping the first one in query order. For
            // example, titles A, B, A return two headers, A and B.
            return data.GroupBy(c=>c.ColHeaderTitle).Select(f=>f.FirstOrDefault()).ToList();
        }
    }
}
