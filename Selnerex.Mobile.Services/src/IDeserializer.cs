/*
 * Defines an asynchronous contract for turning an HTTP response into a typed value.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public interface IDeserializer<T>
    {
        Task<T> ProcessResponse(HttpResponseMessage response);
    }
}
