/*
 * Drives the app end to end through AppHarness. Its text commands (type, tap, pick, menu, open,
 * show, wait) return the screen as rendered text. The server's Store comes from the fixture's
 * services. Each test starts the app or signs in, runs commands, and then checks the shown text,
 * the values the app stored in Settings and the rows on the server. Registered checks whether a
 * push token is stored in the Devices table. Reads of the Store are always taken under a lock on
 * the Store instance.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Server;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// From the program's start: sign in, company and branch, menu, sign off, home, licence page; then the
    /// rules they rest on (the e-mail rule, a 401 returns to LoginPage).
    /// </summary>
    [Collection("Server stand-in")]
    public class SignInAndHomeJobsTests : AppTest
    {
        /// <summary>
        /// This is the project that home lists first. Picking it stores this id in
        /// Settings.ProjectSelected.
        /// </summary>
        private static readonly Guid ProjectId = new Guid("30000000-0000-0000-0000-000000000001");
        private readonly Store _server;

        public SignInAndHomeJobsTests(ServerFixture fixture)
        {
            // The Store is resolved from the running server's container, so the tests see the rows
            // that the app's requests changed.
            _server = fixture.Server.Services.GetRequiredService<Store>();
        }

        private bool Registered(string token)
        {
            lock (_server)
            {
                // A device counts as registered when any Devices row has this token in its "Token"
                // field.
                return _server["Devices"].Any(d => d.Str("Token") == token);
            }
        }

        [Fact]
        public void Signed_in_a_restart_goes_straight_to_the_main_page()
        {
            // Without arguments SignIn completes a sign-in. Restart then launches the app again,
            // and "show" must land on HomePage without a login.
            AppHarness.SignIn();

            Assert.Contains("== HomePage", AppHarness.Restart().Execute("show"));
        }

        [Fact]
        public void The_employee_signs_in_with_details_functions_and_device_stored_then_chooses_company_and_branch()
        {
            var screen = AppHarness.Start();
            // The push token is set before sign-in, so that sign-in registers this device on the
            // server.
            Settings.TokenDevice = "push-sign-in";

            var shown = AppHarness.Run(screen, "type Email " + AppHarness.Employee, "type Password " + AppHarness.EmployeePassword, "tap Sign in");

            Assert.Contains("== SelectCompanyAndBranchPage", shown);
            Assert.Contains("0. Minera Cordillera S.A.", shown);
            // The user's full name, role id and customer flag are checked as Settings holds them
            // after sign-in.
            Assert.Equal(("Ana Rojas", 35, false), (Settings.UserFullName, Settings.RoleId, Settings.IsCustomer));
            Assert.True(Settings.CanSendRER);
            Assert.True(Registered("push-sign-in"));
        }

        [Fact]
        public void Continue_is_refused_until_a_company_and_a_branch_are_chosen_then_stores_them_and_opens_home()
        {
            var screen = AppHarness.Start();
            AppHarness.Run(screen, "type Email " + AppHarness.Employee, "type Password " + AppHarness.EmployeePassword, "tap Sign in");

            // Continue with nothing picked raises a toast asking for a company. Once a company is
            // picked, the toast asks for a branch instead.
            Assert.Contains("! toast: Select a company", AppHarness.Run(screen, "tap Continue"));
            Assert.Contains("! toast: Select a branch", AppHarness.Run(screen, "pick Select a company 0", "tap Continue"));
            var home = AppHarness.Run(screen, "pick Select a branch 0", "tap Continue");

            Assert.Contains("== HomePage", home);
            Assert.Contains("tabs: [Home]* [Favorites]", home);
            // The first company and the first branch in the lists are the ids stored in Settings.
            Assert.Equal("21000000-0000-0000-0000-000000000001", Settings.SelectedBranchId.ToString());
            Assert.Equal("20000000-0000-0000-0000-000000000001", Settings.SelectedCompanyId.ToString());
        }

        [Fact]
        public void The_menu_shows_the_user_goes_home_back_to_the_choice_and_signs_off()
        {
            var screen = AppHarness.Start();
            Settings.TokenDevice = "push-sign-off";
            // SignIn with a screen types the credentials and waits for the given text before
            // returning.
            AppHarness.SignIn(screen, AppHarness.Employee, AppHarness.EmployeePassword, "== HomePage");

            var menu = screen.Execute("menu");
            Assert.Contains("Ana Rojas", menu);
            // The menu shows the user's picture through the Files content endpoint.
            Assert.Contains("/api/Files/12000000-0000-0000-0000-000000000011/Content)", menu);
            Assert.Contains("== HomePage", screen.Execute("tap Home"));
            // Going back to the company and branch choice keeps the device registered, because no
            // sign-off has happened.
            Assert.Contains("== SelectCompanyAndBranchPage", AppHarness.Run(screen, "menu", "tap Customer menu"));
            Assert.True(Registered("push-sign-off"));

            // Signing off must end on LoginPage and delete the device's token row.
            Assert.Contains("== LoginPage", AppHarness.Run(screen, "pick Select a company 0", "pick Select a branch 0", "tap Continue", "menu", "tap Sign off"));
            Assert.False(Registered("push-sign-off"));
            // Sign-off also clears both tokens and the chosen branch.
            Assert.Equal((false, "", "", Guid.Empty), (Settings.IsLoggedIn, Settings.AccessToken, Settings.RefreshToken, Settings.SelectedBranchId));
        }

        [Fact]
        public async Task Home_lists_the_projects_synchronises_the_chosen_one_and_offers_no_tile_while_the_licence_is_refused()
        {
            // Home says so in a toast as it opens.
            var screen = AppHarness.SignIn(AppHarness.Start(), AppHarness.Employee, AppHarness.EmployeePassword, "! toast: It has no applications.");
            // Home lists the project as item 0 of its picker.
            Assert.Contains("0. Parada 2025", screen.Execute("show"));

            // "wait" lets the synchronisation after the pick finish before the device database is
            // read.
            var home = AppHarness.Run(screen, "pick Select a project 0", "wait");

            Assert.Contains("list ApplicationList (0): empty", home);
            Assert.Equal(ProjectId, Settings.ProjectSelected);
            var synchronised = await Context.PlannedAssetSqlService.SelectAllPlannedAssetsFromDb(ProjectId, "");
            lock (_server)
            {
                // The device's planned assets for the project must match the server's ids exactly.
                // Both sides are sorted, so order does not matter.
                Assert.Equal(_server.Where("PlannedAssets", "ProjectId", ProjectId).Select(p => p.Id("PlannedAssetId")).OrderBy(id => id), synchronised.Select(p => p.PlannedAssetId).OrderBy(id => id));
            }
            Assert.Contains(synchronised, p => p.Name == "Molino SAG");
        }

        [Fact]
        public void Behind_the_licence_the_security_tile_s_shortcut_opens_its_application_and_closes()
        {
            var screen = AppHarness.SignIn();

            // The popup opens when asked by name. Tapping the signature icon opens the
            // application's link and leaves no popup on screen.
            Assert.StartsWith("== popup: SafetyPopupPage", screen.Execute("open SafetyPopupPage"));
            var opened = screen.Execute("tap ic_safety_signature.png");

            Assert.Contains("! opened: selnerex://safetytrainings", opened);
            Assert.DoesNotContain("popup:", opened);
        }

        /// <summary>
        /// The first user has no licensed application and the second has no company. Each case
        /// expects its own reason on the page.
        /// </summary>
        [Theory]
        [InlineData(AppHarness.Employee, AppHarness.EmployeePassword, "It has no applications.")]
        [InlineData("pedro@selnerex.test", "Secret#4", "This user does not have an associated company.")]
        public void The_licence_page_says_why_it_lists_no_application(string user, string password, string message)
        {
            var screen = AppHarness.SignIn(AppHarness.Start(), user, password, "== HomePage");

            var shown = screen.Execute("open ApplicationLicensePage");

            Assert.Contains("== ApplicationLicensePage", shown);
            Assert.Contains("list ApplicationsListView (0): empty", shown);
            Assert.Contains(message, shown);
        }

        /// <summary>
        /// The first address has no domain suffix and fails the e-mail check. The second is a valid
        /// address with a wrong password, which the server refuses.
        /// </summary>
        [Theory]
        [InlineData("ana@selnerex", AppHarness.EmployeePassword, "The email format is not valid.")]
        [InlineData(AppHarness.Employee, "wrong", "Incorrect username or password.")]
        public void Sign_in_refuses_an_address_that_is_no_email_and_then_a_wrong_password(string user, string password, string message)
        {
            var shown = AppHarness.Run(AppHarness.Start(), "type Email " + user, "type Password " + password, "tap Sign in");

            Assert.Contains("== LoginPage", shown);
            Assert.Contains(message, shown);
            Assert.False(Settings.IsLoggedIn);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_call_refused_as_unauthorised_returns_to_the_login_page_signed_out(bool expired)
        {
            var screen = AppHarness.SignIn();
            // An expired token with a spent refresh token fails at renewal. A revoked access token
            // fails on the call itself.
            if (expired)
            {
                (Settings.TokenExpiresIn, Settings.RefreshToken) = (DateTime.UtcNow.AddMinutes(-1), "spent");
            }
            else
            {
                Settings.AccessToken = "revoked";
            }

            // Switching tabs triggers calls. Either failure must end on LoginPage with the user
            // signed out.
            var shown = AppHarness.Run(screen, "tap Favorites", "tap Home");

            Assert.Contains("== LoginPage", shown);
            Assert.False(Settings.IsLoggedIn);
        }
    }
}
