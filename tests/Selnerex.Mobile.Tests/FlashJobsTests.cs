using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Host;
using Selnerex.Mobile.Server;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// Flashes of every type, from the program's start: the flash type, the equipment and its
    /// part, each form sent and what the server stored; then the refusals the forms rest on.
    /// </summary>
    [Collection("Server stand-in")]
    public class FlashJobsTests : AppTest
    {
        private static readonly Guid Project = new Guid("30000000-0000-0000-0000-000000000110");
        private static readonly Guid Rer = new Guid("73000000-0000-0000-0000-000000000110");
        private static readonly Guid Sla = new Guid("73000000-0000-0000-0000-000000000111");
        private static readonly Guid Placa = new Guid("51000000-0000-0000-0000-000000000111");
        private readonly Store _db;
        private Screen _screen;

        public FlashJobsTests(ServerFixture server)
        {
            _db = server.Server.Services.GetRequiredService<Store>();
        }

        /// <summary>
        /// The seed's flash inspector signed in, her project chosen, on FlashTypePage (behind its licensed tile).
        /// </summary>
        private string FlashTypes()
        {
            _screen = AppHarness.SignIn(AppHarness.Start(), "rosa@selnerex.test", "Secret#11", "== HomePage");
            return Run("pick Select a project 0", "open FlashTypePage");
        }

        /// <summary>
        /// Runs the commands, letting the app settle after each tap, pick, answer or open; the screen after the
        /// last, then what showed outside the pages on the way (toasts).
        /// </summary>
        private string Run(params string[] commands)
        {
            var shown = commands.SelectMany(c => c.StartsWith("type ") || c.StartsWith("camera ") ? new[] { c } : new[] { c, "wait" })
                .Select(_screen.Execute).ToList();
            return shown.Last() + "\n" + string.Join("\n", shown.SelectMany(r => r.Split('\n')).Where(l => l.StartsWith("! ")));
        }

        /// <summary>
        /// The type at its place in the list (RER, FC, CL, RERA, GI), the equipment, then its part Placa 1.
        /// </summary>
        private string ToPlaca(int type) => Run($"pick FlashList {type}", "tap Molino de bolas", "tap Manto", "tap Placa 1");

        private static async Task<Core.Models.FlashItem> Stored(string type, string text) =>
            (await Context.FlashService.GetByFlashTypesEquipmentIdProjectId(Project, Guid.Empty, type, 1, 100, text)).Dtos.SingleOrDefault();

        [Fact]
        public void The_types_offered_are_those_stored_on_the_device_that_the_user_may_send()
        {
            var shown = FlashTypes();

            // TR may be sent but is not stored on the device; SLA is stored but may not be sent.
            Assert.Contains("list FlashList (5):\n    0. RER\n    1. FC\n    2. CL\n    3. RERA\n    4. GI\n", shown);
        }

        [Fact]
        public void Equipment_is_searched_marked_favourite_on_the_server_and_its_part_is_handed_on()
        {
            FlashTypes();
            Assert.Contains("list PlannedAssetsListView (1)", Run("pick FlashList 4"));
            Assert.Contains("list PlannedAssetsListView (0)", Run("type search bomba"));
            Run("type search", "tap fav_off.svg", "back", "pick FlashList 4");
            Assert.Contains("Molino de bolas", Run("tap Favorites"));
            Assert.Contains("list PlannedAssetsFavoriteListView (0)", Run("tap fav_on.svg", "back", "pick FlashList 4", "tap Favorites"));

            var form = Run("tap Equipment", "tap Molino de bolas", "tap Manto", "tap Placa 1");

            Assert.StartsWith("== SendSimpleFlashPage", form);
            Assert.Contains("  Placa 1\n  GI\n", form);
        }

        [Fact]
        public async Task A_GI_is_refused_without_a_comment_and_stored_under_its_type_with_its_captioned_photo()
        {
            FlashTypes();
            ToPlaca(4);
            Assert.Contains("Write a comment before sending.", Run("tap Send", "answer Ok"));

            var sent = Run("answer Ok", "type observations Fuga en la placa GI", $"camera {AppHarness.Photo()}", "tap attach.svg", "tap camara.svg",
                "type caption Placa húmeda", "tap Accept", "tap Send", "answer Ok");

            Assert.Contains("! toast: Flash sent.", sent);
            var flash = await Context.FlashService.GetFlashByIdAndType((await Stored("9", "Fuga en la placa GI")).FlashId, 9);
            Assert.Equal(Placa, flash.PartId);
            var photo = Assert.Single(await Context.FileService.GetFileByEntityId(flash.FlashId, "Flash", 8));
            Assert.Equal("Placa húmeda", photo.Caption);
        }

        [Fact]
        public async Task A_RER_for_a_part_shows_its_last_progress_and_is_stored_with_priority_and_method()
        {
            FlashTypes();
            var form = ToPlaca(0);
            Assert.Contains("<slider : 30>", form);
            Assert.Contains("0. Alta", form);
            Assert.Contains("0. Visual Testing (VT)", form);

            // Sent first without its method: the refusal keeps the evaluation for the send that follows.
            var sent = Run("pick Activities 0", "type Title Grieta RER", "type evaluation Grieta de 5 cm",
                "type slider 55", "tap Send", "answer Ok", "pick Inspection methods 0", "tap Send", "answer Ok");

            Assert.Contains("! toast: Flash sent.", sent);
            var rer = await Context.FlashService.GetFlashByIdAndType((await Stored("1", "Grieta RER")).FlashId, 1);
            Assert.Equal((Placa, 55, 1, 1), (rer.PartId.Value, rer.InspectionProgress, rer.PriorityId.Value, rer.InspectionMethodId));
            Assert.Contains("Grieta de 5 cm", rer.Evaluation);
        }

        [Fact]
        public async Task FC_follows_up_the_RER_and_CL_closes_the_SLA_of_the_equipment()
        {
            FlashTypes();
            ToPlaca(1);
            Assert.DoesNotContain("| SLA", Run("tap RER"));
            Assert.Contains("  RER 1\n  FC\n", Run("type Tag Fisura", "pick FlashListView 0"));
            Assert.Contains("! toast: Flash sent.", Run("type observations Seguimiento FC de la fisura", "tap Send"));

            Run("open FlashTypePage");
            ToPlaca(2);
            Assert.Contains("list FlashListView (0)", Run("tap TR"));
            Assert.Contains("  SLA 1\n  CL\n", Run("tap SLA", "pick FlashListView 0"));
            // The CL's toast repeats the FC's text, which the screen shows once.
            Assert.StartsWith("== ClFlashPage", Run("type observations Sello cambiado CL", "tap Send"));

            var fc = await Context.FlashService.GetFlashByIdAndType((await Stored("6", "Seguimiento FC")).FlashId, 6);
            var cl = await Context.FlashService.GetFlashByIdAndType((await Stored("7", "Sello cambiado CL")).FlashId, 7);
            Assert.Equal((Rer, 1), (fc.FollowedFlashId.Value, fc.FollowedFlashTypeId.Value));
            Assert.Equal((Sla, 2), (cl.ClosedFlashId.Value, cl.ClosedFlashTypeId.Value));
            Assert.NotNull((await Context.FlashService.GetFlashByIdAndType(Sla, 2)).ClosedAt);
        }

        [Fact]
        public async Task A_RERA_is_stored_with_the_RER_of_the_equipment_it_answers()
        {
            FlashTypes();
            Assert.Contains("RER-A", ToPlaca(3));
            Assert.Contains("  RER 1\n  RER-A\n", Run("type Tag Fisura", "pick FlashListView 0"));

            Assert.Contains("! toast: Flash sent.", Run("type observations Placa soldada RERA", "tap Send"));
            var rera = await Context.FlashService.GetFlashByIdAndType((await Stored("8", "Placa soldada RERA")).FlashId, 8);
            Assert.Equal(Rer, rera.RelatedRerId);
        }

        [Fact]
        public async Task A_flash_sent_offline_is_kept_on_the_device_with_its_photo_and_the_resend_starts()
        {
            FlashTypes();
            Run("offline");
            ToPlaca(4);

            var sent = Run("type observations Sin red GI", $"camera {AppHarness.Photo()}", "tap attach.svg", "tap camara.svg", "tap Accept", "tap Send", "answer Ok");

            Assert.Contains("! toast: Flash sent.", sent);
            var kept = Assert.Single(await Context.FlashSqlService.GetAllFlashesInQueue());
            Assert.Equal(("Sin red GI", Placa, true), (kept.Observations, kept.PartId.Value, kept.HasFile));
            Assert.Equal(kept.FlashSqlId, Assert.Single(await Context.FileSqlService.GetAllFileQueue()).FlashSqlId);
            Assert.True(Resend.ResendIsRunning);
            // The server's store is read while the device is still offline, so no resend can have sent the flash.
            lock (_db)
            {
                Assert.DoesNotContain(_db["Flashes"], f => f.Str("Observations") == "Sin red GI");
            }
        }

        [Theory]
        [InlineData(0, "pick Activities 0", "You must select an inspection method before sending.")]
        [InlineData(0, "pick Inspection methods 0", "You must select a priority before sending.")]
        [InlineData(1, "pick FlashListView 0", "Write a comment before sending.")]
        public void A_send_with_a_required_choice_or_comment_missing_is_refused_on_the_form(int type, string choice, string message)
        {
            FlashTypes();
            ToPlaca(type);

            var shown = Run(choice, "type Title Sin enviar", $"camera {AppHarness.Photo()}", "tap attach.svg", "tap camara.svg", "tap Accept", "tap Send");

            Assert.Contains(message, shown);
            Assert.DoesNotContain("Flash sent.", shown);
            // The refused form keeps its photo.
            Assert.Contains(" (1):\n    0. [(StreamImageSource)]", Run("answer Ok"));
        }

        /// <summary>
        /// RER, FC, RERA and GI: the server takes the flash but not its photo, so both are kept on the device and the
        /// next resend pass brings the photo to the flash.
        /// </summary>
        [Theory]
        [InlineData(0, "pick Inspection methods 0", "pick Activities 0", "answer Ok")]
        [InlineData(1, "tap RER", "pick FlashListView 0", "wait")]
        [InlineData(3, "type Tag Fisura", "pick FlashListView 0", "wait")]
        [InlineData(4, "wait", "wait", "answer Ok")]
        public async Task A_flash_whose_photo_the_server_did_not_take_keeps_it_for_the_resend(int type, string choice, string item, string confirm)
        {
            FlashTypes();
            ToPlaca(type);
            var title = $"Foto rechazada {type}";
            Run(choice, item, $"type Title {title}", $"type observations {title}", $"type evaluation {title}",
                $"camera {AppHarness.Photo()}", "tap attach.svg", "tap camara.svg", "tap Accept");
            var files = Context.FileService;
            Context.FileService = Fake.Of<IFileService>((method, args) => method.Name == "PostCollection" ? null : method.Invoke(files, args));
            // The pass is run below, not by the form.
            Resend.ResendIsRunning = true;

            Assert.Contains("! toast: Flash sent.", Run("tap Send", confirm));

            // The form stores the flash and its photo without waiting (a pass that another test left running may
            // have sent them already).
            for (var i = 0; i < 100 && !(await Context.FileSqlService.GetAllFileQueue()).Any(); i++)
            {
                await Task.Delay(50);
            }
            Resend.Current.TryToResendItemsInQueue();
            bool PhotoStored()
            {
                lock (_db)
                {
                    var flash = _db["Flashes"].Single(f => f.Str("Title") == title).Id("FlashId");
                    return _db["Files"].Any(f => f.Id("EntityId") == flash);
                }
            }
            for (var i = 0; i < 100 && !PhotoStored(); i++)
            {
                await Task.Delay(50);
            }
            Assert.True(PhotoStored());
        }
    }
}
