/*
 * Binds the page to a new area list view model, runs its search shortly after each search text
 * change, and clears any list selection at once.
 */
using Selnerex.Mobile.Core.ViewModels.ProductionControl;
using Selnerex.Mobile.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.ProductionControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AreaListPage : ContentPage
    {
        private AreaListViewModel _viewModel;
        public AreaListPage()
        {
            InitializeComponent();

            // The field keeps the same instance so the handlers reach it without casting
            // BindingContext.
            BindingContext = _viewModel = new Core.ViewModels.ProductionControl.AreaListViewModel();
        }

        private async void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            //added a small delay to make the experience smoother
            await Task.Delay(200);
            // Each keystroke starts its own delayed call, so fast typing runs the search once per
            // change.
            _viewModel?.SearchCommand.Execute(null);
        }

        private void AreaCollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same area be selected again.
            AreaCollectionView.SelectedItem = null;
        }
    }
}
