/*
 * Creates production controls, lists them for a project, company and area, and fetches the files
 * attached to one control. Each method issues one request through its own ServiceBase with a
 * ServiceResultDeserializer and returns the result unchanged. Nothing is cached between calls, so
 * repeated calls always ask the server again.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class ProductionControlService : IProductionControlService
    {
        public async Task<ProductionControlModel> PostProductionControls(ProductionControlModel productionControl)
        {
            var request = new ServiceBase<ProductionControlModel>(new ServiceResultDeserializer<ProductionControlModel>());

            // Returns the server's reply rather than the object passed in, so callers should use
            // the returned model.
            var response = await request.Post(ServiceUrls.PostProductionControls(), productionControl);

            return response;
        }

        public async Task<List<ProductionControlModel>> GetProductionControls(Guid projectId, Guid companyId, Guid areaId)
        {
            var request = new ServiceBase<List<ProductionControlModel>>(new ServiceResultDeserializer<List<ProductionControlModel>>());

            // All three ids go into the URL in project, company, area order.
            var response = await request.Get(ServiceUrls.GetProductionControls(projectId, companyId, areaId));

            return response;
        }

        public async Task<List<Core.Models.File>> GetProductionControlFiles(Guid productionControlId)
        {
            var request = new ServiceBase<List<Core.Models.File>>(new ServiceResultDeserializer<List<Core.Models.File>>());

            var response = await request.Get(ServiceUrls.GetProductionControlFiles(productionControlId));

            return response;
        }

    }
}
