/*
 * Gathers remaining-life simulation options for one piece of equipment, posts them to the
 * remaining-life service, and either hands the resulting 3D points back to the previous page or
 * turns them into a downloadable PDF point report. The equipment arrives through a messenger
 * message, which triggers loading the list of measurement events offered as start and end choices.
 * Both the simulate command and the report download go through the same validate-and-post step.
 * The report filename is kept in a field so the downloader's completion event can open the saved
 * file.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Selnerex.Mobile.Core.ViewModels.View3d
{
    public class View3dSimulatedViewModel : BaseViewModel
    {
        /// <summary>
        /// Written by DownloadPointReport and read later by OnFileDownloaded when the downloader
        /// raises its completion event.
        /// </summary>
        private string _fileName;
        private ObservableRangeCollection<Project> _projects;
        private Project _selectedInitialEvent;
        private Project _selectedEndEvent;
        private bool _tccIsChecked;
        private bool _tceIsChecked;
        private bool _tclIsChecked;
        private bool _asmeIsChecked;
        private bool _asmeFsIsChecked;
        private bool _sliderIsChecked;
        private bool _monthIsChecked;
        private bool _dateIsChecked;
        private double _sliderValue;
        private int _monthValue;
        private int _monthDateValue;
        private DateTime _dateValue;
        private Equipment _equipment;
        private bool _loadingSimulation;
        private bool _loadingPdf;
        public ICommand SimulateCommand { get; set; }
        /// <summary>
        /// Resolved once when the instance is created; its OnFileDownloaded event is subscribed in
        /// the constructor.
        /// </summary>
        IDownloader downloader = DependencyService.Get<IDownloader>();
        /// <summary>
        /// Defaults check the first option in each choice group and set the slider to 12, so a
        /// simulation can be posted without touching the options.
        /// </summary>
        public View3dSimulatedViewModel()
        {
            TccIsChecked = true;
            TceIsChecked = false;
            TclIsChecked = false;
            AsmeIsChecked = true;
            AsmeFsIsChecked = false;
            SliderIsChecked = true;
            MonthIsChecked = false;
            DateIsChecked = false;
            SliderValue = 12;
            MonthValue = 0;
            MonthDateValue = 0;
            DateValue = DateTime.Today;
            SimulateCommand = new RelayCommand(OnSimulate);
            Projects = new ObservableRangeCollection<Project>();

            downloader.OnFileDownloaded += OnFileDownloaded;
            // The sender publishes the equipment under "OpenSimulatePage"; SetEquipment handles
            // it.
            Context.MessengerService.Subscribe<Equipment>(this, "OpenSimulatePage", SetEquipment);

        }
        /// <summary>
        /// A null payload is ignored and leaves the subscription in place. After the first non-null
        /// equipment it unsubscribes, so later messages on that key no longer replace the
        /// equipment. The project load is async void and is not awaited, so the unsubscribe runs
        /// before the projects arrive.
        /// </summary>
        private void SetEquipment(Equipment obj)
        {
            try
            {
                if (obj == null) return;
                Equipment = obj;
                GetRemainingLifeMeasurementEventByEquipmentId();
                Context.MessengerService.Unsubscribe<Equipment>(this, "OpenSimulatePage");
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Replaces Projects with a new collection instead of filling the old one, so views bound
        /// to Projects are notified through Set. Errors are shown as a toast here because nothing
        /// awaits this method.
        /// </summary>
        private async void GetRemainingLifeMeasurementEventByEquipmentId()
        {
            try
            {
                if (Equipment == null)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("SomethingWentWrong_TryAgain"));
                    return;
                }
                var res = await Context.RemainingLifeService.GetRemainingLifeMeasurementEventByEquipmentId(Equipment.AssetId);
                if (res == null)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("ProjectsNotExist"));
                    return;
                }
                Projects = new ObservableRangeCollection<Project>(res);
            }
            catch (Exception)
            {
                Context.Toast.ShowToast(Context.ResourceContainerService.GetString("SomethingWentWrong_TryAgain"));
            }
        }
        /// <summary>
        /// Returns null for every failure, whether validation, a null service result or an
        /// exception. Callers treat null as "stop" and have already been shown any message that
        /// applies. Checks run in order: equipment, both events selected, then events distinct.
        /// </summary>
        private async Task<RemainingLife3dModel> CheckAndPostSimulation()
        {
            try
            {
                if (Equipment == null)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("SomethingWentWrong_TryAgain"));
                    return null;
                }
                if (SelectedInitialEvent == null || SelectedEndEvent == null)
                {
                    Context.Toast.ShowDialog(Context.ResourceContainerService.GetString("MissingInformation"), Context.ResourceContainerService.GetString("MustSelectBeginAndEndingEvent"));
                    return null;
                }
                // Picking the same project as both start and end event is rejected before any
                // request is sent.
                if (SelectedInitialEvent.ProjectId == SelectedEndEvent.ProjectId)
                {
                    Context.Toast.ShowDialog("Ups!", Context.ResourceContainerService.GetString("EventsMushBeDifferents"));
                    return null;
                }
                var model = new RemainingLife3dPointModel()
                {
                    ProjectId = Settings.ProjectSelected,
                    AssetId = Equipment.AssetId,
                    ProjectIdInit = SelectedInitialEvent.ProjectId,
                    ProjectIdEnd = SelectedEndEvent.ProjectId
                };
                // Each option group behaves like a radio group: only the first checked flag in the
                // order written is applied. If none is checked, the model keeps its default for
                // that setting.
                if (TccIsChecked) model.WithTcc = true;
                else if (TceIsChecked) model.WithTce = true;
                else if (TclIsChecked) model.WithTcl = true;

                if (AsmeIsChecked) model.WithFs = false;
                else if (AsmeFsIsChecked) model.WithFs = true;

                // The cast truncates the slider value, so 12.7 becomes month 12. The date option
                // sends MonthDateValue; DateValue is not read here.
                if (SliderIsChecked) model.Month = (int)SliderValue;
                else if (MonthIsChecked) model.Month = MonthValue;
                else if (DateIsChecked)
                {
                    model.Month = MonthDateValue;
                }

                var result = await Context.RemainingLifeService.RemainingLife3dPoints(model);

                if (result == null)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("SimulationPointsIssue"));
                    return null;
                }

                return result;
            }
            catch (Exception)
            {
                // Exceptions are swallowed without a toast, unlike the other failure paths.
                return null;
            }
        }
        /// <summary>
        /// The LoadingSimulation flag blocks repeat taps while a request is in flight. The finally
        /// block clears it and the spinner on every path, including the early return on a null
        /// result.
        /// </summary>
        private async void OnSimulate()
        {
            try
            {
                if (LoadingSimulation) return;
                LoadingSimulation = true;

                Context.Toast.Loading(LoadingSimulation);
                var result = await CheckAndPostSimulation();
                if (result == null) return;

                // The points are sent on "LoadPointSimulation" before the page is popped, so
                // whoever subscribes to that key can receive them.
                Context.MessengerService.Send(result, "LoadPointSimulation");
                await Context.NavigationService.PopAsync();

            }
            catch (Exception)
            {
            }
            finally
            {
                LoadingSimulation = false;
                Context.Toast.Loading(false);
            }
        }
        /// <summary>
        /// LoadingPdf guards re-entry the same way. Every path past the guard sets LoadingPdf to
        /// false before finally, so Loading(LoadingPdf) hides the spinner. A call rejected by the
        /// guard passes true and leaves the running spinner visible.
        /// </summary>
        public async void DownloadPointReport()
        {
            try
            {
                if (LoadingPdf) return;
                LoadingPdf = true;
                Context.Toast.Loading(LoadingPdf);
                var simulatedData = await CheckAndPostSimulation();
                if (simulatedData == null)
                {
                    LoadingPdf = false;
                    return;
                }
                // Collects each distinct tmlPointId across all points' values. If two points both
                // contain id 7, the list gets a single "7". Order follows first appearance.
                var idList = new List<string>();
                foreach (var point in simulatedData.Points)
                {
                    foreach (var value in point.values)
                    {
                        if (!idList.Contains(value.tmlPointId.ToString())) idList.Add(value.tmlPointId.ToString());
                    }
                }
                var model = new RemainingLife3dPointReport()
                {
                    TmlPointIds = idList
                };
                var result = await Context.RemainingLifeService.GetRemainingLife3dPointReport(model);
                if (result == null)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("SomethingWentWrong_TryAgain"));
                    LoadingPdf = false;
                    return;
                }
                // An empty Url is treated like a failed request.
                if (result.Url == "")
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("SomethingWentWrong_TryAgain"));
                    LoadingPdf = false;
                    return;
                }
                // The timestamp goes down to the second, so reports downloaded in different
                // seconds get distinct names.
                _fileName = "PointReport_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".pdf";
                // Completion is reported through the OnFileDownloaded event, not here. The spinner
                // is cleared as soon as this call returns.
                downloader.DownloadFile(result.Url, _fileName);
                LoadingPdf = false;

            }
            catch (Exception)
            {
                LoadingPdf = false;
            }
            finally
            {
                Context.Toast.Loading(LoadingPdf);
            }
        }
        /// <summary>
        /// Opens the file named in _fileName, which is the name most recently set by
        /// DownloadPointReport.
        /// </summary>
        private void OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            if (e.FileSaved)
            {
                Context.Toast.ShowToast(Context.ResourceContainerService.GetString("FileSuccessfullySaved"));
                FileHelper.OpenFile(_fileName);
            }
            else
            {
                Context.Toast.ShowToast(Context.ResourceContainerService.GetString("SomethingWentWrongSavingFile"));
            }
        }

        public ObservableRangeCollection<Project> Projects { get => _projects; set => Set(ref _projects, value); }
        /// <summary>
        /// Null and identical values are ignored, so a binding cannot clear a selection once one is
        /// made.
        /// </summary>
        public Project SelectedInitialEvent
        {
            get => _selectedInitialEvent;
            set
            {
                if (value == null) return;
                if (_selectedInitialEvent == value) return;
                _selectedInitialEvent = value;
                OnPropertyChanged("SelectedInitialEvent");
            }
        }
        /// <summary>
        /// Same rules as SelectedInitialEvent; CheckAndPostSimulation requires both to be set and
        /// different.
        /// </summary>
        public Project SelectedEndEvent
        {
            get => _selectedEndEvent;
            set
            {
                if (value == null) return;
                if (_selectedEndEvent == value) return;
                _selectedEndEvent = value;
                OnPropertyChanged("SelectedEndEvent");
            }
        }
        public bool TccIsChecked { get => _tccIsChecked; set => Set(ref _tccIsChecked, value); }
        public bool TceIsChecked { get => _tceIsChecked; set => Set(ref _tceIsChecked, value); }
        public bool TclIsChecked { get => _tclIsChecked; set => Set(ref _tclIsChecked, value); }
        public bool AsmeIsChecked { get => _asmeIsChecked; set => Set(ref _asmeIsChecked, value); }
        public bool AsmeFsIsChecked { get => _asmeFsIsChecked; set => Set(ref _asmeFsIsChecked, value); }
        public bool SliderIsChecked { get => _sliderIsChecked; set => Set(ref _sliderIsChecked, value); }
        public bool MonthIsChecked { get => _monthIsChecked; set => Set(ref _monthIsChecked, value); }
        public bool DateIsChecked { get => _dateIsChecked; set => Set(ref _dateIsChecked, value); }
        public double SliderValue { get => _sliderValue; set => Set(ref _sliderValue, value); }
        public int MonthValue { get => _monthValue; set => Set(ref _monthValue, value); }
        public int MonthDateValue { get => _monthDateValue; set => Set(ref _monthDateValue, value); }
        public DateTime DateValue { get => _dateValue; set => Set(ref _dateValue, value); }
        /// <summary>
        /// Raises a change notification on every assignment, even when the same equipment is set
        /// again.
        /// </summary>
        public Equipment Equipment
        {
            get
            {
                return _equipment;
            }
            set
            {
                _equipment = value;
                OnPropertyChanged("Equipment");
            }
        }
        /// <summary>
        /// Besides guarding OnSimulate, this is bindable so the view can reflect a simulation in
        /// progress.
        /// </summary>
        public bool LoadingSimulation { get => _loadingSimulation; set => Set(ref _loadingSimulation, value); }
        public bool LoadingPdf { get => _loadingPdf; set => Set(ref _loadingPdf, value); }
    }
}
