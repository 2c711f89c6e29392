/*
 * Holds the state of a 3D viewer page and drives it only through events. The page subscribes to
 * the On… events and calls GetModelsAsync, GetPoints, GetWeldingModelsAsync or GetModels to get
 * JSON for the viewer's scripts. An equipment or part arrives through the messenger and sets the
 * asset id, models and parts, then starts loading measurement events in the background. Points
 * come from the chosen event, or from a simulation, which also sets _simulated. Changed parts
 * depend on the colour-model type and the events the selector popup sends back. Close removes
 * every subscription the constructor makes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels.View3d
{
    /// <summary>
    /// The 3D viewer of an equipment or part opened from the 3D lists ("OpenView3dPage"): its
    /// models, TML points, changed parts and welding models. The page hands them to the viewer's
    /// scripts when the events below are raised.
    /// </summary>
    public class View3dViewModel : BaseViewModel
    {
        /// <summary>
        /// This is the equipment last opened, or the one built for a part. Simulate sends it to the
        /// simulation page.
        /// </summary>
        private Equipment _equipment;
        /// <summary>
        /// These are the changed-part models now in the viewer. GetModels serialises them, and
        /// RemoveChangedModels moves them to ListToDelete.
        /// </summary>
        private List<ColorModel3d> _changedModels = new List<ColorModel3d>();
        /// <summary>
        /// This is the colour-model type last chosen in the selector popup, and it is 1 until the
        /// popup answers. LoadChanges sends it to the server, and type 1 also turns on colours per
        /// project.
        /// </summary>
        private int _colorModel3dType = 1;
        /// <summary>
        /// This is true once a simulation has supplied the points and false again after GetPoints.
        /// ShowVR uses it to choose between showing the simulation and starting one.
        /// </summary>
        private bool _simulated;
        private double _pointSize = 1.6;
        private string _parentName;
        private double _loadingProgress;
        private bool _optionsIsVisible;
        private bool _loadingInspectionMethod;
        private bool _isComponentVisible;
        private bool _isEventsVisible;
        private List<ColorModel3d> _weldingModel3d;
        private bool _loadingWeldingModels;
        private ObservableCollection<Project> _projects;
        private Project _selectedProject;
        private bool _loadingProjects;
        /// <summary>
        /// The range slider is shown first. ChangeSliderCommand always keeps exactly one of the two
        /// sliders visible.
        /// </summary>
        private bool _isRangeSliderVisible = true;
        private bool _isSliderVisible;

        /// <summary>
        /// Each event is raised for the page, which does all the scripting. The sender is this view
        /// model, except for OnVisibility, whose sender is the part, and OnFocusPoint, whose sender
        /// is the point.
        /// </summary>
        public event EventHandler OnLoadEvent;
        public event EventHandler OnLoadChanges;
        public event EventHandler OnShowSketch;
        public event EventHandler OnShowPoints;
        public event EventHandler OnPointSize;
        public event EventHandler OnFitInWindows;
        public event EventHandler OnChangePosition;
        public event EventHandler OnScreenshotEvent;
        public event EventHandler OnVisibility;
        public event EventHandler OnFocusPoint;
        public event EventHandler OnClearModels;
        public event EventHandler OnPoint3dEventHandler;
        public event EventHandler OnRemoveModels;
        public event EventHandler OnShowPointsFromSimulation;
        public event EventHandler OnLoadWeldingEvent;

        #region Properties

        public ICommand EvalJS { get; set; }
        public ICommand FitInWindows { get; set; }
        public ICommand ScreenShot { get; set; }
        public ICommand ShowScketch { get; set; }
        public ICommand ShowChangesCommand { get; set; }
        public ICommand ShowTmlPointVisor3dListCommand { get; set; }
        public ICommand ShowVRCommand { get; set; }
        public ICommand ShowPlanCommand { get; set; }
        public ICommand AddPointCommand { get; set; }
        public ICommand ShowOptionsCommand { get; set; }
        public ICommand ChangePositionCommand { get; set; }
        public ICommand ChangeSliderCommand { get; set; }
        public ICommand OpenWeldingFilterCommand { get; set; }
        public ICommand SimulateCommand { get; set; }

        /// <summary>
        /// The asset id of the opened equipment (a part's root equipment): the owner of the
        /// saved views and of the points.
        /// </summary>
        public Guid Equipment { get; set; }
        /// <summary>
        /// Null means the models are not fetched yet, and GetModelsAsync then loads them from the
        /// server.
        /// </summary>
        public ObservableCollection<File> ListFile { get; set; }
        public ICollection<Part> PartList { get; set; }
        /// <summary>
        /// These are the models the page removes from the scene. RemoveChangedModels replaces the
        /// list rather than adding to it.
        /// </summary>
        public List<File> ListToDelete { get; set; }
        public List<TmlPointVisor3d> TmlPointVisor3dList { get; set; }
        /// <summary>
        /// This holds every value of every TML point, flattened by SetPoints. While it is empty,
        /// ShowPointList fetches the points first.
        /// </summary>
        public List<TmlPointVisor3dValue> Point3DList { get; set; }
        /// <summary>
        /// GetModelsAsync clears it, together with LoadingProgress, each time it hands models over.
        /// </summary>
        public Dictionary<string, double> ModelProgress { get; set; }
        public bool EnabledTouchPoint { get; set; }
        public bool SketchModel { get; set; }

        /// <summary>
        /// Filled by the web view (bound OneWayToSource): runs a script in the viewer.
        /// </summary>
        public Func<string, Task<string>> EvaluateJavascript { get; set; }

        public double pointSize
        {
            get => _pointSize;
            // Every assignment goes through Set with OnPointSize as the follow-up action, so the
            // page can resize the points.
            set => Set(ref _pointSize, value, () => OnPointSize?.Invoke(this, EventArgs.Empty));
        }

        public string ParentName { get => _parentName; set => Set(ref _parentName, value); }
        public double LoadingProgress { get => _loadingProgress; set => Set(ref _loadingProgress, value); }
        public bool OptionsIsVisible { get => _optionsIsVisible; set => Set(ref _optionsIsVisible, value); }
        public bool LoadingInspectionMethod { get => _loadingInspectionMethod; set => Set(ref _loadingInspectionMethod, value); }
        public bool IsComponentVisible { get => _isComponentVisible; set => Set(ref _isComponentVisible, value); }
        public bool IsEventsVisible { get => _isEventsVisible; set => Set(ref _isEventsVisible, value); }
        public List<ColorModel3d> WeldingModel3d { get => _weldingModel3d; set => Set(ref _weldingModel3d, value); }
        public bool LoadingWeldingModels { get => _loadingWeldingModels; set => Set(ref _loadingWeldingModels, value); }
        public ObservableCollection<Project> Projects { get => _projects; set => Set(ref _projects, value); }
        public bool LoadingProjects { get => _loadingProjects; set => Set(ref _loadingProjects, value); }
        public bool IsRangeSliderVisible { get => _isRangeSliderVisible; set => Set(ref _isRangeSliderVisible, value); }
        public bool IsSliderVisible { get => _isSliderVisible; set => Set(ref _isSliderVisible, value); }

        /// <summary>
        /// The measurement event whose points are shown; choosing one loads its points, and its
        /// welding models when those are shown.
        /// </summary>
        public Project SelectedProject
        {
            get => _selectedProject;
            // Welding models reload only when some were loaded before, so choosing an event never
            // fetches them unasked.
            set => Set(ref _selectedProject, value, () =>
            {
                OnShowPoints?.Invoke(this, EventArgs.Empty);
                if (WeldingModel3d?.Any() == true)
                    OnLoadWeldingEvent?.Invoke(this, EventArgs.Empty);
            });
        }

        #endregion

        public View3dViewModel()
        {
            ModelProgress = new Dictionary<string, double>();
            ListToDelete = new List<File>();
            Point3DList = new List<TmlPointVisor3dValue>();
            PartList = new List<Part>();
            Projects = new ObservableCollection<Project>();

            EvalJS = new RelayCommand(() =>
            {
                // The viewer is ready (or ready again): the scene is cleared and the models sent.
                OnClearModels?.Invoke(this, EventArgs.Empty);
                OnLoadEvent?.Invoke(this, EventArgs.Empty);
            });
            FitInWindows = new RelayCommand(() => OnFitInWindows?.Invoke(this, EventArgs.Empty));
            ScreenShot = new RelayCommand(() => OnScreenshotEvent?.Invoke(this, EventArgs.Empty));
            ShowScketch = new RelayCommand(() => OnShowSketch?.Invoke(this, EventArgs.Empty));
            // Showing the plan and adding a point both just raise OnShowPoints, the same event
            // that choosing an event raises.
            ShowPlanCommand = new RelayCommand(() => OnShowPoints?.Invoke(this, EventArgs.Empty));
            AddPointCommand = new RelayCommand(() => OnShowPoints?.Invoke(this, EventArgs.Empty));
            ChangePositionCommand = new RelayCommand(() => OnChangePosition?.Invoke(this, EventArgs.Empty));
            ShowOptionsCommand = new RelayCommand(() => OptionsIsVisible = !OptionsIsVisible);
            ChangeSliderCommand = new RelayCommand(() =>
            {
                IsRangeSliderVisible = !IsRangeSliderVisible;
                // The slider value is computed from the new range value, so the two sliders always
                // alternate.
                IsSliderVisible = !IsRangeSliderVisible;
            });
            ShowTmlPointVisor3dListCommand = new RelayCommand(ShowPointList);
            ShowChangesCommand = new RelayCommand(ShowChanges);
            ShowVRCommand = new RelayCommand(ShowVR);
            SimulateCommand = new RelayCommand(Simulate);
            OpenWeldingFilterCommand = new RelayCommand(async () => await NavigationService.OpenModal(AppPages.WeldingFilterPopupPage));

            // An equipment brings its own models and parts. The null-conditional reads keep a null
            // equipment from throwing before Open returns on it.
            MessengerService.Subscribe<string, Equipment>(this, "OpenView3dPage", (s, e) => Open(e, e?.AssetId ?? Guid.Empty, e?.Models, e?.Parts));
            // The same key is registered a second time with a Part payload, and Close removes both
            // registrations.
            MessengerService.Subscribe<string, Part>(this, "OpenView3dPage", (s, p) => OpenPart(p));
            MessengerService.Subscribe<Part>(this, "PartSetVisibility", p => OnVisibility?.Invoke(p, EventArgs.Empty));
            MessengerService.Subscribe<TmlPointVisor3dValue>(this, AppMessengers.SelectedPoint3d, p => OnFocusPoint?.Invoke(p, EventArgs.Empty));
            MessengerService.Subscribe<RemainingLife3dModel>(this, "LoadPointSimulation", ShowSimulation);
            // The type is only stored here, and the next LoadChanges uses it.
            MessengerService.Subscribe<string, int>(this, "SelectedColorModel3dType", (s, type) => _colorModel3dType = type);
            MessengerService.Subscribe<string, IEnumerable<Project>>(this, "SelectedProjects", (s, projects) => LoadChanges(projects));
        }

        /// <summary>
        /// The viewer is closed: it no longer answers the messages meant for an open viewer.
        /// </summary>
        public void Close()
        {
            // Each key and type pair matches one subscription made in the constructor.
            MessengerService.Unsubscribe<string, Equipment>(this, "OpenView3dPage");
            MessengerService.Unsubscribe<string, Part>(this, "OpenView3dPage");
            MessengerService.Unsubscribe<Part>(this, "PartSetVisibility");
            MessengerService.Unsubscribe<TmlPointVisor3dValue>(this, AppMessengers.SelectedPoint3d);
            MessengerService.Unsubscribe<RemainingLife3dModel>(this, "LoadPointSimulation");
            MessengerService.Unsubscribe<string, int>(this, "SelectedColorModel3dType");
            MessengerService.Unsubscribe<string, IEnumerable<Project>>(this, "SelectedProjects");
        }

        #region Opening

        private void OpenPart(Part part)
        {
            if (part == null)
                return;

            // A part shows its own models; points, views and simulation belong to its equipment.
            var rootId = part.RootAssetId != Guid.Empty ? part.RootAssetId : part.AssetId;
            var equipment = new Equipment { AssetId = rootId, Name = part.Name, PlannedAssetId = part.PlannedAssetId };
            // Models are never null here, so a part's models are never fetched again by
            // GetModelsAsync. A part with no models gets the no-models toast.
            Open(equipment, rootId, part.Models ?? new List<File>(), part.Children);
        }

        private void Open(Equipment equipment, Guid assetId, IEnumerable<File> models, IEnumerable<Part> parts)
        {
            if (equipment == null)
                return;

            _equipment = equipment;
            // The asset id is set before LoadProjects starts, because LoadProjects reads it.
            Equipment = assetId;
            ParentName = equipment.Name;
            // Null models (an equipment opened straight from the list) are fetched when the viewer
            // asks for them.
            ListFile = models == null ? null : new ObservableCollection<File>(models);
            PartList = parts?.ToList() ?? new List<Part>();
            // The components panel shows when there are parts and the events panel otherwise.
            // GetModelsAsync may switch this once parts arrive from the server.
            IsComponentVisible = PartList.Any();
            IsEventsVisible = !IsComponentVisible;
            // LoadProjects runs on the thread pool and is not awaited, so Open returns before the
            // events arrive.
            Task.Run(LoadProjects);
        }

        private async Task LoadProjects()
        {
            try
            {
                LoadingProjects = true;
                var events = await RemainingLifeService.GetRemainingLifeMeasurementEventByEquipmentId(Equipment);
                // A null reply gives an empty event list, and on error the previous list stays.
                Projects = new ObservableCollection<Project>(events ?? new List<Project>());
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                LoadingProjects = false;
            }
        }

        #endregion

        #region Models

        /// <summary>
        /// The opened models as the JSON array loadModels takes, or null when there are none.
        /// </summary>
        public async Task<string> GetModelsAsync()
        {
            try
            {
                // Models are fetched only when none were given and an asset is known. The result
                // is kept in ListFile, so later calls reuse it.
                if (ListFile == null && Equipment != Guid.Empty)
                {
                    LoadingInspectionMethod = true;
                    var equipment = await Model3DService.Get3DModels(Equipment);
                    ListFile = new ObservableCollection<File>(equipment?.Models ?? new List<File>());
                    // Parts from the server are used only if none came with the opening message.
                    if (!PartList.Any() && equipment?.Parts != null)
                    {
                        PartList = equipment.Parts;
                        IsComponentVisible = PartList.Any();
                        IsEventsVisible = !IsComponentVisible;
                    }
                }

                // With no models the page gets null and loads nothing, and the user sees a toast.
                if (ListFile == null || !ListFile.Any())
                {
                    Toast.ShowToast(ResourceContainerService.GetString("ThisPartHasNoAssociated3DModels"));
                    return null;
                }

                // Progress is reset just before the models are handed over for loading.
                ModelProgress.Clear();
                LoadingProgress = 0;
                return JsonConvert.SerializeObject(ListFile, Formatting.None);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
            finally
            {
                LoadingInspectionMethod = false;
            }
        }

        /// <summary>
        /// The welding models (type 3) of the equipment in the chosen event, as JSON for loadModels.
        /// </summary>
        public async Task<string> GetWeldingModelsAsync()
        {
            try
            {
                LoadingWeldingModels = true;
                // The event falls back to the project in Settings when none is chosen.
                var models = await Model3DService.GetWeldingModels(SelectedProject?.ProjectId ?? Settings.ProjectSelected, Equipment, 3);
                // An empty result is still stored as an empty list, so choosing another event does
                // not reload welding models until some have been found.
                WeldingModel3d = models ?? new List<ColorModel3d>();
                if (!WeldingModel3d.Any())
                {
                    Toast.ShowToast(ResourceContainerService.GetString("NoData"));
                    return null;
                }

                return JsonConvert.SerializeObject(WeldingModel3d, Formatting.None);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
            finally
            {
                LoadingWeldingModels = false;
            }
        }

        /// <summary>
        /// The changed-part models last chosen, as JSON for loadModels; null when none.
        /// </summary>
        public string GetModels()
        {
            // Null rather than an empty array tells the page there is nothing to add.
            return _changedModels.Any() ? JsonConvert.SerializeObject(_changedModels, Formatting.None) : null;
        }

        /// <summary>
        /// Moves the loaded changed-part models to ListToDelete, which the page then removes.
        /// </summary>
        public void RemoveChangedModels()
        {
            // The models are handed over as File items. _changedModels gets a new list rather than
            // being cleared, so ListToDelete keeps the old items.
            ListToDelete = _changedModels.Cast<File>().ToList();
            _changedModels = new List<ColorModel3d>();
        }

        private async void ShowChanges()
        {
            try
            {
                // The colour-model types come from the server and are kept on the device, where
                // the type selector reads them (offline, the stored ones are used).
                var types = await Model3DService.GetModels3dTypes();
                // The device copy is replaced only when the server returns at least one type. A
                // failure or an empty reply leaves the stored types as they are.
                if (types != null && types.Any())
                {
                    await ColorModel3DSqlService.DeleteAll();
                    await ColorModel3DSqlService.SaveColorModel3dTypes(types);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            // The selector answers with "SelectedColorModel3dType" and "SelectedProjects".
            await NavigationService.OpenModal(AppPages.ColorModel3dTypeSelectorPopupPage);
        }

        private async void LoadChanges(IEnumerable<Project> projects)
        {
            try
            {
                IsBusy = true;
                // Null entries are dropped. An empty choice keeps every changed part of the chosen
                // type.
                var chosen = projects?.Where(p => p != null).ToList() ?? new List<Project>();
                // The request always uses the project in Settings. The models are then narrowed to
                // those whose projectId matches a chosen event.
                var models = await Model3DService.GetChangedPartModels(Settings.ProjectSelected, Equipment, _colorModel3dType) ?? new List<ColorModel3d>();
                if (chosen.Any())
                    models = models.Where(m => chosen.Any(p => p.ProjectId == m.projectId)).ToList();

                // In mode 1 each project paints its changed parts with the colour picked for it.
                foreach (var model in models)
                {
                    // Example: in mode 1, a model of event P takes P's BackgroundColor and
                    // isChangeColor becomes true if P has a colour. In other modes, or when P has
                    // no colour, the model keeps its own colour.
                    var project = chosen.FirstOrDefault(p => p.ProjectId == model.projectId);
                    if (_colorModel3dType == 1 && !string.IsNullOrEmpty(project?.BackgroundColor))
                    {
                        model.color = project.BackgroundColor;
                        model.isChangeColor = true;
                    }
                }

                // The changes shown before are removed first, by the page, through ListToDelete.
                RemoveChangedModels();
                _changedModels = models;
                if (models.Any())
                {
                    OnLoadChanges?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    Toast.ShowToast(ResourceContainerService.GetString("NoData"));
                    // With nothing to show, OnRemoveModels lets the page remove the earlier
                    // changes now held in ListToDelete.
                    OnRemoveModels?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        #endregion

        #region Points

        /// <summary>
        /// The TML points of the equipment in the chosen event, one JSON object per planned TML
        /// (positions, colours, sizes, values) as addPoints takes them.
        /// </summary>
        public async Task<List<string>> GetPoints()
        {
            var result = new List<string>();
            try
            {
                IsBusy = true;
                // Real points replace simulated ones, so the next ShowVR opens a new simulation.
                _simulated = false;
                var points = await Model3DService.GetPoints(SelectedProject?.ProjectId ?? Settings.ProjectSelected, Equipment);
                SetPoints(points);
                // Only TMLs with at least one position are sent to the viewer. A TML without
                // positions still adds its values to Point3DList.
                result = TmlPointVisor3dList
                    .Where(v => v.positions != null && v.positions.Count > 0)
                    .Select(v => JsonConvert.SerializeObject(v, Formatting.None))
                    .ToList();
                if (result.Count == 0)
                    Toast.ShowToast(ResourceContainerService.GetString("ThereAreNoPointsToLoad"));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                IsBusy = false;
            }

            // On failure the list is empty, so the page adds no points.
            return result;
        }

        private void SetPoints(List<TmlPointVisor3d> points)
        {
            TmlPointVisor3dList = points ?? new List<TmlPointVisor3d>();
            // The values of every TML are flattened into one list, skipping TMLs whose values are
            // null.
            Point3DList = TmlPointVisor3dList.Where(v => v.values != null).SelectMany(v => v.values).ToList();
        }

        private async void ShowPointList()
        {
            OptionsIsVisible = false;
            // Points are fetched only while none are known. The event is raised afterwards in
            // either case.
            if (!Point3DList.Any())
                await GetPoints();

            OnPoint3dEventHandler?.Invoke(this, EventArgs.Empty);
        }

        private async void Simulate()
        {
            if (_equipment == null)
                return;

            // The simulation page is opened before the equipment is sent, so the page can receive
            // it.
            await NavigationService.NavigateTo(AppPages.View3dSimulatedPage, false, true);
            MessengerService.Send(_equipment, "OpenSimulatePage");
        }

        private void ShowSimulation(RemainingLife3dModel simulation)
        {
            if (simulation == null)
                return;

            // Simulated points replace the real ones in both lists, so the point list then shows
            // the simulated values.
            SetPoints(simulation.Points);
            _simulated = true;
            OnShowPointsFromSimulation?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the remaining life simulated last; with none yet, opens the simulation.
        /// </summary>
        private void ShowVR()
        {
            OptionsIsVisible = false;
            if (_simulated)
                OnShowPointsFromSimulation?.Invoke(this, EventArgs.Empty);
            else
                Simulate();
        }

        #endregion
    }
}
