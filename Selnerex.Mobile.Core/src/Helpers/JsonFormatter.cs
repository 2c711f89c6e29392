/*
 * Serializes any object to JSON with Newtonsoft and turns property names into camelCase, so
 * OrderId becomes orderId.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Selnerex.Mobile.Core.Helpers
{
    public static class JsonFormatter
    {
        public static string SerializeLowerCamelCase(object obj)
        {
            return JsonConvert.SerializeObject(obj, new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() });
        }
    }
}
