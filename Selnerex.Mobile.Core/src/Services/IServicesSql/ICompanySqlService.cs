/*
 * Company store with a bulk save returning an int, a full listing, and lookup of one company by
 * Guid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using System;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface ICompanySqlService
    {
        Task<int> SaveCompanies(List<CompanyModel> list);
        Task<List<CompanyModel>> GetCompanies();
        Task<CompanyModel> GetById(System.Guid id);
    }
}
