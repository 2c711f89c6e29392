/*
 * Runs the app from sign-in through My notifications, the SLA detail, the keep-open and close
 * forms, push notifications and push-token registration. It checks both what the screens show and
 * the records the server kept. OpenMyNotifications signs in and taps the notifications icon, and
 * fails if MyNotificationsPage does not open. Stored filters one set of the server's Store while
 * holding a lock on it and returns the matches as an array, so assertions run after the lock is
 * released.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using Selnerex.Mobile.Host;
using Selnerex.Mobile.Server;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// From the program's start: my notifications, SLA detail, close or keep an SLA, a push notification
    /// opened, device registration.
    /// </summary>
    [Collection("Server stand-in")]
    public class MyNotificationsJobsTests : AppTest
    {
        /// <summary>
        /// SLA ids the keep-open and close cases expect in FollowedFlashId and ClosedFlashId.
        /// </summary>
        private const string SlaA = "73000000-0000-0000-0000-000000000001";
        private const string SlaB = "73000000-0000-0000-0000-000000000002";
        /// <summary>
        /// The server's Store, resolved from its services; Stored locks it for each read.
        /// </summary>
        private readonly Store _db;

        public MyNotificationsJobsTests(ServerFixture server)
        {
            _db = server.Server.Services.GetRequiredService<Store>();
        }

        private static Screen OpenMyNotifications()
        {
            var screen = AppHarness.SignIn();
            Assert.Contains("== MyNotificationsPage", screen.Execute("tap (not_navbar.svg)"));
            return screen;
        }

        private JsonObject[] Stored(string set, Func<JsonObject, bool> which)
        {
            lock (_db)
            {
                return _db[set].Where(which).ToArray();
            }
        }

        [Fact]
        public void My_notifications_lists_the_open_SLAs_and_keeps_them_for_offline_reading()
        {
            var screen = OpenMyNotifications();
            // Rows are pipe-separated: number, when, title, equipment code and equipment name.
            Assert.Contains("1 | 12-02-2025 / 15:30 | Filtración en sello | ML-001 | Molino SAG", screen.Execute("show"));

            // Going back, offline, then reopening: the SLA must still be listed, from what the
            // device kept.
            var offline = AppHarness.Run(screen, "back", "offline", "tap (not_navbar.svg)");

            Assert.Contains("Filtración en sello | ML-001", offline);
        }

        [Fact]
        public void Sla_detail_shows_its_data_and_attachments_and_opens_the_follow_up_and_close_forms()
        {
            var screen = OpenMyNotifications();
            var detail = screen.Execute("tap Filtración en sello");
            // Turns a UTC timestamp into the local text the page shows, so the assertion holds in
            // any time zone.
            string Local(string utc) => DateTime.Parse(utc).ToUniversalTime().ToLocalTime().ToString("dd-MMM-yyyy / HH:mm") + " hrs";

            Assert.Contains($"Planned start | Planned end | Scope | {Local("2025-02-10T08:00:00Z")} | {Local("2025-02-14T20:00:00Z")}", detail);
            Assert.Contains("Goteo por el sello", detail);
            // Picking the first attachment opens a photo browser on a local address, and the next
            // show names that file's content URL.
            Assert.Contains("(photo browser: http://127.0.0.1:", screen.Execute("pick list 0"));
            Assert.Contains("/api/Files/70000000-0000-0000-0000-000000000001/Content", screen.Execute("show"));
            // Back returns to the detail. Keep open opens an FC form and Close opens a CL form,
            // each for SLA 1.
            Assert.Contains("== SLACloseOrKeepPage \"FC 1\"", AppHarness.Run(screen, "back", "tap Keep open"));
            Assert.Contains("== SLACloseOrKeepPage \"CL 1\"", AppHarness.Run(screen, "back", "tap Close"));
        }

        [Theory]
        [InlineData("Filtración en sello", "Keep open", 6, SlaA)]
        [InlineData("Ruido en descanso", "Close", 7, SlaB)]
        public void Keeping_or_closing_an_SLA_posts_the_flash_it_implies_with_its_photo(string sla, string action, int type, string slaId)
        {
            var photo = AppHarness.Photo(16, 12);
            var screen = OpenMyNotifications();
            // A new observation text per run, so Stored finds only this run's flash.
            var observation = $"Revisado {Guid.NewGuid():N}";

            // A send with no observation is refused with a confirm dialog.
            var missing = AppHarness.Run(screen, "tap " + sla, "tap " + action, "tap Send");
            Assert.Contains("confirm \"Some fields are missing\"", missing);
            // After the dialog is answered, the observation and a captioned photo are added before
            // the send.
            AppHarness.Run(screen, "answer Ok", "type Observation " + observation, "camera " + photo, "tap (attach.svg)", "tap CameraStackLayout",
                "type Enter a caption Sello", "tap Accept");
            Assert.Contains("! toast: Flash sent.", screen.Execute("tap Send"));

            // Type 6 is checked for FollowedFlashId and type 7 for ClosedFlashId.
            var flash = Assert.Single(Stored("Flashes", f => f.Str("Observations") == observation));
            Assert.Equal(type, flash.Int("FlashTypeId"));
            Assert.Equal(slaId, flash.Str(type == 7 ? "ClosedFlashId" : "FollowedFlashId"));
            // Exactly one file is kept under the new flash's id.
            Assert.Single(Stored("Files", f => f.Str("EntityId") == flash.Str("FlashId")));
            var list = AppHarness.Run(screen, "back", "back", "tap (not_navbar.svg)");
            // After keeping open (6) the SLA is still listed; after closing (7) it is gone.
            Assert.Equal(type == 6, list.Contains(sla));
        }

        [Fact]
        public void Each_tapped_activity_notification_opens_my_shift_once_and_an_SLA_push_refreshes_my_notifications()
        {
            var screen = AppHarness.SignIn();

            // An activity push (type 1) opens My shift.
            Assert.Contains("[My shift]*", screen.Execute("push NotificationTypeId=1 NotificationId=n-14 id=4"));

            screen.Execute("tap Home");
            // The same NotificationId again is reported as already opened, and the app stays on
            // Home.
            var again = screen.Execute("push NotificationTypeId=1 NotificationId=n-14 id=4");
            Assert.Contains("notification n-14 was opened already", again);
            Assert.Contains("[Home]*", again);
            // A new NotificationId opens My shift again.
            Assert.Contains("[My shift]*", screen.Execute("push NotificationTypeId=1 NotificationId=n-15 id=5"));

            // An SLA push (type 5) carries its SLAs as JSON. The list then shows that SLA and no
            // longer the seeded one.
            var slas = AppHarness.Run(screen, "tap Home", "tap (not_navbar.svg)",
                "push NotificationTypeId=5 NotificationId=n-16 Slas=[{\"FlashId\":\"" + Guid.NewGuid() + "\",\"Title\":\"Fuga\"}]");
            Assert.Contains("| Fuga", slas);
            Assert.DoesNotContain("Filtración en sello", slas);
        }

        [Fact]
        public void A_stored_push_token_registers_the_device_at_sign_in_and_sign_off_deletes_it()
        {
            var token = $"fcm-{Guid.NewGuid():N}";
            var screen = AppHarness.Start();
            // The token is set after start but before sign-in, so no device is stored yet.
            HostPlatform.PushToken(token);
            Assert.Empty(Stored("Devices", d => d.Str("Token") == token));

            // Signing in is what stores the device with the token.
            AppHarness.Run(screen, "type Email " + AppHarness.Employee, "type Password " + AppHarness.EmployeePassword, "tap Sign in");

            var device = Assert.Single(Stored("Devices", d => d.Str("Token") == token));
            // User, Os and App are compared as one tuple, so a failure shows all three.
            Assert.Equal(("10000000-0000-0000-0000-000000000001", 1, 8), (device.Str("UserId"), device.Int("Os"), device.Int("App")));
            Assert.StartsWith("Android ", device.Str("DeviceVersion"));
            // Signing off removes the device row.
            AppHarness.Run(screen, "pick Select a company 0", "pick Select a branch 0", "tap Continue", "menu", "tap Sign off");
            Assert.Empty(Stored("Devices", d => d.Str("Token") == token));
        }
    }
}
