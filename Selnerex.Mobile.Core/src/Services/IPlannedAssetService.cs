/*
 * Planned asset operations scoped by project. They cover marking and removing favorites, several
 * paginated or light listings, stopping and resetting a predictive plan, and an offline list of
 * parts per equipment.
 */
using Selnerex.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IPlannedAssetService
    {
        Task<FavoriteActivity> MarkFavoritePlannedAssets(FavoriteActivity favoriteActivity);
        Task<bool> DeleteFavoritePlannedAsset(FavoriteActivity favoriteActivity);
        /// <summary>
        /// searchText and onlyFavorites both have defaults, so callers can pass just the project,
        /// page and size.
        /// </summary>
        Task<DtoPaginated<PlannedAsset>> GetPlannedAssetByProjectId(Guid projectId, int page, int size, string searchText = "", bool onlyFavorites = false);
        Task<DtoPaginated<Equipment>> GetByProjectId(Guid projectId, int page, int size, string searchText);
        Task<DtoPaginated<PlannedAsset>> GetPlannedAssetsWithFavorites(FavoriteAsset favoriteAsset);
        Task<bool> StopPlanPredictive(InspectionPlanMobile inspectionPlanMobile);
        Task<bool> ResetPlanPredictive(InspectionPlanMobile inspectionPlanMobile);
        Task<IEnumerable<PlannedAsset>> GetPlannedAssetsLight(Guid projectId);
        Task<List<Part>> GetPlannedAssetsOffline(Guid projectId, Guid equipmentId);
    }
}
