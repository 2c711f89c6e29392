/*
 * A Xamarin.Forms page for a flash list with a search bar: the constructor builds its own view
 * model as binding context and keeps it in a field for the search handler. The page unregisters
 * from planned equipment and part selection messages when it disappears, and reruns the search
 * once the search text is cleared.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.FlashPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FcFlashPage : ContentPage
    {
        private FcFlashViewModel _viewModel;

        public FcFlashPage()
        {
            InitializeComponent();
            // Keeps page content inside the iOS safe area.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            BindingContext = _viewModel = new FcFlashViewModel();
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessengerService.Unsubscribe<PlannedAssetFlashTabViewModel, (FlashTypeEnum, PlannedAsset)>(this, AppMessengers.SelectPlannedEquipment);
            MessengerService.Unsubscribe<PlannedAssetPartListViewModel, (FlashTypeEnum, Part)>(this, AppMessengers.SelectPlannedPart);
        }

        private void FlashListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears each selection at once, so no row stays selected.
            FlashListView.SelectedItem = null;
        }

        private async void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Waits one second before acting on the change.
            await Task.Delay(1000);

            // Tests the text from this event, not the bar's text after the wait.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                _viewModel?.SearchFlashCommand.Execute(null);
            }
        }
    }
}
