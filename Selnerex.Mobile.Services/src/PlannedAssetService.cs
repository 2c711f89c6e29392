/*
 * Handles a project's planned assets: lists them with paging, search and favourites, marks and
 * removes favourites, stops or resets predictive plans, and downloads parts for offline use. Every
 * method sends one request through a new ServiceBase with a ServiceResultDeserializer of its
 * return type. The class keeps no state, and only GetPlannedAssetsOffline catches exceptions.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class PlannedAssetService : IPlannedAssetService
    {
        public async Task<FavoriteActivity> MarkFavoritePlannedAssets(FavoriteActivity favoriteActivity)
        {
            var request = new ServiceBase<FavoriteActivity>(new ServiceResultDeserializer<FavoriteActivity>());

            return await request.Post(ServiceUrls.MarkFavoritePlannedAssets(), favoriteActivity);

        }

        /// <summary>
        /// Removal is sent as a POST rather than a DELETE, and the returned bool is whatever the
        /// deserializer reads from the reply.
        /// </summary>
        public async Task<bool> DeleteFavoritePlannedAsset(FavoriteActivity favoriteActivity)
        {
            var request = new ServiceBase<bool>(new ServiceResultDeserializer<bool>());

            return await request.Post(ServiceUrls.DeleteFavoritePlannedAsset(), favoriteActivity);

        }

        /// <summary>
        /// Get Assets details
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public async Task<DtoPaginated<PlannedAsset>> GetPlannedAssetByProjectId(Guid projectId, int page, int size, string searchText = "", bool onlyFavorites = false)
        {
            var request = new ServiceBase<DtoPaginated<PlannedAsset>>(new ServiceResultDeserializer<DtoPaginated<PlannedAsset>>());

            return await request.Get(ServiceUrls.GetPlannedAssetByProjectId(projectId, page, size, searchText, onlyFavorites));
        }
        /// <summary>
        /// Takes size before page, the reverse of GetPlannedAssetByProjectId, so swapping the
        /// arguments here silently asks for the wrong page.
        /// </summary>
        public async Task<DtoPaginated<Equipment>> GetByProjectId(Guid projectId, int size, int page, string searchText)
        {
            var request = new ServiceBase<DtoPaginated<Equipment>>(new ServiceResultDeserializer<DtoPaginated<Equipment>>());

            return await request.Get(ServiceUrls.PlannedAssetEquipmentByProjectId(projectId, size, page, searchText));
        }

        /// <summary>
        /// The filter travels as the favoriteAsset POST body rather than in the query string.
        /// </summary>
        public async Task<DtoPaginated<PlannedAsset>> GetPlannedAssetsWithFavorites(FavoriteAsset favoriteAsset)
        {
            var request = new ServiceBase<DtoPaginated<PlannedAsset>>(new ServiceResultDeserializer<DtoPaginated<PlannedAsset>>());

            return await request.Post(ServiceUrls.GetPlannedAssetsWithFavorites(), favoriteAsset);
        }

        /// <summary>
        /// The plan's PlannedAssetId goes into the URL and the whole plan into the body, so a null
        /// argument throws NullReferenceException before any request is sent.
        /// </summary>
        public async Task<bool> StopPlanPredictive(InspectionPlanMobile inspectionPlanMobile)
        {
            var request = new ServiceBase<bool>(new ServiceResultDeserializer<bool>());

            return await request.Post(ServiceUrls.StopPlanPredictive(inspectionPlanMobile.PlannedAssetId), inspectionPlanMobile);
        }

        /// <summary>
        /// Same shape as StopPlanPredictive: the id goes in the URL, the plan in the body, and the
        /// server's bool comes back.
        /// </summary>
        public async Task<bool> ResetPlanPredictive(InspectionPlanMobile inspectionPlanMobile)
        {
            var request = new ServiceBase<bool>(new ServiceResultDeserializer<bool>());

            return await request.Post(ServiceUrls.ResetPlanPredictive(inspectionPlanMobile.PlannedAssetId), inspectionPlanMobile);
        }

        /// <summary>
        /// Returns an IEnumerable rather than a paginated wrapper, so no page or size is sent for
        /// the project.
        /// </summary>
        public async Task<IEnumerable<PlannedAsset>> GetPlannedAssetsLight(Guid projectId){
            var request = new ServiceBase<IEnumerable<PlannedAsset>>(new ServiceResultDeserializer<IEnumerable<PlannedAsset>>());

            return await request.Get(ServiceUrls.GetPlannedAssetsLight(projectId));

        }

        public async Task<List<Part>> GetPlannedAssetsOffline(Guid projectId, Guid equipmentId)
        {
            // Any exception yields null, so callers cannot tell a failed download from an empty
            // reply and must handle null before iterating.
            try
            {
                var request = new ServiceBase<List<Part>>(new ServiceResultDeserializer<List<Part>>());

                var response = await request.Get(ServiceUrls.GetOfflineAssetsByProjectAndAssetId(projectId, equipmentId));

                return response;
            }
            catch (System.Exception e)
            {
                return null;
            }
        }
    }
}
