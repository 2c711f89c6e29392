/*
 * Checks location permissions as a bool and fetches a Xamarin.Essentials Location.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Selnerex.Mobile.Core.Services
{
    public interface ILocationService
    {
        Task<bool> CheckAndGetLocationPermissions();
        Task<Location> GetLocation();
    }
}
