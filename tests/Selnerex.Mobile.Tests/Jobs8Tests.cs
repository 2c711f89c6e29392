using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// The app started on the host's platform stand-in (issue 8).
    /// </summary>
    [Collection("Server stand-in")]
    public class Jobs8Tests : AppTest
    {
        [Fact]
        public void A_fresh_install_starts_on_the_login_page()
        {
            var shown = AppHarness.Start().Execute("show");

            Assert.Contains("== LoginPage", shown);
            Assert.Contains("[Sign in]", shown);
        }
    }
}
