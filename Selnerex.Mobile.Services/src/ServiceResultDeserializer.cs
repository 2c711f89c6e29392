using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Selnerex.Mobile.Services
{
    /// <summary>
    /// Reads the platform API's result wrapper {"status":0,"result":T,"message":...}: a 401 throws
    /// UnauthorizedAccessException; any other status than 200, a status other than Ok, or a body
    /// that does not parse gives default; otherwise the result.
    /// </summary>
    public class ServiceResultDeserializer<T> : IDeserializer<T>
    {
        public async Task<T> ProcessResponse(HttpResponseMessage response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
                throw new UnauthorizedAccessException();
            if (response.StatusCode != HttpStatusCode.OK)
                return default;

            try
            {
                var serviceResult = JsonConvert.DeserializeObject<ServiceResult<T>>(await response.Content.ReadAsStringAsync());
                return serviceResult != null && serviceResult.Status == ServiceStatus.Ok ? serviceResult.Result : default;
            }
            catch (Exception)
            {
                return default;
            }
        }
    }

    /// <summary>
    /// The platform API's wrapper around every result.
    /// </summary>
    public class ServiceResult<T>
    {
        public ServiceStatus Status { get; set; }
        public T Result { get; set; }
        public string Message { get; set; }
    }
}
