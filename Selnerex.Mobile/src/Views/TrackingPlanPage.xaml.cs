/*
 * Page code-behind that builds its own view model as the binding context, clears list selection
 * right after each change, and runs the view model's search command when an entry is completed.
 */
using System;
using Selnerex.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackingPlanPage : ContentPage
    {
        private TrackingPlanViewModel _vm;
        public TrackingPlanPage()
        {
            InitializeComponent();
            BindingContext = _vm = new TrackingPlanViewModel();
        }

        private void FlashListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same item be picked again.
            FlashListView.SelectedItem = null;
        }

        private void Entry_Completed(object sender, EventArgs e)
        {
            // Runs the search with a null parameter.
            _vm.SearchTextCommand.Execute(null);
        }
    }
}
