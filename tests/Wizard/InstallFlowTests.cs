/*
 * Walks the wizard through WizardDriver, for each plug-in and OS version in the rows, from the
 * first page after the PlugIns page up to the summary. It records each page's short type name and
 * compares the sequence with the expected one. On the server and virtual client pages it fills in
 * values before pressing Next. At the end it checks four things: the summary text starts with the
 * PlugIns page's first summary entry, the typed server name appears when the server page was
 * walked, and the Commit button is visible.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using Xunit;

namespace RENRILIO.Tests.Wizard
{
    /// <summary>
    /// Each plug-in's Install, from the wizard's start on its sample data to the
    /// summary: the plug-in picked and Next pressed as a user does, page after page.
    /// </summary>
    [Collection("Wizard")]
    public class InstallFlowTests
    {
        /// <summary>
        /// Each row gives the OS for --use_test_wizard_os, the tag of the plug-in's list item, and
        /// the expected page names starting after PlugIns. For example, ProxyFileServer on 6.3
        /// walks only ConfigOptions, Prerequisites and Summary, with no Nodes page.
        /// </summary>
        [Theory]
        [InlineData("6.1", "FailoverFileServer", "Nodes ConfigOptions Prerequisites ServiceSelection ServerSettings ClientSettings Summary")]
        [InlineData("10.0", "SAP", "Nodes ConfigOptions Prerequisites ServiceSelection ServerSettings ClientSettings Summary")]
        [InlineData("10.0", "Lotus", "Nodes ConfigOptions Prerequisites ServiceSelection ServerSettings ClientSettings Summary")]
        [InlineData("10.0", "Oracle", "Nodes ConfigOptions Prerequisites ServiceSelection ServerSettings ClientSettings Summary")]
        [InlineData("6.3", "ProxyFileServer", "ConfigOptions Prerequisites Summary")]
        [InlineData("10.0", "HyperV", "Nodes ConfigSelection ProxyNodes Prerequisites VirtualClientSettings ServerSettings ClientSettings Summary")]
        [InlineData("10.0", "SQL", "Nodes ConfigOptions Prerequisites SqlAlwaysonSettings ServerSettings ClientSettings Summary")]
        [InlineData("10.0", "SQLAlwaysOn", "Nodes ConfigOptions Prerequisites SqlAlwaysonSettings ServerSettings ClientSettings Summary")]
        [InlineData("10.0", "SharePoint", "Nodes ConfigOptions Prerequisites SqlAlwaysonSettings ServerSettings ClientSettings Summary")]
        [InlineData("10.0", "SharePointAlwaysOn", "Nodes ConfigOptions Prerequisites SqlAlwaysonSettings ServerSettings ClientSettings Summary")]
        [InlineData("10.0", "ExchangeDAG", "Nodes ConfigOptions Prerequisites VirtualClientSettings UserSettings ServerSettings ClientSettings Summary")]
        public void InstallGoesPageByPageToTheSummaryWithWhatWasTyped(string os, string plugIn, string pages)
        {
            using (WizardDriver wizard = new WizardDriver("--use_test_wizard_data", "--use_test_wizard_os=" + os))
            {
                wizard.ChoosePlugIn(plugIn);
                // ChoosePlugIn has already pressed Next on the PlugIns page, so the first name
                // recorded is the page the plug-in's list starts with.
                List<string> walked = new List<string> { Name(wizard.Page) };
                // The cap of 10 names (the longest row has 8) ends a walk that never reaches
                // Summary, so the test fails at the Equal below instead of looping forever.
                while (!(wizard.Page is WizardPageSummary) && walked.Count < 10)
                {
                    if (wizard.Page is WizardPageServerSettings)
                    {
                        // This server name is looked for later in the summary text.
                        wizard.With<TextBox>("textBoxServerName", box => box.Text = "STANDIN-AVS");
                    }
                    else if (wizard.Page is WizardPageVirtualClientSettings)
                    {
                        // The page pings the agent's address: one of this machine's.
                        wizard.With<IPAddressControl>("ipAddressCtrlAgentIP", box => box.Text = "127.0.0.50");
                    }
                    wizard.Press("Next");
                    // The name is recorded after each press, so the last entry is Summary when the
                    // loop ends normally.
                    walked.Add(Name(wizard.Page));
                }

                Assert.Equal(pages, string.Join(" ", walked));
                string summary = wizard.Ui(w => w.ActivePage.Controls.Find("summaryRichTextBox", true).Single().Text);
                // The PlugIns page's first summary entry is trimmed of trailing whitespace before
                // the prefix check.
                Assert.StartsWith(wizard.Ui(w => w.Pages.OfType<WizardPagePlugIns>().Single().GetSummaryInfo()[0].EntryText.TrimEnd()), summary);
                if (walked.Contains("ServerSettings"))
                {
                    Assert.Contains("STANDIN-AVS", summary);
                }
                Assert.True(wizard.Ui(w => w.Controls.Find("ButtonCommit", true).Single().Visible));
            }
        }

        /// <summary>
        /// For example, WizardPageServerSettings becomes ServerSettings, which matches the names in
        /// the rows.
        /// </summary>
        private static string Name(WizardPageBase page)
        {
            return page.GetType().Name.Replace("WizardPage", string.Empty);
        }
    }
}
