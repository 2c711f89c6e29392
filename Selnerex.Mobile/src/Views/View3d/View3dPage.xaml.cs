/*
 * Hosts a web-based 3D viewer in WebViewControl and acts as the bridge between it and
 * View3dViewModel. View-model events and UI taps become JavaScript calls such as loadModels,
 * addPoints, setVisibility and setPointSize. JSON messages posted back by the viewer script arrive
 * in OnActionRegistered, which tracks loading progress, saves screenshots, forwards saved views
 * and opens a context menu for touched points. Messenger subscriptions push point updates and
 * get/set view requests, and they are removed when the page is detached. The loaded flag makes
 * EvalJS run once per appearance, triggered either by the viewer's "ready" message or by an
 * Android timer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.View3d;
using Selnerex.Mobile.Resources;
using Selnerex.Mobile.Core.Services;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Views.Popups;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TouchEffect.EventArgs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Page = Xamarin.Forms.Page;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Slider = Xamarin.Forms.Slider;
using VisualElement = Xamarin.Forms.VisualElement;
using Color = Xamarin.Forms.Color;
using Math = System.Math;

namespace Selnerex.Mobile.Views.View3d
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View3dPage : ContentPage
    {
        /// <summary>
        /// Replaced with an empty dictionary at the start of every model load in onLoadModels,
        /// onLoadWeldingModels and onLoadChanges.
        /// </summary>
        private Dictionary<string, double> _modelProgress;
        /// <summary>
        /// Camera preset index advanced by ChangePosition, which keeps it within 0 to 6.
        /// </summary>
        private int position;
        /// <summary>
        /// Set when EvalJS has been run for the current appearance, so the Android timer and the
        /// "ready" message cannot both run it; OnDisappearing clears it so the next appearance runs
        /// it again.
        /// </summary>
        private bool loaded;

        private Core.ViewModels.View3d.View3dViewModel _viewModel;
        /// <summary>
        /// Set after the first togglePlannedPoints call made by a point load, so later point loads
        /// do not toggle planned points a second time.
        /// </summary>
        private bool IsPlannedShowing = false;


        /// <summary>
        /// Holds one LoadingProgress entry per model id reported by the viewer; the progress values
        /// are summed to get the overall loading percentage.
        /// </summary>
        public List<LoadingProgress> Values;
        public View3dPage()
        {
            _modelProgress = new Dictionary<string, double>();
            InitializeComponent();
            
            this.On<iOS>().SetUseSafeArea(true);
            loaded = false;

            var url = DependencyService.Get<IBaseUrl>();
            url.Get();
            Values = new List<LoadingProgress>();
            var fileName = System.IO.Path.Combine(url.Get(), "3d-viewer.html");

           
            
            // The same instance serves as the binding context and as the source of every event
            // wired below, so XAML bindings and handlers share its state.
            BindingContext =_viewModel = new View3dViewModel();
            RangeSlider.DragStarted += RangeSliderOnDragStarted;
            RangeSlider.LowerValueChanged += RangeSliderOnLowerValueChanged;
            RangeSlider.UpperValueChanged += RangeSliderOnUpperValueChanged;
            
            WebViewControl.Source = "https://editor.viewer3d.example/lite";
            
            _viewModel.OnLoadEvent += onLoadModels;
            _viewModel.OnLoadChanges += onLoadChanges;
            _viewModel.OnShowSketch += OnShowSketch;
            _viewModel.OnShowPoints += OnShowPoints;
            _viewModel.OnPointSize += OnPointSize;
            RangeSlider.DragCompleted += RangeSliderOnDragCompleted;
            _viewModel.OnFitInWindows += OnFitInWindows;
            _viewModel.OnChangePosition += ChangePosition;
            _viewModel.OnScreenshotEvent += OnScreenShot;
            _viewModel.OnVisibility += OnVisibility;
            _viewModel.OnFocusPoint += OnFocusPoint;
            _viewModel.OnClearModels += OnClearModels;
            _viewModel.OnPoint3dEventHandler += OnPoint3dEventHandler;
            _viewModel.OnRemoveModels += RemoveModels;
            _viewModel.OnShowPointsFromSimulation += OnShowPointsFromSimulation;
            _viewModel.OnLoadWeldingEvent += onLoadWeldingModels;

            // Each JSON string the viewer script posts is delivered to OnActionRegistered.
            WebViewControl.RegisterAction(OnActionRegistered);

            // A measured point published under "measurementTmlPoint" is pushed into the viewer
            // through OnUpdatePoint; null payloads are ignored.
            MessengerService.Subscribe(
                this,
                "measurementTmlPoint",
                (string sender, TMLPoint args) =>
                {
                    if (args == null) { return; }                    
                    OnUpdatePoint(args);
                });

            MessengerService.Subscribe(
                this,
                "GetView",
                (string s) =>
                {
                    // Task.Run returns control to the messenger at once, so the sender is not
                    // blocked by the work.
                    Task.Run(() => onGetView3D());
                });

            MessengerService.Subscribe(
                this,
                "SetView",
                (string s, string args) =>
                {
                    // Runs off the messenger's thread; OnSetView itself moves the script call back
                    // onto the main thread.
                    Task.Run(() => OnSetView(args));
                });
        }

        protected override void OnAppearing()
        {

            base.OnAppearing();

            // On Android, if no "ready" message has arrived 1.5 seconds after the page appears,
            // EvalJS runs anyway; whichever path sees loaded as false first sets it and runs the
            // command.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Task.Delay(1500).ContinueWith((t) =>
                    {
                        if (!loaded)
                        {
                            loaded = true;
                            _viewModel.EvalJS.Execute(null);
                        }
                    });
                });
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clearing the flag lets the next appearance run EvalJS again.
            loaded = false;
            // Both payload types of "OpenView3dPage" are dropped, the Part form and the Equipment
            // form.
            MessengerService.Unsubscribe<string, Part>(this, "OpenView3dPage");
            MessengerService.Unsubscribe<string, Equipment>(this, "OpenView3dPage");
        }

        /// <summary>
        /// Popped from the navigation: the page and its view model stop listening, so only the
        /// viewer open now answers the viewer's messages.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            // A non-null Parent means the page was attached; cleanup only happens on detachment.
            if (Parent != null)
                return;

            MessengerService.Unsubscribe<string, TMLPoint>(this, "measurementTmlPoint");
            MessengerService.Unsubscribe<string>(this, "GetView");
            MessengerService.Unsubscribe<string, string>(this, "SetView");
            _viewModel.Close();
        }

        private void RangeSliderOnUpperValueChanged(object sender, EventArgs eventArgs)
        {
        }

        private void RangeSliderOnLowerValueChanged(object sender, EventArgs eventArgs)
        {
        }

        private void RangeSliderOnDragCompleted(object sender, EventArgs eventArgs)
        {
            // The bounds are truncated to int before the band tests, so a lower value of 24.9
            // counts as 24 and falls below 25.
            var rangeSlider = (Xamarin.RangeSlider.Forms.RangeSlider)sender;
            SetSliderPosition((int)rangeSlider.LowerValue, (int)rangeSlider.UpperValue);
        }

        private void RangeSliderOnDragStarted(object sender, EventArgs eventArgs)
        {
        }

        /// <summary>
        /// Each message is a LoadingProgress JSON object whose type field selects the action; any
        /// exception, including one from malformed JSON or a failed save, is swallowed so a bad
        /// message cannot crash the page.
        /// </summary>
        private async void OnActionRegistered(string param)
        {
            try
            {
                LoadingProgress loadingProgress = JsonConvert.DeserializeObject<LoadingProgress>(param);
                if (loadingProgress != null)
                {
                    switch (loadingProgress.type)
                    {
                        case "progress":
                            // Per-model progress is stored in the view model under the model id;
                            // its count becomes the divisor below.
                            _viewModel.ModelProgress[loadingProgress.id] = loadingProgress.progress;

                            // An existing entry for the id is updated in place, otherwise the
                            // message is added, so Values keeps one entry per id.
                            if (Values.FirstOrDefault(d => d.id == loadingProgress.id) != null)
                            {
                                Values
                                    .Where(o => o.id == loadingProgress.id)
                                    .ToList()
                                    .ForEach(d => { d.progress = loadingProgress.progress; });
                            }
                            else
                            {
                                Values.Add(loadingProgress);
                            }

                            // Example: two models at 100 and 50 give a sum of 150 over a count of
                            // 2, so 75; Math.Round rounds midpoints to even, so 62.5 shows as 62.
                            var sum = _viewModel.ModelProgress.Count;
                            var value = Math.Round(Values.Sum(x => x.progress) / sum, 0);
                            _viewModel.LoadingProgress = value;
                            break;

                        case "ready":
                            // Only the first "ready" per appearance runs EvalJS; customers also
                            // get the plan button checked and the plan command run, so planned
                            // points appear without a tap.
                            if (loaded == false)
                            {
                                loaded = true;
                                _viewModel.EvalJS.Execute(null);

                                if (Settings.IsCustomer)
                                {
                                    planButton.IsChecked = true;
                                    _viewModel.ShowPlanCommand.Execute(null);
                                }
                            }

                            break;
                        case "screenshot":
                            // The image arrives as base64; storage write permission is checked,
                            // requested if missing, and the picture is saved and confirmed only
                            // when it is granted.
                            if (loadingProgress.image != null)
                            {
                                var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

                                if (status != PermissionStatus.Granted)
                                {
                                    status = await Permissions.RequestAsync<Permissions.StorageWrite>();
                                }

                                if (status == PermissionStatus.Granted)
                                {
                                    await DependencyService.Get<IFilePlatformService>().SavePicture("screenshot", Convert.FromBase64String(loadingProgress.image));

                                    await DisplayAlert(AppResources.ImageSave, AppResources.TheImageHasBeenSaved, "OK");
                                }
                            }

                            break;
                        // These message types are accepted and need no action.
                        case "progress-error":
                        case "screenshot-error":
                        case "loaded":

                            break;

                        case "view":
                            // Views3DViewModel saves the view it receives as a View3D.
                            MessengerService.Send("view", "newView", JsonConvert.DeserializeObject<View3D>(loadingProgress.data));
                            break;
                        case "load":
                            break;
                        case "pointTouched":
                            // Touches are ignored while touch points are disabled in the view
                            // model.
                            if (_viewModel.EnabledTouchPoint == false) { return; }
                            var point = loadingProgress.point;
                            if (point != null)
                            {
                                // The touched point from the message is handed to the context menu
                                // popup.
                                await PopupNavigation.Instance.PushAsync(new ContextMenuOptionPopupPage(point));
                            }

                            break;
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        private void onLoadModels(object sender, EventArgs args)
        {
            try
            {
                // The work runs later on the main thread, so this catch only covers scheduling it.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    _modelProgress = new Dictionary<string, double>();

                    var models = await _viewModel.GetModelsAsync();
                    // Nothing is sent when the view model returns no models or the web view is
                    // gone.
                    if (string.IsNullOrEmpty(models) || (WebViewControl == null)) { return; }

                    // The models string is inserted verbatim as the script argument, so it must
                    // already be a JavaScript literal.
                    await WebViewControl.EvaluateJavaScriptAsync($"loadModels({models});");

                    // Points are hidden after a model load; a later point load turns them back on.
                    PointsVisibility(false);
                });
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private void onLoadWeldingModels(object sender, EventArgs args)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // Same sequence as onLoadModels, but the models come from the welding source.
                    _modelProgress = new Dictionary<string, double>();

                    var models = await _viewModel.GetWeldingModelsAsync();
                    if (string.IsNullOrEmpty(models) || (WebViewControl == null)) { return; }

                    await WebViewControl.EvaluateJavaScriptAsync($"loadModels({models});");

                    PointsVisibility(false);
                });
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private void onLoadChanges(object sender, EventArgs args)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // Models listed in ListToDelete are removed first, and the removal is awaited
                    // before the new models are sent.
                    await RemoveModels();
                    _modelProgress = new Dictionary<string, double>();

                    var models = _viewModel.GetModels();
                    if (string.IsNullOrEmpty(models))
                        return;

                    // Backslashes are stripped so escaped JSON becomes a literal; for example
                    // {\"id\":1} becomes {"id":1}.
                    string sView = models.Replace(@"\", string.Empty);
                    await WebViewControl.EvaluateJavaScriptAsync($"loadModels({sView});");
                });
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private void ChangePosition(object sender, EventArgs e)
        {
            // Cycles 1, 2, …, 6, 0; starting from 0, the first call sends 1. The script call is
            // not awaited.
            if (position < 6)
            {
                position++;
            }
            else
            {
                position = 0;
            }

            WebViewControl.EvaluateJavaScriptAsync("changeCameraPointOfView(" + position + ");");
        }

        private void OnClearModels(object sender, EventArgs e)
        {
            WebViewControl.EvaluateJavaScriptAsync("clear();");
        }

        private async void UpdatePointByColor(List<string> colors)
        {
            // The groups go to the viewer as a JSON array, e.g. ["red","yellow"] gives
            // showPointsOfGroups(["red","yellow"]);.
            string strList = JsonConvert.SerializeObject(colors);
            var a = $"showPointsOfGroups({strList});";
            await WebViewControl.EvaluateJavaScriptAsync(a);
        }

        private async void OnFitInWindows(object sender, EventArgs e)
        {
            await WebViewControl.EvaluateJavaScriptAsync("fitInWindow();");
        }

        private async void OnShowPoints(object sender, EventArgs e)
        {
            var lItems = await _viewModel.GetPoints();

            // An empty result sends nothing, so the points already in the viewer stay.
            if (lItems.Count <= 0) return;
            // Items serialized as embedded JSON strings are unwrapped into objects in the same way
            // as in OnShowPointsFromSimulation.
            var json = JsonConvert.SerializeObject(lItems, Formatting.None).Replace(@"\", string.Empty).Replace("\"{", "{");
            json = json.Replace("}\"", "}");

            string mDefenition = $"addPoints({json});";
            // If the whole payload serialized as a single string, removing the quotes just inside
            // the parentheses leaves its raw value.
            mDefenition = mDefenition.Replace("(\"", "(");
            mDefenition = mDefenition.Replace("\")", ")");

            await WebViewControl.EvaluateJavaScriptAsync(mDefenition.Trim());
            PointsVisibility(true);
            // Planned points are toggled only on the first load, because a second toggle would
            // hide them again.
            if (IsPlannedShowing == false)
            {
                await WebViewControl.EvaluateJavaScriptAsync($"togglePlannedPoints();");
                IsPlannedShowing = true;
            }

            Toast.ShowToast(AppResources.PointsLoaded);

            // After each point load the point size is reset to 1.6, matching a point-size slider
            // value of 0.2.
            await SetPointSizeValue(1.6);
        }

        private async void OnShowPointsFromSimulation(object sender, EventArgs e)
        {
            var points = new List<string>();
            // A null or empty list shows a toast and sends nothing.
            if (_viewModel.TmlPointVisor3dList == null || _viewModel.TmlPointVisor3dList?.Count <= 0)
            {
                Toast.ShowToast(ResourceContainerService.GetString(nameof(AppResources.ThereAreNoPointsToLoad)));
                return;
            }

            foreach (var visor3D in _viewModel.TmlPointVisor3dList)
            {
                // Only entries with at least one position and a non-empty matrix are sent to the
                // viewer.
                if (visor3D.positions.Count > 0 && !string.IsNullOrEmpty(visor3D.matrix))
                {
                    var jsonString = JsonConvert.SerializeObject(visor3D, Formatting.None);
                    points.Add(jsonString);
                }
            }

            if (points.Count <= 0) return;
            // Existing points are cleared first, so this load replaces points instead of
            // appending; nothing is cleared when no entry qualifies.
            await WebViewControl.EvaluateJavaScriptAsync("clearPoints();");

            // Example: the list ["{\"a\":1}"] serializes to ["{\\\"a\\\":1}"]; removing
            // backslashes gives ["{"a":1}"], and stripping the quotes beside the braces gives
            // [{"a":1}].
            var json = JsonConvert.SerializeObject(points, Formatting.None).Replace(@"\", string.Empty).Replace("\"{", "{");
            json = json.Replace("}\"", "}");
            string mDefenition = $"addPoints({json});";

            mDefenition = mDefenition.Replace("(\"", "(");
            mDefenition = mDefenition.Replace("\")", ")");

            await WebViewControl.EvaluateJavaScriptAsync(mDefenition.Trim());
            PointsVisibility(true);
            if (IsPlannedShowing == false)
            {
                await WebViewControl.EvaluateJavaScriptAsync($"togglePlannedPoints();");
                IsPlannedShowing = true;
            }

            Toast.ShowToast(AppResources.PointsLoaded);
        }

        private async void OnShowSketch(object sender, EventArgs e)
        {
            // The flag is flipped first and then sent in lowercase, because C# prints True and
            // JavaScript needs true.
            _viewModel.SketchModel = !_viewModel.SketchModel;
            var javaValue = $"setSketchMode({_viewModel.SketchModel.ToString().ToLower()});";
            await WebViewControl.EvaluateJavaScriptAsync(javaValue);
        }

        private async void OnScreenShot(object sender, EventArgs e)
        {
            await WebViewControl.EvaluateJavaScriptAsync("screenshot();");
        }

        /// <summary>
        /// Maps the slider's bounds, split into bands at 25, 50 and 75, to the color groups to
        /// show; the branches are tested in order and the first match wins. Example: 30 and 80 give
        /// green, blue and yellow, while 10 and 60 give green, red and yellow. Bounds that match no
        /// branch, such as 25 and 60, send nothing and leave the current filter in place.
        /// </summary>
        public void SetSliderPosition(int minValue, int maxValue)
        {
            if (minValue < 25 && maxValue > 75)
            {
                UpdatePointByColor(new List<string>() { "green", "red", "blue", "yellow" });
            }
            else if ((minValue >= 25 && minValue < 50) && maxValue > 75)
            {
                UpdatePointByColor(new List<string>() { "green", "blue", "yellow" });
            }
            else if ((minValue >= 50 && minValue < 75) && maxValue > 75)
            {
                UpdatePointByColor(new List<string>() { "blue", "green" });
            }
            else if (minValue >= 75 && maxValue > 75)
            {
                UpdatePointByColor(new List<string>() { "blue" });
            }

            else if (minValue < 25 && maxValue >= 50 && maxValue < 75)
            {
                UpdatePointByColor(new List<string>() { "green", "red", "yellow" });
            }
            else if (minValue < 25 && maxValue >= 25 && maxValue < 50)
            {
                UpdatePointByColor(new List<string>() { "red", "yellow" });
            }
            else if (minValue < 25 && maxValue < 25)
            {
                UpdatePointByColor(new List<string>() { "red" });
            }
            else if ((minValue > 25 && minValue < 50) && (maxValue > 50 && maxValue < 75))
            {
                UpdatePointByColor(new List<string>() { "green", "yellow" });
            }
            else if ((minValue > 25 && minValue < 50) && (maxValue > 25 && maxValue < 50))
            {
                UpdatePointByColor(new List<string>() { "yellow" });
            }
            else if ((minValue > 50 && minValue < 75) && (maxValue > 50 && maxValue < 75))
            {
                UpdatePointByColor(new List<string>() { "green" });
            }
        }

        private async void Slider_DragCompleted(object sender, EventArgs e)
        {
            var slider = (Slider)sender;
            double c = slider.Value;
            // The slider value is scaled by 100 and rounded, so 0.456 is sent as setOpacity(46);.
            await WebViewControl.EvaluateJavaScriptAsync($"setOpacity({Math.Round(c * 100)});");
        }

        /// <summary>
        /// Like the other option taps below, this runs its view-model command and then hides the
        /// options panel.
        /// </summary>
        private void AddPointsFrame_OnTapped(VisualElement sender, TouchCompletedEventArgs args)
        {
            var frame = (Frame)sender;
            _viewModel.AddPointCommand.Execute(null);
            _viewModel.OptionsIsVisible = false;
        }

        private void EvalJSFrame_OnTapped(VisualElement sender, TouchCompletedEventArgs args)
        {
            var frame = (Frame)sender;
            _viewModel.EvalJS.Execute(null);
            _viewModel.OptionsIsVisible = false;
        }

        private void FitInWindowsFrame_OnTapped(VisualElement sender, TouchCompletedEventArgs args)
        {
            var frame = (Frame)sender;
            _viewModel.FitInWindows.Execute(null);
            _viewModel.OptionsIsVisible = false;
        }

        private async void ScreenShotFrame_OnTapped(VisualElement sender, TouchCompletedEventArgs args)
        {
            var frame = (Frame)sender;

            // The screenshot is requested only when storage write permission is granted; the panel
            // closes either way.
            if (await PermissionsHelper.CheckAndRequestStorageWritePermission())
            {
                _viewModel.ScreenShot.Execute(null);
            }

            _viewModel.OptionsIsVisible = false;
        }

        private void CloseOptionFrame_OnTapped(VisualElement sender, TouchCompletedEventArgs args)
        {
            _viewModel.OptionsIsVisible = false;
        }

        private void ShowScketchFrame_OnTapped(VisualElement sender, TouchCompletedEventArgs args)
        {
            _viewModel.ShowScketch.Execute(null);
            _viewModel.OptionsIsVisible = false;
        }


        private async void OnComponentListTapped(object sender, EventArgs e)
        {
            // The popup is pushed first, and then the part list and file list are published
            // together as a tuple on "ComponentPartList".
            await PopupNavigation.Instance.PushAsync(new ComponentListPopupPage(_viewModel.PartList, _viewModel.ListFile));
            MessengerService.Send("ComponentPartList", "ComponentPartList", (_viewModel.PartList, _viewModel.ListFile));
        }

        private async void OnPointSize(object sender, EventArgs e)
        {
            double value = _viewModel.pointSize;
            // Formatting with the invariant culture keeps a dot as the decimal separator in the
            // script.
            await WebViewControl.EvaluateJavaScriptAsync($"setPointSize({value.ToString(CultureInfo.InvariantCulture)});");
        }

        private void OnSetView(string view)
        {
            try
            {
                // Backslashes are removed so an escaped JSON view becomes an object literal; the
                // script call is moved onto the main thread because this method is reached from
                // Task.Run.
                view = view.Replace(@"\", string.Empty);
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await WebViewControl.EvaluateJavaScriptAsync("setView(" + view + ");");
                });
            }
            catch (Exception e)
            {
            }
        }

        private async void OnVisibility(object sender, EventArgs e)
        {
            try
            {
                // The sender is the Part whose visibility changed; each of its model file ids gets
                // one setVisibility call carrying the part's IsChecked state.
                var part = sender as Part;

                var fileIds = new List<Guid>(part.Models.Select(p => p.FileId));
                if (part == null) return;

                // A part with no 3D models shows a toast instead of calling the viewer.
                if (fileIds.Count <= 0)
                {
                    Toast.ShowToast(AppResources.ThisPartHasNoAssociated3DModels);
                    return;
                }

                foreach (var fileId in fileIds)
                {
                    bool isChecked = part.IsChecked;
                    await WebViewControl.EvaluateJavaScriptAsync($"setVisibility('{fileId}',{isChecked.ToString().ToLower()});");
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
            }
        }

        private async void OnFocusPoint(object sender, EventArgs e)
        {
            try
            {
                // The sender carries the point to focus on; other senders are ignored. The camera
                // focuses on the point first, then its context menu opens.
                var point = sender as TmlPointVisor3dValue;
                if (point == null) return;

                var fileId = point.PlannedTmlId;

                var index = point.index;

                await WebViewControl.EvaluateJavaScriptAsync($"focusPoint('{fileId}',{index});");

                await PopupNavigation.Instance.PushAsync(new ContextMenuOptionPopupPage(point));
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
            }
        }

        /// <summary>
        /// Builds an UpdateTMLPoint from the measured point and sends it as JSON. Value, Col and
        /// Row are strings parsed with the current culture, and Color is a hex string whose R, G
        /// and B channels are doubles from 0 to 1.
        /// </summary>
        private async void OnUpdatePoint(TMLPoint point)
        {
            var update = new UpdateTMLPoint()
            {
                plannedTmlId = point.Point.PlannedTmlId,
                tmlPointId = point.Point.TmlPointId,

                values = new TMLPointValues()
                {
                    values = new LightPoint()
                    {
                        assetId = point.Point.AssetId,
                        tmlPointId = point.Point.TmlPointId,
                        value = Double.Parse(point.Point.Value),
                        col = Int32.Parse(point.Point.Col),
                        row = Int32.Parse(point.Point.Row),
                    },
                    color = new List<double>()
                    {
                        Color.FromHex(point.Point.Color).R,
                        Color.FromHex(point.Point.Color).G,
                        Color.FromHex(point.Point.Color).B,
                    }
                }
            };

            var json = JsonConvert.SerializeObject(update);
            await WebViewControl.EvaluateJavaScriptAsync("updatePoint(" + json + ");");
        }

        private async void Slider_PointSize(object sender, EventArgs e)
        {
            try
            {
                var slider = (Slider)sender;


                // The slider value is shown to one decimal, formatted with a dot and parsed
                // invariantly; the point size sent is eight times the value, so 0.2 shows "0.2"
                // and sets size 1.6.
                string context = $"{slider.Value}".ToString().Replace(",", ".");

                double value = slider.Value * 8;

                sliderText.Text = $"{double.Parse(context, CultureInfo.InvariantCulture):0.0}";
                await SetPointSizeValue(value);
            }
            catch (Exception exception)
            {

            }
        }

        private async Task SetPointSizeValue(double value)
        {
            // ToString uses the current culture, so any comma decimal separator is replaced with a
            // dot for JavaScript.
            await WebViewControl.EvaluateJavaScriptAsync("setPointSize(" + value.ToString().Replace(",", ".") + ");");
        }

        private async void PointsVisibility(bool value)
        {
            try
            {
                if (WebViewControl == null)
                {
                    return;
                }


                // The bool is lowercased into a JavaScript literal; nothing is sent when the web
                // view is gone.
                await WebViewControl.EvaluateJavaScriptAsync($"setVisiblePoints({value.ToString().ToLower()});");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private async void RemoveModels(object sender, EventArgs e)
        {
            try
            {
                // The FileIds of ListToDelete are sent as a JSON array with backslashes stripped;
                // this form is the event handler for OnRemoveModels.
                var jsonFile = JsonConvert.SerializeObject(_viewModel.ListToDelete.Select(f => f.FileId).ToList(), Formatting.None).ToString();
                jsonFile = jsonFile.Replace(@"\", string.Empty);


                await WebViewControl.EvaluateJavaScriptAsync($"removeModels({jsonFile});");
            }
            catch (Exception exception)
            {

            }
        }

        private async Task RemoveModels()
        {
            try
            {
                // Awaitable version of the removal, used by onLoadChanges to finish removing
                // models before loading changes.
                var jsonFile = JsonConvert.SerializeObject(_viewModel.ListToDelete.Select(f => f.FileId).ToList(), Formatting.None).ToString();
                jsonFile = jsonFile.Replace(@"\", string.Empty);


                await WebViewControl.EvaluateJavaScriptAsync($"removeModels({jsonFile});");
            }
            catch (Exception exception)
            {

            }
        }


        private async void medButton_Clicked(object sender, EventArgs e)
        {
            // The range bar is shown and planned points are toggled only while the TML button is
            // checked; otherwise the bar is hidden again.
            RangeBar.IsVisible = true;
            if (tmlButton.IsChecked == true)
                await WebViewControl.EvaluateJavaScriptAsync($"togglePlannedPoints();");
            else
                RangeBar.IsVisible = false;
        }
        private async void planButton_Clicked(object sender, EventArgs e)
        {
            // Checking the plan button unchecks the changes button and runs the plan command;
            // unchecking it clears all points from the viewer.
            if (planButton.IsChecked == true)
            {
                changesButton.IsChecked = false;
                _viewModel.ShowPlanCommand.Execute(null);
            }
            else
            {
                await WebViewControl.EvaluateJavaScriptAsync($"clearPoints();");
            }

        }
    }
}
