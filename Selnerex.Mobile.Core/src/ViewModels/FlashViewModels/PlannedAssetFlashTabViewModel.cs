/*
 * Holds the state and commands for a tab that lists planned assets of the selected project, with a
 * second list of favorite assets, so the user can choose an asset and open the matching flash
 * page. The flash type comes either once through the messenger or from SetFlashDataType, and both
 * then start LoadData and LoadDataFavorite. LoadData pages through the service when online and
 * reads the local database when offline, while LoadDataFavorite always asks the service for the
 * favorites flag. Taps go through OpenDetail and NavigateToFlashSelected, which pick a page by
 * flash type and permission and then send the asset and flash type to it. The favorite commands
 * call the favorites service and then update both shown lists by AssetId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels.FlashViewModels
{
    public class PlannedAssetFlashTabViewModel : BaseViewModel
    {
        private string _flashName;
        private FlashTypeEnum _flashTypeEnum;
        /// <summary>
        /// 1-based page numbers passed to the service, one for each list; search, refresh and a
        /// flash type change set them back to 1.
        /// </summary>
        private int _page = 1;
        private int _pageFavorite = 1;
        private string _searchPlannedEquipment;
        private string _searchPlannedEquipmentFavorite;
        private bool _loadingPlannedEquipments;
        private bool _isRefreshing;
        private bool _isRefreshingFavorite;
        private bool _loadingPlannedEquipmentsFavorite;
        /// <summary>
        /// Both shown collections are created in the constructor, so handlers can call Add, Clear
        /// and Remove on them before any load has run.
        /// </summary>
        private ObservableCollection<PlannedAsset> _plannedEquipmentsToShow;
        private ObservableCollection<PlannedAsset> _plannedEquipmentsFavoriteToShow;
        private PlannedAsset _selectedPlannedEquipment;
        private PlannedAsset _selectedPlannedEquipmentFavorite;
        private bool _emptyMessageIsVisible;
        private bool _emptyMessageFavoriteIsVisible;

        public PlannedAssetFlashTabViewModel()
        {
            PlannedEquipmentsToShow = new ObservableCollection<PlannedAsset>();
            SearchPlannedEquipmentCommand = new RelayCommand(OnSearchPlannedEquipment);
            PlannedEquipmentsRefreshCommand = new RelayCommand(OnPlannedEquipmentsRefresh);
            OneTapCommand = new RelayCommand<PlannedAsset>(OneTap);
            TwoTapCommand = new RelayCommand<PlannedAsset>(TwoTap);
            
            PlannedEquipmentsFavoriteToShow = new ObservableCollection<PlannedAsset>();
            SearchPlannedEquipmentFavoriteCommand = new RelayCommand(OnSearchPlannedEquipmentFavorite);
            PlannedEquipmentsFavoriteRefreshCommand = new RelayCommand(OnPlannedEquipmentsFavoriteRefresh);
            RemainingItemsThresholdCommand = new RelayCommand(OnRemainingItemsThreshold);
            RemainingItemsThresholdFavoriteCommand = new RelayCommand(OnRemainingItemsThresholdFavorite);
            FavoriteCommand = new RelayCommand<PlannedAsset>(MarkUnMarkFavorite);
            UnMarkFavoriteCommand = new RelayCommand<PlannedAsset>(UnMarkFavorite);
            // The handler unsubscribes itself, so only the first "SelectedFlashType" message
            // reaches this instance; later changes go through SetFlashDataType.
            MessengerService.Subscribe<FlashTypeViewModel, FlashTypeEnum>(this, "SelectedFlashType", SetFlashType);
        }

        /// <summary>
        /// Stores the received flash type and sets FlashName to the upper-cased enum member name,
        /// for example Rer gives "RER". A value outside the listed members keeps the previous
        /// FlashName.
        /// </summary>
        private void SetFlashType(FlashTypeViewModel arg1, FlashTypeEnum arg2)
        {
            FlashType = arg2;
            if (arg2 == FlashTypeEnum.Rer)
            {
                FlashName = FlashTypeEnum.Rer.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Sla)
            {
                FlashName = FlashTypeEnum.Sla.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Pre)
            {
                FlashName = FlashTypeEnum.Pre.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Fre)
            {
                FlashName = FlashTypeEnum.Fre.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Tr)
            {
                FlashName = FlashTypeEnum.Tr.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Fc)
            {
                FlashName = FlashTypeEnum.Fc.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Gi)
            {
                FlashName = FlashTypeEnum.Gi.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Cl)
            {
                FlashName = FlashTypeEnum.Cl.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.RerA)
            {
                FlashName = FlashTypeEnum.RerA.ToString().ToUpper();
            }

            // Both loads start without being awaited, and Task.WhenAny only wraps them. Each load
            // catches its own exceptions, so no failure escapes from these tasks.
            MessengerService.Unsubscribe<FlashTypeViewModel, FlashTypeEnum>(this, "SelectedFlashType");
            Task.WhenAny(LoadData(), LoadDataFavorite());
        }
        
        /// <summary>
        /// Same mapping as SetFlashType, for callers that change the type directly. It resets Page
        /// but leaves PageFavorite as it is.
        /// </summary>
        public async Task SetFlashDataType(FlashTypeEnum arg2)
        {
            FlashType = arg2;
            if (arg2 == FlashTypeEnum.Rer)
            {
                FlashName = FlashTypeEnum.Rer.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Sla)
            {
                FlashName = FlashTypeEnum.Sla.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Pre)
            {
                FlashName = FlashTypeEnum.Pre.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Fre)
            {
                FlashName = FlashTypeEnum.Fre.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Tr)
            {
                FlashName = FlashTypeEnum.Tr.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Fc)
            {
                FlashName = FlashTypeEnum.Fc.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Gi)
            {
                FlashName = FlashTypeEnum.Gi.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.Cl)
            {
                FlashName = FlashTypeEnum.Cl.ToString().ToUpper();
            }
            else if (arg2 == FlashTypeEnum.RerA)
            {
                FlashName = FlashTypeEnum.RerA.ToString().ToUpper();
            }

            Page = 1;
            // Task.WhenAny completes as soon as the first of the two loads finishes, so the caller
            // may resume while the other load is still running.
            await Task.WhenAny(LoadData(), LoadDataFavorite());
        }

        public int Page
        {
            get => _page;
            set => Set(ref _page, value);
        }
        public int PageFavorite
        {
            get => _pageFavorite;
            set => Set(ref _pageFavorite, value);
        }
        public string FlashName
        {
            get => _flashName;
            set => Set(ref _flashName, value);
        }
        public FlashTypeEnum FlashType
        {
            get => _flashTypeEnum;
            set => Set(ref _flashTypeEnum, value);
        }
        public string SearchPlannedEquipment
        {
            get => _searchPlannedEquipment;
            set => Set(ref _searchPlannedEquipment, value);
        }
        public string SearchPlannedEquipmentFavorite
        {
            get => _searchPlannedEquipmentFavorite;
            set => Set(ref _searchPlannedEquipmentFavorite, value);
        }
        public bool LoadingPlannedEquipments
        {
            get => _loadingPlannedEquipments;
            set => Set(ref _loadingPlannedEquipments, value);
        }
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(ref _isRefreshing, value);
        }
        public bool IsRefreshingFavorite
        {
            get => _isRefreshingFavorite;
            set => Set(ref _isRefreshingFavorite, value);
        }
        public bool LoadingPlannedEquipmentsFavorite
        {
            get => _loadingPlannedEquipmentsFavorite;
            set => Set(ref _loadingPlannedEquipmentsFavorite, value);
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
        
        /// <summary>
        /// The empty message for favorites is recomputed on every assignment. The value must not be
        /// null, because Any() is called on it.
        /// </summary>
        public ObservableCollection<PlannedAsset> PlannedEquipmentsFavoriteToShow
        {
            get => _plannedEquipmentsFavoriteToShow;
            set
            {
                _plannedEquipmentsFavoriteToShow = value;
                EmptyMessageFavoriteIsVisible = !_plannedEquipmentsFavoriteToShow.Any();
                OnPropertyChanged(nameof( PlannedEquipmentsFavoriteToShow));
            }
        }

        public PlannedAsset SelectedPlannedEquipment
        {
            get => _selectedPlannedEquipment;
            set
            {
                _selectedPlannedEquipment = value;
                OnPropertyChanged(nameof(SelectedPlannedEquipment));
            }
        } 
        
        /// <summary>
        /// Both selected-item setters raise a change unconditionally, even when the same asset is
        /// assigned again.
        /// </summary>
        public PlannedAsset SelectedPlannedEquipmentFavorite
        {
            get => _selectedPlannedEquipmentFavorite;
            set
            {
                _selectedPlannedEquipmentFavorite = value;
                OnPropertyChanged(nameof(SelectedPlannedEquipmentFavorite));
            }
        }
        public bool EmptyMessageIsVisible
        {
            get => _emptyMessageIsVisible;
            set => Set(ref _emptyMessageIsVisible, value);
        }
        
        public bool EmptyMessageFavoriteIsVisible
        {
            get => _emptyMessageFavoriteIsVisible;
            set => Set(ref _emptyMessageFavoriteIsVisible, value);
        }

        public ICommand SearchPlannedEquipmentCommand { get; set; }
        public ICommand PlannedEquipmentsRefreshCommand { get; set; }
        public ICommand RemainingItemsThresholdCommand { get; set; }
        public ICommand RemainingItemsThresholdFavoriteCommand { get; set; }
        public ICommand SearchPlannedEquipmentFavoriteCommand { get; set; }
        public ICommand PlannedEquipmentsFavoriteRefreshCommand { get; set; }
        public ICommand OneTapCommand { get; set; }
        public ICommand TwoTapCommand { get; set; }
        public ICommand FavoriteCommand { get; set; }
        public ICommand UnMarkFavoriteCommand { get; set; }
        /// <summary>
        /// Holds how many items are left beyond the pages already loaded; a value of zero or less
        /// means there is nothing more to fetch.
        /// </summary>
        public long RemainingItemsThreshold { get; set; }
        public long RemainingItemsThresholdFavorite { get; set; }
        
        /// <summary>
        /// Page size for both lists, used both in the service request and in the remaining-items
        /// arithmetic.
        /// </summary>
        public int _pageSize = 50;
        /// <summary>
        /// Runs when the search text is submitted. Empty text reloads page 1 from the source.
        /// Otherwise it first filters the items already shown by Name or Tag, and only when nothing
        /// matches does it fall back to a reload from page 1 with the search text.
        /// </summary>
        private async void OnSearchPlannedEquipment()
        {
            try
            {
                if (string.IsNullOrEmpty(SearchPlannedEquipment))
                {
                    Page = 1;
                    await LoadData();
                    return;
                }
                
                // Name and Tag are lower-cased before the Contains check, and the search text is
                // used as entered. Items with both fields null never match.
                List<PlannedAsset> tempList = PlannedEquipmentsToShow.Where(p => (p.Name != null && p.Name.ToLower().Contains(SearchPlannedEquipment)) || (p.Tag != null && p.Tag.ToLower().Contains(SearchPlannedEquipment))).ToList();

                if (tempList != null && tempList.Any())
                {
                    PlannedEquipmentsToShow = new ObservableCollection<PlannedAsset>(tempList);
                    IsRefreshing = false;
                    // For example, 12 matches on page 1 give 12 - 50 = -38, so the threshold
                    // command will not load another page for this filtered list.
                    RemainingItemsThreshold = tempList.Count - (_pageSize * Page);
                    
                    return;
                }
                
                Page = 1;
                await LoadData();
                
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        
        /// <summary>
        /// Always clears the favorites and reloads them from page 1 with the favorites search text;
        /// unlike the main search it does no local filtering first.
        /// </summary>
        private async void OnSearchPlannedEquipmentFavorite()
        {
            try
            {
                PageFavorite = 1;
                PlannedEquipmentsFavoriteToShow.Clear();
                await LoadDataFavorite();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Puts the list back on page 1 and reloads it. Because Page is 1, LoadData replaces the
        /// collection instead of appending to it.
        /// </summary>
        private async void OnPlannedEquipmentsRefresh()
        {
            try
            {
                IsRefreshing = true;
                Page = 1;
                
                IsRefreshing = false;
                await LoadData();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Clears the favorites right away so the old list disappears before the reload from page 1
        /// arrives.
        /// </summary>
        private async void OnPlannedEquipmentsFavoriteRefresh()
        {
            try
            {
                IsRefreshingFavorite = true;
                PageFavorite = 1;
                PlannedEquipmentsFavoriteToShow.Clear();

                IsRefreshingFavorite = false;
                
                await LoadDataFavorite();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Page is incremented only when more items remain, so it stops at the last page.
        /// It is reset to 1 by search, refresh or a change of flash type.
        /// </summary>
        private async void OnRemainingItemsThreshold()
        {
            if (RemainingItemsThreshold <= 0)
                return;
            
            Page++;
            await LoadData();
        }

        /// <summary>
        /// PageFavorite is increased before the remaining count is checked, and LoadDataFavorite
        /// replaces the favorites with the requested page rather than appending it.
        /// </summary>
        private async void OnRemainingItemsThresholdFavorite()
        {
            PageFavorite++;
            
            if (RemainingItemsThresholdFavorite <= 0)
                return;
            
            await LoadDataFavorite();
        }

        /// <summary>
        /// Loads one page of planned assets into the main list. The loading flag makes a call
        /// return at once while another load is in progress, so overlapping scroll and search
        /// events do not issue duplicate requests.
        /// </summary>
        private async Task LoadData()
        {
            try
            {
                if (LoadingPlannedEquipments)
                    return;
                
                LoadingPlannedEquipments = true;

                DtoPaginated<PlannedAsset> plannedEquipmentsPaginated;
                // Decides before the request whether the result replaces the list (page 1) or
                // extends it (later pages).
                var replaceList = Page == 1;

                if (Resend.Current.HasInternetConnection())
                {
                    plannedEquipmentsPaginated =
                        await PlannedAssetService.GetPlannedAssetByProjectId(Settings.ProjectSelected, Page, _pageSize, SearchPlannedEquipment, false);
                }
                else
                {
                    // The offline path ignores Page and returns the whole stored list, filtered by
                    // the search text, so the result always replaces the collection.
                    replaceList = true;
                    var plannedEquipments = await PlannedAssetSqlService.SelectAllPlannedAssetsFromDb(Settings.ProjectSelected,
                        SearchPlannedEquipment);

                    // Attaches the locally stored parts to each planned asset, so HasPart can
                    // steer OpenDetail offline as well.
                    var plannedEquipmentsWithParts = await PartSqlService.GetPlannedAssetWithPart(plannedEquipments.ToList());

                    plannedEquipmentsPaginated = new DtoPaginated<PlannedAsset>
                    {
                        Dtos = plannedEquipmentsWithParts,
                        QuantityItem = plannedEquipmentsWithParts.Count
                    };
                }
                
                // The flag is cleared before the result is applied, so the early return below
                // cannot leave it stuck at true.
                LoadingPlannedEquipments = false;
               
                if (plannedEquipmentsPaginated?.Dtos == null)
                    return;
                
                // For example, with 120 items in total the remaining count is 70 after page 1, 20
                // after page 2 and -30 after page 3, where loading stops. A total of 50 or less
                // always gives 0.
                RemainingItemsThreshold = plannedEquipmentsPaginated.QuantityItem > _pageSize
                    ? plannedEquipmentsPaginated.QuantityItem - (_pageSize * Page)
                    : 0;

                // The first page (or the full offline block) replaces the collection; later pages
                // are appended to it.
                if (replaceList)
                    PlannedEquipmentsToShow = new ObservableRangeCollection<PlannedAsset>(plannedEquipmentsPaginated.Dtos);
                else
                    foreach (var plannedEquipment in plannedEquipmentsPaginated.Dtos)
                        PlannedEquipmentsToShow.Add(plannedEquipment);
            }
            catch (UnauthorizedAccessException)
            {
                // Each catch also clears the flag, because an exception skips the reset above and
                // would otherwise block every later load. An authorization failure sends the user
                // to the login page.
                LoadingPlannedEquipments = false;
                NavigationService.GoToLoginPage();
            }
            catch (Exception)
            {
                LoadingPlannedEquipments = false;
            }
        }
        
        /// <summary>
        /// Asks the service for the favorites of the selected project, with the favorites flag set
        /// to true, and replaces the whole favorites list with the returned page. It has no offline
        /// branch and no guard against overlapping calls.
        /// </summary>
        private async Task LoadDataFavorite()
        {
            try
            {
                LoadingPlannedEquipmentsFavorite = true;

                var plannedEquipmentsFavoritePaginated =
                    await PlannedAssetService.GetPlannedAssetByProjectId(Settings.ProjectSelected, PageFavorite,
                        _pageSize, SearchPlannedEquipmentFavorite, true);
                if (plannedEquipmentsFavoritePaginated?.Dtos == null)
                    return;
                
                // Same arithmetic as the main list, with PageFavorite: 70 favorites on page 1
                // leave 20, and on page 2 they leave -30.
                RemainingItemsThresholdFavorite = plannedEquipmentsFavoritePaginated.QuantityItem > _pageSize 
                    ? plannedEquipmentsFavoritePaginated.QuantityItem - (_pageSize * PageFavorite)
                    : 0;
                
                PlannedEquipmentsFavoriteToShow = new ObservableCollection<PlannedAsset>(plannedEquipmentsFavoritePaginated.Dtos);
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception)
            {
                /* ignore */
            }
            finally
            {
                // Runs on every exit, including the early return on a null result and each
                // exception path, so the favorites loading indicator is always turned off.
                LoadingPlannedEquipmentsFavorite = false;
            }
        }
        
        /// <summary>
        /// A single tap opens the part list when the asset has parts, and the flash page otherwise.
        /// </summary>
        private void OneTap(PlannedAsset selected)
        {
            if (selected == null)
            {
                return;
            }

            OpenDetail(selected);
        }

        /// <summary>
        /// A double tap goes straight to the flash page, skipping the part list. For RER it only
        /// shows a toast, because that flash is sent for a part and not for a whole asset.
        /// </summary>
        private void TwoTap(PlannedAsset selected)
        {
            if (selected == null)
            {
                return;
            }

            if (FlashType == FlashTypeEnum.Rer)
            {
                Toast.ShowToast(ResourceContainerService.GetString("SelectPartToSendRER"));
                return;
            }

            NavigateToFlashSelected(selected);
        }
        
        
        /// <summary>
        /// The part list page is opened first, and then the flash type and asset are sent to it as
        /// a tuple under "OpenPlannedEquipmentFromTab".
        /// </summary>
        private void OpenDetail(PlannedAsset selected)
        {
            if (selected == null)
            {
                return;
            }

            if (!selected.HasPart)
            {
                NavigateToFlashSelected(selected);
                return;
            }

            NavigationService.NavigateTo(AppPages.PlannedAssetPartListPage, false, true);
            MessengerService.Send(this, "OpenPlannedEquipmentFromTab", (FlashType, selected));
        }

        /// <summary>
        /// Chooses the target page from the flash type and the matching permission in Settings. GI,
        /// PRE, FRE, SLA and TR share the simple flash page, while FC, CL and RERA each have their
        /// own page.
        /// </summary>
        private void NavigateToFlashSelected(PlannedAsset selected)
        {
            if (FlashType == FlashTypeEnum.Gi && Settings.CanSendGI)
            {
                NavigationService.NavigateTo(AppPages.SendSimpleFlashPage, false, true);
            }
            else if (FlashType == FlashTypeEnum.Pre && Settings.CanSendPRE)
            {
                NavigationService.NavigateTo(AppPages.SendSimpleFlashPage, false, true);
            }
            else if (FlashType == FlashTypeEnum.Fre && Settings.CanSendFRE)
            {
                NavigationService.NavigateTo(AppPages.SendSimpleFlashPage, false, true);
            }
            else if (FlashType == FlashTypeEnum.Sla && Settings.CanSendSLA)
            {
                NavigationService.NavigateTo(AppPages.SendSimpleFlashPage, false, true);
            }
            else if (FlashType == FlashTypeEnum.Tr && Settings.CanSendTR)
            {
                NavigationService.NavigateTo(AppPages.SendSimpleFlashPage, false, true);
            }
            else if (FlashType == FlashTypeEnum.Rer && Settings.CanSendRER)
            {
                // RER with permission shows a toast and navigates nowhere, but it does not return,
                // so the "SelectPlannedEquipment" message below is still sent.
                Toast.ShowToast(ResourceContainerService.GetString("SelectPartToSendRER"));
            }
            else if (FlashType == FlashTypeEnum.Fc && Settings.CanSendFC)
            {
                NavigationService.NavigateTo(AppPages.FcFlashPage, false, true);
            }
            else if (FlashType == FlashTypeEnum.Cl && Settings.CanSendCLO)
            {
                NavigationService.NavigateTo(AppPages.ClFlashPage, false, true);
            }
            else if (FlashType == FlashTypeEnum.RerA && Settings.CanSendRERA)
            {
                NavigationService.NavigateTo(AppPages.RerAFlashPage, false, true);
            }
            else
            {
                // A missing permission, or a type with no branch, shows a toast and returns before
                // the message is sent.
                Toast.ShowToast(ResourceContainerService.GetString("NotHavePermission_ContactSuperior"));
                return;
            }
            
            // The flash type and asset travel as a tuple to whichever page was opened above.
            MessengerService.Send(this, "SelectPlannedEquipment", (FlashType, selected));
        }

        /// <summary>
        /// Adds the asset to favorites or removes it, depending on its current FavoritesAsset flag.
        /// Nothing in the lists changes when the service call returns no result.
        /// </summary>
        private async void MarkUnMarkFavorite(PlannedAsset plannedAsset)
        {
            try
            {
                if (plannedAsset == null)
                    return;

                if (!plannedAsset.FavoritesAsset)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("AddingToYourFavorites"));
                    var newFavoriteAsset = new FavoriteAsset
                    {
                        AssetId = plannedAsset.AssetId,
                        ProjectId = Settings.ProjectSelected
                    };
                    
                    var response = await FavoriteAssetService.MarkFavoriteAssets(newFavoriteAsset);
                    
                    if (response is null)
                        return;
                    
                    // The id returned by the service is kept on the asset, because the delete call
                    // later needs it.
                    plannedAsset.FavoritesAssetId = response.FavoriteAssetId;
                    
                    // The favorites list is matched by AssetId, so an asset already shown there
                    // from an earlier load is not added twice.
                    if (FavotiteAlreadyExist(plannedAsset))
                        return;
                    
                    PlannedEquipmentsFavoriteToShow.Add(plannedAsset);
                    
                    // Adding to the collection does not run the property setter, so the empty
                    // message and the property change are raised here by hand.
                    EmptyMessageFavoriteIsVisible = !PlannedEquipmentsFavoriteToShow.Any();
                    
                    OnPropertyChanged(nameof(PlannedEquipmentsFavoriteToShow));
                }
                else
                {
                    if (plannedAsset?.FavoritesAssetId == null)
                        return;
                    
                    Toast.ShowToast(ResourceContainerService.GetString("RemovingFromYourFavorites"));
                    var favoriteAsset = new FavoriteAsset
                    {
                        AssetId = plannedAsset.AssetId,
                        ProjectId = Settings.ProjectSelected,
                        FavoriteAssetId = plannedAsset.FavoritesAssetId.Value
                    };

                    var response = await FavoriteAssetService.DeleteFavoriteAsset(favoriteAsset.FavoriteAssetId);

                    if (!response)
                        return;
                    
                    plannedAsset.FavoritesAssetId = null;
                    // The entry is looked up by AssetId, because the favorites list may hold a
                    // different instance of the same asset, loaded separately.
                    var favoriteToDelete = PlannedEquipmentsFavoriteToShow.FirstOrDefault(pa => pa.AssetId == plannedAsset.AssetId);
                    
                    if(favoriteToDelete != null)
                        PlannedEquipmentsFavoriteToShow.Remove(favoriteToDelete);

                    // Clears the id on the matching item in the main list as well, so that it also
                    // shows the asset as no longer a favorite.
                    var findAsset = PlannedEquipmentsToShow.FirstOrDefault(pa => pa.AssetId == plannedAsset.AssetId);
                    
                    if (findAsset != null)
                        findAsset.FavoritesAssetId = null;
                }
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// True when the favorites list already holds an item with the same AssetId.
        /// </summary>
        private bool FavotiteAlreadyExist(PlannedAsset plannedAsset)
        {
            return PlannedEquipmentsFavoriteToShow.FirstOrDefault(pfa => pfa.AssetId == plannedAsset.AssetId) != null;
        }

       /// <summary>
       /// A remove-only form of the toggle, used from the favorites list. It does nothing unless
       /// the asset has both a stored favorite id and the FavoritesAsset flag set.
       /// </summary>
       private async void UnMarkFavorite(PlannedAsset plannedAsset)
        {
            try
            {
                if (plannedAsset?.FavoritesAssetId == null)
                    return;
                
                if (plannedAsset.FavoritesAsset)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("RemovingFromYourFavorites"));
                    
                    var response = await FavoriteAssetService.DeleteFavoriteAsset(plannedAsset.FavoritesAssetId.Value);
                    
                    if (!response)
                        return;
                    
                    plannedAsset.FavoritesAssetId = null;
                    // As in the toggle, both lists are updated by AssetId after a successful
                    // delete, so the favorites tab and the main tab stay in step.
                    var favoriteToDelete = PlannedEquipmentsFavoriteToShow.FirstOrDefault(pfa => pfa.AssetId == plannedAsset.AssetId);
                    
                    if(favoriteToDelete != null)
                        PlannedEquipmentsFavoriteToShow.Remove(favoriteToDelete);

                    var findAsset = PlannedEquipmentsToShow.FirstOrDefault(pa => pa.AssetId == plannedAsset.AssetId);
                    
                    if (findAsset != null)
                        findAsset.FavoritesAssetId = null;
                }
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
