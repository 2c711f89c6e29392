/*
 * Drives the app through the my-shift features, both for a user who has the functions and for one
 * who has none, and checks the server's Store after each change. SignIn goes from start through
 * the first company, branch and project to a signed-in screen. Summary adds the my-shift tab and
 * the first equipment. Open runs commands on a screen and hands the same screen back, so setups
 * chain in one expression. Stored filters one set under a lock on _db and copies the matches to an
 * array. Changes such as favourites, stop, drafts, measurements and commitment notes are read back
 * through Stored rather than through the app.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Host;
using Selnerex.Mobile.Server;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// From the program's start: my shift, the equipment summary, the predictive plan, drafts, the TML
    /// draft, RER/SLA consolidated and tracking, commitments. Marta (server-seed.json) has the my-shift and draft
    /// functions and works the project "Turno 2025" (equipment HR-013); Luis has no function.
    /// </summary>
    [Collection("Server stand-in")]
    public class MyShiftJobsTests : AppTest
    {
        /// <summary>
        /// The seeded user with the my-shift and draft functions; used to filter stored favourites
        /// and drafts.
        /// </summary>
        private static readonly Guid Marta = new Guid("10000000-0000-0000-0000-000000000013");
        /// <summary>
        /// The seeded user with no function, whose draft must not be stored.
        /// </summary>
        private static readonly Guid Luis = new Guid("10000000-0000-0000-0000-000000000014");
        private readonly Store _db;

        public MyShiftJobsTests(ServerFixture server)
        {
            _db = server.Server.Services.GetRequiredService<Store>();
        }

        private static Screen SignIn(string user, string password)
        {
            var screen = AppHarness.Start();
            // The first company, branch and project are always chosen, and the final wait lets the
            // project load.
            AppHarness.Run(screen, "type Email " + user, "type Password " + password, "tap Sign in", "pick Select a company 0", "pick Select a branch 0",
                "tap Continue", "pick Select a project 0", "wait");
            return screen;
        }

        /// <summary>
        /// Marta's HR-013 summary, reached through the my-shift tab.
        /// </summary>
        private static Screen Summary() => Open(SignIn("marta@selnerex.test", "Secret#13"), "tap My shift", "wait", "pick EquipmentsListView 0", "wait");

        /// <summary>
        /// Returns the screen it was given, after running the commands on it.
        /// </summary>
        private static Screen Open(Screen screen, params string[] commands)
        {
            AppHarness.Run(screen, commands);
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
        public void My_shift_lists_and_searches_the_equipment_and_marks_a_favourite_on_the_server()
        {
            var screen = SignIn("marta@selnerex.test", "Secret#13");

            var shown = AppHarness.Run(screen, "tap My shift", "wait");
            Assert.Contains("Turno A", shown);
            Assert.Contains("0. HR-013 - Harnero", shown);
            // A search with no match empties the list, and the empty search on the next line
            // restores it before the star is tapped.
            Assert.Contains("list EquipmentsListView (0)", screen.Execute("type Type here to search zzz"));
            AppHarness.Run(screen, "type Type here to search", "wait", "tap fav_off.svg", "wait");
            // Tapping the star stores exactly one favourite row for the user.
            Assert.Single(Stored("FavoriteActivities", f => f.Id("UserId") == Marta));

            shown = AppHarness.Run(screen, "tap Favorites", "wait");
            Assert.Contains("HR-013 | Harnero", shown);
            Assert.Contains("list EquipmentsListView (0)", screen.Execute("type Type here to search zzz"));
            AppHarness.Run(screen, "type Type here to search", "tap fav_on.svg", "wait");
            // Tapping the filled star in Favorites removes that row.
            Assert.Empty(Stored("FavoriteActivities", f => f.Id("UserId") == Marta));
        }

        [Fact]
        public void The_summary_shows_the_plan_figures_stores_stop_and_reset_and_opens_each_view_with_the_equipment()
        {
            var screen = Summary();

            // Lines are trimmed so the figure and button lines can be matched exactly.
            var lines = screen.Execute("show").Split('\n').Select(l => l.Trim()).ToList();
            // The three lines after "Pending" are parsed as numbers; int.Parse throws if one is
            // not. The first must be 2 and the other two must add up to 2, so 2, 1, 1 or 2, 0, 2
            // both pass.
            var figures = lines.Skip(lines.IndexOf("Pending") + 1).Take(3).Select(int.Parse).ToList();
            Assert.Equal(2, figures[0]);
            Assert.Equal(2, figures[1] + figures[2]);
            Assert.Contains("[RER consolidated 1]", lines);
            Assert.Contains("[SLA consolidated 1]", lines);
            // Stop swaps the button for Reset and sets Stopped on the planned asset; Reset clears
            // it again.
            Assert.Contains("[Reset]", AppHarness.Run(screen, "tap Stop", "wait"));
            Assert.True(Stored("PlannedAssets", p => p.Id("PlannedAssetId") == new Guid("52000000-0000-0000-0000-000000000013")).Single().Flag("Stopped"));
            AppHarness.Run(screen, "tap Reset", "wait");
            Assert.False(Stored("PlannedAssets", p => p.Id("PlannedAssetId") == new Guid("52000000-0000-0000-0000-000000000013")).Single().Flag("Stopped"));

            // Each button must open its page naming the equipment, and back returns to the summary
            // for the next button.
            foreach (var (button, page) in new[] { ("RER consolidated", "RerConsolidatedPage"), ("SLA consolidated", "SlaConsolidatedPage"), ("Tracking", "TrackingPlanPage"), ("See plan", "PredictivePlanPage") })
            {
                var shown = AppHarness.Run(screen, "tap " + button, "wait");
                Assert.StartsWith("== " + page, shown);
                Assert.Contains("Harnero", shown);
                screen.Execute("back");
            }
        }

        [Fact]
        public void The_predictive_plan_lists_the_methods_filters_them_and_shows_the_tree_and_the_photos()
        {
            // The predictive plan is opened from the summary of the first equipment.
            var screen = Open(Summary(), "tap See plan", "wait");

            // The TML method is pending until the TML draft's test measures its points: it is listed under exactly one
            // of Pendings and Accomplished.
            var pending = screen.Execute("pick Seleccionar 1").Contains("| Malla | TML");
            Assert.NotEqual(pending, screen.Execute("pick Seleccionar 2").Contains("| Malla | TML"));
            // Picker index 0 is chosen again before the first method's photos open.
            var shown = AppHarness.Run(screen, "pick Seleccionar 0", "tap 1. Photos", "wait");
            Assert.Contains("malla.png", shown);
            shown = AppHarness.Run(screen, "back", "tap See tree", "wait");
            Assert.Contains("Harnero", shown);
            Assert.Contains("Malla", shown);
        }

        [Fact]
        public void A_draft_sent_with_a_photo_is_stored_with_its_file()
        {
            // The photo is set after attach.svg and before CameraStackLayout is tapped.
            var screen = Open(Summary(), "tap See plan", "wait", "tap 0. Draft", "wait", "tap Add", "tap attach.svg", "camera " + AppHarness.Photo(16, 16), "tap CameraStackLayout",
                "type Evaluation Harnero sin fisuras");

            var shown = AppHarness.Run(screen, "tap Send", "wait");

            // After sending, the app returns to the draft list, which shows the new evaluation.
            Assert.StartsWith("== PredictivePlanDraftListPage", shown);
            Assert.Contains("Harnero sin fisuras", shown);
            // Single requires exactly one draft with this evaluation; it must be the user's and
            // have one file keyed to its DraftId.
            var draft = Stored("Drafts", d => d.Str("Evaluation") == "Harnero sin fisuras").Single();
            Assert.Equal(Marta, draft.Id("UserId"));
            Assert.Single(Stored("Files", f => f.Id("EntityId") == draft.Id("DraftId")));
        }

        [Fact]
        public async Task The_tml_draft_stores_a_point_and_an_observation_and_keeps_what_is_saved_offline_until_a_restart_sends_it()
        {
            var screen = Open(Summary(), "tap See plan", "wait", "tap 1. Draft", "wait");
            // The TML draft lists point 1-1 as Planned.
            Assert.Contains("Point 1-1 | Planned", screen.Execute("show"));

            // 12.5 is saved on the first point, then observation option index 2 is saved.
            AppHarness.Run(screen, "type 0. mm 12.5", "tap 0. Save", "wait", "tap Observations", "pick Select 2", "tap Save", "wait");
            // Single requires exactly one measurement for the first point.
            Assert.Equal(12.5, Stored("MeasurementEvents", e => e.Id("TmlPointId") == new Guid("54000000-0000-0000-0000-000000000131")).Single().Num("Value"));
            Assert.Contains(Stored("Observations", o => o.Id("PlannedAssetMethodId") == new Guid("53000000-0000-0000-0000-000000000132")), o => o.Str("Observation") == "Desgaste/Wastage");

            // Offline, the second point's 11 does not reach the server. It is kept in the device
            // database, and HasElementInQueue is set.
            AppHarness.Run(screen, "offline", "type 1. mm 11", "tap 1. Save", "wait");
            Assert.Empty(Stored("MeasurementEvents", e => e.Id("TmlPointId") == new Guid("54000000-0000-0000-0000-000000000132")));
            var kept = await Context.InspectionPlanSqlService.SelectAllTmlPointsFromDb();
            Assert.Contains(kept, p => p.TmlId == new Guid("54000000-0000-0000-0000-000000000132") && p.Value == 11);
            Assert.True(Settings.HasElementInQueue);

            // Restarted online, ResendHelper's first round sends what it keeps: the point, then both points changed
            // and two observations saved offline.
            double Value(string point) => Stored("MeasurementEvents", e => e.Id("TmlPointId") == new Guid("54000000-0000-0000-0000-000000000" + point)).Single().Num("Value");
            var draft = new[] { "tap My shift", "wait", "pick EquipmentsListView 0", "wait", "tap See plan", "wait", "tap 1. Draft", "wait" };
            // Online again before Restart, so the restarted app's first resend round can reach the
            // server.
            screen.Execute("online");
            // The same path to the TML draft is walked after the restart.
            screen = Open(AppHarness.Restart(), draft);
            // The kept 11 reached the server once the restart sent it.
            Assert.Equal(11, Value("132"));
            // Both points and two observations are changed offline, then the app goes online
            // before the next restart.
            AppHarness.Run(screen, "offline", "type 0. mm 12.1", "tap 0. Save", "wait", "type 1. mm 10.9", "tap 1. Save", "wait",
                "tap Observations", "pick Select 0", "tap Save", "wait", "tap Observations", "pick Select 3", "tap Save", "wait", "online");
            // A restart with a wait alone must send them.
            AppHarness.Run(AppHarness.Restart(), "wait");

            // Value uses Single, so each point still has one stored measurement, now holding the
            // offline values.
            Assert.Equal((12.1, 10.9), (Value("131"), Value("132")));
            var observations = Stored("Observations", o => o.Id("PlannedAssetMethodId") == new Guid("53000000-0000-0000-0000-000000000132")).Select(o => o.Str("Observation"));
            Assert.Contains("Abolladura/Dent", observations);
            Assert.Contains("Golpe/Hist", observations);
            // Both device queues are empty once the restart has sent them.
            Assert.Empty(await Context.InspectionPlanSqlService.GetAllTmlUpdates());
            Assert.Empty(await Context.InspectionPlanSqlService.GetObservationsFromDb());
        }

        [Fact]
        public void Consolidated_and_tracking_list_the_equipments_flashes_by_type_and_search_and_open_one()
        {
            var screen = Open(Summary(), "tap RER consolidated", "wait");
            // A search with no match shows "No reports", while "malla" finds one flash.
            Assert.Contains("No reports", screen.Execute("type Type here to search zzz"));
            Assert.Contains("list FlashListView (1)", screen.Execute("type Type here to search malla"));
            // Picking the found flash opens its tracking detail with its text and the expected id.
            var shown = AppHarness.Run(screen, "pick FlashListView 0", "wait");
            Assert.StartsWith("== TrackingPlanDetailPage", shown);
            Assert.Contains("Malla gastada", shown);
            Assert.Contains("70000000-0000-0000-0000-000000000131", shown);

            // Two backs return to the summary, and Tracking lists flashes of both RER and SLA.
            shown = AppHarness.Run(screen, "back", "back", "tap Tracking", "wait");
            Assert.Contains("| RER |", shown);
            Assert.Contains("| SLA |", shown);
            // Takes the first row ending ". SLA" and uses the number before its dot as the picker
            // index; "1. SLA" picks 1.
            var sla = shown.Split('\n').Select(l => l.Trim()).First(l => l.EndsWith(". SLA"));
            shown = AppHarness.Run(screen, "pick Select a flash " + sla.Split('.')[0], "wait");
            // Filtered by that choice, only SLA rows remain.
            Assert.Contains("| SLA |", shown);
            Assert.DoesNotContain("| RER |", shown);
        }

        [Fact]
        public void Commitments_open_from_their_push_search_and_store_a_note_with_a_photo_but_refuse_an_empty_one()
        {
            var screen = SignIn("marta@selnerex.test", "Secret#13");

            // A commitment push opens MyCommitmentPage.
            var shown = AppHarness.Run(screen, "push NotificationTypeEnum=2 NotificationTypeId=2 NotificationId=c13 id=13", "wait");
            Assert.StartsWith("== MyCommitmentPage", shown);
            Assert.Contains("list MyCommitmentListView (0)", AppHarness.Run(screen, "type Type here to search zzz", "wait"));
            Assert.Contains("Enviar informe del harnero", AppHarness.Run(screen, "type Type here to search harnero", "wait"));
            // Sending with no notes and no files is refused.
            shown = AppHarness.Run(screen, "pick MyCommitmentListView 0", "wait", "tap Send");
            Assert.Contains("You have not written notes or added files", shown);
            AppHarness.Run(screen, "answer Ok", "wait");
            var commitment = new Guid("6a000000-0000-0000-0000-000000000013");
            // After the refusal, the commitment's Notes is still null on the server.
            Assert.Null(Stored("Commitments", c => c.Id("CommitmentId") == commitment).Single()["Notes"]);

            // A note and a photo are added, and the send returns to the commitment page.
            shown = AppHarness.Run(screen, "type Notes Informe enviado", "tap attach.svg", "camera " + AppHarness.Photo(16, 16), "tap CameraStackLayout", "tap Send", "wait");
            Assert.StartsWith("== MyCommitmentPage", shown);
            // The note is stored in the commitment's Notes list.
            Assert.Contains(Stored("Commitments", c => c.Id("CommitmentId") == commitment).Single().List("Notes"), n => n.Str("Note") == "Informe enviado");
            // Exactly one file is kept under the commitment's id.
            Assert.Single(Stored("Files", f => f.Id("EntityId") == commitment));
        }

        [Fact]
        public void Without_the_functions_the_my_shift_tab_is_gone_and_a_draft_is_refused()
        {
            var screen = SignIn("luis@selnerex.test", "Secret#14");
            var shown = screen.Execute("show");
            // The tab bar has only Home and Favorites.
            Assert.Contains("tabs: [Home]* [Favorites]", shown);
            Assert.DoesNotContain("[My shift]", shown);

            // The draft is reached through Favorites, since My shift is missing.
            shown = AppHarness.Run(screen, "tap Favorites", "wait", "pick EquipmentsListView 0", "wait", "tap See plan", "wait", "tap 0. Draft", "wait", "tap Add",
                "type Evaluation Sin permiso", "tap Send");

            // The send shows "Permission denied." and nothing is stored under the user's id.
            Assert.Contains("toast: Permission denied.", shown);
            Assert.Empty(Stored("Drafts", d => d.Id("UserId") == Luis));
        }
    }
}
