/*
 * Store of company application records. Records are inserted in bulk under a company and selnerex
 * id pair, saved one at a time, listed whole as an observable collection, or read back filtered by
 * both ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using System.Collections.ObjectModel;
using System;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IApplicationFunctionSqlService
    {
        /// <summary>
        /// Each stored entry is tied to both the companyId and the selnerexId.
        /// </summary>
        Task InsertListInDb(List<CompanyApplicationModel> list, Guid companyId, Guid selnerexId);
        Task<int> SaveApplication(CompanyApplicationModel applicationModel);
        Task<ObservableCollection<CompanyApplicationModel>> GetAllApplication();
        /// <summary>
        /// The filter uses the same two ids that InsertListInDb receives.
        /// </summary>
        Task<List<CompanyApplicationModel>> GetApplicationLicenseByCompanyAndSelnerexId(System.Guid companyId, System.Guid selnerexId);
    }
}
