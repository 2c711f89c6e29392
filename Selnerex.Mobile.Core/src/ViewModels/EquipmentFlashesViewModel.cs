/*
 * Lists one equipment's flashes of the types a subclass names, in pages of 20 from the server and
 * filtered by search text, and downloads their consolidated report. Appearing resets paging and
 * the list for a newly set Equipment, and LoadData then adds the first page. After that, the
 * list's threshold command calls LoadNextPage, while search and pull-to-refresh call Reload. These
 * paths share _page, _total and the Loading flag, and Loading keeps them from running at once.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// The flashes of one equipment in the selected project, page by page and searchable, as the
    /// RER consolidated, SLA consolidated and tracking pages list them; a tapped flash opens its
    /// detail.
    /// </summary>
    public abstract class EquipmentFlashesViewModel : BaseViewModel
    {
        private const int PageSize = 20;
        /// <summary>
        /// The page number sent to the server starts at one.
        /// </summary>
        private int _page = 1;
        /// <summary>
        /// The item count the server reports for the whole query, not for one page.
        /// </summary>
        private int _total;
        private Equipment _equipment;
        private ObservableRangeCollection<FlashItem> _flashes;
        private FlashItem _selectedFlash;
        private string _searchText;
        private int _remainingItemsThreshold = -1;
        private bool _loading;
        private bool _isRefreshing;
        private bool _emptyMessageIsVisible;
        private bool _loadingDownload;
        private bool _buttonIsEnabled = true;

        public ICommand SearchTextCommand { get; set; }
        public ICommand RefreshCommand { get; set; }
        public ICommand RemainingItemsThresholdCommand { get; set; }
        public ICommand DownloadConsolidatedCommand { get; set; }

        protected EquipmentFlashesViewModel()
        {
            Flashes = new ObservableRangeCollection<FlashItem>();
            SearchTextCommand = new RelayCommand(async () => await Reload());
            // The refresh spinner stays on until the reload ends.
            RefreshCommand = new RelayCommand(async () =>
            {
                IsRefreshing = true;
                await Reload();
                IsRefreshing = false;
            });
            RemainingItemsThresholdCommand = new RelayCommand(async () => await LoadNextPage());
            DownloadConsolidatedCommand = new RelayCommand(DownloadConsolidated);
        }

        /// <summary>
        /// The flash type ids listed, comma separated.
        /// </summary>
        protected abstract string FlashTypeIds { get; }

        public Equipment Equipment
        {
            get => _equipment;
            set => Set(ref _equipment, value);
        }

        public ObservableRangeCollection<FlashItem> Flashes
        {
            get => _flashes;
            set => Set(ref _flashes, value);
        }

        public FlashItem SelectedFlash
        {
            get => _selectedFlash;
            // Any pick that is not null navigates to the detail page with that flash as the
            // parameter; setting null does nothing.
            set => Set(ref _selectedFlash, value, async () =>
            {
                if (value != null)
                {
                    await NavigationService.NavigateToWithParam(AppPages.TrackingPlanDetailPage, value);
                }
            });
        }

        public string SearchText
        {
            get => _searchText;
            set => Set(ref _searchText, value);
        }

        /// <summary>
        /// -1 once every flash is listed, so the list stops asking for more.
        /// </summary>
        public int RemainingItemsThreshold
        {
            get => _remainingItemsThreshold;
            set => Set(ref _remainingItemsThreshold, value);
        }

        public bool Loading
        {
            get => _loading;
            set => Set(ref _loading, value);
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

        public bool LoadingDownload
        {
            get => _loadingDownload;
            set => Set(ref _loadingDownload, value);
        }

        public bool ButtonIsEnabled
        {
            get => _buttonIsEnabled;
            set => Set(ref _buttonIsEnabled, value);
        }

        /// <summary>
        /// Starts over for the equipment just set: first page, no search, empty list.
        /// </summary>
        public void Appearing()
        {
            _page = 1;
            _total = 0;
            // Nothing is loaded here; LoadData must follow for the first page.
            SearchText = string.Empty;
            Flashes = new ObservableRangeCollection<FlashItem>();
            RemainingItemsThreshold = -1;
            EmptyMessageIsVisible = false;
        }

        /// <summary>
        /// Adds the current page of the equipment's flashes that match SearchText.
        /// </summary>
        public async Task LoadData()
        {
            try
            {
                // Only one load runs at a time, and none runs before an equipment is set.
                if (Loading || Equipment == null)
                {
                    return;
                }

                Loading = true;
                var response = await FlashService.GetByFlashTypesEquipmentIdProjectId(Settings.ProjectSelected,
                    Equipment.AssetId, FlashTypeIds, _page, PageSize, SearchText ?? string.Empty);
                // A missing answer adds nothing and leaves _total and the threshold as they were.
                if (response?.Dtos == null)
                {
                    return;
                }

                _total = response.QuantityItem;
                Flashes.AddRange(response.Dtos);
                // With 45 flashes in all, pages 1 and 2 leave 20 and then 40 listed, so the
                // threshold stays 1. Page 3 reaches 45 and sets it to -1.
                RemainingItemsThreshold = Flashes.Count < _total ? 1 : -1;
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                Loading = false;
                // The empty message shows whenever the list is empty after a load, whatever the
                // reason.
                EmptyMessageIsVisible = !Flashes.Any();
            }
        }

        protected async Task Reload()
        {
            // A reload asked for while loading is dropped. Reload keeps SearchText, which is how a
            // search is applied.
            if (Loading)
            {
                return;
            }

            _page = 1;
            Flashes = new ObservableRangeCollection<FlashItem>();
            await LoadData();
        }

        private async Task LoadNextPage()
        {
            // With 40 of 45 listed, the page goes to 3; once all are listed, nothing more is asked
            // for.
            if (Loading || Flashes.Count >= _total)
            {
                return;
            }

            _page++;
            await LoadData();
        }

        /// <summary>
        /// The consolidated report of these flashes as a PDF, saved and opened on the device.
        /// </summary>
        private async void DownloadConsolidated()
        {
            try
            {
                // While a download runs the button stays disabled, so a second tap is ignored.
                if (Equipment == null || !ButtonIsEnabled)
                {
                    return;
                }

                ButtonIsEnabled = false;
                LoadingDownload = true;
                // Uses the same project and flash types as the list, for the whole equipment
                // rather than the search results.
                var report = await FlashService.GetFlashConsolidateReport(Settings.ProjectSelected, FlashTypeIds, Equipment.AssetId);
                if (report == null)
                {
                    return;
                }

                // Named after the equipment tag and today's local date as yyyy_MM_dd.
                var fileName = $"Consolidated_{Equipment.Tag}_{DateTime.Now:yyyy_MM_dd}.pdf";
                // The report comes as base64 and is saved as raw bytes, then opened by its name.
                await FileHelper.SaveLocally(fileName, Convert.FromBase64String(report.Report));
                FileHelper.OpenFile(fileName);
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                // Reset on every exit, including a null report, so the button works again.
                LoadingDownload = false;
                ButtonIsEnabled = true;
            }
        }
    }
}
