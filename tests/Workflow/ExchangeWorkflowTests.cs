/*
 * Runs the DAG client workflow end to end through WizardRun. Each test starts a wizard session
 * with a plug-in type and an option, sets what the pages would set, and commits. It then checks
 * the resulting cluster state through run.Group, run.Resource, run.Service and run.Client, and
 * checks the files in the client's var folder. Sessions within one test share one WizardRun, so an
 * Uninstall or Add session starts from what the Install before it left. The IP-based tests go
 * through run.VirtualClient, while the IP-less test names the proxy node directly.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using Xunit;
using Options = RENRILIO.FENDABEX.ClusterConfig.GUI.ClusterConfigWizard.ClusterConfigOptions;
using Resources = RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources;

namespace RENRILIO.Tests.Workflow
{
    /// <summary>
    /// WorkflowFederated: the Exchange DAG client, with its own cluster group and IP
    /// address (IP-based), or on a proxy node (IP-less), and Add.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class ExchangeWorkflowTests
    {
        /// <summary>
        /// These names are shared by the Install session and the later Uninstall and Add sessions.
        /// The service and agent resource names end in STANDIN-CLU, not in the Agent name.
        /// </summary>
        private const string Group = "Garladex DAG client";
        private const string Agent = "STANDIN-DAGAV";
        private const string Service = "Garladex Backup Agent for STANDIN-CLU";
        private const string AgentResource = "Contoso Garladex Backup Agent resource for STANDIN-CLU";

        /// <summary>
        /// Install with an address builds a group of three resources: address, network name and
        /// agent. Uninstall must remove the group, the agent service on both nodes, the client
        /// record, cid.bin and avexvss.cmd.
        /// </summary>
        [Fact]
        public void IpBasedInstallMakesTheClientsGroupAndUninstallTakesItAway()
        {
            using (WizardRun run = new WizardRun())
            {
                run.Start(PlugIn.PlugInTypes.ExchangeDAG, Options.Install);
                // The returned settings carry the var and sys folders that the command line and
                // file checks below are built from.
                FederatedClientSettings client = run.VirtualClient(Group, Agent);
                Assert.True(run.Commit());

                XElement group = run.Group(Group);
                // There are exactly three resources in the group, and all of them are Online.
                Assert.Equal(new[] { "Online", "Online", "Online" }, group.Elements("resource").Select(r => (string)r.Attribute("state")));
                XElement address = run.Resource(Agent + " address resource");
                Assert.Equal("127.0.0.30", WizardRun.Property(address, "Address"));
                Assert.Equal("255.0.0.0", WizardRun.Property(address, "SubnetMask"));
                Assert.Equal("Cluster Network 1", WizardRun.Property(address, "Network"));
                Assert.Equal(Agent, WizardRun.Property(run.Resource(Agent + " resource"), "DnsName"));
                // dependsOn holds the bracketed name of the resource depended on, so the chain
                // runs address, then network name, then agent resource.
                Assert.Equal("[" + Agent + " address resource]", (string)run.Resource(Agent + " resource").Attribute("dependsOn"));
                XElement agent = run.Resource(AgentResource);
                Assert.Equal("[" + Agent + " resource]", (string)agent.Attribute("dependsOn"));
                Assert.Equal(Service, WizardRun.Property(agent, "ServiceName"));
                // The var folder appears in both --vardir and --logfile. The DAG client adds
                // avexvss.pin, its own --hostname and --iplist, and ends with --federated.
                Assert.Equal(string.Format("--service --mcsaddr=STANDIN-AVS --mcsport=28001 --netbind=. --dpndomain=/clusters --vardir=\"{0}\" --logfile=\"{0}\\avagent.log\" "
                    + "--sysdir=\"{1}\" --pin_include=avexvss.pin,windows.pin --hostname=STANDIN-DAGAV --iplist=\"127.0.0.30\" --addr-family=4 --federated",
                    client.GarladexClusterVarDir, client.GarladexClusterSysDir), WizardRun.Property(agent, "StartupParameters"));
                // The service must be Running on the local node, but on the second node it only
                // has to exist.
                Assert.Equal("Running", (string)run.Service(run.Local, Service).Attribute("state"));
                Assert.NotNull(run.Service("STANDIN-NODE2", Service));
                Assert.Equal("/clusters", (string)run.Client(Agent).Attribute("domain"));
                Assert.True(File.Exists(client.GarladexClusterVarDir + @"\cid.bin"));
                // For an IP-based client, avexvss.cmd holds the single flag --federated.
                Assert.Equal(new[] { "--federated" }, File.ReadAllLines(client.GarladexClusterVarDir + @"\avexvss.cmd"));
                // The cluster's storage is SMB here: avtar also browses the shares.
                Assert.Equal(new[] { "--browse-csv-only", "--browse-smb-shares-list" }, File.ReadAllLines(client.GarladexClusterVarDir + @"\avtar.cmd"));

                // A later session reads the client from its agent resource and removes it.
                run.Start(PlugIn.PlugInTypes.ExchangeDAG, Options.Uninstall);
                // VirtualClient is not called in this session, so these values must have been
                // filled in from the installed client.
                Assert.Equal(Group, run.Data.CurrentPlugIn.VirtualClientSettings.ClusterGroup);
                Assert.Equal(Agent, run.Data.CurrentPlugIn.VirtualClientSettings.BackupAgentName);
                Assert.True(run.Commit());

                Assert.Equal(ClusterConfigWizard.CompletionStatus.Success, run.Data.CompletionStatus);
                Assert.Null(run.Group(Group));
                Assert.Null(run.Service(run.Local, Service));
                Assert.Null(run.Service("STANDIN-NODE2", Service));
                Assert.Null(run.Client(Agent));
                Assert.False(File.Exists(client.GarladexClusterVarDir + @"\cid.bin"));
                Assert.False(File.Exists(client.GarladexClusterVarDir + @"\avexvss.cmd"));
                // avtar.cmd is kept, but the SMB-browse line added at Install is gone and only
                // --browse-csv-only remains.
                Assert.Equal(new[] { "--browse-csv-only" }, File.ReadAllLines(client.GarladexClusterVarDir + @"\avtar.cmd"));
            }
        }

        /// <summary>
        /// In the IP-less case no client group or address is checked. The local node becomes the
        /// proxy, and this is recorded as --proxy-for-dag after --federated in the installation's
        /// own var folder.
        /// </summary>
        [Fact]
        public void IpLessInstallMakesTheLocalNodeTheProxyAndUninstallUndoesIt()
        {
            using (WizardRun run = new WizardRun())
            {
                run.Start(PlugIn.PlugInTypes.ExchangeDAG, Options.Install);
                run.Data.IsIpLessClusterConfiguration = true;
                run.Data.ProxyNodeSelected = run.Local;
                Assert.True(run.Commit());

                // The file name is appended with no separator, so GarladexInstVarDir already ends
                // in one.
                string cmdFile = run.Data.GarladexInstVarDir + "avexvss.cmd";
                Assert.Equal(new[] { "--federated", "--proxy-for-dag" }, File.ReadAllLines(cmdFile));

                // The ConfigOptions page finds the proxy by its flag; Uninstall removes the flags.
                run.Start(PlugIn.PlugInTypes.ExchangeDAG, Options.Uninstall);
                // The IP-less flag is set again for this session before the existing proxy is
                // looked for.
                run.Data.IsIpLessClusterConfiguration = true;
                // The local node's var folder still holds --federated, which is the flag the proxy
                // is recognized by.
                Assert.True(run.Data.DoesConfigFlagExist("--federated", run.Data.VarDirectoryPath(run.Local)));
                run.Data.ProxyNodeExisting = run.Local;
                Assert.True(run.Commit());
                // With both flags removed, the cmd file is gone rather than left empty.
                Assert.False(File.Exists(cmdFile));
            }
        }

        [Fact]
        public void AddCreatesTheAgentServiceOnANodeThatHasNoneAndAnUnregisteredClientIsRemoved()
        {
            using (WizardRun run = new WizardRun())
            {
                run.Start(PlugIn.PlugInTypes.ExchangeDAG, Options.Install);
                // With AutoRegisterClient false, Install commits without registering the client,
                // and the agent resource is left Offline.
                run.VirtualClient(Group, Agent).AutoRegisterClient = false;
                Assert.True(run.Commit());
                Assert.Equal("Offline", (string)run.Resource(AgentResource).Attribute("state"));
                // The service went missing on the second node (as on a node that joined later).
                XElement state = run.State;
                // Removing the service element and saving the state file makes the next session
                // see the second node without the agent service.
                state.Elements("machine").Single(m => (string)m.Attribute("name") == "STANDIN-NODE2").Elements("service").Single(s => (string)s.Attribute("name") == Service).Remove();
                state.Document.Save(run.Run.StatePath);

                run.Start(PlugIn.PlugInTypes.ExchangeDAG, Options.Add);
                Assert.True(run.Commit());

                Assert.Equal(ClusterConfigWizard.CompletionStatus.Success, run.Data.CompletionStatus);
                // Add recreates the service there with a quoted path to avagent.exe in the
                // installation's sys folder.
                Assert.Equal("\"" + run.Data.GarladexInstSysDir + "avagent.exe\"", (string)run.Service("STANDIN-NODE2", Service).Attribute("path"));
                Assert.Contains(string.Format(Resources.Status_Successfully_Add_Clients, run.Data.CurrentPlugIn.ClientName, "STANDIN-NODE2"), ClusterConfigWizard.StatusData.StatusList);

                // The server never knew the client: Uninstall notes it and goes on.
                run.Start(PlugIn.PlugInTypes.ExchangeDAG, Options.Uninstall);
                // Uninstall of a client that was never registered still succeeds and adds the
                // not-registered note to the status list.
                Assert.True(run.Commit());
                Assert.Contains(Resources.Warn_Note_Not_Registered, ClusterConfigWizard.StatusData.StatusList);
                Assert.Null(run.Group(Group));
                Assert.Null(run.Service("STANDIN-NODE2", Service));
            }
        }

        /// <summary>
        /// A client group named STANDIN-FS collides with the existing file server group. Commit
        /// returns false and the agent services already made on both nodes are removed, and the
        /// existing group keeps exactly its four resources.
        /// </summary>
        [Fact]
        public void AGroupThatCannotBeCreatedEndsInTheCleanupOfTheServices()
        {
            using (WizardRun run = new WizardRun())
            {
                run.Start(PlugIn.PlugInTypes.ExchangeDAG, Options.Install);
                run.VirtualClient("STANDIN-FS", Agent);
                Assert.False(run.Commit());

                Assert.Equal(ClusterConfigWizard.CompletionStatus.Failure, run.Data.CompletionStatus);
                Assert.Contains(Resources.Status_Failed_Created_Cluster_Group, ClusterConfigWizard.StatusData.StatusList);
                Assert.Null(run.Service(run.Local, Service));
                Assert.Null(run.Service("STANDIN-NODE2", Service));
                Assert.Null(run.Resource(Agent + " address resource"));
                Assert.Equal(4, run.Group("STANDIN-FS").Elements("resource").Count());
            }
        }
    }
}
