/*
 * Page that binds a list of planned asset methods to its own view model, keeps content inside the
 * iOS safe area, clears each list selection, and drops a messenger subscription whenever it leaves
 * the screen.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using static Selnerex.Mobile.Core.Services.Context;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPlannedAssetMethodPage : ContentPage
    {
        private SelectPlannedAssetMethodViewModel _viewModel;

        public SelectPlannedAssetMethodPage()
        {
            InitializeComponent();

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            // The field and the binding context hold the same instance, so code-behind can reach
            // the view model the bindings use.
            BindingContext = _viewModel = new SelectPlannedAssetMethodViewModel();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Sender type, argument type and message name must all match the subscription for it
            // to be removed.
            MessengerService.Unsubscribe<PartListViewModel, Part>(this, "OpenSelectPlannedAssetMethodPage");
        }

        private void PlannedAssetMethodsListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same item be chosen again, since re-tapping a
            // selected item raises no change.
            PlannedAssetMethodsListView.SelectedItem = null;
        }
    }
}
