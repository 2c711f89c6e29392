/*
 * Marks an asset as a favorite and removes a favorite again. Each call is a single Post whose
 * reply a ServiceResultDeserializer decodes into the declared result type.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class FavoriteAssetService : IFavoriteAssetService
    {
        public async Task<FavoriteAsset> MarkFavoriteAssets(FavoriteAsset favoriteAsset)
        {
            var request = new ServiceBase<FavoriteAsset>(new ServiceResultDeserializer<FavoriteAsset>());
            var response = await request.Post(ServiceUrls.MarkFavoriteAssets(), favoriteAsset);
            return response;
        }

        public async Task<bool> DeleteFavoriteAsset(Guid favoriteAssetId)
        {
            var request = new ServiceBase<bool>(new ServiceResultDeserializer<bool>());
            // Deletion is a Post with a null body, so the id travels only in the URL. The bool
            // returned is whatever the deserializer reads from the reply.
            var response = await request.Post(ServiceUrls.DeleteFavoriteAsset(favoriteAssetId), null);
            return response;
        }
    }
}
