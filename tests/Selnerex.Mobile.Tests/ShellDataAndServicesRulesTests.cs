/*
 * Exercises the device's SQLite services, MessengerService, ApplicationFunctionHelper and the
 * rules of LoginViewModel and HomeViewModel. The constructor gives Context a fresh file-backed
 * Settings, a real MessengerService and recording doubles from Fake for resources, navigation and
 * toasts. The resource double answers each lookup with its first argument, so user messages are
 * asserted as resource keys. Dispose restores only Settings, and the other Context services stay
 * replaced. The SQLite tests share the device database, so they use fresh Guids to keep their rows
 * apart from anyone else's.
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
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Data;
using Selnerex.Mobile.Helpers;
using Selnerex.Mobile.Services;
using SQLite;
using Xamarin.Forms;
using Xunit;
using File = Selnerex.Mobile.Core.Models.File;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// Shell, data and services: the device store the offline work and the resend rest on, the app's messages,
    /// the function flags set at sign-in, and the rules of the sign-in, company choice and home pages. Context is
    /// process-wide, so these run in the server stand-in's collection (whose fixture starts the host's platform, the
    /// device's SQLite with it) and put Settings back.
    /// </summary>
    [Collection("Server stand-in")]
    public class ShellDataAndServicesRulesTests : IDisposable
    {
        /// <summary>
        /// Captured before the constructor replaces Settings, so that Dispose can put it back.
        /// </summary>
        private readonly ISettings _previousSettings = Context.Settings;
        private readonly Fake _navigation;
        private readonly Fake _toast;

        public ShellDataAndServicesRulesTests()
        {
            Context.Settings = new FileSettings(Path.Combine(Path.GetTempPath(), $"selnerex-shell-data-tests-{Guid.NewGuid():N}.json"));
            Context.MessengerService = new MessengerService();
            Context.ResourceContainerService = Fake.Of<IResourceContainerService>((m, a) => a[0]);
            Context.NavigationService = Fake.Of<INavigationService>();
            Context.Toast = Fake.Of<IToast>();
            // Fake.Of on a double returns its recorder, whose Calls the home test counts.
            _navigation = Fake.Of(Context.NavigationService);
            _toast = Fake.Of(Context.Toast);
        }

        public void Dispose()
        {
            Context.Settings = _previousSettings;
        }

        [Fact]
        public async Task Findings_recorded_offline_stay_queued_until_the_resend_deletes_them()
        {
            var findings = new SingularitySqlService();
            var (asset, project) = (Guid.NewGuid(), Guid.NewGuid());
            // SaveLocally hands back the model with a generated SingularitySqlId, which the later
            // lookups and the delete use.
            var saved = await findings.SaveLocally(new SingularityModel { AssetId = asset, ProjectId = project, InspectionMethodId = 3, FormatTextImage = "[]" });

            Assert.NotEqual(Guid.Empty, saved.SingularitySqlId);
            // The queue only has to be non-empty, since rows left by other tests may be in it too.
            Assert.True(await findings.HasInQueue());
            // The lookup matches asset, project and inspection method. Method 3 finds the saved
            // row, and method 2 for the same pair finds nothing.
            Assert.Equal("[]", (await findings.GetByAssetProjectInspectionMethod(asset, project, 3)).FormatTextImage);
            Assert.Null(await findings.GetByAssetProjectInspectionMethod(asset, project, 2));

            await findings.DeleteById(saved.SingularitySqlId);
            // The check is by this row's id and not for an empty queue, because other rows may
            // remain.
            Assert.DoesNotContain(await findings.GetAllInQueue(), s => s.SingularitySqlId == saved.SingularitySqlId);
        }

        [Fact]
        public async Task Sketches_synchronised_again_replace_the_methods_earlier_ones()
        {
            var sketches = new SketchSqlService();
            var (method, other) = (Guid.NewGuid(), Guid.NewGuid());
            await sketches.InsertSketchesInDb(new List<File> { new File { Name = "old.png" } }, method);
            await sketches.InsertSketchesInDb(new List<File> { new File { Name = "other.png" } }, other);
            // A second insert for the same method must drop "old.png" while leaving the other
            // method's sketch alone.
            await sketches.InsertSketchesInDb(new List<File> { new File { Name = "a.png" }, new File { Name = "b.png" } }, method);

            // The new sketches come back in the order they were inserted.
            Assert.Equal(new[] { "a.png", "b.png" }, (await sketches.SelectSketchesFromDb(method)).Select(f => f.Name));
            Assert.Equal("other.png", Assert.Single(await sketches.SelectSketchesFromDb(other)).Name);
        }

        [Fact]
        public void Messages_reach_subscribers_of_their_name_and_argument_type_until_they_unsubscribe()
        {
            // A local instance is used, so Context's messenger is not touched.
            var messenger = new MessengerService();
            var subscriber = new object();
            var tabs = new List<int>();
            var plain = 0;
            // Both subscriptions use the same name and subscriber, one taking an int argument and
            // one taking none.
            messenger.Subscribe<string, int>(subscriber, "MoveToMyNotificationPage", (s, tab) => tabs.Add(tab));
            messenger.Subscribe<string>(subscriber, "MoveToMyNotificationPage", s => plain++);

            // Only the string-and-int subscriber receives this, adding 2. The argument-less one is
            // never reached, so plain stays 0.
            messenger.Send("MoveToMyNotificationPage", "MoveToMyNotificationPage", 2);
            // A different message name reaches neither subscription.
            messenger.Send("MoveToMyNotificationPage", "OtherMessage", 1);
            messenger.Unsubscribe<string, int>(subscriber, "MoveToMyNotificationPage");
            // After unsubscribing, the 0 is never added.
            messenger.Send("MoveToMyNotificationPage", "MoveToMyNotificationPage", 0);

            Assert.Equal(new[] { 2 }, tabs);
            Assert.Equal(0, plain);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task Sign_in_sets_each_flag_from_the_employees_functions_and_a_failed_read_keeps_them(bool answered)
        {
            // CanSendSLA is deliberately absent from the tags.
            var functions = new List<ApplicationFunction> { new ApplicationFunction { Tag = "CanSendRER" }, new ApplicationFunction { Tag = "IsShiftMenuEnable" } };
            // A null answer stands for a read of the functions that failed.
            Context.ApplicationFunctionService = Fake.Of<IApplicationFunctionService>((m, a) => Task.FromResult(answered ? functions : null));
            // When the list arrives, the absent flag is cleared to false. When the answer is null
            // every flag is kept, so CanSendSLA stays true and the other two stay unset and false.
            Settings.CanSendSLA = true;

            await new ApplicationFunctionHelper().LoadApplicationFunctions();

            Assert.Equal(answered, Settings.CanSendRER);
            Assert.Equal(answered, Settings.IsShiftMenuEnable);
            Assert.Equal(!answered, Settings.CanSendSLA);
        }

        /// <summary>
        /// The e-mail is present and the password is empty. The expected message is the resource
        /// key, echoed back by the resource double.
        /// </summary>
        [Theory]
        [InlineData("ana@selnerex.test", "", "EnterYourUsernameAndPassword")]
        public void Sign_in_is_refused_before_any_call_without_an_email_and_a_password(string user, string password, string message)
        {
            Context.UserService = Fake.Of<IUserService>();
            var login = new LoginViewModel { UserName = user, Password = password };

            login.LoginCommand.Execute(null);

            Assert.Equal(message, login.UserMessage);
            // No call reached the user service, so the refusal happens before any request.
            Assert.Empty(Fake.Of(Context.UserService).Calls);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task Home_offers_a_tile_only_for_an_active_licensed_module(bool licensed)
        {
            // Module 20 has status 1 and module 21 has status 2. Only 20 is expected on the home
            // page, so only status 1 counts as active.
            var modules = new List<CompanyApplicationModel>
            {
                new CompanyApplicationModel { ApplicationId = 20, Module = HomeViewModel.RegisterModule, Status = 1 },
                new CompanyApplicationModel { ApplicationId = 21, Module = HomeViewModel.View3dModule, Status = 2 },
            };
            // A null answer means no licence could be read.
            Context.ApplicationFunctionService = Fake.Of<IApplicationFunctionService>((m, a) => Task.FromResult(licensed ? modules : null));
            Settings.CompanyId = Guid.NewGuid();
            // NetworkAccess is process-wide, so the finally block sets it back to Internet even
            // when an assertion fails.
            Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.None;
            try
            {
                var home = new HomeViewModel { SelectedProject = new Project { ProjectId = Guid.NewGuid() } };
                await home.GetApplicationLicense();
                // Both tiles are tapped. With a licence only the register tile navigates, giving
                // one NavigateTo, and without one nothing navigates.
                home.GoToRegisterCommand.Execute(null);
                home.GoToView3dCommand.Execute(null);

                Assert.Equal(licensed ? new[] { 20 } : new int[0], home.ApplicationModules.Select(m => m.ApplicationId));
                // The message is empty when licensed, and otherwise the resource key.
                Assert.Equal(licensed ? "" : "ItHasNoApplications", home.UserMessage);
                Assert.Equal(licensed ? 1 : 0, _navigation.Calls.Count(c => c.Name == nameof(INavigationService.NavigateTo)));
            }
            finally
            {
                Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.Internet;
            }
        }
    }
}
