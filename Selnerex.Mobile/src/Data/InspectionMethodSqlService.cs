/*
 * Saves and reads InspectionMethod rows in the local SQLite database: a list is written with
 * insert-or-replace, overwriting rows with matching keys, and then read back in full.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Xamarin.Forms;

namespace Selnerex.Mobile.Data
{
    public class InspectionMethodSqlService:BaseDataClass<InspectionMethod>, IInspectionMethodSqlService
    {
        public InspectionMethodSqlService()
        {
        }

        public async Task InsertInspectionMethodsInDbAsync(List<InspectionMethod> list)
        {
           try
           {
               var _database = await GetConnection();
               // Any exception is swallowed, and the task completes normally either way.
               await _database.InsertOrReplaceAllAsync(list).ConfigureAwait(false);
           }
           catch (Exception)
           {
           
           }
        }

        public async Task<List<InspectionMethod>> GetInspectionMethod()
        {
            var _database = await GetConnection();
            // An empty table gives null, not an empty list.
            if (await _database.Table<InspectionMethod>().CountAsync().ConfigureAwait(false) < 1) return null;
            var methods = new List<InspectionMethod>(await _database.Table<InspectionMethod>().ToListAsync().ConfigureAwait(false));
            return methods;
        }
    }
}
