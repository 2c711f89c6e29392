/*
 * Loads one page of equipment types, optionally narrowed by search text. The paging and search
 * values are passed to ServiceUrls unchanged, and the reply is decoded by NormalDeserializer.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class EquipmentTypesServices : IEquipmentTypesService
    {
        public async Task<DtoPaginated<EquipmentType>> GetEquipmentTypes(int pageNumber, int pageSize, string searchText)
        {
            var request = new ServiceBase<DtoPaginated<EquipmentType>>(new NormalDeserializer<DtoPaginated<EquipmentType>>());
            var response = await request.Get(ServiceUrls.GetEquipmentTypes(pageNumber, pageSize, searchText));
            return response;
        }
    }
}
