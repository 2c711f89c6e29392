/*
 * Turns an HTTP response into a T by parsing the raw body as JSON, with no wrapper around it. A
 * 401 answer reaches the caller as UnauthorizedAccessException. Every other failure, including
 * other error codes, non-200 success codes and bodies that fail to parse, yields default(T).
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class NormalDeserializer<T> : IDeserializer<T>
    {
        public async Task<T> ProcessResponse(HttpResponseMessage response)
        {
            try
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new UnauthorizedAccessException();
                }
                if (!response.IsSuccessStatusCode)
                    return default;


                // Only 200 OK is parsed, so a 201 or 204 falls to the else branch and gives
                // default, which is null for reference types.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                        return default;
                    var result = JsonConvert.DeserializeObject<T>(responseString);
                    return result;
                }
                else
                {
                    return default;
                }
            }
            catch (UnauthorizedAccessException e)
            {
                // This specific catch must stay ahead of the general one below; without it the
                // unauthorized case would also be swallowed into default.
                throw new UnauthorizedAccessException();
            }
            catch (System.Exception e)
            {
                return default;
            }
        }
    }
}
