using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;
using Xunit;

namespace RENRILIO.Tests.Wizard
{
    /// <summary>
    /// Commit, progress and result, then Run again: on its sample data the
    /// wizard removes the sample's Exchange DAG client from the stand-in state
    /// (stubs/state/wizard-sample.xml), as README.md's start on that state does.
    /// </summary>
    [Collection("Wizard")]
    public class CommitFlowTests
    {
        [Fact]
        public void DagUninstallCommitsToASuccessfulResultAndRunAgainReturnsToWelcome()
        {
            StandInRun run = new StandInRun("wizard-sample.xml");
            string folder = Environment.CurrentDirectory;
            // As in the start script: the run's folder is the current one and holds the install
            // tree, the sample client's var folder; its agent's log is also found under the literal
            // name Mono's File.Exists reads.
            Environment.CurrentDirectory = run.Folder;
            Directory.CreateDirectory("C:/Program Files/avs/var");
            Process.Start("ln", "-s \"C:/Program Files/avs/var/avagent.log\" \"C:\\Program Files\\avs\\var\\avagent.log\"").WaitForExit();
            try
            {
                using (WizardDriver wizard = new WizardDriver("--use_test_wizard_data", "--use_test_wizard_os=10.0"))
                {
                    wizard.ChoosePlugIn("ExchangeDAG");
                    wizard.Press("Next");
                    wizard.With<RadioButton>("radioButtonUninstall", button => button.Checked = true);
                    while (!(wizard.Page is WizardPageSummary))
                    {
                        wizard.Press("Next");
                    }
                    wizard.Press("Commit");
                    wizard.WaitFor(w => w.ActivePage is WizardPageResult);

                    Assert.Equal(Resources.Wizard_ResultsPage_Success_Title, wizard.Ui(w => w.ActivePage.Controls.Find("LabelPageTitle", true).Single().Text));
                    Assert.DoesNotContain(run.State.Element("cluster").Elements("group"), g => (string)g.Attribute("name") == "Some Group Name");
                    Assert.DoesNotContain(run.State.Element("backupServer").Elements("client"), c => (string)c.Attribute("name") == "Some Cluster Client Name");

                    wizard.Press("Restart");
                    Assert.IsType<WizardPageWelcome>(wizard.Page);
                }
            }
            finally
            {
                Environment.CurrentDirectory = folder;
            }
        }
    }
}
