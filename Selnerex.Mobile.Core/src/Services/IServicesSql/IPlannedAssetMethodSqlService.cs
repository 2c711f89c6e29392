/*
 * Declares saving offline planned-asset-method models and reading PlannedAssetMethod entries back,
 * either one by its id or as a list for one asset within one project.
 */
using Selnerex.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IPlannedAssetMethodSqlService
    {
        Task SavePlannedAssetMethods(List<PlannedAssetMethodOfflineModel> list);
        Task<PlannedAssetMethod> GetPlannedAssetMethodById(Guid id);
        Task<List<PlannedAssetMethod>> GetPlannedAssetsMethodByAssetId(Guid assetId, Guid projectId);
    }
}
