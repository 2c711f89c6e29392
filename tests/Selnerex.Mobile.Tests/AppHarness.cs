using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Ioc;
using Rg.Plugins.Popup.Services;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Host;
using Xamarin.Forms;

namespace Selnerex.Mobile.Tests
{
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
                SimpleIoc.Default.Reset();
                ((IDictionary)typeof(ViewModelLocator).GetField("Instances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
                typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                // sqlite-net's table mappings are process-wide; BaseDataClass creates a table only for a type not mapped yet.
                var mappings = (IDictionary)typeof(SQLite.SQLiteConnection).GetField("_mappings", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                lock (mappings)
                {
                    mappings.Clear();
                }
                while (PopupNavigation.Instance.PopupStack.Count > 0)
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
        /// Closes the app: its work settled, Context, Application.Current and the network put back as they were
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
                Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.Internet;
            });
            _before = null;
        }

        /// <summary>
        /// A fresh app signed in through LoginPage, the seed's only company and branch chosen: the employee (on
        /// MainPage's HomePage) or the customer (on CostumerMainPage).
        /// </summary>
        public static Screen SignIn(bool customer = false)
        {
            var screen = Start();
            var shown = Run(screen, "type Email " + (customer ? Customer : Employee), "type Password " + (customer ? CustomerPassword : EmployeePassword), "tap Sign in",
                "pick Select a company 0", "pick Select a branch 0", "tap Continue");
            if (!shown.Contains(customer ? "== CostumerMainPage" : "== HomePage"))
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

        private static string NewDataDir() => Path.Combine(Path.GetTempPath(), $"selnerex-app-tests-{Guid.NewGuid():N}");
    }
}
