// Stands in for: the phone under the app, as the Android head sets it up (Xamarin.Forms.Forms.Init on Android:
// Device.PlatformServices, Device.Info, the idiom, ISystemResourcesProvider, the main thread and its Looper, timers).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Selnerex.Mobile.Host
{
    /// <summary>
    /// The platform part of the host: what Forms.Init and the Android main thread give Xamarin.Forms on a phone,
    /// and the start of the app as MainActivity.OnCreate does it.
    /// </summary>
    public static partial class HostPlatform
    {
        /// <summary>
        /// The phone's main thread. Everything that touches pages runs here.
        /// </summary>
        public static UiThread Ui { get; private set; }

        /// <summary>
        /// The app's private storage: the SQLite file, the settings file and saved files.
        /// </summary>
        public static string DataDir { get; private set; }

        /// <summary>
        /// A tablet (--tablet) rather than a phone.
        /// </summary>
        public static bool Tablet { get; private set; }

        /// <summary>
        /// What the phone showed outside the app's pages since the last screen (crashes, opened links, toasts):
        /// printed once by the next screen.
        /// </summary>
        public static readonly ConcurrentQueue<string> Events = new ConcurrentQueue<string>();

        static int _httpInFlight;
        static IDisposable _httpListener;

        /// <summary>
        /// Forms.Init: puts the platform services in place. Needed before any page, binding or Application exists.
        /// </summary>
        public static void Init(string dataDir, bool tablet)
        {
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            Tablet = tablet;
            if (Ui == null)
            {
                Ui = new UiThread();
                _httpListener = DiagnosticListener.AllListeners.Subscribe(new HttpWatcher());
            }
            IsQuiet(TimeSpan.Zero);
            while (Events.TryDequeue(out _))
            {
            }
            Device.PlatformServices = new PlatformServices();
            Ui.Idle -= Screen.SyncShownPages;
            Ui.Idle += Screen.SyncShownPages;
            Dialogs.Subscribe();
            Device.Info = new HostDeviceInfo(tablet);
            Device.SetIdiom(tablet ? TargetIdiom.Tablet : TargetIdiom.Phone);
            Device.SetFlags(new[] { "IndicatorView_Experimental", "CollectionView_Experimental" });
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            InitStubs();
        }

        static partial void InitStubs();

        /// <summary>
        /// Lines shown over the page by the package stand-ins (loading indicator; toasts and opened links once).
        /// </summary>
        internal static List<string> Overlays()
        {
            var lines = new List<string>();
            AddOverlays(lines);
            return lines;
        }

        static partial void AddOverlays(List<string> lines);

        /// <summary>
        /// Starts the phone and the app on it, as the launcher starts MainActivity: platform init, the app's
        /// registrations, new App() and its start. Returns the screen to drive it with.
        /// </summary>
        public static Screen Start(string dataDir, bool tablet)
        {
            Init(dataDir, tablet);
            Run(() =>
            {
                OnCreate();
                if (Application.Current != null)
                {
                    Application.Current.SendStart();
                }
            });
            var screen = new Screen();
            screen.Settle(TimeSpan.FromMilliseconds(200), TimeSpan.FromSeconds(10));
            return screen;
        }

        /// <summary>
        /// MainActivity.OnCreate after Forms.Init: the app's registrations and LoadApplication(new App()).
        /// </summary>
        static partial void OnCreate();

        /// <summary>
        /// The push token Firebase hands to MainActivity (`--push-token TOKEN`): what RegisterForPushNotifications
        /// does once the token comes.
        /// </summary>
        public static void PushToken(string token)
        {
            TokenReceived(token);
        }

        static partial void TokenReceived(string token);

        /// <summary>
        /// The file the next photo taken or picked comes from (`camera FILE`).
        /// </summary>
        public static string NextPhoto
        {
            get => _nextPhoto;
            set
            {
                _nextPhoto = value;
                OnNextPhoto(value);
            }
        }

        static string _nextPhoto;

        static partial void OnNextPhoto(string file);

        /// <summary>
        /// The screen's orientation, as the activity's RequestedOrientation sets it.
        /// </summary>
        public static void SetOrientation(bool landscape)
        {
            ((HostDeviceInfo)Device.Info).Turn(landscape);
            Report("orientation: " + (landscape ? "landscape" : "portrait"));
        }

        /// <summary>
        /// The device's network (`offline`, `online`), as the app reads it through Xamarin.Essentials.
        /// </summary>
        public static string SetNetwork(bool online)
        {
            string result = "no network stand-in in the build";
            OnNetwork(online, ref result);
            return result;
        }

        static partial void OnNetwork(bool online, ref string result);

        /// <summary>
        /// The open popups (Rg.Plugins.Popup's stack), bottom first.
        /// </summary>
        internal static IReadOnlyList<Page> Popups()
        {
            var popups = new List<Page>();
            AddPopups(popups);
            return popups;
        }

        static partial void AddPopups(List<Page> popups);

        /// <summary>
        /// What a touch effect on the view does when it is tapped (the TouchEffect stand-in's Completed).
        /// </summary>
        internal static void TouchOf(View view, ref Action tap)
        {
            AddTouch(view, ref tap);
        }

        static partial void AddTouch(View view, ref Action tap);

        /// <summary>
        /// MainActivity.OnBackPressed: done is set when the app's part handled the press (it calls
        /// BaseOnBackPressed itself when it lets the default run).
        /// </summary>
        internal static void OnBackPressed(ref bool done)
        {
            // The photo browser is an activity of its own over MainActivity: back closes it.
            if (Stormlion.PhotoBrowser.PhotoBrowser.Current != null)
            {
                Stormlion.PhotoBrowser.PhotoBrowser.Close();
                done = true;
                return;
            }
            BackPressed(ref done);
        }

        static partial void BackPressed(ref bool done);

        /// <summary>
        /// FormsAppCompatActivity.OnBackPressed, the default: the top modal page, else the main page, gets the
        /// press (a navigation page pops, an open menu closes); when none takes it the activity finishes and the
        /// app goes to the background.
        /// </summary>
        public static void BaseOnBackPressed()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
            {
                return;
            }
            var modal = main.Navigation.ModalStack;
            if (modal.Count > 0)
            {
                if (!modal[modal.Count - 1].SendBackButtonPressed())
                {
                    main.Navigation.PopModalAsync();
                }
                return;
            }
            if (!main.SendBackButtonPressed())
            {
                Application.Current.SendSleep();
                Report("back left the app: it is in the background (resume brings it back)");
            }
        }

        /// <summary>
        /// MainActivity.OnPushNotificationOpened with the tapped notification's extras.
        /// </summary>
        internal static void OnPushNotificationOpened(IDictionary<string, string> extras, ref string result)
        {
            PushNotificationOpened(extras, ref result);
        }

        static partial void PushNotificationOpened(IDictionary<string, string> extras, ref string result);

        /// <summary>
        /// Goes where a licensed tile goes (only for the fixed list of licence-gated keys).
        /// </summary>
        internal static void Open(string key, ref string result)
        {
            OpenGated(key, ref result);
        }

        static partial void OpenGated(string key, ref string result);

        /// <summary>
        /// Runs the action on the main thread and waits for it; an exception comes back to the caller.
        /// </summary>
        public static void Run(Action action)
        {
            Run<object>(() =>
            {
                action();
                return null;
            });
        }

        public static T Run<T>(Func<T> func)
        {
            if (Ui.IsCurrent)
            {
                return func();
            }
            T result = default(T);
            System.Runtime.ExceptionServices.ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Ui.Post(_ =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        error = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        /// <summary>
        /// True while nothing is pending: no work queued on the main thread, none run there for the quiet period,
        /// no HTTP request in flight, and no thread-pool work queued or running (but the caller's, and threads
        /// that never come back to the pool, such as a test runner's: the fewest ever seen busy).
        /// </summary>
        public static bool IsQuiet(TimeSpan quiet)
        {
            ThreadPool.GetMaxThreads(out var max, out _);
            ThreadPool.GetAvailableThreads(out var available, out _);
            var busy = max - available - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
            if (busy < _idleBusy)
            {
                _idleBusy = busy;
            }
            return Ui.Pending == 0 && Ui.SinceLastWork >= quiet && Volatile.Read(ref _httpInFlight) == 0
                && ThreadPool.PendingWorkItemCount == 0 && busy <= _idleBusy;
        }

        static int _idleBusy = int.MaxValue;

        /// <summary>
        /// Tells the screen something the phone showed outside the app's pages (printed once).
        /// </summary>
        public static void Report(string text)
        {
            Events.Enqueue(text);
        }

        /// <summary>
        /// Counts the HTTP requests in flight through the HttpClient diagnostics (no handler can be put into the
        /// app's clients), so that waiting knows when replies are still to come.
        /// </summary>
        sealed class HttpWatcher : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
                }
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                {
                    Interlocked.Increment(ref _httpInFlight);
                }
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref _httpInFlight);
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }

    /// <summary>
    /// The phone's main thread and its message loop: one thread runs posted work in order. It is the thread's
    /// SynchronizationContext, so an await begun on it continues on it. An exception escaping posted work is what
    /// crashes the app on a phone: here it is reported on the screen and the loop goes on.
    /// </summary>
    public sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread _thread;
        readonly Stopwatch _clock = Stopwatch.StartNew();
        long _lastWork;
        int _pending;

        /// <summary>
        /// Runs on the main thread each time its queue runs empty (the platform reacting to what the work changed).
        /// </summary>
        public event Action Idle;

        public UiThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        public int Pending => Volatile.Read(ref _pending);

        public TimeSpan SinceLastWork => _clock.Elapsed - TimeSpan.FromTicks(Interlocked.Read(ref _lastWork));

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add((d, state));
        }

        /// <summary>
        /// Timer ticks are posted without counting as pending work, so a repeating timer doesn't keep the
        /// phone from ever looking idle.
        /// </summary>
        internal void PostTick(Action action)
        {
            _queue.Add((_ => action(), (object)"tick"));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            HostPlatform.Run(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in _queue.GetConsumingEnumerable())
            {
                var tick = ReferenceEquals(state, "tick");
                try
                {
                    callback(tick ? null : state);
                }
                catch (Exception e)
                {
                    HostPlatform.Report("crash: " + e);
                }
                if (!tick)
                {
                    Interlocked.Exchange(ref _lastWork, _clock.Elapsed.Ticks);
                    Interlocked.Decrement(ref _pending);
                }
                if (_queue.Count == 0)
                {
                    try
                    {
                        Idle?.Invoke();
                    }
                    catch (Exception e)
                    {
                        HostPlatform.Report("crash: " + e);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Device.PlatformServices as Xamarin.Forms' Android platform gives it.
    /// </summary>
    sealed class PlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();

        public bool IsInvokeRequired => !HostPlatform.Ui.IsCurrent;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            HostPlatform.Ui.Post(_ => action(), null);
        }

        public Ticker CreateTicker()
        {
            return new HostTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        /// <summary>
        /// The Android sizes in sp (Material type scale; the old sizes when asked for them).
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Medium:
                    return useOldSizes ? 18 : 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Header:
                    return 96;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<System.IO.Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return Http.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new IsolatedStore(Path.Combine(HostPlatform.DataDir, "isolated"));
        }

        public void OpenUriAction(Uri uri)
        {
            HostPlatform.Report("opened: " + uri);
        }

        /// <summary>
        /// Calls back on the main thread after each interval for as long as the callback returns true.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => HostPlatform.Ui.PostTick(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                }
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            HostPlatform.Report("the app quit");
        }

        /// <summary>
        /// A rough size for views that a renderer would measure: text at about half its font size per character,
        /// wrapped to the width given.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = null;
            double font = 14;
            switch (view)
            {
                case Label l:
                    text = l.Text ?? l.FormattedText?.ToString();
                    font = l.FontSize;
                    break;
                case Button b:
                    text = b.Text;
                    font = b.FontSize;
                    break;
                case Entry e:
                    text = e.Text ?? e.Placeholder;
                    font = e.FontSize;
                    break;
            }
            if (text == null)
            {
                return new SizeRequest(new Size(40, 40));
            }
            var width = Math.Max(1, text.Length) * font * 0.55 + (view is Label ? 0 : 24);
            var lines = double.IsInfinity(widthConstraint) || widthConstraint <= 0 ? 1 : Math.Ceiling(width / widthConstraint);
            var size = new Size(Math.Min(width, double.IsInfinity(widthConstraint) ? width : widthConstraint), lines * font * 1.3 + (view is Label ? 0 : 20));
            return new SizeRequest(size);
        }
    }

    /// <summary>
    /// The animation clock: ticks every 16 ms on the main thread while animations run.
    /// </summary>
    sealed class HostTicker : Ticker
    {
        Timer _timer;

        protected override void EnableTimer()
        {
            _timer = new Timer(_ => HostPlatform.Ui.PostTick(() => SendSignals(-1)), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>
    /// A phone's screen: 360x640 dp at 3x (1080x1920 px); a tablet's 800x1280 dp at 2x.
    /// </summary>
    sealed class HostDeviceInfo : DeviceInfo
    {
        Size _scaled;
        readonly double _scale;

        public HostDeviceInfo(bool tablet)
        {
            _scaled = tablet ? new Size(800, 1280) : new Size(360, 640);
            _scale = tablet ? 2 : 3;
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        /// <summary>
        /// Turns the screen (the activity's requested orientation).
        /// </summary>
        public void Turn(bool landscape)
        {
            if (landscape != (_scaled.Width > _scaled.Height))
            {
                _scaled = new Size(_scaled.Height, _scaled.Width);
                CurrentOrientation = landscape ? DeviceOrientation.Landscape : DeviceOrientation.Portrait;
                OnPropertyChanged(nameof(ScaledScreenSize));
            }
        }

        public override Size PixelScreenSize => new Size(_scaled.Width * _scale, _scaled.Height * _scale);

        public override Size ScaledScreenSize => _scaled;

        public override double ScalingFactor => _scale;
    }

    /// <summary>
    /// The system styles Application reads at construction (Device.Styles keys), with Android's text sizes.
    /// </summary>
    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            void Add(string key, double size)
            {
                var style = new Style(typeof(Label));
                style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = size });
                dictionary[key] = style;
            }
            Add(Device.Styles.TitleStyleKey, 24);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 14);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return dictionary;
        }
    }

    /// <summary>
    /// Application.Properties' store: files in a folder of the data folder.
    /// </summary>
    sealed class IsolatedStore : IIsolatedStorageFile
    {
        readonly string _root;

        public IsolatedStore(string root)
        {
            _root = root;
            Directory.CreateDirectory(root);
        }

        string Full(string path) => Path.Combine(_root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult((DateTimeOffset)File.GetLastWriteTimeUtc(Full(path)));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}
