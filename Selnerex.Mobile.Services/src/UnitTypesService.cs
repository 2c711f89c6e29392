/*
 * Loads the unit types with one GET through a new ServiceBase whose result deserializer yields
 * List<UnitModel>.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class UnitTypesService : IUnitTypesService
    {
        public async Task<List<UnitModel>> GetUnitTypes()
        {
            var serivce = new ServiceBase<List<UnitModel>>(new ServiceResultDeserializer<List<UnitModel>>());
            return await serivce.Get(ServiceUrls.GetUnitTypes());
        }
    }
}
