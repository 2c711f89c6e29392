/*
 * Stores row headers for planned asset methods. Insert stamps every header with its owning method
 * id, and select returns one header per title for a method id. Delete and insert write exception
 * messages to the console instead of throwing.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Data
{
    public class RowHeaderSqlService : BaseDataClass<RowHeader>, IRowHeaderSqlService
    {
        public async Task<bool> DeleteRowHeadersFromDb()
        {
            try
            {
                // True only when at least one row was removed, so an empty table reports false,
                // just as a failure does.
                return await (await GetConnection()).DeleteAllAsync<RowHeader>().ConfigureAwait(false) != 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        public async Task InsertRowHeadersInDb(List<RowHeader> rowHeaders, Guid plannedAssetMethodId)
        {
            try
            {
                var database = await GetConnection();
                // headers is the caller's own list, so the ForEach below changes the caller's
                // objects.
                List<RowHeader> headers = rowHeaders;
                headers.ForEach(r => r.PlannedAssetMethodId = plannedAssetMethodId);
                // Runs in one transaction; a failure writes none of the headers.
                await database.InsertOrReplaceAllAsync(headers, true).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public async Task<List<RowHeader>> SelectRowHeadersFromDb(Guid plannedAssetMethodId)
        {
            var database = await GetConnection();
            var data = await database.Table<RowHeader>().Where(r=>r.PlannedAssetMethodId == plannedAssetMethodId).ToListAsync().ConfigureAwait(false);
            // Keeps only the first row read for each RowHeaderTitle; for example, rows titled A,
            // B, A return A (the first) and B.
            return data.GroupBy(c => c.RowHeaderTitle).Select(f => f.FirstOrDefault()).ToList();
        }
    }
}
