/*
 * Drives the library's Hyper-V calls on the sample's clustered VM and checks their effect in the
 * sample state exposed by run.State. The VM group test creates a group, adds the VM, removes it
 * and then removes the group, reading the state after each step. The cluster test removes the VM's
 * role, adds it back under its name, then reads the VM and an unknown cluster name. Each step
 * relies on the one before, so the order of calls within each test must be kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using RENRILIO.FENDABEX.PowerShell.FailOverClusters;
using RENRILIO.FENDABEX.PowerShell.HypervProxy;
using Xunit;

namespace RENRILIO.Tests.Library
{
    /// <summary>
    /// The library's Hyper-V calls on the sample's clustered VM: a VM group through
    /// ClusterPSInterface's scripts, and the VM's cluster role through HypervPSRestore.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class HyperVTests
    {
        private const string Host = "STANDIN-NODE2";
        private const string VmId = "6f1c2a4e-8b3d-4e5f-9a7c-1d2e3f4a5b6c";
        private readonly StandInRun run = new StandInRun();

        [Fact]
        public void VmGroupTakesAndLosesItsMember()
        {
            ClusterPSInterface cluster = new ClusterPSInterface();
            string id;
            List<string> names;
            Assert.True(cluster.NewVMGroup("Backup VMs", "VMCollectionType", Host, out id));
            Assert.True(cluster.AddVMGroupMember("Backup VMs", string.Format("(Get-VM -ComputerName '{0}' -ID '{1}')", Host, VmId), Host));
            // A VM ID the host does not have is refused, and the state below still shows a single
            // member.
            Assert.False(cluster.AddVMGroupMember("Backup VMs", string.Format("(Get-VM -ComputerName '{0}' -ID '{1}')", Host, "00000000-0000-0000-0000-000000000001"), Host));
            XElement group = run.State.Descendants("vmGroup").Single();
            // The ID that NewVMGroup returned is the one written on the group in the state.
            Assert.Equal(id, (string)group.Attribute("id"));
            Assert.Equal(VmId, (string)group.Element("member").Attribute("vm"));
            Assert.True(cluster.GetVMGroup(Host, "Backup VMs", out names));
            Assert.Equal(new[] { "Backup VMs" }, names);

            Assert.True(cluster.RemoveVMGroupMember("Backup VMs", Host, new HashSet<string> { VmId }));
            Assert.Empty(run.State.Descendants("member"));
            Assert.True(cluster.RemoveVMGroup("Backup VMs", Host));
            Assert.True(cluster.GetVMGroup(Host, "Backup VMs", out names));
            Assert.Empty(names);
        }

        [Fact]
        public void VmLeavesAndRejoinsTheCluster()
        {
            HypervPSRestore restore = new HypervPSRestore();
            // HypervPSInterface is called before any other HypervPSRestore call in this test.
            restore.HypervPSInterface();
            Assert.True(restore.RemoveVMFromCluster(VmId));
            Assert.DoesNotContain(run.State.Descendants("group"), g => (string)g.Attribute("name") == "STANDIN-VM1");

            Assert.True(restore.AddVMToCluster(VmId, "STANDIN-VM1"));
            XElement group = run.State.Descendants("group").Single(g => (string)g.Attribute("name") == "STANDIN-VM1");
            Assert.Equal(Host, (string)group.Attribute("owner"));
            // Adding the role back puts the group on the host with every resource online.
            Assert.All(group.Elements("resource"), r => Assert.Equal("Online", (string)r.Attribute("state")));
            string state, name;
            Assert.True(restore.GetVMbyGuid(Host, VmId, out state, out name));
            Assert.Equal("Running", state);
            Assert.False(restore.GetClusterName("STANDIN-NOSUCHCLU", out name));
        }
    }
}
