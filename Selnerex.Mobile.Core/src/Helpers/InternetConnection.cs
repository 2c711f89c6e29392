/*
 * Reports whether the app should act as online. An unknown platform always counts as online;
 * otherwise both internet access and Settings.IsOnline are required.
 */
using Xamarin.Essentials;

namespace Selnerex.Mobile.Core.Helpers
{
    public class InternetConnection
    {
        public static bool IsRunning { get; set; }

        public static bool CheckForInternetConnection()
        {
            if (DeviceInfo.Platform == DevicePlatform.Unknown)
            {
                return true;
            }
            return Connectivity.NetworkAccess == NetworkAccess.Internet && Settings.IsOnline;
        }
    }
}
