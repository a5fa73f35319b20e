using System;
using System.Collections.Generic;
using System.Linq;
using RENRILIO.FENDABEX.WMI.MSCluster;
using Xunit;

namespace RENRILIO.Tests.Library
{
    /// <summary>
    /// ClusterDataProvider reading the sample cluster through root\mscluster, in the order the
    /// wizard does: the cluster first (it names the local node), then what a plug-in needs.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class ClusterDataProviderTests
    {
        private readonly StandInRun run = new StandInRun();
        private readonly ClusterDataProvider provider = new ClusterDataProvider();
        private readonly string local = Environment.MachineName;

        [Fact]
        public void ReadsTheClusterAndItsNodesWithThisMachineAsTheLocalNode()
        {
            MSCluster cluster = Assert.Single(provider.WmiClusterList);
            Assert.Equal("STANDIN-CLU", cluster.Name);
            Assert.Equal("OK", cluster.Status);
            Assert.False(provider.IsIPLessDag());
            Assert.Equal(local, provider.LocalNodeName);
            Assert.Equal(new[] { local, "STANDIN-NODE2" }, provider.WmiClusterNodeList.Select(n => n.Name));
            Assert.All(provider.WmiClusterNodeList, n => Assert.Equal(ClusterNodeState.Up, n.State));
            Assert.Equal(10u, provider.WmiClusterNodeList[1].MajorVersion);

            // A node the state does not hold cannot be reached.
            Assert.ThrowsAny<Exception>(() => new ClusterDataProvider("STANDIN-NOSUCHNODE"));
        }

        [Fact]
        public void ReadsNetworksWithTheirPrefixesAndTheNodesInterfaces()
        {
            MSClusterNetwork client = provider.WmiClusterNetworkList.Single(n => n.Name == "Cluster Network 1");
            Assert.Equal(ClusterNetworkRole.ClusterNetworkRoleInternalAndClient, client.Role);
            Assert.Equal(ClusterNetworkState.Up, client.State);
            Assert.Equal("255.0.0.0", client.AddressMask);
            Assert.Equal(new[] { "127.0.0.0" }, client.Ipv4Addresses);
            Assert.Equal(new[] { "8" }, client.Ipv4PrefixLengths);
            Assert.Equal(new[] { "::ffff:127.0.0.0" }, client.Ipv6Addresses);
            Assert.Empty(provider.WmiClusterNetworkList.Single(n => n.Name == "Cluster Network 2").Ipv6Addresses);

            MSClusterNetworkInterface nic = provider.WmiClusterNetworkInterfaceList.Single(i => i.Node == "STANDIN-NODE2" && i.Network == "Cluster Network 1");
            Assert.Equal("STANDIN-NODE2 - Ethernet", nic.Name);
            Assert.Equal(new[] { "127.0.0.2" }, nic.IPv4AddressArray);
            Assert.Equal(new[] { "::ffff:127.0.0.2" }, nic.IPv6AddressArray);
            Assert.Equal(4, provider.WmiClusterNetworkInterfaceList.Count);
        }

        [Fact]
        public void GroupServicesCarryTheirDisksNamesAddressesAndInstalledAgent()
        {
            Assert.NotEmpty(provider.WmiClusterList);
            List<MSClusterGroupService> groups = provider.WmiClusterGroupServices;
            Assert.Equal(new[] { "Cluster Group", "STANDIN-FS", "SQL Server (MSSQLSERVER)", "SQL Server (SHAREPOINT)", "STANDIN-AG", "STANDIN-VM1" }, groups.Select(g => g.Name));

            MSClusterGroupService fileServer = groups[1];
            Assert.Equal(100UL, fileServer.GroupType);
            Assert.Equal(local, fileServer.OwnerNode);
            Assert.Equal("E:", Assert.Single(fileServer.Volumes).DriveLetter);
            Assert.Equal(new[] { "STANDIN-FS" }, fileServer.DnsNames);
            Assert.Equal(new[] { "127.0.0.11" }, fileServer.IpAddresses);
            Assert.False(fileServer.IsInstalled);

            // The SQL group's disk is mounted in a folder: its path is found through Win32_Volume.
            MSClusterGroupService sql = groups[2];
            Assert.Equal(@"C:\Mounts\SQLData\", Assert.Single(sql.Volumes).DriveLetter);
            Assert.True(sql.IsInstalled);
            Assert.Equal(@"C:\Mounts\SQLData\var", sql.VarFolder);
            Assert.Equal(@"C:\Mounts\SQLData\etc", sql.SysDir);
            Assert.Equal("STANDIN-SQL", sql.DnsName);
        }

        [Fact]
        public void SqlGroupsHaveTheirListenerOwnerDisksAndAgentUse()
        {
            List<MSSqlGroup> groups = provider.WmiSqlGroupList;
            Assert.Equal(new[] { "SQL Server (MSSQLSERVER)", "SQL Server (SHAREPOINT)" }, groups.Select(g => g.Name));
            Assert.Equal(new[] { "SQL Network Name (STANDIN-SQL)" }, groups[0].Listeners);
            Assert.Equal(local, groups[0].CurrentOwner);
            Assert.Equal(new[] { local, "STANDIN-NODE2" }, groups[0].Nodes);
            Assert.Equal(@"C:\Mounts\SQLData\", Assert.Single(groups[0].ShareDisks).DriveLetter);
            Assert.Equal(new[] { "127.0.0.12" }, groups[0].ClusterGroupService.IpAddresses);
            Assert.True(groups[0].IsInUse);
            Assert.Equal("STANDIN-NODE2", groups[1].CurrentOwner);
            Assert.Equal("F:", Assert.Single(groups[1].ShareDisks).DriveLetter);
            Assert.False(groups[1].IsInUse);
        }

        [Fact]
        public void AvailabilityGroupIsNamedFromItsListenerAndOwner()
        {
            Assert.NotEmpty(provider.WmiClusterList);
            MSAvailabilityGroup group = Assert.Single(provider.WmiAvailabilityGroupList);
            Assert.Equal("STANDIN-AG", group.Name);
            Assert.Equal(new[] { "STANDIN-AGL" }, group.Listeners);
            Assert.Equal("STANDIN-AG_STANDIN-AGL", group.ResourceNetworkName);
            Assert.Equal(local, group.CurrentOwner);
            Assert.Equal("STANDIN-AG", group.ClusterGroup);
            Assert.Equal(new[] { "127.0.0.13" }, group.ClusterGroupService.IpAddresses);
            Assert.False(group.IsInUse);
        }

        [Fact]
        public void SharePointGroupsAreTheGroupsHoldingSqlServer()
        {
            List<MSSharepointGroup> groups = provider.WmiSharepointGroupList;
            Assert.Equal(new[] { "SQL Server (MSSQLSERVER)", "SQL Server (SHAREPOINT)" }, groups.Select(g => g.Name));
            Assert.True(groups[0].IsInUse);
            Assert.Equal(new[] { @"C:\Mounts\SQLData\" }, groups[0].ShareDisks.Single().DriveLetters);
            Assert.Equal(new[] { "SQL Network Name (STANDIN-SPSQL)" }, groups[1].Listeners);
            Assert.Equal("STANDIN-NODE2", groups[1].CurrentOwner);
            Assert.Equal(new[] { "F:" }, groups[1].ShareDisks.Single().DriveLetters);
        }

        [Fact]
        public void SharedVolumesAreReadOnlyForCsvStorage()
        {
            Assert.Empty(provider.WmiClusterCSVList);

            ClusterDataProvider csvProvider = new ClusterDataProvider { StorageType = ClusterStorageType.CSV };
            Assert.Equal(new[] { @"C:\ClusterStorage\Volume1", @"C:\ClusterStorage\Volume2" }, csvProvider.WmiClusterCSVList.Select(c => c.VolumeName));
            Assert.Equal(new[] { local, "STANDIN-NODE2" }, csvProvider.WmiClusterCSVList.Select(c => c.OwnerNode));
        }

        [Fact]
        public void InstalledAgentSettingsComeFromItsGenericServiceResource()
        {
            provider.AvAgentInfo = new GarladexAgentFlags("sql.pin");
            MSClusterGroupAgent agent = Assert.Single(provider.WmiClusterGroupAgents);
            Assert.Equal("Contoso Garladex Backup Agent resource for STANDIN-SQL", agent.ClusterAgentServiceResource);
            Assert.Equal("Garladex Backup Agent for STANDIN-SQL", agent.BackupAgentServiceName);
            Assert.Equal("STANDIN-SQL", agent.BackupAgentName);
            Assert.Equal("STANDIN-AVS", agent.GarladexServerName);
            Assert.Equal("28001", agent.GarladexServerPortNumber);
            Assert.Equal("/clients", agent.GarladexBackupDomain);
            Assert.Equal(@"C:\Mounts\SQLData\var", agent.GarladexClusterVarDir);
            Assert.Equal("SQL Server (MSSQLSERVER)", agent.ClusterGroup);
            Assert.Equal("127.0.0.12", agent.BackupAgentIP);
            Assert.Equal("255.0.0.0", agent.BackupAgentMask);
            Assert.Equal("Cluster Network 1", agent.SelectedClusterNetwork);

            ClusterDataProvider hyperV = new ClusterDataProvider { AvAgentInfo = new GarladexAgentFlags("hypervvss.pin") };
            Assert.Empty(hyperV.WmiClusterGroupAgents);
        }

        [Fact]
        public void ChangedPrivatePropertiesAreWrittenBackToTheCluster()
        {
            const string resource = "Contoso Garladex Backup Agent resource for STANDIN-SQL";
            provider.SetPropertyValue(resource, new List<MSClusterParameters>
            {
                new MSClusterParameters { Name = "StartupParameters", Type = "string", Value = "--service --mcsaddr=127.0.0.20" },
                new MSClusterParameters { Name = "UseNetworkName", Type = "int", Value = "0" },
            });

            ClusterDataProvider reader = new ClusterDataProvider();
            Assert.Equal("--service --mcsaddr=127.0.0.20", reader.GetPropertyValue(resource, "StartupParameters"));
            Assert.Equal("0", reader.GetPropertyValue(resource, "UseNetworkName"));
            Assert.ThrowsAny<Exception>(() => reader.GetPropertyValue(resource, "NoSuchProperty"));
        }
    }
}
