/*
 * Binds a resolved view model on construction, loads its data at once, and refreshes equipment
 * when the search text is cleared.
 */
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CostumerWhatHappeningPage : BaseContentPage
    {
        private CostumerWhatHappeningViewModel _vm;
        public CostumerWhatHappeningPage()
        {
            InitializeComponent();
            BindingContext = _vm = ViewModelLocator.Resolve<CostumerWhatHappeningViewModel>();
            _vm.LoadDataCommand.Execute(null);
        }

        private void CustomSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(e.NewTextValue == string.Empty)
            {
                // Refreshes only when the old text was null or longer than one character, so
                // clearing "ab" to empty refreshes but deleting a lone "a" does not.
                if(e.OldTextValue == null || e.OldTextValue.Length > 1)
                {
                    _vm.EquipmentsRefreshCommand.Execute(null);
                }
            }

        }
    }
}
