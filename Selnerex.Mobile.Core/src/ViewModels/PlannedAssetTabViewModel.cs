/*
 * Backs a tab with two activity lists for the selected project: all planned activities and the
 * user's favourites. Each list has a master collection that searches filter from and a displayed
 * collection whose setter recomputes that list's visibility flag. Loads fill both collections from
 * the activity service, and when there is no connection the main list comes from local SQL storage
 * instead. Reload messages and ProjectChanged start both loads side by side without awaiting them.
 * Marking or unmarking a favourite calls the planned-asset service first and edits the collections
 * only after it succeeds, keeping FavoriteId in step across the lists.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Selnerex.Mobile.Core.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class PlannedAssetTabViewModel : BaseViewModel
    {
        /// <summary>
        /// Raw result of the last successful main load; only LoadData writes it.
        /// </summary>
        private List<Activity> _activities;
        /// <summary>
        /// Entries of the last favourites fetch whose FavoriteId has a value.
        /// </summary>
        private List<Activity> _activitiesFavorite;
        private Activity _selectedActivity;
        private Activity _selectedFavoriteActivity;
        private bool _isRefreshing, _isRefreshingFavorite;
        /// <summary>
        /// Displayed lists; assigning through their properties recomputes PlannedAssetsIsVisible or
        /// PlannedFavoriteAssetsIsVisible.
        /// </summary>
        private ObservableCollection<Activity> _activitiesToShow, _activitiesFavoriteToShow;
        private bool _loadingActivities, _loadingFavoriteActivities, _emptyMessageIsVisible, _emptyMessageFavoriteIsVisible, _plannedAssetsIsVisible, _plannedFavoriteAssetsIsVisible;
        private bool _loadingUnMarkFavorite, _loadingMarkFavorite;
        private string _searchActivity, _searchFavoriteActivity;
        public PlannedAssetTabViewModel()
        {
            OpenDetailCommand = new RelayCommand<Activity>(async a => await OpenDetail(a));
            SearchActivityCommand = new RelayCommand(OnSearchActivity);
            SearchFavoriteActivityCommand = new RelayCommand(OnSearchFavoriteActivity);
            ActivitiesRefreshCommand = new RelayCommand(OnActivitiesRefresh);
            PlannedFavoriteAssetsRefreshCommand = new RelayCommand(OnPlannedFavoriteAssetsRefresh);
            // FavoriteCommand toggles in either direction, while UnMarkFavoriteCommand only
            // removes and ignores an activity that is not a favourite.
            FavoriteCommand = new RelayCommand<Activity>(async (arg) => await MarkUnMarkFavorite(arg));
            UnMarkFavoriteCommand = new RelayCommand<Activity>(UnMarkFavorite);
            LoadDataCommand = new RelayCommand(async () => await LoadData());

            // Every collection starts empty rather than null, because the ToShow setters call
            // Any() on the assigned value and the searches enumerate the master lists.
            Activities = new ObservableCollection<Activity>();
            ActivitiesToShow = new ObservableCollection<Activity>();
            ActivitiesFavorite = new ObservableCollection<Activity>();
            ActivitiesFavoriteToShow = new ObservableCollection<Activity>();

            // Both subscriptions use the same message name; the payload type decides which handler
            // runs, and both end in LoadInfo.
            MessengerService.Subscribe<NotifyViewModel, Activity>(this, "ReloadActivitiesInTab", ReloadActivitiesInTab);
            MessengerService.Subscribe<string>(this, "ReloadActivitiesInTab", (s) => ReloadActivities());

            // No empty message is shown until a load has finished and set these flags.
            EmptyMessageIsVisible = false;
            EmptyMessageFavoriteIsVisible = false;


        }

        public void ProjectChanged()
        {
            // Both loads start at once; the WhenAny task is discarded, so this returns
            // immediately, and each load catches its own exceptions.
            Task.WhenAny(LoadData(), LoadFavoriteData());
        }
        private async void OnActivitiesRefresh()
        {
            SearchActivity = string.Empty;
            // The refresh indicator is raised and dropped before the load starts; progress during
            // the load is shown by LoadingActivities.
            IsRefreshing = true;
            // Clear works in place and bypasses the ActivitiesToShow setter, so
            // PlannedAssetsIsVisible keeps its old value until LoadData assigns new collections.
            ActivitiesToShow.Clear();
            IsRefreshing = false;
            await LoadData();
        }
        private async void OnPlannedFavoriteAssetsRefresh()
        {
            SearchFavoriteActivity = string.Empty;
            IsRefreshingFavorite = true;
            ActivitiesFavoriteToShow.Clear();
            IsRefreshingFavorite = false;
            await LoadFavoriteData();
        }
        private void OnSearchActivity()
        {
            try
            {
                // An empty query restores the whole master list, sorted by Order.
                if (string.IsNullOrEmpty(SearchActivity))
                {
                    ActivitiesToShow = new ObservableCollection<Activity>(Activities.OrderBy(p => p.Order));
                    return;
                }
                // Matching is case-insensitive through ToUpper on both sides and hits Name or Tag:
                // the query "pump" matches a Name of "Water Pump", because "WATER PUMP" contains
                // "PUMP".
                var resultTemp = Activities.Where(a => (!string.IsNullOrEmpty(a.Name) && a.Name.ToUpper().Contains(SearchActivity.ToUpper())) || (!string.IsNullOrEmpty(a.Tag) && a.Tag.ToUpper().Contains(SearchActivity.ToUpper())));
                ActivitiesToShow = new ObservableCollection<Activity>(resultTemp.OrderBy(p => p.Order));
            }
            catch (Exception e)
            {
                // Errors are only logged; the displayed list keeps its previous contents.
                Console.WriteLine(e.Message);
            }
        }
        private void OnSearchFavoriteActivity()
        {
            try
            {
                if (string.IsNullOrEmpty(SearchFavoriteActivity))
                {
                    ActivitiesFavoriteToShow = new ObservableCollection<Activity>(ActivitiesFavorite.OrderBy(p => p.Order));
                    return;
                }
                // Favourites match on Name only, not on Tag.
                var resultTemp = ActivitiesFavorite.Where(a => !string.IsNullOrEmpty(a.Name) && a.Name.ToUpper().Contains(SearchFavoriteActivity.ToUpper()));
                ActivitiesFavoriteToShow = new ObservableCollection<Activity>(resultTemp.OrderBy(p => p.Order));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Removes a favourite through the planned-asset service, then drops it from both
        /// favourites collections and clears FavoriteId on the matching main-list entries.
        /// </summary>
        private async void UnMarkFavorite(Activity favoriteActivity)
        {
            try
            {
                if (favoriteActivity == null)
                    return;

                if (favoriteActivity.Favorite)
                {
                    LoadingUnMarkFavorite = true;

                    Toast.ShowToast(ResourceContainerService.GetString("RemovingFromYourFavorites"));

                    // The delete request names the favourite record by its FavoriteId, not by the
                    // activity id.
                    var markFavorite = new FavoriteActivity()
                    {
                        UserId = Settings.UserId,
                        FavoriteActivityId = favoriteActivity.FavoriteId
                    };


                    // When the service reports failure, nothing local changes and only the loading
                    // flag is reset.
                    if (!await PlannedAssetService.DeleteFavoritePlannedAsset(markFavorite))
                    {
                        LoadingUnMarkFavorite = false;
                        return;
                    }

                    favoriteActivity.FavoriteId = null;

                    // Entries are matched by ActivityId, because the favourites and main lists can
                    // hold different instances of the same activity.
                    var activityInFavorites = ActivitiesFavoriteToShow.FirstOrDefault(pfa => pfa.ActivityId == favoriteActivity.ActivityId);
                    var activity = ActivitiesFavorite.FirstOrDefault(pfa => pfa.ActivityId == favoriteActivity.ActivityId);
                    if (activityInFavorites != null)
                        ActivitiesFavoriteToShow.Remove(activityInFavorites);
                    if (activity != null)
                        ActivitiesFavorite.Remove(activity);



                    // ActivitiesToShow and Activities normally share instances, but both are
                    // checked so that either one alone is still cleared.
                    var act = ActivitiesToShow.FirstOrDefault(pa => pa.ActivityId == favoriteActivity.ActivityId);
                    var actInAct = Activities.FirstOrDefault(pa => pa.ActivityId == favoriteActivity.ActivityId);
                    if (act != null)
                        act.FavoriteId = null;

                    if (actInAct != null)
                        actInAct.FavoriteId = null;


                    LoadingUnMarkFavorite = false;
                }

            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);

                LoadingUnMarkFavorite = false;

            }
        }
        /// <summary>
        /// Toggles the favourite state of an activity and returns true only when the service call
        /// and the local update both completed; null input, a failed call or a duplicate returns
        /// false.
        /// </summary>
        public async Task<bool> MarkUnMarkFavorite(Activity activity)
        {
            try
            {
                if (activity == null)
                    return false;
                // The state the activity should end in: true means it is being added.
                bool isFavorite = !activity.Favorite;

                // ActivityId and ProjectId identify the activity for a create; the delete branch
                // adds FavoriteActivityId below.
                var markFavorite = new FavoriteActivity()
                {
                    ActivityId = activity.ActivityId,
                    UserId = Settings.UserId,
                    ProjectId = Settings.ProjectSelected,
                };

                if (isFavorite)
                {
                    LoadingMarkFavorite = true;
                    Toast.ShowToast(ResourceContainerService.GetString("AddingToYourFavorites"));

                    var response = await PlannedAssetService.MarkFavoritePlannedAssets(markFavorite);
                    // The mark flag drops as soon as the service answers, before the null check.
                    LoadingMarkFavorite = false;

                    if (response == null)
                        return false;

                    // The new favourite record id is kept on the activity, which the later delete
                    // request sends back.
                    activity.FavoriteId = response.FavoriteActivityId;

                    // The duplicate check runs after the server call, so a duplicate returns false
                    // while the activity keeps its new FavoriteId.
                    if (FavoriteAlreadyExist(activity))
                        return false;
                    // The same instance goes into both favourites collections, so the main and
                    // favourites tabs share it from here on.
                    ActivitiesFavoriteToShow.Add(activity);

                    ActivitiesFavorite.Add(activity);
                    // Add bypasses the ActivitiesFavoriteToShow setter, so the visibility flags
                    // and the change notice are raised here by hand.
                    PlannedFavoriteAssetsIsVisible = ActivitiesFavoriteToShow.Any();
                    EmptyMessageFavoriteIsVisible = !PlannedFavoriteAssetsIsVisible;
                    OnPropertyChanged("ActivitiesFavoriteToShow");

                    LoadingMarkFavorite = false;
                }
                else
                {
                    LoadingUnMarkFavorite = true;
                    Toast.ShowToast(ResourceContainerService.GetString("RemovingFromYourFavorites"));

                    // Delete needs the favourite record id stored when the activity was marked or
                    // loaded.
                    markFavorite.FavoriteActivityId = activity.FavoriteId;

                    if (!await PlannedAssetService.DeleteFavoritePlannedAsset(markFavorite))
                    {
                        LoadingUnMarkFavorite = false;
                        return false;
                    }

                    activity.FavoriteId = null;


                    // Removal matches by ActivityId, so it works whether the caller passed the
                    // favourites instance or a main-list instance.
                    var act = ActivitiesFavoriteToShow.FirstOrDefault(pa => pa.ActivityId == activity.ActivityId);
                    if (act != null)
                        ActivitiesFavoriteToShow.Remove(act);

                    var actInActs = ActivitiesFavorite.FirstOrDefault(pa => pa.ActivityId == activity.ActivityId);
                    if (actInActs != null)
                        ActivitiesFavorite.Remove(actInActs);

                    // Unmarked from the favourites tab, the main tab holds another instance of the
                    // activity: its favourite id is cleared too, as UnMarkFavorite does.
                    var actInMain = Activities.FirstOrDefault(pa => pa.ActivityId == activity.ActivityId);
                    if (actInMain != null)
                        actInMain.FavoriteId = null;


                    LoadingUnMarkFavorite = false;
                }

                return true;
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
                return false;

            }
            catch (Exception e)
            {
                Console.WriteLine(e);

                // Both flags are reset because either branch may have thrown.
                LoadingUnMarkFavorite = false;
                LoadingMarkFavorite = false;
                return false;
            }

        }

        /// <summary>
        /// Searches only the displayed favourites list, matching by ActivityId.
        /// </summary>
        private bool FavoriteAlreadyExist(Activity activity)
        {
            return ActivitiesFavoriteToShow.FirstOrDefault(p => p.ActivityId == activity.ActivityId) != null;
        }

        #region Reload Message

        private void ReloadActivitiesInTab(NotifyViewModel arg1, Activity arg2)
        {
            // A reload message with a missing sender or activity is ignored.
            if (arg1 == null || arg2 == null)
                return;
            LoadInfo();
        }
        private void ReloadActivities()
        {
            LoadInfo();
        }
        private void LoadInfo()
        {
            // Same concurrent, unawaited start as ProjectChanged.
            Task.WhenAny(LoadData(), LoadFavoriteData());
        }

        #endregion Reload Message

        #region ManipulateData

        /// <summary>
        /// Reloads the main list for the selected project, online through ExecuteAsync or offline
        /// from local SQL storage, and always ends by updating the loading and empty-message flags.
        /// </summary>
        private async Task LoadData()
        {
            try
            {
                // Both collections are emptied first; the setter then sets PlannedAssetsIsVisible
                // to false, so any early return below leaves an empty state.
                ActivitiesToShow = new ObservableCollection<Activity>();
                Activities = new ObservableCollection<Activity>();
                LoadingActivities = true;

                // With no project selected, the finally block still runs and shows the empty
                // message.
                if (Settings.ProjectSelected == Guid.Empty)
                    return;


                List<Activity> response;
                // Offline reads run on the thread pool through Task.Run.
                if (InternetConnection.CheckForInternetConnection())
                    response = await ExecuteAsync(this, () => ActivityService.GetActivitiesByProjectId(Settings.ProjectSelected));
                else
                    response = await Task.Run(() => ActivitySqlService.GetActivityFirstLevel(Settings.ProjectSelected));



                if (response == null)
                    return;

                _activities = response;

                // The displayed list is sorted by Order, while the master keeps fetch order; both
                // hold the same instances.
                ActivitiesToShow = new ObservableCollection<Activity>(_activities.OrderBy(p => p.Order));
                Activities = new ObservableCollection<Activity>(_activities);


            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();

            }
            catch (Exception)
            {
            }
            finally
            {
                LoadingActivities = false;
                // Follows the flag that the ActivitiesToShow setter computed, so a null response
                // or an error shows the empty message.
                EmptyMessageIsVisible = !PlannedAssetsIsVisible;
            }
        }

        private async Task LoadFavoriteData()
        {
            try
            {
                // Old favourites are not cleared first, so they stay on screen when the fetch
                // returns null or throws.
                LoadingFavoriteActivities = true;

                if (Settings.ProjectSelected == Guid.Empty)
                    return;

                // Favourites always come from the online service, with no offline branch. They are
                // the activities whose FavoriteId has a value. The call is made directly: this load
                // runs beside LoadData, whose ExecuteAsync holds the view model busy and would turn
                // this one away.
                var result = await ActivityService.GetActivitiesByProjectId(Settings.ProjectSelected);

                if (result == null)
                    return;

                // From a fetch of three activities where only the second has a FavoriteId, the
                // favourites lists get that single activity.
                _activitiesFavorite = result.Where(pa => pa.FavoriteId.HasValue).ToList();

                ActivitiesFavorite = new ObservableCollection<Activity>(_activitiesFavorite);
                ActivitiesFavoriteToShow = new ObservableCollection<Activity>(_activitiesFavorite.OrderBy(p => p.Order));


            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();

            }
            catch (Exception)
            {
            }
            finally
            {
                LoadingFavoriteActivities = false;
                EmptyMessageFavoriteIsVisible = !PlannedFavoriteAssetsIsVisible;
            }
        }

        #endregion ManipulateData

        #region ActionsToShowData

        /// <summary>
        /// Leaf activities open the notify page set up for their activity type; activities with
        /// children open the activity list at that activity.
        /// </summary>
        private async Task OpenDetail(Activity selected)
        {


            if (selected == null)
                return;

            if (!selected.HasChildren)
            {
                // The notify view model is reset before being filled, so no data from an earlier
                // activity carries over.
                var notifyViewModel = ViewModelLocator.Resolve<NotifyViewModel>();
                notifyViewModel.ShowAttachmentButtons = false;
                notifyViewModel.ResetData();

                // The toast stops navigation when the activity has no type, or when the scope
                // still set after ResetData has the same type id as this activity.
                if (selected.ActivityType == null || (notifyViewModel.SelectedScope != null && notifyViewModel.SelectedScope.ActivityTypeId == selected.ActivityType.ActivityTypeId))
                {
                    Toast.ShowToast(ResourceContainerService.GetString("ThisActivityHasNOActivityType"));
                    return;
                }

                notifyViewModel.SelectedScope = selected.ActivityType;
                notifyViewModel.SetActivity(selected);
                await NavigationService.NavigateTo(AppPages.NotifyPage, false, true).ConfigureAwait(true);

            }
            else
            {
                var activityListViewModel = ViewModelLocator.Resolve<ActivityListViewModel>();
                // Navigation finishes before OpenActivity is called on the resolved view model.
                await NavigationService.NavigateTo(AppPages.ActivityList, false, true);
                activityListViewModel.OpenActivity(selected);
            }

        }

        #endregion ActionsToShowData

        #region Properties
        /// <summary>
        /// All commands are assigned in the constructor.
        /// </summary>
        public ICommand OpenDetailCommand { get; set; }
        public ICommand FavoriteCommand { get; set; }
        public ICommand UnMarkFavoriteCommand { get; set; }
        public ICommand SearchActivityCommand { get; set; }
        public ICommand SearchFavoriteActivityCommand { get; set; }
        public ICommand ActivitiesRefreshCommand { get; set; }
        public ICommand PlannedFavoriteAssetsRefreshCommand { get; set; }
        public ICommand LoadDataCommand { get; set; }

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

        /// <summary>
        /// Every assignment needs a non-null collection and recomputes PlannedAssetsIsVisible;
        /// in-place Add, Remove or Clear does not pass through here.
        /// </summary>
        public ObservableCollection<Activity> ActivitiesToShow
        {
            get => _activitiesToShow;
            set
            {
                _activitiesToShow = value;
                PlannedAssetsIsVisible = _activitiesToShow.Any();
                OnPropertyChanged(nameof(ActivitiesToShow));
            }
        }
        public ObservableCollection<Activity> ActivitiesFavoriteToShow
        {
            get => _activitiesFavoriteToShow;
            set
            {
                _activitiesFavoriteToShow = value;
                PlannedFavoriteAssetsIsVisible = _activitiesFavoriteToShow.Any();
                OnPropertyChanged(nameof(ActivitiesFavoriteToShow));
            }
        }

        /// <summary>
        /// Master list that searches filter; it raises no change notice of its own.
        /// </summary>
        public ObservableCollection<Activity> Activities { get; set; }

        /// <summary>
        /// Master favourites list; like Activities, it raises no change notice.
        /// </summary>
        public ObservableCollection<Activity> ActivitiesFavorite { get; set; }

        /// <summary>
        /// Any non-null assignment schedules OpenDetail on the main thread and returns at once;
        /// there is no equality check, so assigning the same activity again opens it again.
        /// </summary>
        public Activity SelectedActivity
        {
            get => _selectedActivity;
            set
            {
                _selectedActivity = value;
                if (_selectedActivity != null)
                {
                    MainThread.BeginInvokeOnMainThread(async () => await OpenDetail(_selectedActivity));
                }

                OnPropertyChanged(nameof(SelectedActivity));
            }
        }
        /// <summary>
        /// Same open-on-select behaviour as SelectedActivity, for the favourites list.
        /// </summary>
        public Activity SelectedFavoriteActivity
        {
            get => _selectedFavoriteActivity;
            set
            {
                _selectedFavoriteActivity = value;
                if (_selectedFavoriteActivity != null)
                {
                    MainThread.BeginInvokeOnMainThread(async () => await OpenDetail(_selectedFavoriteActivity));
                }

                OnPropertyChanged(nameof(SelectedFavoriteActivity));
            }
        }

        public bool LoadingActivities
        {
            get => _loadingActivities;
            set => Set(ref _loadingActivities, value);
        }

        public bool LoadingFavoriteActivities
        {
            get => _loadingFavoriteActivities;
            set => Set(ref _loadingFavoriteActivities, value);
        }

        /// <summary>
        /// Set only when a load finishes, from PlannedAssetsIsVisible.
        /// </summary>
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

        public bool PlannedAssetsIsVisible
        {
            get => _plannedAssetsIsVisible;
            set => Set(ref _plannedAssetsIsVisible, value);
        }

        public bool PlannedFavoriteAssetsIsVisible
        {
            get => _plannedFavoriteAssetsIsVisible;
            set => Set(ref _plannedFavoriteAssetsIsVisible, value);
        }

        /// <summary>
        /// Shared by UnMarkFavorite and the removal branch of MarkUnMarkFavorite.
        /// </summary>
        public bool LoadingUnMarkFavorite
        {
            get => _loadingUnMarkFavorite;
            set => Set(ref _loadingUnMarkFavorite, value);
        }

        public bool LoadingMarkFavorite
        {
            get => _loadingMarkFavorite;
            set => Set(ref _loadingMarkFavorite, value);
        }

        /// <summary>
        /// Setting the text does not filter; SearchActivityCommand runs the search.
        /// </summary>
        public string SearchActivity
        {
            get => _searchActivity;
            set => Set(ref _searchActivity, value);
        }
        public string SearchFavoriteActivity
        {
            get => _searchFavoriteActivity;
            set => Set(ref _searchFavoriteActivity, value);
        }
        #endregion Properties
    }
}
