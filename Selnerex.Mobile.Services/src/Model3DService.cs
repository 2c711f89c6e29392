/*
 * Fetches model files, equipment 3D data, measurement points and colour models for 3D display.
 * Each method creates its own ServiceBase with a ServiceResultDeserializer of its return type and
 * awaits one GET built by ServiceUrls. No state is kept between calls, so they may run in any
 * order or in parallel.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class Model3DService : IModel3DService
    {
        public async Task<List<Core.Models.File>> GetModelsFromService(Guid id)
        {
            var request = new ServiceBase<List<Core.Models.File>>(new ServiceResultDeserializer<List<Core.Models.File>>());

            return await request.Get(ServiceUrls.GetModelsFromService(id));
        }

        public async Task<List<TmlPointVisor3d>> GetPoints(Guid projectId, Guid equipmentId)
        {
            var request = new ServiceBase<List<TmlPointVisor3d>>(new ServiceResultDeserializer<List<TmlPointVisor3d>>());

            var response = await request.Get(ServiceUrls.GetPoint(projectId, equipmentId));

            return response;
        }

        public async Task<List<ColorModel3d>> GetChangedPartModels(Guid projectId, Guid equipmentId, int type)
        {
            var request = new ServiceBase<List<ColorModel3d>>(new ServiceResultDeserializer<List<ColorModel3d>>());

            var response = await request.Get(ServiceUrls.GetColorModels(equipmentId, type));

            return response;
        }

        public async Task<List<ColorModel3d>> GetAllChangedPartModels(Guid equipmentId)
        {
            var request = new ServiceBase<List<ColorModel3d>>(new ServiceResultDeserializer<List<ColorModel3d>>());

            // Only the equipment id goes into this URL; no type value is sent.
            var response = await request.Get(ServiceUrls.GetAllColorModels(equipmentId));

            return response;
        }


        public async Task<Equipment> Get3DModels(Guid id)
        {
            var request = new ServiceBase<Equipment>(new ServiceResultDeserializer<Equipment>());

            return await request.Get(ServiceUrls.GetEquipment3DModels(id));
        }

        /// <summary>
        /// type is 3 when a caller leaves it out, and all three values reach the URL builder in
        /// project, equipment, type order.
        /// </summary>
        public async Task<List<ColorModel3d>> GetWeldingModels(Guid projectId, Guid equipmentId, int type = 3)
        {
            var request = new ServiceBase<List<ColorModel3d>>(new ServiceResultDeserializer<List<ColorModel3d>>());

            var response = await request.Get(ServiceUrls.GetWeldingModels(projectId,equipmentId,type));

            return response;
        }

        /// <summary>
        /// Takes no arguments, so the whole list of colour model types is requested without a
        /// filter.
        /// </summary>
        public async Task<List<ColorModel3DType>> GetModels3dTypes()
        {
            var request = new ServiceBase<List<ColorModel3DType>>(new ServiceResultDeserializer<List<ColorModel3DType>>());

            var response = await request.Get(ServiceUrls.GetColorModels3dTypes());

            return response;
        }

        public async Task<List<ColorModel3DType>> GetColorModel3DTypes(Guid equipmentId, int type)
        {
            var request = new ServiceBase<List<ColorModel3DType>>(new ServiceResultDeserializer<List<ColorModel3DType>>());

            // Shares the GetColorModels URL builder with GetChangedPartModels, so changing that
            // builder affects both methods.
            var response = await request.Get(ServiceUrls.GetColorModels(equipmentId,type));

            return response;
        }
    }
}
