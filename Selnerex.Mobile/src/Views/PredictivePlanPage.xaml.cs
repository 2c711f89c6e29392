/*
 * Code-behind for a page that hands its view model the selected equipment, then loads data on a
 * background task, and forwards picker selection changes to the view model's filter handler.
 */
using System;
using System.Threading.Tasks;
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PredictivePlanPage
    {
        private PredictivePlanViewModel vm;

        public PredictivePlanPage (Core.Models.Equipment selected)
        {
            InitializeComponent ();

            BindingContext = this.vm = ViewModelLocator.Resolve<PredictivePlanViewModel>();
            // Set before loading starts so the load sees this equipment.
            this.vm.SelectedAsset = selected;

            // Not awaited, so the constructor returns at once.
            Task.Run(this.vm.LoadData);
        }

        private void CustomPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Skips cleared selections and senders that aren't a CustomPicker.
                if ((sender as CustomPicker)?.SelectedItem is null) return;
                this.vm.SelectedFilterChanged();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
