/*
 * Caches CompanyModel rows. It can bulk-save a list, read them all, or fetch one by its Guid key.
 * Every method catches all errors and returns null or 0. GetById serves as the lookup that
 * ActivitySqlService uses to fill an activity's service provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.Services.IServicesSql;


namespace Selnerex.Mobile.Data
{
    public class CompanySqlService : BaseDataClass<CompanyModel>, ICompanySqlService
    {
        public async Task<CompanyModel> GetById(Guid id)
        {
            try
            {
                var database = await GetConnection();
                // A Guid with no row throws inside GetAsync, and the catch turns that into null.
                return await database.GetAsync<CompanyModel>(id);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<List<CompanyModel>> GetCompanies()
        {

            try
            {
                var _database = await GetConnection();
                // An empty table returns null rather than an empty list.
                var number = await _database.Table<CompanyModel>().CountAsync();
                if (number <= 0)
                {
                    return null;
                }

                return await _database.Table<CompanyModel>().ToListAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<int> SaveCompanies(List<CompanyModel> list)
        {
            try
            {
                var db = await GetConnection();
                // Replaces companies whose key already exists. Returns the number of rows
                // affected, or 0 on error.
                return await db.InsertOrReplaceAllAsync(list, true);
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
