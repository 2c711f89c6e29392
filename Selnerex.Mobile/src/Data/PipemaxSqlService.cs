/*
 * Keeps a local copy of MaterialModel rows: a full wipe, a full read and a bulk upsert, each on a
 * fresh call to GetConnection.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;
 
namespace Selnerex.Mobile.Data
{
    public class PipemaxSqlService : BaseDataClass<MaterialModel>, IPipemaxSqlService
    {
        public async Task<bool> DeleteFromDb()
        {
            try
            {
                // Returns true whenever no exception occurs, including when the table was already
                // empty.
                await (await GetConnection()).DeleteAllAsync<MaterialModel>();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public async Task<List<MaterialModel>> GetAll()
        {
            // Unlike the other methods this has no catch, so database errors reach the caller.
            return await (await GetConnection()).Table<MaterialModel>().ToListAsync().ConfigureAwait(false);
        }

        public async Task InsertInDb(List<MaterialModel> areas)
        {
            try
            {
                // The upsert runs in one transaction, so a failure writes nothing, and the catch
                // hides it.
                await (await GetConnection()).InsertOrReplaceAllAsync(areas, true).ConfigureAwait(false);
            }
            catch(Exception ex)
            {
            }
        }
    }
}
