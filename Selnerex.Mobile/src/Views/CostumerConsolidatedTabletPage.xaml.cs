/*
 * A tablet page that binds to its own view model and asks for landscape orientation while it is
 * visible, releasing that request when it is hidden. The list clears any item the user selects. A
 * tap checks that both a project and a piece of equipment are selected, then opens the
 * consolidated-generation popup with that equipment.
 */
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Views.Popups;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views
{
    /// <summary>
    /// Costumer consolidated page
    /// </summary>
    public partial class CostumerConsolidatedTabletPage : ContentPage
    {
        /// <summary>
        /// Viewmodel instance
        /// </summary>
        private CostumerConsolidatedViewModel _viewModel;
        /// <summary>
        /// Costumer consolidated page constructor
        /// </summary>
        public CostumerConsolidatedTabletPage()
        {
            InitializeComponent();
            // The same instance is kept in _viewModel so the tap handler reads the selections that
            // the bindings write.
            BindingContext = _viewModel = new CostumerConsolidatedViewModel();
        }
        /// <summary>
        /// Overridden when page is appearing
        /// </summary>

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This pairs with the quit message sent in OnDisappearing, so landscape is requested
            // only while this page is shown.
            MessengerService.Send("requestLandScape", "requestLandScape");
        }
        /// <summary>
        /// Overridden when page is disappearing
        /// </summary>

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessengerService.Send("requestQuitLandScape", "requestQuitLandScape");
        }

        /// <summary>
        /// CollectionView selection changed event
        /// </summary>

        private void FlashListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection at once keeps no item marked as selected, so the same item
            // can be chosen again.
            FlashListView.SelectedItem = null;
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            try
            {
                // The project is checked before the equipment, so with neither selected only the
                // project message appears.
                if (_viewModel.SelectedProject == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("MustSelectProject"));
                    return;
                }
                if (_viewModel.SelectedEquipment == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("MustSelectEquipment"));
                    return;
                }
                
                // The equipment carries the chosen project's id, because the popup receives only
                // the equipment object.
                _viewModel.SelectedEquipment.ProjectId = _viewModel.SelectedProject.ProjectId;
                // The push runs on a task that is not awaited, so the handler returns without
                // waiting for the popup.
                Task.Run(async () =>
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new GenerateConsolidatedPopupPage(_viewModel.SelectedEquipment));
                });
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }
    }
}
