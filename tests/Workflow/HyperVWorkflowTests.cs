/*
 * Covers the Hyper-V workflow in its RCT, traditional and Add forms. Rct sets the choices a page
 * would make and then passes proxy positions to run.Proxies. Owners lists the nodes named as
 * owners of the agent resource. An RCT install runs the helper service WinClusterSvc under
 * WizardRun.Account on each proxy and writes --multi-proxy into avhypervvss.cmd, while the
 * traditional install lists no owners. Sessions share one WizardRun, so Uninstall and Add start
 * from what Install left.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using RENRILIO.FENDABEX.WMI.MSCluster;
using Xunit;
using Options = RENRILIO.FENDABEX.ClusterConfig.GUI.ClusterConfigWizard.ClusterConfigOptions;

namespace RENRILIO.Tests.Workflow
{
    /// <summary>
    /// WorkflowHyperV: the federated Hyper-V client on the proxy nodes (RCT), the
    /// traditional federated one, and Add changing the proxy nodes.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class HyperVWorkflowTests
    {
        private const string Group = "Garladex Hyper-V client";
        private const string Agent = "STANDIN-HVAV";
        private const string Service = "Garladex Backup Agent for STANDIN-CLU";
        private const string AgentResource = "Contoso Garladex Backup Agent resource for STANDIN-CLU";

        /// <summary>
        /// The ConfigSelection page's RCT choice for an option, then the ProxyNodes page.
        /// </summary>
        private static void Rct(WizardRun run, Options option, int local, int node2)
        {
            // Each call starts a new session, so the RCT choice, client type and storage type are
            // set again every time. local and node2 are passed to run.Proxies: 0 marks the
            // preferred proxy, 1 a further proxy, and -1 a node that is left out.
            run.Start(PlugIn.PlugInTypes.HyperV, option);
            run.Data.ConfigSelection = ClusterConfigWizard.ConfigSelection.RCT;
            run.Data.VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
            // The CSV_SMB storage type is what leads to the --browse-smb-shares-list line checked
            // in avtar.cmd.
            run.Data.CurrentClusterData.StorageType = ClusterStorageType.CSV_SMB;
            run.Proxies(local, node2);
        }

        private static string[] Owners(XElement resource)
        {
            // Node names come back in document order, so the array comparisons below depend on
            // that order.
            return resource.Elements("owner").Select(o => (string)o.Attribute("node")).ToArray();
        }

        [Fact]
        public void RctInstallRunsTheClientOnTheProxyNodesAndUninstallTakesItAway()
        {
            using (WizardRun run = new WizardRun())
            {
                Rct(run, Options.Install, 0, 1);
                string var = run.VirtualClient(Group, Agent, "127.0.0.31").GarladexClusterVarDir;
                Assert.True(run.Commit());

                foreach (string node in new[] { run.Local, "STANDIN-NODE2" })
                {
                    // On each proxy the helper service runs under WizardRun.Account, and that
                    // account holds only SeServiceLogonRight.
                    Assert.Equal(WizardRun.Account, (string)run.Service(node, "WinClusterSvc").Attribute("account"));
                    Assert.Equal(new[] { "SeServiceLogonRight" }, run.Rights(node));
                    Assert.Equal("Running", (string)run.Service(node, "WinClusterSvc").Attribute("state"));
                    Assert.NotNull(run.Service(node, Service));
                }
                // The first line of the file names the cluster as the RCT target, two empty lines
                // follow, and the fourth line lists the proxies with the local node first.
                Assert.Equal(new[] { "--target-rct-server=STANDIN-CLU", "", "", "--multi-proxy=" + run.Local + ",STANDIN-NODE2" },
                    File.ReadAllLines(var + @"\avhypervvss.cmd"));
                Assert.Equal(new[] { "--browse-csv-only", "--browse-smb-shares-list" }, File.ReadAllLines(var + @"\avtar.cmd"));
                XElement agent = run.Resource(AgentResource);
                Assert.Equal(Group, (string)agent.Parent.Attribute("name"));
                Assert.Equal("Online", (string)agent.Attribute("state"));
                Assert.EndsWith("--pin_include=hypervvss.pin,windows.pin --hostname=STANDIN-HVAV --iplist=\"127.0.0.31\" --addr-family=4 --federated", WizardRun.Property(agent, "StartupParameters"));
                // Both proxies are listed as owners of the agent resource.
                Assert.Equal(new[] { run.Local, "STANDIN-NODE2" }, Owners(agent));
                Assert.NotNull(run.Client(Agent));

                // A later session reads the client from its resource and removes it.
                Rct(run, Options.Uninstall, 0, 1);
                Assert.True(run.Commit());

                Assert.Null(run.Group(Group));
                Assert.False(File.Exists(var + @"\avhypervvss.cmd"));
                Assert.False(File.Exists(var + @"\cid.bin"));
                foreach (string node in new[] { run.Local, "STANDIN-NODE2" })
                {
                    Assert.Null(run.Service(node, Service));
                    // Uninstall resets the helper service account to LocalSystem on both proxies.
                    Assert.Equal("LocalSystem", (string)run.Service(node, "WinClusterSvc").Attribute("account"));
                }
            }
        }

        [Fact]
        public void RctInstallOnAProxyWithoutTheHelperServiceLeavesTheOtherProxyAlone()
        {
            using (WizardRun run = new WizardRun())
            {
                Rct(run, Options.Install, 0, 1);
                run.VirtualClient(Group, Agent, "127.0.0.31");
                XElement state = run.State;
                // WinClusterSvc is removed from the second node, and the state is saved before the
                // session commits.
                state.Elements("machine").Single(m => (string)m.Attribute("name") == "STANDIN-NODE2").Elements("service").Single(s => (string)s.Attribute("name") == "WinClusterSvc").Remove();
                state.Document.Save(run.Run.StatePath);
                string before = File.ReadAllText(run.Run.StatePath);
                Assert.False(run.Commit());

                // The failed Commit leaves the state file as it was, including on the local proxy
                // that does have the helper service.
                Assert.Equal(before, File.ReadAllText(run.Run.StatePath));
            }
        }

        [Fact]
        public void TraditionalInstallRunsTheClientOnEveryNodeAndUninstallTakesItAway()
        {
            using (WizardRun run = new WizardRun())
            {
                // ConfigSelection: traditional; ConfigOptions: install other, on CSV.
                run.Start(PlugIn.PlugInTypes.HyperV, Options.Install);
                run.Data.ConfigSelection = ClusterConfigWizard.ConfigSelection.Traditional;
                run.Data.VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                run.Data.StorageSubType = ClusterConfigWizardData.Win12StorageType.CSV;
                string var = run.VirtualClient(Group, Agent, "127.0.0.31").GarladexClusterVarDir;
                Assert.True(run.Commit());

                // The traditional form puts --federated first and an empty quoted RCT target after
                // it, with no --multi-proxy line.
                Assert.Equal(new[] { "--federated", "--target-rct-server=\"\"" }, File.ReadAllLines(var + @"\avhypervvss.cmd"));
                Assert.Equal("Online", (string)run.Resource(AgentResource).Attribute("state"));
                // No owners are listed here, unlike after the RCT install, which lists both
                // proxies.
                Assert.Empty(run.Resource(AgentResource).Elements("owner"));
                Assert.NotNull(run.Service("STANDIN-NODE2", Service));
                Assert.NotNull(run.Client(Agent));

                run.Start(PlugIn.PlugInTypes.HyperV, Options.Uninstall);
                // Uninstall sets the RCT choice and client type again, but not the storage
                // sub-type.
                run.Data.ConfigSelection = ClusterConfigWizard.ConfigSelection.Traditional;
                run.Data.VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                Assert.True(run.Commit());

                Assert.Null(run.Group(Group));
                Assert.Null(run.Service(run.Local, Service));
                Assert.Null(run.Service("STANDIN-NODE2", Service));
                Assert.False(File.Exists(var + @"\avhypervvss.cmd"));
            }
        }

        [Fact]
        public void AddMovesTheClientToANewPreferredProxyAndDropsARemovedOne()
        {
            using (WizardRun run = new WizardRun())
            {
                // Only the local node is a proxy, and -1 leaves the second node out, so no agent
                // service is made there.
                Rct(run, Options.Install, 0, -1);
                string var = run.VirtualClient(Group, Agent, "127.0.0.31").GarladexClusterVarDir;
                Assert.True(run.Commit());
                Assert.Null(run.Service("STANDIN-NODE2", Service));

                // The second node becomes the preferred proxy.
                Rct(run, Options.Add, 1, 0);
                Assert.True(run.Commit());

                // After Add the group is owned by the new preferred proxy, whose agent service is
                // Running while the local one is Stopped. Both nodes remain owners and appear in
                // --multi-proxy.
                Assert.Equal("STANDIN-NODE2", (string)run.Group(Group).Attribute("owner"));
                Assert.Equal("Running", (string)run.Service("STANDIN-NODE2", Service).Attribute("state"));
                Assert.Equal("Stopped", (string)run.Service(run.Local, Service).Attribute("state"));
                Assert.Equal(WizardRun.Account, (string)run.Service("STANDIN-NODE2", "WinClusterSvc").Attribute("account"));
                Assert.Equal(new[] { run.Local, "STANDIN-NODE2" }, Owners(run.Resource(AgentResource)));
                Assert.Contains("--multi-proxy=" + run.Local + ",STANDIN-NODE2", File.ReadAllLines(var + @"\avhypervvss.cmd"));

                // This node stops being a proxy: its agent service goes, its helper service is reset.
                Rct(run, Options.Add, -1, 0);
                Assert.True(run.Commit());

                // The dropped proxy loses its agent service and its helper account, and it
                // disappears from the owners and from --multi-proxy.
                Assert.Null(run.Service(run.Local, Service));
                Assert.Equal("LocalSystem", (string)run.Service(run.Local, "WinClusterSvc").Attribute("account"));
                Assert.Equal(new[] { "STANDIN-NODE2" }, Owners(run.Resource(AgentResource)));
                Assert.Contains("--multi-proxy=STANDIN-NODE2", File.ReadAllLines(var + @"\avhypervvss.cmd"));
            }
        }
    }
}
