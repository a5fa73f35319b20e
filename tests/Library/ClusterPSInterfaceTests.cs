using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Xml.Linq;
using RENRILIO.FENDABEX.PowerShell.FailOverClusters;
using RENRILIO.FENDABEX.WMI.CIMv2;
using RENRILIO.FENDABEX.WMI.MSCluster;
using Xunit;

namespace RENRILIO.Tests.Library
{
    /// <summary>
    /// The agent's cluster group made, started, read back and removed through ClusterPSInterface
    /// and ClusterDataProvider, as a workflow does it: an IP address, a network name on it and the
    /// agent's Generic Service on that, whose start registers the agent with the backup server.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class ClusterPSInterfaceTests
    {
        private const string Group = "STANDIN-AGENT";
        private const string IpResource = "STANDIN-AGENT address resource";
        private const string NameResource = "STANDIN-AGENT resource";
        private const string AgentResource = "Contoso Garladex Backup Agent resource for STANDIN-AGENT";
        private const string Service = "Garladex Backup Agent for STANDIN-AGENT";
        private readonly StandInRun run = new StandInRun();
        private readonly ClusterDataProvider provider = new ClusterDataProvider();

        private string VarDir { get { return Path.Combine(run.Folder, "var"); } }

        private static MSClusterParameters Parameter(string name, string value, string type = "string")
        {
            return new MSClusterParameters { Name = name, Value = value, Type = type };
        }

        private static List<string> Names(Collection<PSObject> objects)
        {
            return objects.Select(o => o.Properties["Name"].Value.ToString()).ToList();
        }

        [Fact]
        public void AgentGroupIsCreatedStartedReadBackAndRemoved()
        {
            Assert.True(new Cimv2DataProvider().AddWindowsServiceOnNode(Environment.MachineName, Service, "\"C:\\Program Files\\avs\\bin\\avagent.exe\"", "Contoso " + Service));
            ClusterPSInterface cluster = new ClusterPSInterface();
            Assert.True(cluster.CreateClusterGroup("", Group));
            Assert.True(cluster.CreateClusterResource("", IpResource, "IP Address", Group));
            provider.SetPropertyValue(IpResource, new List<MSClusterParameters> { Parameter("Address", "127.0.0.30"), Parameter("SubnetMask", "255.0.0.0"), Parameter("Network", "Cluster Network 1") });
            Assert.True(cluster.CreateClusterResource("STANDIN-CLU", NameResource, "Network Name", Group));
            provider.SetPropertyValue(NameResource, new List<MSClusterParameters> { Parameter("Name", Group) });
            Assert.True(cluster.SetClusterResourceDependency(NameResource, IpResource, ""));
            Assert.True(cluster.CreateClusterResource("", AgentResource, "Generic Service", Group));
            string parameters = string.Format("--service --mcsaddr=STANDIN-AVS --mcsport=28001 --netbind=. --dpndomain=/clusters --vardir=\"{0}\" --logfile=\"{0}\\avagent.log\" --pin_include=hypervvss.pin,windows.pin --disablegui=false --iplist=\"127.0.0.30\" --addr-family=4 --federated", VarDir);
            provider.SetPropertyValue(AgentResource, new List<MSClusterParameters> { Parameter("ServiceName", Service), Parameter("StartupParameters", parameters), Parameter("UseNetworkName", "1", "int") });
            Assert.True(cluster.SetClusterResourceDependency(AgentResource, NameResource, "STANDIN-CLU"));
            cluster.SetClusterIPResourceParams("", IpResource, "127.0.0.30", "255.0.0.0");
            Assert.True(cluster.StartClusterGroup("", Group));

            Collection<PSObject> groups, resources;
            cluster.GetClusterGroup("", Group, out groups);
            Assert.Equal("Online", groups.Single().Properties["State"].Value.ToString());
            Assert.Equal(Environment.MachineName, groups.Single().Properties["OwnerNode"].Value.ToString());
            cluster.GetClusterResource("", Group, out resources);
            Assert.Equal(new[] { IpResource, NameResource, AgentResource }, Names(resources));
            Assert.All(resources, r => Assert.Equal("Online", r.Properties["State"].Value.ToString()));

            // The agent's settings, read back from its Generic Service resource, and its registration
            // under the group's network name.
            MSClusterGroupAgent agent = new ClusterDataProvider { AvAgentInfo = new GarladexAgentFlags("hypervvss.pin") }.WmiClusterGroupAgents.Single();
            Assert.Equal(AgentResource, agent.ClusterAgentServiceResource);
            Assert.Equal(Group, agent.ClusterGroup);
            Assert.Equal(Group, agent.BackupAgentName);
            Assert.Equal("STANDIN-AVS", agent.GarladexServerName);
            Assert.Equal("127.0.0.30", agent.BackupAgentIP);
            Assert.Equal(VarDir, agent.GarladexClusterVarDir);
            string cid = File.ReadAllLines(Path.Combine(VarDir, "cid.bin"))[1];
            XElement state = run.State;
            Assert.Equal(cid, state.Element("backupServer").Elements("client").Single(c => (string)c.Attribute("name") == Group).Attribute("cid").Value);
            Assert.Equal("Running", ServiceState(state));

            cluster.StopResource("", AgentResource);
            Assert.Equal("Stopped", ServiceState(run.State));
            foreach (string resource in new[] { AgentResource, NameResource, IpResource })
            {
                cluster.RemoveClusterResource("", resource);
            }
            cluster.RemoveClusterGroup("", Group);
            cluster.GetClusterGroup("", null, out groups);
            Assert.DoesNotContain(Group, Names(groups));
            Assert.Contains("Cluster Group", Names(groups));
        }

        private static string ServiceState(XElement state)
        {
            return state.Elements("machine").First().Elements("service").Single(s => (string)s.Attribute("name") == Service).Attribute("state").Value;
        }

        [Fact]
        public void ClusterErrorsReachTheCallerAsFalse()
        {
            ClusterPSInterface cluster = new ClusterPSInterface();
            Assert.False(cluster.SetClusterResourceDependency("No such resource", "Cluster IP Address", ""));
            Assert.False(cluster.CreateClusterResource("", "Any resource", "IP Address", "No such group"));
            Assert.False(cluster.CreateClusterGroup("STANDIN-NOSUCHCLU", "Any group"));
            Assert.False(cluster.CreateClusterGroup("", "STANDIN-FS"));
            cluster.StartResource("", "No such resource");

            // A network name with no IP address under it, and a Generic Service whose service is
            // not installed, fail their group.
            Assert.True(cluster.CreateClusterGroup("", "Broken"));
            Assert.True(cluster.CreateClusterResource("", "Broken name", "Network Name", "Broken"));
            provider.SetPropertyValue("Broken name", new List<MSClusterParameters> { Parameter("Name", "STANDIN-BROKEN") });
            Assert.True(cluster.CreateClusterResource("", "Broken service", "Generic Service", "Broken"));
            provider.SetPropertyValue("Broken service", new List<MSClusterParameters> { Parameter("ServiceName", "No such service") });
            Assert.False(cluster.StartClusterGroup("", "Broken"));
            Collection<PSObject> groups;
            cluster.GetClusterResource("", "Broken", out groups);
            Assert.All(groups, r => Assert.Equal("Failed", r.Properties["State"].Value.ToString()));

            // A group that still holds resources stays.
            cluster.RemoveClusterGroup("", "Broken");
            cluster.GetClusterGroup("", "Broken", out groups);
            Assert.Equal("Failed", groups.Single().Properties["State"].Value.ToString());
        }

        [Fact]
        public void ReadsTheClusterByItsNameOrThisNode()
        {
            ClusterPSInterface cluster = new ClusterPSInterface();
            Collection<PSObject> found;
            cluster.GetClusterConfig("STANDIN-CLU", out found);
            Assert.Equal(@"C:\ClusterStorage", found.Single().Properties["SharedVolumesRoot"].Value);
            cluster.GetClusterConfig("STANDIN-NOSUCHCLU", out found);
            Assert.Empty(found);
            cluster.GetClusterNode("", out found);
            Assert.Equal(new[] { Environment.MachineName, "STANDIN-NODE2" }, Names(found));
            cluster.GetClusterNetwork(null, out found);
            Assert.Equal(new[] { "Cluster Network 1", "Cluster Network 2" }, Names(found));
            cluster.GetClusterNetworkInterface("", out found);
            Assert.Equal(4, found.Count);
        }
    }
}
