/*
 * Wraps the Xamarin.Essentials permission checks for storage, media, photos, camera, location and
 * push notifications, each returning a bool. On Android with major version 12 or above, both
 * storage checks are answered by the Media permission instead of StorageRead or StorageWrite.
 * FileHelper awaits the storage checks before it writes or opens a file.
 */
using System;
using System.Threading.Tasks;
using static Selnerex.Mobile.Core.Services.Context;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Selnerex.Mobile.Core.Helpers
{
    /// <summary>
    /// Each check asks the user whenever the status is not Granted, Unknown included, and returns
    /// whether the request granted it.
    /// </summary>
    public class PermissionsHelper
    {
        /// <summary>
        /// Created on the first read of Current. The checks themselves are static and do not use
        /// the instance.
        /// </summary>
        private static PermissionsHelper _permission;

        public static PermissionsHelper Current => _permission ?? (_permission = new PermissionsHelper());

        public static async Task<bool> CheckAndRequestStorageWritePermission()
        {
            // Only the major version is compared, so Android 12.0 and 13 both take the Media path.
            if (Device.RuntimePlatform == "Android" && DeviceInfo.Version.Major >= 12)
            {
                return await MediaPermissionAndroid12OrAbove();
            }
            var isGranted = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (isGranted != PermissionStatus.Granted)
            {
                isGranted = await Permissions.RequestAsync<Permissions.StorageWrite>();

                return isGranted == PermissionStatus.Granted;
            }
            return true;
        }

        /// <summary>
        /// Shared by the read and write checks on Android 12 and up, so one Media grant answers
        /// both.
        /// </summary>
        private static async Task<bool> MediaPermissionAndroid12OrAbove()
        {
            var isGranted = await Permissions.CheckStatusAsync<Permissions.Media>();
            if (isGranted != PermissionStatus.Granted)
            {
                isGranted = await Permissions.RequestAsync<Permissions.Media>();

                return isGranted == PermissionStatus.Granted;
            }
            return true;
        }

        public static async Task<bool> GetGalleryPhotosPermissions()
        {
            var isGranted = await Permissions.CheckStatusAsync<Permissions.Photos>();
            if (isGranted != PermissionStatus.Granted)
            {
                isGranted = await Permissions.RequestAsync<Permissions.Photos>();

                return isGranted == PermissionStatus.Granted;
            }
            return true;
        }

        public static async Task<bool> GetCameraPermissions()
        {
            var isGranted = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (isGranted != PermissionStatus.Granted)
            {
                isGranted = await Permissions.RequestAsync<Permissions.Camera>();

                return isGranted == PermissionStatus.Granted;
            }
            return true;
        }

        public static async Task<bool> CheckAndRequestStorageReadPermission()
        {

            if (Device.RuntimePlatform == "Android" && DeviceInfo.Version.Major >= 12){
                return await MediaPermissionAndroid12OrAbove();
            }
                
            var isGranted = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            if (isGranted != PermissionStatus.Granted)
            {
                isGranted = await Permissions.RequestAsync<Permissions.StorageRead>();

                return isGranted == PermissionStatus.Granted;
            }
            return true;
        }
        /// <summary>
        /// Asks only for location while the app is in use, not for background location.
        /// </summary>
        public static async Task<bool> GetLocationPermissions()
        {
            var isGranted = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (isGranted != PermissionStatus.Granted)
            {
                isGranted = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

                return isGranted == PermissionStatus.Granted;
            }
            return true;
        }
        /// <summary>
        /// Any exception thrown by the check or the request returns false.
        /// </summary>
        public static async Task<bool> CheckPushPermission()
        {
            try
            {
                // The test here is strictly above 12, so Android 12 itself and every other
                // platform return true without asking.
                if (Device.RuntimePlatform == "Android" && DeviceInfo.Version.Major > 12)
                {
                    var isGranted = await PushNotificationPermission.CheckStatusAsync();
                    // Asks whenever the status is not Granted, as the other checks do.
                    if (isGranted != PermissionStatus.Granted)
                    {
                        isGranted = await PushNotificationPermission.RequestAsync();

                        if (isGranted != PermissionStatus.Granted)
                            return false;
                    }
                    return true;
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
