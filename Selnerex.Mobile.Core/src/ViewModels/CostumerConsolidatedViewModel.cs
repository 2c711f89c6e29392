/*
 * Drives a screen that lists a customer's flash items for one project and one planned equipment,
 * filtered by three flash-type toggles. The constructor starts loading the user's projects.
 * Choosing a project clears the equipment and flashes and loads that project's planned equipment
 * on a worker task. Choosing equipment or changing a toggle resets paging and fetches the first
 * page of flashes, and the threshold command fetches later pages. FlashTypeIds holds the
 * comma-separated ids of the toggled types and is sent as the filter, while the shared counter
 * _flashRequestId marks which flash fetch is current so that results of a superseded fetch are
 * dropped.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class CostumerConsolidatedViewModel : BaseViewModel
    {
        private ObservableRangeCollection<FlashItem> _flashes;
        private FlashItem _selectedFlash;
        private bool _isRefreshing;
        private bool _emptyMessageIsVisible;
        private ObservableRangeCollection<Project> _projects;
        private Project _selectedProject;
        private bool _loadingFlashes;
        /// <summary>
        /// Generation counter for flash fetches: FlashesRefresh and the SelectedProject setter
        /// increment it, and LoadData compares it with the value it captured at start to decide
        /// whether its results still apply.
        /// </summary>
        private int _flashRequestId;
        private bool _loadingPlannedEquipments;
        private bool _loadingProjects;
        private ObservableCollection<PlannedAsset> _plannedEquipmentsToShow;
        private PlannedAsset _selectedEquipment;
        /// <summary>
        /// The six colour strings below are bound to the three toggle chips; a selected chip gets
        /// its own colour as background with white text, and an unselected one gets a white
        /// background with gray text.
        /// </summary>
        private string _rerBackgroundColor;
        private string _slaBackgroundColor;
        private string _giBackgroundColor;
        private string _rerTextColor;
        private string _slaTextColor;
        private string _giTextColor;
        private bool _rerIsSelected;
        private bool _slaIsSelected;
        private bool _giIsSelected;
        private string _slaColor = "#FAD310";
        private string _rerColor = "#E91F1F";
        private string _giColor = "#276266";
        private string _unColor = "White";
        private string _grayColor = "Gray";
        /// <summary>
        /// Comma-separated integer values of the selected flash types, for example
        /// "Facility,BeltConveyor" as enum values; an empty string means no type is selected and
        /// LoadData then refuses to fetch.
        /// </summary>
        public string FlashTypeIds { get; set; }
        public int Page { get; set; } = 1;
        public int PageSize = 50;
        /// <summary>
        /// Count of items beyond the loaded pages, computed in LoadData; it is a plain
        /// auto-property, so setting it raises no change notification.
        /// </summary>
        public long RemainingItemsThreshold { get; set; }
        public ICommand RerSelectedCommand { get; set; }
        public ICommand SlaSelectedCommand { get; set; }
        public ICommand GiSelectedCommand { get; set; }
        public ICommand RemainingItemsThresholdCommand { get; set; }
        public ICommand FlashesRefreshCommand { get; set; }

        public CostumerConsolidatedViewModel()
        {
            RerSelectedCommand = new RelayCommand(OnRerSelected);

            SlaSelectedCommand = new RelayCommand(OnSlaSelected);

            GiSelectedCommand = new RelayCommand(OnGiSelected);

            RemainingItemsThresholdCommand = new RelayCommand(OnRemainingItemsThreshold);

            FlashesRefreshCommand = new RelayCommand(FlashesRefresh);

            Projects = new ObservableRangeCollection<Project>();
            PlannedEquipmentsToShow = new ObservableCollection<PlannedAsset>();
            Flashes = new ObservableRangeCollection<FlashItem>();

            // Starts the project load without awaiting it, so the constructor goes on to set the
            // toggle state while the request runs.
            Task.WhenAny(GetProject());
            
            // Initial state is consistent with FlashTypeIds below: only the facility toggle is on
            // and the filter holds only its id; the toggle handlers rely on the flags and the
            // string agreeing.
            RerBackgroundColor = _rerColor;
            SlaBackgroundColor = _unColor;
            GiBackgroundColor = _unColor;
            RerTextColor = _unColor;
            SlaTextColor = _grayColor;
            GiTextColor = _grayColor;
            RerIsSelected = true;

            FlashTypeIds = $"{(int)Enums.EnumFlashTypes.FacilityFlashList}";
        }

        /// <summary>
        /// Flips the facility toggle and updates the filter string. Turning it on appends its id,
        /// with a leading comma unless the string is empty, so the order follows click order.
        /// Turning it off rebuilds the string from the other two flags in a fixed order,
        /// BeltConveyor then GeneralInventory. Example: starting from "Facility", selecting the
        /// belt-conveyor toggle gives "Facility,BeltConveyor"; deselecting facility then rebuilds
        /// just "BeltConveyor".
        /// </summary>
        private void OnRerSelected()
        {
            RerIsSelected = !RerIsSelected;

            if (RerIsSelected)
            {
                RerBackgroundColor = _rerColor;
                RerTextColor = _unColor;
                FlashTypeIds += (FlashTypeIds.Equals("") ? $"{(int)Enums.EnumFlashTypes.FacilityFlashList}" : $",{(int)Enums.EnumFlashTypes.FacilityFlashList}");
            }
            else
            {
                RerBackgroundColor = _unColor;
                RerTextColor = _grayColor;
                if (!FlashTypeIds.Equals(""))
                {
                    FlashTypeIds = "";
                    if (SlaIsSelected)
                    {
                        FlashTypeIds += $"{(int)Enums.EnumFlashTypes.BeltConveyorFlashList}";
                    }
                    if (GiIsSelected)
                    {
                        FlashTypeIds += (SlaIsSelected ? $",{(int)Enums.EnumFlashTypes.GeneralInventoryFlashList}" : $"{(int)Enums.EnumFlashTypes.GeneralInventoryFlashList}");
                    }
                }
            }

            // Every toggle change restarts paging and reloads flashes with the new filter.
            FlashesRefresh();
        }

        /// <summary>
        /// Same pattern as OnRerSelected for the belt-conveyor type; on deselection the string is
        /// rebuilt as Facility then GeneralInventory, with the comma only when facility is also on.
        /// </summary>
        private void OnSlaSelected()
        {
            SlaIsSelected = !SlaIsSelected;

            if (SlaIsSelected)
            {
                SlaBackgroundColor = _slaColor;
                SlaTextColor = _unColor;
                FlashTypeIds += (FlashTypeIds.Equals("") ? $"{(int)Enums.EnumFlashTypes.BeltConveyorFlashList}" : $",{(int)Enums.EnumFlashTypes.BeltConveyorFlashList}");
            }
            else
            {
                SlaBackgroundColor = _unColor;
                SlaTextColor = _grayColor;
                if (!FlashTypeIds.Equals(""))
                {
                    FlashTypeIds = "";
                    if (RerIsSelected)
                    {
                        FlashTypeIds += $"{(int)Enums.EnumFlashTypes.FacilityFlashList}";
                    }
                    if (GiIsSelected)
                    {
                        FlashTypeIds += (RerIsSelected ? $",{(int)Enums.EnumFlashTypes.GeneralInventoryFlashList}" : $"{(int)Enums.EnumFlashTypes.GeneralInventoryFlashList}");
                    }
                }
            }

            FlashesRefresh();
        }

        /// <summary>
        /// Same pattern for the general-inventory type; on deselection the string is rebuilt as
        /// Facility then BeltConveyor.
        /// </summary>
        private void OnGiSelected()
        {
            GiIsSelected = !GiIsSelected;

            if (GiIsSelected)
            {
                GiBackgroundColor = _giColor;
                GiTextColor = _unColor;
                FlashTypeIds += (FlashTypeIds.Equals("") ? $"{(int)Enums.EnumFlashTypes.GeneralInventoryFlashList}" : $",{(int)Enums.EnumFlashTypes.GeneralInventoryFlashList}");
            }
            else
            {
                GiBackgroundColor = _unColor;
                GiTextColor = _grayColor;
                if (!FlashTypeIds.Equals(""))
                {
                    FlashTypeIds = "";

                    if (RerIsSelected)
                    {
                        FlashTypeIds += $"{(int)Enums.EnumFlashTypes.FacilityFlashList}";
                    }
                    if (SlaIsSelected)
                    {
                        FlashTypeIds += (RerIsSelected ? $",{(int)Enums.EnumFlashTypes.BeltConveyorFlashList}" : $"{(int)Enums.EnumFlashTypes.BeltConveyorFlashList}");
                    }
                }
            }

            FlashesRefresh();
        }

        /// <summary>
        ///     obtiene el proyecto que se va a mostrar en la interfaz
        /// </summary>
        public async Task GetProject()
        {
            try
            {
                // Replaces the collection instead of clearing it, so the setter raises a change
                // for the bound list.
                Projects = new ObservableRangeCollection<Project>();

                LoadingProjects = true;

                // Obtiene los proyectos activos asignados al costumer
                var projects = await Context.ProjectService.GetProjects(Settings.UserId);

                // A null response leaves the list empty; the finally block still clears
                // LoadingProjects.
                if (projects == null) return;

                Projects.AddRange(projects.Dtos);

                // Selecciona el proyecto guardado en las preferencias
                if (Settings.ProjectSelected != Guid.Empty)
                    SelectedProject = Projects.FirstOrDefault(p => p.ProjectId == Settings.ProjectSelected);

                // Selecciona el proyecto sólo si tienen un sólo proyecto asignado
                if (Projects.Count != 1) return;

                // When the saved project was already this single one, the setter sees the same
                // instance and does not reload equipment a second time.
                var project = Projects.FirstOrDefault();
                if (project != null) SelectedProject = project;
            }
            catch (UnauthorizedAccessException uex)
            {
                Debug.WriteLine(uex.Message);
                // An authorization failure sends the user to the login page; any other failure is
                // only logged.
                Context.NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
            finally
            {
                LoadingProjects = false;
            }
        }

        /// <summary>
        ///     obtiene los equipos planificados del proyecto que se va a mostrar en la interfaz
        /// </summary>
        private async Task LoadEquipmentData()
        {
            try
            {
                LoadingPlannedEquipments = true;

                if (SelectedProject == null)
                {
                    // This early return still runs the finally block, which shows the same toast
                    // again because the equipment list is empty.
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("MustSelectProject"));

                    return;
                }

                // Obtiene los equipos planificados del proyecto
                var equipments = await Context.PlannedAssetService.GetPlannedAssetByProjectId(SelectedProject.ProjectId, 1, 999999999);

                // On a null result or a failure, the previous project's equipment list stays in
                // place, because the project setter does not clear it.
                if (equipments?.Dtos == null) return;

                PlannedEquipmentsToShow = new ObservableCollection<PlannedAsset>(equipments.Dtos);
            }
            catch (UnauthorizedAccessException uex)
            {
                Debug.WriteLine(uex.Message);
                Context.NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
            finally
            {
                LoadingPlannedEquipments = false;

                if (!PlannedEquipmentsToShow.Any())
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("MustSelectProject"));
            }
        }

        /// <summary>
        ///     obtiene las flash del proyecto y el equipo selecccionados
        /// </summary>
        private async void LoadData()
        {
            // Captures the generation at start; a refresh or project change during the await makes
            // it stale.
            var requestId = _flashRequestId;
            try
            {
                // These checks return before LoadingFlashes is set, so they never leave the busy
                // flag on; the finally block still updates the empty message.
                if (SelectedProject == null)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("MustSelectProject"));
                    return;
                }

                if (SelectedEquipment == null)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("MustSelectEquipment"));
                    return;
                }

                if(FlashTypeIds=="")
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("SelectFlash"));
                    return;
                }

                // Prevents overlapping page loads; FlashesRefresh clears this flag first so that a
                // refresh is never blocked by an older fetch.
                if (LoadingFlashes) return;

                LoadingFlashes = true;

                // Obtiene la información de las Flash de acuerdo al proyecto y al equipo seleccionados
                var flashes =
                    await Context.FlashService.GetByFlashTypesEquipmentIdProjectId(SelectedProject.ProjectId,
                        SelectedEquipment.AssetId, FlashTypeIds, Page, PageSize);

                // A newer refresh or project change has started; the stale result is dropped and
                // LoadingFlashes is left to the newer fetch.
                if (requestId != _flashRequestId) return;

                LoadingFlashes = false;

                if (flashes?.Dtos == null) return;

                // Pasa la información al elemento de la interfaz para que las muestre
                RemainingItemsThreshold = flashes.QuantityItem > PageSize ? flashes.QuantityItem - (PageSize * Page) : 0;
                Flashes.AddRange(flashes.Dtos);

                LoadingFlashes = false;
            }
            catch (UnauthorizedAccessException uex)
            {
                // Only the current fetch may clear the busy flag, so a stale failure cannot unlock
                // a newer fetch in progress.
                if (requestId == _flashRequestId) LoadingFlashes = false;
                Debug.WriteLine(uex.Message);
                Context.NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                if (requestId == _flashRequestId) LoadingFlashes = false;
                Debug.WriteLine(ex.Message);
            }
            finally
            {
                // Runs on every path, including the early returns, so the empty message always
                // reflects the current list.
                EmptyMessageIsVisible = !Flashes.Any();
            }
        }

        /// <summary>
        /// Resets to page 1, clears the list and bumps the generation, so any fetch still in flight
        /// discards its result. LoadData is async void and returns to this method at its first
        /// pending await, so IsRefreshing is cleared before the new page arrives.
        /// </summary>
        private void FlashesRefresh()
        {
            try
            {
                IsRefreshing = true;
                Page = 1;
                Flashes.Clear();
                _flashRequestId++;
                LoadingFlashes = false;
                LoadData();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// Ignored while a page is loading, so Page is not advanced twice for one fetch.
        /// </summary>
        private void OnRemainingItemsThreshold()
        {
            if (LoadingFlashes) return;

            Page++;

            // Page is already incremented here. With the 120-item example, after page 3 the value
            // is -30, so the next call moves Page to 4, resets the value to 0 and fetches nothing.
            if (RemainingItemsThreshold < 0)
            {
                RemainingItemsThreshold = 0;
                return;
            }

            LoadData();
        }

        public ObservableRangeCollection<FlashItem> Flashes
        {
            get => _flashes;
            set => Set(ref _flashes, value);
        }

        public FlashItem SelectedFlash
        {
            get => _selectedFlash;
            // Notifies on every assignment, even when the value is unchanged.
            set
            {
                _selectedFlash = value;
                OnPropertyChanged(nameof(SelectedFlash));
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(ref _isRefreshing, value);
        }

        public bool EmptyMessageIsVisible
        {
            get => _emptyMessageIsVisible;
            set => Set(ref _emptyMessageIsVisible, value);
        }

        public ObservableRangeCollection<Project> Projects
        {
            get => _projects;
            set => Set(ref _projects, value);
        }

        public Project SelectedProject
        {
            get => _selectedProject;
            set
            {
                // Null and re-selection of the same instance are ignored, so the equipment load
                // runs only when the project actually changes.
                if (value == null || _selectedProject == value) return;

                _selectedProject = value;
                OnPropertyChanged(nameof(SelectedProject));

                // Writes the field directly because the SelectedEquipment setter rejects null. The
                // generation bump and flag reset cancel any flash fetch for the previous project.
                _selectedEquipment = null;
                OnPropertyChanged(nameof(SelectedEquipment));
                _flashRequestId++;
                LoadingFlashes = false;
                Flashes.Clear();

                // Loads equipment on a thread-pool task without awaiting it; the setter returns at
                // once.
                Task.Run(LoadEquipmentData);
            }
        }

        public bool LoadingFlashes
        {
            get => _loadingFlashes;
            set => Set(ref _loadingFlashes, value);
        }

        public bool LoadingPlannedEquipments
        {
            get => _loadingPlannedEquipments;
            set => Set(ref _loadingPlannedEquipments, value);
        }

        public bool LoadingProjects
        {
            get => _loadingProjects;
            set => Set(ref _loadingProjects, value);
        }

        public ObservableCollection<PlannedAsset> PlannedEquipmentsToShow
        {
            get => _plannedEquipmentsToShow;
            set
            {
                _plannedEquipmentsToShow = value;
                OnPropertyChanged(nameof(PlannedEquipmentsToShow));
            }
        }

        public PlannedAsset SelectedEquipment
        {
            get => _selectedEquipment;
            set
            {
                // Null is rejected, so equipment can only be cleared through the SelectedProject
                // setter.
                if (value == null || _selectedEquipment == value) return;

                _selectedEquipment = value;
                // The field is assigned before the refresh because LoadData reads
                // SelectedEquipment.
                FlashesRefresh();
                OnPropertyChanged(nameof(SelectedEquipment));
            }
        }

        public string RerBackgroundColor
        {
            get => _rerBackgroundColor;
            set => Set(ref _rerBackgroundColor, value);
        }

        public string SlaBackgroundColor
        {
            get => _slaBackgroundColor;
            set => Set(ref _slaBackgroundColor, value);
        }

        public string GiBackgroundColor
        {
            get => _giBackgroundColor;
            set => Set(ref _giBackgroundColor, value);
        }

        public string RerTextColor
        {
            get => _rerTextColor;
            set => Set(ref _rerTextColor, value);
        }

        public string SlaTextColor
        {
            get => _slaTextColor;
            set => Set(ref _slaTextColor, value);
        }

        public string GiTextColor
        {
            get => _giTextColor;
            set => Set(ref _giTextColor, value);
        }

        /// <summary>
        /// Flipped only by OnRerSelected, which keeps it in step with the colours and FlashTypeIds.
        /// </summary>
        public bool RerIsSelected
        {
            get => _rerIsSelected;
            set => Set(ref _rerIsSelected, value);
        }

        public bool SlaIsSelected
        {
            get => _slaIsSelected;
            set => Set(ref _slaIsSelected, value);
        }

        public bool GiIsSelected
        {
            get => _giIsSelected;
            set => Set(ref _giIsSelected, value);
        }
    }
}
