/*
 * Walks the register flow from sign-in. It covers the project's equipment and parts, a part's
 * planned and other inspection methods, drafts with attachments, the popup offering draft, marks
 * or release, marks on a sketch, and their release. Online outcomes are checked in the server's
 * Store, and offline ones in the device SQL services' queues, which read as empty or null once
 * sent. OpenRegister and OpenMethods share the sign-in and navigation, so each test starts at the
 * screen it exercises.
 */
using System.IO;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Host;
using Selnerex.Mobile.Server;
using Xunit;
using static Selnerex.Mobile.Tests.AppHarness;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// Register, parts and methods, drafts, the choice of action, marks on a sketch and their release,
    /// from the program's start against the server stand-in.
    /// </summary>
    [Collection("Server stand-in")]
    public class RegisterJobsTests : AppTest
    {
        private const string Celda = "Celda de flotación";
        private readonly Store _db;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own 32 by 24 photo.
        /// </summary>
        private readonly string _photo = AppHarness.Photo(32, 24);

        public RegisterJobsTests(ServerFixture server)
        {
            _db = server.Server.Services.GetRequiredService<Store>();
        }

        /// <summary>
        /// Signed in, the project chosen (its offline data downloaded), through the licensed tile into the register.
        /// </summary>
        private static Screen OpenRegister(bool offline = false)
        {
            var screen = SignIn();
            // In the online case "show" takes the place of "offline", so the step list keeps the
            // same shape.
            Run(screen, "pick Select a project 0", offline ? "offline" : "show", "open Register");
            return screen;
        }

        /// <summary>
        /// From the register to the methods of the part at index part of the Celda.
        /// </summary>
        private static Screen OpenMethods(int part)
        {
            var screen = OpenRegister();
            // Index 0 is the part whose methods open the choice popup; index 1 opens a method's
            // draft directly.
            Run(screen, "tap " + Celda, "pick PartListView " + part);
            return screen;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Register_lists_the_projects_equipment_searchable_and_opens_the_parts_of_one_with_parts(bool offline)
        {
            var screen = OpenRegister(offline);

            // The project has two equipments, and searching for the Celda's name must leave one.
            Assert.Contains("list EquipmentListView (2)", screen.Execute("show"));
            Assert.Contains("list EquipmentListView (1)", screen.Execute("type Type here to search Celda"));
            // Clearing the search and tapping an equipment with no parts shows a message, which
            // "answer Ok" then dismisses.
            Assert.Contains("Equipment without parts", Run(screen, "type Type here to search", "tap Molino SAG"));
            var parts = Run(screen, "answer Ok", "tap " + Celda);
            Assert.StartsWith("== PartListPage", parts);
            Assert.Contains("Placa A", parts);
            Assert.Contains("Tapa", parts);
        }

        [Fact]
        public void A_part_shows_its_planned_methods_and_a_new_record_offers_the_others()
        {
            var screen = OpenMethods(1);

            var methods = screen.Execute("show");
            Assert.StartsWith("== SelectPlannedAssetMethodPage", methods);
            // One planned method, VT. Add record offers only the methods not yet planned.
            Assert.Contains("list PlannedAssetMethodsListView (1)", methods);
            Assert.Contains("Visual Testing (VT)", methods);
            var draft = screen.Execute("tap Add record");
            Assert.StartsWith("== DraftPage", draft);
            Assert.Contains("0. Thickness (TML)", draft);
            Assert.DoesNotContain("Visual Testing", draft);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_draft_is_sent_with_its_remaining_photos_or_kept_on_the_device_offline(bool offline)
        {
            var screen = OpenMethods(1);
            // Send with no evaluation is refused.
            Assert.Contains("You must write an evaluation", Run(screen, "tap Visual Testing", "tap Send"));
            // The offline flag is part of the evaluation, so the two runs store and queue
            // different drafts.
            var evaluation = "Sin fisuras " + offline;
            // Two photos are attached, one from the camera and one from the gallery.
            var attached = Run(screen, "type Evaluation " + evaluation, "camera " + _photo, "tap attach.svg", "tap camara.svg", "camera " + _photo, "tap galleria.svg");
            Assert.Contains("list CarousellAttachments (2)", attached);
            // After the delete is confirmed, one photo remains; that one is the only photo sent.
            Assert.Contains("list CarousellAttachments (1)", Run(screen, "tap deleteRed.svg", "answer Ok"));

            var sent = Run(screen, offline ? "offline" : "show", "tap Send");

            Assert.StartsWith("== SelectPlannedAssetMethodPage", sent);
            // SingleOrDefault gives null in the offline run, where the server never saw the draft.
            var stored = _db["Drafts"].SingleOrDefault(d => d["Evaluation"]?.ToString() == evaluation);
            var queued = HostPlatform.Run(() => Context.DraftSqlService.GetAllDraftsInQueue()).Result;
            if (offline)
            {
                Assert.Null(stored);
                Assert.Contains(queued, d => d.Evaluation == evaluation);
            }
            else
            {
                // Exactly one Files entry per draft shows the deleted photo was not uploaded.
                Assert.Single(_db["Files"], f => f["EntityId"]?.ToString() == stored["DraftId"].ToString());
                Assert.Null(queued);
            }
        }

        [Theory]
        [InlineData("Draft", "== DraftPage")]
        [InlineData("Mark register", "[Go to negative]")]
        [InlineData("Release", "== AddMarkPage")]
        public void A_method_of_a_singular_part_offers_draft_mark_register_and_release(string choice, string shown)
        {
            var screen = OpenMethods(0);

            // On part 0, tapping a method opens the choice popup instead of going straight to a
            // draft.
            Assert.StartsWith("== popup: SelectMarkPopupPage", screen.Execute("tap Visual Testing"));
            var opened = screen.Execute("tap " + choice);

            Assert.Contains(shown, opened);
            // The popup must be closed once a choice is made.
            Assert.DoesNotContain("popup:", opened);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Marks_placed_on_the_sketch_are_saved_as_a_singularity_or_kept_on_the_device_offline(bool offline)
        {
            var screen = OpenMethods(0);
            Run(screen, "tap Visual Testing", "tap Mark register");
            // Going to the negative without a photo is refused.
            Assert.Contains("Take a photo first.", screen.Execute("tap Go to negative"));
            var sketch = Run(screen, "camera " + _photo, "tap camara.svg", "tap Go to negative", "wait");
            Assert.StartsWith("== NegativePage", sketch);

            // Tapping the image and then touching at 140,140 places a mark; a Borrar button must
            // then be shown.
            Assert.Contains("Borrar", Run(screen, "tap (StreamImageSource)", "touch CanvasRootView 140,140"));
            // After a new photo, the touch sequence that ends at 400,140 must be refused with the
            // outside-image message.
            Assert.Contains("The mark is outside the image.", Run(screen, "camera " + _photo, "tap camara.svg", "touch CanvasRootView 140,140 400,140 400,140"));
            // A second mark is placed and never moved: it is saved where it was placed.
            var home = Run(screen, offline ? "offline" : "show", "tap (StreamImageSource)", "tap Send", "wait");

            Assert.StartsWith("== HomePage", home);
            // FirstOrDefault gives null in the offline run.
            var stored = _db["Singularities"].FirstOrDefault(s => s["AssetId"]?.ToString() == "51000000-0000-0000-0000-000000000012" && s["InspectionMethodId"]?.ToString() == "1");
            var kept = HostPlatform.Run(() => Context.SingularitySqlService.GetAllInQueue()).Result;
            if (offline)
            {
                // Offline, the queued singularity holds its marks with their realImage and the
                // sketch file as text, and the photos wait in their own queue.
                Assert.Contains(kept, s => s.InspectionMethodId == 1 && s.DiscontinuitiesText.Contains("realImage") && s.FileCroquisAndDiscontinuityText != null);
                Assert.True(HostPlatform.Run(() => Context.SingularityPhotoSqlService.HasInQueue()).Result);
            }
            else
            {
                Assert.Contains(stored["Discontinuities"].AsArray(), d => d["RealImage"] != null);
                Assert.NotNull(stored["FileCroquisAndDiscontinuity"]);
                Assert.NotNull(stored["FileRealPhotoMarks"]);
                Assert.Contains("\"index\":3", stored["FormatTextImage"].ToString());
                // Online, nothing is left queued on the device.
                Assert.Empty(kept);
            }
        }

        [Fact]
        public void Releasing_asks_first_then_sets_the_marks_status_and_photo_on_the_server()
        {
            var screen = OpenMethods(0);
            // Thickness on part 0 leads to the release form, and Release is refused until a photo
            // is taken.
            Run(screen, "tap Thickness", "tap Release");
            Assert.Contains("Take a photo first.", screen.Execute("tap Release"));
            Run(screen, "camera " + _photo, "tap camara.svg");
            // Tapping the photo opens a preview popup, and cerrar.svg closes it back to the form.
            Assert.StartsWith("== popup: ImagePreviewPopupPage", screen.Execute("tap .jpg"));
            Assert.StartsWith("== AddMarkPage", screen.Execute("tap cerrar.svg"));

            Assert.Contains("Are you sure you want to release Placa A?", screen.Execute("tap Release"));
            // The seeded singularity this release changes, fetched before answering the confirm.
            var singularity = _db["Singularities"].Single(s => s["SingularitySqlId"]?.ToString() == "56000000-0000-0000-0000-000000000012");
            // Cancel must leave the mark at Status 1 with no release photo.
            Run(screen, "answer Cancel");
            Assert.Equal(1, (int)singularity["Discontinuities"][0]["Status"]);
            Assert.Null(singularity["FileRealPhotoRelease"]);

            // Ok releases: the mark moves to Status 2, the release photo is stored, and the app
            // returns home.
            Assert.StartsWith("== HomePage", Run(screen, "tap Release", "answer Ok", "wait"));
            Assert.Equal(2, (int)singularity["Discontinuities"][0]["Status"]);
            Assert.NotNull(singularity["FileRealPhotoRelease"]);
        }
    }
}
