/*
 * Planned asset method lookups: the list for an asset within a project, the detail of one method
 * through two calls that both take the same Guid, and offline models for a project and equipment
 * pair.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace Selnerex.Mobile.Core.Services
{
    public interface IPlannedAssetMethodService
    {
        Task<List<PlannedAssetMethod>> GetByAssetIdProjectId(Guid assetId, Guid projectId);
        Task<PlannedAssetMethodDetail> GetPlannedAssetMethodDetailById(Guid plannedAssetMethodId);
        Task<PlannedAssetMethodDetail> SelectAllPlannedAssetMethodByIdFromDb(Guid plannedAssetMethodId);
        Task<List<PlannedAssetMethodOfflineModel>> GetOfflinePlannedAssetMethodById(Guid project, Guid equipment);
    }
}
