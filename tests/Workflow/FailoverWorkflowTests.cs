/*
 * Runs the failover file-server workflow on the group STANDIN-FS. SelectFileServer stands in for
 * the selection pages: it copies the group's name, addresses and DNS names into the plug-in's
 * failover settings, and then Commit applies them. Install puts the agent resource inside the
 * existing group, registers the client and writes cid.bin. A later Uninstall session removes it
 * again and leaves the file server resource Online. A refused registration must end with the
 * resource, services and client gone, and a refused Add must leave the saved state file text
 * unchanged.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using RENRILIO.FENDABEX.Common;
using Xunit;
using Options = RENRILIO.FENDABEX.ClusterConfig.GUI.ClusterConfigWizard.ClusterConfigOptions;
using Resources = RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources;

namespace RENRILIO.Tests.Workflow
{
    /// <summary>
    /// WorkflowFailover on the sample's file server group STANDIN-FS.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class FailoverWorkflowTests
    {
        private const string Service = "Garladex Backup Agent for STANDIN-FS";
        private const string AgentResource = "Contoso Garladex Backup Agent resource for STANDIN-FS";

        /// <summary>
        /// The ServiceSelection and ClientSettings pages: the file server's group, its addresses
        /// and a var folder on its disk.
        /// </summary>
        private static FailoverClientSettings SelectFileServer(WizardRun run, ClusterConfigWizardData data)
        {
            // Single throws unless the sample holds exactly one group named STANDIN-FS.
            ClusterGroupService fileServer = data.CurrentClusterData.ClusterGroupServices.Single(s => s.Name == "STANDIN-FS");
            FailoverClientSettings settings = data.CurrentPlugIn.FailoverClientSettings;
            settings.ClusterGroupName = fileServer.Name;
            settings.IpAddresses = fileServer.IpAddresses;
            settings.DnsNames = fileServer.DnsNames;
            // Install gets new var and etc folders from run.Folder. Uninstall takes the folders
            // recorded on the group, which is where the earlier Install put the agent.
            settings.GarladexClusterVarDir = data.ClusterConfigOption == Options.Install ? run.Folder("var") : fileServer.VarFolder;
            settings.GarladexClusterSysDir = data.ClusterConfigOption == Options.Install ? run.Folder("etc") : fileServer.SysDir;
            // The server settings' sys folder is set to the same path as the client's.
            data.GarladexServerSettings.GarladexSysDir = settings.GarladexClusterSysDir;
            return settings;
        }

        [Fact]
        public void InstallRegistersTheAgentInTheFileServerGroupAndUninstallTakesItAway()
        {
            using (WizardRun run = new WizardRun("6.1"))
            {
                SelectFileServer(run, run.Start(PlugIn.PlugInTypes.FailoverFileServer, Options.Install));
                Assert.True(run.Commit());

                Assert.Equal(ClusterConfigWizard.CompletionStatus.Success, run.Data.CompletionStatus);
                Assert.NotNull(run.Service(run.Local, Service));
                Assert.NotNull(run.Service("STANDIN-NODE2", Service));
                XElement agent = run.Resource(AgentResource);
                // The agent resource sits in the file server's own group, not in a new group.
                Assert.Equal("STANDIN-FS", (string)agent.Parent.Attribute("name"));
                Assert.Equal("Online", (string)agent.Attribute("state"));
                // The agent depends on the STANDIN-FS resource itself.
                Assert.Equal("[STANDIN-FS]", (string)agent.Attribute("dependsOn"));
                Assert.Equal(Service, WizardRun.Property(agent, "ServiceName"));
                string var = run.Folder("var");
                // The expected line must match character for character: there is no --hostname or
                // --federated, windows.pin appears twice, and three spaces follow
                // --disablegui=true.
                Assert.Equal(string.Format("--service --mcsaddr=STANDIN-AVS --mcsport=28001 --netbind=. --dpndomain=/clusters --vardir=\"{0}\" --logfile=\"{0}\\avagent.log\" "
                    + "--sysdir=\"{1}\" --pin_include=windows.pin,windows.pin --disablegui=true   --iplist=\"127.0.0.11\" --addr-family=4", var, run.Folder("etc")),
                    WizardRun.Property(agent, "StartupParameters"));
                Assert.Contains("Registration succeeded", File.ReadAllLines(var + @"\avagent.log").Last());
                // The second line of cid.bin must equal the cid that the server recorded for the
                // client.
                Assert.Equal(run.Client("STANDIN-FS").Attribute("cid").Value, File.ReadAllLines(var + @"\cid.bin")[1]);
                Assert.Contains(string.Format(Resources.Status_Registered_Successfully, run.Data.CurrentPlugIn.ClientName),
                    ClusterConfigWizard.StatusData.StatusList);

                // A later session finds the agent and removes it.
                SelectFileServer(run, run.Start(PlugIn.PlugInTypes.FailoverFileServer, Options.Uninstall));
                Assert.True(run.Commit());

                Assert.Null(run.Resource(AgentResource));
                Assert.Null(run.Service(run.Local, Service));
                Assert.Null(run.Service("STANDIN-NODE2", Service));
                Assert.Null(run.Client("STANDIN-FS"));
                Assert.Contains("Deregistration succeeded", File.ReadAllText(var + @"\avagent.log"));
                Assert.False(File.Exists(var + @"\cid.bin"));
                // Removing the agent leaves the file server's own resource Online.
                Assert.Equal("Online", (string)run.Resource("File Server (\\\\STANDIN-FS)").Attribute("state"));
            }
        }

        [Fact]
        public void ARegistrationTheServerRefusesEndsInTheCleanupOfTheResourceAndServices()
        {
            using (WizardRun run = new WizardRun("6.1"))
            {
                // The extra "/nosuch" argument to Start makes registration fail. The agent log
                // then ends with the invalid-domain error code and the status list carries the
                // domain note.
                SelectFileServer(run, run.Start(PlugIn.PlugInTypes.FailoverFileServer, Options.Install, "/nosuch"));
                Assert.False(run.Commit());

                Assert.Equal(ClusterConfigWizard.CompletionStatus.Failure, run.Data.CompletionStatus);
                Assert.Contains(ClusterConstants.AvagentInvalidDomainErrorCode, File.ReadAllLines(run.Folder("var") + @"\avagent.log").Last());
                Assert.Contains(Resources.Warn_Note_Domain_NotExists, ClusterConfigWizard.StatusData.StatusList);
                Assert.Null(run.Resource(AgentResource));
                Assert.Null(run.Service(run.Local, Service));
                Assert.Null(run.Service("STANDIN-NODE2", Service));
                Assert.Null(run.Client("STANDIN-FS"));
                // The group is reported as not installed after the cleanup.
                Assert.False(run.Data.CurrentClusterData.ClusterGroupServices.Single(s => s.Name == "STANDIN-FS").IsInstalled);
            }
        }

        [Fact]
        public void AddIsRefusedByTheFailoverSqlAndProxyWorkflows()
        {
            using (WizardRun run = new WizardRun())
            {
                string before = File.ReadAllText(run.Run.StatePath);
                // Add is refused for each of these three plug-in types: every Commit returns
                // false.
                foreach (PlugIn.PlugInTypes plugIn in new[] { PlugIn.PlugInTypes.SAP, PlugIn.PlugInTypes.SQL, PlugIn.PlugInTypes.ProxyFileServer })
                {
                    run.Start(plugIn, Options.Add);
                    Assert.False(run.Commit());
                }
                // The saved state file text is identical to the text read before the three refused
                // sessions.
                Assert.Equal(before, File.ReadAllText(run.Run.StatePath));
            }
        }
    }
}
