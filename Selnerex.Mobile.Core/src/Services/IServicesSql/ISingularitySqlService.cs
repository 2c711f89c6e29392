/*
 * Declares a local queue of singularity models with Guid-keyed deletion, plus lookups by asset id
 * alone and by asset, project and inspection method together.
 */
using Selnerex.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface ISingularitySqlService
    {
        Task<SingularityModel> SaveLocally(SingularityModel s);
        Task<bool> HasInQueue();
        Task<List<SingularityModel>> GetAllInQueue();
        Task<int> DeleteById(Guid id);
        Task<List<SingularityModel>> GetByAssetId(Guid assetId);
        Task<SingularityModel> GetByAssetProjectInspectionMethod(Guid assetId, Guid projectId, int inspectionMethodId);
    }
}
