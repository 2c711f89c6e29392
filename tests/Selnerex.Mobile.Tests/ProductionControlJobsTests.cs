/*
 * Walks the production-control screens from sign-in: the area list, the checks of an area, the Add
 * form with its validation, and the QR label saved as a PDF. Checks are confirmed on the server by
 * reading its Store under a lock. Offline ones are confirmed through the device's
 * ProductionControlSqlService queue until a resend pass sends them. Record is the shared
 * fill-and-send step. OpenAreas signs in and picks the first project, so its offline copies exist
 * before any test goes offline.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.Extensions.DependencyInjection;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Host;
using Selnerex.Mobile.Server;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// From the program's start, behind the licensed Home tile (open AreaListPage): areas, the production
    /// controls of an area, recording a check (online, offline and queued), the QR label.
    /// </summary>
    [Collection("Server stand-in")]
    public class ProductionControlJobsTests : AppTest
    {
        /// <summary>
        /// A check the server already holds; its QR label must carry this id as its QR text.
        /// </summary>
        private const string Recorded = "68000000-0000-0000-0000-000000000017";
        private readonly Store _db;

        public ProductionControlJobsTests(ServerFixture server)
        {
            _db = server.Server.Services.GetRequiredService<Store>();
        }

        /// <summary>
        /// Signed in, the project chosen (its offline copies downloaded), on the area list.
        /// </summary>
        private static Screen OpenAreas()
        {
            var screen = AppHarness.SignIn();
            // The "wait" lets the project's offline copies finish downloading before any test goes
            // offline.
            AppHarness.Run(screen, "pick Select a project 0", "wait");
            return screen;
        }

        private JsonObject[] Stored(Func<JsonObject, bool> which)
        {
            lock (_db)
            {
                // ToArray runs the lazy Where while the lock is held, so callers never enumerate
                // the live list after the lock is released.
                return _db["ProductionControls"].Where(which).ToArray();
            }
        }

        /// <summary>
        /// Records a check on the open list's Add form (inch unit: with its union), with a photo, and sends it.
        /// </summary>
        private static string Record(Screen screen, string observation, bool inch = false)
        {
            var photo = AppHarness.Photo(8, 6);
            // With inch true, the Unit picker takes index 1 and a union is then picked. The stored
            // check for this path has UnitId 5 and a UnionTypeId.
            AppHarness.Run(screen, "tap Add", "pick Select a scope 0", "pick Select a family 1", "tap Select an equipment", "pick EquipmentsView 0",
                "type Write your observations here " + observation, "pick Material 0", "type Quantity 2.5", "pick Unit " + (inch ? 1 : 0));
            if (inch)
            {
                screen.Execute("pick Union 0");
            }
            // Returns the screen text after the final wait; callers check it for the list page.
            return AppHarness.Run(screen, "tap attach.svg", "camera " + photo, "tap camara.svg", "tap Accept", "tap Send", "wait");
        }

        [Fact]
        public void The_branch_s_areas_are_listed_searched_and_read_offline_from_the_device()
        {
            var screen = OpenAreas();

            // Only the branch's areas may appear; a seeded area outside it must be missing.
            var areas = screen.Execute("open AreaListPage");
            Assert.Contains("| Molienda", areas);
            Assert.Contains("| Flotación", areas);
            Assert.DoesNotContain("Fundición", areas);
            // After searching for a-2, exactly one row, Flotación, must remain.
            var found = screen.Execute("type Type here to search a-2");
            Assert.Contains("list AreaCollectionView (1):", found);
            Assert.Contains("| Flotación", found);

            // After going back and offline, the list must still show Flotación, read from the
            // copies downloaded when the project was chosen.
            var offline = AppHarness.Run(screen, "back", "offline", "open AreaListPage");
            Assert.Contains("| Flotación", offline);
        }

        [Fact]
        public void An_area_s_checks_come_from_the_server_and_a_listed_one_opens_read_only_with_its_photo()
        {
            var screen = OpenAreas();

            var list = AppHarness.Run(screen, "open AreaListPage", "tap Molienda");
            Assert.Contains("== ProductionControlListPage \"Molienda\"", list);
            // The server's UTC time is shown in local time as dd/MM/yyyy HH:mm, so the expected
            // text is built the same way and passes in any time zone.
            Assert.Contains("Bomba de pulpa | " + DateTime.Parse("2025-02-11T14:00:00Z").ToLocalTime().ToString("dd/MM/yyyy HH:mm"), list);

            var check = screen.Execute("tap Bomba de pulpa");
            // A listed check opens read only: the observation field is disabled and Send is not
            // offered.
            Assert.Contains("<Write your observations here: Unión de descarga> (disabled)", check);
            foreach (var shown in new[] { "Mecánica", "Bomba", "HDPE PE100", "Pulgada", "Soldada", "list StackLayout (1):" })
            {
                // Each value is matched at the start of an indented line, so it hits a whole shown
                // field and not a substring elsewhere.
                Assert.Contains("\n  " + shown, check);
            }
            Assert.DoesNotContain("[Send]", check);
        }

        [Fact]
        public void A_check_with_its_inch_union_and_photo_is_stored_by_the_server_and_listed()
        {
            var screen = OpenAreas();
            AppHarness.Run(screen, "open AreaListPage", "tap Flotación");
            var observation = $"Revisión {Guid.NewGuid():N}";

            var list = Record(screen, observation, inch: true);

            var check = Assert.Single(Stored(p => p.Str("Observation") == observation));
            // The first choice of each picker must map to these seeded area, scope and equipment
            // ids.
            Assert.Equal(("62000000-0000-0000-0000-000000000172", "64000000-0000-0000-0000-000000000001", "50000000-0000-0000-0000-000000000170"),
                (check.Str("AreaId"), check.Str("AmbitId"), check.Str("EquipmentId")));
            // The inch unit is stored as UnitId 5, with the chosen union, and the typed 2.5 comes
            // back as a double.
            Assert.Equal(("67000000-0000-0000-0000-000000000017", 5, "66000000-0000-0000-0000-000000000017", 2.5),
                (check.Str("MaterialId"), check.Int("UnitId"), check.Str("UnionTypeId"), check["Quantity"].GetValue<double>()));
            lock (_db)
            {
                Assert.Single(_db["Files"], f => f.Str("EntityId") == check.Str("ProductionControlId"));
            }
            Assert.Contains("== ProductionControlListPage \"Flotación\"", list);
            // The new check is listed first. Only the local date is compared, so the minute it was
            // sent does not matter.
            Assert.Contains("0. Bomba de pulpa | " + DateTime.Now.ToString("dd/MM/yyyy"), list);
        }

        [Fact]
        public void Checks_recorded_offline_are_kept_each_in_the_device_s_queue_until_a_resend_pass_sends_them()
        {
            var screen = OpenAreas();
            // Going offline before the Add form sends both records to the device queue.
            AppHarness.Run(screen, "open AreaListPage", "tap Flotación", "offline");
            var run = Guid.NewGuid().ToString("N");

            Record(screen, "Sin red 1 " + run, inch: true);
            Assert.Contains("== ProductionControlListPage", Record(screen, "Sin red 2 " + run));
            // Counting distinct ProductionControlIds shows the two records were queued as two
            // separate checks.
            Assert.Equal(2, Context.ProductionControlSqlService.GetAllInQueue().GetAwaiter().GetResult().Select(p => p.ProductionControlId).Distinct().Count());
            Assert.Empty(Stored(p => p.Str("Observation").EndsWith(run)));

            screen.Execute("online");
            HostPlatform.Run(() => Resend.Current.TryToResendItemsInQueue());
            // Waits for the resend pass before reading the server's Store.
            new Screen().Settle(TimeSpan.FromMilliseconds(300), TimeSpan.FromSeconds(10));

            var sent = Stored(p => p.Str("Observation").EndsWith(run));
            // Removing the run id and sorting leaves the two prefixes in a fixed order, whatever
            // order they were sent in.
            Assert.Equal(new[] { "Sin red 1 ", "Sin red 2 " }, sent.Select(p => p.Str("Observation").Replace(run, "")).OrderBy(o => o));
            // The inch check keeps its union id through the queue and the resend.
            Assert.Equal("66000000-0000-0000-0000-000000000017", sent.Single(p => p.Str("Observation").StartsWith("Sin red 1")).Str("UnionTypeId"));
            // Once sent, the queue reads back as null.
            Assert.Null(Context.ProductionControlSqlService.GetAllInQueue().GetAwaiter().GetResult());
        }

        [Fact]
        public void The_QR_label_shows_the_check_and_is_saved_as_an_A5_PDF_with_its_card()
        {
            var screen = OpenAreas();

            var label = AppHarness.Run(screen, "open AreaListPage", "tap Molienda", "tap QR");
            // The label lists the code, the name, the unit, and a QR whose text is Recorded.
            Assert.Contains("BP-017\n  Bomba de pulpa\n  Unidad:\n  Pulgada\n  (QR " + Recorded + ")", label);

            var saved = screen.Execute("tap printer_svg.svg");
            // The save step reports "! opened <path>.pdf". Latin1 maps each byte of the file to
            // one char, so the PDF's text markers can be searched.
            var pdf = Encoding.Latin1.GetString(File.ReadAllBytes(Regex.Match(saved, @"! opened (.+\.pdf)").Groups[1].Value));
            // 420 by 595 points is A5 in portrait.
            Assert.Contains("/MediaBox [0 0 420 595]", pdf);
            // The PDF must also embed an image 500 pixels wide.
            Assert.Matches(@"/Subtype /Image[^>]*/Width 500", pdf);
        }

        [Fact]
        public void Sending_refuses_each_missing_field_in_turn_with_its_message_and_posts_nothing()
        {
            var screen = OpenAreas();
            AppHarness.Run(screen, "open AreaListPage", "tap Molienda", "tap Add");
            var observation = $"Incompleta {Guid.NewGuid():N}";
            // Each pair is the toast expected when Send is tapped at that point, then the steps
            // that fill that field. "|" separates two steps in one entry.
            var steps = new[]
            {
                ("Select a scope", "pick Select a scope 0"), ("Select a family", "pick Select a family 1"),
                ("Select an equipment", "tap Select an equipment|pick EquipmentsView 0"), ("Enter an observation", "type Write your observations here " + observation),
                ("Select a material.", "pick Material 0"), ("Enter an amount.", "type Quantity 1"), ("Select a unit.", "pick Unit 1"),
                ("Select a union.", "pick Union 0"), ("No attachments", null),
            };

            // Fields are filled in the form's order, so each Send must name the first field still
            // empty. The null last entry gives Run an empty array.
            foreach (var (message, fill) in steps)
            {
                Assert.Contains("! toast: " + message, screen.Execute("tap Send"));
                AppHarness.Run(screen, fill?.Split('|') ?? new string[0]);
            }

            // Every refused Send leaves the form open.
            Assert.Contains("== ProductionControlPage", screen.Execute("show"));
            // Nothing reached the server.
            Assert.Empty(Stored(p => p.Str("Observation") == observation));
        }
    }
}
