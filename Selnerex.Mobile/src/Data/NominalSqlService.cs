/*
 * Holds NominalsInput values in the local SQLite database, keyed by a planned asset method detail
 * id. InsertNominalInDb stamps that id on the object and saves it, SelectNominalFromDb finds it
 * again by the same id, and DeleteNominalsInputsFromDb clears the table.
 */
using System;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Xamarin.Forms;

namespace Selnerex.Mobile.Data
{
    public class NominalSqlService:BaseDataClass<NominalsInput>,INominalSqlService
    {
        public NominalSqlService()
        {
        }

        public async Task<bool> DeleteNominalsInputsFromDb()
        {
            try
            {
                var _database = await GetConnection();
                var result = await _database.DeleteAllAsync<NominalsInput>();
                // DeleteAll returns the number of rows removed; any count, including 0,
                // means the table was cleared.
                return result >= 0;
            }
            catch ( Exception e)
            {
                // A failed delete is logged and reported as false.
                Console.WriteLine(e.Message);
                return false;
            }
        }

        public async Task InsertNominalInDb(NominalsInput nominal, Guid plannedAssetMethodId)
        {
           try
           {
               var _database = await GetConnection();
               // The id is written onto the caller's own object before saving, so that instance
               // still carries it after the call.
               nominal.PlannedAssetMethodDetailId = plannedAssetMethodId;
               await _database.InsertOrReplaceAsync(nominal).ConfigureAwait(false);
           }
           catch (Exception e)
           {
               Console.WriteLine(e.Message);
           }
        }

        public async Task<NominalsInput> SelectNominalFromDb(Guid plannedAssetMethodId)
        {
            var _database = await GetConnection();
            // Returns the first row with a matching id, or null if there is none; if several rows
            // share the id, the query does not fix which one comes first.
            var nominal = await _database.Table<NominalsInput>().FirstOrDefaultAsync(n => n.PlannedAssetMethodDetailId == plannedAssetMethodId).ConfigureAwait(false);
            return nominal;
        }
    }
}
