/*
 * Hosts a searchable flash list bound to its own ClFlashViewModel, with iOS safe-area insets on;
 * leaving the page drops two messenger subscriptions, and clearing the search re-runs the search.
 */
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using System;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.FlashPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClFlashPage : ContentPage
    {
        private ClFlashViewModel _viewModel;
        public ClFlashPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            BindingContext = _viewModel = new ClFlashViewModel();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Sender type, payload tuple type and message key together select which subscription
            // is removed.
            MessengerService.Unsubscribe<PlannedAssetFlashTabViewModel, (FlashTypeEnum flashType, PlannedAsset plannedAsset)>(this, "SelectPlannedEquipment");
            MessengerService.Unsubscribe<PlannedAssetPartListViewModel, (FlashTypeEnum flashType, Part partDto)>(this, "SelectPlannedPart");
        }

        private void FlashListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection at once leaves nothing highlighted, so the same item can be
            // tapped again.
            FlashListView.SelectedItem = null;
        }

        private async void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke waits one second independently and checks its own event's text, not
            // the current text.
            await Task.Delay(1000);
            if (String.IsNullOrEmpty(e.NewTextValue))
            {
                _viewModel?.SearchFlashCommand.Execute(null);
            }
        }
    }
}
