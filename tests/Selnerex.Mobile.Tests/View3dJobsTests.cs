/*
 * Drives the whole app through a text harness: each command taps, types, picks or navigates on the
 * current screen, and its output shows the page, lists, toasts and the `js:` calls handed to the
 * viewer. The helpers build state in a fixed order: List signs in and opens the 3D list, Viewer
 * taps 3D and feeds the page's ready message, and Point selects a point through the settings menu.
 * Measure writes to the server over HTTP outside the app, to check that the viewer picks up a
 * change made elsewhere.
 */
using System;
using System.Net.Http;
using System.Text;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Host;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// The 3D views and analyses, from the program's start: the 3D list behind its licence gate
    /// (`open View3dListPage`), the viewer of the seed's Espesador (points P1 measured three times, P2 never, P3
    /// for the hub), its tools and the analyses of a point. What the app hands the viewer's web view shows as
    /// `js:` lines; `web JSON` is what the viewer's page posts back.
    /// </summary>
    [Collection("Server stand-in")]
    public class View3dJobsTests : AppTest
    {
        /// <summary>
        /// The viewer sends nothing to its page until this message arrives, so every test that
        /// opens the viewer sends it right after tapping 3D.
        /// </summary>
        private const string Ready = "web {\"type\":\"ready\"}";

        private static string Run(Screen screen, params string[] commands) => AppHarness.Run(screen, commands);

        /// <summary>
        /// The seed's 3D inspector signed in (phone or tablet), her project chosen, the 3D list open.
        /// </summary>
        private static Screen List(bool tablet = false)
        {
            var screen = AppHarness.Start(tablet);
            // The three picks take the first company, branch and project, and the last command
            // opens the 3D list directly by page name.
            Run(screen, "type Email ines@selnerex.test", "type Password Secret#15", "tap Sign in",
                "pick Select a company 0", "pick Select a branch 0", "tap Continue", "pick Select a project 0", "open View3dListPage");
            return screen;
        }

        /// <summary>
        /// The Espesador's viewer open and its page loaded.
        /// </summary>
        private static Screen Viewer(bool tablet = false)
        {
            var screen = List(tablet);
            Run(screen, "tap 3D", Ready);
            return screen;
        }

        /// <summary>
        /// Leaves the point's menu open on the chosen point, so the next tap (Trend, Point
        /// analysis) acts on that point.
        /// </summary>
        private static string Point(Screen screen, string name) =>
            Run(screen, "tap settings.svg", "tap Select point", "type Type here to search " + name, "pick PointListView 0");

        [Fact]
        public void The_equipment_opens_its_parts_and_a_part_without_models_says_so()
        {
            var screen = List();

            Assert.Contains("ES-015 | Espesador | [3D]", screen.Execute("show"));
            var parts = screen.Execute("tap Espesador");
            Assert.Contains("Cono | [3D]", parts);
            Assert.Contains("Rastra", parts);
            // A part without models still opens the viewer page, then reports this through a toast
            // once the page is ready.
            var shown = Run(screen, "tap Rastra", Ready);
            Assert.Contains("== View3dPage", shown);
            Assert.Contains("toast: This part has no associated 3D models.", shown);
        }

        [Fact]
        public void The_viewer_shows_models_points_and_tools_and_a_measurement_on_the_hub_updates_its_point()
        {
            var screen = List();

            Assert.Contains("js: loadModels([{\"FileSqlId\":\"00000000-0000-0000-0000-000000000000\",\"FileId\":\"70000000-0000-0000-0000-000000000151\"", Run(screen, "tap 3D", Ready));
            // Positions are flat x, y, z triples, one for each point, so these nine numbers place
            // three points.
            Assert.Contains("js: addPoints([{\"positions\":[1.2,0.4,2.0,1.5,0.4,2.0,1.8,0.4,2.0]", screen.Execute("tap Plan"));
            var points = Run(screen, "tap settings.svg", "tap Select point", "type Type here to search p2");
            Assert.Contains("list PointListView (1):", points);
            Assert.Contains("| P2 |", points);
            // Components is reached from the viewer after leaving the point list, and tapping a
            // part toggles that model's visibility.
            Assert.Contains("js: setVisibility('70000000-0000-0000-0000-000000000152',true);", Run(screen, "back", "tap Components", "tap Cono"));
            Assert.Contains("js: setPointSize(4);", Run(screen, "back", "type slider 0.5"));
            // The range 60 to 90 on the TML slider leaves only the blue and green point groups
            // visible.
            Assert.Contains("js: showPointsOfGroups([\"blue\",\"green\"]);", Run(screen, "tap TML", "type RangeSlider 60 90"));

            // The app is sent to sleep and resumed before the outside measurement, so the update
            // must still reach the viewer after a resume, within one waited second.
            Run(screen, "sleep", "resume");
            Measure("54000000-0000-0000-0000-000000000153", 47.5);
            Assert.Contains("js: updatePoint({\"plannedTmlId\":\"55000000-0000-0000-0000-000000000151\",\"tmlPointId\":\"54000000-0000-0000-0000-000000000153\",\"values\":{\"values\":{\"value\":47.5",
                screen.Execute("wait 1"));
        }

        /// <summary>
        /// Another device measures a TML point (the register's route), as the signed-in user.
        /// </summary>
        private static void Measure(string pointId, double value)
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + Settings.AccessToken);
            // The invariant culture keeps 47.5 from being written with a comma under other
            // locales, which would break the JSON body.
            var body = new StringContent("{\"Value\":" + value.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}", Encoding.UTF8, "application/json");
            // Uses the token left in Settings by the sign-in, so a user must already be signed in;
            // the server base comes from the environment.
            var url = Environment.GetEnvironmentVariable("SELNEREX_SERVER") + "/api/InspectionPlans/SetTmlPointValue/" + pointId;
            Assert.True(client.PostAsync(url, body).GetAwaiter().GetResult().IsSuccessStatusCode);
        }

        [Fact]
        public void A_view_is_saved_listed_opened_and_deleted()
        {
            var screen = Viewer();
            // The random suffix keeps the name unique, so the final DoesNotContain cannot match a
            // view left by another run.
            var name = "Vista " + Guid.NewGuid().ToString("N").Substring(0, 6);

            Assert.Contains("js: getView();", Run(screen, "tap views3d_white.svg", "tap Add", "answer " + name));
            // The page answers getView with the camera as a JSON string nested inside the message,
            // hence the double escaping.
            Run(screen, "web {\"type\":\"view\",\"data\":\"{\\\"camera\\\":{\\\"zoom\\\":1.5},\\\"target\\\":{\\\"x\\\":0,\\\"y\\\":0,\\\"z\\\":0}}\"}");
            var listed = Run(screen, "back", "tap views3d_white.svg");
            Assert.Contains("| " + name + " | [(ic_trash.svg)]", listed);
            // The posted camera had no position, so the stored view keeps position null next to
            // zoom 1.5.
            Assert.Contains("\"name\":\"" + name + "\",\"order\":0,\"camera\":{\"position\":null,\"zoom\":1.5", Run(screen, "tap " + name));
            var deleted = Run(screen, "tap ic_trash.svg", "answer Ok", "back", "tap views3d_white.svg");
            Assert.DoesNotContain(name, deleted);
            screen.Execute("back");
        }

        [Fact]
        public void The_colour_model_types_come_from_the_server_and_the_chosen_colour_paints_the_changes()
        {
            var screen = Viewer();

            // The first type listed comes from the server and is preselected in the picker.
            var types = screen.Execute("tap Changes");
            Assert.Contains("{Select a type: Corrosión}", types);
            Assert.Contains("1. Desgaste", types);
            // The picker echoes the chosen colour with an opaque alpha byte in front, FF, while
            // the viewer later receives it without that byte.
            Assert.Contains("[(colour #FF8E24AA)]", Run(screen, "pick List 0", "tap colour", "type ColorPicker #8E24AA", "tap Accept"));
            var painted = screen.Execute("tap Accept");
            Assert.Contains("js: loadModels([{\"colorModel3dId\":\"71000000-0000-0000-0000-000000000151\"", painted);
            Assert.Contains("\"color\":\"#8E24AA\"", painted);
        }

        [Theory]
        [InlineData(false, "== PointAnalysisPage")]
        [InlineData(true, "== PointAnalysisTabletPage")]
        public void The_point_analysis_shows_the_points_measurements_on_phone_and_tablet(bool tablet, string page)
        {
            var screen = Viewer(tablet);

            var shown = Run(screen, "tap settings.svg", "tap Select point", "type Type here to search p1", "pick PointListView 0", "tap Point analysis");
            Assert.Contains(page, shown);
            Assert.Contains("(25)", shown);
            if (!tablet)
            {
                // Only the phone page lists measurement rows in this form, so the tablet run
                // checks just the page and the count.
                Assert.Contains("2. 03/25 | 44 | 42", shown);
            }
        }

        [Fact]
        public void The_trend_shows_the_measurements_and_the_remaining_life_their_rates_in_mm_a_month()
        {
            var screen = Viewer();
            Point(screen, "p1");

            var trend = screen.Execute("tap Trend");
            Assert.Contains("== TrendPage", trend);
            Assert.Contains("2. 44 | 42 | Mar/ 2025", trend);
            var life = screen.Execute("tap Remaining life");
            Assert.Contains("mm/month", life);
            Assert.Contains("{Start: Sep/2023}", life);
            Assert.Contains("0.11", life);
            // One month after Mar 2025 the projection is 44 − 0.11 = 43.89.
            Assert.Contains("1. 1 | Apr / 2025 | 43.89 | 43.89", life);
        }

        [Theory]
        [InlineData(false, "== RemainingLifeMonthResultPage")]
        [InlineData(true, "== RemainingLifeMonthResultTabletPage")]
        public void The_chosen_events_give_the_rates_and_the_months_of_remaining_life_the_same_event_twice_refused(bool tablet, string page)
        {
            var screen = Viewer(tablet);
            Point(screen, "p1");

            var rates = Run(screen, "tap Point analysis", "tap Projection (RL)");
            Assert.Contains("0.111", rates);
            // Until 0 is the same event as the start, so Continue is refused with a dialog that
            // the next command dismisses with Ok.
            Assert.Contains("The initial and end events must be different.", Run(screen, "pick Until 0", "tap Continue"));
            var result = Run(screen, "answer Ok", "pick Until 2", "tap Continue");
            Assert.Contains(page, result);
            Assert.Contains("43.89", result);
            // Entering 200 months projects 44 − 200 × 0.1111 = 21.78, so the rate shown as 0.111
            // has more digits behind it.
            Assert.Contains("21.78", screen.Execute("type CustomEntry 200"));
        }

        [Fact]
        public void A_point_without_events_is_refused()
        {
            var screen = Viewer();
            Point(screen, "p2");

            // P2 has no measurements, so no initial event can be chosen and Continue stops at the
            // first check.
            var shown = Run(screen, "tap Point analysis", "tap Projection (RL)", "tap Continue");
            Assert.Contains("You must select the initial project for the short corrosion rate.", shown);
        }

        [Fact]
        public void The_simulation_projects_the_points_and_gives_its_report()
        {
            var screen = Viewer();

            // Both project pickers on index 0 give equal start and end events, so Simulate is
            // refused just as in the point projection.
            Assert.Contains("The initial and end events must be different.", Run(screen, "tap S", "pick Select a project 0", "pick Select a project#2 0", "tap Simulate"));
            Run(screen, "answer Ok", "pick Select a project#2 2");
            // The report can be downloaded once two different projects are picked, even before
            // Simulate is tapped.
            Assert.Contains("PointReport_", Run(screen, "tap download_consolidated.svg"));
            var simulated = screen.Execute("tap Simulate");
            Assert.Contains("js: addPoints([{\"positions\":[1.2,0.4,2.0", simulated);
            // Each simulated point carries its transform as a 4×4 matrix serialised to a string,
            // here the identity, plus its projected values.
            Assert.Contains("\"matrix\":\"[1,0,0,0,0,1,0,0,0,0,1,0,0,0,0,1]\",\"values\":[{\"index\":0,\"value\":42.66", simulated);
        }
    }
}
