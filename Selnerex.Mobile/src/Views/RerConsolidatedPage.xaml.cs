/*
 * Code-behind for a page showing one piece of equipment: the constructor resolves the view model,
 * binds it, hands it the equipment, calls Appearing, then starts LoadData on a background thread
 * without waiting.
 */
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using iOS = Xamarin.Forms.PlatformConfiguration.iOS;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;
using Equipment = Selnerex.Mobile.Core.Models.Equipment;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RerConsolidatedPage : ContentPage
    {
        private RerConsolidatedViewModel _vm;

        public RerConsolidatedPage(Equipment equipment)
        {
            InitializeComponent();

            Page.SetUseSafeArea(On<iOS>(), true);

            _vm = ViewModelLocator.Resolve<RerConsolidatedViewModel>();
            BindingContext = _vm;

            // Set before Appearing and LoadData so the equipment is already in place when they
            // run.
            _vm.Equipment = equipment;

            _vm.Appearing();

            Task.Run(_vm.LoadData);
        }

        private void FlashListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets a tap on the same row register as a new selection.
            FlashListView.SelectedItem = null;
        }
    }
}
