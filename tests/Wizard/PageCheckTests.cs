/*
 * Checks that a page's validation holds the wizard there while data is wrong and lets it move on
 * once the data is fixed. Each test drives the wizard on its sample data to a page, changes data
 * or controls, then presses Next through PressNextChecked, which clears USE_TEST_DATA only for
 * that press. The outcome is read in two ways: from the page's private ErrorProvider fields,
 * through Provider and Error, and from the message boxes WizardDriver collected. The account test
 * first creates a StandInRun, so WINDOWS_STANDIN_STATE names a fresh copy of the state.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;
using Xunit;

namespace RENRILIO.Tests.Wizard
{
    /// <summary>
    /// The checks that keep the user on a page, as the code makes them outside its
    /// test mode: the wizard is walked on its sample data and the page is left checked.
    /// </summary>
    [Collection("Wizard")]
    public class PageCheckTests
    {
        /// <summary>
        /// GetField with NonPublic | Instance looks on the active page's own type, so the named
        /// provider must be a private field of that page class; otherwise GetField returns null and
        /// GetValue throws.
        /// </summary>
        private static ErrorProvider Provider(ClusterConfigWizard wizard, string provider)
        {
            WizardPageBase page = wizard.ActivePage;
            return (ErrorProvider)page.GetType().GetField(provider, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
        }

        /// <summary>
        /// Single requires exactly one control with that name anywhere under the active page, since
        /// Find searches all child controls.
        /// </summary>
        private static string Error(ClusterConfigWizard wizard, string provider, string control)
        {
            return Provider(wizard, provider).GetError(wizard.ActivePage.Controls.Find(control, true).Single());
        }

        [Fact]
        public void PrerequisitesHoldTheWizardWhileANodeLacksThePlugIn()
        {
            using (WizardDriver wizard = new WizardDriver("--use_test_wizard_data", "--use_test_wizard_os=10.0"))
            {
                wizard.ChoosePlugIn("SQL");
                // After ChoosePlugIn the wizard is on Nodes; this press reaches ConfigOptions, and
                // the checked press below moves on to Prerequisites.
                wizard.Press("Next");
                // Every node has the client and the plug-in, but one.
                wizard.Data.ClusterNodes.ForEach(node => node.IsWindowsBaseClientInstalled = node.IsDesiredPlugInInstalled = true);
                // The sample data must hold at least two nodes for index 1 to exist.
                wizard.Data.ClusterNodes[1].IsDesiredPlugInInstalled = false;
                wizard.PressNextChecked();

                Assert.IsType<WizardPagePrerequisites>(wizard.Page);
                // The wizard moves to the Prerequisites page, but that page disables Next while a
                // requirement is unmet.
                Assert.False(wizard.Ui(w => w.Controls.Find("ButtonNext", true).Single().Enabled));
                // The plug-in message has the plug-in's official name formatted into it. The base
                // client's label shows the met-requirement text, because every node has the client
                // installed.
                Assert.Equal(string.Format(Resources.Invalid_Prerequisite_Plugin_Not_Installed, wizard.Data.CurrentPlugIn.OfficialName),
                             wizard.Ui(w => Error(w, "errorProviderPlugIn", "labelPrereq2")));
                Assert.Equal(Resources.Requirement_Has_Been_Met, wizard.Ui(w => Error(w, "errorProviderWindowsBackupClient", "labelPrereq1")));

                // With the plug-in on that node too, the same page lets the user on.
                wizard.Press("Back");
                // Pressing Back and then Next again makes the Prerequisites page re-check the
                // changed node data.
                wizard.Data.ClusterNodes[1].IsDesiredPlugInInstalled = true;
                wizard.PressNextChecked();
                Assert.True(wizard.Ui(w => w.Controls.Find("ButtonNext", true).Single().Enabled));
            }
        }

        [Fact]
        public void AServerPortOutOfRangeKeepsTheServerPageWithItsMessage()
        {
            using (WizardDriver wizard = new WizardDriver("--use_test_wizard_data", "--use_test_wizard_os=10.0"))
            {
                wizard.ChoosePlugIn("SQLAlwaysOn");
                // These presses run in test mode; for SQLAlwaysOn they pass Nodes, ConfigOptions,
                // Prerequisites and SqlAlwaysonSettings.
                while (!(wizard.Page is WizardPageServerSettings))
                {
                    wizard.Press("Next");
                }
                // Cleared so that only the boxes shown by the checked press are compared.
                wizard.Messages.Clear();
                wizard.With<TextBox>("textBoxServerName", box => box.Text = "STANDIN-AVS");
                // 99999 is above 65535, the largest TCP port; 28001 later falls inside the range
                // and passes.
                wizard.With<TextBox>("textBoxPort", box => box.Text = "99999");
                wizard.PressNextChecked();

                Assert.IsType<WizardPageServerSettings>(wizard.Page);
                // Exactly one box is expected: the general invalid-fields message, with the detail
                // kept on the port box's error provider.
                Assert.Equal(new[] { Resources.Invalid_Fields_dlg_Msg }, wizard.Messages);
                Assert.Equal(Resources.Invalid_PortNumber, wizard.Ui(w => Error(w, "errorProviderPortNumber", "textBoxPort")));
                // The mark can be seen: neither transparent nor the colour of the page behind it.
                System.Drawing.Color mark = wizard.Ui(w => Provider(w, "errorProviderPortNumber").Icon.ToBitmap().GetPixel(8, 8));
                // The colour is passed as the assert message, so a failure shows the sampled
                // pixel.
                Assert.True(mark.A != 0 && mark.ToArgb() != wizard.Ui(w => w.ActivePage.BackColor).ToArgb(), mark.ToString());

                wizard.With<TextBox>("textBoxPort", box => box.Text = "28001");
                wizard.PressNextChecked();
                // A valid port lets the wizard leave ServerSettings for ClientSettings, its next
                // page in this list.
                Assert.IsType<WizardPageClientSettings>(wizard.Page);
            }
        }

        [Fact]
        public void TheServiceAccountPageKeepsAWrongPasswordAndHandsOnAnAccountTheDomainKnows()
        {
            // The domain's accounts are those of the stand-in state.
            new StandInRun();
            // The run object is not kept; the environment variable it set stays in place for the
            // rest of the process.
            using (WizardDriver wizard = new WizardDriver("--use_test_wizard_data", "--use_test_wizard_os=10.0"))
            {
                wizard.ChoosePlugIn("ExchangeDAG");
                while (!(wizard.Page is WizardPageUserSettings))
                {
                    if (wizard.Page is WizardPageVirtualClientSettings)
                    {
                        // An address on this machine is typed so that the page's ping of the agent
                        // can succeed.
                        wizard.With<IPAddressControl>("ipAddressCtrlAgentIP", box => box.Text = "127.0.0.50");
                    }
                    wizard.Press("Next");
                }
                wizard.With<RadioButton>("radioButtonThisAccount", button => button.Checked = true);
                wizard.With<TextBox>("textBoxAccountName", box => box.Text = @"STANDIN\backupuser");
                wizard.With<TextBox>("textBoxPassword", box => box.Text = "wrong-password");
                // The wrong password must keep the user on the page, with the error shown on the
                // account name box.
                wizard.PressNextChecked();

                Assert.IsType<WizardPageUserSettings>(wizard.Page);
                Assert.Equal(Resources.Service_AccountNamePassword_Invalid, wizard.Ui(w => Error(w, "errorProviderAccountName", "textBoxAccountName")));

                wizard.With<TextBox>("textBoxPassword", box => box.Text = "Stand-in-Backup1");
                wizard.PressNextChecked();
                // Once accepted, the account name and password are stored on the plug-in's
                // VirtualClientSettings, and the wizard moves on to ServerSettings.
                Assert.IsType<WizardPageServerSettings>(wizard.Page);
                Assert.Equal(@"STANDIN\backupuser", wizard.Data.CurrentPlugIn.VirtualClientSettings.ServiceStartName);
                Assert.Equal("Stand-in-Backup1", wizard.Data.CurrentPlugIn.VirtualClientSettings.ServicePassword);

                // Back over both pages, the system account clicked on the way: each shows what was kept.
                wizard.Press("Back");
                wizard.With<RadioButton>("radioButtonLocalSystem", button => button.Checked = true);
                wizard.Press("Back");
                // The agent address typed earlier is still shown after going back.
                Assert.Equal("127.0.0.50", wizard.Ui(w => w.ActivePage.Controls.Find("ipAddressCtrlAgentIP", true).Single().Text));
                wizard.Press("Next");
                Assert.IsType<WizardPageUserSettings>(wizard.Page);
                // Although LocalSystem was clicked before leaving, the page shows the account and
                // password that were kept.
                Assert.Equal(@"STANDIN\backupuser", wizard.Ui(w => w.ActivePage.Controls.Find("textBoxAccountName", true).Single().Text));
                Assert.Equal("Stand-in-Backup1", wizard.Ui(w => w.ActivePage.Controls.Find("textBoxPassword", true).Single().Text));
            }
        }
    }
}
