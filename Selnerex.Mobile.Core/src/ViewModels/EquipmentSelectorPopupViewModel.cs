using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// Picks one equipment of the list its opener gives (production control, customer tracking
    /// and repairs). The pick is sent as "SelectedEquipment" with the equipment as sender, and the
    /// popup closes.
    /// </summary>
    public class EquipmentSelectorPopupViewModel : BaseViewModel
    {
        private ObservableCollection<PlannedAsset> _equipmentsToShow;
        private bool _emptyMessage;
        private string _searchText;
        private PlannedAsset _selectedEquipment;

        public ObservableCollection<PlannedAsset> Equipments { get; set; }

        public ObservableCollection<PlannedAsset> EquipmentsToShow
        {
            get => _equipmentsToShow;
            set => Set(ref _equipmentsToShow, value);
        }

        public bool EmptyMessage
        {
            get => _emptyMessage;
            set => Set(ref _emptyMessage, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => Set(ref _searchText, value);
        }

        public PlannedAsset SelectedEquipment
        {
            get => _selectedEquipment;
            set
            {
                Set(ref _selectedEquipment, value);
                if (value != null)
                    OnSelected(value);
            }
        }

        public ICommand GoBackCommand { get; }

        public EquipmentSelectorPopupViewModel()
        {
            GoBackCommand = new RelayCommand(async () => await NavigationService.CloseModal());
        }

        /// <summary>
        /// Shows the equipment whose name or tag holds the search text, in any letter case; an
        /// empty search shows them all.
        /// </summary>
        public void SearchEquipment()
        {
            var text = SearchText?.Trim();
            var found = (Equipments ?? new ObservableCollection<PlannedAsset>()).Where(e => string.IsNullOrEmpty(text)
                || (e.Name ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                || (e.Tag ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            EquipmentsToShow = new ObservableCollection<PlannedAsset>(found);
            EmptyMessage = !EquipmentsToShow.Any();
        }

        private async void OnSelected(PlannedAsset equipment)
        {
            MessengerService.Send(equipment, "SelectedEquipment");
            await NavigationService.CloseModal();
        }
    }
}
