using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selnerex.Mobile.Services
{
    /// <summary>
    /// Reads a body that is T itself, as NormalDeserializer does, but also takes T out of a result
    /// wrapper ({"status":..,"result":T}) when the body is one. A 401 throws
    /// UnauthorizedAccessException; any other status than 200, a wrapper whose status is not Ok,
    /// or a body that does not parse gives default.
    /// </summary>
    public class ServiceDeserializer<T> : IDeserializer<T>
    {
        public async Task<T> ProcessResponse(HttpResponseMessage response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
                throw new UnauthorizedAccessException();
            if (response.StatusCode != HttpStatusCode.OK)
                return default;

            try
            {
                var body = JToken.Parse(await response.Content.ReadAsStringAsync());
                if (body is JObject wrapper
                    && wrapper.GetValue("status", StringComparison.OrdinalIgnoreCase) is JToken status
                    && wrapper.GetValue("result", StringComparison.OrdinalIgnoreCase) is JToken result)
                {
                    return status.ToObject<ServiceStatus>() == ServiceStatus.Ok ? result.ToObject<T>() : default;
                }
                return body.ToObject<T>();
            }
            catch (Exception)
            {
                return default;
            }
        }
    }
}
