/*
 * Unit-tests SendSimpleFlashViewModel against fakes placed in the static Context, checking what a
 * send posts and what it queues when the server does not take it. The constructor swaps Context's
 * services for fakes and its settings for a fresh FileSettings file. Dispose restores the earlier
 * settings and clears Resend.ResendIsRunning, so other tests using Context see neither change.
 * Form builds the view model, finds the messenger subscription it made and invokes that handler to
 * hand in an equipment, as the equipment list's message would.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using Xunit;
using File = Selnerex.Mobile.Core.Models.File;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// The rules of the flash view models: a flash the server did not take is queued on
    /// the device.
    /// </summary>
    [Collection("Server stand-in")]
    public class FlashRulesTests : IDisposable
    {
        /// <summary>
        /// Captured before the constructor swaps in the new settings, so Dispose can put them back.
        /// </summary>
        private readonly ISettings _previousSettings = Context.Settings;
        private readonly IToast _toast = Fake.Of<IToast>();
        private readonly IMessengerService _messenger = Fake.Of<IMessengerService>();
        private readonly IFlashService _flashes = Fake.Of<IFlashService>();
        private readonly IFileService _files = Fake.Of<IFileService>();
        private readonly IFlashSqlService _flashQueue = Fake.Of<IFlashSqlService>();
        private readonly IFileSqlService _fileQueue = Fake.Of<IFileSqlService>();

        public FlashRulesTests()
        {
            // A new file per test in the temp folder, named by a new Guid, so no two tests share
            // settings.
            Context.Settings = new FileSettings(Path.Combine(Path.GetTempPath(), $"selnerex-flash-tests-{Guid.NewGuid():N}.json"));
            Context.Toast = _toast;
            Context.MessengerService = _messenger;
            Context.FlashService = _flashes;
            Context.FileService = _files;
            Context.FlashSqlService = _flashQueue;
            Context.FileSqlService = _fileQueue;
            Context.ResourceContainerService = Fake.Of<IResourceContainerService>();
            // GetString returns its key, so messages can be compared as their keys.
            Fake.Of(Context.ResourceContainerService).Answers["GetString"] = a => a[0];
            Context.NavigationService = Fake.Of<INavigationService>();
            Context.InspectionMethodService = Fake.Of<IInspectionMethodService>();
            // Every confirm dialog answers yes, so a send is not stopped at its confirmation.
            Fake.Of(_toast).Answers["ShowConfirmDialog"] = a => true;
        }

        public void Dispose()
        {
            Context.Settings = _previousSettings;
            // Cleared here because the theory sets it to true.
            Resend.ResendIsRunning = false;
        }

        /// <summary>
        /// The form opened for an equipment by the equipment list's message, with one photo.
        /// </summary>
        private SendSimpleFlashViewModel Form(FlashTypeEnum type, string description)
        {
            // Description is set before the equipment is handed in.
            var viewModel = new SendSimpleFlashViewModel { Description = description };
            // Single fails unless the view model subscribed to SelectPlannedEquipment exactly
            // once. Args[1] is the message name and Args[2] the handler.
            var select = Fake.Of(_messenger).Calls.Single(c => c.Name == "Subscribe" && (string)c.Args[1] == AppMessengers.SelectPlannedEquipment);
            var asset = new PlannedAsset { PlannedAssetId = Guid.NewGuid(), AssetId = Guid.NewGuid(), Name = "Chancador", Parts = new List<Part>() };
            ((Delegate)select.Args[2]).DynamicInvoke(null, (type, asset));
            // One photo, so a send has a file to post.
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
            Fake.Of(_files).Answers["PostCollection"] = a => taken ? a[0] : null;
            var viewModel = Form(FlashTypeEnum.Tr, "<p>Cambio de polines</p>");
            var photo = viewModel.Files[0];

            viewModel.SendFlashCommand.Execute(null);

            // The flash handed to PostTr carries the TR type id.
            var flash = (Flash)Fake.Of(_flashes).Args("PostTr")[0];
            Assert.Equal((int)FlashTypeEnum.Tr, flash.FlashTypeId);
            // The posted collection is exactly the form's photo, and that photo now has the
            // flash's id as EntityId.
            Assert.Equal(photo, Assert.Single((List<File>)Fake.Of(_files).Args("PostCollection")[0]));
            Assert.Equal(flash.FlashId, photo.EntityId);
            if (taken)
            {
                Assert.Empty(Fake.Of(_flashQueue).Calls);
                return;
            }
            // When not taken, this same flash object is queued and marked HasFile, and the photo
            // is queued with its FlashSqlId.
            Assert.Same(flash, Fake.Of(_flashQueue).Args("SaveFlash")[0]);
            Assert.True(flash.HasFile);
            Assert.Equal(flash.FlashSqlId, ((File)Fake.Of(_fileQueue).Args("SaveFile")[0]).FlashSqlId);
        }
    }
}
