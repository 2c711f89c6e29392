/*
 * Account calls: password authentication and refresh-token renewal each report a bool. Others
 * fetch the current user info, the employee for an identity id, and paginated assigned companies
 * and their branches.
 */
using System;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
    public interface IUserService
    {
        Task<bool> AuthenticateAsync(string username, string password);
        Task<SubUserModel> GetUserInfo();
        Task<Employee> GetMeByIdentityId(string resSub);
        Task<bool> RenewTokenWithRefreshToken();
        Task<DtoPaginated<CompanyModel>> GetAssignedCompanies();
        Task<DtoPaginated<BranchModel>> GetAssignedBranchesByCompanyId(Guid companyId);
    }
}
