/*
 * Works with flashes on the server. It lists flash types, posts a Flash to one of nine
 * type-specific endpoints, and searches flashes by project, equipment and a type filter. It also
 * fetches a single flash, a consolidated report and a PDF. Every method creates a new ServiceBase
 * with a ServiceResultDeserializer for its result type, makes one Get or Post to a URL from
 * ServiceUrls, and returns the result; the class holds no state.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class FlashService : IFlashService
    {
        public async Task<List<FlashType>> GetFlashTypes()
        {
            var request = new ServiceBase<List<FlashType>>(new ServiceResultDeserializer<List<FlashType>>());
            var response = await request.Get(ServiceUrls.GetFlashTypes());
            return response;
        }

        /// <summary>
        /// From here on, the nine Post methods differ only in the ServiceUrls endpoint. Each one
        /// sends the given Flash as is and returns the Flash decoded from the reply.
        /// </summary>
        public async Task<Flash> PostRer(Flash flash)
        {
            ServiceBase<Flash> request = new ServiceBase<Flash>(new ServiceResultDeserializer<Flash>());
            var response = await request.Post(ServiceUrls.PostRer(), flash);
            return response;
        }

        public async Task<Flash> PostGi(Flash flash)
        {
            var request = new ServiceBase<Flash>(new ServiceResultDeserializer<Flash>());
            var response = await request.Post(ServiceUrls.PostGi(), flash);
            return response;
        }

        public async Task<Flash> PostPre(Flash flash)
        {
            var request = new ServiceBase<Flash>(new ServiceResultDeserializer<Flash>());
            var response = await request.Post(ServiceUrls.PostPre(), flash);
            return response;
        }

        public async Task<Flash> PostFre(Flash flash)
        {
            var request = new ServiceBase<Flash>(new ServiceResultDeserializer<Flash>());
            var response = await request.Post(ServiceUrls.PostFre(), flash);
            return response;
        }

        public async Task<Flash> PostTr(Flash flash)
        {
            var request = new ServiceBase<Flash>(new ServiceResultDeserializer<Flash>());
            var response = await request.Post(ServiceUrls.PostTr(), flash);
            return response;
        }

        public async Task<Flash> PostRerA(Flash flash)
        {
            var request = new ServiceBase<Flash>(new ServiceResultDeserializer<Flash>());
            var response = await request.Post(ServiceUrls.PostRerA(), flash);
            return response;
        }

        public async Task<Flash> PostSla(Flash flash)
        {
            var request = new ServiceBase<Flash>(new ServiceResultDeserializer<Flash>());
            var response = await request.Post(ServiceUrls.PostSla(), flash);
            return response;
        }

        public async Task<Flash> PostFc(Flash flash)
        {
            var request = new ServiceBase<Flash>(new ServiceResultDeserializer<Flash>());
            var response = await request.Post(ServiceUrls.PostFc(), flash);
            return response;
        }

        public async Task<Flash> PostCl(Flash flash)
        {
            var request = new ServiceBase<Flash>(new ServiceResultDeserializer<Flash>());
            var response = await request.Post(ServiceUrls.PostCl(), flash);
            return response;
        }
        

        /// <summary>
        /// flashTypeIds is a single string passed through untouched, so any joining of several type
        /// ids happens before this call. searchText defaults to an empty string when omitted.
        /// </summary>
        public async Task<DtoPaginated<FlashItem>> GetByFlashTypesEquipmentIdProjectId(Guid projectId, Guid equipmentId, string flashTypeIds, int page, int pageSize, string searchText = "")
        {
            var request = new ServiceBase<DtoPaginated<FlashItem>>(new ServiceResultDeserializer<DtoPaginated<FlashItem>>());            
            var response = await request.Get(ServiceUrls.GetFlashes(projectId, equipmentId, flashTypeIds, page, pageSize, searchText));
            return response;
        }

        /// <summary>
        /// Uses the same ServiceUrls.GetFlashes route as the method above but decodes the items as
        /// full Flash objects instead of FlashItem, and searchText has no default here.
        /// </summary>
        public async Task<DtoPaginated<Flash>> GetFlashTypesPaginated(Guid projectId, Guid equipmentId, string flashTypeIds, int page, int pageSize, string searchText)
        {
            var request = new ServiceBase<DtoPaginated<Flash>>(new ServiceResultDeserializer<DtoPaginated<Flash>>());
            var response = await request.Get(ServiceUrls.GetFlashes(projectId, equipmentId, flashTypeIds, page, pageSize, searchText));
            return response;
        }

        /// <summary>
        /// The argument is named assetId but goes to the route named for a part id.
        /// </summary>
        public async Task<Flash> GetRerByPartId(Guid assetId)
        {
            var request = new ServiceBase<Flash>(new ServiceResultDeserializer<Flash>());
            var response = await request.Get(ServiceUrls.GetRerByPartId(assetId));
            return response;
        }

        /// <summary>
        /// The id and the int type both go into the URL. GetFlashPDF below takes the same pair and
        /// returns a File instead of a Flash.
        /// </summary>
        public async Task<Flash> GetFlashByIdAndType(Guid flashId, int type)
        {
            var request = new ServiceBase<Flash>(new ServiceResultDeserializer<Flash>());
            var response = await request.Get(ServiceUrls.GetFlashByIdAndType(flashId, type));
            return response;
        }

        /// <summary>
        /// Here type is a string, unlike the int type of the single-flash lookups, and it is
        /// forwarded unchanged with the project and equipment ids.
        /// </summary>
        public async Task<FlashReport> GetFlashConsolidateReport(Guid projectId ,string type, Guid equipmentId)
        {
            var request = new ServiceBase<FlashReport>(new ServiceResultDeserializer<FlashReport>());
            var response = await request.Get(ServiceUrls.GetFlashConsolidateReport(projectId, type, equipmentId));
            return response;
        }

        public async Task<Core.Models.File> GetFlashPDF(Guid flashId, int type)
        {
            var request = new ServiceBase<Core.Models.File>(new ServiceResultDeserializer<Core.Models.File>());
            var response = await request.Get(ServiceUrls.GetFlashPDF(flashId, type));
            return response;
        }
	}
}
