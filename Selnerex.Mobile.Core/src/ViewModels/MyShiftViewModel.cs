/*
 * Backs a shift screen for the selected project: it loads the project's assigned contracts, then
 * the shift's equipment for the first contract, and exposes a date-filtered list, a name search
 * and a favourites list. Loading starts in the constructor and in ProjectChanged through
 * LoadContracts, which hands off to LoadShiftInformation. The refresh command calls
 * LoadShiftInformation directly. Both loads use IsRefreshing, guarded by _refreshLock, as a shared
 * busy flag, and a load that finishes re-runs LoadContracts if another request arrived meanwhile.
 * Favourite commands call the planned-asset service and then patch FavEquipmentList,
 * EquipmentListFiltered and the Equipment object in place.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class MyShiftViewModel : BaseViewModel
    {
        #region Commands
        public ICommand FavoriteCommand { get; set; }
        public ICommand UnMarkFavoriteCommand { get; set; }
        public ICommand SearchEquipmentCommand { get; set; }
        #endregion

        #region Attributes
        private ObservableRangeCollection<Contract> _contractList;
        private ObservableCollection<Equipment> _equipmentList;
        private ObservableCollection<Equipment> _equipmentListFiltered;
        private string _shiftName;
        private string _startDate = string.Empty;
        private Equipment _selectedEquipment;
        private bool _isRefreshing;
        private string _searchText;
        private bool _emptyMessageIsVisible;
        private ObservableRangeCollection<Equipment> _favEquipmentList;
        /// <summary>
        /// Guards the check-and-set of IsRefreshing and _reloadPending, so two background loads
        /// cannot both see the flag clear and start together.
        /// </summary>
        private readonly object _refreshLock = new object();
        /// <summary>
        /// Set when LoadContracts is called during a load; the finally block of
        /// LoadShiftInformation reads and clears it under the lock, then starts LoadContracts
        /// again.
        /// </summary>
        private bool _reloadPending;
        #endregion

        #region Constructor
        public MyShiftViewModel()
        {
            EquipmentList = new ObservableCollection<Equipment>();
            EquipmentListFiltered = new ObservableCollection<Equipment>();
            FavoriteCommand = new RelayCommand<Equipment>(MarkUnMarkFavorite);
            UnMarkFavoriteCommand = new RelayCommand<Equipment>(UnMarkFavorite);
            SearchEquipmentCommand = new RelayCommand(SearchEquipment);
            // Starts true because no favourites have been loaded yet.
            EmptyMessageIsVisible = true;
            IsRefreshing = false;
            // Fire-and-forget: the constructor does not wait for the contracts, so the equipment
            // lists stay as created here until LoadShiftInformation replaces them.
            _ = Task.Run(async () => await LoadContracts());
            // Setting the date runs DateChanged against whatever EquipmentList holds now;
            // LoadShiftInformation applies the same date filter again once data arrives.
            SelectedDate = DateTime.Now.ToLocalTime();
        }
        #endregion

        #region Propiedades
        public ObservableRangeCollection<Contract> ContractList
        {
            get => _contractList;
            set => Set(ref _contractList, value);
        }
        public ObservableCollection<Equipment> EquipmentList
        {
            get => _equipmentList;
            set => Set(ref _equipmentList, value);
        }
        public ObservableCollection<Equipment> EquipmentListFiltered
        {
            get => _equipmentListFiltered;
            set => Set(ref _equipmentListFiltered, value);
        }
        public string ShiftName
        {
            get => _shiftName;
            set => Set(ref _shiftName, value);
        }
        public string StartDate
        {
            get => _startDate;
            set => Set(ref _startDate, value);
        }
        /// <summary>
        /// new Guid() equals Guid.Empty, which the code treats as no project chosen; ProjectChanged
        /// raises the change notification for this computed property.
        /// </summary>
        public bool IsProjectNotSelected => Settings.ProjectSelected == new Guid();
        public Equipment SelectedEquipment
        {
            get => _selectedEquipment;
            set
            {
                if (_selectedEquipment == value)
                {
                    return;
                }
                _selectedEquipment = value;
                OnPropertyChanged(nameof(SelectedEquipment));
                // Navigation is queued on the main thread rather than awaited, so the setter
                // returns at once; OnGotoDetailPredictivePlan later resets the selection to null.
                MainThread.BeginInvokeOnMainThread(async () => await OnGotoDetailPredictivePlan());
            }
        }
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { Set(ref _isRefreshing, value); }
        }
        public string SearchText
        {
            get { return _searchText; }
            set { Set(ref _searchText, value); }
        }
        public bool EmptyMessageIsVisible
        {
            get { return _emptyMessageIsVisible; }
            set { Set(ref _emptyMessageIsVisible, value); }
        }
        public ObservableRangeCollection<Equipment> FavEquipmentList
        {
            get { return _favEquipmentList; }
            set { Set(ref _favEquipmentList, value); }
        }
        public ICommand _equipmentRefreshCommand;
        /// <summary>
        /// Created on first access and cached. It reloads only the equipment for the current
        /// ContractList, not the contracts, and does nothing while another load holds IsRefreshing.
        /// </summary>
        public ICommand EquipmentRefreshCommand => _equipmentRefreshCommand ?? (_equipmentRefreshCommand = new RelayCommand(() => Task.Run(OnLoadData)));
        private DateTime _selectedDate;
        public DateTime SelectedDate
        {
            get => _selectedDate;
            set
            {
                if (_selectedDate == value)
                {
                    return;
                }

                _selectedDate = value;
                // Equal values return early above, so picking the same date again does not rebuild
                // the filtered list.
                DateChanged();
            }
        }
        #endregion

        #region Methods
        #region Search
        /// <summary>
        /// Keeps equipment whose InitDate falls on the same DayOfYear as SelectedDate, sorted by
        /// InitDate; the year is not compared, and items without InitDate are dropped.
        /// </summary>
        private void DateChanged()
        {
            this.EquipmentListFiltered = new System.Collections.ObjectModel.ObservableCollection<Models.Equipment>(EquipmentList
                .Where(e => e.InitDate.HasValue && e.InitDate.Value.DayOfYear == this.SelectedDate.DayOfYear).OrderBy(d => d.InitDate.Value));
        }
        /// <summary>
        /// Filters the whole EquipmentList by a case-insensitive substring of Name; for example,
        /// SearchText "pump" matches "Main PUMP". The result replaces the date-filtered list and is
        /// not limited to SelectedDate, and an empty or null SearchText shows every item.
        /// </summary>
        private void SearchEquipment()
        {
            try
            {
                if (string.IsNullOrEmpty(SearchText))
                {
                    EquipmentListFiltered = new ObservableRangeCollection<Equipment>(EquipmentList);
                }
                else
                {
                    EquipmentListFiltered = new ObservableRangeCollection<Equipment>(EquipmentList.Where(ea => ea.Name.ToLower().Contains(SearchText.ToLower())));
                }
                // The favourites tab searches through the same command: its list follows the search.
                SetData(EquipmentListFiltered.ToList());
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        #endregion
        #region Getter
        /// <summary>
        /// Declared async void so it fits the RelayCommand action; exceptions inside
        /// LoadShiftInformation are caught there.
        /// </summary>
        private async void OnLoadData()
        {
            await Task.Run(async () => await LoadShiftInformation());
        }
        private async Task LoadContracts()
        {
            try
            {
                // Without a project there is nothing to load, so the user is told and the page is
                // popped.
                if (Settings.ProjectSelected == new Guid())
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SelectAProject"));
                    await NavigationService.PopAsync();
                    return;
                }
                // IsRefreshing is a shared busy flag: a load already in progress makes this call
                // return and queues a reload that runs once that load ends.
                lock (_refreshLock)
                {
                    if (IsRefreshing)
                    {
                        _reloadPending = true;
                        return;
                    }
                    IsRefreshing = true;
                }
                var contractList = await ContractService.GetAssignedContractsByProjectAndCompanyId(Settings.ProjectSelected);
                // The flag is dropped before LoadShiftInformation runs, because that method takes
                // the same flag and would return at once if it were still set.
                IsRefreshing = false;
                // A null result leaves the previous ContractList and equipment in place.
                if (contractList == null)
                {
                    return;
                }

                this.ContractList = new ObservableRangeCollection<Contract>(contractList);
                await Task.Run(async () => await LoadShiftInformation());
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Loads equipment for the first contract in ContractList, so LoadContracts has to fill it
        /// first. The busy check sits before the try, so a call rejected here never reaches the
        /// finally and cannot clear the flag owned by the running load; unlike LoadContracts, it
        /// does not queue a reload.
        /// </summary>
        private async Task LoadShiftInformation()
        {
            lock (_refreshLock)
            {
                if (IsRefreshing)
                {
                    return;
                }
                IsRefreshing = true;
            }
            try
            {
                var equipments = await FlightInformationsService.GetMyShiftInformation(Settings.ProjectSelected, this.ContractList.FirstOrDefault().ContractId);
                IsRefreshing = false;
                if (equipments == null)
                {
                    return;
                }

                this.EquipmentList = new ObservableRangeCollection<Equipment>(equipments);
                // SetData builds favourites from the full list, not the date-filtered one.
                SetData(equipments);

                if (EquipmentList.Any())
                {
                    // Shift name and start date come from the first item only, and StartDate is
                    // left unchanged when that shift has no StartTime. The format gives, for
                    // example, "Monday 05-Feb-2024", with day and month names from the current
                    // culture.
                    ShiftName = EquipmentList.FirstOrDefault().WorkShift.WorkShiftName;
                    if (EquipmentList.FirstOrDefault().WorkShift.StartTime.HasValue)
                    {
                        StartDate = EquipmentList.FirstOrDefault().WorkShift.StartTime.Value.ToString("dddd dd-MMM-yyyy");
                    }

                    this.EquipmentListFiltered = new System.Collections.ObjectModel.ObservableCollection<Models.Equipment>(EquipmentList
                        .Where(e => e.InitDate.HasValue && e.InitDate.Value.DayOfYear == this.SelectedDate.DayOfYear).OrderBy(d => d.InitDate.Value));
                    
                 }
                else
                {
                    // With no equipment, the header is cleared and DateChanged produces an empty
                    // filtered list.
                    ShiftName = null;
                    StartDate = string.Empty;
                    DateChanged();
                }
                 
                return;
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                // Runs on success, on a null result and after an exception alike, so the busy flag
                // is released and any queued reload starts outside the lock.
                bool reload;
                lock (_refreshLock)
                {
                    IsRefreshing = false;
                    reload = _reloadPending;
                    _reloadPending = false;
                }
                if (reload)
                {
                    _ = Task.Run(async () => await LoadContracts());
                }
            }

        }
        #endregion
        #region Setter

        /// <summary>
        /// Rebuilds the favourites from items with FavoritesAsset set; the empty message shows when
        /// none remain.
        /// </summary>
        public void SetData(List<Equipment> equipments)
        {
            FavEquipmentList = new ObservableRangeCollection<Equipment>(equipments.Where(r => r.FavoritesAsset));
            EmptyMessageIsVisible = !FavEquipmentList.Any();
        }
        #endregion
        #endregion

        #region Commands raiser
        private async Task OnGotoDetailPredictivePlan()
        {
            try
            {
                // Setting SelectedEquipment to null below re-enters the setter and schedules this
                // method again; this check ends that second call.
                if (SelectedEquipment == null)
                {
                    return;
                }
                await NavigationService.NavigateToWithParam(AppPages.MyShiftEquipmentResumenPage, SelectedEquipment, true);

                // Clearing the selection lets the same item be tapped again, since the setter
                // ignores a value equal to the current one.
                SelectedEquipment = null;
            }
            catch (Exception ex)
            {
            }
        }
        #region Commands Functionalities
        #region Favorites
        private async void MarkUnMarkFavorite(Equipment equipment)
        {
            try
            {
                if (equipment == null)
                {
                    return;
                }

                // The direction is decided from FavoritesAsset, which these handlers update along
                // with FavoriteAssetId.
                bool addingAFavorite = !equipment.FavoritesAsset;
                FavoriteActivity favoriteActivity = new FavoriteActivity
                {
                    AssetId = equipment.AssetId,
                    UserId = Settings.UserId,
                    ProjectId = Settings.ProjectSelected
                };

                if (addingAFavorite)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("AddingToYourFavorites"));
                    // A null result means nothing was saved, and nothing local changes.
                    var resultSaveFavorite = await PlannedAssetService.MarkFavoritePlannedAssets(favoriteActivity);
                    if (resultSaveFavorite != null)
                    {
                        equipment.FavoritesAsset = true;
                        FavEquipmentList.Add(equipment);
                        // Copies the new id onto the matching item in EquipmentListFiltered; the
                        // same id is then stored on the passed object.
                        UpdateEquipmentList(equipment, resultSaveFavorite.FavoriteActivityId);
                        equipment.FavoriteAssetId = resultSaveFavorite.FavoriteActivityId;
                    }
                }
                else if (equipment?.FavoriteAssetId != null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("RemovingFromYourFavorites"));
                    favoriteActivity.FavoriteActivityId = equipment.FavoriteAssetId.Value;
                    bool isOK = await PlannedAssetService.DeleteFavoritePlannedAsset(favoriteActivity);
                    if (isOK)
                    {
                        DeleteEquipmentFromFavList(equipment);
                        UpdateEquipmentList(equipment, null);
                        equipment.FavoriteAssetId = null;
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // An unauthorized error sends the user back to the login page instead of being
                // logged.
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Matches by AssetId rather than by reference, so the list entry is removed even when it
        /// is a different Equipment instance from the one passed in.
        /// </summary>
        private void DeleteEquipmentFromFavList(Equipment equipment)
        {
            var activityFav = FavEquipmentList.FirstOrDefault(pa => pa.AssetId == equipment.AssetId);
            FavEquipmentList.Remove(activityFav);
            equipment.FavoriteAssetId = null;
            equipment.FavoritesAsset = false;
            EmptyMessageIsVisible = !FavEquipmentList.Any();
        }
        /// <summary>
        /// Writes the id onto the item with the same AssetId and assigns it back at its own index.
        /// ObservableCollection raises a Replace notification for the indexer set, which makes
        /// bound views redraw that row.
        /// </summary>
        private void UpdateEquipmentList(Equipment equipment, Guid? favoriteActivityId)
        {
            var plannedAssetItem = EquipmentListFiltered.FirstOrDefault(pa => pa.AssetId == equipment.AssetId);
            var index = EquipmentListFiltered.IndexOf(plannedAssetItem);
            plannedAssetItem.FavoriteAssetId = favoriteActivityId;
            EquipmentListFiltered[index] = plannedAssetItem;
        }
        /// <summary>
        /// Removal-only counterpart of MarkUnMarkFavorite: it acts only when the item has a
        /// favourite id and FavoritesAsset is true, and its request carries just UserId and
        /// FavoriteActivityId.
        /// </summary>
        private async void UnMarkFavorite(Equipment equipment)
        {
            try
            {
                if (equipment?.FavoriteAssetId != null)
                {
                    FavoriteActivity favoriteActivity = new FavoriteActivity()
                    {
                        UserId = Settings.UserId,
                        FavoriteActivityId = equipment.FavoriteAssetId
                    };

                    bool addingAFavorite = !equipment.FavoritesAsset;

                    if (!addingAFavorite)
                    {
                        Toast.ShowToast(ResourceContainerService.GetString("RemovingFromYourFavorites"));
                        bool isOK = await PlannedAssetService.DeleteFavoritePlannedAsset(favoriteActivity);
                        if (isOK)
                        {
                            DeleteEquipmentFromFavList(equipment);
                            UpdateEquipmentList(equipment, null);
                            equipment.FavoriteAssetId = null;
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
        #endregion

        #endregion
        #endregion

        /// <summary>
        /// Starts a fresh contract load, which is queued if a load is already in progress, and
        /// refreshes the IsProjectNotSelected binding.
        /// </summary>
        public void ProjectChanged()
        {
            _ = Task.Run(async () => await LoadContracts());
            OnPropertyChanged(nameof(IsProjectNotSelected));
        }
    }
}
