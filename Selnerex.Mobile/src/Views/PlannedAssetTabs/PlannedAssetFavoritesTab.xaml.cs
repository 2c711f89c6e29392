using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.PlannedAssetTabs
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlannedAssetFavoritesTab : BaseContentPage
    {
        private readonly PlannedAssetTabViewModel _viewModel;

        /// <summary>
        /// Constructor method for the planned favorite assets tab
        /// </summary>
        public PlannedAssetFavoritesTab()
        {
            InitializeComponent();
             BindingContext = _viewModel = ViewModelLocator.Resolve<PlannedAssetTabViewModel>();
              // The favourites list is loaded once when the tab is built; pulling to refresh runs
              // the same command again.
              _viewModel.PlannedFavoriteAssetsRefreshCommand.Execute(null);
        }
      
        /// <summary>
        /// This method is used to start the favorite search activity
        /// </summary>
        /// <param name="sender">Search bar</param>
        /// <param name="e">TextChanged event arguments</param>
        private void SearchBarFavorite_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // The null check covers TextChanged firing before the view model is assigned.
            _viewModel?.SearchFavoriteActivityCommand.Execute(null);
        }

        private void Fav_List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same asset be tapped again, since SelectionChanged
            // does not fire when an already selected item is picked; this also resets
            // SelectedFavoriteActivity through the TwoWay binding.
            PlannedFavoriteAssetsListView.SelectedItem = null;
        }
    }
}
