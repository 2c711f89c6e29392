/*
 * A tabbed page that lists planned assets in a main list and a favorites list, backed by a view
 * model that each constructor creates. Clearing either search bar reruns that list's search
 * command. Selection is reset at once, so items act only through taps on their cards. A single tap
 * waits 300 ms and runs only if a double tap has not set the shared flag.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

using Selnerex.Mobile.Core.ViewModels.FlashViewModels;

using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Views.FlashPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlannedAssetFlashTabPage : Xamarin.Forms.TabbedPage
    {
        PlannedAssetFlashTabViewModel _viewModel;

        public PlannedAssetFlashTabPage()
        {
            InitializeComponent();

            // Both lists show the card built in code (.AssetTemplate): the XAML's own item template binds no
            // member of PlannedAsset and has none of the taps.
            PlannedAssetsListView.ItemTemplate = PlannedAssetsFavoriteListView.ItemTemplate = LoadDataTemplate();

            // Keeps iOS content inside the safe area, away from notches and rounded corners.
            On<iOS>().SetUseSafeArea(true);

            BindingContext = _viewModel = new PlannedAssetFlashTabViewModel();

            On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);

            // With swiping off, Android tabs change only through the bottom toolbar.
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetIsSwipePagingEnabled(false);
        }

        public PlannedAssetFlashTabPage(Core.Enums.FlashTypeEnum flashType)
        {
            InitializeComponent();

            // Both lists show the card built in code (.AssetTemplate): the XAML's own item template binds no
            // member of PlannedAsset and has none of the taps.
            PlannedAssetsListView.ItemTemplate = PlannedAssetsFavoriteListView.ItemTemplate = LoadDataTemplate();

            On<iOS>().SetUseSafeArea(true);

            BindingContext = _viewModel = new PlannedAssetFlashTabViewModel();

            On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);

            On<Xamarin.Forms.PlatformConfiguration.Android>().SetIsSwipePagingEnabled(false);

            // The constructor does not wait for this. The page can appear before the flash type
            // has been applied to the view model.
            System.Threading.Tasks.Task.Run(() => _viewModel.SetFlashDataType(flashType));
        }

        void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Only an emptied box triggers a search here, with a null parameter. Other text
            // changes run nothing.
            if (String.IsNullOrEmpty(e.NewTextValue))
            {
                _viewModel?.SearchPlannedEquipmentCommand.Execute(null);
            }
        }
        void SearchBarFavorite_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(e.NewTextValue))
            {
                _viewModel?.SearchPlannedEquipmentFavoriteCommand.Execute(null);
            }
        }

        void List_SelectionChanged(object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same card be chosen again, which leaves taps to do
            // the work.
            PlannedAssetsListView.SelectedItem = null;
        }

        void ListFavorite_SelectionChanged(object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            PlannedAssetsFavoriteListView.SelectedItem = null;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // This page is the subscriber key, so leaving the page removes its "SelectedFlashType"
            // subscription.
            MessengerService.Unsubscribe<FlashTypeViewModel, (Core.Enums.FlashTypeEnum flashTypeEnum, Core.Models.Project project)>(this, "SelectedFlashType");
        }

        /// <summary>
        /// Shared by both tap handlers: it tells a pending single-tap timer whether a double tap
        /// has already claimed the gesture.
        /// </summary>
        bool tapHandled;

        void TapGestureRecognizer_OnTappedTwo(object sender, EventArgs e)
        {
            var plannedAsset = (Core.Models.PlannedAsset)((TappedEventArgs)e).Parameter;

            tapHandled = true;

            _viewModel.TwoTapCommand.Execute(plannedAsset);
        }

        void TapGestureRecognizer_OnTappedOne(object sender, EventArgs e)
        {
            var plannedAsset = (Core.Models.PlannedAsset)((TappedEventArgs)e).Parameter;

            tapHandled = false;

            // Tap at 0 ms, double tap at 200 ms: the flag is true by 300 ms, so OneTapCommand is
            // skipped.
            Device.StartTimer(TimeSpan.FromMilliseconds(300), () =>
            {
                if (!tapHandled)
                {
                    tapHandled = true;

                    _viewModel.OneTapCommand.Execute(plannedAsset);
                }

                // Returning false makes the timer run only once.
                return false;
            });
        }
    }
}
