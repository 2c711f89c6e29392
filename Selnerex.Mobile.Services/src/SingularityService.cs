/*
 * Reads and writes singularities, sketches and photo or image marks through the backend. The class
 * has no fields and shares no state: each method creates its own ServiceBase typed to its return
 * value, pairs it with a deserializer and sends one GET or POST to an endpoint built by
 * ServiceUrls. Reads pass their ids into the URL builder, while writes send their model as the
 * POST body.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class SingularityService : ISingularityService
    {
        public async Task<SingularityModel> GetSingularitiesByAssetAndProject(Guid assetId, Guid projectId, int inspectionMethodId)
        {
            // All three ids, including the inspection method id, are passed to the URL builder.
            var serivce = new ServiceBase<SingularityModel>(new ServiceResultDeserializer<SingularityModel>());

            return await serivce.Get(ServiceUrls.GetSingularities(assetId, projectId, inspectionMethodId));
        }

        public async Task<SingularityModel> CreateSingularity(SingularityModel model)
        {
            // Unlike every other method here, this one uses ServiceDeserializer instead of
            // ServiceResultDeserializer, so its response is read by a different deserializer.
            var serivce = new ServiceBase<SingularityModel>(new ServiceDeserializer<SingularityModel>());
            return await serivce.Post(ServiceUrls.CreateSingularity(), model);

        }
        public async Task<IEnumerable<SketchModel>> GetSketchByAssetId(Guid AssetId)
        {
            var serivce = new ServiceBase<IEnumerable<SketchModel>>(new ServiceResultDeserializer<IEnumerable<SketchModel>>());
            return await serivce.Get(ServiceUrls.GetSketchByAssetId(AssetId));
        }
        public async Task<bool> SetSingularityStatus(SetSingularityStatusModel singularityStatus)
        {
            // The result is the bool deserialized from the POST response; the photo and image mark
            // methods below follow the same pattern with their own endpoints.
            var serivce = new ServiceBase<bool>(new ServiceResultDeserializer<bool>());
            return await serivce.Post(ServiceUrls.SetSingularityStatus(), singularityStatus);
        }
        public async Task<bool> AddRealPhotoMarks(AddSingularityPhoto addSingularityPhoto)
        {
            var serivce = new ServiceBase<bool>(new ServiceResultDeserializer<bool>());
            return await serivce.Post(ServiceUrls.AddRealPhotoMarks(), addSingularityPhoto);
        }
        public async Task<bool> AddRealPhotoRelease(AddSingularityPhoto addSingularityPhoto)
        {
            var serivce = new ServiceBase<bool>(new ServiceResultDeserializer<bool>());
            return await serivce.Post(ServiceUrls.AddRealPhotoRelease(), addSingularityPhoto);
        }
        /// <summary>
        /// Unlike GetSingularitiesByAssetAndProject, this takes no inspection method id, only the
        /// asset and project ids.
        /// </summary>
        public async Task<SingularityOfflineData> GetSingularitiesOffline(Guid assetId, Guid projectId)
        {
            var serivce = new ServiceBase<SingularityOfflineData>(new ServiceResultDeserializer<SingularityOfflineData>());

            return await serivce.Get(ServiceUrls.GetSingularitiesOffline(assetId, projectId));
        }
        public async Task<bool> AddImageMarksInSingularity(AddImageMarks addImageMarks)
        {
            var serivce = new ServiceBase<bool>(new ServiceResultDeserializer<bool>());
            return await serivce.Post(ServiceUrls.AddImageMarks(), addImageMarks);
        }
    }
}
