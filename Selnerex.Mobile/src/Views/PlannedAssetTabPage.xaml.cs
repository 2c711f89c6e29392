using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    /// <summary>
    /// The activities of the selected project in two tabs, all and favourites, both on the shared
    /// PlannedAssetTabViewModel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlannedAssetTabPage : Controls.ExtendedTabbedPage
    {
        public PlannedAssetTabPage()
        {
            InitializeComponent();
            // Tabs sit at the bottom on Android only; other platforms ignore this setting.
            On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
        }
    }
}
