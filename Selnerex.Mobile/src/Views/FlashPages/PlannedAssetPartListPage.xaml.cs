/*
 * Shows a list of planned parts and tells single taps from double taps. A single tap waits 300 ms
 * and runs the view model's one-tap command only if no double tap came in that time. A double tap
 * runs the two-tap command at once.
 */
using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using System;

namespace Selnerex.Mobile.Views.FlashPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlannedAssetPartListPage : ContentPage
    {
        private PlannedAssetPartListViewModel _viewModel;

        /// <summary>
        /// Shared by both tap handlers; true stops a pending single-tap timer from running its
        /// command.
        /// </summary>
        private bool tapHandled;

        public PlannedAssetPartListPage()
        {
            InitializeComponent();

            On<iOS>().SetUseSafeArea(true);

            BindingContext = _viewModel = new PlannedAssetPartListViewModel();
        }

        /// <summary>
        /// Clearing the selection keeps rows from staying highlighted.
        /// </summary>
        private void PlannedPartsListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((CollectionView) PlannedPartsListView).SelectedItem = null;
        }

        private void TapGestureRecognizer_OnTappedOne(object sender, EventArgs e)
        {
            var part = (Core.Models.Part) ((TappedEventArgs) e).Parameter;
            tapHandled = false;
            // Example: a double tap at 150 ms sets the flag first, so this timer skips
            // OneTapCommand when it fires at 300 ms.
            Device.StartTimer(TimeSpan.FromMilliseconds(300), () =>
            {
                if (!tapHandled)
                {
                    tapHandled = true;
                    _viewModel.OneTapCommand.Execute(part);
                }

                // Returning false stops the timer after one run.
                return false;
            });
        }

        private void TapGestureRecognizer_OnTappedTwo(object sender, EventArgs e)
        {
            var part = (Core.Models.Part) ((TappedEventArgs) e).Parameter;
            tapHandled = true;
            _viewModel.TwoTapCommand.Execute(part);
        }
    }
}
