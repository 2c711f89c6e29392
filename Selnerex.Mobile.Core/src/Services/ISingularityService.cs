/*
 * Singularity calls scoped by asset and project. They fetch singularities by inspection method id,
 * create them, set their status, add photos and image marks, read sketches, and gather the data
 * needed offline.
 */
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Services
{
    public interface ISingularityService
    {
        Task<SingularityModel> GetSingularitiesByAssetAndProject(Guid assetId, Guid projectId, int inspectionMethodId);
        Task<SingularityModel> CreateSingularity(SingularityModel model);
        Task<IEnumerable<SketchModel>> GetSketchByAssetId(Guid AssetId);
        Task<bool> SetSingularityStatus(SetSingularityStatusModel singularityStatus);
        /// <summary>
        /// This call and AddRealPhotoRelease take the same AddSingularityPhoto argument and both
        /// return a bool.
        /// </summary>
        Task<bool> AddRealPhotoMarks(AddSingularityPhoto addSingularityPhoto);
        Task<bool> AddRealPhotoRelease (AddSingularityPhoto addSingularityPhoto);
        Task<SingularityOfflineData> GetSingularitiesOffline(Guid assetId, Guid projectId);
        Task<bool> AddImageMarksInSingularity(AddImageMarks addImageMarks);
    }
}
