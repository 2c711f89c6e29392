/*
 * Builds the planned-asset tabbed page. The constructor hides the page and builds a view-model
 * container set up for the planned-asset flash type. It binds the container, gives both list views
 * the same item template, then shows the page again. Any exception goes to the app's error display
 * on the main thread. Each time the page appears, the container's flash type is passed to
 * _viewModel.
 */
using System;
using Selnerex.Mobile.Shared.Entities.FlashPage;
using Selnerex.Mobile.Shared.ViewModels;
using Selnerex.Mobile.Utils;
using Selnerex.Mobile.ViewModels.FlashPage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.FlashPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlannedAssetFlashTabPage : TabbedPage
    {
        public PlannedAssetFlashTabPage()
        {
            try
            {
                InitializeComponent();

                IsVisible = false;
                this.IsBusy = true;

                ViewModelContainerViews vmContainer = new ViewModelContainerViews();

                vmContainer.FlashType = MainFlashType.PlannedAsset;
                vmContainer.FlashTypeBase = FlashContainerTypeEnum.PlannedAsset;

                // Both tuple members get the value of IndexFromPlanAssetType.Result.
                vmContainer.EnumIndex = (this.IndexFromPlanAssetType.Result, this.IndexFromPlanAssetType.Result);

                vmContainer.ViewComponenetCode = "Pages.PlannedAssetsTaskList";
                vmContainer.ViewComponent = new System.Collections.Generic.KeyValuePair<string, string>("ItemDetail", "ItemDetailView");
                vmContainer.ViewListComponenet = new System.Collections.Generic.KeyValuePair<string, string>("ViewList", "ViewListShared");

                vmContainer.ChipViewBadge = null;

                this.BindingContext = vmContainer;

                PlannedAssetsListView.ItemTemplate = this.GetFlashTemplate(vmContainer.FlashType);

                PlannedAssetsFavoriteListView.ItemTemplate = this.GetFlashTemplate(vmContainer.FlashType);
                PlannedAssetsFavoriteListView.IsVisible = false;

                // The returned value is discarded, so the constructor does not wait on it.
                _ = this.GetTheFlashType();
                this.PrepareUI(vmContainer);

                IsVisible = true;
                this.IsBusy = false;
            }
            catch (Exception ex)
            {
                // Because the exception skips the lines that show the page, IsVisible stays false
                // after an error.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => App.ErrorDisplay(ex));
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            this.IsBusy = true;
            // This needs BindingContext to still be the constructor's container; otherwise the
            // `as` cast gives null and reading FlashType throws.
            var flashType = (this.BindingContext as ViewModelContainerViews).FlashType;
            await Device.InvokeOnMainThreadAsync(() => _viewModel.SetFlashDataType(flashType));

            this.IsBusy = false;
        }

    }
}
