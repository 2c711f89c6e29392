/*
 * Drives the customer main screen: it loads the branch's projects and the company's application
 * licenses, keeps the chosen project in Settings, and gates each navigation command on those
 * results. The constructor starts GetProject and GetEquipmentTypes without awaiting them.
 * GetProject in turn fires GetApplicationLicense, which rebuilds _companyApplications and sets
 * LoadingApplicationLicense while it runs. The GoTo methods read SelectedProject,
 * LoadingApplicationLicense, _companyApplications and per-function Settings flags, then either
 * show a toast or call NavigationService. Messenger messages re-run these loads on resume or on a
 * license refresh request.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Xamarin.Essentials;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class CostumerMainViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the active licensed applications rebuilt by GetApplicationLicense, and the GoTo
        /// methods search it for ApplicationId 17. It is replaced with an empty collection before
        /// any await in that method, so lookups made during a reload find nothing.
        /// </summary>
        private ObservableRangeCollection<CompanyApplicationModel> _companyApplications;

        /// <summary>
        /// Bound commands; the constructor points each one at one of the GoTo methods below.
        /// </summary>
        public ICommand GoToAnalysis3DOnTappedCommand;
        public ICommand GoToPredictivePlanControlOnTappedCommand;
        public ICommand GoToGanttTrackingOnTappedCommand;
        public ICommand GoToConsolidatedOnTappedCommand;
        public ICommand GoToTrackingOnTappedCommand;
        public ICommand GoToWhatsHappeningOnTappedCommand;
        public ICommand GoToControlRepairOnTappedCommand;
        private ObservableRangeCollection<Project> _projects;
        /// <summary>
        /// Set while GetApplicationLicense runs and cleared in its finally block on every exit.
        /// </summary>
        private bool _loadingApplicationLicense = false;
        private Project _selectedProject;

        public ICommand ProjectCommand { get; set; }

        public CostumerMainViewModel()
        {
            ProjectCommand = new RelayCommand(async () => await GetProject());
            GoToAnalysis3DOnTappedCommand = new RelayCommand(GoToAnalysis3D);
            GoToPredictivePlanControlOnTappedCommand = new RelayCommand(GoToPredictivePlanControl);
            GoToGanttTrackingOnTappedCommand = new RelayCommand(GoToGanttTracking);
            GoToConsolidatedOnTappedCommand = new RelayCommand(GoToConsolidated);
            GoToTrackingOnTappedCommand = new RelayCommand(GoToTracking);
            GoToWhatsHappeningOnTappedCommand = new RelayCommand(GoToWhatsHappening);
            GoToControlRepairOnTappedCommand = new RelayCommand(GoToRepairControl);

            Projects = new ObservableRangeCollection<Project>();

            // Both loads run at the same time and are not awaited; each catches its own
            // exceptions. GetProject calls GetApplicationLicense before its first await, and that
            // method replaces _companyApplications before its own first await, so the field is
            // non-null once the constructor returns.
            Task.WhenAny(GetProject(), GetEquipmentTypes());

            // "OnResume" reloads both projects and licenses, while "OnApplicationLicense" reloads
            // only the licenses and leaves Projects and SelectedProject as they are.
            MessengerService.Subscribe<string>(this, "OnResume", async (s) => await GetProject());
            MessengerService.Subscribe<string>(this, "OnApplicationLicense", (s) => GetApplicationLicense());
        }

        /// <summary>
        /// The checks run in order: a project must be selected, the license load must be finished,
        /// ApplicationId 17 must be among the active applications, and
        /// Settings.ApplicationFunctionSpidemaxList must be true. The first check that fails shows
        /// its toast and stops the method. GoToPredictivePlanControl uses the same order.
        /// </summary>
        private void GoToAnalysis3D()
        {
            if (SelectedProject == null)
            {
                Toast.ShowToast(ResourceContainerService.GetString("SelectAProject"));
                return;
            }

            if (LoadingApplicationLicense)
            {
                Toast.ShowToast(ResourceContainerService.GetString("WaitAMoment"));
                return;
            }

            var hsa = _companyApplications.FirstOrDefault(ca => ca.ApplicationId == 17);
            if (hsa == null || !Settings.ApplicationFunctionSpidemaxList)
            {
                Toast.ShowToast(ResourceContainerService.GetString("YouDoNotHaveTheLicenseToAccessThisFunctionality"));
                return;
            }

            NavigationService.NavigateTo(AppPages.View3dListPage, false, true);
        }

        private void GoToPredictivePlanControl()
        {
            if (SelectedProject == null)
            {
                Toast.ShowToast(ResourceContainerService.GetString("SelectAProject"));
                return;
            }

            if (LoadingApplicationLicense)
            {
                Toast.ShowToast(ResourceContainerService.GetString("WaitAMoment"));
                return;
            }

            var hsa = _companyApplications.FirstOrDefault(ca => ca.ApplicationId == 17);
            if (hsa == null || !Settings.ApplicationFunctionPredictivePlan)
            {
                Toast.ShowToast(ResourceContainerService.GetString("YouDoNotHaveTheLicenseToAccessThisFunctionality"));
                return;
            }

            Settings.ProjectSelected = SelectedProject.ProjectId;

            // Tablets get the tablet variant of the page; every other idiom, including an unknown
            // one, gets the phone page.
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                NavigationService.NavigateTo(AppPages.PredictiveControlPlanTabletPage, false, true);
            else
                NavigationService.NavigateTo(AppPages.PredictiveControlPlanPage, false, true);
        }

        /// <summary>
        /// Uses the same gating as GoToAnalysis3D without the LoadingApplicationLicense check.
        /// During a license reload the emptied _companyApplications therefore gives the no-license
        /// toast instead of the wait message. GoToTracking and GoToWhatsHappening behave the same
        /// way.
        /// </summary>
        private void GoToGanttTracking()
        {
            if (SelectedProject == null)
            {
                Toast.ShowToast(ResourceContainerService.GetString("SelectAProject"));
                return;
            }

            var hsa = _companyApplications.FirstOrDefault(ca => ca.ApplicationId == 17);
            if (hsa == null || !Settings.ApplicationFunctionGanttControl)
            {
                Toast.ShowToast(ResourceContainerService.GetString("YouDoNotHaveTheLicenseToAccessThisFunctionality"));
                return;
            }

            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                NavigationService.NavigateTo(AppPages.CostumerGanttControlTabletPage, false, true);
            else
                NavigationService.NavigateTo(AppPages.CostumerGanttControlPage, false, true);
        }

        /// <summary>
        /// Needs no selected project; it checks only the application 17 license and
        /// Settings.ApplicationFunctionConsolidated.
        /// </summary>
        private void GoToConsolidated()
        {
            var hsa = _companyApplications.FirstOrDefault(ca => ca.ApplicationId == 17);
            if (hsa == null || !Settings.ApplicationFunctionConsolidated)
            {
                Toast.ShowToast(ResourceContainerService.GetString("YouDoNotHaveTheLicenseToAccessThisFunctionality"));
                return;
            }

            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                NavigationService.NavigateTo(AppPages.CostumerConsolidatedTabletPage, false, true);
            else
                NavigationService.NavigateTo(AppPages.CostumerConsolidatedPage, false, true);
        }

        private void GoToTracking()
        {
            if (SelectedProject == null)
            {
                Toast.ShowToast(ResourceContainerService.GetString("SelectAProject"));
                return;
            }

            var hsa = _companyApplications.FirstOrDefault(ca => ca.ApplicationId == 17);
            if (hsa == null || !Settings.ApplicationFunctionTracking)
            {
                Toast.ShowToast(ResourceContainerService.GetString("YouDoNotHaveTheLicenseToAccessThisFunctionality"));
                return;
            }

            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                NavigationService.NavigateTo(AppPages.CostumerTrackingTabletPage, false, true);
            else
                NavigationService.NavigateTo(AppPages.CostumerTrackingPage, false, true);
        }

        private void GoToWhatsHappening()
        {
            if (SelectedProject == null)
            {
                Toast.ShowToast(ResourceContainerService.GetString("SelectAProject"));
                return;
            }

            var hsa = _companyApplications.FirstOrDefault(ca => ca.ApplicationId == 17);
            if (hsa == null || !Settings.ApplicationFunctionWhatsHappening)
            {
                Toast.ShowToast(ResourceContainerService.GetString("YouDoNotHaveTheLicenseToAccessThisFunctionality"));
                return;
            }

            NavigationService.NavigateTo(AppPages.CostumerWhatsHappeningTabPage, false, true);
        }

        /// <summary>
        /// Navigates without any project or license check.
        /// </summary>
        private void GoToRepairControl()
        {
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                NavigationService.NavigateTo(AppPages.CostumerRepairsControlPage, false, true);
            else
                NavigationService.NavigateTo(AppPages.CostumerRepairsControlPage, false, true);
        }

        /// <summary>
        /// Reloads the project list for Settings.SelectedBranchId, then restores or picks the
        /// selection. Projects is swapped for an empty collection first, so the view clears during
        /// the request. GetApplicationLicense is started without awaiting, so licenses reload in
        /// parallel.
        /// </summary>
        public async Task GetProject()
        {
            try
            {
                Projects = new ObservableRangeCollection<Project>();
                GetApplicationLicense();


                // The SelectedProject setter writes BranchId to Settings, so the branch queried
                // here is the branch of the last selected project.
                var response = await ProjectService.GetProjectsbyBranchId(Settings.SelectedBranchId);
                if (response == null)
                    return;
                // Sorted with the newest InitDate first.
                Projects.AddRange(response.OrderByDescending(p => p.InitDate), NotifyCollectionChangedAction.Add);
                // If the saved id is not in the new list, FirstOrDefault yields null and the
                // setter ignores it, so the previous selection object stays in place.
                if (Settings.ProjectSelected != Guid.Empty)
                    SelectedProject = Projects.FirstOrDefault((p) => p.ProjectId == Settings.ProjectSelected);
                // A lone project is selected whatever the saved id is. Example: the saved id is A
                // and the list holds only project B; the lookup yields null, then B is selected
                // and Settings.ProjectSelected becomes B's id.
                if (Projects.Count == 1)
                {
                    var project = Projects.FirstOrDefault();
                    if (project != null)
                        SelectedProject = project;
                }
            }
            catch (UnauthorizedAccessException)
            {
                // An UnauthorizedAccessException sends the user to the login page. Any other
                // exception is swallowed, and Projects keeps whatever was loaded so far.
                NavigationService.GoToLoginPage();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fetches equipment types with the arguments 1, 99 and an empty string, then hands the
        /// returned Dtos to EquipmentTypeSqlService.SaveList. A null response saves nothing, and
        /// exceptions are swallowed.
        /// </summary>
        private async Task GetEquipmentTypes()
        {
            try
            {
                var response = await EquipmenTypesService.GetEquipmentTypes(1, 99, string.Empty);
                if (response == null)
                    return;
                EquipmentTypeSqlService.SaveList(response.Dtos.ToList());
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Runs as async void, so callers cannot await it; LoadingApplicationLicense tells the GoTo
        /// methods whether it is still running. The finally block clears that flag on every exit,
        /// including the early returns for a missing company or an empty result, which also set
        /// UserMessage and show a toast.
        /// </summary>
        private async void GetApplicationLicense()
        {
            try
            {
                UserMessage = string.Empty;
                LoadingApplicationLicense = true;
                _companyApplications = new ObservableRangeCollection<CompanyApplicationModel>();

                if (Settings.CompanyId == Guid.Empty)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("ThisUserDoesNotHaveAnAssociatedCompany"));
                    UserMessage = ResourceContainerService.GetString("ThisUserDoesNotHaveAnAssociatedCompany");
                    return;
                }

                var companyApplications = await ApplicationFunctionService.GetApplicationLicense(Settings.CompanyId, Settings.SelnerexId);
                // A null result and an empty one are both treated as having no applications.
                if (companyApplications == null || companyApplications.Count <= 0)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("ItHasNoApplications"));
                    UserMessage = ResourceContainerService.GetString("ItHasNoApplications");
                    return;
                }

                foreach (var companyApplication in companyApplications)
                {
                    // Only applications with Status 1 are kept; all others are left out of
                    // _companyApplications.
                    if (companyApplication.Status != 1) continue;

                    // Assigns a display icon by ApplicationId. Ids 1, 2, 3 and 7 keep whatever
                    // Icon the service returned, and an id without a case gets the default icon.
                    // Example: an active entry with ApplicationId 17 falls through to the default,
                    // is added, and then satisfies the license lookups in the GoTo methods.
                    switch (companyApplication.ApplicationId)
                    {
                        case 1:
                        case 2:
                        case 3:
                            break;
                        case 4:
                            companyApplication.Icon = "ic_safety_oopp.svg";
                            break;
                        case 5:
                            companyApplication.Icon = "ic_launcher_ppa.png";
                            break;
                        case 6:
                            companyApplication.Icon = "ic_safety_signature.svg";
                            break;
                        case 7:
                            break;
                        case 8:
                            companyApplication.Icon = "pgp_online_icon.svg";
                            break;
                        case 9:
                            companyApplication.Icon = "logo_geyser.svg";
                            break;
                        case 10:
                            companyApplication.Icon = "logo_spidermax.svg";
                            break;
                        case 11:
                            companyApplication.Icon = "logo_quickdata.svg";
                            break;
                        case 12:
                            companyApplication.Icon = "logo_synergy.svg";
                            break;
                        case 13:
                            companyApplication.Icon = "logo_admin.svg";
                            break;
                        default:
                            companyApplication.Icon = "icon_selnerex.png";
                            break;
                    }

                    _companyApplications.Add(companyApplication);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                LoadingApplicationLicense = false;
            }
            finally
            {
                LoadingApplicationLicense = false;
            }
        }

        public ObservableRangeCollection<Project> Projects
        {
            get => _projects;
            set => Set(ref _projects, value);
        }

        /// <summary>
        /// Read by GoToAnalysis3D and GoToPredictivePlanControl, which show the wait toast instead
        /// of navigating while it is true.
        /// </summary>
        public bool LoadingApplicationLicense
        {
            get => _loadingApplicationLicense;
            set => Set(ref _loadingApplicationLicense, value);
        }

        /// <summary>
        /// The setter ignores null and the value already selected. Otherwise it writes ProjectId
        /// and BranchId to Settings, so later GetProject calls use that branch, and then raises
        /// change notification.
        /// </summary>
        public Project SelectedProject
        {
            get => _selectedProject;
            set
            {
                if (value == null || _selectedProject == value)
                    return;
                _selectedProject = value;
                Settings.ProjectSelected = _selectedProject.ProjectId;
                Settings.SelectedBranchId = _selectedProject.BranchId;
                OnPropertyChanged();
            }
        }
    }
}
