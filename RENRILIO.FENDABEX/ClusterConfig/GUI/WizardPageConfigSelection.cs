/*
 * Shows a wizard page where the user picks either an RCT cluster client setup (install, modify or
 * remove) or a traditional setup, and stores that choice in the shared wizard data. Each time the
 * page becomes active, DetermineAvailableOptions enables or disables the choices and preselects a
 * default. It bases this on missing support files, whether the proxy helper service and proxy flag
 * are present, and whether SMB federated nodes exist with or without the federated flag.
 * SetUIElementsToData then turns the checked buttons into wizard settings. For modify and remove
 * it also reads the proxy list from the command file to set each node's PreferredProxyIndex.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Management.Automation;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    partial class WizardPageConfigSelection : ClusterConfigPageBase
    {
        /// <summary>
        /// InitializeComponent creates the controls from the designer half of this class, so it
        /// must run before any other member uses them.
        /// </summary>
        public WizardPageConfigSelection()
        {
            // This call is required by the designer.
            InitializeComponent();
        }
        /// <summary>
        /// If no top-level option is checked, or RCT is checked without a sub-option, WizardData is
        /// left as it was.
        /// </summary>
        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
            if (radioButtonRCT.Checked)
            {
                if (radioButtonInstallRCT.Checked)
                {
                    // Unlike the remove and modify branches, install does not read the proxy list
                    // from the command file, so node indices keep their current values.
                    WizardData.ConfigSelection = ClusterConfigWizard.ConfigSelection.RCT;
                    WizardData.ClusterConfigOption = ClusterConfigWizard.ClusterConfigOptions.Install;
                    WizardData.VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                    //Terminology for updated clusters are Cluster
                    WizardData.CurrentPlugIn.ClusterTerminology = RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Cluster.ToLower();
                    WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.CSV_SMB;
                }
			    else if (radioButtonUninstallRCT.Checked)
			    {
                    WizardData.ConfigSelection = ClusterConfigWizard.ConfigSelection.RCT;
                    WizardData.ClusterConfigOption = ClusterConfigWizard.ClusterConfigOptions.Uninstall;
                    WizardData.VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                    WizardData.CurrentPlugIn.ClusterTerminology = RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Cluster.ToLower();
                    WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.CSV_SMB;
                    // Sets each listed node's PreferredProxyIndex from the command file's
                    // multi-proxy list.
                    GetProxyNodesfromCmdFile();
                }
                else if (radioButtonAddRCT.Checked)
                {
                    WizardData.ConfigSelection = ClusterConfigWizard.ConfigSelection.RCT;
                    WizardData.ClusterConfigOption = ClusterConfigWizard.ClusterConfigOptions.Add;
                    WizardData.VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                    WizardData.CurrentPlugIn.ClusterTerminology = RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Cluster.ToLower();
                    WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.CSV_SMB;
                    GetProxyNodesfromCmdFile();
                }
            }
            else if (radioButtonTraditional.Checked)
            {
                // This branch leaves ClusterConfigOption and StorageType at whatever values they
                // already held.
                WizardData.ConfigSelection = ClusterConfigWizard.ConfigSelection.Traditional;
                WizardData.VirtualClientType = ClusterConfigWizard.VirtualClientTypes.ProxyPhysical;
                //Terminology for TC cluster is Cluster Proxy
                WizardData.CurrentPlugIn.ClusterTerminology = RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Cluster_Proxy_Terminology;
            }
            
        }
        /// <summary>
        /// Layout stays suspended while the base activation, button setup and option checks run, so
        /// the many Enabled and Checked changes cause one layout pass at the end.
        /// </summary>
        internal override void PageSetActive(WizardEventArgs e)
        {
            SuspendLayout();
            base.PageSetActive(e);
            Wizard.EnableNextButton(true);
            Wizard.SetDefaultAcceptButton(WizardButtons.Next);
            Wizard.CancelButtonText = RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Button_Text_Cancel;
            DetermineAvailableOptions();
            ResumeLayout(true);
            PerformLayout();
        }

        private void DetermineAvailableOptions()
        {
            // put up wait cursor
            Cursor currCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            ClusterConfigWizardData wizardData = WizardData;
            // With support files missing, both top-level buttons end up disabled, so the default
            // selection below checks neither and SetUIElementsToData changes nothing.
            if (Wizard.AnyMissingSupportFiles)
            {
                // we cannot proceed to process any nodes since any one of them is missing
                // the support files
                radioButtonRCT.Enabled = false;
                radioButtonTraditional.Enabled = false;
                groupBoxRCT.Enabled = false;
                Program.Logger.Debug("There are one or more missing support files so we are disabling all " +
                    "configuration options except the display/view option");
            }
            else
            {
                // enable it by default, RCT functionality would disable it
                radioButtonRCT.Enabled = true;
                radioButtonTraditional.Enabled = true;
                groupBoxRCT.Enabled = true;

                // Inside the RCT group only Install starts enabled; Modify and Remove become
                // available only when SMB federated nodes exist without the federated flag.
                radioButtonInstallRCT.Enabled = true;
                radioButtonAddRCT.Enabled = false;
                radioButtonUninstallRCT.Enabled = false;
               
                // Only nodes with a non-negative PreferredProxyIndex are checked. The loop stops
                // at the first such node that has the helper service while the proxy flag is also
                // set.
                foreach (ClusterNode node in wizardData.ClusterNodes)
                {
                    // all cluster-only node not eligible for rct config (TC)
                    if (node.PreferredProxyIndex < 0)
                        continue;

                    // While adding Resilient Client, Check the state of Helper service and Proxy flag
                    String winClusterAgentServiceName = RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.winClusterSvcName;
                    // Under test data this test is always false, so the RCT options stay enabled.
                    if (!ClusterConfigWizard.USE_TEST_DATA && Utility.DoesServiceExist(winClusterAgentServiceName, node.Name)
                    && WizardData.DoesConfigFlagExist(ClusterConstants.proxyFlag, WizardData.GarladexInstVarDir))
                    {
                        Program.Logger.Debug("Our proxy helper service was found to be installed on proxy node '" + node.Name +
                            "'. Also, the proxy flag is present in the plugin command file. ");
                        radioButtonRCT.Enabled = false;
                        groupBoxRCT.Enabled = false;
                        break;
                    }
                    else
                    {
                        Program.Logger.Debug("Our proxy helper service is not installed on proxy node '" + node.Name + "'");
                    }
                }

                // While removing resilient client or removing the specified Client, Check the resilient flag in garladex.cmd file.
                Boolean smbFederatedNodesExist = wizardData.isSMBFederatedExists();

                // If the federated flag is present, only Traditional stays available. If it is
                // absent, Traditional and Install are disabled in favour of Modify and Remove.
                if (smbFederatedNodesExist)
                {
                    bool traditionalClient = WizardData.DoesConfigFlagExist(ClusterConstants.federatedFlag, WizardData.CurrentPlugIn.GetClientSettings().GarladexClusterVarDir);
                    if (traditionalClient)
                    {
                        radioButtonRCT.Enabled = false;
                        groupBoxRCT.Enabled = false;
                    }
                    else
                    {
                        radioButtonTraditional.Enabled = false;
                        radioButtonInstallRCT.Enabled = false;
                        radioButtonAddRCT.Enabled = true;
                        radioButtonUninstallRCT.Enabled = true;
                    }
                }
            }

            // skip checks for testing
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                radioButtonInstallRCT.Enabled = true;
                radioButtonUninstallRCT.Enabled = true;
                radioButtonTraditional.Enabled = true;
            }

            // RCT becomes checked when it is both visible and enabled; otherwise Traditional gets
            // the same test. Setting Checked raises CheckedChanged, which keeps the group box in
            // step. Because both buttons sit in the same container, checking one clears the other.
            radioButtonRCT.Checked = radioButtonRCT.Visible ? radioButtonRCT.Enabled : false;
            if (!radioButtonRCT.Checked)
            {
                radioButtonTraditional.Checked = radioButtonTraditional.Visible ? radioButtonTraditional.Enabled : false;
            }


            Cursor.Current = currCursor;
        }

		/// <summary>
		/// Reads the multi-proxy flag value from the plugin command file; errors are collected in
		/// errorMsg. Nodes missing from the list keep their previous PreferredProxyIndex. An empty
		/// list with no error logs nothing.
		/// </summary>
		private void GetProxyNodesfromCmdFile()
		{
			var errorMsg = new StringBuilder();
			var nodeList = Utility.GetMultiProxyFlagValueFromCmdFile(ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile, 
				WizardData.CurrentPlugIn.GetClientSettings().GarladexClusterVarDir, errorMsg);
			if (nodeList.Count > 0)
			{
				Program.Logger.Debug("Proxy node list from cmd file: " + String.Join(", ", nodeList));
                int preferred_index;
				// The counter goes up before the name test, so index 0 is reserved for the local
				// node. For local node L and list A, L, B, this gives A=1, L=0, B=2.
				foreach (var node in WizardData.ClusterNodes)
				{
                    preferred_index = 0;
					foreach (String proxy_node in nodeList)
					{
                        if (!proxy_node.ToUpper().Trim().Equals(WizardData.LocalNodeName.ToUpper().Trim()))
                            preferred_index++;
						// Names match case-insensitively after trimming. A non-local node gets
						// its position among the non-local entries of the list; if its name
						// repeats, the last position is kept.
						if (proxy_node.ToUpper().Trim().Equals(node.Name.ToUpper().Trim()))
						{
                            if (proxy_node.ToUpper().Trim().Equals(WizardData.LocalNodeName.ToUpper().Trim()))
                            {
                                node.PreferredProxyIndex = 0;
                            }
                            else
                            {
                                node.PreferredProxyIndex = preferred_index;
                            }
						}
					}
				}
			}
			else if (errorMsg.Length != 0)
			{
				// Reached only when the list is empty and the reader reported an error; the nodes
				// stay unchanged.
				Program.Logger.Error("Unable to get the Proxy nodes: " + errorMsg.ToString());
			}
		}

        /// <summary>
        /// Enables the install, modify and remove group only while RCT is checked, so checking
        /// Traditional disables those sub-options.
        /// </summary>
        private void radioButtonRCT_CheckedChanged(object sender, EventArgs e)
        {
            groupBoxRCT.Enabled = (radioButtonRCT.Checked ? true : false);
        }
    }
}
