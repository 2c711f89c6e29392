/*
 * Builds a page for one equipment item: the constructor resolves its view model, gives it the
 * equipment, and starts loading off the UI thread.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SlaConsolidatedPage : ContentPage
    {
        SlaConsolidatedViewModel _vm;
        public SlaConsolidatedPage(Equipment equipment)
        {
            InitializeComponent();
            BindingContext = _vm = ViewModelLocator.Resolve<SlaConsolidatedViewModel>();
            _vm.Equipment = equipment;
            _vm.Appearing();
            // Loading runs on a thread-pool task, so the constructor returns without waiting for
            // the data.
            Task.Run(_vm.LoadData);
        }

        private void FlashListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same item be picked again.
            FlashListView.SelectedItem = null;
        }
    }
}
