/*
 * Base page whose constructor keeps content inside the iOS safe area for every page that derives
 * from it.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Selnerex.Mobile.Views
{
    public class BaseContentPage : ContentPage
    {

        public BaseContentPage()
        {
            On<iOS>().SetUseSafeArea(true);
        }

    }
}
