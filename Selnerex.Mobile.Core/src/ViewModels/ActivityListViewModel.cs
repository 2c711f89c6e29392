/*
 * Drives a drill-down list of activities. Opening an activity, either by a direct call or by a
 * "SelectActivity" message, makes it the root of a navigation stack, and LoadData fetches its
 * children from the activity service when online or from the local SQL store when offline. Tapping
 * a child that has children pushes it on the stack and reloads. Tapping a leaf hands it to the
 * shared NotifyViewModel and navigates to the notify page. GoBack pops one level and reloads it,
 * or pops the page once the stack is used up. Activities keeps the loaded children, and
 * ActivitiesToShow is the view rebuilt from it by provider filter or name search.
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
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Forms.Internals;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class ActivityListViewModel : BaseViewModel
    {
        private List<Activity> _activitiesToNavigation;
        private string _activityTitle;
        private bool _loadingActivities;
        private bool _isRefreshing;
        private ObservableCollection<Activity> _activitiesToShow;
        private ObservableCollection<CompanyModel> _serviceProviders;
        private CompanyModel _selectedServiceProvider;
        private Activity _selectedActivity;
        private bool _emptyMessageIsVisible;
        private bool _isInRoot;
        private string _searchActivity;

        public ActivityListViewModel()
        {
            ServiceProviders = new ObservableCollection<CompanyModel>();
            GoToDetailCommand = new RelayCommand<Activity>(GoToNextActivities);
            GoBackCommand = new RelayCommand(GoBack);
            ActivityRefreshCommand = new RelayCommand(ActivityRefresh);
            LoadDataCommand = new RelayCommand(LoadData);
            SearchActivityCommand = new RelayCommand(OnSearchActivity);
            EmptyMessageIsVisible = false;
            // The "SelectActivity" subscription is one-shot: the message handler drops it on its
            // first non-null activity, so later messages of that kind are ignored by this
            // instance.
            MessengerService.Subscribe<string, Activity>(this, "SelectActivity", OpenActivity);
            MessengerService.Subscribe<string>(this, "ActivityListGoBack", OnActivityListGoBack);
            // Progress changes sent from the notify screen are applied to the matching row without
            // reloading the list.
            MessengerService.Subscribe<NotifyViewModel, Activity>(this, "ReloadActivitiesInTab", ReloadActivityProgress);

        }

        private void ReloadActivityProgress(NotifyViewModel arg1, Activity arg2)
        {
            // Rows are matched by ActivityId, not by reference, because the message carries its
            // own Activity object; an activity that is not in the current list is ignored.
            Activity activity = ActivitiesToShow?.FirstOrDefault(a => a.ActivityId == arg2.ActivityId);
            if (activity == null)
                return;
            int index = ActivitiesToShow.IndexOf(activity);
            activity.Progress = arg2.Progress;
            // Assigning the item back at its index raises a Replace change on the
            // ObservableCollection, so the list redraws that row with the new Progress.
            ActivitiesToShow[index] = activity;
        }

        private void OnActivityListGoBack(string sender)
        {
            // Only the literal key string triggers a back step; any other payload is ignored.
            if (!sender.Equals("ActivityListGoBack"))
                return;
            GoBack();
        }

        private void OpenActivity(string arg1, Activity arg2)
        {
            try
            {
                if (arg2 == null)
                    return;
                MessengerService.Unsubscribe<string, Activity>(this, "SelectActivity");
                Activity = arg2;
                ActivityTitle = Activity.Name;
                // Opening resets the navigation stack, so this activity becomes its only, root
                // entry.
                ActivitiesToNavigation = new List<Activity> { Activity };
                // If a load is already running, nothing new is started here. When the running load
                // ends, it starts another load if Activity has changed meanwhile.
                if (LoadingActivities)
                    return;

                LoadDataCommand.Execute(null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

        }

        public void OpenActivity(Activity activity)
        {
            try
            {
                if (activity == null)
                    return;

                Activity = activity;
                ActivityTitle = Activity.Name;
                ActivitiesToNavigation = new List<Activity> { Activity };
                // This view model is shared by every ActivityList page, and GoBack stops listening
                // to the back button when it pops one: the newly opened page listens again.
                MessengerService.Unsubscribe<string>(this, "ActivityListGoBack");
                MessengerService.Subscribe<string>(this, "ActivityListGoBack", OnActivityListGoBack);
                if (LoadingActivities)
                    return;
                LoadDataCommand.Execute(null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private async void GoBack()
        {
            // count is null when no stack has been created yet; with null or zero entries, the
            // page itself is popped and IsInRoot is set.
            var count = ActivitiesToNavigation?.Count();
            if (count == null || count <= 0)
            {
                IsInRoot = true;
                MessengerService.Unsubscribe<string>(this, "ActivityListGoBack");
                await NavigationService.PopAsync();
                return;
            }

            // Drops the current level. For example, stack [A, B, C] becomes [A, B] and B is
            // reloaded. A stack holding only the root becomes empty, LastOrDefault gives null, and
            // the page is popped.
            ActivitiesToNavigation?.RemoveAt(count.Value - 1);
            var activity = ActivitiesToNavigation?.LastOrDefault();
            if (activity == null)
            {
                MessengerService.Unsubscribe<string>(this, "ActivityListGoBack");
                await NavigationService.PopAsync();
                return;
            }
            Activity = activity;
            ActivityTitle = Activity.Name;
            // Reloads the children of the new top entry without pushing it again, because
            // OpeningActivity does not touch the stack.
            OpeningActivity(Activity);
        }

        private void OpeningActivity(Activity arg2)
        {
            try
            {
                if (arg2 == null)
                    return;
                Activity = arg2;
                ActivityTitle = Activity.Name;
                if (LoadingActivities)
                    return;
                LoadDataCommand.Execute(null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public List<Activity> ActivitiesToNavigation
        {
            get => _activitiesToNavigation;
            set => Set(ref _activitiesToNavigation, value);
        }

        private void GoToNextActivities(Activity activityTapped)
        {
            if (activityTapped == null)
                return;

            IsInRoot = false;
            if (activityTapped.HasChildren)
            {
                // The stack is created by OpenActivity, so this push expects an activity to have
                // been opened first; the push lets GoBack return one level.
                ActivitiesToNavigation.Add(activityTapped);
                OpeningActivity(activityTapped);
                return;
            }
            // Leaves go to the notify screen: the shared NotifyViewModel is reset and given this
            // activity's type as its scope before navigating.
            var notify = ViewModelLocator.Resolve<NotifyViewModel>();
            notify.ShowAttachmentButtons = false;
            notify.ResetData();
            // The tap is refused with a toast when the activity has no type, or when the notify
            // model's scope, as left after ResetData, already has this activity's type id.
            if (activityTapped.ActivityType == null || (notify.SelectedScope != null && notify.SelectedScope.ActivityTypeId == activityTapped.ActivityType.ActivityTypeId))
            {
                Toast.ShowToast(ResourceContainerService.GetString("ThisActivityHasNOActivityType"));
                return;
            }

            notify.SelectedScope = activityTapped.ActivityType;
            notify.SetActivity(activityTapped);
            // The navigation task is started but not awaited, so this method returns before the
            // page is shown.
            NavigationService.NavigateTo(AppPages.NotifyPage, false, true).ConfigureAwait(true);
        }

        public string ActivityTitle
        {
            get => _activityTitle;
            set => Set(ref _activityTitle, value);
        }

        private void ActivityRefresh()
        {
            // IsRefreshing is cleared before the reload starts, so it does not stay set during the
            // load; progress is reported through LoadingActivities instead.
            IsRefreshing = false;
            LoadData();
        }

        public ICommand GoToDetailCommand { get; set; }
        public ICommand GoBackCommand { get; set; }
        public ICommand SearchActivityCommand { get; set; }

        public bool LoadingActivities
        {
            get => _loadingActivities;
            set => Set(ref _loadingActivities, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(ref _isRefreshing, value);
        }

        public Activity Activity { get; set; }
        public ICommand ActivityRefreshCommand { get; set; }
        public ICommand LoadDataCommand { get; set; }
        public ObservableCollection<Activity> Activities { get; set; }

        public ObservableCollection<Activity> ActivitiesToShow
        {
            get { return _activitiesToShow; }
            set
            {
                _activitiesToShow = value;
                OnPropertyChanged("ActivitiesToShow");
            }
        }

        public ObservableCollection<CompanyModel> ServiceProviders
        {
            get => _serviceProviders;
            set
            {
                Set(ref _serviceProviders, value);
            }
        }

        /// <summary>
        /// These CompanyType values match the two synthetic entries LoadData adds to
        /// ServiceProviders: 99 shows every activity, and -1 shows activities with no
        /// ServiceProviderId.
        /// </summary>
        private int ALL_SP = 99;
        private int NOT_ASSIGNED_SP = -1;
        public CompanyModel SelectedServiceProvider
        {
            get => _selectedServiceProvider;
            set
            {
                // Each new selection runs FilterBySP through Set's OnValueChange callback,
                // rebuilding ActivitiesToShow from Activities.
                Set(ref _selectedServiceProvider, value, OnValueChange: () => FilterBySP());
            }
        }

        private void FilterBySP()
        {
            if (SelectedServiceProvider == null)
                return;

            if (SelectedServiceProvider.CompanyType == ALL_SP)
            {
                ActivitiesToShow = new ObservableCollection<Activity>(Activities.OrderBy(p => p.Order));
                return;
            }

            if (SelectedServiceProvider.CompanyType == NOT_ASSIGNED_SP)
            {
                // This branch applies no ordering, so unassigned activities keep the order of the
                // last load.
                ActivitiesToShow = new ObservableCollection<Activity>(Activities.Where(a => !a.ServiceProviderId.HasValue));
                return;
            }
            ActivitiesToShow = new ObservableCollection<Activity>(
                Activities.Where(a => a.ServiceProviderId == SelectedServiceProvider.CompanyId).OrderBy(p => p.Order));
        }

        public Activity SelectedActivity
        {
            get => _selectedActivity;
            set
            {
                Set(ref _selectedActivity, value);
                // Assigning a non-null selection acts like a tap on that row; the selection is
                // left in place afterwards.
                if (_selectedActivity != null)
                {
                    GoToNextActivities(_selectedActivity);
                }
            }
        }

        public bool EmptyMessageIsVisible
        {
            get => _emptyMessageIsVisible;
            set => Set(ref _emptyMessageIsVisible, value);
        }

        public bool IsInRoot
        {
            get => _isInRoot;
            set => Set(ref _isInRoot, value);
        }

        private async void LoadData()
        {
            // Records which activity this load is for. An open or back step that arrives during a
            // load returns early because LoadingActivities is set, so finally compares this value
            // with Activity and starts one more load for the newer activity.
            var loadingParent = Activity;
            try
            {
                LoadingActivities = true;
                // The list is emptied first so the previous level's children are not shown while
                // the new level loads. A parent with no children ends with an empty list and, in
                // finally, the empty message.
                ActivitiesToShow = new ObservableCollection<Activity>();

                if (!Activity.HasChildren)
                {
                    return;
                }

                List<Activity> activities;
                if (Resend.Current.HasInternetConnection())
                {
                    activities = await ActivityService.GetChildrenByActivityId(Activity.ActivityId);
                }
                else
                {
                    // The offline SQL read runs on a thread-pool task, so it does not block the
                    // calling thread.
                    activities = await Task.Run(() => ActivitySqlService.GetActivityByParentId(Settings.ProjectSelected, Activity.ActivityId));
                }
                // A null result leaves ActivitiesToShow empty, while Activities and
                // ServiceProviders keep the values from the previous load.
                if (activities == null) return;
                activities.ForEach(a =>
                {
                    // Children inherit the parent's PlannedAssetId before they are shown or handed
                    // on to the notify screen.
                    a.PlannedAssetId = Activity.PlannedAssetId;
                });

                // ActivitiesToShow is sorted by Order, while Activities keeps the source order and
                // is the base for later filtering and search.
                ActivitiesToShow = new ObservableCollection<Activity>(activities.OrderBy(p => p.Order));
                Activities = new ObservableCollection<Activity>(activities);
                ServiceProviders = new ObservableCollection<CompanyModel>();
                var all = new CompanyModel { CompanyName = "Todas", CompanyType = 99 };
                ServiceProviders.Add(all);
                // Providers are made distinct by CompanyId. For example, five children using two
                // providers add two entries between the two synthetic ones.
                activities.Where(cc => cc.ServiceProvider != null).Select(a => a.ServiceProvider).DistinctBy(c => c.CompanyId).ForEach((c) => ServiceProviders.Add(c));
                var notAssigned = new CompanyModel { CompanyName = "Sin Asignar", CompanyType = -1 };
                ServiceProviders.Add(notAssigned);
                // The whole provider list, including both synthetic entries, is written to the
                // local company store.
                await CompanySqlService.SaveCompanies(ServiceProviders.ToList());
                LoadingActivities = false;
            }
            catch (UnauthorizedAccessException)
            {
                // An UnauthorizedAccessException from either source sends the user to the login
                // page.
                NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                LoadingActivities = false;
            }
            finally
            {
                LoadingActivities = false;
                // The empty message shows whenever nothing was loaded, whether the parent is
                // childless, the result was null, or the load failed.
                EmptyMessageIsVisible = !ActivitiesToShow.Any();
                if (Activity != loadingParent)
                    LoadDataCommand.Execute(null);
            }

        }

        public void OnSearchActivity()
        {
            try
            {
                // An empty search restores every loaded activity sorted by Order and drops any
                // provider filter.
                if (string.IsNullOrEmpty(SearchActivity))
                {
                    ActivitiesToShow = new ObservableCollection<Activity>(Activities.OrderBy(p => p.Order));
                }
                else
                {
                    // Matching is case-insensitive containment via ToUpper on both sides, so
                    // "pump" matches "Main PUMP"; activities with empty names never match. The
                    // search runs over Activities, ignoring the current provider filter, and any
                    // exception, such as Activities still being null, is only logged.
                    var activityFiltered = Activities.Where(a => !string.IsNullOrEmpty(a.Name) && a.Name.ToUpper().Contains(SearchActivity.ToUpper()));
                    ActivitiesToShow = new ObservableCollection<Activity>(activityFiltered.OrderBy(p => p.Order));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public string SearchActivity
        {
            get => _searchActivity;
            set => Set(ref _searchActivity, value);
        }
    }

}
