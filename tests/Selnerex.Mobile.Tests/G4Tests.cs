using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Plugin.Settings;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.ProductionControl;
using Selnerex.Mobile.TouchManipulations;
using SkiaSharp;
using TouchTracking;
using Xamarin.Essentials;
using Xunit;
using File = Selnerex.Mobile.Core.Models.File;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// The rules of the register, draft, mark and production-control view models: a production
    /// control with a field empty is refused, an offline draft is queued with its files, a mark
    /// dragged off the sketch lies outside it, the area search. The services around them are
    /// fakes that record their calls; Context, the settings and the network are put back after.
    /// </summary>
    [Collection("Server stand-in")]
    public class G4Tests : IDisposable
    {
        private static readonly PropertyInfo[] Services = typeof(Context).GetProperties().Where(p => p.CanWrite).ToArray();
        private readonly object[] _saved = Services.Select(p => p.GetValue(null)).ToArray();
        private readonly List<string> _calls = new List<string>();

        public G4Tests()
        {
            Context.Settings = new FileSettings(Path.Combine(Path.GetTempPath(), $"selnerex-g4-tests-{Guid.NewGuid():N}.json"));
            Context.ResourceContainerService = G4Fake.Of<IResourceContainerService>(_calls, ("GetString", a => a[0]));
            Context.Toast = G4Fake.Of<IToast>(_calls);
            Context.MessengerService = G4Fake.Of<IMessengerService>(_calls);
            Context.NavigationService = G4Fake.Of<INavigationService>(_calls);
        }

        public void Dispose()
        {
            for (var i = 0; i < Services.Length; i++)
                Services[i].SetValue(null, _saved[i]);
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Resend.ResendIsRunning = false;
        }

        private async Task Until(string call)
        {
            for (var i = 0; i < 100 && !_calls.ToList().Contains(call); i++)
                await Task.Delay(50);
        }

        [Theory]
        [InlineData("scope", "SelectScope")]
        [InlineData("observation", "EnterObservation")]
        [InlineData("quantity", "EnterAmount")]
        [InlineData("union", "SelectUnion")]
        [InlineData("files", "NoAttachments")]
        public async Task A_production_control_with_a_field_empty_is_refused_with_its_message(string empty, string message)
        {
            Context.ProductionControlService = G4Fake.Of<IProductionControlService>(_calls);
            Context.ProductionControlSqlService = G4Fake.Of<IProductionControlSqlService>(_calls);
            var vm = new ProductionControlViewModel { AreaSelected = new Area(), EditIsVisible = true };
            // Picking the family reloads its equipment in the background and clears the one
            // chosen; while equipment is being saved it stops there and says so.
            Settings.SavingEquipmentLocally = true;
            vm.EquipmentTypeSelected = new EquipmentType();
            await Until("ShowToast WaitAMoment");

            vm.ActivityTypeSelected = empty == "scope" ? null : new ActivityType();
            vm.EquipmentSelected = new Equipment { Name = "P-101" };
            vm.Description = empty == "observation" ? "<p><br></p>" : "Flange bolts torqued";
            vm.MaterialSelected = new MaterialModel();
            vm.QuantitySelected = empty == "quantity" ? 0 : 2.5;
            vm.UnitSelected = new UnitModel { UnitId = 5, UnitName = "Pulgada" };
            vm.UnionSelected = empty == "union" ? null : new UnionModel();
            if (empty != "files")
                vm.Files.Add(new File { Name = "flange.jpg" });

            vm.OnSendTapped();

            Assert.Contains("ShowToast " + message, _calls);
            Assert.DoesNotContain(_calls, c => c.StartsWith("PostProductionControls") || c.StartsWith("SaveLocally"));
        }

        [Theory]
        [InlineData("Corrosion under the weld", true)]
        [InlineData(" ", false)]
        public async Task An_offline_draft_is_kept_with_its_files_and_queued_not_sent(string evaluation, bool kept)
        {
            Connectivity.NetworkAccess = NetworkAccess.None;
            Resend.ResendIsRunning = true;
            Settings.ApplicationFunctionSendDraft = true;
            Draft draft = null;
            List<File> files = null;
            Context.DraftService = G4Fake.Of<IDraftService>(_calls);
            Context.DraftSqlService = G4Fake.Of<IDraftSqlService>(_calls, ("SaveDraftLocally", a => draft = (Draft)a[0]));
            Context.FileSqlService = G4Fake.Of<IFileSqlService>(_calls, ("SaveCollectionLocally", a => files = (List<File>)a[0]));
            var part = new Part { AssetId = Guid.NewGuid(), PlannedAssetId = Guid.NewGuid(), Name = "Shell" };
            var vm = new DraftViewModel { Part = part, SelectedInspectionMethod = new InspectionMethod { InspectionMethodId = 3 }, Evaluation = evaluation };
            vm.Attaches.Add(new File { Name = "weld.jpg" });

            await vm.Send();

            Assert.DoesNotContain(_calls, c => c.StartsWith("SendDraft"));
            Assert.Equal(kept, draft != null);
            Assert.Equal(kept, _calls.Contains("PopAsync "));
            if (kept)
            {
                Assert.Equal((part.AssetId, part.PlannedAssetId, 3), (draft.PartId, draft.PlannedAssetId, draft.InspectionMethodId));
                Assert.Equal(draft.DraftId, Assert.Single(files).EntityId);
            }
            else
            {
                Assert.Contains("ShowToast YouMustWriteAnEvaluationBeforeSubmitting", _calls);
            }
        }

        [Fact]
        public void A_mark_dragged_past_the_sketch_edge_lies_outside_it()
        {
            // NegativePage refuses (MarkOutsideOfCanvas) a mark whose corner is at or past an edge.
            var mark = new TouchManipulationBitmap(new SKBitmap(30, 30), 1, 5, 10, 10, 10, 10, 1);
            Assert.False(mark.HitTest(new SKPoint(45, 45)));
            mark.ProcessTouchEvent(1, TouchActionType.Pressed, new SKPoint(20, 20));
            mark.ProcessTouchEvent(1, TouchActionType.Moved, new SKPoint(50, 25));
            Assert.Equal(new SKPoint(40, 15), mark.CurrentPoint);
            mark.ProcessTouchEvent(1, TouchActionType.Moved, new SKPoint(5, 25));
            Assert.True(mark.CurrentX <= 0 && mark.HitTest(new SKPoint(5, 25)));
        }

        [Theory]
        [InlineData("", 3)]
        [InlineData("TANK", 1)]
        [InlineData("ar-0", 2)]
        [InlineData("pipe", 0)]
        public void Areas_are_narrowed_to_those_whose_name_or_code_holds_the_search(string search, int shown)
        {
            var areas = new List<Area>
            {
                new Area { AreaName = "Tank farm", Code = "AR-01" },
                new Area { AreaName = "Boilers", Code = "AR-02" },
                new Area { AreaName = "Docks", Code = "DK-1" }
            };
            Context.AreaService = G4Fake.Of<IAreaService>(_calls, ("GetAreasByBranchId", a => new DtoPaginated<Area> { Dtos = areas }));

            var vm = new AreaListViewModel { SearchText = search };
            vm.SearchCommand.Execute(null);

            Assert.Equal(shown, vm.AreasToShow.Count);
        }
    }

    /// <summary>
    /// Any service interface: records each call as "Method firstArgument" and answers from the
    /// answers given by method name (wrapped in a Task when the method returns one), else with an
    /// empty result.
    /// </summary>
    public class G4Fake : DispatchProxy
    {
        private List<string> _calls;
        private Dictionary<string, Func<object[], object>> _answers;

        public static T Of<T>(List<string> calls, params (string method, Func<object[], object> answer)[] answers)
        {
            var proxy = Create<T, G4Fake>();
            var fake = (G4Fake)(object)proxy;
            fake._calls = calls;
            fake._answers = answers.ToDictionary(a => a.method, a => a.answer);
            return proxy;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            lock (_calls)
                _calls.Add(method.Name + " " + args.FirstOrDefault());
            var type = method.ReturnType;
            if (type == typeof(Task))
                return Task.CompletedTask;
            var isTask = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>);
            var result = isTask ? type.GetGenericArguments()[0] : type;
            var value = _answers.TryGetValue(method.Name, out var answer) ? answer(args)
                : result.IsValueType && result != typeof(void) ? Activator.CreateInstance(result) : null;
            return isTask ? typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result).Invoke(null, new[] { value }) : value;
        }
    }
}
