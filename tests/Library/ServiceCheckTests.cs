using RENRILIO.FENDABEX.Common;
using Xunit;

namespace RENRILIO.Tests.Library
{
    /// <summary>
    /// Utility's checks and restart of the helper service on the sample nodes.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class ServiceCheckTests
    {
        private readonly StandInRun run = new StandInRun();

        [Fact]
        public void ServiceExistsOnlyOnANodeThatHasIt()
        {
            Assert.True(Utility.DoesServiceExist("winclustersvc", "STANDIN-NODE2"));
            Assert.False(Utility.DoesServiceExist("Garladex Backup Agent for STANDIN-FS", "STANDIN-NODE2"));
            Assert.False(Utility.DoesServiceExist("WinClusterSvc", "STANDIN-NOSUCHNODE"));
        }

        [Fact]
        public void HelperServiceRestartsAndAMissingOneFails()
        {
            Assert.True(Utility.RestartGarladexHelperService("WinClusterSvc", 3000));
            Assert.Contains(run.State.Element("machine").Elements("service"), s => (string)s.Attribute("name") == "WinClusterSvc" && (string)s.Attribute("state") == "Running");
            Assert.False(Utility.RestartGarladexHelperService("NoSuchService", 3000));
        }
    }
}
