/*
 * Keeps a local copy of the Equipment list: it clears the table, reads every row, or bulk-writes a
 * list. Delete reports failure as false, and insert drops errors silently. GetAll has no catch, so
 * database errors reach the caller.
 */
using System;
using System.Collections.Generic;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;


namespace Selnerex.Mobile.Data
{
    public class EquipmentSqlService : BaseDataClass<Equipment>, IEquipmentSqlService
    {
        public async System.Threading.Tasks.Task<bool>  DeleteFromDb()
        {
            try
            {
                var database = await GetConnection();
                // Removes every Equipment row.
                await database.DeleteAllAsync<Equipment>();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async System.Threading.Tasks.Task<List<Equipment>> GetAll()
        {
            
            var database = await GetConnection();
            // An empty table yields an empty list rather than null.
            var a = await database.Table<Equipment>().ToListAsync().ConfigureAwait(false);
            return a;
        }

        public async System.Threading.Tasks.Task InsertInDb(List<Equipment> equipments)
        {
            try
            {
                var database = await GetConnection();
                // Rows with matching keys are replaced. Errors are swallowed, so the caller gets
                // no signal of failure.
                await database.InsertOrReplaceAllAsync(equipments, true).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

        }
    }
}
