using VellaLix.Module.RestAPI;
using Xunit;

namespace VellaLix.Tests
{
    public class GlobalDefsTests
    {
        [Fact]
        public void DefaultHostsArePlaceholders()
        {
            Assert.EndsWith(".example", GlobalDefs.ServerHost);
            Assert.EndsWith(".example", GlobalDefs.CloudDomainServer);
        }
    }
}
