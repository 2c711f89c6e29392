/*
 * Runs a landscape tablet page that binds a new tracking view model, asks the messenger for
 * landscape orientation while shown and sends a quit request when hidden. Taps open a tracking
 * popup for the selected equipment, or show a toast when none is selected.
 */
using System;
using System.Threading.Tasks;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CostumerTrackingTabletPage : ContentPage
    {
        private CostumerTrackingViewModel _vm;

        public CostumerTrackingTabletPage()
        {
            InitializeComponent();
            // Keeping the instance in _vm lets the tap handler read the SelectedEquipment the
            // bindings set.
            BindingContext = _vm = new CostumerTrackingViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessengerService.Send("requestLandScape", "requestLandScape");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the request in OnAppearing, so the landscape request ends when the page
            // leaves.
            MessengerService.Send("requestQuitLandScape", "requestQuitLandScape");
        }

        private void FlashListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection means no row stays selected.
            FlashListView.SelectedItem = null;
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            try
            {
                if (_vm.SelectedEquipment == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("MustSelectEquipment"));
                    return;
                }

                // The handler returns without waiting for the popup to open.
                Task.Run((async () =>
                {
                    await PopupNavigation.Instance.PushAsync(new Popups.GenerateTrackingPopupPage(_vm.SelectedEquipment));
                }));

            }
            catch (Exception ex)
            {
                // Errors are only written to the console.
                Console.WriteLine(ex);
            }
        }
    }
}
