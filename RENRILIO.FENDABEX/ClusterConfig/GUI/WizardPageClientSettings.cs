/*
 * Drives a cluster wizard page that collects a client's var directory, SYSDIR directory, backup
 * network address and local port, using the settings object chosen by
 * WizardData.CurrentPlugInType. SetPlugInSpecificSettings and SetVirtualClientTypeSpecificSettings
 * fill fields that LoadPage turns into label text and control visibility. SetDataToUIElements
 * copies stored paths into the boxes, and SetUIElementsToData writes them back without trailing
 * backslashes. ValidatePage runs the var, port and SYSDIR validators, which pick checks by plug-in
 * and storage type and may create missing folders, recording each in
 * GarladexServerSettings.CreatedDirectories so DeleteCreatedFolderList can later remove the ones
 * still empty.
 */
namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Windows.Forms;
    using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;
    using RENRILIO.FENDABEX.Common;
    using RENRILIO.FENDABEX.WMI.MSCluster;
    using System.Threading;

    /// <summary>
    /// Client Settings Class.
    /// </summary>
    internal partial class WizardPageClientSettings : ClusterConfigPageBase
    {
        /// <summary>
        /// LoadPage copies this onto the SYSDIR label, text box and browse button.
        /// SetVirtualClientTypeSpecificSettings sets it true for the Failover, Federated,
        /// ProxyPhysical and ProxyVirtual client types; with any other type it stays false and
        /// those controls stay hidden.
        /// </summary>
        private bool showProxyCtrls = false;

        /// <summary>
        /// Title-cased cluster word, or the DAG term for ExchangeDAG, that LoadPage formats into
        /// the var directory label; it stays empty for plug-in types that SetPlugInSpecificSettings
        /// does not list.
        /// </summary>
        private string clusterUpper = string.Empty;
        /// <summary>
        /// Lower-case counterpart, set alongside clusterUpper by SetPlugInSpecificSettings.
        /// </summary>
        private string clusterLower = string.Empty;
        /// <summary>
        /// Extra guidance that LoadPage shows both as the note under the var box and as that box's
        /// tooltip; only ExchangeDAG and HyperV set it, so for other plug-ins the note label is
        /// blank.
        /// </summary>
        private string extraVarDirText = string.Empty;

        public WizardPageClientSettings()
        {
            // Builds the designer controls only; text and visibility that depend on the wizard
            // data are applied by LoadPage and PageSetActive.
            this.InitializeComponent();
        }

        /// <summary>
        /// Fill and return the summary info of the page.
        /// </summary>
        /// <returns>Returns the summary list in order.</returns>
        public override IList<SummarizableEntry> GetSummaryInfo()
        {
            ClusterConfigWizardData locWizData = this.WizardData;

            // Combines the wizard's server settings entries and then its node IP entries into one
            // new list, in that order; this page adds no entries of its own.
            IList<SummarizableEntry> locSummarizableEntries = new List<SummarizableEntry>();

            // Both helpers receive this page's NewLine and OptionIndent, so the entries come
            // formatted with the page's line break and indent strings.
            IList<SummarizableEntry> locPartialLIst = this.Wizard.GetServerSettingsSummaryInfo(this.NewLine, this.OptionIndent);

            foreach (SummarizableEntry locEntry in locPartialLIst)
            {
                locSummarizableEntries.Add(locEntry);
            }

            locPartialLIst = this.Wizard.GetNodeIPsSummaryInfo(this.NewLine, this.OptionIndent);

            foreach (SummarizableEntry locEntry in locPartialLIst)
            {
                locSummarizableEntries.Add(locEntry);
            }
            return locSummarizableEntries;
        }

        /// <summary>
        /// Set the title and description of the page.
        /// </summary>
        protected override void SetPageTitleAndDescription()
        {
            // The title is taken from the wizard step control's current step text rather than from
            // a resource string.
            this.TitleText = this.Wizard.WizardStepControl.WizardStepText;

            string virtualClientName = string.Empty;

            // Picks the client name from whichever settings object the plug-in type uses:
            // BackupAgentName for proxy file server, Hyper-V and DAG clients, ClusterGroupName for
            // the others. Unknown and unlisted types keep the empty string.
            switch (this.WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.Unknown:
                    break;
                case PlugIn.PlugInTypes.ProxyFileServer:
                case PlugIn.PlugInTypes.HyperV:
                case PlugIn.PlugInTypes.ExchangeDAG:
                    virtualClientName = this.WizardData.CurrentPlugIn.VirtualClientSettings.BackupAgentName;
                    break;
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    virtualClientName = this.WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupName;
                    break;
                case PlugIn.PlugInTypes.SQL:
                    virtualClientName = this.WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupName;
                    break;
                case PlugIn.PlugInTypes.SharePoint:
                    virtualClientName = this.WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupName;
                    break;

                case PlugIn.PlugInTypes.FailoverFileServer:
                case PlugIn.PlugInTypes.SAP:
                case PlugIn.PlugInTypes.Lotus:
                case PlugIn.PlugInTypes.Oracle:
                    virtualClientName = this.WizardData.CurrentPlugIn.FailoverClientSettings.ClusterGroupName;
                    break;

                default:
                    break;
            }

            // With an uninitialized name the description text and its visibility are not touched
            // here.
            if (!ClusterConfigWizardData.IsStringUninitialized(virtualClientName))
            {
                // Example: a SQL client whose ClusterGroupName is "SQLGRP" gets the description
                // resource formatted with "SQLGRP" as argument {0}.
                this.DescriptionText = string.Format(Resources.Wizard_VClient_LabelPageDescription, virtualClientName);
                this.LabelPageDescription.Visible = true;
            }
        }

        /// <summary>
        /// Use it to preparing a page to display.
        /// </summary>
        internal override void LoadPage()
        {
            // Base LoadPage runs first; every setting below is applied after it.
            base.LoadPage();

            ClusterConfigWizardData locWizData = this.WizardData;
            // Relies on clusterUpper having been set by SetPlugInSpecificSettings; if it was not,
            // the label is formatted with an empty string.
            this.labelVarDir.Text = string.Format(Resources.Wizard_ServerSettings_labelVarDir, this.clusterUpper);
            this.labelVarDirNote.Text = this.extraVarDirText;
            // Lines the note up with the left edge of the var text box so both share one column.
            this.labelVarDirNote.Left = this.textBoxVarDir.Left;
            this.labelNetBind.Text = Resources.Wizard_ServerSettings_labelNetBin;

            // Setup our help tips...
            this.toolTipClientSettings.SetToolTip(this.textBoxVarDir, this.extraVarDirText);
            // Both browse tooltips share one format and differ only in the folder resource passed
            // in (var or sysdir), alongside the application short name and the plug-in's cluster
            // terminology.
            this.toolTipClientSettings.SetToolTip(
                this.buttonBrowseVarDir,
                string.Format(Resources.Wizard_ServerSettings_buttonBrowse_ToolTip, ApplicationConfig.AppShortName, Resources.var, locWizData.CurrentPlugIn.ClusterTerminology));
            this.toolTipClientSettings.SetToolTip(
                this.buttonBrowseSysDir,
                string.Format(Resources.Wizard_ServerSettings_buttonBrowse_ToolTip, ApplicationConfig.AppShortName, Resources.sysdir, locWizData.CurrentPlugIn.ClusterTerminology));
            this.toolTipClientSettings.SetToolTip(
                this.textBoxAgentLocalPort,
                string.Format(Resources.Wizard_ServerSettings_textBoxAgentLocalPort_ToolTip, locWizData.CurrentPlugIn.ClusterTerminology));

            // SQL and SQL AlwaysOn get no SYSDIR tooltip from this method; all other plug-in types
            // do.
            if (locWizData.CurrentPlugInType != PlugIn.PlugInTypes.SQL && locWizData.CurrentPlugInType != PlugIn.PlugInTypes.SQLAlwaysOn)
            {
                this.toolTipClientSettings.SetToolTip(this.textBoxSysDir, Resources.Wizard_ServerSettings_textBoxSysDir);
            }

            this.toolTipClientSettings.SetToolTip(this.labelNetBind, Resources.Wizard_ServerSettings_labelNetBin_ToolTip);
            this.toolTipClientSettings.SetToolTip(this.comboBoxAvailableNetworks, Resources.Wizard_ServerSettings_labelNetBin_ToolTip);

            // Ctrl should be visible only for the proxy client.
            this.labelSysDir.Visible = this.showProxyCtrls;
            this.textBoxSysDir.Visible = this.showProxyCtrls;
            this.buttonBrowseSysDir.Visible = this.showProxyCtrls;

            // Runs textBoxVarDir_TextChanged after each successful validation of the var box,
            // which may fill an empty SYSDIR from the var path's parent and deletes empty folders
            // created by earlier checks.
            this.textBoxVarDir.Validated += this.textBoxVarDir_TextChanged;

            // DropDownList lets the user only pick listed items, so the combo's Text is either the
            // Default entry or one of the IP addresses; SetUIElementsToData relies on comparing it
            // with Resources.Default.
            this.comboBoxAvailableNetworks.DropDownStyle = ComboBoxStyle.DropDownList;

            // Kept hidden, which makes ValidateAgentLocalPortNumber return true at once and makes
            // SetUIElementsToData skip storing the port.
            this.textBoxAgentLocalPort.Visible = false;

            // Browse buttons are hidden when ServerCoreOption is NotApplicable or
            // ServerCoreAndGuiMgmt; for any other option each button keeps the visibility it
            // already has, so the SYSDIR button still follows showProxyCtrls.
            if (ClusterConfigWizard.ServerCoreOption == ClusterConfigWizard.ServerCoreOptions.NotApplicable ||
                ClusterConfigWizard.ServerCoreOption == ClusterConfigWizard.ServerCoreOptions.ServerCoreAndGuiMgmt)
            {
                this.buttonBrowseVarDir.Visible = false;
                this.buttonBrowseSysDir.Visible = false;
            }
            else
            {
                this.buttonBrowseVarDir.Visible = this.buttonBrowseVarDir.Visible;
                this.buttonBrowseSysDir.Visible = this.buttonBrowseSysDir.Visible;
            }

            // Every plug-in type listed hides the backup network label and combo; only Unknown and
            // unlisted types keep them visible. A hidden combo stays on the Default entry that
            // PopulateNetworks selects, so NetBinIP ends up empty for those plug-ins.
            switch (this.WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.FailoverFileServer:
                case PlugIn.PlugInTypes.ProxyFileServer:
                case PlugIn.PlugInTypes.HyperV:
                case PlugIn.PlugInTypes.ExchangeDAG:
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                case PlugIn.PlugInTypes.SQL:
                case PlugIn.PlugInTypes.SAP:
                case PlugIn.PlugInTypes.SharePoint:
                case PlugIn.PlugInTypes.Lotus:
                case PlugIn.PlugInTypes.Oracle:
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    this.labelNetBind.Visible = false;
                    this.comboBoxAvailableNetworks.Visible = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Keep page specific setting for PageSetActive event.
        /// </summary>
        /// <param name="e">Specifies event parameter.</param>
        internal override void PageSetActive(WizardEventArgs e)
        {
            // Rebuilt on every activation so the list matches the current plug-in's IP addresses.
            this.PopulateNetworks();

            ClusterConfigWizardData locWizData = this.WizardData;

            // Both server labels are made visible first and hidden again only when neither a
            // server name nor an IP is known.
            this.labelGarladexServerName.Visible = true;
            this.labelGarladexServer.Visible = true;

            if (this.WizardData.GarladexServerSettings != null)
            {
                // Removes directories that earlier validation runs created and that are still
                // empty, so returning to this page does not leave behind empty folders from a path
                // the user abandoned.
                this.DeleteCreatedFolderList(this.WizardData.GarladexServerSettings.CreatedDirectories);
            }

            if (!ClusterConfigWizardData.IsStringUninitialized(locWizData.GarladexServerSettings.GarladexServerName))
            {
                this.labelGarladexServerName.Text = locWizData.GarladexServerSettings.GarladexServerName;
            }
            else if (!ClusterConfigWizardData.IsStringUninitialized(locWizData.GarladexServerSettings.GarladexServerIP))
            {
                this.labelGarladexServerName.Text = locWizData.GarladexServerSettings.GarladexServerIP;
            }
            else
            {
                this.labelGarladexServerName.Visible = false;
                this.labelGarladexServer.Visible = false;
            }

            // Clears the three error texts so messages from a previous visit do not show before
            // the user validates again.
            this.errorProviderAgentLocalPort.SetError(this.textBoxAgentLocalPort, string.Empty);
            this.errorProviderVarDir.SetError(this.textBoxVarDir, string.Empty);
            this.errorProviderSysDir.SetError(this.textBoxSysDir, string.Empty);

            // Base activation runs last, after this page's controls are refreshed.
            base.PageSetActive(e);
        }

        /// <summary>
        /// Populate the LAN network drop down list.
        /// </summary>
        private void PopulateNetworks()
        {
            Program.Logger.Debug(MethodBase.GetCurrentMethod().ToString());
            // Clearing first keeps repeated activations from stacking duplicate entries.
            if (this.comboBoxAvailableNetworks.Items.Count != 0)
            {
                this.comboBoxAvailableNetworks.Items.Clear();
            }

            List<string> availableNetworks = null;
            PlugIn locPlugIn = this.WizardData.CurrentPlugIn;
            ClientSettingsBase locBaseClient = null;

            // Chooses which client settings supply the IP list; proxy file server, Hyper-V and DAG
            // leave locBaseClient null, as do Unknown and unlisted types, and then only the
            // Default entry is offered.
            switch (this.WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.Unknown:
                    break;
                case PlugIn.PlugInTypes.FailoverFileServer:
                case PlugIn.PlugInTypes.SAP:
                case PlugIn.PlugInTypes.Lotus:
                case PlugIn.PlugInTypes.Oracle:
                    locBaseClient = locPlugIn.FailoverClientSettings;
                    break;
                case PlugIn.PlugInTypes.ProxyFileServer:
                case PlugIn.PlugInTypes.HyperV:
                case PlugIn.PlugInTypes.ExchangeDAG:
                    // nothing to do here.
                    break;
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    locBaseClient = locPlugIn.AlwaysonClientSettings;
                    break;
                case PlugIn.PlugInTypes.SQL:
                    locBaseClient = locPlugIn.SqlClientSettings;
                    break;
                case PlugIn.PlugInTypes.SharePoint:
                    locBaseClient = locPlugIn.SharepointClientSettings;
                    break;
                 default:
                    break;
            }

            // Copy the networks associated with this network group resource
            if (locBaseClient != null)
            {
                // An empty IpAddresses list is treated like no list, so availableNetworks stays
                // null.
                if (locBaseClient.IpAddresses.Count > 0)
                {
                    availableNetworks = locBaseClient.IpAddresses; 
                }
            }

            // Default is always entry 0 and selected, so with no addresses the combo shows Default
            // and is disabled; SetUIElementsToData maps that entry to an empty NetBinIP.
            this.comboBoxAvailableNetworks.Items.Add(Resources.Default);
            this.comboBoxAvailableNetworks.SelectedIndex = 0;

            if (availableNetworks == null || availableNetworks.Count == 0)
            {
                this.comboBoxAvailableNetworks.Enabled = false;
                Program.Logger.Debug("availableNetworks == null");
            }
            else
            {
                // The addresses follow Default in list order; in this branch Count is positive, so
                // the combo is enabled.
                this.comboBoxAvailableNetworks.Items.AddRange(availableNetworks.ToArray());
                this.comboBoxAvailableNetworks.Enabled = availableNetworks.Count > 0;
            }
        }

        /// <summary>
        /// Set virtual client specific settings of the page.
        /// </summary>
        protected override void SetVirtualClientTypeSpecificSettings()
        {
            ClusterConfigWizardData locWizData = this.WizardData;

            // Failover and Federated clients also relabel the SYSDIR prompt; the two proxy types
            // only turn the SYSDIR controls on. Other client types leave showProxyCtrls as it was.
            switch (locWizData.VirtualClientType)
            {
            case ClusterConfigWizard.VirtualClientTypes.Failover:
            case ClusterConfigWizard.VirtualClientTypes.Federated:
                this.labelSysDir.Text = Resources.Select_Sysdir_Location;

                this.showProxyCtrls = true;
                break;
            case ClusterConfigWizard.VirtualClientTypes.ProxyPhysical:
            case ClusterConfigWizard.VirtualClientTypes.ProxyVirtual:
                this.showProxyCtrls = true;
                break;
            }
        }

        /// <summary>
        /// Set PlugIn specific settings of the page.
        /// </summary>
        protected override void SetPlugInSpecificSettings()
        {
            ClusterConfigWizardData locWizData = this.WizardData;

            // The current culture's TextInfo is used for ToTitleCase, so a Cluster resource of
            // "cluster" gives "Cluster" as the upper form and "cluster" as the lower form.
            TextInfo locTI = Thread.CurrentThread.CurrentCulture.TextInfo;

            switch (locWizData.CurrentPlugInType)
            {
            case PlugIn.PlugInTypes.FailoverFileServer:
            case PlugIn.PlugInTypes.ProxyFileServer:
            case PlugIn.PlugInTypes.SQLAlwaysOn:
            case PlugIn.PlugInTypes.SQL:
            case PlugIn.PlugInTypes.SAP:
            case PlugIn.PlugInTypes.SharePoint:
            case PlugIn.PlugInTypes.Lotus:
            case PlugIn.PlugInTypes.Oracle:
            case PlugIn.PlugInTypes.SharePointAlwaysOn:
                this.clusterUpper = locTI.ToTitleCase(Resources.Cluster);
                this.clusterLower = Resources.Cluster.ToLower();
                break;

            // Exchange DAG uses its own terminology unchanged for both forms and builds the var
            // note from the plug-in's cluster terminology.
            case PlugIn.PlugInTypes.ExchangeDAG:
                this.clusterUpper = Resources.Cluster_DAG_Terminology;
                this.clusterLower = Resources.Cluster_DAG_Terminology;
                this.extraVarDirText = string.Format(Resources.Wizard_ServerSettings_extraVarDirText_ExchDAG, locWizData.CurrentPlugIn.ClusterTerminology);
                break;

            case PlugIn.PlugInTypes.HyperV:
                this.clusterUpper = locTI.ToTitleCase(Resources.Cluster);
                this.clusterLower = Resources.Cluster.ToLower();

                // Read here but consulted only after the storage-type note is built, so an RCT
                // selection replaces that note.
                ClusterConfigWizard.ConfigSelection locConfigSelection = this.WizardData.ConfigSelection;

                // SMB storage names the SMB share in the note; any other storage type names CSV.
                if (locWizData.CurrentClusterData.StorageType == ClusterStorageType.SMB)
                {
                    this.extraVarDirText = string.Format(Resources.Wizard_ServerSettings_extraVarDirText_HyperV, Resources.SMB_share, locWizData.CurrentPlugIn.ClusterTerminology);
                }
                else
                {
                    this.extraVarDirText = string.Format(Resources.Wizard_ServerSettings_extraVarDirText_HyperV, Resources.StorageType_CSV, locWizData.CurrentPlugIn.ClusterTerminology);
                }

                // HyperV SMB - RCT seems to use VM's shared folder, currently non-Clustered without CSV but maybe they will extend this late.
                if (locConfigSelection == ClusterConfigWizard.ConfigSelection.RCT)
                {
                    // Runs after the storage-type choice, so with RCT the shared-folder wording
                    // wins whatever StorageType is; an SMB cluster with RCT ends with the
                    // Storage_Shared_Folder text.
                    this.extraVarDirText = string.Format(Resources.Wizard_ServerSettings_extraVarDirText_HyperV, Resources.Storage_Shared_Folder, locWizData.CurrentPlugIn.ClusterTerminology);
                }

                break;
            }
        }

        /// <summary>
        /// Set user altered settings to UI elements.
        /// </summary>
        internal override void SetDataToUIElements()
        {
            // Copies the stored var directory from the settings object for the plug-in type; SQL
            // AlwaysOn and SharePoint AlwaysOn also restore the port, and Unknown or unlisted
            // types leave the boxes unchanged.
            switch (this.WizardData.CurrentPlugInType)
            {
            case PlugIn.PlugInTypes.SQL:
                this.textBoxVarDir.Text = this.WizardData.CurrentPlugIn.SqlClientSettings.GarladexClusterVarDir;
                break;
            case PlugIn.PlugInTypes.SQLAlwaysOn:
            case PlugIn.PlugInTypes.SharePointAlwaysOn:
                this.textBoxVarDir.Text = this.WizardData.CurrentPlugIn.AlwaysonClientSettings.GarladexClusterVarDir;
                this.textBoxAgentLocalPort.Text = this.WizardData.CurrentPlugIn.AlwaysonClientSettings.ServerPort;
                break;
            case PlugIn.PlugInTypes.SharePoint:
                this.textBoxVarDir.Text = this.WizardData.CurrentPlugIn.SharepointClientSettings.GarladexClusterVarDir;
                break;

            case PlugIn.PlugInTypes.FailoverFileServer:
            case PlugIn.PlugInTypes.SAP:
            case PlugIn.PlugInTypes.Lotus:
            case PlugIn.PlugInTypes.Oracle:
                this.textBoxVarDir.Text = this.WizardData.CurrentPlugIn.FailoverClientSettings.GarladexClusterVarDir;
                break;

            case PlugIn.PlugInTypes.ExchangeDAG:
                this.textBoxVarDir.Text = this.WizardData.CurrentPlugIn.VirtualClientSettings.GarladexClusterVarDir;
                break;
            case PlugIn.PlugInTypes.ProxyFileServer:
            case PlugIn.PlugInTypes.HyperV:
                this.textBoxVarDir.Text = this.WizardData.CurrentPlugIn.VirtualClientSettings.GarladexClusterVarDir;
                break;
            }

            // SetDataToUiElements is called after LoadPage from OnShowPage of Wizard dialog,
            // check if textBoxVarDir is not empty as validation on results of creating folders.
            if (!ClusterConfigWizardData.IsStringUninitialized(this.textBoxVarDir.Text))
            {
                // Direct call with a fresh EventArgs, since the handler ignores its arguments; it
                // may fill SYSDIR from the var path's parent and removes empty folders created by
                // earlier validation.
                EventArgs locEventArgs = new EventArgs();
                this.textBoxVarDir_TextChanged(this, locEventArgs);
            }
        }

        /// <summary>
        /// Get user altered settings from UI elements to wizard data.
        /// </summary>
        /// <param name="wizEventArgs">Specifies event parameter.</param>
        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object)")]
        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
            // Stores the SYSDIR text as typed on the server settings, while the per-plug-in copies
            // below lose their trailing backslashes.
            this.WizardData.GarladexServerSettings.GarladexSysDir = this.textBoxSysDir.Text;

            // Backup network binding IP address
            this.WizardData.GarladexServerSettings.NetBinIP = string.Empty;
            // NetBinIP stays empty unless a real address is chosen; the Default entry, whose text
            // equals Resources.Default, leaves it empty.
            if (!ClusterConfigWizardData.IsStringUninitialized(this.comboBoxAvailableNetworks.Text) &&
                !(this.comboBoxAvailableNetworks.Text.Equals(Resources.Default)))
            {
                this.WizardData.GarladexServerSettings.NetBinIP = this.comboBoxAvailableNetworks.Text;

                Program.Logger.Debug(string.Format("Selected net bind address: {0}", this.WizardData.GarladexServerSettings.NetBinIP));
            }

            // Each branch stores both paths without trailing backslashes; TrimEnd strips all of
            // them, so "\\srv\share\var\" becomes "\\srv\share\var" and a drive root "E:\" becomes
            // "E:". Unknown and unlisted types store nothing here.
            switch (this.WizardData.CurrentPlugInType)
            {
            case PlugIn.PlugInTypes.SQL:
                // Remove trailing '\'
                this.WizardData.CurrentPlugIn.SqlClientSettings.GarladexClusterVarDir = this.textBoxVarDir.Text.TrimEnd('\\');

                // Remove trailing '\'
                this.WizardData.CurrentPlugIn.SqlClientSettings.GarladexClusterSysDir = this.textBoxSysDir.Text.TrimEnd('\\');
                break;
            case PlugIn.PlugInTypes.SQLAlwaysOn:
            case PlugIn.PlugInTypes.SharePointAlwaysOn:
                // Remove trailing '\'
                this.WizardData.CurrentPlugIn.AlwaysonClientSettings.GarladexClusterVarDir = this.textBoxVarDir.Text.TrimEnd('\\');

                // Remove trailing '\'
                this.WizardData.CurrentPlugIn.AlwaysonClientSettings.GarladexClusterSysDir = this.textBoxSysDir.Text.TrimEnd('\\');
                break;
            case PlugIn.PlugInTypes.SharePoint:
                // Remove trailing '\'
                this.WizardData.CurrentPlugIn.SharepointClientSettings.GarladexClusterVarDir = this.textBoxVarDir.Text.TrimEnd('\\');

                // Remove trailing '\'
                this.WizardData.CurrentPlugIn.SharepointClientSettings.GarladexClusterSysDir = this.textBoxSysDir.Text.TrimEnd('\\');
                break;

            case PlugIn.PlugInTypes.FailoverFileServer:
            case PlugIn.PlugInTypes.SAP:
            case PlugIn.PlugInTypes.Lotus:
            case PlugIn.PlugInTypes.Oracle:
                // Remove trailing '\'
                this.WizardData.CurrentPlugIn.FailoverClientSettings.GarladexClusterVarDir = this.textBoxVarDir.Text.TrimEnd('\\');

                // Remove trailing '\'
                this.WizardData.CurrentPlugIn.FailoverClientSettings.GarladexClusterSysDir = this.textBoxSysDir.Text.TrimEnd('\\');
                break;
            case PlugIn.PlugInTypes.ProxyFileServer:
            case PlugIn.PlugInTypes.HyperV:
            case PlugIn.PlugInTypes.ExchangeDAG:
                // For proxy file server, Hyper-V and DAG clients both paths go to
                // VirtualClientSettings.
                this.WizardData.CurrentPlugIn.VirtualClientSettings.GarladexClusterVarDir = this.textBoxVarDir.Text.TrimEnd('\\');

                // Remove trailing '\'
                this.WizardData.CurrentPlugIn.VirtualClientSettings.GarladexClusterSysDir = this.textBoxSysDir.Text.TrimEnd('\\');

                break;
            default:
                break;
            }

            // Client Local Port 
            if (this.textBoxAgentLocalPort.Visible)
            {
                // Stored only while the port box is visible; LoadPage hides it, so in that flow
                // GarladexAgentLocalPortNumber is left unchanged.
                this.WizardData.GarladexServerSettings.GarladexAgentLocalPortNumber = this.textBoxAgentLocalPort.Text;
            }
        }

        /// <summary>
        /// Use it to validate a page.
        /// </summary>
        /// <returns>Returns true on successful validation, otherwise false.</returns>
        internal override bool ValidatePage()
        {
            // The &= form always evaluates its right side, so all three validators run and each
            // updates its own error icon even after an earlier one fails; only
            // ValidateAgentLocalPortNumber checks whether its control is visible.
            Boolean locPageIsValid = true;

            locPageIsValid &= ValidateVarDir();
            locPageIsValid &= ValidateAgentLocalPortNumber();
            locPageIsValid &= ValidateSysDir();

            if (!locPageIsValid)
            {
                // One warning box covers every failure; the reason for each field is shown by its
                // error provider.
                MessageBox.Show(Resources.Invalid_Fields_dlg_Msg, Resources.Invalid_Fields_Dlg_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Test data forces success only after the validators and the message box have run, so
            // folders may still be created and the warning still shown.
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                locPageIsValid = true;
            }

            return locPageIsValid;
        }

        /// <summary>
        /// Shows a folder picker rooted at the desktop with a new-folder button and writes the
        /// chosen path into destination only on OK, leaving it unchanged on cancel; the returned
        /// result lets callers tell the two apart.
        /// </summary>
        protected virtual DialogResult ShowBrowserDlg(string description, ref string destination)
        {
            ClusterConfigWizard locCcwRef = this.Wizard;
            ClusterConfigWizardData locWizDataRef = this.WizardData;

            FolderBrowserDialog locDlg = new FolderBrowserDialog();

            locDlg.Description = description;
            locDlg.ShowNewFolderButton = true;
            locDlg.RootFolder = Environment.SpecialFolder.Desktop;

            // Only Hyper-V preselects a folder: SMB storage starts from the current var text,
            // other storage types from the selected cluster mount point, each only when that value
            // is non-empty.
            if (locWizDataRef.CurrentPlugInType == PlugIn.PlugInTypes.HyperV)
            {
                if (locWizDataRef.CurrentClusterData.StorageType == ClusterStorageType.SMB)
                {
                    if (!string.IsNullOrEmpty(this.textBoxVarDir.Text))
                    {
                        locDlg.SelectedPath = this.textBoxVarDir.Text;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(locWizDataRef.CurrentClusterData.SelectedClusterMountPoint))
                    {
                        locDlg.SelectedPath = locWizDataRef.CurrentClusterData.SelectedClusterMountPoint;
                    }
                }
            }

            DialogResult locResult = locDlg.ShowDialog();

            if (locResult == DialogResult.OK)
            {
                destination = locDlg.SelectedPath;
            }

            return locResult;
        }

        /// <summary>
        /// Validate the text box entry of Var directory prompt for the correct path.
        /// Sets the error message along with the Error provider if entry is invalid.
        /// </summary>
        /// <returns>Return true if valid; else false.</returns>
        protected virtual bool ValidateVarDir()
        {
            // The wait cursor is shown while the chosen validator runs, since several of them
            // touch the file system or the network.
            bool valid = false;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // Dispatches by plug-in type; Unknown and unlisted types return false without setting
            // any error text, because valid starts false.
            switch (this.WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.ExchangeDAG:
                    valid = this.ValidateVarDirForExchangeDAG();
                    break;
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    valid = this.ValidateVarDirSQLAlwaysOn();
                    break;
                // SQL first applies the general file-system checks and only then requires the path
                // to be on the SQL shared disk, a step that can also create the folder.
                case PlugIn.PlugInTypes.SQL:
                    valid = this.ValidateVarDirForFileSystem();
                    if (valid)
                        valid = this.ValidateTextBoxForSharedDrive(this.textBoxVarDir, this.errorProviderVarDir);
                    break;
                case PlugIn.PlugInTypes.FailoverFileServer:
                case PlugIn.PlugInTypes.ProxyFileServer:
                case PlugIn.PlugInTypes.SAP:
                case PlugIn.PlugInTypes.Lotus:
                case PlugIn.PlugInTypes.Oracle:
                    valid = this.ValidateVarDirForFileSystem();
                    break;
                case PlugIn.PlugInTypes.SharePoint:
                    valid = this.ValidateVarDirSharepoint();
                    break;
                // Hyper-V picks by cluster storage type: SMB uses the SMB-share check only when
                // StorageSubType is also SMB and the mount-point check otherwise, CSV uses the
                // mount-point check, and CSV_SMB decides by whether the typed path is UNC. Any
                // other storage type leaves valid false.
                case PlugIn.PlugInTypes.HyperV:
                    if (this.WizardData.CurrentClusterData.StorageType == ClusterStorageType.SMB)
                    {
                        if (this.WizardData.StorageSubType == ClusterConfigWizardData.Win12StorageType.SMB)
                        {
                            valid = this.ValidateVarDirForHyperVSMB();
                        }
                        else
                        {
                            valid = this.ValidateVarDirForHyperV();   
                        }
                    }
                    else if (this.WizardData.CurrentClusterData.StorageType == ClusterStorageType.CSV)
                    {
                        valid = this.ValidateVarDirForHyperV();
                    }
                    else if (this.WizardData.CurrentClusterData.StorageType == ClusterStorageType.CSV_SMB)
                    {
                        if (NativeMethods.PathIsUNC(this.textBoxVarDir.Text))
                        {
                            valid = this.ValidateVarDirForHyperVSMB();
                        }
                        else
                        {
                            valid = this.ValidateVarDirForHyperV();
                        }
                    }
                    else
                    {
                        // NOTE: We should never validate a link not matching our storage type picked in cluster UI
                    }
                    break;
                default:
                    break;
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            return valid;
        }

        /// <summary>
        /// Accepts the path in textBoxEntry only when it lies on the SQL shared disk, then makes
        /// sure it exists, creating it and its parents if needed, and shows the outcome on
        /// errorProvider as an error or check-mark icon.
        /// </summary>
        private bool ValidateTextBoxForSharedDrive(TextBox textBoxEntry, ErrorProvider errorProvider)
        {
            String errorProviderMsg = string.Empty;
            Boolean isValid = false;
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(textBoxEntry.Text);
                DriveInfo driveInfo = new DriveInfo(directoryInfo.Root.FullName);

                Program.Logger.Debug(string.Format("Testing directory {0} drive name {1} and share disk selected {2}",
                    directoryInfo.ToString(), driveInfo.Name.TrimEnd('\\'), WizardData.CurrentPlugIn.SqlClientSettings.ShareDisk.TrimEnd('\\')));

                // Example: entry "E:\sql\var" gives root "E:\" and drive name "E:"; with ShareDisk
                // "E:\" both trimmed sides are "E:", so the path counts as on the share. This
                // equality is an ordinal, case-sensitive test.
                isValid = driveInfo.Name.TrimEnd('\\') == WizardData.CurrentPlugIn.SqlClientSettings.ShareDisk.TrimEnd('\\');

                // When the drive names differ the entry still passes if its text begins with
                // ShareDisk compared without regard to case; otherwise the not-on-share message is
                // kept.
                if (!isValid && !directoryInfo.ToString().StartsWith(
                    WizardData.CurrentPlugIn.SqlClientSettings.ShareDisk,
                    StringComparison.CurrentCultureIgnoreCase))
                {
                    errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_NotOnShare;
                }
                else
                {
                    isValid = true;
                    errorProviderMsg = string.Empty;
                }
            }
            catch (ArgumentException)
            {
                // A path that DirectoryInfo or DriveInfo rejects with ArgumentException is
                // reported with the same not-on-share message.
                errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_NotOnShare;
                isValid = false;
            }
            // Only an accepted path reaches the folder steps: an existing folder passes as it is,
            // a missing one passes only if CreateFolder can create it and its parents.
            if (isValid && Directory.Exists(textBoxEntry.Text))
            {
                isValid = true;
            }
            else if (isValid)
            {
                isValid = CreateFolder(textBoxEntry.Text, ref errorProviderMsg);
            }

            if (!isValid)
            {
                // Failure shows the error icon with the message; success switches to the
                // check-mark icon and clears the text.
                errorProvider.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                errorProvider.SetError(textBoxEntry, errorProviderMsg);
                Program.Logger.Error(errorProviderMsg);
            }
            else
            {
                errorProvider.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                errorProvider.SetError(textBoxEntry, string.Empty);
            }

            return isValid;
        }

        /// <summary>
        /// Validate the text box entry of Var directory prompt for the correct path.
        /// Sets the error message along with the Error provider if entry is invalid.
        /// </summary>
        /// <returns>Return true if valid; else false.</returns>
        private bool ValidateVarDirSQLAlwaysOn()
        {
            // AlwaysOn var check, used for SQL and SharePoint AlwaysOn: the general file-system
            // checks come first, then per-node folders, on a share or on each node's local disk
            // depending on the path form.
            Program.Logger.Debug(MethodBase.GetCurrentMethod().ToString());
            bool validated = this.ValidateVarDirForFileSystem();

            string errorProviderMsg = string.Empty;
            // A failed base check, or test data mode, returns at once without the per-node steps.
            if (!validated || ClusterConfigWizard.USE_TEST_DATA)
            {
                return validated;
            }

            // For a network path one subfolder per node in WizardData.ClusterNodes is created
            // under it, so "\\srv\share\var" gets "\\srv\share\var\NODE1" and so on; the result is
            // returned without further checks.
            if (NativeMethods.PathIsNetworkPath(this.textBoxVarDir.Text))
            {
                validated = this.CreateSubFoldersOnAllNodes(this.textBoxVarDir.Text, ref errorProviderMsg);
                
                Program.Logger.Debug(string.Format(
                "Var folder is on share drive '{0}', so subfolders for nodes were created.", this.textBoxVarDir.Text));
                
                return validated;
            }

            List<string> errorProviderMsgs = new List<string>();
            // For a local path every node in AlwaysonClientSettings.Nodes must have the folder
            // under its administrative share with no cid file already in it; missing folders are
            // created.
            validated = this.NodeFolderValidation(
                this.textBoxVarDir.Text,
                new List<string> { ClusterConstants.cidFile },
                this.WizardData.CurrentPlugIn.AlwaysonClientSettings.Nodes,
                ref errorProviderMsgs);

            if (!validated)
            {
                // Messages from all nodes are joined with "; ", so a failure on two nodes shows
                // both reasons in one tooltip.
                errorProviderMsg = string.Join("; ", errorProviderMsgs.ToArray());

                this.errorProviderVarDir.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderVarDir.SetError(this.textBoxVarDir, errorProviderMsg);

                Program.Logger.Error(errorProviderMsg);
            }
            else
            {
                this.errorProviderVarDir.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                this.errorProviderVarDir.SetError(this.textBoxVarDir, string.Empty);
            }

            return validated;
        }

        /// <summary>
        /// Checks a SYSDIR on a local path: for SQL it first accepts a folder on the SQL shared
        /// disk, otherwise every node must have the folder under its administrative share, created
        /// if missing. Network paths return false at once without touching the error text; the
        /// caller sets it.
        /// </summary>
        private bool ValidateSysDirForLocalFolder()
        {
            Program.Logger.Debug(MethodBase.GetCurrentMethod().ToString());
            bool validated = false;
            String errorProviderMsg = string.Empty;

            if (NativeMethods.PathIsNetworkPath(this.textBoxSysDir.Text))
            {
                return validated;
            }

            // Nodes stay empty for types other than SQL and SQL AlwaysOn; NodeFolderValidation
            // then has no node to check and returns true once its path checks pass.
            string[] nodes = new string[] { };
            bool checkSqlSharedFolder = false;
            switch (this.WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.SQL:
                    nodes = this.WizardData.CurrentPlugIn.SqlClientSettings.Nodes;
                    checkSqlSharedFolder = true;
                    break;
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                    nodes = this.WizardData.CurrentPlugIn.AlwaysonClientSettings.Nodes;
                    break;
                default:
                    break;
            }

            // A failed shared-disk check has already set an error on the SYSDIR box, but the
            // per-node check below still runs and its result decides the final icon.
            if (checkSqlSharedFolder)
                validated = this.ValidateTextBoxForSharedDrive(this.textBoxSysDir, this.errorProviderSysDir);
            if (validated)
                return validated;

            List<string> errorProviderMsgs = new List<string>();
            // No file names are passed, so existing node folders are accepted as they are and only
            // missing ones must be created.
            validated = this.NodeFolderValidation(
                this.textBoxSysDir.Text,
                new List<string>(),
                nodes,
                ref errorProviderMsgs);

            if (!validated)
            {
                errorProviderMsg = string.Join("; ", errorProviderMsgs.ToArray());

                this.errorProviderSysDir.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderSysDir.SetError(this.textBoxSysDir, errorProviderMsg);

                Program.Logger.Error(errorProviderMsg);
            }
            else
            {
                this.errorProviderSysDir.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                this.errorProviderSysDir.SetError(this.textBoxSysDir, string.Empty);
            }

            return validated;
        }

        /// <summary>
        /// Maps a local path onto each node's administrative share and checks it there: existing
        /// folders must not hold any of the listed files, and missing ones are created. All nodes
        /// are visited even after a failure, so errorProviderMsgs collects every reason.
        /// </summary>
        private Boolean NodeFolderValidation(
            string folder,
            List<string> files,
            string[] nodes,
            ref List<string> errorProviderMsgs)
        {
            Program.Logger.Debug(MethodBase.GetCurrentMethod().ToString());
            bool validated = true;

            // Only a local drive path is accepted; empty or uninitialized text, network paths and
            // anything starting with two backslashes fail without adding a message.
            if (ClusterConfigWizardData.IsStringUninitialized(folder) ||
                NativeMethods.PathIsNetworkPath(folder) ||
                folder.StartsWith(@"\\"))
            {
                Program.Logger.Debug(string.Format("Folder is invalid."));
                return false;
            }

            // get real path from local path
            string UNCFolder = folder.TrimEnd('\\');
            // Example: "D:\garl\var\" becomes "D:\garl\var" and then "D$\garl\var", which for node
            // N1 gives "\\N1\D$\garl\var".
            UNCFolder = UNCFolder.Replace(':', '$');

            List<string> createFoldersList = new List<string>();

            foreach (var node in nodes)
            {
                String currUncFolder = @"\\" + node + @"\" + UNCFolder;

                // An existing folder fails only when one of the listed files is already in it; the
                // message names the folder and all listed files.
                if (Directory.Exists(currUncFolder))
                {
                    // If folder already exists check var folder will check for the cid bin;
                    if (files != null && files.Count >= 1)
                    {
                        if (this.FilesExistInFolder(files, currUncFolder))
                        {
                            validated = false;

                            errorProviderMsgs.Add(string.Format(
                                Resources.File_exists_in_Folder,
                                currUncFolder,
                                string.Join(", ", files.ToArray())));
                        }
                    }
                }
                else
                {
                    String errorProviderMsg = string.Empty;
                    // A missing folder is created with its parents; a failure marks the result
                    // false, and any message CreateFolder produced is added to the list.
                    if (!CreateFolder(currUncFolder, ref errorProviderMsg))
                    {
                        validated = false;
                        Program.Logger.Debug(string.Format(
                            "Failed to create directory {0}.", currUncFolder));
                    }

                    if (!ClusterConfigWizardData.IsStringUninitialized(errorProviderMsg))
                    {
                        errorProviderMsgs.Add(errorProviderMsg);
                    }
                }
            }

            return validated;
        }

        /// <summary>
        /// Returns true as soon as one listed file exists directly in folder; a null or empty list,
        /// or an uninitialized folder, gives false.
        /// </summary>
        private Boolean FilesExistInFolder(
            List<string> files,
            string folder)
        {
            Program.Logger.Debug(MethodBase.GetCurrentMethod().ToString());
            if (files == null || files.Count == 0 || ClusterConfigWizardData.IsStringUninitialized(folder))
            {
                return false;
            }

            foreach (var file in files)
            {
                // Each pass clears the error text of the var box, whichever box the caller is
                // validating.
                this.errorProviderVarDir.SetError(this.textBoxVarDir, string.Empty);

                // Example: folder "\\N1\D$\var\" and file "a.txt" give "\\N1\D$\var\a.txt", since
                // the trailing backslash is trimmed before exactly one is added.
                if (File.Exists(folder.TrimEnd('\\') + @"\" + file))
                {
                    Program.Logger.Debug(string.Format("File '{0}' already exists on path '{1}'", file, folder));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates folder\nodeName for every node in WizardData.ClusterNodes and returns true only
        /// if all succeed; an empty node list returns true. Failures do not stop the loop, and
        /// errorProviderMsg keeps the message of the last failure because successes do not reset
        /// it.
        /// </summary>
        private bool CreateSubFoldersOnAllNodes(string folder, ref string errorProviderMsg)
        {
            Program.Logger.Debug(MethodBase.GetCurrentMethod().ToString());
            bool createFolders = true;

            string subFolder;
            foreach (var node in this.WizardData.ClusterNodes)
            {
                // creates the SQL AlwaysOn subfolder for each node in the cluster system.
                subFolder = string.Format(@"{0}\{1}", folder.TrimEnd('\\'), node.Name);

                if (CreateFolder(subFolder, ref errorProviderMsg))
                {
                    Program.Logger.Debug(string.Format(
                        "Directory '{0}' was succesfully created.", subFolder));
                }
                else
                {
                    Program.Logger.Debug(string.Format(
                        "Failed to create directory '{0}', because of error: '{1}'",
                        subFolder,
                        errorProviderMsg));

                    createFolders = false;
                }
            }

            return createFolders;
        }

        /// <summary>
        /// Creates folder, first creating missing ancestors by recursion, and records each
        /// directory it creates in GarladexServerSettings.CreatedDirectories, parents before
        /// children. Returns true when the folder already exists or was created; on failure
        /// errorProviderMsg gets a message matching the exception.
        /// </summary>
        private bool CreateFolder(string folder, ref string errorProviderMsg)
        {
            Program.Logger.Debug(MethodBase.GetCurrentMethod().ToString());
            if (Directory.Exists(folder))
            {
                Program.Logger.Debug(string.Format(
                    "Skip creating directory, because '{0}' folder already exists.", folder));
                
                return true;
            }

            bool existsParent = false;

            try
            {
                // Example: with only "\\srv\share" present, "\\srv\share\a\b" recurses to
                // "\\srv\share\a", creates and records it, then creates and records
                // "\\srv\share\a\b". For a missing drive root Parent is null, so this line throws
                // and the general catch reports the generic message.
                string parent = new DirectoryInfo(folder).Parent.FullName;
                if (!Directory.Exists(parent))
                {
                    // The recursive call shares errorProviderMsg, so an ancestor's failure message
                    // is the one the caller sees.
                    existsParent = this.CreateFolder(parent, ref errorProviderMsg);
                }
                else
                {
                    existsParent = true;
                }

                if (existsParent)
                {
                    this.WizardData.GarladexServerSettings.CreatedDirectories.Add(Directory.CreateDirectory(folder));

                    Program.Logger.Debug(string.Format(
                        "'{0}' folder was created and add into list of Created Directories.", folder));

                    existsParent = true;
                }
            }
            catch (DirectoryNotFoundException)
            {
                // C# requires DirectoryNotFoundException, which derives from IOException, to be
                // caught before it; this branch gives the missing-path message.
                existsParent = false;
                errorProviderMsg = Resources.Invalid_Var_Dir;
            }
            catch (UnauthorizedAccessException)
            {
                existsParent = false;
                errorProviderMsg = string.Format(Resources.Invalid_Var_Dir_No_Write_Access, Resources.share);
            }
            catch (NotSupportedException)
            {
                existsParent = false;
                errorProviderMsg = Resources.Invalid_Var_Dir_Bad_Chars;
            }
            catch (IOException)
            {
                existsParent = false;
                // Any other IOException, such as one raised when the path names an existing file,
                // gets the has-file message.
                errorProviderMsg = Resources.Invalid_Var_Dir_Has_File;
            }
            catch (Exception)
            {
                existsParent = false;
                // Anything else, including the null Parent of a root path, gets the generic
                // message.
                errorProviderMsg = Resources.Invalid_Var_Dir_Generic;
            }

            return existsParent;
        }

        public static bool IsDirectoryEmpty(DirectoryInfo directory)
        {
            // Check for files and sub directories within the current directory...
            FileInfo[] localFiles = directory.GetFiles();
            // A directory counts as empty only when it holds neither files nor subdirectories.
            DirectoryInfo[] localDirs = directory.GetDirectories();

            return (localFiles.Length == 0 && localDirs.Length == 0);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Handle our exceptions discretely for more up front errors vs generally for clarity.")]
        private Boolean DeleteCreatedFolderList(List<DirectoryInfo> directories)
        {
            // Deletes the listed directories that still exist and are empty, returning false if
            // any deletion threw; a null list counts as success.
            Program.Logger.Debug(MethodBase.GetCurrentMethod().ToString());
            Boolean deleted = true;

            if (directories == null)
            {
               return deleted;
            }

            // Reverse direcorty list , so we will delete parent at final time.
            directories.Reverse();

            // CreateFolder records parents before children, so after the reverse a child is
            // deleted first: [a, a\b] becomes [a\b, a], and a is empty by the time it is checked.
            // Reverse changes the shared CreatedDirectories list itself.
            foreach (DirectoryInfo directory in directories)
            {
                // Non-empty or already removed directories are skipped without affecting the
                // result, so folders that now hold content are kept.
                if (Directory.Exists(directory.FullName) && IsDirectoryEmpty(directory))
                {
                    Program.Logger.Debug(string.Format("Folder '{0}' will be deleted.", directory.FullName));
                    try
                    {
                        Directory.Delete(directory.FullName);
                        deleted &= true;
                    }
                    catch (Exception ex)
                    {
                        // A failed delete is logged and only lowers the return value; the loop
                        // goes on with the remaining directories.
                        Program.Logger.Debug(string.Format(
                            "Deletting proviously created folder '{0}' failed with next error: '{1}'", directory.FullName, ex.Message));

                        deleted &= false;
                    }
                }
            }

            return deleted;
        }

        /// <summary>
        /// Validate the text box entry of Var directory prompt for the correct path.
        /// Sets the error message along with the Error provider if entry is invalid.
        /// </summary>
        /// <returns>Return true if valid; else false.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Handle our exceptions discretely for more up front errors vs generally for clarity.")]
        private bool ValidateVarDirSharepoint()
        {
            // SharePoint var check: the entry must be 1 to Max_Var_Dir_Length characters, sit on
            // the SharePoint shared volume, and exist or be creatable; unlike the other var checks
            // it neither trims the text nor looks for a cid file.
            bool validated = false;
            string entry = this.textBoxVarDir.Text;
            string errorProviderMsg = string.Empty;
            if (entry.Length > 0 && entry.Length <= ClusterConstants.Max_Var_Dir_Length)
            {
                bool isValid = false;
                try
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(entry);
                    DriveInfo driveInfo = new DriveInfo(directoryInfo.Root.FullName);


                    Program.Logger.Debug(string.Format("Testing var directory {0} drive name {1} and share disk selected {2}",
                        directoryInfo.ToString(), driveInfo.Name.TrimEnd('\\'), WizardData.CurrentPlugIn.SharepointClientSettings.SharedVolume.TrimEnd('\\')));

                    // The drive name loses its trailing backslash but SharedVolume is used as
                    // stored, and both tests ignore case.
                    isValid = string.Equals(driveInfo.Name.TrimEnd('\\'), WizardData.CurrentPlugIn.SharepointClientSettings.SharedVolume, StringComparison.OrdinalIgnoreCase);

                    // If the drive test fails the path still passes when its text starts with
                    // SharedVolume; otherwise the not-on-share message stays.
                    if (!isValid && !directoryInfo.ToString().StartsWith(
                        (WizardData.CurrentPlugIn.SharepointClientSettings.SharedVolume),
                        StringComparison.CurrentCultureIgnoreCase))
                    {
                        errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_NotOnShare;
                    }
                    else
                    {
                        isValid = true;
                        errorProviderMsg = string.Empty;
                    }
                }
                catch (ArgumentException)
                {
                    // A path that DirectoryInfo or DriveInfo rejects gets the invalid var
                    // directory message, and isValid stays false.
                    errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_invalidVarDir;
                }

                if (isValid)
                {
                    if (Directory.Exists(this.textBoxVarDir.Text))
                    {
                        validated = true;
                        this.errorProviderVarDir.SetError(this.textBoxVarDir, string.Empty);
                    }
                    else
                    {
                        // A missing folder is created with its parents and recorded for later
                        // cleanup; success clears the error text.
                        validated = this.CreateFolder(this.textBoxVarDir.Text, ref errorProviderMsg);
                        if (validated)
                        {
                            this.errorProviderVarDir.SetError(this.textBoxVarDir, string.Empty);
                        }
                    }
                }
            }
            else
            {
                // Empty or over-long entries get the length message formatted with the maximum
                // length.
                errorProviderMsg = string.Format(
                    Resources.Wizard_ServerSettings_errorProviderMsg_minimalVarDir,
                    ClusterConstants.Max_Var_Dir_Length);
            }

            if (!validated)
            {
                this.errorProviderVarDir.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderVarDir.SetError(this.textBoxVarDir, errorProviderMsg);
                Program.Logger.Error(errorProviderMsg);
            }
            return validated;
        }

        /// <summary>
        /// Check whether cid.bin file in var folder and if exists asks the user existing binary will be used.
        /// </summary>
        /// <param name="usersVarDir">Variable folder path.</param>
        /// <returns>Returns true if cid.bin file not exists in the variable folder or user decided to use exists
        /// binary meanwile the specified folder in connstant should not be modified.
        /// Returns false if and only if file exists and user decided to chose another folder.
        /// </returns>
        protected bool checkForCidBinInVarDir(string usersVarDir)
        {
            // usersVarDir must be non-empty, since its last character is read by index; every
            // caller here passes text whose length was already checked.
            bool validated = true;
            // Just in case - append '\' . 
            if (!(usersVarDir[usersVarDir.Length - 1] == '\\'))
            {
                usersVarDir = usersVarDir + @"\";
            }

            // Example: "\\srv\share\var" becomes "\\srv\share\var\" and the cid file name is
            // appended to that.
            string varDirCidFile = usersVarDir + ClusterConstants.cidFile;

            if (File.Exists(varDirCidFile))
            {
                // No is the default button, so pressing Enter answers No and the check fails; only
                // Yes accepts reusing the existing file. A missing file skips the prompt and
                // passes.
                DialogResult answer = MessageBox.Show(
                    this,
                    Resources.Wizard_ServerSettings_MessageBox_CidExists,
                    Resources.Wizard_ServerSettings_MessageBox_CheckCid,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2);

                if (answer == DialogResult.No)
                {
                    validated = false;
                }
            }

            return validated;
        }

        /// <summary>
        /// Validate the text box entry of Var directory prompt for the correct path.
        /// Sets the error message along with the Error provider if entry is invalid.
        /// </summary>
        /// <returns>Return true if valid; else false.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Handle our exceptions discretely for more up front errors vs generally for clarity.")]
        [SuppressMessage("Microsoft.Globalization", "CA1308", Justification = "File system is not case sensitive.")]
        protected virtual bool ValidateVarDirForFileSystem()
        {
            // General var directory check used by file server, SAP, Lotus, Oracle and SQL types
            // and as the first step for AlwaysOn: the entry must be 1 to Max_Var_Dir_Length
            // characters, differ from the local install var directory, and either be created now
            // or, if it exists, pass the cid file prompt.
            bool validated = false;
            // Remove spaces and illegal characters...
            this.textBoxVarDir.Text = this.textBoxVarDir.Text.Trim().Replace("\"", string.Empty);

            // The default message names the cleaned text and is kept for empty or over-long
            // entries.
            string errorProviderMsg = string.Format(Resources.Wizard_ServerSettings_errorProviderMsg_InvalidFSVarDir, this.textBoxVarDir.Text);

            string entry = this.textBoxVarDir.Text.ToLower();

            // The length limit is applied to the cleaned text before any backslash is added.
            if (entry.Length > 0 && entry.Length <= ClusterConstants.Max_Var_Dir_Length)
            {
                // GarladexInstVarDir must be non-empty because its last character is read by
                // index. Both sides are lower-cased and end in a backslash, so "C:\Prog\Var" and
                // "c:\prog\var\" compare equal.
                string varInstallFolder = this.WizardData.GarladexInstVarDir.ToLower();

                // Just in case - append '\' . 
                if (!(varInstallFolder[varInstallFolder.Length - 1] == '\\'))
                {
                    varInstallFolder = varInstallFolder + @"\";
                }

                // Just in case - append '\'.
                if (!(entry[entry.Length - 1] == '\\'))
                {
                    entry = entry + @"\";
                }

                // An entry matching the install var directory is rejected with a message naming
                // the application and that directory.
                if (entry.Equals(varInstallFolder))
                {
                    errorProviderMsg = string.Format(Resources.Wizard_ServerSettings_errorProviderMsg_SameVarDir, ApplicationConfig.AppShortName, this.WizardData.GarladexInstVarDir);
                    validated = false;
                }
                else
                {
                    // The var directory does not exist..  let's create it
                    if (!Directory.Exists(entry))
                    {
                        string exceptionMessage = string.Empty;

                        // The lower-cased entry with its added backslash is what CreateFolder
                        // creates and records.
                        validated = this.CreateFolder(entry, ref exceptionMessage);

                        if (!validated)
                        {
                            errorProviderMsg = string.Format(Resources.Wizard_ServerSettings_errorProviderMsg_FailedCreateVar);
                            Program.Logger.Error(string.Format(Resources.Wizard_ServerSettings_errorProviderMsg_VarDirNotExists, entry, exceptionMessage));
                        }
                    }
                    else
                    {
                        if (!this.checkForCidBinInVarDir(entry))
                        {
                            validated = false;
                            errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_OlderCidFile;
                        }
                        else
                        {
                            validated = true;
                        }
                    }
                }
            }

            if (!validated)
            {
                this.errorProviderVarDir.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderVarDir.SetError(this.textBoxVarDir, errorProviderMsg);
                Program.Logger.Error(errorProviderMsg);
            }
            else
            {
                // Clear removes the error text from every control on this provider, not only the
                // var box.
                this.errorProviderVarDir.Clear();
            }

            return validated;
        }

        /// <summary>
        /// Validate if entry is whether Valid for the Cluster Mounted Point of the
        /// VarDir for the Hyper-V.
        /// </summary>
        /// <returns>returns true if valid; else false..</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Handle our exceptions discretely for more up front errors vs generally for clarity.")]
        [SuppressMessage("Microsoft.Globalization", "CA1308", Justification = "File system is not case sensitive.")]
        protected virtual bool ValidateVarDirForHyperV()
        {
            // Hyper-V var check for mount-point storage: the cleaned entry must sit under one of
            // the cluster mount points, and the first mount point it matches decides the result by
            // existence and cid prompt, or by creation.
            bool validated = false;

            // Remove spaces and illegal characters...
            this.textBoxVarDir.Text = this.textBoxVarDir.Text.Trim().Replace("\"", string.Empty);

            String varDir = this.textBoxVarDir.Text;
            string errorProviderMsg = string.Empty;
            if (varDir.Length > 0 && varDir.Length <= ClusterConstants.Max_Var_Dir_Length)
            {
                foreach (string mountPoint in this.WizardData.CurrentClusterData.ClusterMountPoints)
                {
                    string s = varDir.ToUpper();
                    string s2 = mountPoint.ToUpper();
                    // The match is a case-insensitive substring test that also requires the entry
                    // to differ from the mount point: mount "C:\ClusterStorage\Volume1" accepts
                    // "c:\clusterstorage\volume1\var" but not "C:\ClusterStorage\Volume1" itself.
                    // Empty mount points never match.
                    if (s.Contains(s2) && mountPoint != string.Empty && s != s2)
                    {
                        // The var directory does not exist..  let's create it
                        if (Directory.Exists(varDir))
                        {
                            if (!this.checkForCidBinInVarDir(varDir))
                            {
                                validated = false;
                                errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_OlderCidFile;
                            }
                            else
                            {
                                validated = true;
                                this.errorProviderVarDir.SetError(this.textBoxVarDir, string.Empty);
                            }

                            // The break stops at the first matching mount point whatever its
                            // outcome; later mount points are not tried.
                            break;
                        }
                        else
                        {
                            validated = this.CreateFolder(this.textBoxVarDir.Text, ref errorProviderMsg);
                           
                            if (validated)
                            {
                                this.errorProviderVarDir.SetError(this.textBoxVarDir, string.Empty);
                            }

                            break;
                        }
                    }
                }
            }

            if (!validated)
            {
                this.errorProviderVarDir.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                // With no match, or an empty message, the Invalid_Var_Directory text is shown
                // instead.
                this.errorProviderVarDir.SetError(
                        this.textBoxVarDir,
                        errorProviderMsg == string.Empty ? Resources.Invalid_Var_Directory : errorProviderMsg);
                Program.Logger.Error(errorProviderMsg);
            }
            else
            {
                this.errorProviderVarDir.Clear();
            }

            return validated;
        }

        /// <summary>
        /// Validate the text box entry of Var directory prompt for the correct path.
        /// Sets the error message along with the Error provider if entry is invalid.
        /// </summary>
        /// <returns>Return true if valid; else false.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Believe / Hope the 2 possible exceptions should not happen.")]
        protected virtual bool ValidateVarDirForExchangeDAG()
        {
            // Exchange DAG var check: the cleaned entry must be a UNC path or lie on a
            // network-mapped drive, and then must exist and pass the cid prompt or be creatable.
            bool validated = false;

            // Remove spaces and illegal characters...
            this.textBoxVarDir.Text = this.textBoxVarDir.Text.Trim();
            this.textBoxVarDir.Text = this.textBoxVarDir.Text.Replace("\"", string.Empty);

            string entry = this.textBoxVarDir.Text;
            string errorProviderMsg = string.Empty;
            if (entry.Length > 0 && entry.Length <= ClusterConstants.Max_Var_Dir_Length)
            {
                bool isUncPath = false;
                bool isOnShare = false;
                bool unCPathOnShareIsValid = false;

                // is var dir specified in UNC form?
                isUncPath = NativeMethods.PathIsUNC(entry);
                // A non-UNC entry starts with the UNC error and is then tested as a mapped drive,
                // which can clear that message.
                if (!isUncPath)
                {
                    errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_InvalidUNCPath;

                    try
                    {
                        // If the path is for an absolute network path on a share hosted by a resource (let windows decide)
                        // The DriveType = DriveType.Unknown, and the ActualName is the server root...
                        FileInfo myFileInfo = new FileInfo(entry);
                        if (myFileInfo != null && myFileInfo.Directory != null && myFileInfo.Directory.Root != null)
                        {
                            // Example: "Z:\dag\var" gives directory "Z:\dag", root "Z:\" and a
                            // DriveInfo for that root; only DriveType.Network counts as on a
                            // share.
                            DriveInfo myDriveInfo = new DriveInfo(myFileInfo.Directory.Root.FullName);
                            if (myDriveInfo != null)
                            {
                                isOnShare = (myDriveInfo.DriveType == DriveType.Network);
                            }
                            else
                            {
                                isOnShare = false;
                            }
                        }
                        else
                        {
                            isOnShare = false;
                        }

                        if (!isOnShare)
                        {
                            errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_InvalidUNCPathOrNet;
                        }
                        else
                        {
                            errorProviderMsg = string.Empty;
                        }
                    }
                    catch (System.ArgumentException)
                    {
                        // A path that FileInfo or DriveInfo rejects keeps isOnShare false with the
                        // UNC-or-network message.
                        errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_InvalidUNCPathOrNet;
                    }
                }

                // Either a UNC path or a network drive lets the folder steps run; when neither
                // holds, validated stays false and the message set above is shown.
                if ((isUncPath || isOnShare) && !unCPathOnShareIsValid)
                {
                    // The var directory does not exist..  let's create it...
                    if (Directory.Exists(this.textBoxVarDir.Text))
                    {
                        if (!this.checkForCidBinInVarDir(entry))
                        {
                            validated = false;
                            errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_OlderCidFile;
                        }
                        else
                        {
                            validated = true;
                            this.errorProviderVarDir.SetError(this.textBoxVarDir, string.Empty);
                        }
                    }
                    else
                    {
                        validated = this.CreateFolder(this.textBoxVarDir.Text, ref errorProviderMsg);
                        if (validated)
                        {
                            this.errorProviderVarDir.SetError(this.textBoxVarDir, string.Empty);
                        }
                    }
                }
            }
            else
            {
                // Empty or over-long entries get the length message formatted with the maximum
                // length.
                errorProviderMsg = string.Format(
                    Resources.Wizard_ServerSettings_errorProviderMsg_minimalVarDir,
                    ClusterConstants.Max_Var_Dir_Length);
            }

            if (!validated)
            {
                this.errorProviderVarDir.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderVarDir.SetError(this.textBoxVarDir, errorProviderMsg);
                Program.Logger.Error(errorProviderMsg);
            }
            else
            {
                this.errorProviderVarDir.Clear();
            }

            return validated;
        }

        /// <summary>
        /// Tells whether the host in a UNC path resolves to this machine. The path must start with
        /// two characters before the host and contain a backslash after it: "\\node2\share\var"
        /// yields host "node2". Returns true if any resolved address is loopback or equals one of
        /// this host's addresses.
        /// </summary>
        private bool isInLocalMachine(string sharePath)
        {
            bool result = false;

            // removing the \\ from the path.
            sharePath = sharePath.Substring(2);

            // get the host and share path from the full network path
            int pos = sharePath.IndexOf(@"\");
            string hostNameOrIp = sharePath.Substring(0, pos);
            try
            {
                // request the IPAddress from the host name
                IPAddress[] hostIPAddress = Dns.GetHostAddresses(hostNameOrIp);

                // request the IPAddress from the local hostName
                IPAddress[] IPAddressOfCurrentHost = Dns.GetHostAddresses(Dns.GetHostName());

                foreach (IPAddress varIpAd in hostIPAddress)
                {
                    if (IPAddress.IsLoopback(varIpAd))
                    {
                        result = true;
                        break;
                    }

                    // Every remote address is compared with every local one; the breaks leave both
                    // loops at the first match.
                    foreach (IPAddress curHostIp in IPAddressOfCurrentHost)
                    {
                        if (varIpAd.Equals(curHostIp))
                        {
                            result = true;
                            break;
                        }
                    }

                    if (result)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // The rethrow passes DNS and parsing errors to the caller, which
                // ValidateVarDirForHyperVSMB turns into the unable-to-determine-share message.
                throw;
            }

            return result;
        }

        /// <summary>
        /// Validate if entry is whether Valid for the SMB Md IO Server for the Hyper-V.
        /// </summary>
        /// <returns>returns true if valid; else false..</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Handle our exceptions discretely for more up front errors vs generally for clarity.")]
        [SuppressMessage("Microsoft.Globalization", "CA1308", Justification = "File system is not case sensitive.")]
        protected virtual bool ValidateVarDirForHyperVSMB()
        {
            // Hyper-V SMB var check: the cleaned entry must be a UNC path whose host is not this
            // machine, and then must exist and pass the cid prompt or be creatable.
            bool validated = false;

            // Remove spaces and illegal characters...
            this.textBoxVarDir.Text = this.textBoxVarDir.Text.Trim().Replace("\"", string.Empty);

            string entry = this.textBoxVarDir.Text;
            string errorProviderMsg = string.Empty;
            if (entry.Length > 0 && entry.Length <= ClusterConstants.Max_Var_Dir_Length)
            {
                bool isUncPath = false;
                // isOnShare starts true so a non-UNC entry never reaches the folder steps; for a
                // UNC entry it holds the isInLocalMachine result, where true means the share is
                // served by this machine.
                bool isOnShare = true;
                
                // is var dir specified in UNC form?
                isUncPath = NativeMethods.PathIsUNC(entry);
                if (!isUncPath)
                {
                    errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_InvalidUNCPath;
                }
                else
                {
                    try
                    {
                        // check if the specified share is hosted by a remote node.
                        isOnShare = this.isInLocalMachine(entry);
                        // A share on this machine is rejected with the not-supported message;
                        // "\\localhost\share\var", for example, resolves to loopback.
                        if (isOnShare)
                        {
                            errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_NotSupportedShare;
                            validated = false;
                        }
                    }
                    catch (Exception)
                    {
                        errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_UnableToDetermineShare;
                        // A lookup failure also clears isUncPath so the folder steps are skipped.
                        isUncPath = false;
                        validated = false;
                    }
                }

                // Only a UNC path on another host reaches the folder steps.
                if (isUncPath && !isOnShare)
                {
                    // The var directory does not exist..  let's create it...
                    if (Directory.Exists(this.textBoxVarDir.Text))
                    {
                        if (!this.checkForCidBinInVarDir(entry))
                        {
                            validated = false;
                            errorProviderMsg = Resources.Wizard_ServerSettings_errorProviderMsg_OlderCidFile;
                        }
                        else
                        {
                            validated = true;
                            this.errorProviderVarDir.SetError(this.textBoxVarDir, string.Empty);
                        }
                    }
                    else
                    {
                        validated = this.CreateFolder(this.textBoxVarDir.Text, ref errorProviderMsg);
                        
                        if (validated)
                        {
                            this.errorProviderVarDir.SetError(this.textBoxVarDir, string.Empty);
                        }
                    }
                }
            }
            else
            {
                errorProviderMsg = string.Format(
                    Resources.Wizard_ServerSettings_errorProviderMsg_minimalVarDir,
                    ClusterConstants.Max_Var_Dir_Length);
            }

            if (!validated)
            {
                this.errorProviderVarDir.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderVarDir.SetError(this.textBoxVarDir, errorProviderMsg);
                Program.Logger.Error(errorProviderMsg);
            }
            else
            {
                this.errorProviderVarDir.Clear();
            }

            return validated;
        }

        /// <summary>
        /// Validate if entry is whether Valid for the AgentLocalPort or not.
        /// </summary>
        /// <returns>returns true if valid; else false..</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Handle our exceptions discretely for more up front errors vs generally for clarity.")]
        protected virtual bool ValidateAgentLocalPortNumber()
        {
            // Checks the local port only while its box is visible; a hidden box counts as valid
            // and its error text is left as it is.
            bool validated = false;
            if (!this.textBoxAgentLocalPort.Visible)
            {
                return true;
            }

            // Valid if its a valid number and port numbers are not same for Client and Server  
            try
            {
                // Parsing comes first, so empty or non-numeric text throws and the catch reports
                // it with the same invalid-port message.
                int agentPort = int.Parse(this.textBoxAgentLocalPort.Text);

                // The port must lie from Min_Port_Number to Max_Port_Number and differ from the
                // server port, so "8400" is rejected when GarladexServerPortNumber is also "8400";
                // a server port that does not parse also ends in the catch.
                if (string.IsNullOrEmpty(this.textBoxAgentLocalPort.Text)
                    || agentPort < ClusterConstants.Min_Port_Number
                    || agentPort > ClusterConstants.Max_Port_Number
                    || agentPort == int.Parse(this.WizardData.GarladexServerSettings.GarladexServerPortNumber))
                {
                    this.errorProviderAgentLocalPort.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                    this.errorProviderAgentLocalPort.SetError(this.textBoxAgentLocalPort, Resources.Invalid_Agent_local_Port);
                    validated = false;
                }
                else
                {
                    this.errorProviderAgentLocalPort.SetError(this.textBoxAgentLocalPort, string.Empty);
                    validated = true;
                }
            }
            catch (Exception)
            {
                this.errorProviderAgentLocalPort.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderAgentLocalPort.SetError(this.textBoxAgentLocalPort, Resources.Invalid_Agent_local_Port);
                validated = false;
            }

            return validated;
        }

        /// <summary>
        /// Validates the SYSDIR entry against the cluster mount points of a Hyper-V CSV cluster.
        /// </summary>
        /// <returns> returns true if the SYSDIR entry is valid; else false.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Handle our exceptions discretely for more up front errors vs generally for clarity.")]
        protected virtual bool ValidateSysDirforHyperVCSV(out string errorProviderMsg)
        {
            // SYSDIR check for Hyper-V CSV storage: the cleaned entry must contain a cluster mount
            // point and differ from it, then exist or be creatable. Uninitialized text or test
            // data mode returns false with the invalid SYSDIR message.
            Program.Logger.Debug(MethodBase.GetCurrentMethod().ToString());

            bool valid = false;

            // Remove spaces and illegal characters...
            this.textBoxSysDir.Text = this.textBoxSysDir.Text.Trim().Replace("\"", string.Empty);

            // Test null before calling validation routine
            this.textBoxSysDir.Text = ClusterConfigWizardData.IsStringUninitialized(this.textBoxSysDir.Text) ? string.Empty : this.textBoxSysDir.Text;

            errorProviderMsg = string.Format(Resources.ErrorProvider_Invalid_SYS_Dir, this.textBoxSysDir.Text);

            if (!ClusterConfigWizardData.IsStringUninitialized(this.textBoxSysDir.Text))
            {
                if (!ClusterConfigWizard.USE_TEST_DATA)
                {
                    String entry = this.textBoxSysDir.Text.ToLower();
                    if (entry.Length > 0 && entry.Length <= ClusterConstants.Max_Var_Dir_Length)
                    {
                        // This loop has no break, so every matching mount point repeats the check
                        // and the last match decides valid.
                        foreach (string clusterMountPoint in this.WizardData.CurrentClusterData.ClusterMountPoints)
                        {
                            // The entry is compared in lower case without trailing backslashes:
                            // "C:\ClusterStorage\Volume1\sys\" becomes
                            // "c:\clusterstorage\volume1\sys", which contains
                            // "c:\clusterstorage\volume1" and differs from it.
                            entry = entry.TrimEnd('\\').ToLower();
                            string mountPoint = clusterMountPoint.ToLower();
                            if (entry.Contains(mountPoint) && clusterMountPoint != string.Empty && entry != mountPoint)
                            {
                                // The SYSDIR directory does not exist..  let's create it
                                if (!Directory.Exists(entry))
                                {
                                    string errorProviderMsgLocal = string.Empty;
                                    valid = this.CreateFolder(entry, ref errorProviderMsgLocal);

                                    if (!valid)
                                    {
                                        errorProviderMsg = string.Format(Resources.ErrorProvider_Failed_Create_SysDirs);
                                        Program.Logger.Error(string.Format("The specified SYSDIR directory does not exist '{0}' and failed to create it. Exception- {1}", entry, errorProviderMsgLocal));
                                    }
                                }
                                else
                                {
                                    valid = true;
                                }
                            }
                        }

                        if (!valid)
                        {
                            errorProviderMsg = string.Format("The specified SYSDIR directory '{0}' is not on a valid Cluster mount point", entry);
                        }
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// Validate the text box entry of Sys directory prompt for the correct path.
        /// Sets the error message along with the Error provider if entry is invalid.
        /// </summary>
        /// <returns>Return true if valid; else false.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Handle our exceptions discretely for more up front errors vs generally for clarity.")]
        protected virtual bool ValidateSysDir()
        {
            // SYSDIR check: a network path must differ from the local SYSDIR location and exist or
            // be creatable; a local path goes to the Hyper-V CSV check or, for SQL and SQL
            // AlwaysOn, to the per-node check, and any other local path is rejected. Empty text or
            // test data mode leaves it invalid.
            Program.Logger.Debug(MethodBase.GetCurrentMethod().ToString());
            bool valid = false;

            // Remove spaces and illegal characters...
            this.textBoxSysDir.Text = this.textBoxSysDir.Text.Trim().Replace("\"", string.Empty);

            // Test null before calling validation routine
            this.textBoxSysDir.Text = ClusterConfigWizardData.IsStringUninitialized(this.textBoxSysDir.Text) ? string.Empty : this.textBoxSysDir.Text;

            // Default message for empty, over-long or otherwise unmatched input; the branches
            // below replace it.
            string errorProviderMsg = string.Format(Resources.ErrorProvider_Invalid_SYS_Dir, this.textBoxSysDir.Text);

            if (!ClusterConfigWizardData.IsStringUninitialized(this.textBoxSysDir.Text))
            {
                if (!ClusterConfigWizard.USE_TEST_DATA)
                {
                    string entry = this.textBoxSysDir.Text.ToLower();
                    // Network paths up to Max_Var_Dir_Length take this branch; an over-long
                    // network path matches neither branch and keeps the default message.
                    if (entry.Length > 0 && entry.Length <= ClusterConstants.Max_Var_Dir_Length && NativeMethods.PathIsNetworkPath(entry))
                    {
                        string aviSysPath = ClusterConstants.NotAvailableStringConst;
                        try
                        {
                            // Example: with GarladexInstSysDir "C:\client\var" the local location is
                            // "c:\client" plus Resources.Etc. Both sides are lower-cased and
                            // trimmed, so the match ignores case and trailing backslashes.
                            aviSysPath = Directory.GetParent(this.WizardData.GarladexInstSysDir).ToString().ToLower().TrimEnd('\\');
                            aviSysPath = aviSysPath + @"\" + Resources.Etc;

                            Program.Logger.Debug(string.Format("Parent dir of '{0}' directory is '{1}'", aviSysPath, this.WizardData.GarladexInstSysDir));
                        }
                        catch (Exception ex)
                        {
                            // If the parent cannot be found the message names GarladexInstSysDir
                            // and the error, and the empty aviSysPath keeps valid false.
                            errorProviderMsg = string.Format(Resources.ErrorProvider_Failed_Get_Parent, this.WizardData.GarladexInstSysDir, ex.Message);
                            aviSysPath = string.Empty;
                        }

                        // The entry loses its trailing backslashes so it has the same form as
                        // aviSysPath.
                        entry = entry.TrimEnd('\\').ToLower();

                        Program.Logger.Debug(string.Format("Compare local sysdir '{0}' with cluster sysdir '{1}'.", aviSysPath, entry));
                        if (!ClusterConfigWizardData.IsStringUninitialized(aviSysPath) && entry.Equals(aviSysPath))
                        {
                            // Using the local SYSDIR location itself is rejected, and valid stays
                            // false.
                            errorProviderMsg = string.Format(Resources.ErrorProvider_Sysdirs_Same, ApplicationConfig.AppShortName, this.WizardData.GarladexInstVarDir);
                        }
                        else if (!ClusterConfigWizardData.IsStringUninitialized(aviSysPath))
                        {
                            // The SYSDIR directory does not exist..  let's create it
                            if (!Directory.Exists(entry))
                            {
                                string exceptionMessage = string.Empty;
                                // A missing SYSDIR folder is created with its parents and recorded
                                // for cleanup; an existing folder passes as it is.
                                valid = this.CreateFolder(entry, ref exceptionMessage);

                                if (!valid)
                                {
                                    errorProviderMsg = string.Format(Resources.ErrorProvider_Failed_Create_SysDirs);
                                    Program.Logger.Error(string.Format("The specified SYSDIR directory does not exist '{0}' and failed to create it. Exception- {1}", entry, exceptionMessage));
                                }
                            }
                            else
                            {
                                valid = true;
                            }
                        }
                    }
                    else if (!NativeMethods.PathIsNetworkPath(entry))
                    {
                        // Additional validation for the HyperV CSV cluster
                        if (this.WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV && this.WizardData.StorageSubType == ClusterConfigWizardData.Win12StorageType.CSV)
                        {
                            // Hyper-V with the CSV storage subtype uses the mount-point rule and
                            // that method's message.
                            valid = this.ValidateSysDirforHyperVCSV(out errorProviderMsg);
                        }
                        else if (!valid && (this.WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQL 
                            || this.WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQLAlwaysOn))
                        {
                            // Local paths for SQL and SQL AlwaysOn are checked on every node's
                            // administrative share.
                            valid = this.ValidateSysDirForLocalFolder();
                        }
                        else
                        {
                            // Any other local path is rejected with a message naming the entry.
                            errorProviderMsg = string.Format(Resources.ErrorProvider_SYS_Dir_NotOnShere, entry);
                        }
                    }
                }
            }

            if (!valid)
            {
                // The SYSDIR box shows the error icon with the last message set above; success
                // clears its text.
                this.errorProviderSysDir.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderSysDir.SetError(this.textBoxSysDir, errorProviderMsg);
                Program.Logger.Error(errorProviderMsg);
            }
            else
            {
                this.errorProviderSysDir.SetError(this.textBoxSysDir, string.Empty);
            }

            return valid;
        }

        /// <summary>
        /// Click event of the Var directory browse button.
        /// </summary>
        /// <param name="sender">Specifies the event owner.</param>
        /// <param name="e">Specifies the event parameters.</param>
        private void buttonBrowseVarDir_Click(object sender, EventArgs e)
        {
            string entry = string.Empty;
            // The picked folder goes into the var box and then through textBoxVarDir_TextChanged,
            // so an empty SYSDIR may be filled from the new path's parent and empty folders from
            // earlier checks are removed; the var path itself is validated later.
            DialogResult locResult = ShowBrowserDlg(Resources.Select_Var_Location, ref entry);

            if (locResult == DialogResult.OK)
            {
                this.textBoxVarDir.Text = entry;
                this.textBoxVarDir_TextChanged(sender, e);
            }
        }

        /// <summary>
        /// Click event of the Sys directory browse button.
        /// </summary>
        /// <param name="sender">Specifies the event owner.</param>
        /// <param name="e">Specifies the event parameters.</param>
        private void buttonBrowseSysDir_Click(object sender, EventArgs e)
        {
            string entry = string.Empty;
            // Uses the SYSDIR picker title; after a choice the SYSDIR box is no longer empty, so
            // the var handler called next only performs the folder cleanup.
            DialogResult locResult = ShowBrowserDlg(Resources.Select_Sys_Location, ref entry);

            if (locResult == DialogResult.OK)
            {
                this.textBoxSysDir.Text = entry;
                this.textBoxVarDir_TextChanged(sender, e);
            }
        }

        /// <summary>
        /// Validates the value entered by the user for the Local port number for backup range.
        /// </summary>
        /// <param name="sender">Indicates the event owner.</param>
        /// <param name="e">Specifies the event parameters.</param>
        private void textBoxAgentLocalPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Check for valid Port numbers provided by the User.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                // Digits and control characters such as Backspace pass; every other key is
                // swallowed. The designer's MaxLength of 5 limits typed input to five digits, but
                // the box can still be empty, which ValidateAgentLocalPortNumber handles.
                e.Handled = true;
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1700:DoNotNameEnumValuesReserved", MessageId = "Port")]
        private void textBoxPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same digit-only filter as the local port box.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Validates the Local port number range  of the safe Client control.
        /// </summary>
        /// <param name="sender">Indicates the event owner.</param>
        /// <param name="e">Specifies the event parameters.</param>
        private void textBoxAgentLocalPort_Validated(object sender, EventArgs e)
        {
            // Refreshes the port error icon once the box has been validated; the result is not
            // used here.
            this.ValidateAgentLocalPortNumber();
        }

        private void textBoxVarDir_TextChanged(object sender, EventArgs e)
        {
            // Fills an empty SYSDIR box with the var path's parent plus "\etc" when that parent is
            // a network path, then removes empty folders created by earlier validation.
            Program.Logger.Debug(MethodBase.GetCurrentMethod().ToString());

            // parent keeps NoneSelectedStringConst when the var text is uninitialized or when
            // GetParent throws.
            string parent = ClusterConstants.NoneSelectedStringConst;
            try
            {
                if (!ClusterConfigWizardData.IsStringUninitialized(this.textBoxVarDir.Text))
                {
                    // Example: "\\srv\share\var" gives parent "\\srv\share", a network path, so an
                    // empty SYSDIR becomes "\\srv\share\etc"; a local parent such as "D:\garl"
                    // leaves SYSDIR alone.
                    parent = Directory.GetParent(this.textBoxVarDir.Text).ToString().TrimEnd('\\');
                }
            }
            catch (Exception ex)
            {
                Program.Logger.Debug(String.Format("Failed to updated SYSDIR field, because of next error: {0}", ex.Message));
            }

            if (!ClusterConfigWizardData.IsStringUninitialized(parent) && NativeMethods.PathIsNetworkPath(parent))
            {
                // A SYSDIR the user already entered is never overwritten.
                if (ClusterConfigWizardData.IsStringUninitialized(this.textBoxSysDir.Text))
                {
                    this.textBoxSysDir.Text = string.Format(@"{0}\etc", parent);
                }
            }

            // delete folders in this.WizardData.GarladexServerSettings.CreatedDirectories list
            this.DeleteCreatedFolderList(this.WizardData.GarladexServerSettings.CreatedDirectories);
        }
    }
}
