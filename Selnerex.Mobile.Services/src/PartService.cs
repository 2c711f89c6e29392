/*
 * Fetches one page of part types. PartService is the only service here built on
 * NormalDeserializer, so the reply is parsed directly as the paginated object rather than through
 * ServiceResultDeserializer. Any non-200 or unreadable reply gives null.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class PartService : IPartService
    {
        public async Task<DtoPaginated<PartTypeModel>> GetPartTypes(int page, int size, string searchText)
        {
            var request = new ServiceBase<DtoPaginated<PartTypeModel>>(new NormalDeserializer<DtoPaginated<PartTypeModel>>());

            var response = await request.Get(ServiceUrls.GetPartTypes(page,size,searchText));

            return response;
        }
    }
}
