/*
 * Drives the flash view models against recording fakes placed in the static Context, and checks
 * what they post, queue and list. The constructor points Context at fresh fakes, and each test
 * sets the answers it needs through Fake.Of(...).Answers. A list load is held open on a
 * TaskCompletionSource, so the test can tap, scroll or search while it runs and then complete the
 * loads in a chosen order. Dispose writes back every writable Context property captured when the
 * instance was built, and also resets network access and the resend flag, so one test's fakes and
 * loads cannot reach the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Plugin.Settings;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using Xamarin.Essentials;
using Xunit;
using File = Selnerex.Mobile.Core.Models.File;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// The rules of the flash view models: a flash the server did not take is queued on
    /// the device, and the FC and RERA lists show the rows of their last filter or search.
    /// </summary>
    [Collection("Server stand-in")]
    public class FlashRulesTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so this captures Context's writable
        /// static properties as they were before the fakes below replace them; Dispose writes each
        /// value back.
        /// </summary>
        private readonly Dictionary<PropertyInfo, object> _services = typeof(Context).GetProperties()
            .Where(p => p.CanWrite).ToDictionary(p => p, p => p.GetValue(null));
        private readonly IToast _toast = Fake.Of<IToast>();
        private readonly IMessengerService _messenger = Fake.Of<IMessengerService>();
        private readonly IFlashService _flashes = Fake.Of<IFlashService>();
        private readonly IFileService _files = Fake.Of<IFileService>();
        private readonly IFlashSqlService _flashQueue = Fake.Of<IFlashSqlService>();
        private readonly IFileSqlService _fileQueue = Fake.Of<IFileSqlService>();

        public FlashRulesTests()
        {
            // A settings file under a fresh GUID name in the temp folder, so no test reads
            // settings that another test wrote.
            Context.Settings = new FileSettings(Path.Combine(Path.GetTempPath(), $"selnerex-flash-tests-{Guid.NewGuid():N}.json"));
            Context.Toast = _toast;
            Context.MessengerService = _messenger;
            Context.FlashService = _flashes;
            Context.FileService = _files;
            Context.FlashSqlService = _flashQueue;
            Context.FileSqlService = _fileQueue;
            Context.ResourceContainerService = Fake.Of<IResourceContainerService>();
            // GetString answers with its key, so any text the view models look up comes back as
            // the key itself.
            Fake.Of(Context.ResourceContainerService).Answers["GetString"] = a => a[0];
            Context.NavigationService = Fake.Of<INavigationService>();
            Context.InspectionMethodService = Fake.Of<IInspectionMethodService>();
            // Every confirm dialog answers yes, so a command that asks before acting goes on.
            Fake.Of(_toast).Answers["ShowConfirmDialog"] = a => true;
        }

        public void Dispose()
        {
            // Restores the online state that the offline part of the FC test switches off.
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            // Context is process-wide: a list's load left waiting on these fakes must not reach the
            // next test's view models.
            foreach (var service in _services)
                service.Key.SetValue(null, service.Value);
            // Clears the flag that the send test sets, so a later test starts with no resend pass
            // marked as running.
            Resend.ResendIsRunning = false;
        }

        /// <summary>
        /// The form opened for an equipment by the equipment list's message, with one photo.
        /// </summary>
        private SendSimpleFlashViewModel Form(FlashTypeEnum type, string description)
        {
            var viewModel = new SendSimpleFlashViewModel { Description = description };
            // The view model subscribed to the equipment-selected message when it was built.
            // Single fails if the messenger fake saw no such subscription or more than one, so
            // Form can be called only once per test instance.
            var select = Fake.Of(_messenger).Calls.Single(c => c.Name == "Subscribe" && (string)c.Args[1] == AppMessengers.SelectPlannedEquipment);
            var asset = new PlannedAsset { PlannedAssetId = Guid.NewGuid(), AssetId = Guid.NewGuid(), Name = "Chancador", Parts = new List<Part>() };
            ((Delegate)select.Args[2]).DynamicInvoke(null, (type, asset));
            // One photo, which the send test then follows as the same object through the post and
            // the queue.
            viewModel.Files.Add(new File { Name = "a.jpg", Data = "AA==" });
            return viewModel;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void A_sent_flash_carries_its_photos_and_one_the_server_did_not_take_is_queued(bool taken)
        {
            // A resend pass is taken as running already: starting one here would keep the test
            // waiting on its two-minute loop.
            Resend.ResendIsRunning = true;
            // Not taken: the REST service answers null, as it does for a refused call.
            Fake.Of(_flashes).Answers["PostTr"] = a => taken ? a[0] : null;
            // When taken is false, both the flash post and the photo post answer null.
            Fake.Of(_files).Answers["PostCollection"] = a => taken ? a[0] : null;
            var viewModel = Form(FlashTypeEnum.Tr, "<p>Cambio de polines</p>");
            var photo = viewModel.Files[0];

            // The asserts below read the fakes' recorded arguments right away, so they hold only
            // if both posts were made by the time Execute returns.
            viewModel.SendFlashCommand.Execute(null);

            var flash = (Flash)Fake.Of(_flashes).Args("PostTr")[0];
            Assert.Equal((int)FlashTypeEnum.Tr, flash.FlashTypeId);
            Assert.Equal(photo, Assert.Single((List<File>)Fake.Of(_files).Args("PostCollection")[0]));
            // The photo is stamped with the flash's id before it is posted.
            Assert.Equal(flash.FlashId, photo.EntityId);
            if (taken)
            {
                // A flash the server took leaves both device queues untouched.
                Assert.Empty(Fake.Of(_flashQueue).Calls);
                return;
            }
            // The flash object that was posted is the one queued, not a copy.
            Assert.Same(flash, Fake.Of(_flashQueue).Args("SaveFlash")[0]);
            Assert.True(flash.HasFile);
            // The queued photo carries the queued flash's FlashSqlId, which ties the two rows on
            // the device.
            Assert.Equal(flash.FlashSqlId, ((File)Fake.Of(_fileQueue).Args("SaveFile")[0]).FlashSqlId);
        }

        /// <summary>
        /// The FC list's pages: a filter tapped while a load runs shows its own rows only, a scroll
        /// to the end while a page loads skips no page, and offline, where the whole match arrives
        /// at once, a scroll to its end loads nothing again.
        /// </summary>
        [Fact]
        public async Task The_FC_list_shows_each_page_once_and_only_the_rows_of_the_last_filter()
        {
            Context.FormsHelper = Fake.Of<IFormsHelper>();
            // Each load the list starts is recorded with its type argument, its page number and
            // the source that the test completes.
            var loads = new List<(string Types, int Page, TaskCompletionSource<DtoPaginated<FlashItem>> Answer)>();
            Fake.Of(_flashes).Answers["GetByFlashTypesEquipmentIdProjectId"] = a =>
            {
                var answer = new TaskCompletionSource<DtoPaginated<FlashItem>>();
                // The fake may be called from a task the list runs, so the list is locked while it
                // is written.
                lock (loads)
                    loads.Add(((string)a[2], (int)a[3], answer));
                return answer.Task;
            };
            // Completes a recorded load with the given number of rows, each typed by the load's
            // types string read as a number, and reports 120 matches in all. Pages of 50, 50 and
            // 20 make up those 120.
            void Answer(int load, int rows) => loads[load].Answer.SetResult(new DtoPaginated<FlashItem>
            {
                Dtos = Enumerable.Range(0, rows).Select(_ => new FlashItem { FlashType = int.Parse(loads[load].Types) }).ToList(),
                QuantityItem = 120
            });
            var list = new FcFlashViewModel();

            // Rer is tapped, then Tr is tapped while Rer's first page is still out.
            list.TapRerCommand.Execute(null);
            list.TapTrCommand.Execute(null);
            Answer(0, 50);
            // Tr's load starts only after the Rer load is answered.
            await Until(() => loads.Count == 2);
            Answer(1, 50);
            await Until(() => !list.LoadingFlashes);
            // Two scrolls to the end while page 2 is loading must start page 2 only once.
            list.RemainingItemsThresholdCommand.Execute(null);
            list.RemainingItemsThresholdCommand.Execute(null);
            Answer(2, 50);
            await Until(() => !list.LoadingFlashes);
            list.RemainingItemsThresholdCommand.Execute(null);
            // The last page brings the total to 120, matching QuantityItem.
            Answer(3, 20);
            await Until(() => !list.LoadingFlashes);

            // Loads run in this order: Rer page 1, then Tr pages 1 to 3, with no page asked twice.
            // The 50 Rer rows were answered, yet the next two asserts show that none of them are
            // listed.
            Assert.Equal(new[] { ("1", 1), ("3", 1), ("3", 2), ("3", 3) }, loads.Select(l => (l.Types, l.Page)));
            Assert.Equal(120, list.Flashes.Count(f => f.FlashType == (int)FlashTypeEnum.Tr));
            Assert.Equal(120, list.Flashes.Count);

            // Offline, the rows come from FlashItemSqlService, all 60 at once.
            Connectivity.NetworkAccess = NetworkAccess.None;
            Context.FlashItemSqlService = Fake.Of<IFlashItemSqlService>();
            Fake.Of(Context.FlashItemSqlService).Answers["GetFlashItems"] = a => Enumerable.Range(0, 60).Select(_ => new FlashItem()).ToList();
            list.TapRerCommand.Execute(null);
            await Until(() => !list.LoadingFlashes);
            // At the end of those 60 rows a scroll starts no load, and the count stays at 60.
            list.RemainingItemsThresholdCommand.Execute(null);

            Assert.False(list.LoadingFlashes);
            Assert.Equal(60, list.Flashes.Count);
        }

        [Fact]
        public async Task The_RERA_list_shows_only_the_rows_of_the_last_search()
        {
            // Each search keeps its source here; the first search is left open while the second
            // starts.
            var searches = new List<TaskCompletionSource<DtoPaginated<FlashItem>>>();
            Fake.Of(_flashes).Answers["GetByFlashTypesEquipmentIdProjectId"] = a =>
            {
                searches.Add(new TaskCompletionSource<DtoPaginated<FlashItem>>());
                return searches.Last().Task;
            };
            var list = new RerAFlashViewModel { SearchText = "grieta" };

            list.SearchFlashCommand.Execute(null);
            list.SearchText = "fisura";
            list.SearchFlashCommand.Execute(null);
            // The first, stale search is answered first, and the wait lets the list handle it
            // before the newer answer arrives.
            searches[0].SetResult(new DtoPaginated<FlashItem> { Dtos = new List<FlashItem> { new FlashItem { Title = "grieta" } } });
            await Until(() => !list.LoadingFlashes);
            searches[1].SetResult(new DtoPaginated<FlashItem> { Dtos = new List<FlashItem> { new FlashItem { Title = "fisura" } } });
            await Until(() => list.Flashes.Any());

            // Only the row of the last search is shown.
            Assert.Equal("fisura", Assert.Single(list.Flashes).Title);
        }

        private static async Task Until(Func<bool> done)
        {
            // Polls every 25 ms, at most 200 times (about five seconds), then asserts the
            // condition so that a timeout fails the test.
            for (var i = 0; i < 200 && !done(); i++)
                await Task.Delay(25);
            Assert.True(done());
        }
    }
}
