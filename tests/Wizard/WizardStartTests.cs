using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;
using RENRILIO.FENDABEX.Common;
using Xunit;

namespace RENRILIO.Tests.Wizard
{
    /// <summary>
    /// Start-up: Program.Main with the cmd file's test switches opens the wizard on its
    /// Welcome page, showing the cluster and nodes of the sample data, and logs the run under the
    /// wizard's own name.
    /// </summary>
    [Collection("Wizard")]
    public class WizardStartTests : IDisposable
    {
        private readonly string cmdFile = WizardCollection.CmdFile();

        public void Dispose()
        {
            File.Delete(cmdFile);
            WizardCollection.ResetSwitches();
            Logging.CloseLog();
            // Main's error handlers show a message box; they must not outlive the test.
            Application.ThreadException -= (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler),
                typeof(Program).GetMethod("Application_ThreadException", BindingFlags.NonPublic | BindingFlags.Static));
            AppDomain.CurrentDomain.UnhandledException -= (UnhandledExceptionEventHandler)Delegate.CreateDelegate(typeof(UnhandledExceptionEventHandler),
                typeof(Program).GetMethod("CurrentDomain_UnhandledException", BindingFlags.NonPublic | BindingFlags.Static));
        }

        [Fact]
        public void MainOpensTheWelcomePageWithTheGivenClusterAndNodes()
        {
            File.WriteAllLines(cmdFile, new[] { "--use_test_wizard_data", "--use_test_wizard_os=10.0" });
            // The log is in var beside the library's folder (the exe's, once installed).
            string logFile = Path.Combine(Path.GetDirectoryName(typeof(Logging).Assembly.Location), "..", "var", "av_cluster_config_wizard.log");
            File.Delete(logFile);
            // The log is opened once per process; closing it lets Main open it as at a real start.
            Logging.CloseLog();

            string pageTitle = null, nodesLabel = null, clusterName = null;
            List<string> rows = null, givenNodes = null;
            Exception failure = null;

            // Once the wizard has finished starting, read its Welcome page and close it, as the
            // Finish button does (so no exit prompt is shown).
            EventHandler onIdle = (sender, e) =>
            {
                ClusterConfigWizard wizard = Application.OpenForms.OfType<ClusterConfigWizard>().FirstOrDefault();
                WizardPageWelcome page = wizard?.PagePanel.Controls.OfType<WizardPageWelcome>().FirstOrDefault();
                if (page == null || !wizard.HasCompletedStartup || rows != null)
                {
                    return;
                }
                ClusterConfigWizardData data = (ClusterConfigWizardData)wizard.WizardsData;
                clusterName = data.CurrentClusterData.ClusterName;
                givenNodes = data.ClusterNodes.Select(node => node.Name + " " + node.State + " " + node.OS).ToList();
                pageTitle = page.Controls.Find("LabelPageTitle", true).Single().Text;
                nodesLabel = page.Controls.Find("labelNodes", true).Single().Text;
                rows = page.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>()
                    .Select(item => string.Join(" ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(sub => sub.Text))).ToList();
                wizard.DialogResult = DialogResult.OK;
                wizard.Close();
            };

            Thread ui = new Thread(() =>
            {
                try
                {
                    Application.Idle += onIdle;
                    typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
                }
                catch (Exception e)
                {
                    failure = e;
                }
                finally
                {
                    Application.Idle -= onIdle;
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();

            Assert.True(ui.Join(TimeSpan.FromSeconds(60)), "the wizard did not come up and close");
            Assert.Null(failure);
            Assert.Equal(string.Format(Resources.Wizard_WelcomePage_Title, ApplicationConfig.AppShortName), pageTitle);
            Assert.Equal("Sample Cluster", clusterName);
            Assert.Equal(string.Format(Resources.Wizard_WelcomePage_Nodes, clusterName), nodesLabel);
            Assert.Equal(14, givenNodes.Count);
            Assert.Equal(givenNodes, rows);

            string log = File.ReadAllText(logFile);
            Assert.Contains("START av_cluster_config_wizard", log);
            Assert.Contains("NOTE - THE WIZARD IS USING TEST DATA", log);
            Assert.Contains("END av_cluster_config_wizard", log);
        }
    }
}
