using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Extensions;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// "What's happening" plan tab: the selected project's planned equipment with their plan
    /// progress, status, area and RER/SLA counts, searched by name, tag or area and filtered
    /// (FilterCustomerGeyserPopupPage) by open flash type, status, family and area. The status,
    /// family and area choices are those present in the loaded list.
    /// </summary>
    public class CostumerWhatsHappeningGeyserViewModel : BaseViewModel
    {
        private List<WhatsHappeningGeyserModel> _equipments = new List<WhatsHappeningGeyserModel>();
        private ObservableCollection<WhatsHappeningGeyserModel> _list;
        private string _searchText;
        private bool _isRefreshing;
        private ObservableCollection<Status> _statuses;
        private Status _selectedStatus;
        private ObservableCollection<FlashType> _flashes;
        private FlashType _selectedFlashType;
        private ObservableCollection<EquipmentType> _equipmentTypes;
        private EquipmentType _selectedEquipmentType;
        private ObservableCollection<Area> _areas;
        private Area _selectedArea;

        public ICommand LoadDataCommand { get; set; }
        public ICommand EquipmentsRefreshCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand FiltersCommand { get; set; }
        public ICommand OnClearStatusFilterCommand { get; set; }
        public ICommand OnClearFlashTypeCommand { get; set; }
        public ICommand OnClearFamilyFilterCommand { get; set; }
        public ICommand OnClearAreaFilterCommand { get; set; }

        public CostumerWhatsHappeningGeyserViewModel()
        {
            List = new ObservableCollection<WhatsHappeningGeyserModel>();
            // The flash counts the rows carry: RER and SLA.
            Flashes = new ObservableCollection<FlashType>
            {
                new FlashType { FlashTypeId = (int)FlashTypeEnum.Rer, Abbreviation = "RER" },
                new FlashType { FlashTypeId = (int)FlashTypeEnum.Sla, Abbreviation = "SLA" }
            };
            LoadDataCommand = new RelayCommand(async () => await LoadData());
            // The search bar runs this when its text is cleared: the list is shown again under
            // the filters alone.
            EquipmentsRefreshCommand = new RelayCommand(ApplyFilters);
            SearchCommand = new RelayCommand(ApplyFilters);
            FiltersCommand = new RelayCommand(async () => await NavigationService.OpenModal(AppPages.FilterCustomerGeyserPopupPage));
            OnClearStatusFilterCommand = new RelayCommand(() => SelectedStatus = null);
            OnClearFlashTypeCommand = new RelayCommand(() => SelectedFlashType = null);
            OnClearFamilyFilterCommand = new RelayCommand(() => SelectedEquipmentType = null);
            OnClearAreaFilterCommand = new RelayCommand(() => SelectedArea = null);
        }

        /// <summary>
        /// Loads the selected project's equipment from the server, rebuilds the filter choices
        /// from them and shows those that pass the filters.
        /// </summary>
        public async Task LoadData()
        {
            try
            {
                if (IsRefreshing)
                    return;
                if (Settings.ProjectSelected == Guid.Empty)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("MustSelectProject"));
                    return;
                }

                IsRefreshing = true;
                var equipments = await InspectionPlanService.WhatHappeningGeyser(Settings.ProjectSelected);
                if (equipments == null)
                    return;

                _equipments = equipments;
                Statuses = new ObservableCollection<Status>(equipments.Select(e => e.Status).Where(s => s != null).GroupBy(s => s.StatusId).Select(g => g.First()));
                EquipmentTypes = new ObservableCollection<EquipmentType>(equipments.Select(e => e.EquipmentType).Where(f => f != null).GroupBy(f => f.EquipmentTypeId).Select(g => g.First()));
                Areas = new ObservableCollection<Area>(equipments.Select(e => e.Area).Where(a => a != null).GroupBy(a => a.AssetId).Select(g => g.First()));
                ApplyFilters();
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception)
            {
                // ignored: the previous list stays
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        private void ApplyFilters()
        {
            List = new ObservableCollection<WhatsHappeningGeyserModel>(_equipments.Where(Matches));
        }

        /// <summary>
        /// The search text is looked for in the name, the tag and the area name (any case); a
        /// chosen flash type keeps the equipment with at least one flash of it, and the other
        /// filters must match by id.
        /// </summary>
        private bool Matches(WhatsHappeningGeyserModel equipment)
        {
            var text = SearchText?.Trim();
            return (string.IsNullOrEmpty(text) || (equipment.Name ?? "").DoesContain(text) || (equipment.Tag ?? "").DoesContain(text) || (equipment.Area?.AreaName ?? "").DoesContain(text))
                && (SelectedFlashType == null || (SelectedFlashType.FlashTypeId == (int)FlashTypeEnum.Rer ? equipment.QuantityRer : equipment.QuantitySla) > 0)
                && (SelectedStatus == null || equipment.Status?.StatusId == SelectedStatus.StatusId)
                && (SelectedEquipmentType == null || equipment.EquipmentType?.EquipmentTypeId == SelectedEquipmentType.EquipmentTypeId)
                && (SelectedArea == null || (equipment.Area?.AssetId ?? equipment.AreaId) == SelectedArea.AssetId);
        }

        public ObservableCollection<WhatsHappeningGeyserModel> List
        {
            get => _list;
            set => Set(ref _list, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => Set(ref _searchText, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(ref _isRefreshing, value);
        }

        public ObservableCollection<Status> Statuses
        {
            get => _statuses;
            set => Set(ref _statuses, value);
        }

        public Status SelectedStatus
        {
            get => _selectedStatus;
            set => Set(ref _selectedStatus, value, ApplyFilters);
        }

        public ObservableCollection<FlashType> Flashes
        {
            get => _flashes;
            set => Set(ref _flashes, value);
        }

        public FlashType SelectedFlashType
        {
            get => _selectedFlashType;
            set => Set(ref _selectedFlashType, value, ApplyFilters);
        }

        public ObservableCollection<EquipmentType> EquipmentTypes
        {
            get => _equipmentTypes;
            set => Set(ref _equipmentTypes, value);
        }

        public EquipmentType SelectedEquipmentType
        {
            get => _selectedEquipmentType;
            set => Set(ref _selectedEquipmentType, value, ApplyFilters);
        }

        public ObservableCollection<Area> Areas
        {
            get => _areas;
            set => Set(ref _areas, value);
        }

        public Area SelectedArea
        {
            get => _selectedArea;
            set => Set(ref _selectedArea, value, ApplyFilters);
        }
    }
}
