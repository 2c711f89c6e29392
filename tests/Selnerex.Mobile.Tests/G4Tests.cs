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
using Selnerex.Mobile.Core.ViewModels.ProductionControl;
using Xamarin.Essentials;
using Xunit;
using File = Selnerex.Mobile.Core.Models.File;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// The rules of the production-control and area view models: a production control with a
    /// field empty is refused, the area search. The services around them are fakes that record
    /// their calls; Context, the settings and the network are put back after.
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
            Context.ResourceContainerService = Fake<IResourceContainerService>(("GetString", a => a[0]));
            Context.Toast = Fake<IToast>();
            Context.MessengerService = Fake<IMessengerService>();
            Context.NavigationService = Fake<INavigationService>();
        }

        public void Dispose()
        {
            for (var i = 0; i < Services.Length; i++)
                Services[i].SetValue(null, _saved[i]);
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Resend.ResendIsRunning = false;
        }

        /// <summary>
        /// A T that records each call in _calls as "Method firstArgument" and answers from answers by method name.
        /// </summary>
        private T Fake<T>(params (string Method, Func<object[], object> Answer)[] answers) where T : class
        {
            return Tests.Fake.Of<T>((method, args) =>
            {
                lock (_calls)
                    _calls.Add(method.Name + " " + args.FirstOrDefault());
                return answers.FirstOrDefault(a => a.Method == method.Name).Answer?.Invoke(args);
            });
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
            Context.ProductionControlService = Fake<IProductionControlService>();
            Context.ProductionControlSqlService = Fake<IProductionControlSqlService>();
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
            Context.AreaService = Fake<IAreaService>(("GetAreasByBranchId", a => new DtoPaginated<Area> { Dtos = areas }));

            var vm = new AreaListViewModel { SearchText = search };
            vm.SearchCommand.Execute(null);

            Assert.Equal(shown, vm.AreasToShow.Count);
        }
    }
}
