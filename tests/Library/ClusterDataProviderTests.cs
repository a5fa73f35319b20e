/*
 * Checks how ClusterDataProvider reads the sample cluster's networks, groups, shared volumes and
 * agent groups, each through a property of a provider. Settings such as StorageType and
 * AvAgentInfo change what those properties return, so they are set before the property is read,
 * and a second provider is built wherever a test needs a different setting.
 */
using System.Linq;
using RENRILIO.FENDABEX.WMI.MSCluster;
using Xunit;

namespace RENRILIO.Tests.Library
{
    /// <summary>
    /// The rules ClusterDataProvider reads the sample cluster by (root\mscluster): what the
    /// workflows read back besides is tested with them.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class ClusterDataProviderTests
    {
        private readonly StandInRun run = new StandInRun();
        private readonly ClusterDataProvider provider = new ClusterDataProvider();

        [Fact]
        public void ANetworkWithoutIpv6ReadsNoIpv6Address()
        {
            Assert.Equal(new[] { "::ffff:127.0.0.0" }, provider.WmiClusterNetworkList.Single(n => n.Name == "Cluster Network 1").Ipv6Addresses);
            // A network with no IPv6 address yields an empty list, not null.
            Assert.Empty(provider.WmiClusterNetworkList.Single(n => n.Name == "Cluster Network 2").Ipv6Addresses);
        }

        [Fact]
        public void ADiskMountedInAFolderIsFoundThroughItsVolume()
        {
            // The cluster is read first: it names the local node the groups are read from.
            Assert.NotEmpty(provider.WmiClusterList);
            // The SQL group's only volume is mounted in a folder, so DriveLetter holds that
            // folder's path rather than a letter.
            MSClusterGroupService sql = provider.WmiClusterGroupServices.Single(g => g.Name == "SQL Server (MSSQLSERVER)");
            Assert.Equal(@"C:\Mounts\SQLData\", Assert.Single(sql.Volumes).DriveLetter);
        }

        [Fact]
        public void SharedVolumesAreReadOnlyForCsvStorage()
        {
            // The default provider reads no shared volumes; only one whose StorageType is CSV
            // lists them, in the order checked below.
            Assert.Empty(provider.WmiClusterCSVList);

            ClusterDataProvider csvProvider = new ClusterDataProvider { StorageType = ClusterStorageType.CSV };
            Assert.Equal(new[] { @"C:\ClusterStorage\Volume1", @"C:\ClusterStorage\Volume2" }, csvProvider.WmiClusterCSVList.Select(c => c.VolumeName));
        }

        [Fact]
        public void InstalledAgentsAreTheGenericServicesStartedWithThePlugInsPin()
        {
            provider.AvAgentInfo = new GarladexAgentFlags("sql.pin");
            Assert.Equal("Contoso Garladex Backup Agent resource for STANDIN-SQL", Assert.Single(provider.WmiClusterGroupAgents).ClusterAgentServiceResource);

            // A provider whose plug-in pin matches no started generic agent service reads no
            // agents.
            ClusterDataProvider hyperV = new ClusterDataProvider { AvAgentInfo = new GarladexAgentFlags("hypervvss.pin") };
            Assert.Empty(hyperV.WmiClusterGroupAgents);
        }
    }
}
