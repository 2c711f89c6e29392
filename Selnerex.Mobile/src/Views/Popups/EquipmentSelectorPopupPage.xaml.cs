/*
 * Shows a list of planned assets through its view model and runs the view model's search whenever
 * the search text changes or is submitted.
 */
using System;
using System.Collections.ObjectModel;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EquipmentSelectorPopupPage : PopupPage
    {
        private EquipmentSelectorPopupViewModel _vm;
        public EquipmentSelectorPopupPage(ObservableCollection<PlannedAsset> equipments)
        {
            InitializeComponent();
            // Set before the lists are filled, so bindings already target this view model.
            BindingContext = _vm = new EquipmentSelectorPopupViewModel();
            // Each list gets its own new collection, so editing the shown list leaves the full
            // list and the caller's collection unchanged.
            _vm.Equipments = new ObservableCollection<PlannedAsset>(equipments);
            _vm.EquipmentsToShow = new ObservableCollection<PlannedAsset>(equipments);
            _vm.EmptyMessage = _vm.Equipments == null || _vm.Equipments.Count == 0;

        }

        private void EquipmentsView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears the selection straight away, so no item stays highlighted.
            EquipmentsView.SelectedItem = null;
        }

        private void Entry_OnCompleted(object sender, EventArgs e)
        {
            _vm.SearchEquipment();
        }

        private void InputView_OnTextChanged(object sender, TextChangedEventArgs e)
        {

            // Runs on every keystroke.
            _vm.SearchEquipment();
        }
    }
}
