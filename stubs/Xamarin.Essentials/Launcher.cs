// Stand-in for Xamarin.Essentials (Launcher, MainThread, Permissions, PermissionStatus, Location).
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens a URI in another app; here the last URI opened is kept for the host to show.
    /// </summary>
    public static class Launcher
    {
        public static Uri LastOpened { get; private set; }

        public static Task OpenAsync(Uri uri)
        {
            LastOpened = uri;
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Runs code on the UI thread, through Xamarin.Forms' platform services: at once when called on it (as the
    /// package does), else queued.
    /// </summary>
    public static class MainThread
    {
        /// <summary>
        /// As Xamarin.Essentials does: on the main thread the action runs at once, from another thread it is posted.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (!Xamarin.Forms.Device.IsInvokeRequired)
            {
                action();
                return;
            }
            Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
        }
    }

    /// <summary>
    /// Runtime permissions; on the host every permission is granted.
    /// </summary>
    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => Task.FromResult(PermissionStatus.Granted);

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => Task.FromResult(PermissionStatus.Granted);

        public abstract class BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public class LocationWhenInUse : BasePermission
        {
        }

        public class Media : BasePermission
        {
        }

        public class Photos : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }
    }

    /// <summary>
    /// The answer to a permission check or request.
    /// </summary>
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4
    }

    /// <summary>
    /// A place on earth.
    /// </summary>
    public class Location
    {
        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
