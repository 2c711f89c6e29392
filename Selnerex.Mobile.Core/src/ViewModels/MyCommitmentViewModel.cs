/*
 * Lists the signed-in user's commitments for the project picked in Settings. LoadData fetches them
 * from the server and replaces the whole list, and the search and refresh commands both go through
 * it. The constructor starts a first load. Choosing an item hands it to OpenDetail, which opens
 * the detail page and then sends the commitment to it.
 */
using System;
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
    /// The signed-in user's commitments in the selected project, searched on the server; a tapped
    /// one opens its detail, where a note is added. The page names the list PlannedAssetList.
    /// </summary>
    public class MyCommitmentViewModel : BaseViewModel
    {
        private ObservableRangeCollection<CommitmentModel> _plannedAssetList;
        private CommitmentModel _selectedPlannedAsset;
        private string _searchText;
        private bool _isRefreshing;
        private bool _loading;

        public ICommand SearchCommitmentCommand { get; set; }
        public ICommand CommitmentsRefreshCommand { get; set; }

        public MyCommitmentViewModel()
        {
            PlannedAssetList = new ObservableRangeCollection<CommitmentModel>();
            SearchCommitmentCommand = new RelayCommand(async () => await LoadData());
            // Refresh wraps the same load with IsRefreshing, so the pull indicator shows while it
            // runs.
            CommitmentsRefreshCommand = new RelayCommand(async () =>
            {
                IsRefreshing = true;
                await LoadData();
                IsRefreshing = false;
            });
            // Starts the first load on a pool thread without waiting for it, so the constructor
            // returns at once.
            _ = Task.Run(LoadData);
        }

        public ObservableRangeCollection<CommitmentModel> PlannedAssetList
        {
            get => _plannedAssetList;
            set => Set(ref _plannedAssetList, value);
        }

        public CommitmentModel SelectedPlannedAsset
        {
            get => _selectedPlannedAsset;
            // Set is given OpenDetail for the new value as its action, so choosing an item is what
            // opens its detail.
            set => Set(ref _selectedPlannedAsset, value, async () => await OpenDetail(value));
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

        public bool Loading
        {
            get => _loading;
            set => Set(ref _loading, value);
        }

        public async Task LoadData()
        {
            try
            {
                // Without a selected project, a toast is shown and nothing is fetched.
                if (Settings.ProjectSelected == Guid.Empty)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SelectAProject"));
                    return;
                }

                // A load already running makes this call return at once.
                if (Loading)
                {
                    return;
                }

                Loading = true;
                // A null search text is sent as an empty string.
                var result = await MeetingsService.MyCommitments(Settings.Version, Settings.ProjectSelected, 1, 999999999, SearchText ?? string.Empty);
                // A null result or null Dtos keeps the list shown before, and the finally block
                // still clears Loading.
                if (result?.Dtos == null)
                {
                    return;
                }

                // A new collection replaces the old one rather than items being added to it.
                PlannedAssetList = new ObservableRangeCollection<CommitmentModel>(result.Dtos);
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
            }
        }

        /// <summary>
        /// The detail page makes its own view model, which takes the commitment from the
        /// "SendingCommitmentAtDetail" message sent once the page is on screen.
        /// </summary>
        private async Task OpenDetail(CommitmentModel commitment)
        {
            try
            {
                // A cleared selection arrives here as null and opens nothing.
                if (commitment == null)
                {
                    return;
                }

                await NavigationService.NavigateTo(AppPages.MyCommitmentDetailPage);
                MessengerService.Send(commitment, "SendingCommitmentAtDetail");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
