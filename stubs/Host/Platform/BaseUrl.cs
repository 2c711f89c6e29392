// Stands in for: the Android head's IBaseUrl (absent from the repo), which View3dPage resolves for the folder of
// the app's bundled web files.
using Selnerex.Mobile.Core.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(Selnerex.Mobile.Host.BaseUrl))]

namespace Selnerex.Mobile.Host
{
    /// <summary>
    /// Where the app's bundled web files lie (the Android assets folder on a phone): assets in the data folder.
    /// </summary>
    public class BaseUrl : IBaseUrl
    {
        public string Get()
        {
            return FilePlatformService.Folder("assets");
        }
    }
}
