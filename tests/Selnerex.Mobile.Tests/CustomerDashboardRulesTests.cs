/*
 * Tests the customer dashboards' view models directly, with no pages or server calls. The
 * constructor points Context's toast, resource and messenger services at one recording Screen, and
 * Dispose restores them along with the three Settings ids. Because these are static, the class
 * shares a collection with the end-to-end tests, and xUnit never runs the tests of one collection
 * at the same time. GetString returns the key itself, so each expected toast is written as a
 * resource key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.ViewModels;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// Rules of the customer dashboards' view models: the flash-type filters of the consolidated
    /// and tracking screens and of the consolidated report. Toasts are recorded with each
    /// message's resource key.
    /// </summary>
    [Collection("Server stand-in")]
    public class CustomerDashboardRulesTests : IDisposable
    {
        private readonly IToast _toast = Context.Toast;
        private readonly IResourceContainerService _resources = Context.ResourceContainerService;
        private readonly IMessengerService _messenger = Context.MessengerService;
        /// <summary>
        /// The ids are captured before any test changes them, for example ProjectSelected, so
        /// Dispose can put them back.
        /// </summary>
        private readonly (Guid, Guid, Guid) _settings = (Settings.CompanyId, Settings.ProjectSelected, Settings.SelectedBranchId);
        private readonly Screen _screen = new Screen();

        public CustomerDashboardRulesTests()
        {
            // One Screen implements all three interfaces, so every toast lands in a single list.
            Context.Toast = _screen;
            Context.ResourceContainerService = _screen;
            Context.MessengerService = _screen;
        }

        public void Dispose()
        {
            Context.Toast = _toast;
            Context.ResourceContainerService = _resources;
            Context.MessengerService = _messenger;
            (Settings.CompanyId, Settings.ProjectSelected, Settings.SelectedBranchId) = _settings;
        }

        [Theory]
        [InlineData("", "1")]
        [InlineData("Sla", "1,2")]
        [InlineData("Rer", "")]
        [InlineData("Sla,Rer,Gi,Rer", "2,9,1")]
        public void ConsolidatedTypeTogglesKeepTheClickOrder(string taps, string ids)
        {
            var consolidated = new CostumerConsolidatedViewModel();
            // RemoveEmptyEntries turns the empty string into no taps, which keeps the default
            // selection.
            foreach (var tap in taps.Split(',', StringSplitOptions.RemoveEmptyEntries))
                (tap == "Rer" ? consolidated.RerSelectedCommand : tap == "Sla" ? consolidated.SlaSelectedCommand : consolidated.GiSelectedCommand).Execute(null);

            Assert.Equal(ids, consolidated.FlashTypeIds);
        }

        [Theory]
        [InlineData(true, "", "SelectAnOption")]
        [InlineData(false, "Rer", "IssueWithSelectedProjectOrEquipment")]
        public void ConsolidatedReportIsRefusedWithoutTypeOrProject(bool withProject, string taps, string toast)
        {
            // Guid.Empty as ProjectId gives an equipment without a project.
            var equipment = new PlannedAsset { AssetId = Guid.NewGuid(), ProjectId = withProject ? Guid.NewGuid() : Guid.Empty };
            var report = new GenerateConsolidatedPopupViewModel(equipment);
            // The popup starts with no type. With a project and no tap, the missing type is
            // refused; tapping RER supplies a type, so the missing project is refused instead.
            if (taps == "Rer")
                report.RerSelectedCommand.Execute(null);

            report.DownloadCommand.Execute(null);

            // Exactly one toast, its resource key, must be raised, and the loading flag must end
            // up cleared.
            Assert.Equal(new[] { toast }, _screen.Toasts);
            Assert.False(report.LoadingDownload);
        }

        [Theory]
        [InlineData(0, "1,2,9")]
        [InlineData(2, "2")]
        public void TrackingAllTypesStandsForEveryServedType(int chosen, string ids)
        {
            // Dispose restores the project id set here.
            Settings.ProjectSelected = Guid.NewGuid();
            // The row with id 0 stands for all types. Choosing it yields every other listed id in
            // list order, 1,2,9, while choosing 2 yields only 2.
            var tracking = new CostumerTrackingViewModel
            {
                FlashTypes = new ObservableCollection<FlashType>
                {
                    new FlashType { FlashTypeId = 1 }, new FlashType { FlashTypeId = 2 }, new FlashType { FlashTypeId = 9 }, new FlashType { FlashTypeId = 0 }
                },
                SelectedEquipment = new PlannedAsset { AssetId = Guid.NewGuid(), Name = "Molino" }
            };

            // The check relies on setting SelectedFlashType to update FlashTypeIds.
            tracking.SelectedFlashType = tracking.FlashTypes.Single(t => t.FlashTypeId == chosen);

            Assert.Equal(ids, tracking.FlashTypeIds);
        }

        /// <summary>
        /// Records toasts; resource strings are their keys; messages go nowhere.
        /// </summary>
        private sealed class Screen : IToast, IResourceContainerService, IMessengerService
        {
            public List<string> Toasts { get; } = new List<string>();

            public void ShowToast(string description) => Toasts.Add(description);
            /// <summary>
            /// Dialogs are recorded in the same list as toasts, so a refusal shown either way is
            /// counted once.
            /// </summary>
            public void ShowDialog(string title, string description) => Toasts.Add(description);
            public void Loading(bool show) { }
            /// <summary>
            /// Confirmations always answer no and prompts answer null, so no flow goes past a
            /// question.
            /// </summary>
            public Task<bool> ShowConfirmDialog(string title, string message) => Task.FromResult(false);
            public Task<string> ShowPrompt(string title, string message, string placeholder) => Task.FromResult<string>(null);
            /// <summary>
            /// Returning the key lets assertions compare resource keys instead of translated text.
            /// </summary>
            public string GetString(string key) => key;
            public string GetString(string key, params object[] args) => key;
            /// <summary>
            /// Messenger calls do nothing, so no subscriber ever runs during these tests.
            /// </summary>
            public void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class { }
            public void Send<TSender>(TSender sender, string message) where TSender : class { }
            public void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class { }
            public void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class { }
            public void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class { }
            public void Unsubscribe<TSender>(object subscriber, string message) where TSender : class { }
        }
    }
}
