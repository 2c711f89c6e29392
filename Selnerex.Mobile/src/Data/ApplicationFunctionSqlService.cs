/*
 * Caches application license rows in the local database, tagging each with the company and
 * Selnerex id it was fetched for. Lookups then filter on both ids. InsertListInDb stamps both ids
 * onto every item and saves them one at a time through SaveApplication. GetAllApplication is the
 * only method without a catch, so its errors reach the caller. Every read returns null for an
 * empty table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Newtonsoft.Json;
using Selnerex.Mobile.Core.Services.IServicesSql;
using System.Collections.ObjectModel;

namespace Selnerex.Mobile.Data
{
    /// <summary>
    /// Caches company application licenses keyed by company and Selnerex id.
    /// </summary>
    public class ApplicationFunctionSqlService : BaseDataClass<CompanyApplicationModel>, IApplicationFunctionSqlService
    {
        /// <summary>
        /// The list items are mutated in place, so the caller's objects carry the ids afterwards.
        /// </summary>
        public async Task InsertListInDb(List<CompanyApplicationModel> list, Guid companyId, Guid selnerexId)
        {
            try
            {
                foreach (var c in list)
                {
                    c.CompanyId = companyId;
                    c.SelnerexId = selnerexId;
                    // SaveApplication catches its own errors and returns 0. A failed row therefore
                    // does not stop the loop, and the failure goes unreported.
                    await SaveApplication(c);
                }
                return;
            }
            catch (Exception)
            {
            }
        }

        public async Task<int> SaveApplication(CompanyApplicationModel application)
        {
            try
            {
                var database = await GetConnection();
                // Replaces any row with the same primary key. The return value is the number of
                // rows affected.
                return await database.InsertOrReplaceAsync(application);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        public async Task<CompanyApplicationModel> GetApplicationBySqlId(int id)
        {
            try
            {
                var database = await GetConnection();
                // Looks up by the integer primary key; an id with no row throws in GetAsync and
                // comes back as null.
                return await database.GetAsync<CompanyApplicationModel>(id);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<System.Collections.ObjectModel.ObservableCollection<CompanyApplicationModel>> GetAllApplication()
        {
            var _database = await GetConnection();
            // An empty table returns null rather than an empty collection.
            var number = await _database.Table<CompanyApplicationModel>().CountAsync();
            if (number <= 0)
            {
                return null;
            }
            // Wrapped in an ObservableCollection so it can be bound directly to the UI.
            var list = new System.Collections.ObjectModel.ObservableCollection<CompanyApplicationModel>(await _database.Table<CompanyApplicationModel>().ToListAsync());
            return list;
        }

        public async Task<List<CompanyApplicationModel>> GetApplicationLicenseByCompanyAndSelnerexId(Guid companyId, Guid selnerexId)
        {
            try
            {
                var _database = await GetConnection();
                // Returns null for an empty table. If the table has rows but none match both ids,
                // it returns an empty list instead.
                var number = await _database.Table<CompanyApplicationModel>().CountAsync();
                if (number <= 0)
                {
                    return null;
                }

                // Both ids must match. For example, rows saved for company A under Selnerex id X
                // are not returned when asking for company A under Y.
                return new List<CompanyApplicationModel>(await _database.Table<CompanyApplicationModel>().Where(c => c.CompanyId == companyId && c.SelnerexId == selnerexId).ToListAsync());
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
