/*
 * Shows a paged, searchable list of flashes for one piece of equipment and opens the detail page
 * when one is picked. The equipment comes from a message: "SelectPlannedEquipment" from the asset
 * tab supplies the asset's AssetId, and "SelectPlannedPart" from the part list supplies the part's
 * RootAssetId. Either way, flash types are fetched first and then the first page is loaded, so
 * each row can be coloured by its flash type. LoadData, search, refresh and the scroll threshold
 * command share Page, _listCleared and RemainingItemsThreshold.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Xamarin.Forms;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels.FlashViewModels
{
    public class RerAFlashViewModel : BaseViewModel
    {
        public ICommand SearchFlashCommand { get; set; }
        public ICommand FlashesRefreshCommand { get; set; }
        public ICommand RemainingItemsThresholdCommand { get; set; }

        /// <summary>
        /// Items still on the server beyond the loaded pages, as computed in LoadData; zero or less
        /// stops further page loads.
        /// </summary>
        public long RemainingItemsThreshold { get; set; }

        /// <summary>
        /// Sent as the page size on every request and used in the threshold arithmetic.
        /// </summary>
        public int PageSize = 10;
        public Guid EquipmentId { get; set; }
        public int Page { get; set; }
        public string FlashRera => Settings.ReraColor;

        private bool _loadingFlashes;
        private bool _emptyMessageIsVisible;
        private bool _isRefreshing;
        private PlannedAsset _selectedPlannedAsset;
        private Part _selectedPlannedPart;
        private string _titleName;
        private FlashTypeEnum _flashTypeEnum;
        private string _searchText;
        private ObservableCollection<FlashType> _flashTypes;
        private ObservableCollection<FlashItem> _flashes;
        private FlashItem _selectedFlash;

        public RerAFlashViewModel()
        {
            SearchFlashCommand = new RelayCommand(SearchFlash);
            FlashesRefreshCommand = new RelayCommand(FlashesRefresh);
            RemainingItemsThresholdCommand = new RelayCommand(OnRemainingItemsThreshold);

            Flashes = new ObservableCollection<FlashItem>();
            FlashTypes = new ObservableCollection<FlashType>();

            MessengerService.Subscribe<PlannedAssetFlashTabViewModel, (FlashTypeEnum, PlannedAsset)>(this, "SelectPlannedEquipment", SetPlannedEquipment);
            MessengerService.Subscribe<PlannedAssetPartListViewModel, (FlashTypeEnum, Part)>(this, "SelectPlannedPart", SelectPlannedPart);
            Page = 1;
        }

        private void SetPlannedEquipment(PlannedAssetFlashTabViewModel arg1, (FlashTypeEnum flashTypeEnum, PlannedAsset plannedAsset) arg2)
        {
            if (arg2.plannedAsset == null) return;
            SelectedPlannedAsset = arg2.plannedAsset;
            TitleName = SelectedPlannedAsset.Name;
            FlashType = arg2.flashTypeEnum;
            EquipmentId = SelectedPlannedAsset.AssetId;
            GetFlashTypes();
        }
        private void SelectPlannedPart(PlannedAssetPartListViewModel arg1, (FlashTypeEnum flashTypeEnum, Part part) arg2)
        {
            if (arg2.part == null) return;
            // Once a part is set, OpenDetail prefers it over any SelectedPlannedAsset.
            SelectedPlannedPart = arg2.part;
            TitleName = SelectedPlannedPart.Name;
            FlashType = arg2.flashTypeEnum;
            // The part list copies the asset's AssetId into RootAssetId, so this is the same id
            // the asset tab would supply.
            EquipmentId = SelectedPlannedPart.RootAssetId;
            GetFlashTypes();
        }

        /// <summary>
        /// LoadData runs only after the flash types are in, so rows can be coloured; an
        /// UnauthorizedAccessException sends the user to the login page.
        /// </summary>
        private async void GetFlashTypes()
        {
            try
            {
                LoadingFlashes = true;
                var flashTypes = await FlashService.GetFlashTypes();
                if (flashTypes == null) return;
                FlashTypes = new ObservableCollection<FlashType>(flashTypes);
                LoadData();
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void SearchFlash()
        {
            // Restarts at page 1 with the current SearchText.
            Page = 1;
            _listCleared++;
            Flashes.Clear();
            LoadData();
        }

        private void FlashesRefresh()
        {
            try
            {
                // LoadData is async void and is not awaited, so the finally clears IsRefreshing as
                // soon as LoadData reaches its first await, not when the rows arrive;
                // LoadingFlashes follows the load itself.
                IsRefreshing = true;
                Page = 1;
                _listCleared++;
                Flashes.Clear();
                LoadData();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        private void OnRemainingItemsThreshold()
        {
            // Page is raised before the check, so it keeps growing while nothing loads; search and
            // refresh reset it to 1.
            Page++;
            if (RemainingItemsThreshold <= 0) return;
            LoadData();
        }

        /// <summary>
        /// Counts the searches and refreshes that cleared the list, so that a load started before
        /// one of them drops its rows.
        /// </summary>
        private int _listCleared;

        private async void LoadData()
        {
            try
            {
                LoadingFlashes = true;
                // Captured before the await so it can be compared once the response arrives.
                var cleared = _listCleared;
                var response = await FlashService.GetByFlashTypesEquipmentIdProjectId(Settings.ProjectSelected, EquipmentId, "1", Page, PageSize, SearchText);
                // This early return still runs finally, so LoadingFlashes goes back to false.
                if (cleared != _listCleared || response?.Dtos == null) return;
                // Example with PageSize 10 and QuantityItem 25: page 1 leaves 15 and page 2 leaves
                // 5. Page 3 gives -5, so the next threshold call only raises Page. With
                // QuantityItem 8, which is not above PageSize, the value is 0 straight away.
                RemainingItemsThreshold = response.QuantityItem > PageSize ? response.QuantityItem - (PageSize * Page) : 0;
                foreach (var flash in response.Dtos)
                {
                    // A flash whose type is not among FlashTypes keeps its own FlashTypeColor.
                    var flashType = FlashTypes?.FirstOrDefault(ft => ft.FlashTypeId == flash.FlashType);
                    if (flashType != null)
                    {
                        flash.FlashTypeColor = flashType.Color;
                    }

                    Flashes.Add(flash);
                }
                EmptyMessageIsVisible = !Flashes.Any();
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                LoadingFlashes = false;
            }
        }

        private void OpenDetail(FlashItem selectedFlash)
        {
            if (selectedFlash == null) return;

            NavigationService.NavigateTo(AppPages.SendRerAFlashPage, false, true);

            // When a part was selected in the part list, its PlannedAssetId (copied from the asset
            // there) and its AssetId are sent. With only an asset, the asset's PlannedAssetId and
            // Guid.Empty are sent.
            var selectedPlannedAssetId = SelectedPlannedPart?.PlannedAssetId ?? SelectedPlannedAsset.PlannedAssetId;
            var selectedAssetId = SelectedPlannedPart?.AssetId ?? Guid.Empty;
            MessengerService.Send(this, "SendSelectFlashItem", (selectedFlash, selectedPlannedAssetId, selectedAssetId));
        }

        public bool LoadingFlashes
        {
            get => _loadingFlashes;
            set => Set(ref _loadingFlashes, value);
        }
        public bool EmptyMessageIsVisible
        {
            get => _emptyMessageIsVisible;
            set => Set(ref _emptyMessageIsVisible, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(ref _isRefreshing, value);
        }

        public PlannedAsset SelectedPlannedAsset
        {
            get => _selectedPlannedAsset;
            set => Set(ref _selectedPlannedAsset, value);
        }

        public Part SelectedPlannedPart
        {
            get => _selectedPlannedPart;
            set => Set(ref _selectedPlannedPart, value);
        }

        public string TitleName
        {
            get => _titleName;
            set => Set(ref _titleName, value);
        }

        public FlashTypeEnum FlashType
        {
            get => _flashTypeEnum;
            set => Set(ref _flashTypeEnum, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => Set(ref _searchText, value);
        }

        public ObservableCollection<FlashType> FlashTypes
        {
            get => _flashTypes;
            set => Set(ref _flashTypes, value);
        }

        public ObservableCollection<FlashItem> Flashes
        {
            get => _flashes;
            set => Set(ref _flashes, value);
        }

        public FlashItem SelectedFlash
        {
            get => _selectedFlash;
            set
            {
                _selectedFlash = value;
                // Every non-null assignment opens the detail page, including assigning the same
                // flash again; the value stays set afterwards.
                if (_selectedFlash != null)
                {
                    OpenDetail(_selectedFlash);
                }

                OnPropertyChanged(nameof(SelectedFlash));
            }
        }
    }
}
