// Stand-in for Xamarin.Essentials (Connectivity, NetworkAccess): the network the host switches off and on.
namespace Xamarin.Essentials
{
    /// <summary>
    /// The device's network; the host sets NetworkAccess (offline: None, online: Internet).
    /// </summary>
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    /// <summary>
    /// How far the device can reach.
    /// </summary>
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }
}
