/*
 * Drives NotifyViewModel and MyNotificationsViewModel online and offline against fakes that log
 * each call in _calls under a "Service.Method" name, then checks what lands in the device stores.
 * The constructor captures Context's services plus the device's platform and network state, points
 * Context at fresh fakes and starts online on Android. Dispose puts all of that back and clears
 * the settings and resend flags. Tests wait for a logged call with Until and read its arguments
 * with Args.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Selnerex.Mobile.Core.ViewModels;
using Xamarin.Essentials;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// The rules of the progress-report and SLA view models: the offline report kept for the
    /// resend queue and the SLAs kept on the device with their read state. Context's services are
    /// recording fakes; the network is switched off through Xamarin.Essentials.
    /// </summary>
    [Collection("Server stand-in")]
    public class ProgressReportAndSlaRulesTests : IDisposable
    {
        /// <summary>
        /// Every call any fake receives, in order. Fakes may be called from other threads, so each
        /// read and write locks this list.
        /// </summary>
        private readonly List<(string Name, object[] Args)> _calls = new List<(string, object[])>();
        private readonly Dictionary<PropertyInfo, object> _services = typeof(Context).GetProperties()
            .Where(p => p.CanWrite).ToDictionary(p => p, p => p.GetValue(null));
        /// <summary>
        /// Platform and network access as they were found, restored in Dispose.
        /// </summary>
        private readonly (DevicePlatform, NetworkAccess) _device = (DeviceInfo.Platform, Connectivity.NetworkAccess);

        public ProgressReportAndSlaRulesTests()
        {
            Context.Toast = Fake<IToast>();
            // GetString answers with its key.
            Context.ResourceContainerService = Fake<IResourceContainerService>((m, a) => a[0]);
            Context.MessengerService = Fake<IMessengerService>();
            Context.NavigationService = Fake<INavigationService>();
            Context.LocationService = Fake<ILocationService>();
            Context.NotificationService = Fake<INotificationService>();
            Context.SLAService = Fake<ISLAService>();
            Context.FileService = Fake<IFileService>();
            // Flash posts echo back the flash they were given; a call whose first argument is not
            // a Flash gets null.
            Context.FlashService = Fake<IFlashService>((m, a) => a.FirstOrDefault() as Flash);
            Context.NotificationSqlService = Fake<INotificationSqlService>();
            Context.FileSqlService = Fake<IFileSqlService>();
            Context.FlashSqlService = Fake<IFlashSqlService>();
            Context.DraftSqlService = Fake<IDraftSqlService>();
            Context.ProductionControlSqlService = Fake<IProductionControlSqlService>();
            (DeviceInfo.Platform, Connectivity.NetworkAccess, Settings.IsOnline) = (DevicePlatform.Android, NetworkAccess.Internet, true);
        }

        public void Dispose()
        {
            foreach (var service in _services)
                service.Key.SetValue(null, service.Value);
            (DeviceInfo.Platform, Connectivity.NetworkAccess) = _device;
            (Settings.ApplicationFunctionSendNotification, Settings.IsOnline) = (false, false);
            Resend.ResendIsRunning = false;
        }

        [Theory]
        [InlineData(false, 47, 45, false)]
        [InlineData(true, 47, 100, false)]
        [InlineData(false, 47, 45, true)]
        public async Task NotifyOfflineKeepsTheReportForTheResendQueueInsteadOfSending(bool doneOrNot, int progress, int stored, bool slaPostThrows)
        {
            Settings.ApplicationFunctionSendNotification = true;
            Resend.ResendIsRunning = false;
            // Offline, the report has to go to the device store rather than the server.
            Connectivity.NetworkAccess = NetworkAccess.None;
            var notify = NewNotify(new Status { StatusId = 2 });
            notify.Progress = progress;
            notify.CheckProgressIsVisible = doneOrNot;
            notify.CheckProgress = true;
            if (slaPostThrows)
            {
                // With slaPostThrows, PostSla answers a faulted task and the notify gets a planned
                // asset and a chosen SLA type; the report must be saved all the same.
                Context.FlashService = Fake<IFlashService>((m, a) => m == "PostSla" ? Task.FromException<Flash>(new TimeoutException()) : null);
                (notify.Activity.PlannedAssetId, notify.IsSLATypeVisible, notify.SelectedSLA) = (Guid.NewGuid(), true, new ServiceLevelAgreementType());
            }

            notify.SendCommand.Execute(null);
            // PopAsync marks the end of the send, so polling for it waits out the background work.
            await Until("NavigationService.PopAsync");

            // Args takes the last SaveNotification call. Traced rows: progress 47 with the check
            // hidden is stored as 45, and with the check visible and ticked it is stored as 100.
            // Status 2 is kept in each case.
            var report = (Notification)Args("NotificationSqlService.SaveNotification")[0];
            Assert.Equal((stored, 2), (report.Progress, report.StatusId));
            // The send leaves a resend pass marked as running; Dispose clears the flag.
            Assert.True(Resend.ResendIsRunning);
        }

        [Fact]
        public async Task OpenSlasAreKeptOnTheDeviceWithTheirReadStateForOfflineReading()
        {
            var (read, unread) = (Guid.NewGuid(), Guid.NewGuid());
            // The device store starts with the read SLA already marked as read.
            var stored = new ObservableCollection<SlaNotificationItem> { new SlaNotificationItem { FlashId = read, NotRead = false } };
            // Every SLAService call answers with both SLAs, neither of them carrying a read state.
            Context.SLAService = Fake<ISLAService>((m, a) => new List<SlaNotificationItem>
            {
                new SlaNotificationItem { FlashId = read }, new SlaNotificationItem { FlashId = unread }
            });
            // SQLite keeps neither IsSLA nor the follow-ups, so the fake store keeps only the columns.
            Context.SLANotificationSqlService = Fake<ISLANotificationSqlService>((m, a) =>
            {
                // A save replaces the store with copies that hold only FlashId and NotRead.
                if (m == "SaveAllNotification")
                    stored = new ObservableCollection<SlaNotificationItem>(((List<SlaNotificationItem>)a[0])
                        .Select(s => new SlaNotificationItem { FlashId = s.FlashId, NotRead = s.NotRead }));
                return m == "GetAllNotificationQueue" ? stored : null;
            });
            var mine = new MyNotificationsViewModel();

            await mine.LoadData();
            Connectivity.NetworkAccess = NetworkAccess.None;
            // The second load runs offline and has to be served from the store.
            await mine.LoadData();

            // The server was asked only once, by the online load.
            Assert.Single(_calls, c => c.Name == "SLAService.GetOpenSLAsCurrentUser");
            // Ordered by NotRead: the read SLA keeps its stored false, and the new one comes back
            // unread. Both show IsSLA even though the store keeps no such column.
            Assert.Equal(new[] { (read, false, true), (unread, true, true) },
                mine.Notifications.Select(n => (n.FlashId, n.NotRead, n.IsSLA)).OrderBy(n => n.NotRead));
        }

        /// <summary>
        /// A notify view model for a fresh activity and project, with the given status.
        /// </summary>
        private NotifyViewModel NewNotify(Status status) => new NotifyViewModel
        {
            Activity = new Activity { ActivityId = Guid.NewGuid(), ProjectId = Guid.NewGuid() },
            SelectedStatus = status
        };

        private bool Called(string name)
        {
            lock (_calls)
                return _calls.Any(c => c.Name == name);
        }

        /// <summary>
        /// Arguments of the latest call with that name; Last throws if there was none.
        /// </summary>
        private object[] Args(string name)
        {
            lock (_calls)
                return _calls.Last(c => c.Name == name).Args;
        }

        /// <summary>
        /// Polls the same way as FlashRulesTests.Until, about five seconds in all, and names the
        /// missing call in the failure.
        /// </summary>
        private async Task Until(string name)
        {
            for (var i = 0; i < 200 && !Called(name); i++)
                await Task.Delay(25);
            Assert.True(Called(name), name);
        }

        /// <summary>
        /// A T that records each call under "Service.Method" and answers with answer's value, or
        /// with an empty one of the method's return type.
        /// </summary>
        private T Fake<T>(Func<string, object[], object> answer = null) where T : class
        {
            return Tests.Fake.Of<T>((method, args) =>
            {
                lock (_calls)
                    _calls.Add((typeof(T).Name.Substring(1) + "." + method.Name, args));
                return answer?.Invoke(method.Name, args);
            });
        }
    }
}
