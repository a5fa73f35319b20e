/*
 * Checks Utility.DoesServiceExist on the sample nodes: a service the node has, a service it lacks,
 * and a node that does not exist.
 */
using RENRILIO.FENDABEX.Common;
using Xunit;

namespace RENRILIO.Tests.Library
{
    /// <summary>
    /// Utility's check for a service on the sample nodes.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class ServiceCheckTests
    {
        private readonly StandInRun run = new StandInRun();

        [Fact]
        public void ServiceExistsOnlyOnANodeThatHasIt()
        {
            // The name matches regardless of case, since the same service is named WinClusterSvc
            // elsewhere.
            Assert.True(Utility.DoesServiceExist("winclustersvc", "STANDIN-NODE2"));
            Assert.False(Utility.DoesServiceExist("Garladex Backup Agent for STANDIN-FS", "STANDIN-NODE2"));
            Assert.False(Utility.DoesServiceExist("WinClusterSvc", "STANDIN-NOSUCHNODE"));
        }
    }
}
