/*
 * Marks an asset as favorite and returns a FavoriteAsset, or deletes one by its id and returns a
 * bool.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IFavoriteAssetService
    {
        Task<FavoriteAsset> MarkFavoriteAssets(FavoriteAsset favoriteAsset);
        Task<bool> DeleteFavoriteAsset(System.Guid favoriteAssetId);
    }
}
