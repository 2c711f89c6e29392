using System.Linq;
using Selnerex.Mobile.Core.ViewModels.ProductionControl;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Views.ProductionControl
{
    /// <summary>
    /// The scope of a production control (its activity type) chosen from a full-page list, on
    /// the check's own view model; picking one goes back to the check.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScopePage : ContentPage
    {
        public ScopePage(ProductionControlViewModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
            if (vm.ActivityTypes == null || !vm.ActivityTypes.Any())
            {
                _ = vm.LoadActivityTypes();
            }
        }

        private async void ScopeCollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection.Any())
            {
                await NavigationService.PopAsync();
            }
        }
    }
}
