/*
 * Lets the user pick a project and an equipment item through a bound view model, then opens
 * GenerateConsolidatedPopupPage for that equipment on tap. The constructor creates the view model
 * and binds it. The tap handler checks both selections, copies the project id onto the equipment
 * and pushes the popup.
 */
using System;
using static Selnerex.Mobile.Core.Services.Context;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Views.Popups;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CostumerConsolidatedPage : ContentPage
    {
        /// <summary>
        /// This is the same instance used as BindingContext, so the tap handler sees the selections
        /// made through bindings.
        /// </summary>
        private CostumerConsolidatedViewModel _viewModel;

        public CostumerConsolidatedPage()
        {
            InitializeComponent();
            // Keeps content inside the iOS safe area.
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            this.BindingContext = _viewModel = new CostumerConsolidatedViewModel();
        }

        /// <summary>
        /// Clearing the selection lets the same item be tapped again.
        /// </summary>
        private void FlashListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((CollectionView) sender).SelectedItem = null;
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            try
            {

                // The project is checked first, so when both selections are missing only the
                // project message shows.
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

                // The popup receives only the equipment object, so it carries the project id with
                // it.
                _viewModel.SelectedEquipment.ProjectId = _viewModel.SelectedProject.ProjectId;
                
                // The handler returns without awaiting the popup push.
                Task.Run(async () =>
                {
                    await PopupNavigation.Instance.PushAsync(new GenerateConsolidatedPopupPage(_viewModel.SelectedEquipment));
                });
            }
            catch (Exception exception)
            {
                // Exceptions are only written to the console and the user sees no message.
                Console.WriteLine(exception);
            }
        }
    }
}
