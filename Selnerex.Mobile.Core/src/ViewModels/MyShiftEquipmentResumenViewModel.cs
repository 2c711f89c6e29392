/*
 * Shows the predictive plan of the equipment in SelectedAsset; LoadData does nothing until it is
 * set. LoadData fetches the plan for the selected project and that equipment and builds a
 * two-slice chart of done and pending work, while StopOrReset changes the plan's stopped state on
 * the server. The plan, RER and SLA consolidated pages get the equipment as a navigation
 * parameter; the tracking page gets it by message. Loading is shared by the load and by stop and
 * reset, so none of them starts while another runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// Summary of one shift equipment: the figures of its predictive plan, stopping and resetting
    /// the plan, and the ways to its plan, RER and SLA consolidated and tracking.
    /// </summary>
    public class MyShiftEquipmentResumenViewModel : BaseViewModel
    {
        private Equipment _selectedAsset;
        private InspectionPlanMobile _inspectionPlanMobile;
        private ObservableCollection<ChartDataModel> _pieSeriesData;
        private bool _loading;
        private bool _isStopped;

        public ICommand GoToPlanCommand { get; set; }
        public ICommand StopCommand { get; set; }
        public ICommand ResetCommand { get; set; }
        public ICommand RerConsolidatedCommand { get; set; }
        public ICommand SlaConsolidatedCommand { get; set; }
        public ICommand TrackingCommand { get; set; }

        public MyShiftEquipmentResumenViewModel()
        {
            PieSeriesData = new ObservableCollection<ChartDataModel>();
            GoToPlanCommand = new RelayCommand(async () => await OpenWithEquipment(AppPages.PredictivePlanPage));
            RerConsolidatedCommand = new RelayCommand(async () => await OpenWithEquipment(AppPages.RerConsolidatedPage));
            SlaConsolidatedCommand = new RelayCommand(async () => await OpenWithEquipment(AppPages.SlaConsolidatedPage));
            TrackingCommand = new RelayCommand(OnTracking);
            // Stop and Reset share one method, and the flag chooses which server call is made.
            StopCommand = new RelayCommand(async () => await StopOrReset(true));
            ResetCommand = new RelayCommand(async () => await StopOrReset(false));
        }

        public Equipment SelectedAsset
        {
            get => _selectedAsset;
            set => Set(ref _selectedAsset, value);
        }

        public InspectionPlanMobile InspectionPlanMobile
        {
            get => _inspectionPlanMobile;
            set => Set(ref _inspectionPlanMobile, value);
        }

        public ObservableCollection<ChartDataModel> PieSeriesData
        {
            get => _pieSeriesData;
            set => Set(ref _pieSeriesData, value);
        }

        public bool Loading
        {
            get => _loading;
            set => Set(ref _loading, value);
        }

        /// <summary>
        /// A stopped plan shows Reset in place of Stop.
        /// </summary>
        public bool IsStopped
        {
            get => _isStopped;
            set => Set(ref _isStopped, value);
        }

        public async Task LoadData()
        {
            try
            {
                // A load already running, or no equipment, makes this return before anything is
                // cleared.
                if (Loading || SelectedAsset == null)
                {
                    return;
                }

                Loading = true;
                // Cleared first, so the figures of an earlier equipment are not left on screen
                // while loading or if the plan cannot be fetched.
                InspectionPlanMobile = null;
                PieSeriesData = new ObservableCollection<ChartDataModel>();
                var plan = await InspectionPlanService.GetInspectionPlanMobile(Settings.ProjectSelected, SelectedAsset.AssetId);
                // A null plan leaves the page empty, with IsStopped as it was.
                if (plan == null)
                {
                    return;
                }

                InspectionPlanMobile = plan;
                // IsStopped mirrors the plan's flag, so the page shows Stop or Reset to match the
                // server.
                IsStopped = plan.Stopped;
                // Two slices: for example, Accomplished 7 and Pending 3 give a chart split seven
                // to three.
                PieSeriesData = new ObservableCollection<ChartDataModel>
                {
                    new ChartDataModel(ResourceContainerService.GetString("ChartCompleted"), plan.Accomplished),
                    new ChartDataModel(ResourceContainerService.GetString("ChartPending"), plan.Pending)
                };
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

        private async Task OpenWithEquipment(AppPages page)
        {
            // Without an equipment, no page is opened.
            if (SelectedAsset == null)
            {
                return;
            }

            await NavigationService.NavigateToWithParam(page, SelectedAsset);
        }

        /// <summary>
        /// TrackingPlanPage is built without parameters; it takes the equipment from the message
        /// sent once it is on screen.
        /// </summary>
        private async void OnTracking()
        {
            // Exceptions from navigation are caught here because an async void method cannot pass
            // them to a caller.
            try
            {
                if (SelectedAsset == null)
                {
                    return;
                }

                await NavigationService.NavigateTo(AppPages.TrackingPlanPage);
                MessengerService.Send(SelectedAsset, "EquipmentInTrackingPlan");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Stops or resumes the equipment's predictive plan on the server; the screen changes only
        /// when the server accepts.
        /// </summary>
        private async Task StopOrReset(bool stop)
        {
            try
            {
                // Needs a loaded plan; while a load or another stop or reset runs, the tap is
                // ignored.
                if (InspectionPlanMobile == null || Loading)
                {
                    return;
                }

                Loading = true;
                // For example, Stop gives stop = true and calls StopPlanPredictive. On success it
                // sets both the plan's Stopped and IsStopped to true, so Reset appears in place of
                // Stop.
                var done = stop
                    ? await PlannedAssetService.StopPlanPredictive(InspectionPlanMobile)
                    : await PlannedAssetService.ResetPlanPredictive(InspectionPlanMobile);
                // A refused change shows a toast and leaves the plan and the buttons as they were.
                if (!done)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SomethingWentWrong_TryAgain"));
                    return;
                }

                InspectionPlanMobile.Stopped = stop;
                IsStopped = stop;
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
                // Loading is cleared in every case, including a refused change.
                Loading = false;
            }
        }
    }
}
