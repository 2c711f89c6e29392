/*
 * Drives the app through scripted screen steps to check two things: work made offline is kept in
 * the device queues and reaches the server once a resend pass runs, and the notification hub
 * reloads on a new flash and follows the app's sleep and resume. Each test counts what arrived by
 * reading the server's Store under a lock, and reads the device queues through HostPlatform.Run,
 * blocking on the result. Tests that swap the access token put it back before asserting, so later
 * tests in the shared collection still authenticate.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Host;
using Selnerex.Mobile.Server;
using Xunit;
using static Selnerex.Mobile.Tests.AppHarness;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// From the program's start: what is made offline kept on the device and sent once online (Resend,
    /// ResendHelper), and the live updates of the hub. The drafts and marks are RegisterJobsTests' (Celda de flotación);
    /// the flash for the hub is posted on Inés's project (View3dJobsTests'), so no other test's lists change.
    /// </summary>
    [Collection("Server stand-in")]
    public class OfflineResendAndHubJobsTests : AppTest
    {
        /// <summary>
        /// Static, so one photo file is made when the type is first used and shared by every test
        /// here.
        /// </summary>
        private static readonly string Photo = AppHarness.Photo();
        private readonly Store _db;

        public OfflineResendAndHubJobsTests(ServerFixture server)
        {
            // The Store resolved from the server's services is the object the app's posts land in,
            // so reading it shows what the server kept.
            _db = server.Server.Services.GetRequiredService<Store>();
        }

        /// <summary>
        /// Gives the app's background resend time to finish before the asserts; Screen.Settle gets
        /// the spans 300 ms and 10 s.
        /// </summary>
        private static void Settle() => new Screen().Settle(TimeSpan.FromMilliseconds(300), TimeSpan.FromSeconds(10));

        private int Count(string set, Func<JsonObject, bool> which)
        {
            // Locked because the server can be writing to the Store from its request handling
            // while the test counts.
            lock (_db)
            {
                return _db[set].Count(which);
            }
        }

        /// <summary>
        /// A draft of the Celda's Visual Testing written with a photo and sent offline: kept on the device.
        /// </summary>
        private Screen DraftOffline(string evaluation)
        {
            var screen = SignIn();
            // The draft goes onto the device queue and not to the server because "offline" comes
            // before "tap Send". The earlier steps pick the first project and the Celda's second
            // part, then attach one camera photo.
            Run(screen, "pick Select a project 0", "open Register", "tap Celda de flotación", "pick PartListView 1", "tap Visual Testing",
                "type Evaluation " + evaluation, "camera " + Photo, "tap attach.svg", "tap camara.svg", "offline", "tap Send", "wait");
            return screen;
        }

        [Fact]
        public void A_draft_kept_offline_is_sent_with_its_photo_when_the_app_resumes_online()
        {
            // A fresh Guid makes the evaluation unique, so Single and the queue lookups find this
            // run's draft and not one left by another test.
            var evaluation = "Sin red " + Guid.NewGuid().ToString("N");
            var screen = DraftOffline(evaluation);
            Assert.Contains(HostPlatform.Run(() => Context.DraftSqlService.GetAllDraftsInQueue()).Result, d => d.Evaluation == evaluation);

            // No resend call is made here: going to sleep, coming back online and resuming must be
            // enough to send the queue.
            Run(screen, "sleep", "online", "resume", "wait");

            // The stored draft's DraftId is what the photo's Files entry must point at through
            // EntityId.
            var sent = _db["Drafts"].Single(d => d["Evaluation"]?.ToString() == evaluation);
            Assert.Equal(1, Count("Files", f => f["EntityId"]?.ToString() == sent["DraftId"].ToString()));
            // An emptied draft queue reads back as null, not as an empty list.
            Assert.Null(HostPlatform.Run(() => Context.DraftSqlService.GetAllDraftsInQueue()).Result);
        }

        [Fact]
        public void A_draft_the_server_refuses_in_a_pass_stays_queued_with_its_photo_for_the_next()
        {
            var evaluation = "Rechazado " + Guid.NewGuid().ToString("N");
            var screen = DraftOffline(evaluation);
            // The working token is kept so it can be restored once the refused pass is over.
            var token = Settings.AccessToken;
            screen.Execute("online");

            // With a token the server does not accept, the whole resend pass is refused.
            Settings.AccessToken = "revoked";
            HostPlatform.Run(() => Resend.Current.TryToResendItemsInQueue());
            Settle();
            // Restored before the asserts, so the second pass and later tests authenticate again.
            Settings.AccessToken = token;

            Assert.Equal(0, Count("Drafts", d => d["Evaluation"]?.ToString() == evaluation));
            var kept = HostPlatform.Run(() => Context.DraftSqlService.GetAllDraftsInQueue()).Result.Single(d => d.Evaluation == evaluation);
            // The refused draft keeps exactly one photo, still linked to it by DraftId, ready for
            // the next pass.
            Assert.Single(HostPlatform.Run(() => Context.FileSqlService.GetFileByEntityId(kept.DraftId)).Result);
            // A second pass with the working token must now send the kept draft together with its
            // photo.
            HostPlatform.Run(() => Resend.Current.TryToResendItemsInQueue());
            Settle();
            Assert.Equal(1, Count("Files", f => f["EntityId"]?.ToString() == kept.DraftId.ToString()));
        }

        [Fact]
        public void Marks_and_their_release_kept_offline_go_to_the_server_once_online_or_after_a_restart()
        {
            var screen = SignIn();
            Run(screen, "pick Select a project 0", "open Register", "tap Celda de flotación", "pick PartListView 0", "tap Visual Testing", "tap Mark register",
                "camera " + Photo, "tap camara.svg", "tap Go to negative", "wait", "tap (StreamImageSource)", "touch CanvasRootView 140,140");
            // Counted before sending. The later check then asks for at least three more, not an
            // exact total, because other tests also add Discontinuity files.
            var files = Count("Files", f => f["Entity"]?.ToString() == "Discontinuity");

            // Sending offline still returns to HomePage. It sets HasElementInQueue and leaves
            // ResendHelper running.
            Assert.StartsWith("== HomePage", Run(screen, "offline", "tap Send", "wait"));
            Assert.True(Settings.HasElementInQueue);
            Assert.True(ResendHelper.Current.IsRunning);
            Assert.Single(HostPlatform.Run(() => Context.SingularitySqlService.GetAllInQueue()).Result);

            screen.Execute("online");
            // TaskToResend is called directly so the pass runs now instead of on ResendHelper's
            // own schedule.
            HostPlatform.Run(() => ResendHelper.Current.TaskToResend());
            Settle();

            Assert.Empty(HostPlatform.Run(() => Context.SingularitySqlService.GetAllInQueue()).Result);
            // Both queues must be drained: the marks' singularity queue and its separate photo
            // queue.
            Assert.False(HostPlatform.Run(() => Context.SingularityPhotoSqlService.HasInQueue()).Result);
            Assert.True(Count("Files", f => f["Entity"]?.ToString() == "Discontinuity") >= files + 3);

            // Released offline with its photo: a restart online sends the release as a release.
            var singularity = _db["Singularities"].Single(s => s.Id("AssetId") == new Guid("51000000-0000-0000-0000-000000000012") && s.Int("InspectionMethodId") == 1);
            var marksPhoto = singularity["FileRealPhotoMarks"].ToJsonString();
            Run(screen, "open Register", "tap Celda de flotación", "pick PartListView 0", "tap Visual Testing", "tap Release", "wait",
                "camera " + Photo, "tap camara.svg", "offline", "tap Release", "answer Ok", "wait", "online");
            Run(Restart(), "wait");
            // Every discontinuity must carry Status 2, the value RegisterJobsTests also sees after
            // an accepted release.
            Assert.All(singularity["Discontinuities"].AsArray(), d => Assert.Equal(2, (int)d["Status"]));
            Assert.NotNull(singularity["FileRealPhotoRelease"]);
            Assert.Equal(marksPhoto, singularity["FileRealPhotoMarks"].ToJsonString());
            lock (_db)
            {
                // RegisterJobsTests marks the same part and method from an empty sketch.
                _db["Singularities"].RemoveAll(s => s.Id("AssetId") == new Guid("51000000-0000-0000-0000-000000000012") && s.Int("InspectionMethodId") == 1);
            }
        }

        [Fact]
        public void Signed_in_the_hub_reloads_the_notifications_on_a_flash_and_reconnects_after_sleep()
        {
            // Signs in by hand instead of through SignIn, so the user is the one on whose project
            // PostSla posts the flash.
            var screen = Start();
            Run(screen, "type Email ines@selnerex.test", "type Password Secret#15", "tap Sign in", "pick Select a company 0", "pick Select a branch 0",
                "tap Continue", "wait", "tap (not_navbar.svg)", "wait");
            // The hub must already be connected once sign-in and the notifications page are done.
            Assert.Equal(HubConnectionState.Connected, App.HubConnection.State);
            Assert.DoesNotContain("Vibración en rastra", screen.Execute("show"));

            PostSla("Vibración en rastra");
            // "wait 1" gives the hub time to push. The reloaded row must show the title next to
            // ES-015.
            Assert.Contains("Vibración en rastra | ES-015", screen.Execute("wait 1"));

            screen.Execute("sleep");
            // Sleep must close the hub connection and resume must open it again. The second flash
            // proves the new connection receives pushes.
            Assert.Equal(HubConnectionState.Disconnected, App.HubConnection.State);
            screen.Execute("resume");
            Assert.Equal(HubConnectionState.Connected, App.HubConnection.State);
            PostSla("Ruido en cono");
            Assert.Contains("Ruido en cono | ES-015", screen.Execute("wait 1"));
        }

        /// <summary>
        /// Another device sends an SLA on the Espesador of Inés's project, as the signed-in user.
        /// </summary>
        private static void PostSla(string title)
        {
            using var client = new HttpClient();
            // The Bearer header reuses the app's current AccessToken, so a refused token here
            // would fail the post.
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + Settings.AccessToken);
            // Title and Observations both take the given title; PlannedAssetId picks the asset
            // whose row the test looks for.
            var body = new StringContent("{\"PlannedAssetId\":\"52000000-0000-0000-0000-000000000151\",\"Title\":\"" + title + "\",\"Observations\":\"" + title + "\"}",
                System.Text.Encoding.UTF8, "application/json");
            // The server's base address is read from an environment variable and the Sla route is
            // appended to it.
            var url = Environment.GetEnvironmentVariable("SELNEREX_SERVER") + "/api/Flashes/Sla";
            // Blocks on the post, so a refused flash fails here and not later as a missing row.
            Assert.True(client.PostAsync(url, body).GetAwaiter().GetResult().IsSuccessStatusCode);
        }

        [Fact]
        public void A_hub_connection_the_server_refuses_sets_HubError_and_the_next_one_clears_it()
        {
            SignIn();
            // Connect is called on the running App instance, while HubConnection is a static
            // property.
            var app = (App)Xamarin.Forms.Application.Current;
            var token = Settings.AccessToken;
            // The live connection is disposed and cleared so Connect starts from no connection,
            // using whatever token is set at that moment.
            HostPlatform.Run(() => App.HubConnection?.DisposeAsync());
            App.HubConnection = null;

            Settings.AccessToken = "revoked";
            app.Connect().GetAwaiter().GetResult();
            // A connection refused for the bad token must set HubError.
            Assert.True(Settings.HubError);

            Settings.AccessToken = token;
            // Cleared again so the next Connect does not reuse the failed connection.
            App.HubConnection = null;
            app.Connect().GetAwaiter().GetResult();
            // A successful connection must clear HubError and leave the hub connected.
            Assert.False(Settings.HubError);
            Assert.Equal(HubConnectionState.Connected, App.HubConnection.State);
        }
    }
}
