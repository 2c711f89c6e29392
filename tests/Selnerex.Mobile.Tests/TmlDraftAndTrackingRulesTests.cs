/*
 * Tests DraftTMLViewModel and TrackingPlanViewModel. Every writable interface-typed Context
 * property is replaced by a DispatchProxy of Fake, which records each call with its Args and
 * answers from its Answers entry for the method name. The constructor keeps each original, and
 * Dispose restores them along with Internet access. Settings gets a fresh file with
 * ProjectSelected set. Each test sets Answers first, runs the view model and then inspects the
 * recorded calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Plugin.Settings;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.ViewModels;
using Xamarin.Essentials;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// Rules of the TML draft and tracking view models.
    /// The services they reach through Context are recording doubles here; Context is
    /// process-wide, so these run in the server stand-in's collection and put back what they
    /// change.
    /// </summary>
    [Collection("Server stand-in")]
    public class TmlDraftAndTrackingRulesTests : IDisposable
    {
        /// <summary>
        /// Becomes Settings.ProjectSelected, and the tracking search must pass it as its first
        /// argument.
        /// </summary>
        private static readonly Guid ProjectId = new Guid("30000000-0000-0000-0000-000000000002");
        private readonly Dictionary<PropertyInfo, object> _saved = new Dictionary<PropertyInfo, object>();

        public TmlDraftAndTrackingRulesTests()
        {
            // DispatchProxy can only implement interfaces, hence the filter. Settings is proxied
            // here too before the fresh file replaces it, and its original is kept for Dispose all
            // the same.
            foreach (var service in typeof(Context).GetProperties().Where(p => p.CanWrite && p.PropertyType.IsInterface))
            {
                _saved[service] = service.GetValue(null);
                service.SetValue(null, DispatchProxy.Create(service.PropertyType, typeof(Fake)));
            }
            Context.Settings = new FileSettings(Path.Combine(Path.GetTempPath(), $"selnerex-tml-tracking-tests-{Guid.NewGuid():N}.json"));
            Settings.ProjectSelected = ProjectId;
            // Resource lookups answer with their key, so messages compare as keys.
            Fake.Of(Context.ResourceContainerService).Answers["GetString"] = a => a[0];
        }

        public void Dispose()
        {
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            foreach (var saved in _saved)
            {
                saved.Key.SetValue(null, saved.Value);
            }
        }

        [Fact]
        public async Task Tml_draft_offline_keeps_points_and_observations_for_ResendHelper()
        {
            Connectivity.NetworkAccess = NetworkAccess.None;
            ResendHelper.Current.IsRunning = true;
            var sql = Fake.Of(Context.InspectionPlanSqlService);
            // The local point save echoes the model it was given. The patch and observation saves
            // report success.
            sql.Answers["SetTmlPointByIdLocally"] = a => a[0];
            sql.Answers["SavePatchUpdate"] = _ => true;
            sql.Answers["AddObservationLocally"] = _ => true;
            var methodId = Guid.NewGuid();
            // "12,5" must be read with a comma decimal separator as 12.5. The Planned point is
            // saved as a new local measurement, while the Measured one becomes a patch of its
            // value.
            var first = new Cell { TmlPointId = Guid.NewGuid(), PointStatus = TmlPointStatus.Planned, Value = "12,5" };
            var again = new Cell { TmlPointId = Guid.NewGuid(), PointStatus = TmlPointStatus.Measured, Value = "9" };
            var vm = new DraftTMLViewModel { PlannedAssetMethod = new PlannedAssetMethod { PlannedAssetMethodId = methodId } };

            // "doce" is not a number, so no save is recorded for it, as the single
            // SetTmlPointByIdLocally call shows.
            await vm.SavePoint(new Cell { TmlPointId = Guid.NewGuid(), Value = "doce" });
            await vm.SavePoint(first);
            await vm.SavePoint(again);
            // Choosing OtherObservation makes the editor text the observation that gets saved.
            vm.SelectedObservation = DraftTMLViewModel.OtherObservation;
            vm.EditorObservations = "Golpe en soporte";
            await vm.SaveObservation();
            ResendHelper.Current.IsRunning = false;

            // While offline the online inspection service is never called.
            Assert.Empty(Fake.Of(Context.InspectionPlanService).Calls);
            var point = (SetTMLPointModel)Assert.Single(sql.Calls, c => c.Name == "SetTmlPointByIdLocally").Args[0];
            Assert.Equal((12.5, first.TmlPointId), (point.Value, point.TmlId));
            var update = (TmlUpdate)Assert.Single(sql.Calls, c => c.Name == "SavePatchUpdate").Args[0];
            Assert.Equal(again.TmlPointId.ToString(), update.TmlPointId);
            Assert.Contains("\"/Value\"", update.Data);
            var observation = Assert.Single(sql.Calls, c => c.Name == "AddObservationLocally");
            Assert.Equal(("Golpe en soporte", methodId), (((ObservationModel)observation.Args[0]).Observation, (Guid)observation.Args[1]));
            // HasElementInQueue tells the resend that local work is waiting.
            Assert.True(Settings.HasElementInQueue);
            // Saving a planned point marks it Measured.
            Assert.Equal(TmlPointStatus.Measured, first.PointStatus);
        }

        [Fact]
        public async Task Tracking_search_starts_over_from_the_first_page_of_every_type()
        {
            Fake.Of(Context.FlashService).Answers["GetFlashTypes"] = _ => new List<FlashType> { new FlashType { FlashTypeId = 1 }, new FlashType { FlashTypeId = 2 } };
            // A "fisura" search returns one item with a total of 1. Otherwise the fourth argument
            // 1 yields 20 items, any other value yields 10, and the total is 30.
            Fake.Of(Context.FlashService).Answers["GetByFlashTypesEquipmentIdProjectId"] = a => new DtoPaginated<FlashItem>
            {
                Dtos = Enumerable.Range(0, (string)a[5] == "fisura" ? 1 : (int)a[3] == 1 ? 20 : 10).Select(i => new FlashItem()).ToList(),
                QuantityItem = (string)a[5] == "fisura" ? 1 : 30
            };
            var equipment = new Equipment { AssetId = Guid.NewGuid() };
            var vm = new TrackingPlanViewModel { Equipment = equipment };
            await vm.LoadData();
            vm.RemainingItemsThresholdCommand.Execute(null);
            // LoadData brings 20 and the threshold command 10 more, 30 in all. That reaches the
            // total, so the threshold is set to -1.
            Assert.Equal((30, -1), (vm.Flashes.Count, vm.RemainingItemsThreshold));

            vm.SearchText = "fisura";
            vm.SearchTextCommand.Execute(null);

            var last = Fake.Of(Context.FlashService).Calls.Last().Args;
            // The search restarts with the fourth argument back at 1 and 20 as the fifth. The type
            // ids are joined as "1,2".
            Assert.Equal(new object[] { ProjectId, equipment.AssetId, "1,2", 1, 20, "fisura" }, last);
            // The list is replaced by the single hit rather than extended.
            Assert.Single(vm.Flashes);
        }
    }
}
