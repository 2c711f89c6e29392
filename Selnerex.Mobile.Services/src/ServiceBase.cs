using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Services
{
    /// <summary>
    /// Sends one REST call on the shared HttpClient and hands the response to the deserializer,
    /// which decides the result (a 401 comes back as UnauthorizedAccessException). Each call
    /// carries the bearer Settings.AccessToken; once Settings.TokenExpiresIn has passed, the token
    /// is first renewed with the refresh token, and a renewal the server refuses raises
    /// UnauthorizedAccessException (the user must sign in again). A call that can't reach the server
    /// (no network) gives default, as a failed call does. Bodies are sent as JSON; a null
    /// body sends none. The address is trimmed, as some builders start it with a space.
    /// </summary>
    public class ServiceBase<T>
    {
        private static readonly HttpClient Client = new HttpClient();
        private static readonly SemaphoreSlim RenewLock = new SemaphoreSlim(1, 1);
        private static readonly HttpMethod PatchMethod = new HttpMethod("PATCH");

        private readonly IDeserializer<T> _deserializer;

        public ServiceBase(IDeserializer<T> deserializer)
        {
            _deserializer = deserializer;
        }

        public Task<T> Get(string url) => Send(HttpMethod.Get, url, null, true);

        public Task<T> Post(string url, object body) => Send(HttpMethod.Post, url, body, true);

        public Task<T> Patch(string url, List<PatchModel> body) => Send(PatchMethod, url, body, true);

        /// <summary>
        /// anonymous = true sends the call without the bearer token (and without renewing it).
        /// </summary>
        public Task<T> Delete(string url, bool anonymous) => Send(HttpMethod.Delete, url, null, !anonymous);

        private async Task<T> Send(HttpMethod method, string url, object body, bool authorize)
        {
            if (authorize)
                await RenewTokenIfExpired();

            using (var request = new HttpRequestMessage(method, url.Trim()))
            {
                if (authorize && !string.IsNullOrEmpty(Settings.AccessToken))
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Settings.AccessToken);
                if (body != null)
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

                HttpResponseMessage response;
                try
                {
                    response = await Client.SendAsync(request);
                }
                catch (HttpRequestException)
                {
                    // No network or no server: default, as for any other failed call.
                    return default;
                }
                using (response)
                {
                    return await _deserializer.ProcessResponse(response);
                }
            }
        }

        /// <summary>
        /// Renews once for all the calls waiting on an expired token; without a refresh token
        /// (nobody signed in) the call goes out as it is.
        /// </summary>
        private static async Task RenewTokenIfExpired()
        {
            if (!TokenExpired())
                return;

            await RenewLock.WaitAsync();
            try
            {
                if (TokenExpired() && !await new UserService().RenewTokenWithRefreshToken())
                    throw new UnauthorizedAccessException();
            }
            finally
            {
                RenewLock.Release();
            }
        }

        private static bool TokenExpired() =>
            !string.IsNullOrEmpty(Settings.RefreshToken) && Settings.TokenExpiresIn.ToUniversalTime() <= DateTime.UtcNow;
    }
}
