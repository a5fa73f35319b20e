/*
 * Collects, for one cluster client, which group it goes on, which listener it uses, which shared
 * volume it uses (for the non-AlwaysOn types) and whether it is registered automatically, across
 * four plug-in types: SQL, SQLAlwaysOn, SharePoint and SharePointAlwaysOn. LoadPage sets label
 * texts and hides or disables controls according to the plug-in type and the install or uninstall
 * option. SetDataToUIElements fills the group list from WizardData.CurrentClusterData and restores
 * earlier choices. Each group selection runs clusterGroupsBox_SelectedIndexChanged, which refills
 * the listener and volume lists and copies the group's network details into the plug-in settings.
 * ValidatePage checks every selection and that this machine owns the chosen group,
 * SetUIElementsToData writes the choices and the derived service and resource names into the
 * matching settings object, and GetSummaryInfo renders those settings for the summary page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Sql AlwaysOn settings page class used for:
    /// - selecting the group used in the SQL AlwaysOn settings page.
    /// - selecting shared drive where the cluster agent software will be instlled.
    /// - select if the client should be automatically registered.
    /// </summary>
    internal class WizardPageSqlAlwaysonSettings : ClusterConfigPageBase
    {
        #region Member Data

        /// <summary>
        /// Its text is formatted in LoadPage with the title-cased cluster term, the OS-specific
        /// group term and the plug-in's cluster terminology.
        /// </summary>
        private System.Windows.Forms.Label labelClusterGroup;
        /// <summary>
        /// Its text is formatted in LoadPage from Resources.Wizard_ClientName with the title-cased
        /// cluster term.
        /// </summary>
        private System.Windows.Forms.Label labelListenerName;
        /// <summary>
        /// ErrorProvider for the group combo box, so that its icon and message can be set and
        /// cleared apart from the other two providers.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProviderGroupName;
        private System.Windows.Forms.ToolTip toolTipAgentSettings;
        /// <summary>
        /// The designer leaves it checked. LoadPage hides it in uninstall mode and when
        /// ClusterConfigWizard.IS_VDP is set, and SetUIElementsToData copies its Checked value into
        /// whichever settings object is active.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxAutoRegister;
        /// <summary>
        /// Holds the listener names of the selected group and is refilled on every group selection.
        /// LoadPage makes it non-editable, and SetDataToUIElements disables it for the AlwaysOn
        /// types so the listener chosen automatically stays fixed.
        /// </summary>
        private System.Windows.Forms.ComboBox groupListenersBox;
        /// <summary>
        /// Holds group names filtered by install state. Its selection drives the listener and
        /// volume lists through clusterGroupsBox_SelectedIndexChanged, which is wired to both
        /// SelectedIndexChanged and SelectionChangeCommitted.
        /// </summary>
        private System.Windows.Forms.ComboBox clusterGroupsComboBox;
        private System.Windows.Forms.Label labelSharedVolume;
        /// <summary>
        /// Holds drive letters of the selected group's shared disks. It is hidden for the AlwaysOn
        /// types, and ValidateSelection checks it only while it is visible.
        /// </summary>
        private System.Windows.Forms.ComboBox sharedVolumeBox;
        /// <summary>
        /// ErrorProvider for the listener combo box; SetError with an empty string clears its icon
        /// once the selection is valid.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProviderListener;
        /// <summary>
        /// ErrorProvider for the shared volume combo box; it is set or cleared only when that box
        /// is visible.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProviderSharedVolume;
        private Label labelSpecifySettings;

        #endregion

        #region Member Functions

        /// <summary>
        /// Container that owns the three error providers and the tooltip created in
        /// InitializeComponent, so Dispose can release them together.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// It contains controls to specify the group on which the client will be added, its listener and the shared volume.
        /// </summary>
        public WizardPageSqlAlwaysonSettings()
        { 
            // Logs the method signature on entry, found through reflection; most methods on this
            // page begin the same way.
            Program.Logger.Debug(System.Reflection.MethodBase.GetCurrentMethod().ToString());
            // Creates and lays out every control; it has to run before LoadPage or any other
            // member touches a control field, since those fields are null until it runs.
            InitializeComponent();
        }

        /// <summary>
        /// Used to get data for summary page
        /// </summary>
        /// <returns>ILIst of key/value pairs that contain summarized information about the plug-in.</returns>
        public override IList<SummarizableEntry> GetSummaryInfo()
        {
            Program.Logger.Debug(System.Reflection.MethodBase.GetCurrentMethod().ToString());
            // The order of Add calls is the display order: a blank line, a bold heading, then
            // alternating label and value entries, where each value ends with NewLine so the next
            // label starts a new line.
            IList<SummarizableEntry> SummaryList = new List<SummarizableEntry>();
            // A plug-in type other than these four adds nothing, so the summary page receives an
            // empty list for it.
            switch (this.WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.SQL:
                    SummaryList.Add(new SummarizableEntry(NewLine, FontStyle.Bold));
                    SummaryList.Add(new SummarizableEntry(Resources.SQL_Summary_Settings + NewLine, FontStyle.Bold));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.Selected_Group));
                    // SQL values are read from SqlClientSettings as SetUIElementsToData stored
                    // them, so an empty selection appears as
                    // ClusterConstants.NotAvailableStringConst.
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupName + NewLine, FontStyle.Italic));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SQL_Failover_Client_Name));
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.SqlClientSettings.SelectedGroupListener + NewLine, FontStyle.Italic));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SQL_ServiceName));
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.SqlClientSettings.ServiceName + NewLine, FontStyle.Italic));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SQL_VolumeName));
                    // ShareDisk only changes when a disk of the chosen group matches the volume
                    // box selection, so otherwise it shows the value the setting already held.
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.SqlClientSettings.ShareDisk + NewLine, FontStyle.Italic));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SQL_AutoRegistration_Txt));
                    // The bool is turned into text with ToString, so the value shows as True or
                    // False.
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.SqlClientSettings.AutoRegisterClient.ToString() + NewLine, FontStyle.Italic));
                    break;
                // The AlwaysOn sections have no volume line, which matches LoadPage hiding the
                // volume controls for these types.
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                    SummaryList.Add(new SummarizableEntry(NewLine, FontStyle.Bold));
                    SummaryList.Add(new SummarizableEntry(Resources.SQL_Summary_AlwaysOnSettings + NewLine, FontStyle.Bold));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SelectedAvGroup));
                    // Shows AvailatilityGroupName, which clusterGroupsBox_SelectedIndexChanged
                    // copies from the selected availability group's Name, not from its cluster
                    // group.
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.AlwaysonClientSettings.AvailatilityGroupName + NewLine, FontStyle.Italic));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SelectedAvGrupList));
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.AlwaysonClientSettings.SelectedGroupListener + NewLine, FontStyle.Italic));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SQL_ServiceName));
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.AlwaysonClientSettings.ServiceName + NewLine, FontStyle.Italic));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SQL_AutoRegistration_Txt));
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.AlwaysonClientSettings.AutoRegisterClient.ToString() + NewLine, FontStyle.Italic));
                    break;
                // SharePoint values are added without the FontStyle.Italic argument that the other
                // three sections pass.
                case PlugIn.PlugInTypes.SharePoint:
                    SummaryList.Add(new SummarizableEntry(NewLine, FontStyle.Bold));
                    SummaryList.Add(new SummarizableEntry(Resources.SharePoint_Summary_Settings + NewLine, FontStyle.Bold));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.Selected_Group));
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupName + NewLine));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SQL_Failover_Client_Name));
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.SharepointClientSettings.SelectedGroupListener + NewLine));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SQL_ServiceName));
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.SharepointClientSettings.ServiceName + NewLine));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SQL_VolumeName));
                    // SharedVolume is set in SetUIElementsToData from a drive letter matched
                    // across all letters of the group's shared disks.
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.SharepointClientSettings.SharedVolume + NewLine));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SQL_AutoRegistration_Txt));
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.SharepointClientSettings.AutoRegisterClient.ToString() + NewLine));
                    break;
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    SummaryList.Add(new SummarizableEntry(NewLine, FontStyle.Bold));
                    SummaryList.Add(new SummarizableEntry(Resources.SharePoint_Summary_AlwaysOnSettings + NewLine, FontStyle.Bold));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SelectedAvGroup));
                    // This section reads ClusterGroupName of the AlwaysOn settings under the
                    // availability group label, whereas the SQLAlwaysOn section reads
                    // AvailatilityGroupName.
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupName + NewLine, FontStyle.Italic));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SelectedAvGrupList));
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.AlwaysonClientSettings.SelectedGroupListener + NewLine, FontStyle.Italic));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SQL_ServiceName));
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.AlwaysonClientSettings.ServiceName + NewLine, FontStyle.Italic));
                    SummaryList.Add(new SummarizableEntry(OptionIndent + Resources.SQL_AutoRegistration_Txt));
                    SummaryList.Add(new SummarizableEntry(this.WizardData.CurrentPlugIn.AlwaysonClientSettings.AutoRegisterClient.ToString() + NewLine, FontStyle.Italic));
                    break;
            }
            // The caller gets a new list on every call, so repeated calls do not add entries to an
            // earlier result.
            return SummaryList;
        }
        /// <summary>
        /// Fire when the page is loaded by the UI.
        /// 
        /// Handle the loading of the data on the page. This data is based on the cluster data the SQL plugin passes through the Wizardata class
        /// </summary>
        internal override void LoadPage()
        {
            Program.Logger.Debug(System.Reflection.MethodBase.GetCurrentMethod().ToString());
            // Provide an opportunity for the base class to update stuff.
            base.LoadPage();
            // Local alias so every read in this method goes through one reference to the shared
            // wizard data.
            ClusterConfigWizardData tmpWizData = WizardData;
            // Read here but not used again within this method.
            string clusterConfigOption = tmpWizData.ClusterTypeDescriptionAbbrev;
            string appClusterTerm = String.Empty;
            string clusterGroupName = String.Empty;

            // Title-casing follows the current thread's culture, so a lowercase Resources.Cluster
            // such as cluster becomes Cluster.
            System.Globalization.TextInfo textInfo = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo;

            // All four types get the same terms; only the two AlwaysOn types also change the
            // layout.
            switch (tmpWizData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.SQL:
                    appClusterTerm = textInfo.ToTitleCase(Resources.Cluster);
                    clusterGroupName = Resources.Cluster.ToLower();
                    Program.Logger.Debug("Loading SQL settings page");
                    break;
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                    appClusterTerm = textInfo.ToTitleCase(Resources.Cluster);
                    clusterGroupName = Resources.Cluster.ToLower();
                    // AlwaysOn has no shared volume, so the box and its label are hidden. Hide
                    // sets Visible to false, which makes ValidateSelection skip the volume check.
                    sharedVolumeBox.Hide();
                    this.labelSharedVolume.Hide();
                    // Moves the checkbox up into the hidden label's row by taking that label's Y,
                    // so with the designer layout it goes from 204 to 180 and no empty row is
                    // left.
                    this.checkBoxAutoRegister.Location = new System.Drawing.Point(this.checkBoxAutoRegister.Location.X, this.labelSharedVolume.Location.Y);
                    Program.Logger.Debug("Loading SQL Alwayson settings page");
                    break;
                case PlugIn.PlugInTypes.SharePoint:
                    appClusterTerm = textInfo.ToTitleCase(Resources.Cluster);
                    clusterGroupName = Resources.Cluster.ToLower();
                    break;
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    appClusterTerm = textInfo.ToTitleCase(Resources.Cluster);
                    clusterGroupName = Resources.Cluster.ToLower();
                    sharedVolumeBox.Hide();
                    this.labelSharedVolume.Hide();
                    this.checkBoxAutoRegister.Location = new System.Drawing.Point(this.checkBoxAutoRegister.Location.X, this.labelSharedVolume.Location.Y);
                    Program.Logger.Debug("Loading SharePoint Alwayson settings page");
                    break;
            }

            // Only Install and Uninstall change the checkbox; any other option leaves it as the
            // designer and earlier calls left it.
            switch (tmpWizData.ClusterConfigOption)
            {
                case ClusterConfigWizard.ClusterConfigOptions.Install:
                    Program.Logger.Debug("ClusterConfigWizard.ClusterConfigOptions.Install...");
                    // Fills the placeholders of the checkbox text as it currently stands. Further
                    // down the text is set again from Resources.Auto_Register_Client_Is with the
                    // same three arguments.
                    this.checkBoxAutoRegister.Text = String.Format(checkBoxAutoRegister.Text, ApplicationConfig.AppShortName, tmpWizData.CurrentPlugIn.ClusterTerminology, ApplicationConfig.AppShortName);
                    // With IS_VDP set the checkbox is forced checked and taken out of the user's
                    // reach, so it stays checked unless SetDataToUIElements restores a saved
                    // value.
                    if (ClusterConfigWizard.IS_VDP)
                    {
                        checkBoxAutoRegister.Enabled = false;
                        checkBoxAutoRegister.Checked = true;
                        checkBoxAutoRegister.Hide();
                    }
                    else
                    {
                        // Re-enables the checkbox in install mode, so a page that was once set up
                        // for uninstall does not keep it disabled.
                        checkBoxAutoRegister.Enabled = true;
                    }
                    break;
                case ClusterConfigWizard.ClusterConfigOptions.Uninstall:
                    Program.Logger.Debug("ClusterConfigWizard.ClusterConfigOptions.Uninstall...");
                    // In uninstall the checkbox is disabled and hidden, but SetUIElementsToData
                    // still copies its Checked state into the settings.
                    checkBoxAutoRegister.Enabled = false;
                    checkBoxAutoRegister.Hide();
                    break;
            }

            // DescriptionText receives the title-cased cluster term as argument 0 and the
            // plug-in's ClusterTerminology as argument 1, in the order
            // Wizard_SQL_LabelPageDescription expects.
            DescriptionText = String.Format(Resources.Wizard_SQL_LabelPageDescription, appClusterTerm, tmpWizData.CurrentPlugIn.ClusterTerminology);
            Program.Logger.Debug(String.Format("DescriptionText: '{0}'", DescriptionText));

            // The page heading names the client through CurrentPlugIn.ClientName.
            this.labelSpecifySettings.Text = string.Format(Resources.Wizard_VClient_labelClusterClientSettings, tmpWizData.CurrentPlugIn.ClientName);
            Program.Logger.Debug(String.Format("this.labelSpecifySettings.Text: '{0}'", this.labelSpecifySettings.Text));

            // Takes three arguments: the title-cased cluster term, the OS-specific term for a
            // group and the plug-in's cluster terminology.
            labelClusterGroup.Text = String.Format(Resources.Wizard_SQL_labelClusterGroup, appClusterTerm, ClusterConfigWizard.OSSpecficTermForGroup, tmpWizData.CurrentPlugIn.ClusterTerminology);
            Program.Logger.Debug(String.Format("this.labelClusterGroup.Text: '{0}'", labelClusterGroup.Text));

            labelListenerName.Text = String.Format(Resources.Wizard_ClientName, appClusterTerm);
            Program.Logger.Debug(String.Format("labelListenerName.Text: '{0}'", labelListenerName.Text));

            // Set even for the AlwaysOn types, where the label was hidden earlier in this method.
            labelSharedVolume.Text = string.Format(Resources.Wizard_SQL_labelSharedVolume, tmpWizData.CurrentPlugIn.ClusterTerminology);
            Program.Logger.Debug(String.Format("labelSharedVolume.Text: '{0}'", labelSharedVolume.Text));

            // AppShortName is passed both as argument 0 and as argument 2, so the resource can
            // name the application twice.
            checkBoxAutoRegister.Text = string.Format(Resources.Auto_Register_Client_Is, ApplicationConfig.AppShortName, tmpWizData.CurrentPlugIn.ClusterTerminology, ApplicationConfig.AppShortName);
            Program.Logger.Debug(String.Format("checkBoxAutoRegister.Text: '{0}'", checkBoxAutoRegister.Text));

            //Limit the cluster group name list box from being edited.
            //This does not prevent paste from the clipboard,
            //but does prevent edit by the user.
            groupListenersBox.DropDownStyle = ComboBoxStyle.DropDownList;

            //Limit the cluster group name list box from being edited.
            //This does not prevent paste from the clipboard,
            //but does prevent edit by the user.
            clusterGroupsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            // Only logs the service name prefix. SetUIElementsToData applies the same formatted
            // prefix when it builds ServiceName.
            Program.Logger.Debug(String.Format("Setting prefix to {0}", string.Format(Resources.clusterServiceNamePrefix, ApplicationConfig.AppShortName)));
        }

        /// <summary>
        /// Overridden to catch the page being activated.
        /// </summary>
        /// <param name="e">EventArgs passed through.</param>
        internal override void PageSetActive(WizardEventArgs e)
        {
            Program.Logger.Debug(System.Reflection.MethodBase.GetCurrentMethod().ToString());
            // Adds nothing beyond logging; activation handling is left to the base class.
            base.PageSetActive(e);
        }

        /// <summary>
        /// Set the UI elements to the values that are on the Data object
        /// </summary>
        internal override void SetDataToUIElements()
        {
            Program.Logger.Debug(System.Reflection.MethodBase.GetCurrentMethod().ToString());
            // Cluster data whose AvailabilityGroups, SqlGroups or SharepointGroups collections
            // supply the group names.
            ClusterConfigData tmpData = WizardData.CurrentClusterData;

            // Set the cluster group name
            if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQLAlwaysOn || WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SharePointAlwaysOn)
            {
                // Saved choices are applied before the list is filled. Setting SelectedItem only
                // selects a name already in Items, so on the first visit, with an empty list, the
                // fill below picks the entry instead.
                if (WizardData.CurrentPlugIn.AlwaysonClientSettings != null)
                {
                    // AutoRegisterClient is restored only when a group name was saved, so on a
                    // first visit the checkbox keeps the designer's checked default.
                    if (!ClusterConfigWizardData.IsStringUninitialized(WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupName))
                    {
                        clusterGroupsComboBox.SelectedItem = WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupName;
                        checkBoxAutoRegister.Checked = WizardData.CurrentPlugIn.AlwaysonClientSettings.AutoRegisterClient;
                    }
                    if (!ClusterConfigWizardData.IsStringUninitialized(WizardData.CurrentPlugIn.AlwaysonClientSettings.SelectedGroupListener))
                    {
                        // The listener box is filled by the group selection handler, so this only
                        // takes effect when that handler has already run for the restored group.
                        this.groupListenersBox.SelectedItem = WizardData.CurrentPlugIn.AlwaysonClientSettings.SelectedGroupListener;
                    }
                }

                // The list is filled only while it is empty, so returning to the page does not
                // duplicate entries. Install lists only groups with IsInstalled false and
                // uninstall lists only those with IsInstalled true; a group in state A with
                // IsInstalled false therefore appears only when installing.
                if (this.clusterGroupsComboBox.Items.Count < 1)
                {
                    foreach (AvailabilityGroup group in tmpData.AvailabilityGroups)
                    {
                        if ((WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Install && !group.IsInstalled) ||
                            (WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Uninstall && group.IsInstalled))
                        {
                            // AlwaysOn entries show the availability group's ClusterGroup, the
                            // same field the selection handler and ValidateSelection match
                            // against.
                            this.clusterGroupsComboBox.Items.Add(group.ClusterGroup);
                        }
                    }
                    // Setting SelectedIndex from -1 to 0 raises SelectedIndexChanged, which fills
                    // the listener list for the first group. With no matching group the list stays
                    // empty and validation fails.
                    if (this.clusterGroupsComboBox.Items.Count > 0)
                        this.clusterGroupsComboBox.SelectedIndex = 0;
                }
                // The listener cannot be changed for AlwaysOn; the selection handler picks the
                // group's first listener.
                groupListenersBox.Enabled = false;
            }
            else if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQL)
            {
                // Same restore order as the AlwaysOn branch, reading from SqlClientSettings
                // instead.
                if (WizardData.CurrentPlugIn.SqlClientSettings != null)
                {
                    if (!ClusterConfigWizardData.IsStringUninitialized(WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupName))
                    {
                        clusterGroupsComboBox.SelectedItem = WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupName;
                        checkBoxAutoRegister.Checked = WizardData.CurrentPlugIn.SqlClientSettings.AutoRegisterClient;
                    }
                    if (!ClusterConfigWizardData.IsStringUninitialized(WizardData.CurrentPlugIn.SqlClientSettings.SelectedGroupListener))
                    {
                        this.groupListenersBox.SelectedItem = WizardData.CurrentPlugIn.SqlClientSettings.SelectedGroupListener;
                    }
                }
                // Depending on wether the user executed mode uninstall or install only the relevant groups are suppplied in the combobox.
                if (this.clusterGroupsComboBox.Items.Count < 1)
                {
                    // SQL entries show SqlGroup.Name, the same field the selection handler,
                    // SetUIElementsToData and ValidateSelection compare with.
                    foreach (SqlGroup group in tmpData.SqlGroups)
                    {
                        if ((WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Install && !group.IsInstalled) ||
                            (WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Uninstall && group.IsInstalled))
                        {
                            this.clusterGroupsComboBox.Items.Add(group.Name);
                            Program.Logger.Debug(String.Format("Added next item '{0}' to combobox", group.Name));
                        }
                    }
                    if (this.clusterGroupsComboBox.Items.Count > 0)
                    {
                        Program.Logger.Debug(String.Format("combobox contains {0} elements and select the first one", this.clusterGroupsComboBox.Items.Count.ToString()));
                        this.clusterGroupsComboBox.SelectedIndex = 0;
                    }
                    else
                    {
                        Program.Logger.Debug(String.Format("combobox contains {0} which is less then or equal 0 ", this.clusterGroupsComboBox.Items.Count.ToString()));
                    }
                }
                // SQL groups let the user choose among several listeners, so the box stays
                // enabled.
                groupListenersBox.Enabled = true;
            }
            else if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SharePoint)
            {
                // Unlike the other branches this uses String.IsNullOrEmpty and restores
                // AutoRegisterClient whenever the settings object exists, whether or not a group
                // was saved.
                if (WizardData.CurrentPlugIn.SharepointClientSettings != null)
                {
                    if (!String.IsNullOrEmpty(WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupName))
                    {
                        clusterGroupsComboBox.SelectedItem = WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupName;
                    }
                    if (!String.IsNullOrEmpty(WizardData.CurrentPlugIn.SharepointClientSettings.SelectedGroupListener))
                    {
                        this.groupListenersBox.SelectedItem = WizardData.CurrentPlugIn.SharepointClientSettings.SelectedGroupListener;
                    }
                    checkBoxAutoRegister.Checked = WizardData.CurrentPlugIn.SharepointClientSettings.AutoRegisterClient;
                }
                // Depending on wether the user executed mode uninstall or install only the relevant groups are suppplied in the combobox.
                if (this.clusterGroupsComboBox.Items.Count < 1)
                {
                    // SharePoint entries show SharepointGroup.Name with the same install-state
                    // filter.
                    foreach (SharepointGroup group in tmpData.SharepointGroups)
                    {
                        if ((WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Install && !group.IsInstalled) ||
                            (WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Uninstall && group.IsInstalled))
                        {
                            this.clusterGroupsComboBox.Items.Add(group.Name);
                        }
                    }
                    if (this.clusterGroupsComboBox.Items.Count > 0)
                    {
                        this.clusterGroupsComboBox.SelectedIndex = 0;
                    }
                }
                groupListenersBox.Enabled = true;
            }
        }

        /// <summary>
        /// Set the specific data on the Data Object
        /// </summary>
        /// <param name="wizEventArgs">Generation button that was hit to fire this event.</param>
        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
            Program.Logger.Debug(System.Reflection.MethodBase.GetCurrentMethod().ToString());
            // Going Back writes nothing, so changes made on this page are kept in the controls but
            // not in the settings until the user moves on another way.
            if (wizEventArgs.GeneratingButton == WizardButtons.Back)
            {
                return;
            }

            // Cluster data used to look up nodes, owners and existing agents for the chosen group.
            ClusterConfigData tmpData = WizardData.CurrentClusterData;
            
            if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQLAlwaysOn || WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SharePointAlwaysOn)
            {
                // Without a settings object nothing can be stored; the method logs an error and
                // returns, leaving the data unchanged.
                if (WizardData.CurrentPlugIn.AlwaysonClientSettings == null)
                {
                    if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SharePointAlwaysOn)
                    {
                        Program.Logger.Error("The required data for SharePoint AlwaysOn is missing, the wizard cannot continue");
                        return;
                    }
                    else
                    {
                        Program.Logger.Error("The required data for SQL AlwaysOn is missing, the wizard cannot continue");
                        return;
                    }
                }

                // A missing or uninitialized selection is stored as
                // ClusterConstants.NotAvailableStringConst rather than null or empty, so the
                // name-building steps below always have a string to concatenate.
                if (this.clusterGroupsComboBox.SelectedItem != null && !ClusterConfigWizardData.IsStringUninitialized(this.clusterGroupsComboBox.SelectedItem.ToString()))
                {
                    WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupName = this.clusterGroupsComboBox.SelectedItem.ToString();
                }
                else
                {
                    WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupName = ClusterConstants.NotAvailableStringConst;
                }

                if (this.groupListenersBox.SelectedItem != null && !ClusterConfigWizardData.IsStringUninitialized(this.groupListenersBox.SelectedItem.ToString()))
                {
                    WizardData.CurrentPlugIn.AlwaysonClientSettings.SelectedGroupListener = this.groupListenersBox.SelectedItem.ToString();
                    // ServiceName is the prefix resource formatted with AppShortName followed by
                    // the listener, so a formatted prefix P and listener L1 give PL1. The listener
                    // is read back through tmpData.WizardData right after being written.
                    WizardData.CurrentPlugIn.AlwaysonClientSettings.ServiceName = (string.Format(Resources.clusterServiceNamePrefix, ApplicationConfig.AppShortName) + tmpData.WizardData.CurrentPlugIn.AlwaysonClientSettings.SelectedGroupListener.ToString());
                }
                else
                {
                    // Without a listener the service name cannot be derived, so both fields get
                    // the placeholder.
                    WizardData.CurrentPlugIn.AlwaysonClientSettings.SelectedGroupListener = ClusterConstants.NotAvailableStringConst;
                    WizardData.CurrentPlugIn.AlwaysonClientSettings.ServiceName = ClusterConstants.NotAvailableStringConst;
                }

                // Stored for every mode, including uninstall where the checkbox is hidden.
                WizardData.CurrentPlugIn.AlwaysonClientSettings.AutoRegisterClient = checkBoxAutoRegister.Checked;

                // Pick the nodes the cluster group can fail over.
                foreach (AvailabilityGroup group in tmpData.AvailabilityGroups)
                {
                    Program.Logger.Debug(String.Format("Searcing availability: name: {0}, clustGroupName{1}", group.ClusterGroup, WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupName));
                    // Contains is a substring test and the first hit wins, so with groups AG10
                    // then AG1 listed, a selection of AG1 matches AG10. If nothing matches, Nodes
                    // and CurrentOwner keep their earlier values.
                    if (group.ClusterGroup.Contains(WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupName))
                    {
                        // Copies the node names into an array, so later changes to the group's
                        // list do not reach the settings.
                        WizardData.CurrentPlugIn.AlwaysonClientSettings.Nodes = group.NodeNames.ToArray();
                        WizardData.CurrentPlugIn.AlwaysonClientSettings.CurrentOwner = group.CurrentOwner;
                        break;
                    }
                }

                // Resource name is the prefix resource formatted with AppFullName followed by the
                // cluster group name, for example a formatted prefix R and group AG1 give RAG1.
                WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupAgentResourceName = (string.Format(Resources.clusterServiceResourcePrefix, ApplicationConfig.AppFullName)
                                                                                               + tmpData.WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupName.ToString());

                // Garladex cluster agent specific directories are set when in uninstall mode. In install mode, synce 16.2 it is executed programmatic from the wizard.
                tmpData.WizardData.CurrentPlugIn.AlwaysonClientSettings.GarladexClusterVarDir = String.Empty;
                // Both directories are cleared first, so in install mode they stay empty and only
                // the uninstall lookup below can fill them.
                tmpData.WizardData.CurrentPlugIn.AlwaysonClientSettings.GarladexClusterSysDir = String.Empty;
                // In uninstall the existing agent for this group replaces the names computed
                // above; this must come after them so the installed values take precedence.
                if (WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Uninstall)
                {
                    foreach (MSClusterGroupAgent clusterGroup in tmpData.ClusterAgents)
                    {
                        // Unlike the node lookup this is an exact, case-sensitive Equals match on
                        // the cluster group name.
                        if (clusterGroup.ClusterGroup.Equals(WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupName))
                        {
                            tmpData.WizardData.CurrentPlugIn.AlwaysonClientSettings.ServiceName = clusterGroup.BackupAgentServiceName;
                            tmpData.WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupAgentResourceName = clusterGroup.ClusterAgentServiceResource;
                            tmpData.WizardData.CurrentPlugIn.AlwaysonClientSettings.GarladexClusterVarDir = clusterGroup.GarladexClusterVarDir;
                            tmpData.WizardData.CurrentPlugIn.AlwaysonClientSettings.GarladexClusterSysDir = clusterGroup.GarladexClusterSysDir;
                            break;
                        }
                    }
                }

                // Used for debugging purposes.
                Program.Logger.Debug(String.Format("SQL AlwaysOn settings: Selected {3}: {0}; Selected Listener: {1}; Auto Register Client: {2}; Nodes: ",
                    WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupName,
                    WizardData.CurrentPlugIn.AlwaysonClientSettings.SelectedGroupListener,
                    WizardData.CurrentPlugIn.AlwaysonClientSettings.AutoRegisterClient.ToString(),
                    ClusterConfigWizard.OSSpecficTermForGroup));
                // Each failover node is logged on its own line after the summary line.
                foreach (string node in WizardData.CurrentPlugIn.AlwaysonClientSettings.Nodes)
                {
                    Program.Logger.Debug(node);
                }

                // Logs the final names after any uninstall override, so the log shows what later
                // steps will use.
                Program.Logger.Debug(String.Format("Service Name: {0}, Cluster Agent Service Resource Name: {1}, Garladex Cluster Var Dir: {2}", WizardData.CurrentPlugIn.AlwaysonClientSettings.ServiceName, WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupAgentResourceName, tmpData.WizardData.CurrentPlugIn.AlwaysonClientSettings.GarladexClusterVarDir));
            }
            else if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQL)
            {
                // Same guard as the AlwaysOn branch: it logs and returns without storing anything.
                if (WizardData.CurrentPlugIn.SqlClientSettings == null)
                {
                    Program.Logger.Error("The required data for SQL is missing, the wizard cannot continue");
                    return;
                }

                if (this.clusterGroupsComboBox.SelectedItem != null && !ClusterConfigWizardData.IsStringUninitialized(this.clusterGroupsComboBox.SelectedItem.ToString()))
                {
                    // SQL values are written through tmpData.WizardData while the guard above read
                    // WizardData directly.
                    tmpData.WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupName = this.clusterGroupsComboBox.SelectedItem.ToString();
                }
                else
                {
                    tmpData.WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupName = ClusterConstants.NotAvailableStringConst;
                }

                if (this.groupListenersBox.SelectedItem != null && !ClusterConfigWizardData.IsStringUninitialized(this.groupListenersBox.SelectedItem.ToString()))
                {
                    tmpData.WizardData.CurrentPlugIn.SqlClientSettings.SelectedGroupListener = this.groupListenersBox.SelectedItem.ToString();
                }
                else
                {
                    tmpData.WizardData.CurrentPlugIn.SqlClientSettings.SelectedGroupListener = ClusterConstants.NotAvailableStringConst;
                }

                // The checkbox state is stored even when hidden or disabled.
                tmpData.WizardData.CurrentPlugIn.SqlClientSettings.AutoRegisterClient = this.checkBoxAutoRegister.Checked;

                // There is no need to setup the group group name, because it's either initialized or selected in clusterGroupsBox_SelectedIndexChanged.
                // There is also no need to setup the IP addresses, they are set when the groups are selected in clusterGroupsBox_SelectedIndexChanged.

                // Pick the nodes the cluster group can fail over.
                foreach (SqlGroup group in tmpData.SqlGroups)
                {
                    // Substring match as in the AlwaysOn branch; the first SqlGroup whose name
                    // contains the selection supplies the nodes and disks.
                    if (group.Name.Contains(WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupName))
                    {
                        WizardData.CurrentPlugIn.SqlClientSettings.Nodes = group.NodeNames.ToArray();

                        // Loop thru the SQLGroup's ShareDisk array looking for the ShareDisk's DriveLetter that matches
                        // the current shared volume selection on the UI.
                        foreach (ShareDisk disk in group.ShareDisks)
                        {
                            // The volume box holds DriveLetter values, so an exact string match
                            // finds the disk; if none matches, ShareDisk keeps its previous value.
                            if ((sharedVolumeBox.SelectedItem != null) && (sharedVolumeBox.SelectedItem.ToString().Equals(disk.DriveLetter)))
                            {
                                // Save the full path to the SharedVolume selected by the user
                                WizardData.CurrentPlugIn.SqlClientSettings.ShareDisk = disk.DriveLetter;
                                break;
                            }
                        }
                        // Leaves the group loop after the first matching group, whether or not a
                        // disk matched.
                        break;
                    }
                }
                // Once we know which cluster group will be the recipient of the new client, we know what the service name and resource name of the new Garladex client service resource will be.
                tmpData.WizardData.CurrentPlugIn.SqlClientSettings.ServiceName = (string.Format(Resources.clusterServiceNamePrefix, ApplicationConfig.AppShortName) + tmpData.WizardData.CurrentPlugIn.SqlClientSettings.SelectedGroupListener.ToString());

                // Same prefix-plus-group scheme as the AlwaysOn resource name.
                tmpData.WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupAgentResourceName = (String.Format(Resources.clusterServiceResourcePrefix, ApplicationConfig.AppFullName)
                                                                                            + tmpData.WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupName.ToString());

                // Var directory path under the chosen disk: ShareDisk E: and group G1 give
                // E:\Program Files\Backup Agents for Cluster Groups\G1\var\. In uninstall it is
                // replaced by the installed agent's value below.
                tmpData.WizardData.CurrentPlugIn.SqlClientSettings.GarladexClusterVarDir = (tmpData.WizardData.CurrentPlugIn.SqlClientSettings.ShareDisk + "\\Program Files\\Backup Agents for Cluster Groups\\" + tmpData.WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupName + "\\var\\");

                // Garladex cluster agent specific directories are set when in uninstall mode. In install mode, synce 16.2 it is executed programmatic from the wizard.
                if (WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Uninstall)
                {
                    // Uninstall replaces the derived service name, resource name and both
                    // directories with those of the agent already installed on this group.
                    foreach (MSClusterGroupAgent clusterGroup in tmpData.ClusterAgents)
                    {
                        if (clusterGroup.ClusterGroup.Equals(WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupName))
                        {
                            tmpData.WizardData.CurrentPlugIn.SqlClientSettings.ServiceName = clusterGroup.BackupAgentServiceName;
                            tmpData.WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupAgentResourceName = clusterGroup.ClusterAgentServiceResource;
                            tmpData.WizardData.CurrentPlugIn.SqlClientSettings.GarladexClusterVarDir = clusterGroup.GarladexClusterVarDir;
                            tmpData.WizardData.CurrentPlugIn.SqlClientSettings.GarladexClusterSysDir = clusterGroup.GarladexClusterSysDir;
                            break;
                        }
                    }
                }                

                // Used for debugging purposes.
                Program.Logger.Debug(String.Format("SQL settings: Selected {0}: {1}; Selected Listener: {2}; Auto Register Client: {3}; Nodes: ",
                    ClusterConfigWizard.OSSpecficTermForGroup,
                    WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupName,
                    WizardData.CurrentPlugIn.SqlClientSettings.SelectedGroupListener,
                    WizardData.CurrentPlugIn.SqlClientSettings.AutoRegisterClient.ToString()));
                // Logs each node stored for the SQL group.
                foreach (string node in WizardData.CurrentPlugIn.SqlClientSettings.Nodes)
                {
                    Program.Logger.Debug(node);
                }

                // Logs the values after the uninstall override.
                Program.Logger.Debug(String.Format("Service Name: {0}, Cluster Agent Service Resource Name: {1}, Garladex Cluster Var Dir: {2}", WizardData.CurrentPlugIn.SqlClientSettings.ServiceName, WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupAgentResourceName, tmpData.WizardData.CurrentPlugIn.SqlClientSettings.GarladexClusterVarDir));
            }
            else if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SharePoint)
            {
                // Same guard for SharePoint settings.
                if (WizardData.CurrentPlugIn.SharepointClientSettings == null)
                {
                    Program.Logger.Error("The required data for SharePoint is missing, the wizard cannot continue");
                    return;
                }

                if (this.clusterGroupsComboBox.SelectedItem != null && !ClusterConfigWizardData.IsStringUninitialized(this.clusterGroupsComboBox.SelectedItem.ToString()))
                {
                    tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupName = this.clusterGroupsComboBox.SelectedItem.ToString();
                }
                else
                {
                    tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupName = ClusterConstants.NotAvailableStringConst;
                }

                if (this.groupListenersBox.SelectedItem != null && !ClusterConfigWizardData.IsStringUninitialized(this.groupListenersBox.SelectedItem.ToString()))
                {
                    tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.SelectedGroupListener = this.groupListenersBox.SelectedItem.ToString();
                }
                else
                {
                    tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.SelectedGroupListener = ClusterConstants.NotAvailableStringConst;
                }

                // Stored regardless of whether the checkbox is visible.
                tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.AutoRegisterClient = this.checkBoxAutoRegister.Checked;

                // There is no need to setup the group group name, because it's either initialized or selected in clusterGroupsBox_SelectedIndexChanged.
                // There is also no need to setup the IP addresses, they are set when the groups are selected in clusterGroupsBox_SelectedIndexChanged.

                // Pick the nodes the cluster group can fail over.
                foreach (SharepointGroup group in tmpData.SharepointGroups)
                {
                    // Substring match as for SQL; the first SharepointGroup whose name contains
                    // the selection is used.
                    if (group.Name.Contains(WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupName))
                    {
                        WizardData.CurrentPlugIn.SharepointClientSettings.Nodes = group.NodeNames.ToArray();

                        // Loop thru the SharePointGroup's ShareDisk array looking for the drive letter that matches
                        // the current shared volume selection on the UI.
                        bool matched = false;
                        foreach (ShareDisk disk in group.ShareDisks)
                        {
                            foreach (string driveLetter in disk.DriveLetters)
                            {
                                if ((sharedVolumeBox.SelectedItem != null) && (sharedVolumeBox.SelectedItem.ToString().Equals(driveLetter)))
                                {
                                    // Save the full path to the SharedVolume selected by the user
                                    WizardData.CurrentPlugIn.SharepointClientSettings.SharedVolume = driveLetter;
                                    matched = true;
                                    break;
                                }
                            }
                            // Stops scanning further disks once a letter matched; without a match
                            // SharedVolume keeps its previous value.
                            if (matched)
                            {
                                break;
                            }
                        }
                        // Only the first matching SharePoint group is used.
                        break;
                    }
                }
                // Once we know which cluster group will be the recipient of the new client, we know what the service name and resource name of the new Garladex client service resource will be.
                tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.ServiceName = (string.Format(Resources.clusterServiceNamePrefix, ApplicationConfig.AppShortName) + tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.SelectedGroupListener.ToString());

                tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupAgentResourceName = (String.Format(Resources.clusterServiceResourcePrefix, ApplicationConfig.AppFullName)
                    + tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupName.ToString());

                // Same var directory layout as SQL, built from SharedVolume instead of ShareDisk.
                tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.GarladexClusterVarDir = (tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.SharedVolume + "\\Program Files\\Backup Agents for Cluster Groups\\" + tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupName + "\\var\\");

                // Garladex cluster agent specific directories are set when in uninstall mode. In install mode, synce 16.2 it is executed programmatic from the wizard.
                if (WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Uninstall)
                {
                    // Uninstall overrides the derived values with those of the installed agent,
                    // matched exactly by cluster group name.
                    foreach (MSClusterGroupAgent clusterGroup in tmpData.ClusterAgents)
                    {
                        if (clusterGroup.ClusterGroup.Equals(WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupName))
                        {
                            tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.ServiceName = clusterGroup.BackupAgentServiceName;
                            tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupAgentResourceName = clusterGroup.ClusterAgentServiceResource;
                            tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.GarladexClusterVarDir = clusterGroup.GarladexClusterVarDir;
                            tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.GarladexClusterSysDir = clusterGroup.GarladexClusterSysDir;
                            break;
                        }
                    }
                }

                // Used for debugging purposes.
                Program.Logger.Debug(String.Format("SharePoint settings: Selected {0}: {1}; Selected Listener: {2}; Auto Register Client: {3}; Nodes: ",
                    ClusterConfigWizard.OSSpecficTermForGroup,
                    tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupName,
                    tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.SelectedGroupListener,
                    tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.AutoRegisterClient.ToString()));
                // Logs each failover node of the SharePoint group.
                foreach (string node in WizardData.CurrentPlugIn.SharepointClientSettings.Nodes)
                {
                    Program.Logger.Debug(node);
                }

                // Logs the final SharePoint names and var directory.
                Program.Logger.Debug(String.Format("Service Name: {0}, Cluster Agent Service Resource Name: {1}, Garladex Cluster Var Dir: {2}", tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.ServiceName, tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupAgentResourceName, tmpData.WizardData.CurrentPlugIn.SharepointClientSettings.GarladexClusterVarDir));
            }
        }

        #endregion

        #region Event Handling
        /// <summary>
        /// Validate the page and show error boxes if necessary
        /// </summary>
        /// <returns>bool indicating pass or fail.</returns>
        internal override bool ValidatePage()
        {
            Program.Logger.Debug(System.Reflection.MethodBase.GetCurrentMethod().ToString());
            // Passing true makes any failure show the error icons and a message box.
            bool result = this.ValidateSelection(true);

            #region Used for debugging purposes.
            // With ClusterConfigWizard.USE_TEST_DATA the page passes anyway; the checks above
            // still ran, so error icons may remain visible.
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                result = true;
            }
            #endregion

            return result;
        }

        /// <summary>
        /// The main validation method for the cluster group name and listener selection from the combo boxes.
        /// </summary>
        /// <param name="noneIsError">If true, then the lack of a selection is an error, 
        /// shown with an error icon and a message box. Otherwise, it is simply an informational message</param>
        /// <returns>true if the selected value is valid, false otherwise.</returns>
        protected virtual bool ValidateSelection(bool noneIsError)
        {
            Program.Logger.Debug(System.Reflection.MethodBase.GetCurrentMethod().ToString());
            // Starts true and is only ever set to false, and every check runs even after an
            // earlier failure, so all three error icons are brought up to date in one call.
            bool result = true;
            ClusterConfigWizard.IconTypes iconType = ClusterConfigWizard.IconTypes.Error;

            // With noneIsError false a failure shows an information icon and no message box.
            if (!noneIsError) { iconType = ClusterConfigWizard.IconTypes.Info; }

            // Make sure the user has selected a valid cluster group name.
            object selGroupName = this.clusterGroupsComboBox.SelectedItem;
            // An empty or uninitialized group selection fails at once, and the active-node check
            // is skipped.
            if ((null == selGroupName) || (ClusterConfigWizardData.IsStringUninitialized(selGroupName.ToString())))
            {
                this.errorProviderGroupName.Icon = Wizard.GetIcon(iconType);
                this.errorProviderGroupName.SetError(this.clusterGroupsComboBox, Resources.Invalid_Group_Name);
                Program.Logger.Error(Resources.Invalid_Group_Name);
                result = false;
            }
            else
            {
                // Check if the setup wizard has been executed on the active node.
                bool activeNode = false;
                // activeNode stays false when no group in the collection matches the selected
                // name, so an unmatched selection fails like a wrong owner.
                if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQLAlwaysOn || WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SharePointAlwaysOn)
                {
                    foreach (AvailabilityGroup group in WizardData.CurrentClusterData.AvailabilityGroups)
                    {
                        // Only perform the wizard execution test when installing or restoring the client on a cluster group.
                        if (selGroupName.ToString() == group.ClusterGroup)
                        {
                            // The owner test uses the availability group's CurrentOwner, matched
                            // by exact ClusterGroup name.
                            activeNode = IsActiveNode(group.CurrentOwner);
                            break;
                        }
                    }
                }
                else if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQL)
                {
                    foreach (SqlGroup sqlGroup in WizardData.CurrentClusterData.SqlGroups)
                    {
                        // Only perform the wizard excecution test when installing or restoring the client on a cluster group.
                        if (selGroupName.ToString() == sqlGroup.Name)
                        {
                            // Exact name match here, unlike the substring match
                            // SetUIElementsToData uses for nodes.
                            activeNode = IsActiveNode(sqlGroup.CurrentOwner);
                            break;
                        }
                        else
                        {
                            // Logs every non-matching group until the selected one is found.
                            Program.Logger.Debug(String.Format("Selected group is NOT part of SQL group. {0} != {1}", selGroupName.ToString(), sqlGroup.Name));
                        }
                    }
                }
                else if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SharePoint)
                {
                    foreach (SharepointGroup spGroup in WizardData.CurrentClusterData.SharepointGroups)
                    {
                        // Only perform the wizard execution test when installing or restoring the client on a cluster group.
                        if (selGroupName.ToString() == spGroup.Name)
                        {
                            // The SharePoint owner test works like the SQL one, using
                            // SharepointGroup.CurrentOwner.
                            activeNode = IsActiveNode(spGroup.CurrentOwner);
                            Program.Logger.Debug(String.Format("Selected SharePoint group: {0}, current owner: {1}, is active node: {2}", selGroupName.ToString(), spGroup.CurrentOwner.ToLower(), activeNode.ToString()));
                            break;
                        }
                    }
                }
                // The page fails unless this machine is the group's current owner.
                if (!activeNode)
                {
                    this.errorProviderGroupName.Icon = Wizard.GetIcon(iconType);
                    // Default verb when the option is neither Install nor Uninstall; the two known
                    // options replace it.
                    string action = Resources.Wizard_SQL_clusterConfigOption;
                    if (WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Install)
                    {
                        action = Resources.Configure_LowerCase;
                    }
                    else if (WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Uninstall)
                    {
                        action = Resources.uninstall;
                    }
                    // Only SQLAlwaysOn gets the availability-group message; SharePointAlwaysOn
                    // falls into the shared SQL and SharePoint message.
                    if (this.WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQLAlwaysOn)
                    {
                        this.errorProviderGroupName.SetError(this.clusterGroupsComboBox, String.Format(Resources.SQLAlwaysOn_AvailabilityGroup_Active_Node_Faild, action));
                        Program.Logger.Error(String.Format(Resources.SQLAlwaysOn_AvailabilityGroup_Active_Node_Faild, action));
                    }
                    else
                    {
                        this.errorProviderGroupName.SetError(this.clusterGroupsComboBox, String.Format(Resources.SQL_and_SharePoint_Passive_Node_Faild, action));
                        Program.Logger.Error(String.Format(Resources.SQL_and_SharePoint_Passive_Node_Faild, action));
                    }
                    result = false;
                }
                else
                {
                    // SetError with an empty string removes the icon left by an earlier failed
                    // validation.
                    this.errorProviderGroupName.SetError(clusterGroupsComboBox, string.Empty);
                    result = result ? true : false;
                }
            }

            // Make sure the user has selected a valid cluster group listener name.
            object selGroupListenerName = this.groupListenersBox.SelectedItem;
            // A missing or uninitialized listener fails, which also happens for AlwaysOn groups
            // whose listener list is empty.
            if ((selGroupListenerName == null) || (ClusterConfigWizardData.IsStringUninitialized(selGroupListenerName.ToString())))
            {
                this.errorProviderListener.Icon = Wizard.GetIcon(iconType);
                // Only SQLAlwaysOn gets the missing-listener message; the other types show the
                // invalid cluster network message.
                if (this.WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQLAlwaysOn)
                {
                    this.errorProviderListener.SetError(this.groupListenersBox, Resources.SQLAlwaysOn_Missing_Listener);
                }
                else
                {
                    this.errorProviderListener.SetError(this.groupListenersBox, Resources.Invalid_Cluster_Network);
                }
                result = false;
            }
            else
            {
                this.errorProviderListener.SetError(this.groupListenersBox, string.Empty);
                result = result ? true : false;
            }

            // Make sure the user has selected a valid shared volume that will be used by this plug-in.
            if (sharedVolumeBox.Visible)
            {
                object selShareVolume = this.sharedVolumeBox.SelectedItem;
                if ((selShareVolume == null) || (ClusterConfigWizardData.IsStringUninitialized(selShareVolume.ToString())))
                {
                    this.errorProviderSharedVolume.Icon = Wizard.GetIcon(iconType);
                    // A missing drive letter fails the page for SQL and SharePoint.
                    this.errorProviderSharedVolume.SetError(this.sharedVolumeBox, Resources.Invalid_File_Server_Share_Selection);
                    result = false;
                }
                else
                {
                    this.errorProviderSharedVolume.SetError(this.sharedVolumeBox, string.Empty);
                    result = result ? true : false;
                }
            }

            // Show the user an message box to correct the settings.
            if (!result && noneIsError)
            {
                // One message box covers all failures, shown only when noneIsError is true.
                MessageBox.Show(Resources.Invalid_Fields_dlg_Msg, Resources.Invalid_Fields_Dlg_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return result;
        }

        /// <summary>
        /// Validate this wizard is running on active node
        /// 
        /// This code is intentionally structured as such. It will return true if the current node (actually the language specific variant of localhost)
        /// is the same as the "active" node argments.
        /// </summary>
        /// <param name="node">Specify node</param>
        /// <returns>True if current node is the same as the "active" node, false otherwise.</returns>
        private bool IsActiveNode(string node)
        {
            // Stays false unless the comparison completes and the names match.
            bool activeNode = false;
            // Starts true and is cleared only after the comparison finishes, so any exception
            // leaves it true and the result false.
            bool errorOccured = true;
            try
            {
                // Current-culture, case-insensitive comparison with the local machine name, so
                // owner NODE1 on a machine named node1 counts as active.
                activeNode = node.Equals(Environment.MachineName.ToString(), StringComparison.CurrentCultureIgnoreCase);
                errorOccured = false;
            }
            catch (InvalidOperationException e)
            {
                Program.Logger.Error(String.Format("The name of this computer cannot be obtained, because of error: {0}", e.ToString()));
            }
            catch (ArgumentException e)
            {
                Program.Logger.Error(String.Format("Test if working on active node failed with error '{0}'.", e.ToString()));
            }
            catch (Exception e)
            {
                Program.Logger.Error(String.Format("Unhandled error when testing if Windows Cluster Configuration wizard was executed on active node. {0}", e.ToString()));
            }

            // Log the compared names when no exception has been thrown, otherwise log that the active node could not be detected.
            if (errorOccured)
            {
                // Logs the owner name lowercased when detection failed.
                Program.Logger.Error(String.Format("Exception occurred, active node '{0}' could not be detected.", node.ToLower()));
            }
            else
            {
                // Logs both names lowercased, so a mismatch can be read from the log.
                Program.Logger.Debug(String.Format("Current owner: {0}, current machine name: {1}", node.ToLower(), Environment.MachineName.ToString().ToLower()));
            }

            // False both for a different owner and for any failure in the comparison.
            return activeNode;
        }

        /// <summary>
        /// When a new cluster group name has been selected the interface the cluster group will be running needs to be updated.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">EventArgs passed through.</param>
        private void clusterGroupsBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Bound to both SelectedIndexChanged and SelectionChangeCommitted, so one user pick
            // can run it twice; each run clears and rebuilds the lists, so the result is the same.
            Program.Logger.Debug(System.Reflection.MethodBase.GetCurrentMethod().ToString());
            // Cleared before the null check, so a null selection leaves the listener list empty.
            this.groupListenersBox.Items.Clear();

            object selectedItem = this.clusterGroupsComboBox.SelectedItem;

            if (null == selectedItem)
            {
                return;
            }

            // Compared below with Equals, exact and case-sensitive, against the field that filled
            // the group list.
            string selectedGroupName = selectedItem.ToString();

            if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQLAlwaysOn || WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SharePointAlwaysOn)
            {
                // Fill the IP addresses and dns names of the current availability group to the wizard data object.
                foreach (AvailabilityGroup group in this.WizardData.CurrentClusterData.AvailabilityGroups)
                {
                    // Matches on ClusterGroup, the field SetDataToUIElements used for the list
                    // entries.
                    if (selectedGroupName.Equals(group.ClusterGroup))
                    {
                        this.groupListenersBox.Items.Clear();
                        // The first listener is selected automatically, which is the only choice
                        // available because the box is disabled for AlwaysOn.
                        if (group.Listeners.Count > 0)
                        {
                            this.groupListenersBox.Items.AddRange(group.Listeners.ToArray());
                            this.groupListenersBox.SelectedIndex = 0;
                        }
                        // Copies the group's network details into the settings as soon as the
                        // group is picked, before Next is pressed.
                        WizardData.CurrentPlugIn.AlwaysonClientSettings.IpAddresses = group.IpAddresses;
                        WizardData.CurrentPlugIn.AlwaysonClientSettings.DnsNames = group.DnsNames;
                        WizardData.CurrentPlugIn.AlwaysonClientSettings.AvailatilityGroupName = group.Name;
                        WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupNetworkName = group.ResourceNetworkName;
                        // ClusterGroupName is set here as well, so the settings match the
                        // selection even before SetUIElementsToData runs.
                        WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupName = group.ClusterGroup;
                        // Takes the group's own ServiceName; SetUIElementsToData later replaces it
                        // with the prefix plus listener, or with the placeholder.
                        WizardData.CurrentPlugIn.AlwaysonClientSettings.ServiceName = group.ServiceName;

                        break;
                    }
                }
            }
            else if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQL)
            {
                // Fill the IP addresses and dns names of the current cluster group to the wizard data object.
                foreach (SqlGroup sqlGroup in this.WizardData.CurrentClusterData.SqlGroups)
                {
                    if (selectedGroupName.Equals(sqlGroup.Name))
                    {
                        this.groupListenersBox.Items.Clear();
                        // The volume list is cleared only when a matching group is found, so a
                        // name with no match leaves the previous volumes in place.
                        this.sharedVolumeBox.Items.Clear();
                        if (sqlGroup.Listeners.Count > 0)
                        {
                            // The SQL listener box selects the first listener, and the user can
                            // change it.
                            this.groupListenersBox.Items.AddRange(sqlGroup.Listeners.ToArray());
                            this.groupListenersBox.SelectedIndex = 0;
                        }
                        foreach (ShareDisk disk in sqlGroup.ShareDisks)
                        {
                            // Use the full local path to the shared volume as the option in the combo box.
                            this.sharedVolumeBox.SelectedIndex = this.sharedVolumeBox.Items.Add(disk.DriveLetter);
                        }
                        // Network details are copied now for the later pages, without waiting for
                        // Next.
                        WizardData.CurrentPlugIn.SqlClientSettings.IpAddresses = sqlGroup.IpAddresses;
                        WizardData.CurrentPlugIn.SqlClientSettings.DnsNames = sqlGroup.DnsNames;
                        break;
                    }
                }
            }
            else if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SharePoint)
            {
                // Fill the IP addresses and dns names of the current cluster group to the wizard data object.
                foreach (SharepointGroup sharePointGroup in this.WizardData.CurrentClusterData.SharepointGroups)
                {
                    if (selectedGroupName.Equals(sharePointGroup.Name))
                    {
                        this.groupListenersBox.Items.Clear();
                        this.sharedVolumeBox.Items.Clear();
                        foreach (string listenerName in sharePointGroup.Listeners)
                        {
                            // The same add-and-select pattern leaves the last listener selected,
                            // whereas SQL selects the first.
                            this.groupListenersBox.SelectedIndex = this.groupListenersBox.Items.Add(listenerName);
                        }
                        foreach (ShareDisk disk in sharePointGroup.ShareDisks)
                        {
                            // Use the full local path to the shared volume as the option in the combo box.
                            foreach (string driverLetter in disk.DriveLetters)
                            {
                                // Every drive letter of every disk is listed, and the last one
                                // added ends up selected.
                                this.sharedVolumeBox.SelectedIndex = this.sharedVolumeBox.Items.Add(driverLetter);
                            }
                            
                        }
                        // Copies the SharePoint group's IP addresses and DNS names into the
                        // settings as soon as the group is picked.
                        WizardData.CurrentPlugIn.SharepointClientSettings.IpAddresses = sharePointGroup.IpAddresses;
                        WizardData.CurrentPlugIn.SharepointClientSettings.DnsNames = sharePointGroup.DnsNames;
                        break;
                    }
                }
            }
        }
        #endregion
        
        #region Misc Event Handling and Overrides

        /// <summary>
        /// Clean up any components being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the error providers and the tooltip; the child controls are disposed
            // through the base class's own disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Always called, so the base class cleans up even when components is null or disposing
            // is false.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelClusterGroup = new System.Windows.Forms.Label();
            this.labelListenerName = new System.Windows.Forms.Label();
            this.errorProviderGroupName = new System.Windows.Forms.ErrorProvider(this.components);
            this.toolTipAgentSettings = new System.Windows.Forms.ToolTip(this.components);
            this.checkBoxAutoRegister = new System.Windows.Forms.CheckBox();
            this.clusterGroupsComboBox = new System.Windows.Forms.ComboBox();
            this.groupListenersBox = new System.Windows.Forms.ComboBox();
            this.sharedVolumeBox = new System.Windows.Forms.ComboBox();
            this.labelSharedVolume = new System.Windows.Forms.Label();
            this.errorProviderListener = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderSharedVolume = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelSpecifySettings = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderGroupName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderListener)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSharedVolume)).BeginInit();
            this.SuspendLayout();
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
            this.LabelPageTitle.Size = new System.Drawing.Size(564, 34);
            this.LabelPageTitle.TabIndex = 0;
            this.LabelPageTitle.Text = "SQL AlwaysOn  Settings - default title";
            // 
            // LabelPageDescription
            // 
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageDescription.Location = new System.Drawing.Point(14, 47);
            this.LabelPageDescription.Size = new System.Drawing.Size(564, 23);
            this.LabelPageDescription.TabIndex = 1;
            this.LabelPageDescription.Text = Resources.Wizard_SQL_LabelPageDescription;
            // 
            // labelClusterGroup
            // 
            this.labelClusterGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelClusterGroup.Location = new System.Drawing.Point(17, 129);
            this.labelClusterGroup.Name = "labelClusterGroup";
            this.labelClusterGroup.Size = new System.Drawing.Size(257, 13);
            this.labelClusterGroup.TabIndex = 2;
            this.labelClusterGroup.Text = Resources.Wizard_SQL_labelClusterGroup;
            this.labelClusterGroup.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelListenerName
            // 
            this.labelListenerName.Location = new System.Drawing.Point(21, 155);
            this.labelListenerName.Name = "labelListenerName";
            this.labelListenerName.Size = new System.Drawing.Size(250, 13);
            this.labelListenerName.TabIndex = 4;
            this.labelListenerName.Text = Resources.Wizard_ClientName;
            this.labelListenerName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // errorProviderGroupName
            // 
            this.errorProviderGroupName.ContainerControl = this;
            // 
            // toolTipAgentSettings
            // 
            this.toolTipAgentSettings.ShowAlways = true;
            // 
            // checkBoxAutoRegister
            // 
            this.checkBoxAutoRegister.Checked = true;
            this.checkBoxAutoRegister.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoRegister.Location = new System.Drawing.Point(149, 204);
            this.checkBoxAutoRegister.Name = "checkBoxAutoRegister";
            this.checkBoxAutoRegister.Size = new System.Drawing.Size(410, 17);
            this.checkBoxAutoRegister.TabIndex = 8;
            this.checkBoxAutoRegister.Text = Resources.Auto_Register_Client_Is;
            this.checkBoxAutoRegister.UseVisualStyleBackColor = true;
            // 
            // clusterGroupsComboBox
            // 
            this.clusterGroupsComboBox.AllowDrop = true;
            this.clusterGroupsComboBox.FormattingEnabled = true;
            this.clusterGroupsComboBox.Location = new System.Drawing.Point(281, 123);
            this.clusterGroupsComboBox.Name = "clusterGroupsComboBox";
            this.clusterGroupsComboBox.Size = new System.Drawing.Size(278, 21);
            this.clusterGroupsComboBox.TabIndex = 3;
            this.clusterGroupsComboBox.SelectedIndexChanged += new System.EventHandler(this.clusterGroupsBox_SelectedIndexChanged);
            this.clusterGroupsComboBox.SelectionChangeCommitted += new System.EventHandler(this.clusterGroupsBox_SelectedIndexChanged);
            // 
            // groupListenersBox
            // 
            this.groupListenersBox.FormattingEnabled = true;
            this.groupListenersBox.Location = new System.Drawing.Point(281, 149);
            this.groupListenersBox.Name = "groupListenersBox";
            this.groupListenersBox.Size = new System.Drawing.Size(278, 21);
            this.groupListenersBox.TabIndex = 5;
            // 
            // sharedVolumeBox
            // 
            this.sharedVolumeBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sharedVolumeBox.FormattingEnabled = true;
            this.sharedVolumeBox.Location = new System.Drawing.Point(281, 175);
            this.sharedVolumeBox.Name = "sharedVolumeBox";
            this.sharedVolumeBox.Size = new System.Drawing.Size(278, 21);
            this.sharedVolumeBox.TabIndex = 7;
            // 
            // labelSharedVolume
            // 
            this.labelSharedVolume.Location = new System.Drawing.Point(23, 180);
            this.labelSharedVolume.Name = "labelSharedVolume";
            this.labelSharedVolume.Size = new System.Drawing.Size(250, 13);
            this.labelSharedVolume.TabIndex = 6;
            this.labelSharedVolume.Text = Resources.Wizard_SQL_labelSharedVolume;
            this.labelSharedVolume.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // errorProviderListener
            // 
            this.errorProviderListener.ContainerControl = this;
            // 
            // errorProviderSharedVolume
            // 
            this.errorProviderSharedVolume.ContainerControl = this;
            // 
            // labelSpecifySettings
            // 
            this.labelSpecifySettings.Location = new System.Drawing.Point(26, 104);
            this.labelSpecifySettings.Name = "labelSpecifySettings";
            this.labelSpecifySettings.Size = new System.Drawing.Size(533, 16);
            this.labelSpecifySettings.TabIndex = 9;
            this.labelSpecifySettings.Text = Resources.Wizard_VClient_labelClusterClientSettings;
            // 
            // WizardPageSqlAlwaysonSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.labelSpecifySettings);
            this.Controls.Add(this.labelSharedVolume);
            this.Controls.Add(this.sharedVolumeBox);
            this.Controls.Add(this.checkBoxAutoRegister);
            this.Controls.Add(this.labelListenerName);
            this.Controls.Add(this.labelClusterGroup);
            this.Controls.Add(this.groupListenersBox);
            this.Controls.Add(this.clusterGroupsComboBox);
            this.Name = "WizardPageSqlAlwaysonSettings";
            this.Size = new System.Drawing.Size(592, 349);
            this.Controls.SetChildIndex(this.clusterGroupsComboBox, 0);
            this.Controls.SetChildIndex(this.groupListenersBox, 0);
            this.Controls.SetChildIndex(this.labelClusterGroup, 0);
            this.Controls.SetChildIndex(this.labelListenerName, 0);
            this.Controls.SetChildIndex(this.checkBoxAutoRegister, 0);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.sharedVolumeBox, 0);
            this.Controls.SetChildIndex(this.labelSharedVolume, 0);
            this.Controls.SetChildIndex(this.labelSpecifySettings, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderGroupName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderListener)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSharedVolume)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
    }
}
