using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Extensions;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.Base;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// "What's happening" Gantt tab: the selected project's equipment with their progress, status,
    /// area and flash counts, searched by name, tag or area and filtered (FiltersCustomerPopupPage)
    /// by status, progress type, family and area. The filter choices are those present in the
    /// loaded list.
    /// </summary>
    public class CostumerWhatHappeningViewModel : BaseViewModel
    {
        private List<WhatHappeningModel> _equipments = new List<WhatHappeningModel>();
        private ObservableCollection<WhatHappeningModel> _list;
        private WhatHappeningModel _selectedEquipment;
        private string _searchText;
        private bool _isRefreshing;
        private ObservableCollection<Status> _statuses;
        private Status _selectedStatus;
        private ObservableCollection<ProgressTypeModel> _progress;
        private ProgressTypeModel _selectedProgressType;
        private ObservableCollection<EquipmentType> _equipmentTypes;
        private EquipmentType _selectedEquipmentType;
        private ObservableCollection<Area> _areas;
        private Area _selectedArea;

        public ICommand LoadDataCommand { get; set; }
        public ICommand EquipmentsRefreshCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand FiltersCommand { get; set; }
        public ICommand OnClearStatusFilterCommand { get; set; }
        public ICommand OnClearStatusProgressTypeCommand { get; set; }
        public ICommand OnClearFamilyFilterCommand { get; set; }
        public ICommand OnClearAreaFilterCommand { get; set; }

        public CostumerWhatHappeningViewModel()
        {
            List = new ObservableCollection<WhatHappeningModel>();
            LoadDataCommand = new RelayCommand(async () => await LoadData());
            // The search bar runs this when its text is cleared: the list is shown again under
            // the filters alone.
            EquipmentsRefreshCommand = new RelayCommand(ApplyFilters);
            SearchCommand = new RelayCommand(ApplyFilters);
            FiltersCommand = new RelayCommand(async () => await NavigationService.OpenModal(AppPages.FiltersCustomerPopupPage));
            OnClearStatusFilterCommand = new RelayCommand(() => SelectedStatus = null);
            OnClearStatusProgressTypeCommand = new RelayCommand(() => SelectedProgressType = null);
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
                var equipments = await InspectionPlanService.WhatHappening(Settings.ProjectSelected);
                if (equipments == null)
                    return;

                _equipments = equipments;
                Statuses = new ObservableCollection<Status>(equipments.Select(e => e.Status).Where(s => s != null).GroupBy(s => s.StatusId).Select(g => g.First()));
                Progress = new ObservableCollection<ProgressTypeModel>(equipments.Select(e => e.ProgressType).Where(p => p != null).GroupBy(p => p.ProgressTypeId).Select(g => g.First()));
                EquipmentTypes = new ObservableCollection<EquipmentType>(equipments.Select(e => e.Family).Where(f => f != null).GroupBy(f => f.EquipmentTypeId).Select(g => g.First()));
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
            List = new ObservableCollection<WhatHappeningModel>(_equipments.Where(Matches));
        }

        /// <summary>
        /// The search text is looked for in the name, the tag and the area name (any case); each
        /// chosen filter must match by id.
        /// </summary>
        private bool Matches(WhatHappeningModel equipment)
        {
            var text = SearchText?.Trim();
            return (string.IsNullOrEmpty(text) || (equipment.Name ?? "").DoesContain(text) || (equipment.Tag ?? "").DoesContain(text) || (equipment.Area?.AreaName ?? "").DoesContain(text))
                && (SelectedStatus == null || (equipment.Status?.StatusId ?? equipment.StatusId) == SelectedStatus.StatusId)
                && (SelectedProgressType == null || equipment.ProgressType?.ProgressTypeId == SelectedProgressType.ProgressTypeId)
                && (SelectedEquipmentType == null || (equipment.Family?.EquipmentTypeId ?? equipment.FamilyId) == SelectedEquipmentType.EquipmentTypeId)
                && (SelectedArea == null || (equipment.Area?.AssetId ?? equipment.AreaId) == SelectedArea.AssetId);
        }

        public ObservableCollection<WhatHappeningModel> List
        {
            get => _list;
            set => Set(ref _list, value);
        }

        /// <summary>
        /// A tapped equipment is handed to the Gantt control (message "equipmentSelected"), which
        /// shows only that equipment's activities the next time it loads them.
        /// </summary>
        public WhatHappeningModel SelectedEquipment
        {
            get => _selectedEquipment;
            set => Set(ref _selectedEquipment, value, () =>
            {
                if (value == null)
                    return;
                // The Gantt view model subscribes when it is created; it is the shared instance.
                ViewModelLocator.Resolve<CostumerGanttControlViewModel>();
                MessengerService.Send<string, WhatHappeningModel>("equipmentSelected", "equipmentSelected", value);
            });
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

        public ObservableCollection<ProgressTypeModel> Progress
        {
            get => _progress;
            set => Set(ref _progress, value);
        }

        public ProgressTypeModel SelectedProgressType
        {
            get => _selectedProgressType;
            set => Set(ref _selectedProgressType, value, ApplyFilters);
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
