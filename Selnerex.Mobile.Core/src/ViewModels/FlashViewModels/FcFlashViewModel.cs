/*
 * Drives a paged, filterable list of flash items for one planned asset or part. A message from
 * another view model supplies the asset or part, which sets the title, flash type and equipment
 * id, then loads the flash types and the first page. Four filter taps, a search, a refresh and a
 * scroll threshold all lead to LoadData, which asks the flash service when online or the local SQL
 * store otherwise, and appends the results to Flashes. Page, FlashTypeIds, SearchText and
 * EquipmentId are the query state every load reads. Each filter tap, search or refresh resets Page
 * to 1 and clears Flashes before loading. Choosing a flash navigates to a send page and passes the
 * flash there by message.
 */
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Selnerex.Mobile.Core.ViewModels.FlashViewModels
{
    public class FcFlashViewModel : BaseViewModel
    {
        public ICommand TapAllCommand { get; set; }
        public ICommand TapRerCommand { get; set; }
        public ICommand TapTrCommand { get; set; }
        public ICommand TapSlaCommand { get; set; }
        public ICommand SearchFlashCommand { get; set; }
        public ICommand FlashesRefreshCommand { get; set; }
        public ICommand RemainingItemsThresholdCommand { get; set; }

        private bool _loadingFlashes;
        private bool _emptyMessageIsVisible;
        private bool _isRefreshing;

        private PlannedAsset _selectedPlannedAsset;
        private Part _selectedPlannedPart;
        private string _titleName;
        private FlashTypeEnum _flashTypeEnum;

        private string _searchText;

        /// <summary>
        /// The All, Rer, Tr and Sla attributes, sizes and visibility flags form one tab strip;
        /// after the constructor or any tap handler runs, exactly one tab is bold, extra large and
        /// visible.
        /// </summary>
        private object _allFontAttributes;
        private object _rerFontAttributes;
        private object _trFontAttributes;
        private object _slaFontAttributes;

        private int _allFontSize;
        private int _rerFontSize;
        private int _trFontSize;
        private int _slaFontSize;

        private bool _allIsVisible;
        private bool _rerIsVisible;
        private bool _trIsVisible;
        private bool _slaIsVisible;

        /// <summary>
        /// Written by LoadData after each page arrives; OnRemainingItemsThreshold stops requesting
        /// further pages once it is zero or below.
        /// </summary>
        public long RemainingItemsThreshold { get; set; }

        private ObservableCollection<FlashType> _flashTypes;

        private ObservableCollection<FlashItem> _flashes;

        public Guid EquipmentId { get; set; }
        /// <summary>
        /// Comma-separated integer values of the selected flash type enums, passed unchanged to
        /// both the online and the offline query; the All tab lists all three types, each other tab
        /// lists only its own.
        /// </summary>
        public string FlashTypeIds { get; set; }


        private FlashItem _selectedFlash;

        /// <summary>
        /// Page number for the online query, starting at 1; the offline query ignores it and
        /// returns every match at once.
        /// </summary>
        public int Page { get; set; }
        /// <summary>
        /// Also used to compute RemainingItemsThreshold, so changing it moves both the page
        /// boundaries and the point where paging stops.
        /// </summary>
        public int PageSize = 50;

        /// <summary>
        /// Read from settings on every get, with no change notification of its own.
        /// </summary>
        public string FlashFc => Settings.FcColor;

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

        public object AllFontAttributes
        {
            get => _allFontAttributes;
            set => Set(ref _allFontAttributes, value);
        }

        public object RerFontAttributes
        {
            get => _rerFontAttributes;
            set => Set(ref _rerFontAttributes, value);
        }

        public object TrFontAttributes
        {
            get => _trFontAttributes;
            set => Set(ref _trFontAttributes, value);
        }

        public object SlaFontAttributes
        {
            get => _slaFontAttributes;
            set => Set(ref _slaFontAttributes, value);
        }

        public int AllFontSize
        {
            get => _allFontSize;
            set => Set(ref _allFontSize, value);
        }

        public int RerFontSize
        {
            get => _rerFontSize;
            set => Set(ref _rerFontSize, value);
        }

        public int TrFontSize
        {
            get => _trFontSize;
            set => Set(ref _trFontSize, value);
        }

        public int SlaFontSize
        {
            get => _slaFontSize;
            set => Set(ref _slaFontSize, value);
        }

        public bool AllIsVisible
        {
            get => _allIsVisible;
            set => Set(ref _allIsVisible, value);
        }

        public bool RerIsVisible
        {
            get => _rerIsVisible;
            set => Set(ref _rerIsVisible, value);
        }

        public bool TrIsVisible
        {
            get => _trIsVisible;
            set => Set(ref _trIsVisible, value);
        }

        public bool SlaIsVisible
        {
            get => _slaIsVisible;
            set => Set(ref _slaIsVisible, value);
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

        /// <summary>
        /// Setting a non-null flash opens its detail before the change is announced. Setting null
        /// only announces the change, so the view can clear its selection without navigating.
        /// </summary>
        public FlashItem SelectedFlash
        {
            get => _selectedFlash;
            set
            {
                _selectedFlash = value;

                if (_selectedFlash != null)
                {
                    OpenDetail(_selectedFlash);
                }

                OnPropertyChanged(nameof(SelectedFlash));
            }
        }

        /// <summary>
        /// Leaves the view in the same state TappedAll would, except that nothing is loaded yet;
        /// the first load waits until a message delivers an asset or part and GetFlashTypes
        /// completes.
        /// </summary>
        public FcFlashViewModel()
        {
            TapAllCommand = new RelayCommand(TappedAll);
            TapRerCommand = new RelayCommand(TappedRer);
            TapTrCommand = new RelayCommand(TappedTr);
            TapSlaCommand = new RelayCommand(TappedSla);
            SearchFlashCommand = new RelayCommand(SearchFlash);
            FlashesRefreshCommand = new RelayCommand(FlashesRefresh);
            RemainingItemsThresholdCommand = new RelayCommand(OnRemainingItemsThreshold);

            Flashes = new ObservableCollection<FlashItem>();
            FlashTypes = new ObservableCollection<FlashType>();

            // Each handler unsubscribes itself after its first non-null payload, so later messages
            // under the same key are no longer received.
            MessengerService.Subscribe<PlannedAssetFlashTabViewModel, (FlashTypeEnum flashTypeEnum, PlannedAsset plannedAsset)>(this, "SelectPlannedEquipment", SetPlannedEquipment);
            MessengerService.Subscribe<PlannedAssetPartListViewModel, (FlashTypeEnum flashTypeEnum, Part part)>(this, "SelectPlannedPart", SelectPlannedPart);

            // These resets run before All is highlighted because each helper sets all four tabs,
            // including All.
            SetFontAttributes();
            SetFontSize();
            SetIsVisibleToFalse();

            AllFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.Bold);
            AllFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.ExtraLarge);
            FlashTypeIds = $"{(int)(FlashTypeEnum.Rer)},{(int)(FlashTypeEnum.Tr)},{(int)(FlashTypeEnum.Sla)}";
            AllIsVisible = true;
            Page = 1;
        }

        /// <summary>
        /// A null asset is ignored and the subscription stays in place. Otherwise the asset's
        /// AssetId becomes EquipmentId, and GetFlashTypes starts the first load.
        /// </summary>
        private void SetPlannedEquipment(PlannedAssetFlashTabViewModel arg1, (FlashTypeEnum flashTypeEnum, PlannedAsset plannedAsset) arg2)
        {
            if (arg2.plannedAsset == null)
                return;

            SelectedPlannedAsset = arg2.plannedAsset;

            TitleName = SelectedPlannedAsset.Name;

            FlashType = arg2.flashTypeEnum;

            EquipmentId = SelectedPlannedAsset.AssetId;

            GetFlashTypes();

            MessengerService.Unsubscribe<PlannedAssetFlashTabViewModel, (FlashTypeEnum flashTypeEnum, PlannedAsset plannedAsset)>(this, "SelectPlannedEquipment");
        }

        /// <summary>
        /// Works like SetPlannedEquipment, but EquipmentId takes the part's RootAssetId. Setting
        /// SelectedPlannedPart also makes OpenDetail prefer the part's ids over the asset's.
        /// </summary>
        private void SelectPlannedPart(PlannedAssetPartListViewModel arg1, (FlashTypeEnum flashTypeEnum, Part part) arg2)
        {
            if (arg2.part == null)
                return;

            SelectedPlannedPart = arg2.part;

            TitleName = SelectedPlannedPart.Name;

            FlashType = arg2.flashTypeEnum;

            EquipmentId = SelectedPlannedPart.RootAssetId;

            GetFlashTypes();
            MessengerService.Unsubscribe<PlannedAssetPartListViewModel, (FlashTypeEnum flashTypeEnum, Part part)>(this, "SelectPlannedPart");
        }

        /// <summary>
        /// Resets every tab to plain, medium and hidden, then highlights All and lists all three
        /// types in FlashTypeIds. It then restarts paging: Page 1, an empty list, and a fresh load.
        /// </summary>
        private void TappedAll()
        {
            SetFontAttributes();
            SetFontSize();
            SetIsVisibleToFalse();

            AllFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.Bold);
            AllFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.ExtraLarge);
            AllIsVisible = true;

            FlashTypeIds = $"{(int)(FlashTypeEnum.Rer)},{(int)(FlashTypeEnum.Tr)},{(int)(FlashTypeEnum.Sla)}";
            Page = 1;
            Flashes.Clear();
            LoadData();
        }

        /// <summary>
        /// Same steps as TappedAll, with FlashTypeIds holding only the Rer value; TappedTr and
        /// TappedSla below do the same for their own types.
        /// </summary>
        private void TappedRer()
        {
            SetFontAttributes();
            SetFontSize();
            SetIsVisibleToFalse();

            RerFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.Bold);
            RerFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.ExtraLarge);
            RerIsVisible = true;

            FlashTypeIds = $"{(int)(FlashTypeEnum.Rer)}";
            Page = 1;
            Flashes.Clear();
            LoadData();
        }

        private void TappedTr()
        {
            SetFontAttributes();
            SetFontSize();
            SetIsVisibleToFalse();

            TrFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.Bold);
            TrFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.ExtraLarge);
            TrIsVisible = true;

            FlashTypeIds = $"{(int)(FlashTypeEnum.Tr)}";
            Page = 1;
            Flashes.Clear();
            LoadData();
        }

        private void TappedSla()
        {
            SetFontAttributes();
            SetFontSize();
            SetIsVisibleToFalse();

            SlaFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.Bold);
            SlaFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.ExtraLarge);
            SlaIsVisible = true;

            FlashTypeIds = $"{(int)(FlashTypeEnum.Sla)}";
            Page = 1;
            Flashes.Clear();
            LoadData();
        }

        /// <summary>
        /// Must run before the chosen tab is bolded, since it resets all four tabs and would
        /// otherwise undo the highlight.
        /// </summary>
        private void SetFontAttributes()
        {
            AllFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.None);
            RerFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.None);
            TrFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.None);
            SlaFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.None);
        }

        private void SetFontSize()
        {
            AllFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.Medium);
            RerFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.Medium);
            TrFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.Medium);
            SlaFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.Medium);
        }

        private void SetIsVisibleToFalse()
        {
            AllIsVisible = false;
            RerIsVisible = false;
            TrIsVisible = false;
            SlaIsVisible = false;
        }

        /// <summary>
        /// The flash types must be in place before LoadData runs, because LoadData colors each item
        /// from them. A null result skips the load entirely. An unauthorized error sends the user
        /// to the login page, and any other error is only written to the console.
        /// </summary>
        private async void GetFlashTypes()
        {
            try
            {

                var flashTypes = Resend.Current.HasInternetConnection()
                    ? await FlashService.GetFlashTypes()
                    : await Task.Run(() => FlashTypeSqlService.GetAllFlashType());

                if (flashTypes == null)
                    return;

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

        /// <summary>
        /// SearchText is bound on its own, so a search only restarts paging; the next load then
        /// reads the current text.
        /// </summary>
        private void SearchFlash()
        {
            Page = 1;
            Flashes.Clear();
            LoadData();
        }

        /// <summary>
        /// Restarts paging the same way a search does, with IsRefreshing raised around the restart.
        /// </summary>
        private void FlashesRefresh()
        {
            try
            {
                IsRefreshing = true;
                Page = 1;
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
            // Page is advanced before the threshold check, so once nothing remains every further
            // scroll still bumps Page without loading anything. Page is reset to 1 only by a
            // filter tap, a search or a refresh. Nothing advances while a load is running.
            if (LoadingFlashes)
                return;

            Page = Page + 1;

            // With the 120-item example in LoadData, the scroll after page 3 sees -30 here, so
            // Page becomes 4 and nothing is loaded.
            if (RemainingItemsThreshold <= 0)
                return;

            LoadData();
        }

        /// <summary>
        /// Set by a LoadData call that arrives during a running load, and cleared in that load's
        /// finally block just before the queued load starts.
        /// </summary>
        private bool _reloadPending;

        private async void LoadData()
        {
            // A call that arrives while another load is still running is queued and runs when
            // that load ends; the running load's results are then dropped, since only a reset of
            // the list can arrive meanwhile.
            if (LoadingFlashes)
            {
                _reloadPending = true;
                return;
            }

            try
            {
                // LoadingFlashes is both the guard against overlapping loads and the flag
                // OnRemainingItemsThreshold checks before advancing Page.
                LoadingFlashes = true;

                DtoPaginated<FlashItem> dtoPaginated;

                var online = Resend.Current.HasInternetConnection();
                if (online)
                {
                    dtoPaginated = await FlashService.GetByFlashTypesEquipmentIdProjectId(Settings.ProjectSelected, EquipmentId,
                        FlashTypeIds, Page, PageSize, SearchText);
                }
                else
                {
                    // The offline query takes no page or size, so every match comes back at once.
                    // It is wrapped as a single page whose QuantityItem is its count, which later
                    // sets RemainingItemsThreshold to 0.
                    var flashItem = await Task.Run(() => FlashItemSqlService.GetFlashItems(Settings.ProjectSelected,
                        EquipmentId, FlashTypeIds, SearchText));

                    dtoPaginated = new DtoPaginated<FlashItem>
                    {
                        Dtos = flashItem,
                        QuantityItem = flashItem.Count
                    };
                }

                // A queued reload or a null result ends this load without appending anything. The
                // finally block still runs, refreshing the empty message and starting any queued
                // load.
                if (_reloadPending || dtoPaginated?.Dtos == null)
                    return;

                // RemainingItemsThreshold is the total count minus the rows already requested, or
                // 0 when everything fits in one page or came offline in one go. With 120 items and
                // PageSize 50 it is 70 after page 1, 20 after page 2 and -30 after page 3, which
                // then stops paging.
                RemainingItemsThreshold = online && dtoPaginated.QuantityItem > PageSize ? dtoPaginated.QuantityItem - (PageSize * Page) : 0;

                // Items are appended, not replaced, so successive pages accumulate until a reset
                // clears the list.
                foreach (var flash in dtoPaginated.Dtos)
                {
                    // Each item takes the color of the flash type whose FlashTypeId equals its
                    // FlashType value; an item with no match keeps the color it already had.
                    var type = FlashTypes?.FirstOrDefault(ft => ft.FlashTypeId == flash.FlashType);

                    if (type != null)
                    {
                        flash.FlashTypeColor = type.Color;
                    }

                    Flashes.Add(flash);
                }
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
                // Recomputed after every load, whether it succeeded, failed or was dropped, from
                // whatever Flashes holds at that point.
                EmptyMessageIsVisible = !Flashes.Any();
                if (_reloadPending)
                {
                    _reloadPending = false;
                    // Starts only after LoadingFlashes has been cleared, so the queued call is not
                    // queued again.
                    LoadData();
                }
            }
        }

        /// <summary>
        /// Navigates first, then sends the flash together with its ids. The planned asset id comes
        /// from the part when a part was selected, otherwise from the asset. The asset id is the
        /// part's AssetId, or Guid.Empty when there is no part.
        /// </summary>
        private void OpenDetail(FlashItem selectedFlash)
        {
            if (selectedFlash == null)
                return;

            NavigationService.NavigateTo(AppPages.SendFcClFlashPage, false, true);

            var plannedAssetId = SelectedPlannedPart?.PlannedAssetId ?? SelectedPlannedAsset.PlannedAssetId;
            var assetId = SelectedPlannedPart?.AssetId ?? Guid.Empty;

            MessengerService.Send(this, "SendSelectFlashItem", (selectedFlash, plannedAssetId, assetId, FlashType));
        }
    }
}
