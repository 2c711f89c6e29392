/*
 * Hosts the planned-asset tab: one view model is resolved, bound and loaded when the page is
 * built, and search text changes trigger its search command.
 */
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.PlannedAssetTabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlannedAssetsTab : BaseContentPage
    {
        private readonly PlannedAssetTabViewModel _viewModel;
        public PlannedAssetsTab()
        {
            InitializeComponent();

            BindingContext = _viewModel = ViewModelLocator.Resolve<PlannedAssetTabViewModel>();
            // Loading starts in the constructor, so data is requested as soon as the page is
            // created.
            _viewModel.LoadDataCommand.Execute(null);
        }

        void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // The search command receives no argument.
            _viewModel?.SearchActivityCommand.Execute(null);
        }

        void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection right away leaves no item selected.
            PlannedAssetsListView.SelectedItem = null;
        }
    }
}
