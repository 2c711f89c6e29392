using Xunit;

namespace Selnerex.Mobile.Tests
{
    public class BuildTests
    {
        [Fact]
        public void Builds() { }
    }
}
