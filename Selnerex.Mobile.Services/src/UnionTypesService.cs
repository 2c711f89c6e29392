/*
 * Loads the union types: a new ServiceBase, paired with a result deserializer for
 * List<UnionModel>, sends a GET to the URL from ServiceUrls.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class UnionTypesService : IUnionTypesService
    {
        public async Task<List<UnionModel>> GetUnionTypes()
        {
            var serivce = new ServiceBase<List<UnionModel>>(new ServiceResultDeserializer<List<UnionModel>>());

            return await serivce.Get(ServiceUrls.GetUnionTypes());
        }
    }
}
