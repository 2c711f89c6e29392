/*
 * Drives a screen that shows a predictive control plan for one piece of planned equipment within a
 * project. Construction starts loading the user's projects. A project is picked in one of three
 * ways: restored from Settings, chosen automatically when only one exists, or chosen by the user.
 * Picking a project clears the previous plan and loads that project's planned equipment in the
 * background. Picking equipment then fetches the plan, fills PlanList with its activities and
 * builds a two-slice pie chart from its progress percentage. Selecting an activity opens a detail
 * page only when one of its methods has attachments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class PredictiveControlPlanViewModel : BaseViewModel
    {
        private ObservableCollection<PlannedActivity> _planList;
        public ObservableCollection<PlannedActivity> PlanList
        {
            get => _planList;
            set => Set(ref _planList, value);
        }

        private ObservableCollection<ChartDataModel> _pieSeriesData;
        public ObservableCollection<ChartDataModel> PieSeriesData
        {
            get => _pieSeriesData;
            set => Set(ref _pieSeriesData, value);
        }

        private PredictiveControlPlanModel _plan;
        public PredictiveControlPlanModel Plan
        {
            get => _plan;
            set => Set(ref _plan, value);
        }

        private ObservableRangeCollection<Project> _projects;
        public ObservableRangeCollection<Project> Projects
        {
            get => _projects;
            set => Set(ref _projects, value);
        }

        private bool _loadingApplicationLicense;
        public bool LoadingApplicationLicense
        {
            get => _loadingApplicationLicense;
            set => Set(ref _loadingApplicationLicense, value);
        }

        private bool _loadingPlannedEquipments;
        public bool LoadingPlannedEquipments
        {
            get => _loadingPlannedEquipments;
            set => Set(ref _loadingPlannedEquipments, value);
        }

        private bool _loadingProjects;
        public bool LoadingProjects
        {
            get => _loadingProjects;
            set => Set(ref _loadingProjects, value);
        }

        private Project _selectedProject;
        /// <summary>
        /// Null and the current value are ignored, so a lookup that finds no project leaves the old
        /// selection in place. A new project drops the selected equipment, the plan, the activity
        /// list and the chart before the equipment list reloads, so the plan view from the previous
        /// project is cleared.
        /// </summary>
        public Project SelectedProject
        {
            get => _selectedProject;
            set
            {
                if (_selectedProject == value) return;
                if (value == null)
                {
                    return;
                }

                _selectedProject = value;
                // The backing field is cleared directly because the SelectedEquipment setter
                // rejects null, and the change is then raised by hand.
                _selectedEquipment = null;
                OnPropertyChanged(nameof(SelectedEquipment));
                Plan = null;
                PlanList = null;
                PieSeriesData = new ObservableCollection<ChartDataModel>();
                if (_selectedProject != null)
                {
                    // Persisted so that GetProject can reselect this project and branch on the
                    // next visit.
                    Settings.ProjectSelected = _selectedProject.ProjectId;
                    Settings.SelectedBranchId = _selectedProject.BranchId;
                }

                // Started without awaiting, so the setter returns at once; the loading flag and
                // any toast are handled inside LoadEquipmentData.
                Task.Run(LoadEquipmentData);
                OnPropertyChanged(nameof(SelectedProject));
            }
        }

        private ObservableCollection<PlannedAsset> _plannedEquipmentsToShow;
        public ObservableCollection<PlannedAsset> PlannedEquipmentsToShow
        {
            get => _plannedEquipmentsToShow;
            set
            {
                _plannedEquipmentsToShow = value;
                OnPropertyChanged(nameof(PlannedEquipmentsToShow));
            }
        }

        private PlannedAsset _selectedEquipment;
        /// <summary>
        /// Null and repeated values are ignored. Each new equipment triggers LoadData, which reads
        /// both SelectedProject and this value, so a project must already be selected.
        /// </summary>
        public PlannedAsset SelectedEquipment
        {
            get => _selectedEquipment;
            set
            {
                if (value == null) return;
                if (_selectedEquipment == value) return;

                _selectedEquipment = value;
                LoadData();
                OnPropertyChanged(nameof(SelectedEquipment));
            }
        }

        private PlannedActivity _selectedPlannedActivity;
        public PlannedActivity SelectedPlannedActivity
        {
            get => _selectedPlannedActivity;
            // The callback passed to Set opens the detail page for the chosen activity.
            set => Set(ref _selectedPlannedActivity, value, () =>
            {
                GoToDetailPage();
            });
        }

        /// <summary>
        /// Returns without navigating when the activity has no methods, and navigates only when at
        /// least one method has attachments. Otherwise the selection has no visible effect.
        /// </summary>
        private async void GoToDetailPage()
        {
            if ((SelectedPlannedActivity.Methods == null) || !SelectedPlannedActivity.Methods.Any())
            {
                return;
            }


            if (SelectedPlannedActivity.Methods.Any(m => m.HasAttachmends))
            {
                await Context.NavigationService.NavigateToWithParam(AppPages.PredictiveControlPlanDetailPage, SelectedPlannedActivity, true);
            }
        }

        public PredictiveControlPlanViewModel()
        {
            PieSeriesData = new ObservableCollection<ChartDataModel>();
            // Not awaited: the constructor returns while projects load, and the selection happens
            // later through the SelectedProject setter.
            GetProject();
        }

        /// <summary>
        /// Loads the user's projects and picks one. A saved ProjectSelected id is looked up first,
        /// and an id that is not found yields null, which the setter ignores. If exactly one
        /// project exists it is selected anyway. Authorization failures send the user to login,
        /// other errors are swallowed, and LoadingProjects is cleared in finally.
        /// </summary>
        public async Task GetProject()
        {
            try
            {
                // The collection is replaced before the call, so a null result leaves an empty
                // list rather than the previous projects.
                Projects = new ObservableRangeCollection<Project>();
                LoadingProjects = true;
                var result = await Context.ProjectService.GetProjects(Settings.UserId);
                if (result == null)
                {
                    return;
                }

                Projects.AddRange(result.Dtos);
                if (Settings.ProjectSelected != Guid.Empty)
                {
                    SelectedProject = Projects.FirstOrDefault(p => p.ProjectId == Settings.ProjectSelected);
                }

                if (Projects.Count != 1)
                {
                    return;
                }

                var first = Projects.FirstOrDefault();
                if (first != null)
                {
                    SelectedProject = first;
                }
            }
            catch (UnauthorizedAccessException e)
            {
                Context.NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                // ignored
            }
            finally
            {
                LoadingProjects = false;
            }
        }

        /// <summary>
        /// Fetches the planned assets of the selected project in a single page request and exposes
        /// them as PlannedEquipmentsToShow.
        /// </summary>
        private async Task LoadEquipmentData()
        {
            try
            {
                LoadingPlannedEquipments = true;
                if (SelectedProject == null)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("MustSelectProject"));
                    return;
                }


                var equipments = await Context.PlannedAssetService.GetPlannedAssetByProjectId(SelectedProject.ProjectId, 1, 999999999, "", false);
                // A null response or null Dtos keeps whatever equipment list was shown before.
                if (equipments?.Dtos == null)
                {
                    return;
                }

                PlannedEquipmentsToShow = new ObservableCollection<PlannedAsset>(equipments.Dtos);
            }
            catch (UnauthorizedAccessException e)
            {
                Context.NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                // ignored
            }
            finally
            {
                // The empty check sits in finally, so the NoEquipments toast also appears after an
                // error. With no project selected it appears right after the MustSelectProject
                // toast.
                LoadingPlannedEquipments = false;

                if (PlannedEquipmentsToShow == null || !PlannedEquipmentsToShow.Any())
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("NoEquipments"));
                }
            }
        }

        /// <summary>
        /// Declared async void so the equipment setter can start it without awaiting. Exceptions
        /// are swallowed and IsBusy is reset in finally.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                IsBusy = true;
                var resultPlan = await Context.InspectionPlanService.GetPredictiveControlPlan(SelectedProject.ProjectId, SelectedEquipment.AssetId);
                if (resultPlan == null)
                {
                    return;
                }

                Plan = resultPlan;
                PlanList = new ObservableCollection<PlannedActivity>(resultPlan.Planned);

                // Pie chart data: the completed share is PercentageAdvance and the pending share
                // is the rest up to 100, so 35 gives slices of 35 and 65.
                var tempList = new List<ChartDataModel>();

                tempList.Add(new ChartDataModel("Completados", resultPlan.PercentageAdvance));

                tempList.Add(new ChartDataModel("Pendientes", 100 - resultPlan.PercentageAdvance));

                PieSeriesData = new ObservableCollection<ChartDataModel>(tempList);
            }
            catch (Exception e)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
