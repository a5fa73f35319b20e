/*
 * Shows the outcome of the cluster configuration run and lets the user open the related log files
 * in Notepad. LoadPage fills in texts and tooltips based on the chosen operation.
 * SetDataToUIElements copies the shared status list into the list box. PageSetActive picks the
 * title, colour, image and wizard button set from WizardData.CompletionStatus. Each of the three
 * log buttons first asks IsLogFileOpen whether Notepad already shows that file. If it does, the
 * user gets a notice instead of a second window. Otherwise the file is opened, or a message
 * explains why it could not be.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;
namespace RENRILIO.FENDABEX.ClusterConfig.GUI {
    internal partial class WizardPageResult : ClusterConfigPageBase 
    {
        public WizardPageResult() 
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null rather than an empty list.
        /// </summary>
        public override IList<SummarizableEntry> GetSummaryInfo() 
        {
            return null;
        }

        internal override void LoadPage() 
        {
            base.LoadPage();

            // Only Install, Add and Uninstall set a verb. Any other option, such as Display,
            // leaves howDone empty, and that empty string is what gets formatted into the label.
            String howDone = String.Empty;
            switch (WizardData.ClusterConfigOption) 
            {
                case ClusterConfigWizard.ClusterConfigOptions.Install:
                    howDone = Resources.Configure_LowerCase;
                    break;
                case ClusterConfigWizard.ClusterConfigOptions.Add:
                    howDone = Resources.Configure_LowerCase;
                    break;
                case ClusterConfigWizard.ClusterConfigOptions.Uninstall:
                    howDone = Resources.remove;
                    break;
            }

            // The designer already put the unformatted resource text in this label; this replaces
            // it with the version that has the verb filled in.
            labelResults.Text = String.Format(Resources.Wizard_ResultsPage_labelResults, howDone);
            toolTipResults.SetToolTip(this.listBoxResults, Resources.Wizard_ResultsPage_listBoxResults_Tooltip);
            toolTipResults.SetToolTip(this.buttonViewReport, Resources.Wizard_ResultsPage_buttonViewReport_Tooltip);
            // The agent log tooltip is a format string that takes the application's short name.
            toolTipResults.SetToolTip(this.buttonViewAvAgentLog, String.Format(Resources.Wizard_ResultsPage_buttonViewAvAgentLog_Tooltip,
                                                                   ApplicationConfig.AppShortName));
        }

        internal override void SetDataToUIElements() 
        {
            // A null list and an empty list are handled the same way: a single placeholder line is
            // shown. Otherwise every status entry is added in list order.
            if ((ClusterConfigWizard.StatusData.StatusList == null) || (ClusterConfigWizard.StatusData.StatusList.Count == 0)) 
            { 
                listBoxResults.Items.Add("<no results to display>");
            } 
            else
            {
                listBoxResults.Items.AddRange(ClusterConfigWizard.StatusData.StatusList.ToArray());
            }
        }

        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs) 
        {
            Program.Logger.Debug("Wizard_page_result: " + MethodBase.GetCurrentMethod().ToString());

            // Runs when the wizard leaves this page. It calls the clearing methods on the current
            // cluster data and on the current plug-in, so those shared objects no longer hold this
            // run's settings.
            WizardData.CurrentClusterData.ClearClusterData();
            WizardData.CurrentPlugIn.Clear();
        }

        internal override void PageSetActive(WizardEventArgs e) 
        {
            base.PageSetActive(e);

            // The result page shows no description line; the outcome is shown by the title, its
            // colour and the image.
            DescriptionText = String.Empty;
            // For both proxy client types only the wizard log button stays visible; the report and
            // agent log buttons are hidden.
            if ((WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical) ||
               (WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyVirtual)) 
            {
                this.buttonViewReport.Visible = false;
                this.buttonViewAvAgentLog.Visible = false;
            }

            // With test data switched on, the plug-in type overrides the real outcome: SQLAlwaysOn
            // forces Success and SQL forces Failure. Any other plug-in type keeps whatever status
            // is already set.
            if (ClusterConfigWizard.USE_TEST_DATA) 
            {
                if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQLAlwaysOn)
                {
                    WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.Success;
                }
                else if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQL)
                {
                    WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.Failure;
                }
            }

            String preferredTitle = String.Empty;
            // On success the title turns green and a checkmark is shown. Cancel and Back are
            // disabled and Finish is enabled. Finish is made the default for both the accept and
            // cancel keys, so either key finishes the wizard.
            if (WizardData.CompletionStatus == ClusterConfigWizard.CompletionStatus.Success) 
            {
                preferredTitle = Resources.Wizard_ResultsPage_Success_Title;
                LabelPageTitle.ForeColor = System.Drawing.Color.Green;
                this.pictureBoxResult.Image = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Checkmark_48x48;

                Wizard.CancelButtonText = Resources.Button_Text_Cancel;
                Wizard.EnableCancelButton(false);
                Wizard.EnableBackButton(false);
                Wizard.EnableFinishButton(true);
                Wizard.WizardButtons = WizardButtons.Back | WizardButtons.Finish | WizardButtons.Restart | WizardButtons.Cancel;
                Wizard.SetDefaultAcceptButton(WizardButtons.Finish);
                Wizard.SetDefaultCancelButton(WizardButtons.Finish);
            } else if (WizardData.CompletionStatus == ClusterConfigWizard.CompletionStatus.Failure) 
            {
                preferredTitle = Resources.Wizard_ResultsPage_Failure_Title;
                LabelPageTitle.ForeColor = System.Drawing.Color.Red;
                this.pictureBoxResult.Image = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Error_48x48;

                Wizard.EnableCancelButton(true);
                Wizard.EnableBackButton(false);
                Wizard.EnableFinishButton(false);
                Wizard.WizardButtons = WizardButtons.Back | WizardButtons.Finish | WizardButtons.Restart | WizardButtons.Cancel;
                Wizard.CancelButtonText = Resources.Button_Text_Cancel;
                Wizard.SetDefaultAcceptButton(WizardButtons.Restart);
                Wizard.SetDefaultCancelButton(WizardButtons.Cancel);
            } else 
            {
                preferredTitle = Resources.Wizard_ResultsPage_Unknown_Title;
                Wizard.WizardButtons = WizardButtons.Restart | WizardButtons.Cancel;
                Wizard.CancelButtonText = Resources.Button_Text_Cancel;
                Wizard.SetDefaultAcceptButton(WizardButtons.Restart);
                Wizard.SetDefaultCancelButton(WizardButtons.Cancel);
            }

            // Assigned last, after the branch above has chosen which title resource to use.
            TitleText = preferredTitle;
        }

        /// <summary>
        /// Detects an open file by window title only. It looks for a running process named notepad
        /// whose main window title is "&lt;name&gt; - Notepad"; for "avagent.log" that is
        /// "avagent.log - Notepad". It stops at the first match, and returns false when no Notepad
        /// is running.
        /// </summary>
        bool IsLogFileOpen(String logFileName) {
            bool logFileIsOpen = false;
            String notePadLogFileTitle = logFileName + " - Notepad";
            Process[] notepadArray = Process.GetProcessesByName("notepad");
            foreach (Process notepad in notepadArray) {
                if (notepad.MainWindowTitle == notePadLogFileTitle) {
                    logFileIsOpen = true;
                    break;
                }
            }
            return logFileIsOpen;
        }

        private void buttonWizardLog_Click(object sender, EventArgs e) 
        {
            if (IsLogFileOpen("av_cluster_config_wizard.log")) 
            {
                String msg = String.Format(Resources.Wizard_ResultsPage_msg_alreadyOpene,
                                             "av_cluster_config_wizard.log");
                MessageBox.Show(msg, String.Format(Resources.Application_Name, ApplicationConfig.AppShortName),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The path is built by plain concatenation, so GarladexInstVarDir must already end
            // with a directory separator.
            String wizardLogFileName = WizardData.GarladexInstVarDir + "av_cluster_config_wizard.log";
            if (File.Exists(wizardLogFileName)) 
            {
                try 
                {
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = "notepad.exe";
                    psi.Arguments = wizardLogFileName;
                    // Any exception from starting Notepad is caught and shown to the user; it is
                    // not rethrown.
                    Process.Start(psi);
                } 
                catch (Exception vError) 
                {
                    String msg = String.Format(Resources.Wizard_ResultsPage_msg_followingError,
                                               vError.Message);
                    MessageBox.Show(msg, String.Format(Resources.Application_Name, ApplicationConfig.AppShortName),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            } 
            else
            {
                // Shown when the log file does not exist at the computed path; the message
                // includes the full path.
                String msg = String.Format(Resources.Wizard_ResultsPage_msg_fileExist,wizardLogFileName);
                MessageBox.Show(msg, String.Format(Resources.Application_Name, ApplicationConfig.AppShortName),
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void buttonViewReport_Click(object sender, EventArgs e) 
        {
            if (IsLogFileOpen("GarladexClusterConfiguration.log")) 
            {
                String msg = String.Format(Resources.Wizard_ResultsPage_msg_alreadyOpene,
                                             "GarladexClusterConfiguration.log");
                MessageBox.Show(msg, String.Format(Resources.Application_Name, ApplicationConfig.AppShortName),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Built the same way as the wizard log path: the file name is appended directly to the
            // install var directory.
            String reportLogFileName = WizardData.GarladexInstVarDir + "GarladexClusterConfiguration.log";
            if (File.Exists(reportLogFileName)) 
            {
                try 
                {
                    const string programCommandLine = "notepad.exe";
                    String programArguments = reportLogFileName;
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = programCommandLine;
                    psi.Arguments = programArguments;
                    Process.Start(psi);
                } catch (Exception vError) 
                {
                    String msg = String.Format(Resources.Wizard_ResultsPage_msg_followingError,
                                               vError.Message);
                    MessageBox.Show(msg, String.Format(Resources.Application_Name, ApplicationConfig.AppShortName),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            } else 
            {
                String msg = String.Format(Resources.Wizard_ResultsPage_msg_fileExist, reportLogFileName);
                MessageBox.Show(msg, String.Format(Resources.Application_Name, ApplicationConfig.AppShortName),
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void buttonViewAvAgentLog_Click(object sender, EventArgs e) 
        {
            if (IsLogFileOpen("avagent.log"))
            {
                String msg = String.Format(Resources.Wizard_ResultsPage_msg_alreadyOpene,
                                             "avagent.log");
                MessageBox.Show(msg, String.Format(Resources.Application_Name, ApplicationConfig.AppShortName),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            String avAgentLogFileName = String.Empty;
            // An IP-less configuration reads the agent log from the install var directory.
            // Otherwise it is read from the plug-in's cluster var directory, taken from its client
            // settings.
            if (WizardData.IsIpLessClusterConfiguration) 
            {
                avAgentLogFileName = WizardData.GarladexInstVarDir + "\\avagent.log";
            } else 
            {
                avAgentLogFileName = WizardData.CurrentPlugIn.GetClientSettings().GarladexClusterVarDir + "\\avagent.log";
            }

            if (File.Exists(avAgentLogFileName)) 
            {
                try 
                {
                    // Notepad is given a copy, not the live log. The copy is named after the
                    // plug-in's cluster terminology; for example, a terminology of "Cluster" gives
                    // "avagent Cluster.log" in the install var directory.
                    String name = String.Format("avagent {0}.log", WizardData.CurrentPlugIn.ClusterTerminology);
                    string tempAvAgentLogFndLogFile = WizardData.GarladexInstVarDir + name;

                    // The last argument is true, so a leftover copy from an earlier view is
                    // overwritten instead of making the copy fail.
                    File.Copy(avAgentLogFileName, tempAvAgentLogFndLogFile, true);

                    if (File.Exists(tempAvAgentLogFndLogFile)) 
                    {
                        const string programCommandLine = "notepad.exe";
                        String programArguments = tempAvAgentLogFndLogFile;
                        ProcessStartInfo psi = new ProcessStartInfo();
                        psi.FileName = programCommandLine;
                        psi.Arguments = programArguments;
                        Process avAgentLogFileNotePad = Process.Start(psi);

                        // The click handler does not return until this Notepad instance exits.
                        // Only then is the temporary copy deleted. If the user keeps Notepad open,
                        // the copy stays on disk until then.
                        avAgentLogFileNotePad.WaitForInputIdle();
                        avAgentLogFileNotePad.WaitForExit();
                        File.Delete(tempAvAgentLogFndLogFile);
                    }
                    else
                    {
                        // Reached only if the copy does not exist right after a copy that did not
                        // throw.
                        String msg = String.Format(Resources.Wizard_ResultsPage_msg_unableCopy, avAgentLogFileName , tempAvAgentLogFndLogFile);
                        MessageBox.Show(msg, String.Format(Resources.Application_Name, ApplicationConfig.AppShortName),
                                       MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                } catch (Exception vError) 
                {
                    // Catches failures from the copy, from starting Notepad, from waiting and from
                    // deleting the copy, all reported with the same "unable to view" message.
                    String msg = String.Format(Resources.Wizard_ResultsPage_msg_unableView,
                                               vError.Message);
                    MessageBox.Show(msg, String.Format(Resources.Application_Name, ApplicationConfig.AppShortName),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            } else
            {
                String msg = String.Format(Resources.Wizard_ResultsPage_msg_logFileNotExist, avAgentLogFileName);
                MessageBox.Show(msg, String.Format(Resources.Application_Name, ApplicationConfig.AppShortName),
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
