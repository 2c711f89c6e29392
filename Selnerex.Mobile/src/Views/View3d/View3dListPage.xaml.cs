/*
 * Shows the equipment list through a View3dListViewModel created and bound in the constructor,
 * with iOS safe-area insets on. Selecting an item passes the view model's SelectedEquipment to
 * OneTapCommand, then clears the list's selection. Clearing the search text may run
 * EquipmentsRefreshCommand.
 */
using Selnerex.Mobile.Core.ViewModels.View3d;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Selnerex.Mobile.Resources;

namespace Selnerex.Mobile.Views.View3d
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View3dListPage : ContentPage
    {
        readonly View3dListViewModel _viewModel;

        public View3dListPage()
        {
            InitializeComponent();
            _viewModel = new View3dListViewModel();
            BindingContext = _viewModel;

            On<iOS>().SetUseSafeArea(true);
        }

        public void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listingResults = this.FindByName<CollectionView>(nameof(EquipmentListView));

            // Reads the item from the view model rather than from e, so it depends on the XAML
            // binding having set SelectedEquipment.
            if (_viewModel.SelectedEquipment != null)
            {
                _viewModel.OneTapCommand.Execute(_viewModel.SelectedEquipment);
            }
            // Clearing the selection lets the same item be tapped again later.
            listingResults.SelectedItem = null;
        }

        bool _tapHandled = false;

        private void CustomSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue == string.Empty)
            {
                // Refreshes only if the old text was null or longer than one character. Deleting a
                // single "a" gives no refresh, but clearing "ab" at once does.
                if (e.OldTextValue == null || e.OldTextValue.Length > 1)
                {
                    _viewModel.EquipmentsRefreshCommand.Execute(null);
                }
            }
        }
    }
}
