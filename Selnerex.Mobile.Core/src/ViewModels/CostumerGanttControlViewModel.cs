/*
 * Backs a customer page that shows a project's planned activities, a progress pie chart and a
 * project picker. All of it is fetched through services and keyed by the project id stored in
 * Settings. LoadData marks the all-activities filter, then starts the activity, dashboard and
 * project loads, and choosing a project writes its id to Settings and reloads activities and
 * dashboard. Activities are kept twice: InmuteActivities holds the loaded list and Activities
 * holds the filtered view, which is always rebuilt from the first. Five selection flags are kept
 * mutually exclusive.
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

namespace Selnerex.Mobile.Core.ViewModels
{
    public class CostumerGanttControlViewModel : BaseViewModel
    {
        #region Fields
        private ObservableCollection<Activity> _activities;
        /// <summary>
        /// Unfiltered activities from the last successful load; every filter rebuilds Activities
        /// from this list, so filters never stack.
        /// </summary>
        private ObservableCollection<Activity> _inmuteActivities;
        private MiniDashboardModel _dashboard;
        private bool _loadingDashboard;
        /// <summary>
        /// Counter bumped by each LoadActivities call so an older, slower response can be
        /// recognised and dropped.
        /// </summary>
        private int _activitiesRequest;
        private ObservableRangeCollection<Project> _projects;
        private bool _loadingProjects;
        private Project _selectedProject;
        private ObservableCollection<ChartDataModel> _pieSeriesData;
        private bool _homeSelected;
        private bool _endedSelected;
        private bool _inProgressSelected;
        private bool _ntfSelected;
        private bool _notStartedSelected;
        /// <summary>
        /// Set from the "equipmentSelected" message; when not null, each activity load narrows
        /// Activities to this equipment.
        /// </summary>
        public WhatHappeningModel SearchedEquipment;
        #endregion

        #region Properties
        public ObservableCollection<Activity> Activities
        {
            get { return _activities; }
            set
            {
                Set<ObservableCollection<Activity>>(ref _activities, value);
            }
        }

        public ObservableCollection<Activity> InmuteActivities
        {
            get { return _inmuteActivities; }
            set
            {
                Set<ObservableCollection<Activity>>(ref _inmuteActivities, value);
            }
        }

        public MiniDashboardModel Dashboard
        {
            get { return _dashboard; }
            set
            {
                Set<MiniDashboardModel>(ref _dashboard, value);
            }
        }

        public bool LoadingDashboard
        {
            get { return _loadingDashboard; }
            set
            {
                Set<bool>(ref _loadingDashboard, value);
            }
        }

        public ObservableRangeCollection<Project> Projects
        {
            get { return _projects; }
            set
            {
                Set<ObservableRangeCollection<Project>>(ref _projects, value);
            }
        }
        public bool LoadingProjects
        {
            get { return _loadingProjects; }
            set
            {
                Set<bool>(ref _loadingProjects, value);
            }
        }
        public Project SelectedProject
        {
            get { return _selectedProject; }
            set
            {
                // Null and the instance already selected are ignored, so reassigning the same
                // object reloads nothing, though a different object with the same id still does.
                if (_selectedProject == value || value == null)
                    return;

                _selectedProject = value;

                if (_selectedProject != null)
                    Settings.ProjectSelected = _selectedProject.ProjectId;

                // The id is written to Settings first because both loaders read
                // Settings.ProjectSelected, not this property. The WhenAny task is not awaited, so
                // the loads run in the background and the property change is raised at once.
                Task.WhenAny(LoadActivities(), GetMiniDashboardData());

                OnPropertyChanged(nameof(SelectedProject));
            }
        }
        public ObservableCollection<ChartDataModel> PieSeriesData
        {
            get { return _pieSeriesData; }
            set
            {
                Set<ObservableCollection<ChartDataModel>>(ref _pieSeriesData, value);
            }
        }

        public bool HomeSelected
        {
            get { return _homeSelected; }
            set
            {
                // The callback clears the other four flags only while this one is true; clearing
                // them re-enters their setters, whose callbacks do nothing for false, so at most
                // one flag stays true without looping.
                Set<bool>(ref _homeSelected, value, () => 
                {
                    if (_homeSelected)
                    {
                        EndedSelected = false;
                        InProgressSelected = false;
                        NTFSelected = false;
                        NotStartedSelected = false;
                    }
                });
            }
        }
        public bool EndedSelected
        {
            get { return _endedSelected; }
            set
            {
                Set<bool>(ref _endedSelected, value, () => 
                {
                    if (_endedSelected)
                    {
                        HomeSelected = false;
                        InProgressSelected = false;
                        NTFSelected = false;
                        NotStartedSelected = false;
                    }
                });
            }
        }
        public bool InProgressSelected
        {
            get { return _inProgressSelected; }
            set
            {
                Set<bool>(ref _inProgressSelected, value, () => 
                {
                    if (_inProgressSelected)
                    {
                        HomeSelected = false;
                        EndedSelected = false;
                        NTFSelected = false;
                        NotStartedSelected = false;
                    }
                });
            }
        }
        public bool NTFSelected
        {
            get { return _ntfSelected; }
            set
            {
                // Same exclusive rule as the other flags, but OnNTFSelected uses this one for
                // navigation rather than a list filter.
                Set<bool>(ref _ntfSelected, value, () =>
                {
                    if (_ntfSelected)
                    {
                        HomeSelected = false;
                        EndedSelected = false;
                        InProgressSelected = false;
                        NotStartedSelected = false;
                    }
                });
            }
        }
        public bool NotStartedSelected
        {
            get { return _notStartedSelected; }
            set
            {
                Set<bool>(ref _notStartedSelected, value, () => 
                {
                    if (_notStartedSelected)
                    {
                        HomeSelected = false;
                        EndedSelected = false;
                        InProgressSelected = false;
                        NTFSelected = false;
                    }
                });
            }
        }

        public ICommand LoadDataCommand { get; set; }
        public ICommand RefreshListCommand { get; set; }

        public ICommand HomeSelectedCommand { get; set; }

        public ICommand EndedSelectedCommand { get; set; }

        public ICommand InProgressSelectedCommand { get; set; }

        public ICommand NTFSelectedCommand { get; set; }

        public ICommand NotStartedSelectedCommand { get; set; }
        #endregion

        #region Construct
        public CostumerGanttControlViewModel()
        {
            LoadDataCommand = new RelayCommand(async () =>
            {
                await LoadData();
            });
            // Reloads only activities; the dashboard and project list stay as they are.
            RefreshListCommand = new RelayCommand(async () => { await LoadActivities(); });
            HomeSelectedCommand = new RelayCommand(OnHomeSelected);
            EndedSelectedCommand = new RelayCommand(OnEndedSelected);
            InProgressSelectedCommand = new RelayCommand(OnInProgressSelected);
            NTFSelectedCommand = new RelayCommand(OnNTFSelected);
            NotStartedSelectedCommand = new RelayCommand(OnNotStartedSelected);

            // Only the payload is kept and the string argument is ignored; the equipment is
            // applied by CheckFilterEquipment on the next activity load, not immediately.
            MessengerService.Subscribe<string, WhatHappeningModel>(this, "equipmentSelected", (a1, a2) => { FilterSelected(a1, a2); });
        }

        #endregion

        #region Methods
        private void FilterSelected(string arg1, WhatHappeningModel arg2)
        {
            SearchedEquipment = arg2;
        }

        private void OnNotStartedSelected()
        {
            NotStartedSelected = true;

            // Status names are lowercased with the invariant culture and matched by substring, and
            // activities without a Status are skipped; starting from InmuteActivities means this
            // replaces any earlier status or equipment filter.
            Activities = new ObservableCollection<Activity>(InmuteActivities.Where(a => a.Status != null && a.Status.Name.ToLowerInvariant().Contains("no")));
        }

        private void OnNTFSelected()
        {
            NTFSelected = true;

            // Leaves Activities untouched and opens a consolidated page instead, choosing the
            // tablet layout when the device idiom is Tablet.
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                NavigationService.NavigateTo(AppPages.CostumerConsolidatedTabletPage, false, true);
            else
                NavigationService.NavigateTo(AppPages.CostumerConsolidatedPage, false, true);
        }

        private void OnInProgressSelected()
        {
            InProgressSelected = true;
            Activities = new ObservableCollection<Activity>(InmuteActivities.Where(a => a.Status != null && a.Status.Name.ToLowerInvariant().Contains("progreso")));
        }

        private void OnEndedSelected()
        {
            EndedSelected = true;
            Activities = new ObservableCollection<Activity>(InmuteActivities.Where(a => a.Status != null && a.Status.Name.ToLowerInvariant().Contains("finalizad")));
        }

        private void OnHomeSelected()
        {
            HomeSelected = true;
            // A copy, so later filters on Activities never alter InmuteActivities.
            Activities = new ObservableCollection<Activity>(InmuteActivities);
        }

        private async Task LoadActivities()
        {
            var request = ++_activitiesRequest;

            try
            {
                // Both lists are emptied before the fetch, so they stay empty if the call returns
                // null or throws.
                Activities = new ObservableCollection<Activity>();
                InmuteActivities = new ObservableCollection<Activity>();

                IsBusy = true;

                var activities = await ActivityService.GetPlannedActivitiesByProjectId(Settings.ProjectSelected);

                // Example: call A takes request 1 and call B request 2; when A's reply arrives, 1
                // != 2, so A is discarded and only B's reply is shown.
                if (request != _activitiesRequest || activities == null)
                    return;

                Activities = new ObservableCollection<Activity>(activities.Dtos);
                InmuteActivities = new ObservableCollection<Activity>(activities.Dtos);

                // Only the equipment filter is reapplied, not the status flags, so Activities
                // holds the full list unless an equipment was searched.
                CheckFilterEquipment();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Only the newest call clears the busy flag, so an older call finishing first does
                // not hide the indicator while a newer one runs.
                if (request == _activitiesRequest)
                    IsBusy = false;
            }
        }

        private void CheckFilterEquipment()
        {
            if (SearchedEquipment != null)
            {
                // Matches AssetId against the searched EquipmentId, starting from the unfiltered
                // list.
                Activities = new ObservableCollection<Activity>(InmuteActivities.Where(a => a.AssetId == SearchedEquipment.EquipmentId));
            }
        }

        private async Task LoadData()
        {
            // Set before data arrives so the flags agree with the unfiltered list LoadActivities
            // produces.
            HomeSelected = true;

            // WhenAny returns once the first of the three tasks finishes, while the other two keep
            // running and catch their own errors. GetProject may select a project, which starts
            // another activity and dashboard load; the request counter lets the newer activity
            // result win.
            await Task.WhenAny(
                LoadActivities(),
                GetMiniDashboardData(),
                GetProject());
        }

        private async Task GetMiniDashboardData()
        {
            try
            {
                LoadingDashboard = true;

                var dashboardModel = await ActivityService.GetMiniDashboardByProjectId(Settings.ProjectSelected);

                // A null result keeps the previous Dashboard and chart data, and LoadingDashboard
                // is still reset in finally.
                if (dashboardModel == null)
                    return;

                Dashboard = dashboardModel;

                var dataToChart = new List<ChartDataModel>();

                dataToChart.Add(new ChartDataModel(ResourceContainerService.GetString("ChartCompleted"), dashboardModel.InProgress));
                // InProgress is treated as a percentage: with InProgress 65 the chart gets slices
                // of 65 and 35.
                dataToChart.Add(new ChartDataModel(ResourceContainerService.GetString("ChartPending"), 100 - dashboardModel.InProgress));

                PieSeriesData = new ObservableCollection<ChartDataModel>(dataToChart);
            }
            catch (Exception)
            {
            }
            finally
            {
                LoadingDashboard = false;
            }
        }

        public async Task GetProject()
        {
            try
            {
                // A new empty collection replaces the old one, so a failed or null fetch leaves no
                // projects.
                Projects = new ObservableRangeCollection<Project>();

                LoadingProjects = true;

                var projects = await ProjectService.GetProjects(Settings.UserId);

                if (projects == null)
                    return;

                Projects.AddRange(projects.Dtos, System.Collections.Specialized.NotifyCollectionChangedAction.Add);

                // Restores the stored selection; if no project has that id, FirstOrDefault yields
                // null, which the SelectedProject setter ignores.
                if (Settings.ProjectSelected != Guid.Empty)
                {
                    SelectedProject = Projects.FirstOrDefault(p => p.ProjectId == Settings.ProjectSelected);
                }

                // A lone project is selected automatically; if it was already selected above, the
                // setter sees the same instance and does nothing.
                if (Projects.Count != 1)
                    return;

                var project = Projects.FirstOrDefault();

                if (project != null)
                    SelectedProject = project;
            }
            catch (UnauthorizedAccessException)
            {
                // An unauthorized reply sends the user to login, while any other exception is
                // swallowed and leaves the list as far as it got.
                NavigationService.GoToLoginPage();
            }
            catch (Exception)
            {
            }
            finally
            {
                LoadingProjects = false;
            }
        }
        #endregion
    }
}
