/*
 * Drives the app through AppHarness scripts and checks both the rendered screens and the rows the
 * server's Store holds afterwards. Each test gets a Screen from AppHarness.SignIn, or from Start
 * followed by a manual sign-in, and passes it through OnProject. It then feeds command strings to
 * AppHarness.Run, whose returned text is what the assertions read. The Store comes from the
 * fixture's service provider. Sent reports are found again by the observation text each case
 * types, so theory cases never read each other's rows.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Selnerex.Mobile.Host;
using Selnerex.Mobile.Server;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// Activities, favourites, sub-activities, progress reports and the asset's reports, from the
    /// program's start. The test seed's project has one activity ("Mantención molino") with two leaves without a
    /// status: "Cambio de manto" (already reported once, with a photo) and "Montaje de manto" (never reported).
    /// </summary>
    [Collection("Server stand-in")]
    public class ActivitiesAndProgressReportJobsTests : AppTest
    {
        /// <summary>
        /// Id that both the stored report's ActivityId and the raised flash's ActivityId must equal
        /// after a report is sent on the activity's first child.
        /// </summary>
        private static readonly Guid Leaf = new Guid("40000000-0000-0000-0000-000000000002");
        /// <summary>
        /// Id of the activity whose FavoriteActivities row appears when its star is tapped and
        /// disappears when it is tapped again.
        /// </summary>
        private static readonly Guid Activity = new Guid("40000000-0000-0000-0000-000000000001");
        private readonly Store _db;

        public ActivitiesAndProgressReportJobsTests(ServerFixture server)
        {
            // Assertions read the Store directly, so they see what reached the server rather than
            // what the app displays.
            _db = server.Server.Services.GetRequiredService<Store>();
        }

        [Fact]
        public void The_projects_first_level_activities_come_from_the_server_and_offline_from_the_synchronised_copy()
        {
            var screen = OnProject(AppHarness.SignIn());

            // The first-level list shows only the activity; its leaves appear only after it is
            // opened.
            var shown = AppHarness.Run(screen, "open PlannedAssetTabPage");
            Assert.Contains("Sin Tag | Mantención molino", shown);
            Assert.DoesNotContain("Cambio de manto", shown);
            // A search with no match empties the list, which is rendered as a zero count.
            Assert.Contains("list PlannedAssetsListView (0)", AppHarness.Run(screen, "type Type here to search bomba"));

            // The search is cleared before leaving, then the tab is reopened offline, so the row
            // must come from the copy synchronised while online.
            shown = AppHarness.Run(screen, "type Type here to search", "back", "offline", "open PlannedAssetTabPage");
            Assert.Contains("Sin Tag | Mantención molino", shown);
        }

        [Fact]
        public void A_marked_activity_is_in_the_favourites_tab_and_on_the_server_until_unmarked()
        {
            var screen = OnProject(AppHarness.SignIn());

            // Tapping the empty star must write exactly one favourite row for the activity.
            AppHarness.Run(screen, "open PlannedAssetTabPage", "tap fav_off.svg");
            Assert.Single(_db.Where("FavoriteActivities", "ActivityId", Activity));
            // Reopening the page and picking the second tab shows the activity with the filled
            // star.
            var shown = AppHarness.Run(screen, "back", "open PlannedAssetTabPage", "pick tabs 1");
            Assert.Contains("Mantención molino | [(fav_on.svg)", shown);

            // Unmarking from inside the favourites tab empties that tab at once and deletes the
            // server row.
            Assert.Contains("PlannedFavoriteAssetsListView (0): empty", AppHarness.Run(screen, "tap fav_on.svg"));
            Assert.Empty(_db.Where("FavoriteActivities", "ActivityId", Activity));
            // On tab 0 the activity is still listed, now with the empty star.
            Assert.Contains("Mantención molino | [(fav_off.svg)", AppHarness.Run(screen, "pick tabs 0"));
        }

        [Fact]
        public void An_activity_lists_its_children_and_a_leaf_opens_the_progress_report()
        {
            var screen = OnProject(AppHarness.SignIn());

            // Picking the activity opens its ActivityList, titled with its name and with the first
            // leaf at position 0.
            var shown = AppHarness.Run(screen, "open PlannedAssetTabPage", "pick PlannedAssetsListView 0");
            Assert.Contains("== ActivityList \"Mantención molino\"", shown);
            Assert.Contains("0. Cambio de manto", shown);
            Assert.Contains("== PlannedAssetsTab", AppHarness.Run(screen, "back"));

            // The wait lets the children load before the first child is picked; without it the
            // second pick could land before the list is filled.
            shown = AppHarness.Run(screen, "pick PlannedAssetsListView 0", "wait", "pick PlannedAssetsListView 0");
            Assert.Contains("== NotifyPage", shown);
            Assert.Contains("Cambio de manto", shown);
            Assert.Contains("Mecánica", shown);
            // The device's back button still steps out of an ActivityList opened a second time.
            Assert.Contains("== PlannedAssetsTab", AppHarness.Run(screen, "back", "back"));
        }

        [Theory]
        [InlineData("SLA", 2)]
        [InlineData("GI", 9)]
        public void A_sent_report_is_stored_with_its_photo_and_location_and_the_flash_raised_with_it(string flash, int flashType)
        {
            var screen = OnProject(AppHarness.SignIn());
            var photo = AppHarness.Photo(32, 24);

            // Picks the first status, sets the slider to 60 and types observations tagged with the
            // flash name. It queues the photo for the camera, attaches it and raises the flash.
            // Only the SLA flash needs a choice from SlaPicker, so the GI case just re-renders
            // with show.
            AppHarness.Run(screen, "open PlannedAssetTabPage", "pick PlannedAssetsListView 0", "wait", "pick PlannedAssetsListView 0",
                "pick Select a status 0", "type slider 60", "type Write your observations here Manto instalado " + flash,
                "camera " + photo, "tap attach.svg", "tap camara.svg", "tap " + flash, flash == "SLA" ? "pick SlaPicker 0" : "show");
            // Sending returns to the ActivityList once the wait lets the send complete.
            Assert.Contains("== ActivityList", AppHarness.Run(screen, "tap Send", "wait"));

            // The observation text is unique per case, so Single finds this case's report and
            // fails if it was stored twice.
            var report = _db["Notifications"].Single(n => n.Str("Observations") == "Manto instalado " + flash);
            // Progress must equal the slider value, StatusId must be 1 after picking the first
            // status, and ActivityId must be the leaf picked.
            Assert.Equal((60, 1, Leaf), (report.Int("Progress"), report.Int("StatusId"), report.Id("ActivityId")));
            // Only the presence of a latitude is checked, not its value.
            Assert.NotNull(report["Latitude"]);
            // The photo must be stored as exactly one Files row keyed by the report's
            // NotificationId and tagged Notify.
            Assert.Equal("Notify", _db.Where("Files", "EntityId", report.Id("NotificationId")).Single().Str("Entity"));
            // flashType is the FlashTypeId the flash row must carry for this case, as given by
            // InlineData.
            var raised = _db["Flashes"].Single(f => f.Id("ActivityId") == Leaf && f.Int("FlashTypeId") == flashType);
            // Files of the flash are keyed by FlashId; at least one of them must be tagged Flash.
            Assert.Contains(_db.Where("Files", "EntityId", raised.Id("FlashId")), f => f.Str("Entity") == "Flash");
        }

        [Fact]
        public void The_assets_reports_open_to_one_reports_details_and_attached_file()
        {
            var screen = OnProject(AppHarness.SignIn());

            var shown = AppHarness.Run(screen, "open PlannedAssetTabPage", "pick PlannedAssetsListView 0", "wait", "pick PlannedAssetsListView 0",
                "tap Historical reports");
            // Historical reports opens the asset's page, which lists earlier reports such as the
            // seeded one at 20 %.
            Assert.Contains("== PlannedAssetPage \"Molino SAG\"", shown);
            Assert.Contains("Manto retirado | 20 %", shown);

            shown = AppHarness.Run(screen, "tap Manto retirado");
            Assert.Contains("== NotificationDetailPage", shown);
            // Carriage returns are stripped so the multi-line check holds whatever newline style
            // the page renders.
            Assert.Contains("Ana Rojas\n  Observation:\n  Manto retirado", shown.Replace("\r", ""));
            Assert.Contains("Cambio de manto", shown);
            Assert.Contains("manto.png", shown);
        }

        [Theory]
        [InlineData(false, "You must select a status.")]
        [InlineData(true, "toast: Permission denied.")]
        public void A_report_without_a_status_or_from_a_user_without_the_send_function_is_refused(bool withoutFunction, string refusal)
        {
            var screen = withoutFunction ? AppHarness.Start() : AppHarness.SignIn();
            if (withoutFunction)
            {
                // The second user signs in by hand, choosing the first company and branch, before
                // the shared project step.
                AppHarness.Run(screen, "type Email soto@selnerex.test", "type Password Secret#3", "tap Sign in",
                    "pick Select a company 0", "pick Select a branch 0", "tap Continue");
            }
            OnProject(screen);

            // The second child is picked here, the leaf that has never been reported.
            AppHarness.Run(screen, "open PlannedAssetTabPage", "pick PlannedAssetsListView 0", "wait", "pick PlannedAssetsListView 1",
                "type Write your observations here Rechazado", withoutFunction ? "pick Select a status 0" : "show");
            var shown = AppHarness.Run(screen, "tap Send");

            // Either refusal must leave the user on NotifyPage and store no Notifications row with
            // the typed text.
            Assert.Contains(refusal, shown);
            Assert.Contains("== NotifyPage", shown);
            Assert.DoesNotContain(_db["Notifications"], n => n.Str("Observations") == "Rechazado");
        }

        /// <summary>
        /// Picks the first project and waits for its data, then returns the same Screen so calls
        /// can chain from it.
        /// </summary>
        private static Screen OnProject(Screen screen)
        {
            AppHarness.Run(screen, "pick Select a project 0", "wait");
            return screen;
        }
    }
}
