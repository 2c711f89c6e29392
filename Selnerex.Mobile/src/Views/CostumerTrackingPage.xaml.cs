/*
 * Shows a Xamarin.Forms page bound to its own view model and opens a tracking popup for the
 * equipment that view model holds as selected. It shows a localized toast instead when no
 * equipment is selected.
 */
using System;
using System.Threading.Tasks;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Views.Popups;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CostumerTrackingPage : ContentPage
    {
        CostumerTrackingViewModel _vm;
        public CostumerTrackingPage()
        {
            InitializeComponent();
            // The same instance is kept in _vm so the tap handler reads the state the page is
            // bound to.
            BindingContext = _vm = new CostumerTrackingViewModel();
        }

        /// <summary>
        /// Clearing the selection after each pick lets the same item be picked again.
        /// </summary>
        private void FlashListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((CollectionView) FlashListView).SelectedItem = null;
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            try
            {
                // With no equipment selected, no popup opens.
                if (_vm.SelectedEquipment is null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("MustSelectEquipment"));
                    return;
                }
                
                // The push runs through Task.Run, so the handler returns without waiting for the
                // popup.
                Task.Run(async () =>
                {
                    await PopupNavigation.Instance.PushAsync(new GenerateTrackingPopupPage(_vm.SelectedEquipment));
                });
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }
    }
}
