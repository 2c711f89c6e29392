using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.AspNetCore.Builder;
using Plugin.Settings;
using Rg.Plugins.Popup.Services;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Host;
using Selnerex.Mobile.Server;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// Initialises the host's platform (AppHarness) before any request is sent, starts the server stand-in
    /// in-process on a free loopback port with the tests' own seed, points ServiceUrls at it (SELNEREX_SERVER)
    /// and gives the app a settings file of its own. Tests that use it (or ServiceUrls, Settings, Context or the
    /// app) join the "Server stand-in" collection.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public WebApplication Server { get; }

        public ServerFixture()
        {
            AppHarness.InitPlatform();
            Server = ServerApp.Build("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "server-seed.json"));
            Environment.SetEnvironmentVariable("SELNEREX_SERVER", Server.Urls.First());
            Context.Settings = new FileSettings(Path.Combine(Path.GetTempPath(), $"selnerex-server-tests-{Guid.NewGuid():N}.json"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SELNEREX_SERVER", null);
            Server.StopAsync().GetAwaiter().GetResult();
        }
    }

    /// <summary>
    /// The resend loops (Resend, ResendHelper) outlive the test that started them and read their queues through
    /// Context each time they wake. Before any test runs, those stores are set to empty ones, so that what a test
    /// or AppHarness.Stop puts back is never null and a loop that wakes with no app ends instead of throwing.
    /// </summary>
    internal static class EmptyResendQueues
    {
        [ModuleInitializer]
        internal static void Set()
        {
            Context.NotificationSqlService = Empty<INotificationSqlService>();
            Context.FlashSqlService = Empty<IFlashSqlService>();
            Context.DraftSqlService = Empty<IDraftSqlService>();
            Context.ProductionControlSqlService = Empty<IProductionControlSqlService>();
            Context.InspectionPlanSqlService = Empty<IInspectionPlanSqlService>();
            Context.SingularitySqlService = Empty<ISingularitySqlService>();
            Context.SingularityStatusSqlService = Empty<ISingularityStatusSqlService>();
            Context.SingularityPhotoSqlService = Empty<ISingularityPhotoSqlService>();
            Context.SingularityImageMarksService = Empty<ISingularityImageMarksService>();
        }

        private static T Empty<T>() where T : class => Fake.Of<T>((method, args) =>
        {
            var type = method.ReturnType.IsGenericType ? method.ReturnType.GetGenericArguments()[0] : method.ReturnType;
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(type) : null;
        });
    }

    [CollectionDefinition("Server stand-in")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// A job test's base: [Collection("Server stand-in")] on the class, AppHarness.Start or SignIn in the test;
    /// after each test the app is closed (AppHarness.Stop).
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        public void Dispose() => AppHarness.Stop();
    }

    /// <summary>
    /// The app as a phone runs it, for the job tests (all in the "Server stand-in" collection: the app's state is
    /// process-wide): the host's platform (stubs/Host) initialised once by ServerFixture, a fresh app from the
    /// program's start against the in-process server stand-in, driven with the host's typed commands
    /// (screen.Execute("tap Sign in") returns the screen printed after it).
    /// </summary>
    public static class AppHarness
    {
        public const string Employee = "ana@selnerex.test";
        public const string EmployeePassword = "Secret#1";
        public const string Customer = "carlos@selnerex.test";
        public const string CustomerPassword = "Secret#2";

        private static readonly PropertyInfo[] Services = typeof(Context).GetProperties().Where(p => p.CanWrite).ToArray();
        private static string _dataDir;
        private static object[] _before;

        /// <summary>
        /// Forms.Init on the host's platform (and the device's network switch), once per process.
        /// </summary>
        public static void InitPlatform()
        {
            if (HostPlatform.Ui == null)
            {
                HostPlatform.Init(NewDataDir(), false);
            }
        }

        /// <summary>
        /// A fresh install, logged out: a new data folder (no settings, no SQLite file), then the app's start.
        /// </summary>
        public static Screen Start(bool tablet = false)
        {
            _dataDir = NewDataDir();
            return Restart(tablet);
        }

        /// <summary>
        /// The app's process killed and started again on the same device data: what a new process holds empty is
        /// emptied, then MainActivity's start (new App(), OnStart).
        /// </summary>
        public static Screen Restart(bool tablet = false)
        {
            InitPlatform();
            _before ??= Services.Select(p => p.GetValue(null)).ToArray();
            new Screen().Settle(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(10));
            HostPlatform.Run(() =>
            {
                App.HubConnection?.DisposeAsync();
                App.HubConnection = null;
                Resend.ResendIsRunning = false;
                ResendHelper.Current.IsRunning = false;
                SimpleIoc.Default.Reset();
                ((IDictionary)typeof(ViewModelLocator).GetField("Instances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
                // sqlite-net keeps its table mappings per process; BaseDataClass creates a table only when unmapped.
                var mappings = (IDictionary)typeof(SQLiteConnection).GetField("_mappings", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                lock (mappings)
                {
                    mappings.Clear();
                }
                typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                // Each pop is posted to this (the main) thread, so the stack shrinks only after this returns.
                for (var open = PopupNavigation.Instance.PopupStack.Count; open > 0; open--)
                {
                    PopupNavigation.Instance.PopAsync(false);
                }
                while (UserDialogs.Pending is { } dialog)
                {
                    dialog.Answer(dialog.Buttons[0]);
                }
                UserDialogs.Instance.Loading().Hide();
            });
            return HostPlatform.Start(_dataDir, tablet);
        }

        /// <summary>
        /// Closes the app: its work settled, Context, Application.Current, the photo browser and the network put back as they were
        /// before it started, so the tests of view models with fakes see no app.
        /// </summary>
        public static void Stop()
        {
            if (_before == null)
            {
                return;
            }
            new Screen().Settle(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(10));
            HostPlatform.Run(() =>
            {
                for (var i = 0; i < Services.Length; i++)
                {
                    Services[i].SetValue(null, _before[i]);
                }
                Application.Current = null;
                Stormlion.PhotoBrowser.PhotoBrowser.Close();
                Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.Internet;
            });
            _before = null;
        }

        /// <summary>
        /// A fresh app signed in through LoginPage, the seed's only company and branch chosen: the employee (on
        /// MainPage's HomePage) or the customer (on CostumerMainPage).
        /// </summary>
        public static Screen SignIn(bool customer = false) => customer
            ? SignIn(Start(), Customer, CustomerPassword, "== CostumerMainPage")
            : SignIn(Start(), Employee, EmployeePassword, "== HomePage");

        /// <summary>
        /// Signs in on the login page shown and chooses the first company and branch; the screen must then show
        /// lands (its title line).
        /// </summary>
        public static Screen SignIn(Screen screen, string user, string password, string lands)
        {
            var shown = Run(screen, "type Email " + user, "type Password " + password, "tap Sign in",
                "pick Select a company 0", "pick Select a branch 0", "tap Continue");
            if (!shown.Contains(lands))
            {
                throw new InvalidOperationException("sign-in did not get through:\n" + shown);
            }
            return screen;
        }

        /// <summary>
        /// Runs the commands in order; the screen after the last.
        /// </summary>
        public static string Run(Screen screen, params string[] commands)
        {
            string shown = null;
            foreach (var command in commands)
            {
                shown = screen.Execute(command);
            }
            return shown;
        }

        /// <summary>
        /// A new PNG of the given size in the temp folder, for `camera FILE`.
        /// </summary>
        public static string Photo(int width = 8, int height = 8)
        {
            var path = Path.Combine(Path.GetTempPath(), $"selnerex-photo-{Guid.NewGuid():N}.png");
            using (var bitmap = new SkiaSharp.SKBitmap(width, height))
            {
                File.WriteAllBytes(path, bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100).ToArray());
            }
            return path;
        }

        private static string NewDataDir() => Path.Combine(Path.GetTempPath(), $"selnerex-app-tests-{Guid.NewGuid():N}");
    }

    /// <summary>
    /// Stands in for a service (any interface Context holds) in the tests of view models: each call is recorded in
    /// Calls, and answered from Answers by method name, else by the answer given to Of (which sees every such call,
    /// so it may record it too), else with the return type's default. An answer is the method's result (wrapped in a
    /// Task when the method returns one), or the Task itself.
    /// </summary>
    public class Fake : DispatchProxy
    {
        public readonly List<(string Name, object[] Args)> Calls = new List<(string, object[])>();
        public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();
        private Func<MethodInfo, object[], object> _answer;

        public static T Of<T>(Func<MethodInfo, object[], object> answer = null) where T : class
        {
            var service = Create<T, Fake>();
            Of(service)._answer = answer;
            return service;
        }

        /// <summary>
        /// The fake behind a service it stands in for.
        /// </summary>
        public static Fake Of(object service) => (Fake)service;

        /// <summary>
        /// The arguments of the last call of the method (null if none).
        /// </summary>
        public object[] Args(string name)
        {
            lock (Calls)
            {
                return Calls.LastOrDefault(c => c.Name == name).Args;
            }
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            lock (Calls)
            {
                Calls.Add((method.Name, args));
            }
            var value = Answers.TryGetValue(method.Name, out var answer) ? answer(args) : _answer?.Invoke(method, args);
            var type = method.ReturnType;
            if (value is Task || type == typeof(Task))
            {
                return value ?? Task.CompletedTask;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                var result = type.GetGenericArguments()[0];
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result).Invoke(null, new[] { value ?? Default(result) });
            }
            return value ?? Default(type);
        }

        private static object Default(Type type) => type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
    }
}
