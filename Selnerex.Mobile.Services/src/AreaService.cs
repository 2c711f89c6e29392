/*
 * Loads paged area lists scoped either to a company or to a branch. Both methods pass the page
 * number, page size and search text through to ServiceUrls unchanged and decode the reply with
 * ServiceDeserializer into a DtoPaginated of Area.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class AreaService : IAreaService
    {
        public async Task<DtoPaginated<Area>> GetAreasByCompanyId(Guid companyId, int pageNumber, int pageSize, string searchText)
        {
            var request = new ServiceBase<DtoPaginated<Area>> (new ServiceDeserializer<DtoPaginated<Area>>());
            var response = await request.Get(ServiceUrls.GetAreasByCompanyId(companyId, pageNumber, pageSize, searchText));
            return response;
        }

        /// <summary>
        /// Differs from the company lookup above only in the id it sends and the ServiceUrls route
        /// it uses.
        /// </summary>
        public async Task<DtoPaginated<Area>> GetAreasByBranchId(Guid branchId, int pageNumber, int pageSize, string searchText)
        {
            var request = new ServiceBase<DtoPaginated<Area>>(new ServiceDeserializer<DtoPaginated<Area>>());
            var response = await request.Get(ServiceUrls.GetAreasByBranchId(branchId, pageNumber, pageSize, searchText));
            return response;
        }
    }
}
