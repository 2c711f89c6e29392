/*
 * Drives a screen that lists the TR and SLA flashes of one planned asset or part. It has tabs for
 * all, TR only and SLA only, a search box, pull-to-refresh and paging as the list scrolls. Nothing
 * loads until a messenger message names the asset or part; its handler then fetches the flash
 * types, online from the service or offline from the local database, and only after that loads the
 * first page. Each tab, search and refresh resets Page to 1, clears Flashes and calls LoadData,
 * which appends results and tints each flash with its type's colour. LoadData runs one load at a
 * time and queues a call that arrives meanwhile, and selecting a flash opens a detail page and
 * sends it the flash with its asset and part ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Xamarin.Forms;

namespace Selnerex.Mobile.Core.ViewModels.FlashViewModels
{
    public class ClFlashViewModel : BaseViewModel
    {
        /// <summary>
        /// Page size for online requests and for the remaining-items arithmetic in LoadData;
        /// offline loads ignore it and return every match.
        /// </summary>
        public int PageSize = 10;

        /// <summary>
        /// Puts the view in the same All tab state that TappedAll sets, but loads nothing: the list
        /// stays empty until one of the two subscriptions below delivers an asset or part.
        /// </summary>
        public ClFlashViewModel()
        {
            TapAllCommand = new RelayCommand(TappedAll);
            TapTrCommand = new RelayCommand(TappedTr);
            TapSlaCommand = new RelayCommand(TappedSla);
            FlashesRefreshCommand = new RelayCommand(FlashesRefresh);
            SearchFlashCommand = new RelayCommand(SearchFlash);
            RemainingItemsThresholdCommand = new RelayCommand(OnRemainingItemsThreshold);

            Flashes = new ObservableCollection<FlashItem>();
            FlashTypes = new ObservableCollection<FlashType>();

            // Both handlers unsubscribe themselves after their first non-null message, so this
            // view model reacts to one selection only; a message carrying a null asset or part is
            // ignored and keeps the subscription alive.
            MessengerService.Subscribe<PlannedAssetFlashTabViewModel, (FlashTypeEnum FlashTypeEnum, PlannedAsset PlannedAsset)>(this, AppMessengers.SelectPlannedEquipment,
                SetPlannedEquipment);

            MessengerService.Subscribe<PlannedAssetPartListViewModel, (FlashTypeEnum FlashTypeEnum, Part Part)>(this, AppMessengers.SelectPlannedPart,
                SelectPlannedPart);

            SetFontAttributes();

            SetFontSize();

            SetIsVisibleToFalse();
            AllFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.Bold);
            AllFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.ExtraLarge);
            FlashTypeIds = $"{(int) FlashTypeEnum.Tr},{(int) FlashTypeEnum.Sla}"; // All: the TR and SLA flashes a CL closes
            Page = 1;
            AllIsVisible = true;
        }

        public ICommand TapAllCommand { get; set; }
        public ICommand TapTrCommand { get; set; }
        public ICommand TapSlaCommand { get; set; }

        public ICommand SearchFlashCommand { get; set; }
        public ICommand FlashesRefreshCommand { get; set; }

        public ICommand RemainingItemsThresholdCommand { get; set; }
        /// <summary>
        /// Set by LoadData from the server total; a value of zero or less tells
        /// OnRemainingItemsThreshold not to fetch another page.
        /// </summary>
        public long RemainingItemsThreshold { get; set; }

        /// <summary>
        /// Sent with every flash query; it holds the asset's AssetId or the part's RootAssetId,
        /// whichever message arrived.
        /// </summary>
        public Guid EquipmentId { get; set; }
        /// <summary>
        /// Comma-separated integer values of FlashTypeEnum, one value for the TR or SLA tab and two
        /// for All, passed unchanged to both the online and offline queries.
        /// </summary>
        public string FlashTypeIds { get; set; }
        /// <summary>
        /// 1-based page index sent with online requests; every path that clears Flashes puts it
        /// back to 1.
        /// </summary>
        public int Page { get; set; }
        public string FlashClo => Settings.ClColor;

        #region Property

        private bool _loadingFlashes;

        public bool LoadingFlashes
        {
            get => _loadingFlashes;
            set => Set(ref _loadingFlashes, value);
        }

        private bool _emptyMessageIsVisible;

        public bool EmptyMessageIsVisible
        {
            get => _emptyMessageIsVisible;
            set => Set(ref _emptyMessageIsVisible, value);
        }

        private bool _isRefreshing;

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(ref _isRefreshing, value);
        }

        private PlannedAsset _selectedPlannedAsset;

        public PlannedAsset SelectedPlannedAsset
        {
            get => _selectedPlannedAsset;
            set => Set(ref _selectedPlannedAsset, value);
        }

        private Part _selectedPlannedPart;

        public Part SelectedPlannedPart
        {
            get => _selectedPlannedPart;
            set => Set(ref _selectedPlannedPart, value);
        }

        private string _titleName;

        public string TitleName
        {
            get => _titleName;
            set => Set(ref _titleName, value);
        }

        private FlashTypeEnum _flashTypeEnum;

        public FlashTypeEnum FlashType
        {
            get => _flashTypeEnum;
            set => Set(ref _flashTypeEnum, value);
        }

        private string _searchText;

        public string SearchText
        {
            get => _searchText;
            set => Set(ref _searchText, value);
        }


        private object _allFontAttributes;

        public object AllFontAttributes
        {
            get => _allFontAttributes;
            set => Set(ref _allFontAttributes, value);
        }

        private object _trFontAttributes;

        public object TrFontAttributes
        {
            get => _trFontAttributes;
            set => Set(ref _trFontAttributes, value);
        }

        private object _slaFontAttributes;

        public object SlaFontAttributes
        {
            get => _slaFontAttributes;
            set => Set(ref _slaFontAttributes, value);
        }

        private int _allFontSize;

        public int AllFontSize
        {
            get => _allFontSize;
            set => Set(ref _allFontSize, value);
        }

        private int _trFontSize;

        public int TrFontSize
        {
            get => _trFontSize;
            set => Set(ref _trFontSize, value);
        }

        private int _slaFontSize;

        public int SlaFontSize
        {
            get => _slaFontSize;
            set => Set(ref _slaFontSize, value);
        }

        private ObservableCollection<FlashType> _flashTypes;

        public ObservableCollection<FlashType> FlashTypes
        {
            get => _flashTypes;
            set => Set(ref _flashTypes, value);
        }

        private ObservableCollection<FlashItem> _flashes;

        public ObservableCollection<FlashItem> Flashes
        {
            get => _flashes;
            set => Set(ref _flashes, value);
        }

        private FlashItem _selectedFlash;

        /// <summary>
        /// Setting a non-null flash opens its detail at once, before the change is raised; setting
        /// null only raises the change.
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

                OnPropertyChanged();
            }
        }


        #endregion

        private bool _allIsVisible;

        public bool AllIsVisible
        {
            get => _allIsVisible;
            set => Set(ref _allIsVisible, value);
        }

        private bool _trIsVisible;

        public bool TrIsVisible
        {
            get => _trIsVisible;
            set => Set(ref _trIsVisible, value);
        }

        private bool _slaIsVisible;

        public bool SlaIsVisible
        {
            get => _slaIsVisible;
            set => Set(ref _slaIsVisible, value);
        }

        private void SetPlannedEquipment(PlannedAssetFlashTabViewModel arg1, (FlashTypeEnum FlashTypeEnum, PlannedAsset PlannedAsset) arg2)
        {
            if (arg2.PlannedAsset == null)
            {
                return;
            }

            SelectedPlannedAsset = arg2.PlannedAsset;
            TitleName = SelectedPlannedAsset.Name;
            FlashType = arg2.FlashTypeEnum;
            EquipmentId = SelectedPlannedAsset.AssetId;

            // Flash types are fetched before any flash load because LoadData colours each flash
            // from FlashTypes; GetFlashTypes calls LoadData itself when it succeeds.
            GetFlashTypes();

            MessengerService.Unsubscribe<PlannedAssetFlashTabViewModel, (FlashTypeEnum FlashTypeEnum, PlannedAsset PlannedAsset)>(this, AppMessengers.SelectPlannedEquipment);
        }

        private void SelectPlannedPart(PlannedAssetPartListViewModel arg1, (FlashTypeEnum FlashTypeEnum, Part Part) arg2)
        {
            if (arg2.Part == null)
            {
                return;
            }

            // Keeping the part in SelectedPlannedPart makes OpenDetail prefer the part's planned
            // asset id and pass the part's own AssetId as the part id.
            SelectedPlannedPart = arg2.Part;
            TitleName = SelectedPlannedPart.Name;
            FlashType = arg2.FlashTypeEnum;
            EquipmentId = SelectedPlannedPart.RootAssetId; //Passo o rootAssetId = a hierarquia inteira do equipamento

            GetFlashTypes();

            MessengerService.Unsubscribe<PlannedAssetPartListViewModel, (FlashTypeEnum FlashTypeEnum, Part Part)>(this, AppMessengers.SelectPlannedPart);
        }

        /// <summary>
        /// Each tab handler resets all three tabs to normal weight, medium size and hidden, then
        /// bolds, enlarges and shows the chosen one. Clearing Flashes before LoadData lets the new
        /// filter's results fill an empty list, and if a load is still running, LoadData queues
        /// this one.
        /// </summary>
        private void TappedAll()
        {
            SetFontAttributes();
            SetFontSize();
            SetIsVisibleToFalse();
            AllFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.Bold);
            AllFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.ExtraLarge);
            AllIsVisible = true;
            FlashTypeIds = $"{(int) FlashTypeEnum.Tr},{(int) FlashTypeEnum.Sla}"; // All: the TR and SLA flashes a CL closes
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
            FlashTypeIds = $"{(int) FlashTypeEnum.Tr}";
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
            FlashTypeIds = $"{(int) FlashTypeEnum.Sla}";
            Page = 1;

            Flashes.Clear();

            LoadData();
        }

        /// <summary>
        /// Return all three tabs to the unselected state; the tab handlers and the constructor call
        /// these first and then highlight one tab.
        /// </summary>
        private void SetFontAttributes()
        {
            AllFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.None);
            TrFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.None);
            SlaFontAttributes = FormsHelper.GetFontAttributesEnum(FontAttributesEnum.None);
        }

        private void SetFontSize()
        {
            AllFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.Medium);
            TrFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.Medium);
            SlaFontSize = FormsHelper.GetFontSizeEnum(FontSizeEnum.Medium);
        }

        private void SetIsVisibleToFalse()
        {
            AllIsVisible = false;
            TrIsVisible = false;
            SlaIsVisible = false;
        }

        /// <summary>
        /// Being async void, the caller does not wait for it and its exceptions are handled here. A
        /// null list ends the method without loading flashes, so the list and the empty message
        /// stay unchanged.
        /// </summary>
        private async void GetFlashTypes()
        {
            try
            {
                List<FlashType> flashes;
                if (Resend.Current.HasInternetConnection())
                {
                    flashes = await FlashService.GetFlashTypes();
                }
                else
                {
                    // Offline, the local query runs on a pool thread so the UI thread is not
                    // blocked.
                    flashes = await Task.Run(() => FlashTypeSqlService.GetAllFlashType());
                }

                if (flashes == null)
                {
                    return;
                }

                FlashTypes = new ObservableCollection<FlashType>(flashes);
                LoadData();
            }
            catch (UnauthorizedAccessException)
            {
                // An UnauthorizedAccessException from either source sends the user to the login
                // page; any other error is only written to the console.
                NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// SearchText is read by LoadData for both sources, so only paging and the list are reset
        /// here and results start again from page 1.
        /// </summary>
        private void SearchFlash()
        {
            Page = 1;
            Flashes.Clear();
            LoadData();
        }

        /// <summary>
        /// LoadData is async void and returns at its first await, so the finally block clears
        /// IsRefreshing before the new results arrive; errors during the load are handled inside
        /// LoadData, not in this catch.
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
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        private void OnRemainingItemsThreshold()
        {
            // The page number is advanced before the threshold check, so the next load asks for
            // the page after the last one requested. Nothing advances while a load is running.
            if (LoadingFlashes)
            {
                return;
            }

            Page += 1;
            // A threshold below zero also stops here, e.g. 35 - 10 * 4 = -5 after a fourth page.
            // Page has still been advanced, and only a tab tap, search or refresh puts it back to
            // 1.
            if (RemainingItemsThreshold <= 0)
            {
                return;
            }

            LoadData();
        }

        private bool _reloadPending;

        private async void LoadData()
        {
            // A call that arrives while another load is still running is queued and runs when
            // that load ends; the running load's results are then dropped, since only a reset of
            // the list can arrive meanwhile. The flag is cleared in finally.
            if (LoadingFlashes)
            {
                _reloadPending = true;
                return;
            }

            try
            {
                LoadingFlashes = true;

                DtoPaginated<FlashItem> flashesDto;
                // Read once so the threshold calculation below knows which source answered.
                var online = Resend.Current.HasInternetConnection();
                if (online)
                {
                    // Online, one page of PageSize items is requested, filtered by project,
                    // equipment, type ids and search text.
                    flashesDto = await FlashService.GetByFlashTypesEquipmentIdProjectId(Settings.ProjectSelected, EquipmentId, FlashTypeIds, Page, PageSize, SearchText);
                }
                else
                {
                    // Offline, the whole filtered set comes back at once and is wrapped so the
                    // code below treats it as a page whose QuantityItem is its own count.
                    var flashes = await Task.Run(() => FlashItemSqlService.GetFlashItems(Settings.ProjectSelected, EquipmentId, FlashTypeIds, SearchText));
                    flashesDto = new DtoPaginated<FlashItem>() {Dtos = flashes, QuantityItem = flashes.Count};
                }

                // A null response or list adds nothing and leaves RemainingItemsThreshold as it
                // was; the finally block still runs.
                if (_reloadPending || flashesDto?.Dtos == null)
                {
                    return;
                }

                // This sets how many items remain beyond the pages already loaded. With
                // QuantityItem 35, PageSize 10 and Page 2 it is 35 - 20 = 15. When the total is 10
                // or fewer it becomes 0, and the scroll handler then stops asking for more pages.
                // Offline results arrive whole, so it is 0 then too.
                RemainingItemsThreshold = online && flashesDto.QuantityItem > PageSize ? flashesDto.QuantityItem - (PageSize * Page) : 0;

                foreach (var flash in flashesDto.Dtos)
                {
                    // Types are matched on FlashTypeId; a flash whose type is missing from
                    // FlashTypes, or any flash when FlashTypes is null, keeps the FlashTypeColor
                    // it arrived with.
                    var flashType = FlashTypes?.FirstOrDefault(ft => ft.FlashTypeId == flash.FlashType);
                    if (flashType != null)
                    {
                        flash.FlashTypeColor = flashType.Color;
                    }

                    Flashes.Add(flash);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Session errors lead to the login page; other errors are logged and the items
                // already in Flashes stay.
                NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                // LoadingFlashes is cleared before the queued call runs, otherwise that call would
                // find it set and only queue itself again. The empty message is computed here so
                // it is also updated after an error or an early return.
                LoadingFlashes = false;
                EmptyMessageIsVisible = Flashes.Any() == false;
                if (_reloadPending)
                {
                    _reloadPending = false;
                    LoadData();
                }
            }
        }

        /// <summary>
        /// Navigates first, then sends the selection as a tuple of flash, planned asset id, part id
        /// and FlashType. The planned asset id comes from the part when one was selected, else from
        /// the asset, and the part id is Guid.Empty when there is no part.
        /// </summary>
        private void OpenDetail(FlashItem selectedFlash)
        {
            if (selectedFlash == null)
            {
                return;
            }

            NavigationService.NavigateTo(AppPages.SendFcClFlashPage, false, true);

            var plannedAssingId = SelectedPlannedPart?.PlannedAssetId ?? SelectedPlannedAsset.PlannedAssetId;
            var partId = SelectedPlannedPart?.AssetId ?? Guid.Empty;
            MessengerService.Send(this, AppMessengers.SendSelectFlashItem, (selectedFlash, plannedAssingId, partId, FlashType));
        }
    }
}
