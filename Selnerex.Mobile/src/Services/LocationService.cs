/*
 * Checks the when-in-use location permission, asking the user for it only if needed, and then
 * reads the device position. Both methods return a failure result (false or null) instead of
 * letting an exception escape.
 */
using System;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Services;
using Xamarin.Essentials;

namespace Selnerex.Mobile.Services
{
    /// <summary>
    /// The device's position through Xamarin.Essentials, after the location permission is granted.
    /// </summary>
    public class LocationService : ILocationService
    {
        public async Task<bool> CheckAndGetLocationPermissions()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                // The user is prompted only when the permission is not already granted.
                if (status != PermissionStatus.Granted)
                    status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                return status == PermissionStatus.Granted;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Null when the device has no fix.
        /// </summary>
        public async Task<Location> GetLocation()
        {
            try
            {
                return await Geolocation.GetLocationAsync();
            }
            catch (Exception)
            {
                // Any exception also gives null, so callers get the same result as when there is
                // no fix.
                return null;
            }
        }
    }
}
