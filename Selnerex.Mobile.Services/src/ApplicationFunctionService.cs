/*
 * Reads application functions and company application licenses, decoding every reply with
 * NormalDeserializer. The function lookups are plain online Gets. Each license lookup first asks
 * Resend.Current whether there is an internet connection and queries the server when there is.
 * Offline, two of them fall back to the list from Context.ApplicationFunctionSqlService and filter
 * it in memory, while the employee lookup has no offline source. Any exception in a license lookup
 * turns into a null result.
 */
using System.Collections.Generic;
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Services;
using System;
using Selnerex.Mobile.Core.Data;
using System.Linq;

namespace Selnerex.Mobile.Services
{
	public class ApplicationFunctionService : IApplicationFunctionService
	{
		public async Task<List<ApplicationFunction>> GetApplicationFunction(int app)
		{
			var request = new ServiceBase<List<ApplicationFunction>> (new NormalDeserializer<List<ApplicationFunction>> ());
			var response = await request.Get(ServiceUrls.GetApplicationFunction( app));
			return response;
		}

		public async Task<List<ApplicationFunction>> GetApplicationFunctionByRoleId(int roleId)
		{
			var request = new ServiceBase<List<ApplicationFunction>>(new NormalDeserializer<List<ApplicationFunction>>());
			var response = await request.Get(ServiceUrls.GetApplicationFunctionByRoleId(roleId));
			return response;
		}

		public async Task<List<CompanyApplicationModel>> GetApplicationLicense(Guid companyId,Guid productId)
		{
            try
            {
			    // The connection check sits inside the try, so an exception thrown by the check,
			    // by the server call or by the local read all end in the null returned below.
			    if (Resend.Current.HasInternetConnection()) {
				    var request = new ServiceBase<List<CompanyApplicationModel>> (new NormalDeserializer<List<CompanyApplicationModel>> ());
				    var response = await request.Get(ServiceUrls.GetApplicationLicense(companyId,productId));
				    return response;
			    } else {
				    var apps = await Context.ApplicationFunctionSqlService.GetAllApplication ();
                    // Keeps rows whose CompanyId equals companyId and whose SelnerexId equals
                    // productId. For example, a stored row with the same company but another
                    // SelnerexId is dropped, and no match at all gives an empty list.
                    var pss = apps.Where(p => p.CompanyId == companyId && p.SelnerexId == productId);
				    return pss.ToList ();
			    }
            }
            catch (Exception e)
            {
                // Callers must tell this null, which means a failure, apart from the empty list
                // that an offline lookup returns when no row matches.
                return null;
            }
			
		}

		public async Task<List<ApplicationFunction>> GetApplicationFunctionsByEmployee(Guid productId)
		{
			var request = new ServiceBase<List<ApplicationFunction>> (new NormalDeserializer<List<ApplicationFunction>> ());
			var response = await request.Get(ServiceUrls.GetApplicationFunctionsByEmployee( productId));
			return response;
		}

		public async Task<List<CompanyApplicationModel>> GetApplicationLicenseByBranchId(Guid companyId, Guid branchId, Guid productId)
		{
            try
            {
			    if (Resend.Current.HasInternetConnection()) {
				    var request = new ServiceBase<List<CompanyApplicationModel>> (new NormalDeserializer<List<CompanyApplicationModel>> ());
				    var response = await request.Get(ServiceUrls.GetApplicationLicenseByBranchId(companyId, branchId, productId));
				    return response;

			    } else {
				    var apps = await Context.ApplicationFunctionSqlService.GetAllApplication ();
                    // Offline, branchId plays no part: the stored applications are filtered by
                    // company and product only, exactly as in GetApplicationLicense.
                    var pss = apps.Where(p => p.CompanyId == companyId && p.SelnerexId == productId);
				    return pss.ToList ();
			    }
            }
            catch (Exception e)
            {
                return null;
            }
		}

		public async Task<List<CompanyApplicationModel>> GetApplicationsByEmployeeId(Guid productId, Guid employeeId)
		{
            try
            {
			    if (Resend.Current.HasInternetConnection()) {
				    var request = new ServiceBase<List<CompanyApplicationModel>> (new NormalDeserializer<List<CompanyApplicationModel>> ());
				    var response = await request.Get(ServiceUrls.GetApplicationLicenseByEmployeeId(productId, employeeId));
				    return response;

			    } else {
				    // No local copy is read for employee licenses, so without a connection the
				    // caller gets null, the same value as on failure.
				    return null;
			    }
            }
            catch (Exception e)
            {
                return null;
            }
		}
	}
}
