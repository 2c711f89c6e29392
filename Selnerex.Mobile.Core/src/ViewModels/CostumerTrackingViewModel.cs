/*
 * Shows a paged list of flash items for one equipment and one flash type within the selected
 * project. The constructor starts loading the project's assets and the flash types without
 * awaiting either, and it listens for a "SelectedEquipment" message. Changing the equipment,
 * changing the flash type or refreshing resets Page to 1, clears Flashes and calls LoadData.
 * Reaching the end of the list calls OnRemainingItemsThreshold, which advances Page and appends
 * the next PageSize items. LoadData stamps each request with _loadGeneration so that responses
 * from a replaced request are discarded, and nothing loads until a project, an equipment and a
 * flash type are all set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using MvvmHelpers.Commands;
using System.Collections.ObjectModel;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class CostumerTrackingViewModel : BaseViewModel
    {
        public CostumerTrackingViewModel()
        {
            FlashesRefreshCommand = new RelayCommand(FlashesRefresh);
            RemainingItemsThresholdCommand = new RelayCommand(OnRemainingItemsThreshold);
            OpenEquipmentSelectorCommand = new RelayCommand(OpenEquipmentSelector);
            PlannedEquipmentsToShow = new ObservableCollection<PlannedAsset>();

            Flashes = new ObservableRangeCollection<FlashItem>();
            // Both tasks start as soon as their methods are called; the WhenAny result is not
            // awaited, so the two loads run side by side and the constructor waits for neither.
            Task.WhenAny(new[] { LoadEquipmentData(), GetFlashTypes() });
            EquipmentName = ResourceContainerService.GetString("SelectAEquipment");
            // ChangeEquipmentSelected turns each PlannedAsset sent under this key into the current
            // selection.
            MessengerService.Subscribe<PlannedAsset>(this, "SelectedEquipment", ChangeEquipmentSelected, null);
        }

        #region Variables and Properties
        /// <summary>
        /// Comma-separated flash type ids sent with the request; GetFlashTypeIds rebuilds them at
        /// the start of every LoadData that passes the first guards.
        /// </summary>
        public string FlashTypeIds { get; set; }
        /// <summary>
        /// Items the server reports beyond the pages loaded so far. A negative value means the last
        /// page has already been passed, which OnRemainingItemsThreshold uses to stop requesting.
        /// </summary>
        public long RemainingItemsThreshold { get; set; }
        /// <summary>
        /// 1-based page number. LoadData moves it back by one when a page after the first returns
        /// no data or fails.
        /// </summary>
        public int Page { get; set; } = 1;
        public int PageSize = 50;

        ObservableCollection<PlannedAsset> _plannedEquipmentsToShow;
        public ObservableCollection<PlannedAsset> PlannedEquipmentsToShow
        {
            get => _plannedEquipmentsToShow;
            set
            {
                _plannedEquipmentsToShow = value;
                OnPropertyChanged("PlannedEquipmentsToShow");
            }
        }

        PlannedAsset _selectedEquipment { get; set; }
        public PlannedAsset SelectedEquipment
        {
            get { return _selectedEquipment; }
            set
            {
                if (value == null || _selectedEquipment == value)
                    return;

                _selectedEquipment = value;
                EquipmentName = SelectedEquipment.Name;

                // Page and Flashes are reset before LoadData, so the new equipment's list starts
                // from page 1 instead of being appended to the old equipment's items.
                Page = 1;
                Flashes.Clear();
                LoadData();

                OnPropertyChanged("SelectedEquipment");
            }
        }

        string _equipmentName;
        public string EquipmentName
        {
            get { return _equipmentName; }
            set { Set(ref _equipmentName, value); }
        }

        ObservableRangeCollection<FlashItem> _flashes;
        public ObservableRangeCollection<FlashItem> Flashes
        {
            get => _flashes;
            set => Set(ref _flashes, value);
        }

        FlashItem _selectedFlash { get; set; }
        public FlashItem SelectedFlash
        {
            get { return _selectedFlash; }
            set
            {
                _selectedFlash = value;
                if (_selectedFlash != null)
                    _ = OpenDetail(_selectedFlash);
                OnPropertyChanged("SelectedFlash");
            }
        }

        bool _loadingFlashes = false;
        /// <summary>
        /// Incremented for every request that reaches the server call. A response is applied only
        /// if its captured value still matches, so the newest request always wins.
        /// </summary>
        int _loadGeneration;
        public bool LoadingFlashes
        {
            get { return _loadingFlashes; }
            set { Set(ref _loadingFlashes, value); }
        }


        bool _loadingPlannedEquipments = false;
        public bool LoadingPlannedEquipments
        {
            get { return _loadingPlannedEquipments; }
            set { Set(ref _loadingPlannedEquipments, value); }
        }

        bool _isRefreshing = false;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { Set(ref _isRefreshing, value); }
        }

        bool _emptyMessageIsVisible;
        public bool EmptyMessageIsVisible
        {
            get { return _emptyMessageIsVisible; }
            set { Set(ref _emptyMessageIsVisible, value); }
        }

        bool _loadingFlashTypes;
        public bool LoadingFlashTypes
        {
            get { return _loadingFlashTypes; }
            set { Set(ref _loadingFlashTypes, value); }
        }

        ObservableCollection<FlashType> _flashTypes;
        public ObservableCollection<FlashType> FlashTypes
        {
            get { return _flashTypes; }
            set { Set(ref _flashTypes, value); }
        }

        FlashType _selectedFlashType;
        public FlashType SelectedFlashType
        {
            get { return _selectedFlashType; }
            set
            {
                // Ignores null and the current type, so choosing the same type again does not
                // reload.
                if (value == null || _selectedFlashType == value)
                    return;

                _selectedFlashType = value;
                OnPropertyChanged("SelectedFlashType");

                // Same reset as for a new equipment: the filter changed, so paging restarts from
                // page 1 on an empty list.
                Page = 1;
                Flashes.Clear();
                LoadData();
            }
        }

        public ICommand RemainingItemsThresholdCommand { get; set; }
        public ICommand FlashesRefreshCommand { get; set; }
        public ICommand OpenEquipmentSelectorCommand { get; set; }
        #endregion

        #region Methods
        void ChangeEquipmentSelected(PlannedAsset obj)
        {
            try
            {
                // Null is dropped here as well as in the setter. The catch keeps any exception
                // from the setter inside this messenger callback.
                if (obj == null)
                    return;

                SelectedEquipment = obj;
            }
            catch (Exception)
            {
            }
        }

        async void OpenEquipmentSelector()
        {
            try
            {
                if (LoadingPlannedEquipments)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("PleaseWaitToDownloadInfo"));
                    return;
                }

                // As in the equipment lookup, the popup is refused while the asset list is
                // loading, and OpenModal's result is not used; the choice comes back through the
                // "SelectedEquipment" subscription.
                await NavigationService.OpenModal(AppPages.EquipmentSelectorPopupPage, PlannedEquipmentsToShow);
            }
            catch (Exception)
            {
            }
        }

        async Task GetFlashTypes()
        {
            try
            {
                LoadingFlashTypes = true;

                List<FlashType> response = await FlashService.GetFlashTypes();
                if (response == null)
                    return;

                FlashTypes = new ObservableCollection<FlashType>(response);
                // Appended after the server's types, the entry with id 0 stands for all of them,
                // and GetFlashTypeIds expands it into the full id list; it is not added when the
                // response is null.
                FlashTypes.Add(new FlashType() { Abbreviation = "Todos", FlashTypeId = 0 });
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                LoadingFlashTypes = false;
            }
        }

        async Task LoadEquipmentData()
        {
            try
            {
                LoadingPlannedEquipments = true;

                if (Settings.ProjectSelected == Guid.Empty)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("MustSelectProject"));
                    return;
                }

                DtoPaginated<PlannedAsset> response = await PlannedAssetService.GetPlannedAssetByProjectId(Settings.ProjectSelected, 1, 999999999, "", false);
                if (response == null || response.Dtos == null)
                    return;

                PlannedEquipmentsToShow = new ObservableCollection<PlannedAsset>(response.Dtos);
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                LoadingPlannedEquipments = false;

                // Runs after every exit path. A missing project therefore shows MustSelectProject
                // followed by WithoutEquipments, because PlannedEquipmentsToShow is still the
                // empty collection from the constructor.
                if (!PlannedEquipmentsToShow.Any())
                {
                    Toast.ShowToast(ResourceContainerService.GetString("WithoutEquipments"));
                }

            }
        }

        async void LoadData()
        {
            // -1 never equals _loadGeneration, which starts at 0 and only grows. A failure before
            // a request is sent therefore skips the rollback in the catch block.
            int generation = -1;
            try
            {
                if (Settings.ProjectSelected == Guid.Empty)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("MustSelectProject"));
                    return;
                }

                if (SelectedEquipment == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("MustSelectEquipment"));
                    return;
                }

                // SelectedFlashType starts as null, so no flashes load until a type is picked,
                // even after an equipment is chosen.
                if (SelectedFlashType == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SelectFlash"));
                    return;
                }

                // An empty result means no usable ids: either the id-0 entry is the only loaded
                // type, or building the list threw.
                FlashTypeIds = GetFlashTypeIds();
                if (FlashTypeIds == "")
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SelectFlash"));
                    return;
                }

                // Drops a second page request while one is running, so a quick scroll cannot
                // append the same page twice; a reset to page 1 replaces the running request.
                if (LoadingFlashes && Page != 1)
                    return;

                LoadingFlashes = true;
                // Taken only after every guard has passed, so a dropped page request never
                // invalidates the request that is running.
                generation = ++_loadGeneration;

                DtoPaginated<FlashItem> response = await FlashService.GetByFlashTypesEquipmentIdProjectId(Settings.ProjectSelected, SelectedEquipment.AssetId, FlashTypeIds, Page, PageSize, "");
                // A newer request has replaced this one, so these results belong to an older filter.
                if (generation != _loadGeneration)
                    return;
                // No data for a page after the first undoes the Page++ from
                // OnRemainingItemsThreshold, so the next threshold event asks for that same page
                // again.
                if (response?.Dtos == null)
                {
                    if (Page > 1)
                        Page--;
                    LoadingFlashes = false;
                    return;
                }

                // With QuantityItem 120 and PageSize 50, this gives 70 after page 1, 20 after page
                // 2 and -30 after page 3; a total of 50 or fewer yields 0.
                RemainingItemsThreshold = response.QuantityItem > PageSize ? response.QuantityItem - (PageSize * Page) : 0;
                // Appends to the existing items so earlier pages stay in the list; only the resets
                // in the setters and in FlashesRefresh clear it.
                Flashes.AddRange(response.Dtos, System.Collections.Specialized.NotifyCollectionChangedAction.Add);

                LoadingFlashes = false;
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
                return;
            }
            catch (Exception)
            {
                // Only the newest request moves Page back and clears LoadingFlashes. A failed
                // older request must not touch state that now belongs to its replacement.
                if (generation == _loadGeneration)
                {
                    if (Page > 1)
                        Page--;
                    LoadingFlashes = false;
                }
                return;
            }
            finally
            {
                // Runs on every exit, including guard and stale-response returns, so the empty
                // message always reflects what Flashes holds at that moment.
                EmptyMessageIsVisible = !Flashes.Any();
            }
        }

        string GetFlashTypeIds()
        {
            try
            {
                if (SelectedFlashType == null)
                    return "";

                // Id 0 is the entry added in GetFlashTypes, and it is expanded to every other
                // loaded type.
                if (SelectedFlashType.FlashTypeId == 0)
                {
                    // Writes straight into the property; LoadData then assigns the same returned
                    // string again.
                    FlashTypeIds = "";
                    // Works on a copy, so removing the id-0 entry leaves the bound FlashTypes list
                    // untouched.
                    ObservableCollection<FlashType> clone = new ObservableCollection<FlashType>(FlashTypes);
                    var elem = clone.FirstOrDefault(t => t.FlashTypeId == 0);
                    clone.Remove(elem);

                    for (int i = 0; i < clone.Count; i++)
                    {
                        FlashTypeIds += clone[i].FlashTypeId.ToString();
                        // Compares by reference with the last element so that no comma follows it.
                        // With types 3, 5 and 7 plus the id-0 entry, the result is "3,5,7".
                        if (clone[clone.Count - 1] != clone[i])
                            FlashTypeIds += ",";

                    }
                    return FlashTypeIds;
                }
                else
                {
                    return SelectedFlashType.FlashTypeId.ToString();
                }
            }
            catch (Exception)
            {
                // An empty result makes LoadData show the SelectFlash toast instead of sending a
                // request.
                return "";
            }
        }

        void FlashesRefresh()
        {
            try
            {
                // LoadData is async void and returns at its first await, so the finally below
                // clears IsRefreshing once the request is sent, not when the page arrives;
                // LoadingFlashes tracks the request itself.
                IsRefreshing = true;

                Page = 1;

                Flashes.Clear();
                LoadData();
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        void OnRemainingItemsThreshold()
        {
            // Ignores threshold events while any request is in flight, so Page is not advanced
            // twice for one load.
            if (LoadingFlashes)
                return;
            Page++;
            // Once the last page has been passed, the value is negative and is reset to 0 instead
            // of loading, while Page still advances. For 120 items, the event after page 3 (-30)
            // moves Page to 4 and sends no request.
            if (RemainingItemsThreshold < 0)
                RemainingItemsThreshold = 0;
            else
                LoadData();
        }

        async Task OpenDetail(FlashItem selectedFlash)
        {
            if (selectedFlash == null)
                return;

            await NavigationService.NavigateToWithParam(AppPages.TrackingPlanDetailPage, selectedFlash, true);
        }
        #endregion
    }
}
