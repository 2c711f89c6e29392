/*
 * Signs a user in by posting a password-grant form to a token endpoint, and renews the session by
 * posting a refresh-token grant. Both write the access token, refresh token and expiry into the
 * shared Settings store. Renewal reads Settings.RefreshToken, so it only works after a successful
 * sign-in or an earlier renewal. The data lookups each build a fresh ServiceBase with a
 * deserializer picked per endpoint. Most methods catch every exception, log it to the console and
 * return false or null. Renewal does not catch, so its errors reach the caller.
 */
using Newtonsoft.Json;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class UserService : IUserService
    {
        public async Task<bool> Authenticate(string user, string pass)
        {
            try
            {
                // A new client is created for each call and disposed when the using block ends.
                using (var client = new HttpClient())
                {
                    // The form-encoded body carries the client credentials, the password grant
                    // type and the user's credentials.
                    var tokenFormData = new FormUrlEncodedContent(new List<KeyValuePair<string, string>> {
                        new KeyValuePair<string,string>("client_id", "YOUR_CLIENT_ID"),
                        new KeyValuePair<string,string>("client_secret", "YOUR_CLIENT_SECRET"),
                        new KeyValuePair<string,string>("grant_type", "password"),
                        new KeyValuePair<string, string>("username", user),
                        new KeyValuePair<string, string>("password", pass)
                });

                    client.DefaultRequestHeaders.Accept.Add
                    (new MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded"));

                    var tokenServiceResponse = await client.PostAsync
                        (ServiceUrls.LoginUrl(), tokenFormData);
                    // The body is read before the status check, so it is available for
                    // deserializing on success.
                    string responseMessage = await tokenServiceResponse.Content.ReadAsStringAsync();

                    var status = tokenServiceResponse.StatusCode;
                    // On any non-200 status the method returns false without touching Settings, so
                    // previously stored tokens stay in place.
                    if (status != HttpStatusCode.OK)
                    {
                        return false;
                    }

                    // If deserializing yields null, Settings is left unchanged but the method
                    // still returns true.
                    var authToken = JsonConvert.DeserializeObject<AuthToken>(responseMessage);

                    if (authToken != null)
                    {
                        Settings.AccessToken = authToken.access_token;
                        Settings.RefreshToken = authToken.refresh_token;
                        // Expiry is fixed at 36000 seconds (10 hours) from now and does not use
                        // the response's expires_in. For example, a local time of 08:00 gives
                        // 18:00 local, stored as UTC.
                        Settings.TokenExpiresIn = System.DateTime.Now.AddSeconds(36000.00).ToUniversalTime();
                    }

                    return status == HttpStatusCode.OK;
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Exceptions are not caught here. Callers must handle both network errors and the
        /// UnauthorizedAccessException thrown on a 401 status.
        /// </summary>
        public async Task<bool> RenewTokenWithRefreshToken()
        {
            using (var client = new HttpClient())
            {
                // Settings.RefreshToken comes from the last successful sign-in or renewal.
                var tokenFormData = new FormUrlEncodedContent(new List<KeyValuePair<string, string>> {
                    new KeyValuePair<string,string>("client_id", "YOUR_CLIENT_ID"),
                    new KeyValuePair<string,string>("client_secret", "YOUR_CLIENT_SECRET"),
                    new KeyValuePair<string,string>("grant_type", "refresh_token"),
                    new KeyValuePair<string, string>("refresh_token", Settings.RefreshToken)
                });

                client.DefaultRequestHeaders.Accept.Add
                    (new MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded"));

                var tokenServiceResponse = await client.PostAsync
                    (ServiceUrls.RefreshToken(), tokenFormData);
                var responseMessage = await tokenServiceResponse.Content.ReadAsStringAsync();

                var status = tokenServiceResponse.StatusCode;
                if (status == HttpStatusCode.OK)
                {
                    var authToken = JsonConvert.DeserializeObject<AuthToken>(responseMessage);

                    if (authToken != null)
                    {
                        Settings.AccessToken = authToken.access_token;
                        Settings.RefreshToken = authToken.refresh_token;
                        // expires_in is read as seconds, so "3600" gives one hour from now. If the
                        // value is missing or not numeric, the parse throws after both tokens have
                        // already been overwritten.
                        Settings.TokenExpiresIn = DateTime.Now.AddSeconds(double.Parse(authToken.expires_in)).ToUniversalTime();
                    }
                }
                else if (status == System.Net.HttpStatusCode.Unauthorized)
                {
                    // A 401 status means the refresh grant was rejected and is raised as an
                    // exception. Any other non-200 status simply returns false.
                    throw new UnauthorizedAccessException();
                }

                return status == HttpStatusCode.OK;
            }
        }

        /// <summary>
        /// Delegates to Authenticate and turns any exception it lets through into false, so callers
        /// only ever see true or false.
        /// </summary>
        public async Task<bool> AuthenticateAsync(string username, string password)
        {
            try
            {
                return (await Authenticate(username, password));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        public async Task<SubUserModel> GetUserInfo()
        {
            try
            {
                // Every lookup builds its own ServiceBase; nothing is cached between calls.
                var service = new ServiceBase<SubUserModel>(new
                NormalDeserializer<SubUserModel>());

                return await service.Get(ServiceUrls.GetUserInfo());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Failure returns null, so callers must null-check the result.
                return null;
            }
        }

        public async Task<Employee> GetMeByIdentityId(string resSub)
        {
            try
            {
                var service = new ServiceBase<Employee>(new
                NormalDeserializer<Employee>());

                // The identity value is passed straight into the URL builder.
                return await service.Get(ServiceUrls.GetMeByIdentityId(resSub));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        public async Task<DtoPaginated<CompanyModel>> GetAssignedCompanies()
        {
            try
            {
                // Paginated endpoints use ServiceDeserializer, while single-object endpoints use
                // NormalDeserializer.
                var service = new ServiceBase<DtoPaginated<CompanyModel>>(new
                ServiceDeserializer<DtoPaginated<CompanyModel>>());

                return await service.Get(ServiceUrls.GetAssignedCompanies());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        public async Task<DtoPaginated<BranchModel>> GetAssignedBranchesByCompanyId(System.Guid companyId)
        {
            try
            {
                var service = new ServiceBase<DtoPaginated<BranchModel>>(new
                ServiceDeserializer<DtoPaginated<BranchModel>>());

                // The company id is embedded into the branch-lookup URL.
                return await service.Get(ServiceUrls.GetAssignedBranchByCompanyId(companyId));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }
    }
}
