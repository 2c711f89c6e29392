using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR.Client;
using Plugin.Settings;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Server;
using Selnerex.Mobile.Services;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// Initialises the host's platform (AppHarness) before any request is sent, starts the server stand-in
    /// in-process on a free loopback port with the tests' own seed, points ServiceUrls at it (SELNEREX_SERVER)
    /// and gives the app a settings file of its own. Tests that use it (or ServiceUrls, Settings, Context or the
    /// app) join the "Server stand-in" collection.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public WebApplication Server { get; }

        public ServerFixture()
        {
            AppHarness.InitPlatform();
            Server = ServerApp.Build("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "server-seed.json"));
            Environment.SetEnvironmentVariable("SELNEREX_SERVER", Server.Urls.First());
            Context.Settings = new FileSettings(Path.Combine(Path.GetTempPath(), $"selnerex-server-tests-{Guid.NewGuid():N}.json"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SELNEREX_SERVER", null);
            Server.StopAsync().GetAwaiter().GetResult();
        }
    }

    [CollectionDefinition("Server stand-in")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// The app's own services (004) against the server stand-in: sign-in, reads through both
    /// unwrappings, token rules, and a post read back and pushed to a hub client.
    /// </summary>
    [Collection("Server stand-in")]
    public class ServerStandInTests
    {
        private const string UserName = "ana@selnerex.test";
        private const string Password = "Secret#1";
        private static readonly Guid EmployeeId = new Guid("10000000-0000-0000-0000-000000000001");
        private static readonly Guid ProjectId = new Guid("30000000-0000-0000-0000-000000000001");
        private static readonly Guid ActivityId = new Guid("40000000-0000-0000-0000-000000000001");

        private static async Task SignIn() => Assert.True(await new UserService().AuthenticateAsync(UserName, Password));

        [Fact]
        public async Task EmployeeSignsInAndGetsProjectsActivitiesAndPlannedAssets()
        {
            var users = new UserService();
            Assert.True(await users.AuthenticateAsync(UserName, Password));
            var me = await users.GetMeByIdentityId((await users.GetUserInfo()).sub.ToString());
            Assert.Equal(EmployeeId, me.EmployeeId);

            var projects = await new ProjectService().GetProjects(me.EmployeeId);
            var activities = await new ActivityService().GetActivitiesByProjectId(ProjectId);
            var plannedAssets = await new PlannedAssetService().GetPlannedAssetByProjectId(ProjectId, 1, 10);

            Assert.Equal("Parada 2025", Assert.Single(projects.Dtos).ProjectName);
            Assert.Equal("Mantención molino", Assert.Single(activities).Name);
            Assert.Contains(plannedAssets.Dtos, p => p.Name == "Molino SAG");
        }

        [Theory]
        [InlineData(UserName, Password, true)]
        [InlineData(UserName, "wrong", false)]
        [InlineData("nobody@selnerex.test", Password, false)]
        public async Task PasswordGrantAcceptsOnlyTheSeedsUsers(string user, string password, bool accepted)
        {
            Settings.AccessToken = string.Empty;
            Assert.Equal(accepted, await new UserService().AuthenticateAsync(user, password));
            Assert.Equal(accepted, !string.IsNullOrEmpty(Settings.AccessToken));
        }

        [Fact]
        public async Task RefreshGrantRenewsTheTokensOnceEach()
        {
            await SignIn();
            var (access, spent) = (Settings.AccessToken, Settings.RefreshToken);
            Assert.True(await new UserService().RenewTokenWithRefreshToken());
            Assert.NotEqual(access, Settings.AccessToken);
            Assert.NotNull(await new ActivityService().GetActivitiesByProjectId(ProjectId));

            Settings.RefreshToken = spent;
            Assert.False(await new UserService().RenewTokenWithRefreshToken());
        }

        [Theory]
        [InlineData("")]
        [InlineData("not-a-token")]
        public async Task CallsWithoutAValidTokenRaiseUnauthorized(string token)
        {
            Settings.AccessToken = token;
            Settings.TokenExpiresIn = DateTime.UtcNow.AddHours(1);
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => new ActivityService().GetActivitiesByProjectId(ProjectId));
        }

        [Fact]
        public async Task PostedFlashIsListedAndReachesHubClients()
        {
            await SignIn();
            var pushed = new TaskCompletionSource<JsonElement>();
            await using var hub = new HubConnectionBuilder()
                .WithUrl(ServiceUrls.GetSignalR(), o => o.Headers.Add("Authorization", $"Bearer {Settings.AccessToken}")).Build();
            hub.On<JsonElement>("newFlash", message => pushed.TrySetResult(message));
            await hub.StartAsync();

            var flash = await new FlashService().PostGi(new Flash { ActivityId = ActivityId, Title = "Fuga en sello", SyncId = Guid.NewGuid() });
            var listed = await new FlashService().GetByFlashTypesEquipmentIdProjectId(ProjectId, Guid.Empty, "9", 1, 10, "");

            Assert.NotEqual(Guid.Empty, flash.FlashId);
            Assert.Contains(listed.Dtos, f => f.FlashId == flash.FlashId);
            var message = await pushed.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal(flash.FlashId, message.GetProperty("Id").GetGuid());
            Assert.Equal(EmployeeId, message.GetProperty("EmployeeId").GetGuid());
        }
    }
}
