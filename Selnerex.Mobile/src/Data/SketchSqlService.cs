/*
 * Keeps sketch files on the device, each serialized to JSON in a SketchSql row tagged with its
 * planned asset method id. Insert and select both filter on that id, so sketches for different
 * methods never mix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;
using File = Selnerex.Mobile.Core.Models.File;

namespace Selnerex.Mobile.Data
{
    /// <summary>
    /// Sketches kept on the device per planned asset method; inserting replaces the method's earlier ones.
    /// </summary>
    public class SketchSqlService : BaseDataClass<SketchSql>, ISketchSqlService
    {
        public async Task InsertSketchesInDb(List<File> sketches, Guid plannedAssetMethodId)
        {
            try
            {
                var database = await GetConnection();
                // Deleting the method's earlier rows first makes the insert a replacement, so
                // repeated saves do not pile up duplicates.
                await database.Table<SketchSql>().Where(s => s.PlannedAssetMethodId == plannedAssetMethodId).DeleteAsync();
                await database.InsertAllAsync(sketches.Select(s => new SketchSql
                {
                    PlannedAssetMethodId = plannedAssetMethodId,
                    FileString = JsonConvert.SerializeObject(s)
                })).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Any failure is only written to the console; if the insert fails after the
                // delete, the method is left with no stored sketches.
                Console.WriteLine(ex.Message);
            }
        }

        public async Task<List<File>> SelectSketchesFromDb(Guid plannedAssetMethodId)
        {
            var database = await GetConnection();
            var rows = await database.Table<SketchSql>().Where(s => s.PlannedAssetMethodId == plannedAssetMethodId).ToListAsync().ConfigureAwait(false);
            // Each row is turned back into a File from its JSON; a method with no rows gives an
            // empty list.
            return rows.Select(s => JsonConvert.DeserializeObject<File>(s.FileString)).ToList();
        }
    }
}
