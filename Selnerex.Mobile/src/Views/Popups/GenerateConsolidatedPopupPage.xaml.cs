/*
 * Code-behind for a popup: it builds a view model from the selected planned asset, binds the page
 * to it, and passes each checkbox toggle to a matching painting method on that view model.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenerateConsolidatedPopupPage
    {
        private GenerateConsolidatedPopupViewModel _viewModel;
        
        public GenerateConsolidatedPopupPage(PlannedAsset SelectedEquipment)
        {
            InitializeComponent();
            // The same instance is kept in _viewModel, so the handlers below act on the object the
            // bindings use.
            BindingContext = _viewModel = new GenerateConsolidatedPopupViewModel(SelectedEquipment);
        }

        /// <summary>
        /// Runs on both check and uncheck; the new checked state in e is not read.
        /// </summary>
        private void RerCheckBox_OnCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            _viewModel.PaintingRer();
        }

        private void SlaCheckBox_OnCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            _viewModel.PaintingSla();
        }

        private void GiCheckBox_OnCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            _viewModel.PaintingGi();
        }
    }
}
