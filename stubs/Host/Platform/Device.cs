// Stands in for: the Android head's OpenAppService, PushNotificationPermission and PushNotificationCancel (which
// MainActivity registers; absent from the repo).
using System;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Services;
using Xamarin.Essentials;

namespace Selnerex.Mobile.Host
{
    /// <summary>
    /// Opens a URI in another app (shown on the screen as opened).
    /// </summary>
    public class OpenAppService : IOpenAppService
    {
        public async Task<bool> Launch(string stringUri)
        {
            if (!Uri.TryCreate(stringUri, UriKind.Absolute, out var uri))
            {
                return false;
            }
            await Launcher.OpenAsync(uri);
            return true;
        }
    }

    /// <summary>
    /// The notification permission: granted, as every permission on the host.
    /// </summary>
    public class PushNotificationPermission : IPushNotificationPermission
    {
        public Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

        public Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
    }

    /// <summary>
    /// Takes notifications out of the tray (shown on the screen).
    /// </summary>
    public class PushNotificationCancel : IPushNotificationCancel
    {
        public void CancelNotification(int pushNotificationId)
        {
            HostPlatform.Report("notification " + pushNotificationId + " taken out of the tray");
        }

        public void CancelAllNotification()
        {
            HostPlatform.Report("all notifications taken out of the tray");
        }
    }
}
