using Xunit;

namespace Tests.Library
{
    public class SmokeTests
    {
        [Fact]
        public void GroupPrefixNamesThePrivateVault()
        {
            Assert.Equal("(PrivateVault)\\", Daldevel.RemoteDesktopManager.Managers.PrivateConnectionManager.GroupPrefix);
        }
    }
}
