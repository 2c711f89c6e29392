/*
 * Queries application functions and company application models. Functions are fetched by an int
 * app id, by a role id, or by product alone. Company applications are fetched by company and
 * product, optionally narrowed to a branch, or by product and employee.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IApplicationFunctionService
    {
        Task<List<ApplicationFunction>> GetApplicationFunction(int app);

        Task<List<ApplicationFunction>> GetApplicationFunctionByRoleId(int roleId);

        Task<List<CompanyApplicationModel>> GetApplicationLicense(System.Guid companyId, System.Guid productId);

        Task<List<CompanyApplicationModel>> GetApplicationLicenseByBranchId(System.Guid companyId, System.Guid branchId, System.Guid productId);

        Task<List<ApplicationFunction>> GetApplicationFunctionsByEmployee(System.Guid productId);

        Task<List<CompanyApplicationModel>> GetApplicationsByEmployeeId(System.Guid productId, System.Guid employeeId);
    }
}
