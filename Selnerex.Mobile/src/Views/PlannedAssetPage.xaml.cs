using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    /// <summary>
    /// A planned asset and the progress reports sent on its activity; choosing one opens its
    /// detail. The opener sets PlannedAssetViewModel.PlannedAsset first.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlannedAssetPage : ContentPage
    {
        public PlannedAssetPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            ViewModelLocator.Resolve<PlannedAssetViewModel>().LoadNotifications().ConfigureAwait(true);
        }

        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same report be chosen again; the command then gets
            // null and does nothing.
            NotificationsListView.SelectedItem = null;
        }
    }
}
