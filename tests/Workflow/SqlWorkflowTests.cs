using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using RENRILIO.FENDABEX.PowerShell.FailOverClusters;
using Xunit;
using Options = RENRILIO.FENDABEX.ClusterConfig.GUI.ClusterConfigWizard.ClusterConfigOptions;
using Resources = RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources;

namespace RENRILIO.Tests.Workflow
{
    /// <summary>
    /// WorkflowSql and WorkflowSharePoint: the agent in a SQL Server group or an
    /// availability group, under the group's listener.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class SqlWorkflowTests
    {
        /// <summary>
        /// The agent's resource name is built from this group name, and the tests expect that
        /// resource inside this group's element.
        /// </summary>
        private const string SqlGroup = "SQL Server (SHAREPOINT)";
        /// <summary>
        /// The agent's service name ends with this listener name, and its dependsOn holds it in
        /// brackets.
        /// </summary>
        private const string Listener = "SQL Network Name (STANDIN-SPSQL)";

        /// <summary>
        /// The SqlAlwaysonSettings page left with Next on a group: the page takes the group's
        /// first listener, addresses and nodes, names the agent's service and resource, and on
        /// uninstall takes them and the folders from the group's agent. On install the
        /// ClientSettings page then sets the folders.
        /// </summary>
        private static AlwaysonClientSettings SelectGroup(WizardRun run, AlwaysonClientSettings settings, string group, bool autoRegister = true)
        {
            // Disposed at once: under Mono a page left on a test's thread can hang the wizard's
            // later runs in this process.
            using (WizardPageSqlAlwaysonSettings page = new WizardPageSqlAlwaysonSettings())
            {
                // The page is built outside a wizard, so reflection puts the run's data into the
                // base class's private wizardData field; the page's reads and writes below all go
                // through it.
                typeof(ClusterConfigPageBase).GetField("wizardData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, run.Data);
                // Loads the controls from the data first, so the group and checkbox set next
                // replace what the page loaded.
                page.SetDataToUIElements();
                ((ComboBox)page.Controls.Find("clusterGroupsComboBox", true).Single()).SelectedItem = group;
                ((CheckBox)page.Controls.Find("checkBoxAutoRegister", true).Single()).Checked = autoRegister;
                // Acting as if Next was pressed makes the page copy its controls back into
                // run.Data.
                page.SetUIElementsToData(new WizardEventArgs { GeneratingButton = WizardButtons.Next });
            }
            // On uninstall the settings keep the folders the page took, so one helper serves both
            // options.
            if (run.Data.ClusterConfigOption == Options.Install)
            {
                // Folder creates the subfolder and returns it with a backslash, as the wizard
                // writes paths.
                settings.GarladexClusterVarDir = run.Folder("var");
                settings.GarladexClusterSysDir = run.Folder("etc");
            }
            // Set on both options, so the server settings follow the client's sys folder just as
            // VirtualClient does.
            run.Data.GarladexServerSettings.GarladexSysDir = settings.GarladexClusterSysDir;
            // Returns the same object it was given, so callers can read the folders chosen here.
            return settings;
        }

        [Fact]
        public void SqlInstallRunsTheAgentUnderTheListenerAndUninstallTakesItAway()
        {
            using (WizardRun run = new WizardRun())
            {
                run.Start(PlugIn.PlugInTypes.SQL, Options.Install);
                // autoRegister defaults to true here, so the agent is started and registered.
                AlwaysonClientSettings settings = SelectGroup(run, run.Data.CurrentPlugIn.SqlClientSettings, SqlGroup);
                Assert.True(run.Commit());

                // Resource returns null when no resource has the name, which the uninstall checks
                // rely on.
                XElement agent = run.Resource("Contoso Garladex Backup Agent resource for " + SqlGroup);
                Assert.Equal(SqlGroup, (string)agent.Parent.Attribute("name"));
                Assert.Equal("[" + Listener + "]", (string)agent.Attribute("dependsOn"));
                Assert.Equal("Garladex Backup Agent for " + Listener, WizardRun.Property(agent, "ServiceName"));
                // Contains, not Equal, so other parameters may come before or after; the three
                // spaces must match exactly.
                Assert.Contains("--pin_include=sql.pin,windows.pin --disablegui=true   --iplist=\"127.0.0.14\"", WizardRun.Property(agent, "StartupParameters"));
                // The group runs on the second node: the agent registers from there, as the listener's name.
                Assert.Equal("Running", (string)run.Service("STANDIN-NODE2", "Garladex Backup Agent for " + Listener).Attribute("state"));
                // The second line of cid.bin in the chosen var folder must equal the cid the
                // backup server holds for the listener's name.
                Assert.Equal(File.ReadAllLines(settings.GarladexClusterVarDir + @"\cid.bin")[1], (string)run.Client("STANDIN-SPSQL").Attribute("cid"));
                Assert.True(run.Data.CurrentClusterData.SqlGroups.Single(g => g.Name == SqlGroup).IsInstalled);

                // A new session on the same run starts from the state the install left.
                run.Start(PlugIn.PlugInTypes.SQL, Options.Uninstall);
                // The returned settings are not needed here; on uninstall the page fills them from
                // the group's agent.
                SelectGroup(run, run.Data.CurrentPlugIn.SqlClientSettings, SqlGroup);
                Assert.True(run.Commit());

                Assert.Null(run.Resource("Contoso Garladex Backup Agent resource for " + SqlGroup));
                Assert.Null(run.Service("STANDIN-NODE2", "Garladex Backup Agent for " + Listener));
                Assert.Null(run.Client("STANDIN-SPSQL"));
                // The other SQL group's agent is left alone.
                Assert.Equal("Online", (string)run.Resource("Contoso Garladex Backup Agent resource for STANDIN-SQL").Attribute("state"));
            }
        }

        [Fact]
        public void AlwaysOnInstallWithoutRegistrationLeavesTheAgentOfflineAndUninstallTakesItAway()
        {
            using (WizardRun run = new WizardRun())
            {
                run.Start(PlugIn.PlugInTypes.SQLAlwaysOn, Options.Install);
                // Registration is off, and the var folder is kept so the test can later check that
                // cid.bin was removed.
                string var = SelectGroup(run, run.Data.CurrentPlugIn.AlwaysonClientSettings, "STANDIN-AG", false).GarladexClusterVarDir;
                Assert.True(run.Commit());

                XElement agent = run.Resource("Contoso Garladex Backup Agent resource for STANDIN-AG");
                Assert.Equal("Offline", (string)agent.Attribute("state"));
                // For this availability group the dependency is named after the group and its
                // listener, joined by an underscore.
                Assert.Equal("[STANDIN-AG_STANDIN-AGL]", (string)agent.Attribute("dependsOn"));
                Assert.Contains("--disablegui=true   --iplist=\"127.0.0.13\"", WizardRun.Property(agent, "StartupParameters"));
                // Service throws if the machine is missing and returns null if the service is
                // missing.
                Assert.Equal("Stopped", (string)run.Service(run.Local, "Garladex Backup Agent for STANDIN-AGL").Attribute("state"));
                Assert.Null(run.Client("STANDIN-AGL"));

                // The administrator starts it later; the wizard lists only online groups.
                new ClusterPSInterface().StartResource(string.Empty, "Contoso Garladex Backup Agent resource for STANDIN-AG");
                // Starting the resource outside the wizard is what registers the client.
                Assert.NotNull(run.Client("STANDIN-AGL"));

                run.Start(PlugIn.PlugInTypes.SQLAlwaysOn, Options.Uninstall);
                SelectGroup(run, run.Data.CurrentPlugIn.AlwaysonClientSettings, "STANDIN-AG", false);
                Assert.True(run.Commit());

                Assert.Null(run.Client("STANDIN-AGL"));
                // Uninstall removes cid.bin from the folder chosen at install.
                Assert.False(File.Exists(var + @"\cid.bin"));
                Assert.Null(run.Resource("Contoso Garladex Backup Agent resource for STANDIN-AG"));
                Assert.Null(run.Service(run.Local, "Garladex Backup Agent for STANDIN-AGL"));
                // Neither node keeps the service.
                Assert.Null(run.Service("STANDIN-NODE2", "Garladex Backup Agent for STANDIN-AGL"));
            }
        }

        [Fact]
        public void SharePointInstallsAsAFailoverClientOfItsSqlGroupAndUninstallTakesItAway()
        {
            using (WizardRun run = new WizardRun())
            {
                run.Start(PlugIn.PlugInTypes.SharePoint, Options.Install);
                // SharePoint uses the same SQL group and listener as the SQL test.
                SelectGroup(run, run.Data.CurrentPlugIn.SharepointClientSettings, SqlGroup);
                Assert.True(run.Commit());

                XElement agent = run.Resource("Contoso Garladex Backup Agent resource for " + SqlGroup);
                Assert.Equal("Online", (string)agent.Attribute("state"));
                // In this test the GUI flag is false, while the SQL install above expects it to be
                // true.
                Assert.Contains("--disablegui=false", WizardRun.Property(agent, "StartupParameters"));
                // The client registers under the SQL group's listener name.
                Assert.NotNull(run.Client("STANDIN-SPSQL"));

                run.Start(PlugIn.PlugInTypes.SharePoint, Options.Uninstall);
                SelectGroup(run, run.Data.CurrentPlugIn.SharepointClientSettings, SqlGroup);
                Assert.True(run.Commit());

                Assert.Null(run.Resource("Contoso Garladex Backup Agent resource for " + SqlGroup));
                Assert.Null(run.Client("STANDIN-SPSQL"));
            }
        }
    }
}
