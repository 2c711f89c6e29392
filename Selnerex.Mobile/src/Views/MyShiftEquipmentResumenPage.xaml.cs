/*
 * Shows one chosen piece of equipment: the constructor binds a view model from the locator, hands
 * it the equipment, then starts its data load in the background.
 */
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Resources;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyShiftEquipmentResumenPage : ContentPage
    {
        private MyShiftEquipmentResumenViewModel vm;
        public MyShiftEquipmentResumenPage(Equipment selected)
        {
            InitializeComponent();

            this.On<iOS>().SetUseSafeArea(true);

            // Let's set the "Binding context" of the root.
            BindingContext =
                    vm = ViewModelLocator.Resolve<MyShiftEquipmentResumenViewModel>();
            // Set before the load starts, so it is already in place when LoadData runs.
            vm.SelectedAsset = selected;

           
                // The task is discarded, so the constructor returns at once and neither waits for
                // LoadData nor observes its outcome.
                _ = Task.Run(vm.LoadData);
                
        }
    }

}
