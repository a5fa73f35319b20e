/*
 * Shows the wizard page where the user picks one cluster group service and stores that choice in
 * the shared wizard data. Each time the page becomes active, PopulateServicesListBox rebuilds the
 * list. Which services appear depends on the OS version, the plug-in type and whether the action
 * is an uninstall. ValidatePage requires exactly one selected item and may switch the wizard
 * between IPv4 and IPv6. SetUIElementsToData copies the chosen service's group name, addresses,
 * description and folders into CurrentPlugIn.FailoverClientSettings and records on each node
 * whether the agent is installed. GetSummaryInfo reads those same settings back as summary lines.
 */
using System;
using System.ServiceProcess;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;
using RENRILIO.FENDABEX.WMI.MSCluster;


namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Implements the Service Selection page of the Cluster Configuration wizards
    /// </summary>
    internal partial class WizardPageServiceSelection : ClusterConfigPageBase
    {
        public WizardPageServiceSelection()
        {
            // Creates the designer controls, including toolTipList and listViewServices, which
            // LoadPage and the list-filling code use later.
            InitializeComponent();
        }

        /* IMPLEMENT ABSTRACT METHODS */
        #region ImplementAbstractMethods

        public override IList<SummarizableEntry> GetSummaryInfo()
        {
            // Builds the summary as a blank line, a bold failover heading, and then indented lines
            // that depend on the chosen action.
            ClusterConfigWizardData wizData = (ClusterConfigWizardData)this.Wizard.WizardsData;
            IList<SummarizableEntry> le = new List<SummarizableEntry>();

            le.Add(new SummarizableEntry(NewLine));

            // Cluster Service info
            le.Add(new SummarizableEntry(Resources.Failover_Settings_Heading + NewLine, FontStyle.Bold));

            // Add and Install both report the group being attached to, and they print the group
            // name even when it has not been set.
            if ((wizData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Add) ||
                (wizData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Install))
            {
                le.Add(new SummarizableEntry(
                            OptionIndent + Resources.Failover_Service_To_Attach_To_Is + wizData.CurrentPlugIn.FailoverClientSettings.ClusterGroupName + NewLine));
            }
            else if (wizData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Uninstall)
            {
                // For Uninstall, each line appears only if its value was initialized, so a service
                // with no detected var or sys folder gives just the lines that are known.
                if (!ClusterConfigWizardData.IsStringUninitialized(wizData.CurrentPlugIn.FailoverClientSettings.ClusterGroupName))
                {
                    le.Add(new SummarizableEntry(
                               OptionIndent + Resources.Failover_Service_To_Detach_From_Is + wizData.CurrentPlugIn.FailoverClientSettings.ClusterGroupName + NewLine));
                }

                if (!ClusterConfigWizardData.IsStringUninitialized(wizData.CurrentPlugIn.FailoverClientSettings.GarladexClusterVarDir))
                {
                    le.Add(new SummarizableEntry(
                               OptionIndent + Resources.Garladex_Agent_Var_Dir_Is + wizData.CurrentPlugIn.FailoverClientSettings.GarladexClusterVarDir + NewLine));
                }

                if (!ClusterConfigWizardData.IsStringUninitialized(wizData.CurrentPlugIn.FailoverClientSettings.GarladexClusterSysDir))
                {
                    le.Add(new SummarizableEntry(
                               OptionIndent + Resources.Garladex_Agent_Sys_Dir_Is + wizData.CurrentPlugIn.FailoverClientSettings.GarladexClusterSysDir + NewLine));
                }
            }
            else
            {
                // Any other action gets a single line naming the failover service.
                le.Add(new SummarizableEntry(
                           OptionIndent + Resources.Failover_Service_Is + wizData.CurrentPlugIn.FailoverClientSettings.ClusterGroupName + NewLine));
            }

            return le;
        }

        internal override void LoadPage()
        {
            // Logs the name of the running method, here LoadPage, at debug level.
            Program.Logger.Debug(MethodBase.GetCurrentMethod().Name);
            base.LoadPage();

            // The tooltip shows whenever the pointer is over the list, because the designer sets
            // ShowAlways.
            toolTipList.SetToolTip(listViewServices, Resources.Wizard_Service_listViewServices_ToolTip);
        }

        internal override void PageSetActive(WizardEventArgs e)
        {
            // The list is rebuilt every time the page becomes active, so it reflects the current
            // plug-in and action; the base then selects its first item.
            PopulateServicesListBox();
            base.PageSetActive(e);

            // Actions other than Install and Uninstall keep the label text set from the designer
            // resource.
            if (this.WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Install)
            {
                labelServices.Text = Resources.Service_Selection_Attach;
            }
            else if (this.WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Uninstall)
            {
                labelServices.Text = Resources.Service_Selection_Dettach;
            }
        }

        internal override void SetDataToUIElements()
        {
            // With MultiSelect off, selecting item 0 leaves exactly one selection, which is what
            // ValidatePage and SetUIElementsToData need.
            if (listViewServices.Items.Count >= 1)
            {
                listViewServices.Items[0].Selected = true; // Select first item in the list
            }
            else
            {
                // In test-data mode an empty list is expected, so no warning is logged.
                if (!ClusterConfigWizard.USE_TEST_DATA)
                {
                    Program.Logger.Warn("Zero cluster services were available to be added to our list. Confirm the desired cluster service is present in the Failover Cluster Manager.");
                }
            }
        }

        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
            // Wraps the list's current selection; because MultiSelect is false, its count can only
            // be 0 or 1.
            ListView.SelectedListViewItemCollection selectedCollection = new ListView.SelectedListViewItemCollection(listViewServices);


            if (selectedCollection.Count == 1)
            {
                // PopulateServicesListBox set Tag to the ClusterGroupService, so the cast gives
                // back the full service object and not just its displayed name.
                ClusterGroupService clusterService = (ClusterGroupService)selectedCollection[0].Tag;
                // The ternaries turn a null or empty var folder, sys folder or volume list into an
                // empty string in the log line, so no volume is indexed when there are none.
                Program.Logger.Debug(
                    string.Format("User selected cluster group service \'{0}\' of type \'{1}\', part of group: \'{2}\', var folder: \'{3}\', volumes: \'{4}\', sys folder: \'{5}\'",
                    clusterService.Name,
                    clusterService.ClusterGroupType.ToString("g"),
                    clusterService.PartOfGroup,
                    string.IsNullOrEmpty(clusterService.VarFolder) ? string.Empty : clusterService.VarFolder,
                    clusterService.Volumes.Count == 0 ? string.Empty : clusterService.Volumes[0].DriveLetter,
                    string.IsNullOrEmpty(clusterService.SysDir) ? string.Empty : clusterService.SysDir));

                // An uninitialized PartOfGroup, or the literal text "False", means the resource is
                // its own group, so the service name becomes the group name. For example, service
                // "FS1" with PartOfGroup "GroupA" yields ClusterGroupName "GroupA".
                if (ClusterConfigWizardData.IsStringUninitialized(clusterService.PartOfGroup) ||
                    clusterService.PartOfGroup.Equals("False"))
                {
                    this.WizardData.CurrentPlugIn.FailoverClientSettings.ClusterGroupName = clusterService.Name;
                }
                else
                {
                    Program.Logger.Debug(string.Format("File server resource is part of {0} Cluster Group", clusterService.PartOfGroup));
                    this.WizardData.CurrentPlugIn.FailoverClientSettings.ClusterGroupName = clusterService.PartOfGroup;
                }

                // Looks up the selected service by name in the full cluster data and copies the IP
                // addresses and DNS names of the first match. If no name matches, the earlier
                // values stay as they were.
                foreach (ClusterGroupService cgsitem in this.WizardData.CurrentClusterData.ClusterGroupServices)
                {
                    if (clusterService.Name.Equals(cgsitem.Name))
                    {
                        Program.Logger.Debug(string.Format("Service detected: \'{0}\'", cgsitem.Name));
                        this.WizardData.CurrentPlugIn.FailoverClientSettings.IpAddresses = cgsitem.IpAddresses;
                        this.WizardData.CurrentPlugIn.FailoverClientSettings.DnsNames = cgsitem.DnsNames;
                        break;
                    }
                }

                // This must follow the group-name step above because it embeds the resolved group.
                // For example, ShortNameUI "X" with group "GroupA" gives "RENRILIO Garladex X
                // backup agent for GroupA".
                WizardData.CurrentPlugIn.FailoverClientSettings.ServiceDescription =
                    string.Format("RENRILIO Garladex {0} backup agent for {1}",
                                   this.WizardData.CurrentPlugIn.ShortNameUI,
                                   this.WizardData.CurrentPlugIn.FailoverClientSettings.ClusterGroupName);

                // Installing? Set the var folder to the first volume we found.
                // Uninstalling? Set the var folder to the one we determined after detecting current
                // plugins--or empty string if none was determined.
                switch (this.WizardData.ClusterConfigOption)
                {
                    case ClusterConfigWizard.ClusterConfigOptions.Install:
                        {
                            if (0 != clusterService.Volumes.Count)
                            {
                                // Removes leading backslashes from the first volume's drive letter
                                // and then appends "\var\". For example, "E:" becomes "E:\var\".
                                this.WizardData.CurrentPlugIn.FailoverClientSettings.GarladexClusterVarDir = clusterService.Volumes[0].DriveLetter.TrimStart('\\') + '\\' + @"var\";
                            }
                            else
                            {
                                // When there is no volume, only the FailoverFileServer plug-in
                                // clears the var dir; other plug-in types keep whatever value they
                                // already had.
                                if (this.WizardData.CurrentPlugInType == PlugIn.PlugInTypes.FailoverFileServer)
                                {
                                    this.WizardData.CurrentPlugIn.FailoverClientSettings.GarladexClusterVarDir = string.Empty;
                                }
                            }
                            break;
                        }
                    // On Uninstall, the var and sys folders detected on the service are used, or
                    // an empty string when they are uninitialized. Add has no case here, so both
                    // folders stay untouched.
                    case ClusterConfigWizard.ClusterConfigOptions.Uninstall:
                        {
                            if (!ClusterConfigWizardData.IsStringUninitialized(clusterService.VarFolder))
                            {
                                this.WizardData.CurrentPlugIn.FailoverClientSettings.GarladexClusterVarDir = clusterService.VarFolder;
                            }
                            else
                            {
                                this.WizardData.CurrentPlugIn.FailoverClientSettings.GarladexClusterVarDir = string.Empty;
                            }

                            if (!ClusterConfigWizardData.IsStringUninitialized(clusterService.SysDir))
                            {
                                this.WizardData.CurrentPlugIn.FailoverClientSettings.GarladexClusterSysDir = clusterService.SysDir;
                            }
                            else
                            {
                                this.WizardData.CurrentPlugIn.FailoverClientSettings.GarladexClusterSysDir = string.Empty;
                            }
                            break;
                        }
                }

                // The flag is recomputed for every node on every call, so going back and choosing
                // another service overwrites the earlier per-node results.
                bool clientIsInstalled = false;

                foreach (ClusterNode node in WizardData.ClusterNodes)
                {
                    // Detection uses the plug-in's ServiceDisplayName and the failover client
                    // type, so it reflects the name settings at the time of this call.
                    clientIsInstalled = this.WizardData.CurrentClusterData.IsAgentInstalledOnNode(node.Name, this.WizardData.CurrentPlugIn.FailoverClientSettings.ServiceDisplayName, ClusterConfigWizard.VirtualClientTypes.Failover);
                    Program.Logger.Info("The cluster client of '" +
                                        this.WizardData.CurrentPlugIn.FailoverClientSettings.ServiceDescription +
                                        "' was found to be " +
                                        (clientIsInstalled ? "installed" : "not installed on node '" + node.Name + "'"));
                    // The result is stored on the node object itself and stays there for the rest
                    // of the wizard.
                    node.IsAgentInstalled = clientIsInstalled;
                }
            }
            else
            {
                if (!ClusterConfigWizard.USE_TEST_DATA)
                {
                    // Outside test-data mode, having no selection here is only logged; none of the
                    // settings are changed.
                    Program.Logger.Warn("Unexpected number of selected services in WizardPageServiceSelection.SetUIElementsToData()");
                }
            }
        }

        internal override bool ValidatePage()
        {
            // Starts as invalid, so only the single-selection path or test-data mode can make it
            // true.
            bool isValid = false;

            ListView.SelectedListViewItemCollection selectedCollection = new ListView.SelectedListViewItemCollection(listViewServices);

            if (selectedCollection.Count == 1)
            {
                // Warn if the service's host name does not resolve for the selected IP version,
                // and switch to the other version.
                // Only generate this warning on Vista/2008 or later (NT 6.0 and up).

                if (ClusterConfigWizard.OS.Version.Major >= 6)
                {
                    // Takes the service from Tag again, because this method may run without
                    // SetUIElementsToData having run first.
                    ClusterGroupService clusterService = (ClusterGroupService)selectedCollection[0].Tag;
                    string cHostName = string.Empty;

                    // Use the DNS name if known, otherwise the service name.
                    if (!ClusterConfigWizardData.IsStringUninitialized(clusterService.DnsName))
                    {
                        cHostName = clusterService.DnsName;
                    }
                    else
                    {
                        cHostName = clusterService.Name;
                    }

                    string justip = "";

                    // The wizard-wide flag chooses which address family to try. On failure, a
                    // warning names the failed family and the fallback, and the flag is flipped so
                    // later steps use the other family. The fallback family itself is not checked.
                    if (WizardData.IsIPv4)
                    {           // this is v4
                        if (!RENRILIO.FENDABEX.Common.Utility.GetIPAddress(cHostName, 4 /*v4*/, out justip))
                        {
                            MessageBox.Show((string.Format(Resources.Wizard_Service_UsingIP,
                                                            Resources.IPv4,
                                                            Resources.IPv6)),
                                            Resources.Wizard_Service_IPIssue,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Warning);

                            WizardData.IsIPv4 = false;
                        }
                    }
                    else
                    {           // v6
                        if (!RENRILIO.FENDABEX.Common.Utility.GetIPAddress(cHostName, 6 /*v6*/, out justip))
                        {
                            MessageBox.Show((string.Format(Resources.Wizard_Service_UsingIP,
                                                            Resources.IPv6,
                                                            Resources.IPv4)),
                                            Resources.Wizard_Service_IPIssue,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Warning);

                            WizardData.IsIPv4 = true;
                        }
                    }
                }
                // Resolution only produces a warning: any single selection passes, whether or not
                // the name resolved, and on older OS versions no check is made at all.
                isValid = true;
            }
            else
            {
                // With no selection, the page is invalid unless the wizard runs on test data,
                // where it passes so the flow can go on.
                if (!ClusterConfigWizard.USE_TEST_DATA)
                {
                    Program.Logger.Warn("Unexpected number of selected services in WizardPageServiceSelection.ValidatePage()");
                    isValid = false;
                }
                else
                {
                    isValid = true;
                }
            }

            return isValid;
        }

        #endregion ImplementAbstractMethods


        /* PRIVATE METHODS */
        #region PrivateMethods


        protected void PopulateServicesListBox()
        {
            // Clearing first keeps repeated page activations from adding the same services twice.
            listViewServices.Items.Clear();
            Program.Logger.Debug(MethodBase.GetCurrentMethod().Name);

            // If an exception occurs, it is logged and the list keeps whatever items were added
            // before the failure.
            try
            {
                ClusterConfigData clusterData = this.WizardData.CurrentClusterData;

                foreach (ClusterGroupService cgs in clusterData.ClusterGroupServices)
                {
                    bool doAdd = false;
                    Program.Logger.Debug(string.Format("Is service {0} installed = {1}", cgs.Name, cgs.IsInstalled.ToString()));

                    // At Win2003SP2 or older, every service is listed, whatever its installed
                    // state or the plug-in type.
                    if (ClusterConfigWizard.OSVersion <= ClusterConfigWizard.OSVersionType.Win2003SP2)
                    {
                        // On XP/2003 there's no MSCluster WMI class so all volumes are treated as file server resources
                        // so just enumerate them all.
                        doAdd = true;
                    }
                    else if ((this.WizardData.CurrentPlugInType == PlugIn.PlugInTypes.FailoverFileServer &&
                              cgs.ClusterGroupType == MSClusterGroupService.ClusterGroupTypes.FileServer) ||
                             this.WizardData.CurrentPlugInType == PlugIn.PlugInTypes.Lotus ||
                             this.WizardData.CurrentPlugInType == PlugIn.PlugInTypes.Oracle ||
                             this.WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SAP)
                    {
                        // For a matching plug-in, uninstall lists only services whose agent is
                        // installed, and other actions list only those without it. Lotus, Oracle
                        // and SAP accept any group type, FailoverFileServer accepts only
                        // FileServer groups, and any other plug-in type lists nothing on newer OS
                        // versions.
                        if (this.WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Uninstall)
                        {
                            doAdd = cgs.IsInstalled;
                        }
                        else
                        {
                            doAdd = !cgs.IsInstalled;
                        }
                    }

                    if (doAdd)
                    {
                        ListViewItem lvi = new ListViewItem(cgs.Name);
                        // The Tag is how SetUIElementsToData and ValidatePage get back from the
                        // selected row to its service data.
                        lvi.Tag = cgs;
                        Program.Logger.Debug("Adding the following cluster service to our available list of services to attach to: name='" +
                                             cgs.Name + "', type='" +
                                             cgs.ClusterGroupType.ToString("g") + "', status='" +
                                             cgs.Status + "'");
                        listViewServices.Items.Add(lvi);
                    }
                }

                // An empty result puts an error icon with a message on the list and also shows a
                // warning dialog, so the user finds out before trying to go on.
                if (listViewServices.Items.Count < 1)
                {
                    ClusterConfigWizard.IconTypes errIcon = ClusterConfigWizard.IconTypes.Error;
                    errorProviderNoServiceAvailable.Icon = Wizard.GetIcon(errIcon);
                    errorProviderNoServiceAvailable.SetError(listViewServices, Resources.FileServersNotAvalable);

                    MessageBox.Show(
                        Resources.Invalid_Fields_dlg_Msg,
                        Resources.Invalid_Fields_Dlg_Title,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                // The message includes the local node name, so failures can be traced to the node
                // where the wizard ran.
                Program.Logger.Error(string.Format("Failed to get cluster group services on node '" + this.WizardData.LocalNodeName + "' due to the following error:\n {0} ", ex.Message));
            }
        }

        #endregion PrivateMethods

    } // End WizardPageServiceSelection
} // End namespace RENRILIO.FENDABEX.ClusterConfig.GUI
