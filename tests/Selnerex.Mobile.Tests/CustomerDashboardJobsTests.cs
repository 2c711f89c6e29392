/*
 * Exercises the customer's dashboards end to end through AppHarness. Customer signs in, picks the
 * first company, branch and project, and returns the Screen; each test then sends command strings
 * and asserts on the rendered text. Gated pages are reached with open KEY because their tiles
 * answer with the licence refusal. Saved reports are checked by reading the file a saved line
 * names and testing its PDF header. One test also compares the server Store with what the app's
 * EquipmentTypeSqlService returns.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Selnerex.Mobile.Core.Services;
using Microsoft.Extensions.DependencyInjection;
using Selnerex.Mobile.Host;
using Selnerex.Mobile.Server;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// The customer's dashboards, from the customer's sign-in on "Planta 2026" of the test seed. The licence
    /// server refuses, so each try of a gated page begins behind its tile with `open KEY`.
    /// </summary>
    [Collection("Server stand-in")]
    public class CustomerDashboardJobsTests : AppTest
    {
        /// <summary>
        /// Exact line rendered when a gated tile's licence check refuses.
        /// </summary>
        private const string NoLicence = "! toast: You do not have the license to access this functionality.";
        private readonly Store _server;

        public CustomerDashboardJobsTests(ServerFixture fixture)
        {
            // The Store comes from the fixture's services, so its rows can be compared with what
            // the app reads.
            _server = fixture.Server.Services.GetRequiredService<Store>();
        }

        /// <summary>
        /// The customer signed in (phone or tablet) with the project "Planta 2026" chosen on the home page.
        /// </summary>
        private static Screen Customer(bool tablet = false)
        {
            var screen = AppHarness.Start(tablet);
            // The final pick chooses the first project in the home page's project picker.
            AppHarness.Run(screen, "type Email " + AppHarness.Customer, "type Password " + AppHarness.CustomerPassword, "tap Sign in",
                "pick Select a company 0", "pick Select a branch 0", "tap Continue", "pick - 0");
            return screen;
        }

        /// <summary>
        /// The file a "! saved PATH" line names, which must be a PDF.
        /// </summary>
        private static void AssertSavedPdf(string shown)
        {
            // Group 1 is the path between "saved " and ".pdf"; with no match it is empty and
            // ReadAllText throws, failing the test.
            var path = Regex.Match(shown, "! saved (.+\\.pdf)").Groups[1].Value;
            // Only the first four characters are compared: the header every PDF file starts with.
            Assert.StartsWith("%PDF", File.ReadAllText(path).Substring(0, 4));
        }

        [Fact]
        public void Home_lists_the_branch_projects_and_each_gated_tile_refuses()
        {
            var screen = Customer();

            // show re-renders the current page without acting on it.
            var shown = screen.Execute("show");
            Assert.Contains("{Select a project: Planta 2026}", shown);
            // The other project's position in the list is not fixed, so its row number is matched
            // as any digit.
            Assert.Matches(@"\d\. Parada 2025", shown);
            // Every tile must produce the refusal toast; a tile that opened its page would not.
            foreach (var tile in new[] { "3D analysis", "Predictive control plan", "Gantt control", "Consolidated", "Tracking", "What's Happening" })
            {
                Assert.Contains(NoLicence, screen.Execute("tap " + tile));
            }
            // The Store's rows are enumerated while holding a lock on the Store.
            lock (_server)
            {
                // Result blocks on the service's task. Both name lists are sorted so that order
                // differences between server and app don't fail the check.
                Assert.Equal(_server["EquipmentTypes"].Select(t => t.Str("EquipmentTypeName")).OrderBy(n => n), Context.EquipmentTypeSqlService.GetAll().Result.Select(t => t.EquipmentTypeName).OrderBy(n => n));
            }
        }

        [Theory]
        [InlineData(false, "PredictiveControlPlanPage")]
        [InlineData(true, "PredictiveControlPlanTabletPage")]
        public void Predictive_plan_shows_each_part_and_the_attachments_of_its_methods(bool tablet, string page)
        {
            var screen = Customer(tablet);

            // The first part shows one of one method done, at 100.0; the second shows none of one,
            // at 0.0.
            var plan = AppHarness.Run(screen, "open " + page, "pick Select an equipment 0");
            Assert.Contains("0. 1 | Revestimiento | 1 | list StackLayout (1): | 0. VT | list StackLayout (1): | 0. 1/1 | 100.0", plan);
            Assert.Contains("1. 2 | Eje | 0 | list StackLayout (1): | 0. TML | list StackLayout (1): | 0. 0/1 | 0.0", plan);
            // The phone page's code-built list has no name.
            var list = tablet ? "collectionView" : "list";
            // Picking the second part stays on the plan page, while picking the first opens its
            // detail.
            Assert.StartsWith("== " + page, screen.Execute($"pick {list} 1"));
            var detail = screen.Execute($"pick {list} 0");
            Assert.StartsWith("== PredictiveControlPlanDetailPage", detail);
            Assert.Contains("[Visual Testing (VT)", detail);
            Assert.Contains("| vt-revestimiento.png", detail);
            // Tapping the method's name lists its VT entry.
            Assert.Contains("0. VT", screen.Execute("tap Visual Testing"));
            // After going back, picking the first entry of the unnamed list opens an http link.
            Assert.Contains("! opened: http", AppHarness.Run(screen, "back", "pick - 0"));
        }

        [Fact]
        public void Gantt_shows_the_dashboard_and_the_activities_by_status()
        {
            var screen = Customer();

            // Rows show number, activity, equipment tag, times, status and count; an activity
            // still in progress has no end time.
            var all = screen.Execute("open CostumerGanttControlPage");
            Assert.Contains("0. 1 | Cambio de revestimiento | CH-016 | 01/06/2026 08:00:00 | 01/09/2026 18:00:00 | Finalizado | 1", all);
            Assert.Contains("1. 2 | Inspección del eje | CH-016 | 01/12/2026 08:00:00 | En progreso | 1", all);
            // 65 % is the progress figure the dashboard shows for the seeded activities.
            Assert.Contains("65 %", all);
            // Finished and In process each narrow the list to the one activity with that status.
            Assert.Contains("list collectionView (1):\n    0. 1 | Cambio de revestimiento", screen.Execute("tap Finished"));
            Assert.Contains("list collectionView (1):\n    0. 1 | Inspección del eje", screen.Execute("tap In process"));
        }

        [Fact]
        public void Consolidated_lists_the_equipment_flashes_and_saves_its_report()
        {
            var screen = Customer();

            var rers = AppHarness.Run(screen, "open CostumerConsolidatedPage", "pick Select an equipment 0");
            Assert.Contains("list FlashListView (1):\n    0. 1 | RER | Chancador | 07-01-2026", rers);
            // RER starts selected, so tapping it deselects the only type and empties the list.
            Assert.Contains("list FlashListView (0)", screen.Execute("tap RER"));
            // The download button first opens the report popup; choosing GI and tapping Download
            // saves the PDF.
            Assert.StartsWith("== popup: GenerateConsolidatedPopupPage", screen.Execute("tap download_consolidated"));
            AssertSavedPdf(AppHarness.Run(screen, "tap GI", "tap Download"));
        }

        [Fact]
        public void Tracking_filters_by_equipment_and_type_and_saves_its_report()
        {
            var screen = Customer();

            // The equipment is chosen in the EquipmentsView popup, then the first flash type.
            var shown = AppHarness.Run(screen, "open CostumerTrackingPage", "tap Select an equipment", "pick EquipmentsView 0", "pick Select a flash 0");
            Assert.Contains("[Chancador", shown);
            Assert.Contains("list FlashListView (1):\n    0. 1 | GI | Chancador | 08-01-2026", shown);
            // Picking the listed flash opens its detail page.
            Assert.StartsWith("== TrackingPlanDetailPage", screen.Execute("pick FlashListView 0"));
            // Back on the list, the report is saved with GI chosen and must be a PDF.
            AssertSavedPdf(AppHarness.Run(screen, "back", "tap download_consolidated", "tap GI", "tap Download"));
        }

        [Fact]
        public void Repairs_control_is_open_without_licence_and_shows_one_rer_with_its_files_and_pdf()
        {
            var screen = Customer();

            // This tile is tapped rather than opened by key, since it opens without a licence.
            var rers = AppHarness.Run(screen, "tap Repair control", "tap Select an equipment", "pick EquipmentsView 0");
            // The row ends with the status text for an unreleased repair at 30 % progress.
            Assert.Contains("0. RER 1 | Revestimiento | In process 30%", rers);
            var detail = screen.Execute("pick RersListView 0");
            Assert.Contains("Fisura en revestimiento", detail);
            // Tapping galleria opens a photo browser on an http address.
            Assert.Contains("(photo browser: http", screen.Execute("tap galleria"));
            // The download button on the repair detail saves that repair's PDF.
            AssertSavedPdf(screen.Execute("tap download_consolidated"));
        }

        [Fact]
        public void Whats_happening_shows_both_tabs_filtered()
        {
            var screen = Customer();

            // The filter panel lists "Porcentaje" as its first option.
            var filters = AppHarness.Run(screen, "open CostumerWhatsHappeningTabPage", "tap ic_filter");
            Assert.Contains("0. Porcentaje", filters);
            // With the first status and area chosen, the one matching equipment is shown at 50 %.
            Assert.Contains("0. Chancador | CH-016 | (progress 50%) | 50% | En progreso", AppHarness.Run(screen, "pick Select a status 0", "pick Area 0", "back"));
            // A search for an equipment that isn't listed empties the list.
            Assert.Contains("list CollectionView (0)", screen.Execute("type Type here to search Molino"));
            // The second tab has its own filter: the first flash type keeps the equipment.
            var geyser = AppHarness.Run(screen, "pick tabs 1", "tap ic_filter", "pick Select a flash 0", "back");
            Assert.Contains("0. Chancador | CH-016", geyser);
            // The second flash type leaves nothing in the list.
            Assert.Contains("list CollectionView (0)", AppHarness.Run(screen, "tap ic_filter", "pick Select a flash 1", "back"));
        }

        [Theory]
        [InlineData("CostumerTrackingPage", "! toast: You must select an equipment.")]
        [InlineData("CostumerConsolidatedPage", "! toast: You must select an equipment.")]
        public void A_report_needs_an_equipment(string page, string toast)
        {
            var screen = Customer();

            // Download with no equipment chosen is refused by a toast on both pages.
            Assert.Contains(toast, AppHarness.Run(screen, "open " + page, "tap download_consolidated"));
        }
    }
}
