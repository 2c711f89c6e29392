/*
 * Page that binds a view model from the locator, starts its data load when built, and refreshes
 * equipment when the search bar is cleared.
 */
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CostumerWhatsHappeningGeyserPage : ContentPage
    {
        CostumerWhatsHappeningGeyserViewModel _vm;
        public CostumerWhatsHappeningGeyserPage()
        {
            InitializeComponent();
            BindingContext = _vm = ViewModelLocator.Resolve<CostumerWhatsHappeningGeyserViewModel>();
            // Runs after binding, so data loads once per page construction.
            _vm.LoadDataCommand.Execute(null);
        }

        private void CustomSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue == string.Empty)
            {
                // Refreshes on a jump to empty from null or from two or more characters, such as
                // "ab" to "", but not when a lone "a" is deleted.
                if (e.OldTextValue == null || e.OldTextValue.Length > 1)
                {
                    _vm.EquipmentsRefreshCommand.Execute(null);
                }
            }
        }
    }
}
