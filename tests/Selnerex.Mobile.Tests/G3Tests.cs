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
    /// Records every call made to a Context service and answers with what the test sets per
    /// method name (by default: nothing, a completed task, or a task of the default value).
    /// </summary>
    public class Fake<T> : DispatchProxy where T : class
    {
        public readonly List<(string Name, object[] Args)> Calls = new List<(string, object[])>();
        public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();

        public static Fake<T> Make() => (Fake<T>)(object)Create<T, Fake<T>>();

        public T Service => (T)(object)this;

        public object[] Args(string name) => Calls.LastOrDefault(c => c.Name == name).Args;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            Calls.Add((method.Name, args));
            var value = Answers.TryGetValue(method.Name, out var answer) ? answer(args) : null;
            var type = method.ReturnType;
            if (type == typeof(Task))
                return Task.CompletedTask;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                var inner = type.GetGenericArguments()[0];
                value = value ?? (inner.IsValueType ? Activator.CreateInstance(inner) : null);
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(inner).Invoke(null, new[] { value });
            }
            return value ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
        }
    }

    /// <summary>
    /// The rules of the flash view models (group g3): which flash types are offered, when a send is
    /// refused, and that a flash the server did not take is queued on the device.
    /// </summary>
    [Collection("Server stand-in")]
    public class G3Tests : IDisposable
    {
        private readonly ISettings _previousSettings = Context.Settings;
        private readonly Fake<IToast> _toast = Fake<IToast>.Make();
        private readonly Fake<IMessengerService> _messenger = Fake<IMessengerService>.Make();
        private readonly Fake<IFlashService> _flashes = Fake<IFlashService>.Make();
        private readonly Fake<IFileService> _files = Fake<IFileService>.Make();
        private readonly Fake<IFlashSqlService> _flashQueue = Fake<IFlashSqlService>.Make();
        private readonly Fake<IFileSqlService> _fileQueue = Fake<IFileSqlService>.Make();

        public G3Tests()
        {
            Context.Settings = new FileSettings(Path.Combine(Path.GetTempPath(), $"selnerex-g3-{Guid.NewGuid():N}.json"));
            Context.Toast = _toast.Service;
            Context.MessengerService = _messenger.Service;
            Context.FlashService = _flashes.Service;
            Context.FileService = _files.Service;
            Context.FlashSqlService = _flashQueue.Service;
            Context.FileSqlService = _fileQueue.Service;
            var texts = Fake<IResourceContainerService>.Make();
            texts.Answers["GetString"] = a => a[0];
            Context.ResourceContainerService = texts.Service;
            Context.NavigationService = Fake<INavigationService>.Make().Service;
            Context.InspectionMethodService = Fake<IInspectionMethodService>.Make().Service;
            _toast.Answers["ShowConfirmDialog"] = a => true;
        }

        public void Dispose()
        {
            Context.Settings = _previousSettings;
            Resend.ResendIsRunning = false;
        }

        [Theory]
        [InlineData("CanSendGI,CanSendTR", "TR,GI")]
        [InlineData("CanSendRER,CanSendCLO,CanSendRERA,CanSendFC", "RER,FC,CL,RERA")]
        [InlineData("", "")]
        public void Flash_types_offered_are_those_the_user_may_send(string flags, string expected)
        {
            foreach (var flag in flags.Split(',', StringSplitOptions.RemoveEmptyEntries))
                typeof(Settings).GetProperty(flag).SetValue(null, true);
            var stored = Enum.GetValues(typeof(FlashTypeEnum)).Cast<FlashTypeEnum>().Where(t => (int)t <= 9)
                .Select(t => new FlashType { FlashTypeId = (int)t, Abbreviation = t.ToString().ToUpper() }).Reverse().ToList();
            var types = Fake<IFlashTypeSqlService>.Make();
            types.Answers["GetAllFlashType"] = a => stored;
            Context.FlashTypeSqlService = types.Service;

            var viewModel = new FlashTypeViewModel();
            viewModel.LoadFlashes();

            Assert.Equal(expected, string.Join(",", viewModel.Flashes.Select(f => f.Abbreviation)));
            Assert.Equal(viewModel.Flashes.Count * 100, viewModel.RowHeight);
        }

        /// <summary>
        /// The form opened for an equipment by the equipment list's message, with one photo.
        /// </summary>
        private SendSimpleFlashViewModel Form(FlashTypeEnum type, string description)
        {
            var viewModel = new SendSimpleFlashViewModel { Description = description };
            var select = _messenger.Calls.Single(c => c.Name == "Subscribe" && (string)c.Args[1] == AppMessengers.SelectPlannedEquipment);
            var asset = new PlannedAsset { PlannedAssetId = Guid.NewGuid(), AssetId = Guid.NewGuid(), Name = "Chancador", Parts = new List<Part>() };
            ((Delegate)select.Args[2]).DynamicInvoke(null, (type, asset));
            viewModel.Files.Add(new File { Name = "a.jpg", Data = "AA==" });
            return viewModel;
        }

        [Theory]
        [InlineData(FlashTypeEnum.Gi, "", "WriteCommentBeforeSending")]
        [InlineData(FlashTypeEnum.Pre, "Fuga", "YouMustSelectAnInspectionMethodBeforeSending")]
        public void A_send_with_a_required_field_empty_is_refused(FlashTypeEnum type, string description, string message)
        {
            Form(type, description).SendFlashCommand.Execute(null);

            Assert.Contains(_toast.Calls, c => c.Args.Contains(message));
            Assert.DoesNotContain(_flashes.Calls, c => c.Name.StartsWith("Post"));
            Assert.Empty(_files.Calls);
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
            _flashes.Answers["PostTr"] = a => taken ? a[0] : null;
            _files.Answers["PostCollection"] = a => taken ? a[0] : null;
            var viewModel = Form(FlashTypeEnum.Tr, "<p>Cambio de polines</p>");
            var photo = viewModel.Files[0];

            viewModel.SendFlashCommand.Execute(null);

            var flash = (Flash)_flashes.Args("PostTr")[0];
            Assert.Equal((int)FlashTypeEnum.Tr, flash.FlashTypeId);
            Assert.Equal(photo, Assert.Single((List<File>)_files.Args("PostCollection")[0]));
            Assert.Equal(flash.FlashId, photo.EntityId);
            if (taken)
            {
                Assert.Empty(_flashQueue.Calls);
                return;
            }
            Assert.Same(flash, _flashQueue.Args("SaveFlash")[0]);
            Assert.True(flash.HasFile);
            Assert.Equal(flash.FlashSqlId, ((File)_fileQueue.Args("SaveFile")[0]).FlashSqlId);
        }
    }
}
