/*
 * Lets the user pick which cluster operation to run for the current plug-in, and writes that
 * choice back into the shared WizardData. SetPlugInSpecificSettings turns the plug-in type,
 * virtual client type and OS level into the ConfigOption flags and the
 * ClientStorageTypeCombination. Each time the page becomes active, PageSetActive formats the
 * button texts, shows and stacks the buttons whose flags are set, and then enables them from the
 * cluster's install state before choosing a default. When the user moves on, OnQueryNext can ask
 * for confirmation on a dirty cluster, and SetUIElementsToData with DetermineStorageType copies
 * the checked button into WizardData. GetSummaryInfo turns the recorded option into summary text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal partial class WizardPageConfigOptions : ClusterConfigPageBase
    {
        #region Enums
        /// <summary>
        /// Each option is its own bit, so a plug-in's allowed operations can be joined with |. For
        /// example, Install | Uninstall | Display is 0x01 + 0x08 + 0x20 = 0x29, and
        /// UpdateRadioButtonsLayout tests each bit separately with &amp;.
        /// </summary>
        [FlagsAttribute]
        internal enum ConfigOptions
        {
            Install           = 0x0001,
            InstallOther      = 0x0002,
            Add               = 0x0004,
            Uninstall         = 0x0008,
            UninstallOther    = 0x0010,
            Display           = 0x0020,
            InstallIPLess     = 0x0040,
        }

        /// <summary>
        /// A single value, not a flag set, describing which storage and virtual client pairing
        /// applies. In this file only Failover, CSV_Federated and SMB_Fed_And_CSV_Proxy are ever
        /// assigned, and DetermineAvailableOptions branches on the value.
        /// </summary>
        internal enum ClientStorageTypeCombinations
        {
            Unknown = -1,                 // unknown - probably not initialized
            Failover = 0,                 // Failover only
            CSV_Federated = 1,            // CSV storage and Federated virtual client
            CSV_Proxy = 2,                // CSV storage and Proxy virtual client
            SMB_Federated = 3,            // SMB storage and Federated virtual client
            SMB_Fed_And_CSV_Proxy = 4,    // SMB & CSV storage and Proxy & Federated virtual client 
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Starts with no bits set. When SetPlugInSpecificSettings makes no assignment, for
        /// instance FailoverFileServer with a proxy virtual client type, UpdateRadioButtonsLayout
        /// hides every option button, including Display.
        /// </summary>
        private ConfigOptions configOption = 0;
        /// <summary>
        /// Unknown only until SetPlugInSpecificSettings runs, because that method assigns Failover
        /// before its switch.
        /// </summary>
        private ClientStorageTypeCombinations clientStorageTypeCombination = ClientStorageTypeCombinations.Unknown;
        #endregion

        #region Internal Properties
        /// <summary>
        /// Plain accessor over configOption. SetPlugInSpecificSettings writes it and
        /// UpdateRadioButtonsLayout reads it, so the flags must be in place before PageSetActive
        /// runs.
        /// </summary>
        internal ConfigOptions ConfigOption
        {
            get { return configOption; }
            set { configOption = value; }
        }

        /// <summary>
        /// Every assignment goes through this setter, so each change is logged with both its old
        /// and new value, even when the value does not change.
        /// </summary>
        internal ClientStorageTypeCombinations ClientStorageTypeCombination
        {
            get { return clientStorageTypeCombination; }
            set 
            {
                Program.Logger.Debug("Changing WizardPageConfigOptions.ClientStorageTypeCombination from '" + clientStorageTypeCombination.ToString() + "' to '" + value.ToString() + "'.");
                clientStorageTypeCombination = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// InitializeComponent creates every option radio button with Visible set to false, so none
        /// appears until UpdateRadioButtonsLayout shows it.
        /// </summary>
        public WizardPageConfigOptions()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Overriden Methods
        /// <summary>
        /// Builds three summary entries: a blank line, a bold context line, and the bold operation
        /// line. The resource format is chosen from ClusterConfigOption and
        /// IsIpLessClusterConfiguration. An Unknown option matches no case, so both texts stay
        /// empty and only line breaks are emitted.
        /// </summary>
        public override IList<SummarizableEntry> GetSummaryInfo()
        {
            // Shows the wait cursor while the text is assembled. The previous cursor is put back
            // just before the return.
            Cursor restoreCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            ClusterConfigWizardData data = WizardData;
            ClusterConfigData cluster = data.CurrentClusterData;
            string clusterName = cluster.ClusterName;

            string operation = String.Empty;
            string operationContext = String.Empty;

            IList<SummarizableEntry> entries = new List<SummarizableEntry>();

            // Leading empty entry that separates this block from the entries above it in the
            // summary.
            entries.Add(new SummarizableEntry(NewLine));

            switch (data.ClusterConfigOption)
            {
                case ClusterConfigWizard.ClusterConfigOptions.Install:
                    // An IP-less install is described with the selected proxy node in the first
                    // placeholder, where the other branch uses the plug-in client name.
                    if (data.IsIpLessClusterConfiguration)
                    {
                        // ProxyNodeSelected is read from WizardData and is not set anywhere on
                        // this page.
                        operation = string.Format(Properties.Resources.Summary_Operation_InstallIPLess, WizardData.ProxyNodeSelected, clusterName);
                    }
                    else
                    {
                        operation = string.Format(Properties.Resources.Summary_Operation_Install, data.CurrentPlugIn.ClientName, clusterName);
                    }
                    break;
                case ClusterConfigWizard.ClusterConfigOptions.Add:
                    operation = string.Format(Properties.Resources.Summary_Operation_Add, data.CurrentPlugIn.ClientName, clusterName);
                    break;
                case ClusterConfigWizard.ClusterConfigOptions.Uninstall:
                    // The IP-less uninstall format is passed only the cluster name.
                    if(data.IsIpLessClusterConfiguration)
                    {
                        operation = string.Format(Properties.Resources.Summary_Operation_Uninstall_IPLess, clusterName);
                    }
                    else
                    {
                        operation = string.Format(Properties.Resources.Summary_Operation_Uninstall, data.CurrentPlugIn.ClientName, clusterName);
                    }
                    break;
                case ClusterConfigWizard.ClusterConfigOptions.Display:
                    // For IP-less Display, look for the node that UpdateRadioButtonsLabels
                    // recorded as ProxyNodeExisting. The context line is filled only when such a
                    // node exists, and if several nodes match, the last one wins.
                    if (data.IsIpLessClusterConfiguration)
                    {
                        foreach(ClusterNode  node in WizardData.ClusterNodes)
                        {
                            string nodeName = node.Name;
                            if (nodeName == WizardData.ProxyNodeExisting)
                            {
                                operationContext =
                                    string.Format(Properties.Resources.Summary_Operation_Display_IPLess, clusterName, nodeName);
                            }
                        }
                    }
                    // The operation line is set in both Display branches, so an IP-less display
                    // shows the context line and the operation line together.
                    operation = string.Format(Properties.Resources.Summary_Operation_Display, data.CurrentPlugIn.ClientName, clusterName);
                    break;
            }
          
            // Outside IP-less Display, operationContext is empty, so this entry is just two line
            // breaks.
            entries.Add(new SummarizableEntry(operationContext + NewLine + NewLine, FontStyle.Bold));
            entries.Add(new SummarizableEntry(operation + NewLine, FontStyle.Bold));

            Cursor.Current = restoreCursor;
            return entries;
        }

        /// <summary>
        /// Hides the storage sub-type group box unless IsWin2012OrNewer is true, and always hides
        /// it for ExchangeDAG. Otherwise the box stays as InitializeComponent built it, with CSV
        /// checked and both sub-type buttons disabled.
        /// </summary>
        internal override void LoadPage()
        {
            // The base class loads first, so the visibility changes below are applied to a page it
            // has already prepared.
            base.LoadPage();
            if (!ClusterConfigWizard.IsWin2012OrNewer())
            {
                groupBox1.Visible = false;
            }
            if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.ExchangeDAG)
            {
                 groupBox1.Visible = false;
            }
        }

        /// <summary>
        /// Rebuilds the page on every activation, and the order of steps matters.
        /// UpdateRadioButtonsLayout sets Enabled to true on most visible options, so
        /// DetermineAvailableOptions must run after it; run the other way round, the availability
        /// rules would be overwritten.
        /// </summary>
        internal override void PageSetActive(WizardEventArgs e)
        {
            // This will suspend updating the layout.
            this.SuspendLayout();
            // Set the base class members.
            base.PageSetActive(e);

            // Next is always enabled here. OnQueryNext can still stop the move when the user
            // declines the dirty-cluster warning.
            Wizard.EnableNextButton(true);
            Wizard.SetDefaultAcceptButton(WizardButtons.Next);
            // Resetting to Unknown makes the layout step check Install, or InstallIPLess on an
            // IP-less cluster. SetUIElementsToData assigns the real option when Next is pressed.
            WizardData.ClusterConfigOption = ClusterConfigWizard.ClusterConfigOptions.Unknown;

            // Replaces the two placeholders from InitializeComponent's text with the plug-in
            // client name and the cluster name.
            labelOption.Text = string.Format(Properties.Resources.Wizard_ConfigPage_labelOption, WizardData.CurrentPlugIn.ClientName, WizardData.CurrentClusterData.ClusterName);

            // Some cases in UpdateRadioButtonsLabels use a button's own Text as the format string.
            // Those placeholders are used up on the first activation, and later activations format
            // text that no longer contains them.
            UpdateRadioButtonsLabels(WizardData.CurrentPlugInType);

            // Puts the standard Cancel caption back on every activation.
            Wizard.CancelButtonText = Properties.Resources.Button_Text_Cancel;

            // Passes the Unknown value that was assigned a few lines above, so the Unknown/Install
            // case of the layout switch is always the one taken here.
            UpdateRadioButtonsLayout(WizardData.CurrentPlugInType, WizardData.ClusterConfigOption);
            DetermineAvailableOptions();

            // On a dirty cluster environment, warning icons with explanations are placed beside
            // Install, InstallIPLess and Add. Both providers use the icon supplied by
            // Wizard.GetIcon.
            if (WizardData.CurrentClusterData.IsClusterEnvDirty)
            {
                errorProviderInstallWhenDirty.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Warning);
                errorProviderInstallWhenDirty.SetError(radioButtonInstall, Properties.Resources.Install_When_Cluster_Is_Dirty);
                errorProviderInstallWhenDirty.SetError(radioButtonInstallIPLess, Properties.Resources.Install_When_Cluster_Is_Dirty);
                errorProviderAddWhenDirty.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Warning);
                errorProviderAddWhenDirty.SetError(radioButtonAdd, Properties.Resources.Add_When_Cluster_Is_Dirty);
            }
            else
            {
                 // An empty string removes any error icon an earlier activation left on a button,
                 // because ErrorProvider treats an empty message as no error.
                 errorProviderInstallWhenDirty.SetError(radioButtonInstall, string.Empty);
                 errorProviderInstallWhenDirty.SetError(radioButtonInstallIPLess, string.Empty);
                 errorProviderAddWhenDirty.SetError(radioButtonAdd, string.Empty);
            }
            // The layout suspended at the start is resumed, and a layout pass is forced so the
            // moved and newly shown buttons are drawn in place.
            this.ResumeLayout(true);
            this.PerformLayout();
        }

        /// <summary>
        /// Copies the page into WizardData when the user navigates away. DetermineStorageType runs
        /// first for both Back and Next and reads the checked buttons. Back only resets the option,
        /// while Next maps the checked button to ClusterConfigOption plus any related virtual
        /// client type or storage sub-type.
        /// </summary>
        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
            DetermineStorageType();

            if (wizEventArgs.GeneratingButton == WizardButtons.Back)
            {
                WizardData.ClusterConfigOption = ClusterConfigWizard.ClusterConfigOptions.Unknown;
            }
            else // It was the next button.
            {
                // All option buttons are direct children of the page, so their auto-check keeps at
                // most one checked. This chain therefore acts on whichever single one is selected.
                if (radioButtonInstall.Checked)
                {
                    WizardData.ClusterConfigOption = ClusterConfigWizard.ClusterConfigOptions.Install;
                    // Cleared because DetermineAvailableOptions may have set
                    // IsIpLessClusterConfiguration to true when it found an existing proxy node.
                    WizardData.IsIpLessClusterConfiguration = false;
                    
                    // If we selected Install and this is HyperV use the default virtual type CSV
                    if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV)
                    {
                        // For HyperV, a plain Install records ProxyPhysical when IsWin2012OrNewer
                        // is true and Federated otherwise.
                        if(ClusterConfigWizard.IsWin2012OrNewer())
                        {
                            WizardData.VirtualClientType = ClusterConfigWizard.VirtualClientTypes.ProxyPhysical;
                        }
                        else
                        {
                            WizardData.VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                        }
                    }
                    
                }
                else if (radioButtonInstallIPLess.Checked)
                {
                    // An IP-less install is stored as Install plus the IP-less flag.
                    // GetSummaryInfo and later consumers tell the two kinds apart by that flag.
                    WizardData.ClusterConfigOption = ClusterConfigWizard.ClusterConfigOptions.Install;
                    WizardData.IsIpLessClusterConfiguration = true;
                }
                else if (radioButtonInstallOther.Checked)
                {
                    // InstallOther is also stored as Install. It is told apart by StorageSubType,
                    // taken from the sub-type buttons, where CSV is checked by default.
                    WizardData.ClusterConfigOption = ClusterConfigWizard.ClusterConfigOptions.Install;
                    if(radioButtonSubStorageTypeCSV.Checked)
                        WizardData.StorageSubType = ClusterConfigWizardData.Win12StorageType.CSV;
                    else
                        WizardData.StorageSubType = ClusterConfigWizardData.Win12StorageType.SMB;

                    // If we selected Install and this is HyperV use the default virtual type Federated
                    if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV)
                    {
                        // The SMB-style install always uses a federated virtual client for HyperV,
                        // on every OS level.
                        WizardData.VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                    }
                }
                else if (radioButtonAdd.Checked)
                {
                    // Add changes the HyperV virtual client type only when IsWin2012OrNewer is
                    // true. On older systems the earlier value is kept.
                    WizardData.ClusterConfigOption = ClusterConfigWizard.ClusterConfigOptions.Add;
                    // If we selected Add and this is HyperV use the default federated virtual type for Win2012
                    if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV)
                    {
                        if (ClusterConfigWizard.IsWin2012OrNewer())
                        {
                            WizardData.VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                        }
                    }
                }
                else if (radioButtonDisplay.Checked)
                {
                    // Display and the plain Uninstall change only the option and leave the virtual
                    // client type as it was.
                    WizardData.ClusterConfigOption = ClusterConfigWizard.ClusterConfigOptions.Display;
                }
                else if (radioButtonUninstall.Checked)
                {
                    WizardData.ClusterConfigOption = ClusterConfigWizard.ClusterConfigOptions.Uninstall;
                }
                else if (radioButtonUnInstallOther.Checked)
                {
                    // UnInstallOther is stored as Uninstall. For HyperV it switches the virtual
                    // client type to Federated, while the plain Uninstall leaves it unchanged.
                    WizardData.ClusterConfigOption = ClusterConfigWizard.ClusterConfigOptions.Uninstall;
                    // If we selected Uninstall and this is HyperV use the federated virtual type
                    if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV)
                    {
                        WizardData.VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                    }
                }
                else
                {
                    // Nothing is written here, so ClusterConfigOption keeps the Unknown value
                    // assigned in PageSetActive.
                    ;// No specification was selected.  This should not be able to happen.
                }
            }
        }

        /// <summary>
        /// Asks for confirmation only when the cluster environment is dirty and one of the three
        /// install-type buttons is checked. Add, Display and both removals pass without a prompt.
        /// </summary>
        internal override void OnQueryNext(WizardBase sender, WizardEventArgs e)
        {
            // Navigation is allowed unless the dialog below is answered No.
            e.Cancel = false;

            if(WizardData.CurrentClusterData.IsClusterEnvDirty)
            {
                if (radioButtonInstall.Checked || radioButtonInstallOther.Checked || radioButtonInstallIPLess.Checked)
                {
                    // Lists each node whose IsAgentInstalled is true, one per line. If no node
                    // qualifies, the list is empty and the message is shown without names.
                    StringBuilder installedNodes = new StringBuilder();
                    foreach (ClusterNode node in WizardData.ClusterNodes)
                    {
                        if (node.IsAgentInstalled)
                            installedNodes.AppendLine(node.Name);
                    }

                    // The message format receives the backup agent service name and the node list.
                    // The caption is built from the application name resource and AppShortName.
                    string message = string.Format(Properties.Resources.Wizard_ConfigPage_MessageBox, WizardData.CurrentClusterData.BackupAgentServiceName, installedNodes.ToString());
                    DialogResult answer = MessageBox.Show(message, string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                    // The dialog offers only Yes and No, so No cancels the move and Yes lets it
                    // continue.
                    if (answer == DialogResult.No)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        e.Cancel = false;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the current plug-in type to its allowed operations and storage combination. The
        /// combination is reset to Failover first, but ConfigOption is not reset, so any case that
        /// makes no assignment leaves the previous flags in place.
        /// </summary>
        protected override void SetPlugInSpecificSettings()
        {
            ClusterConfigWizardData data = WizardData;

            ClientStorageTypeCombination = ClientStorageTypeCombinations.Failover;  // the default but call it out here anyway

            switch (data.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.FailoverFileServer:
                    // FailoverFileServer offers its three operations only for non-proxy virtual
                    // client types. A proxy type leaves ConfigOption untouched.
                    if (data.VirtualClientType != ClusterConfigWizard.VirtualClientTypes.ProxyPhysical
                        && data.VirtualClientType != ClusterConfigWizard.VirtualClientTypes.ProxyVirtual)
                    {
                        ConfigOption = ConfigOptions.Install | ConfigOptions.Uninstall | ConfigOptions.Display;
                        // default is ClientStorageTypeCombination = ClientStorageTypeCombinations.Failover;
                    }
                    break;
                case PlugIn.PlugInTypes.ProxyFileServer:
                    // ProxyFileServer is the reverse: its three operations are set only for the
                    // ProxyPhysical or ProxyVirtual virtual client types.
                    if (data.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical || data.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyVirtual)
                    {
                        ConfigOption = ConfigOptions.Install | ConfigOptions.Uninstall | ConfigOptions.Display;
                       // default is  ClientStorageTypeCombination = ClientStorageTypeCombinations.Failover;
                    }
                    else
                    {
                                // in theory this shouldn't happen because this VirtualClientType will only be available/selectable when the ProxyFileServer 
                                // selected and we would skip this page and ponit to the "VirtualClientSelection" page and skip this page, but anyway
                    }
                    break;
                case PlugIn.PlugInTypes.ExchangeDAG:
                    // ExchangeDAG is the only plug-in given InstallIPLess, and it also gets Add.
                    // Its combination stays Failover.
                    ConfigOption = ConfigOptions.Install | ConfigOptions.Add | ConfigOptions.Uninstall | ConfigOptions.Display | ConfigOptions.InstallIPLess;
                    // default is  ClientStorageTypeCombination = ClientStorageTypeCombinations.Failover;
                    break;
                case PlugIn.PlugInTypes.HyperV:
                    // Windows 2012 depends on VirtualClientType == CSV or Federated
                    if (ClusterConfigWizard.IsWin2012OrNewer())
                    {
                        // When IsWin2012OrNewer is true, HyperV gets six operations, including
                        // InstallOther and UninstallOther, and the combination
                        // SMB_Fed_And_CSV_Proxy. DetermineAvailableOptions uses that combination
                        // to enable the SMB pair.
                        ConfigOption = ConfigOptions.Install | ConfigOptions.InstallOther | ConfigOptions.Add | ConfigOptions.Uninstall | ConfigOptions.UninstallOther | ConfigOptions.Display;
                        ClientStorageTypeCombination = ClientStorageTypeCombinations.SMB_Fed_And_CSV_Proxy;
                    }
                    else  //windows 2008R2  
                    {
                        // On older systems HyperV has no SMB pair. It gets four operations and the
                        // CSV_Federated combination.
                        ConfigOption = ConfigOptions.Install | ConfigOptions.Add | ConfigOptions.Uninstall | ConfigOptions.Display;
                        ClientStorageTypeCombination = ClientStorageTypeCombinations.CSV_Federated;
                    }

                    break;
                // SAP, SQL, SQLAlwaysOn, SharePoint, SharePointAlwaysOn, Lotus and Oracle all get
                // the same three operations and keep the Failover combination.
                case PlugIn.PlugInTypes.SAP:
                    ConfigOption = ConfigOptions.Install | ConfigOptions.Uninstall | ConfigOptions.Display;
                    // default is  ClientStorageTypeCombination = ClientStorageTypeCombinations.Failover;
                    break;
                case PlugIn.PlugInTypes.SQL:
                    ConfigOption = ConfigOptions.Install | ConfigOptions.Uninstall | ConfigOptions.Display;
                    // default is  ClientStorageTypeCombination = ClientStorageTypeCombinations.Failover;
                    break;
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                    ConfigOption = ConfigOptions.Install | ConfigOptions.Uninstall | ConfigOptions.Display;
                    // default is  ClientStorageTypeCombination = ClientStorageTypeCombinations.Failover;
                    break;
                case PlugIn.PlugInTypes.SharePoint:
                    ConfigOption = ConfigOptions.Install | ConfigOptions.Uninstall | ConfigOptions.Display;
                    // default is  ClientStorageTypeCombination = ClientStorageTypeCombinations.Failover;
                    break;
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    ConfigOption = ConfigOptions.Install | ConfigOptions.Uninstall | ConfigOptions.Display;
                    // default is  ClientStorageTypeCombination = ClientStorageTypeCombinations.Failover;
                    break;
                case PlugIn.PlugInTypes.Lotus:
                    ConfigOption = ConfigOptions.Install | ConfigOptions.Uninstall | ConfigOptions.Display;
                    // default is  ClientStorageTypeCombination = ClientStorageTypeCombinations.Failover;
                    break;
                case PlugIn.PlugInTypes.Oracle:
                    ConfigOption = ConfigOptions.Install | ConfigOptions.Uninstall | ConfigOptions.Display;
                    // default is  ClientStorageTypeCombination = ClientStorageTypeCombinations.Failover;
                    break;

            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Decides which visible options can be used, then checks a default. If support files are
        /// missing, everything except Display is disabled. Proxy virtual client types are judged by
        /// a proxy helper service on each proxy node. All other types are judged by how many nodes
        /// already have the client and whether the environment is dirty, then refined per plug-in.
        /// Test data can force the main options on.
        /// </summary>
        private void DetermineAvailableOptions()
        {
            Cursor restoreCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            ClusterConfigWizardData data = WizardData;
            // UnInstallOther starts disabled here, and only the branches below can enable it
            // again.
            radioButtonUnInstallOther.Enabled = false;

            // With missing support files, Display keeps the Enabled state it got from the layout,
            // so the default cascade falls through to Display unless test data turns the other
            // options back on.
            if (Wizard.AnyMissingSupportFiles)
            {
                radioButtonInstall.Enabled = false;
                radioButtonInstallIPLess.Enabled = false;
                radioButtonInstallOther.Enabled = false;
                radioButtonAdd.Enabled = false;
                radioButtonUninstall.Enabled = false;
                radioButtonUnInstallOther.Enabled = false;
                Program.Logger.Debug("There are one or more missing support files so we are disabling all configuration options except the display/view option");
            }
            else
            {
                // For proxy virtual client types, Uninstall stays off unless at least one proxy
                // node passes both checks in the loop.
                if (data.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyVirtual || data.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical)
                {
                    radioButtonUninstall.Enabled = false;

                    foreach (ClusterNode node in data.ClusterNodes)
                    {
                        // Nodes with a negative PreferredProxyIndex are not proxy candidates and
                        // are skipped.
                        if (node.PreferredProxyIndex < 0)
                             continue; // skip because this node is not marked to be proxy

                        string serviceName = Properties.Resources.winClusterSvcName; 

                        bool serviceExists = false;
                        // In test-data mode no service lookup is made and serviceExists stays
                        // false, so no node qualifies and the loop only logs.
                        if (!ClusterConfigWizard.USE_TEST_DATA)
                            serviceExists = RENRILIO.FENDABEX.Common.Utility.DoesServiceExist(serviceName, node.Name);

                        // The service is looked up on each node, but the proxy flag is always read
                        // from data.GarladexInstVarDir. Only the service test therefore differs
                        // from one node to the next.
                        if (serviceExists                   // AND our proxy helper service was found to be installed 
                            && data.DoesConfigFlagExist(RENRILIO.FENDABEX.Common.ClusterConstants.proxyFlag, data.GarladexInstVarDir))     // AND the Proxy flag is present in the garladexPluginClient.cmd
                        {
                            Program.Logger.Debug("Our proxy helper service was found to be installed on proxy node '" + node.Name + "'. Also, the proxy flag is present in the plugin command file. ");
                            // The first qualifying node is enough: Uninstall is enabled, Install
                            // is disabled, and the remaining nodes are not examined.
                            radioButtonUninstall.Enabled = true;
                            radioButtonInstall.Enabled = false;
                            break;
                        }
                        else
                        {
                            Program.Logger.Debug("Our proxy helper service is not installed on proxy node '" + node.Name + "'");
                        }
                    }

                    if (ClientStorageTypeCombination == ClientStorageTypeCombinations.SMB_Fed_And_CSV_Proxy)
                    {
                        // InstallOther is always the opposite of UnInstallOther, so exactly one
                        // SMB choice is offered: removal when an SMB federated setup exists,
                        // installation otherwise.
                        radioButtonUnInstallOther.Enabled = WizardData.isSMBFederatedExists();
                        radioButtonInstallOther.Enabled = !radioButtonUnInstallOther.Enabled; 
                    }
                    
                    // The reason is logged at Info level, so it is recorded even when debug
                    // logging is off.
                    if (!radioButtonUninstall.Enabled)
                    {
                        Program.Logger.Info("Our proxy helper service is not installed on any of the proxy node(s), therefore there is nothihng to Remove");
                    }
                }
                else
                {
                    // Every branch below sets the option buttons from WhatNodesInstalled. The
                    // plug-in switch that follows may then override Install and Uninstall.
                    switch (data.WhatNodesInstalled)
                    {
                        case ClusterConfigWizardData.NodesInstalled.NoNodesInstalled:
                            Program.Logger.Debug("The virtual/cluster client is not installed on any of the cluster nodes");

                            switch (ClientStorageTypeCombination)
                            {
                                // With no nodes installed on the SMB/CSV combination, both
                                // installs are offered, Add and Uninstall are off, and the SMB
                                // removal depends on an existing SMB federated setup.
                                // InstallIPLess is not touched and keeps its layout state.
                                case ClientStorageTypeCombinations.SMB_Fed_And_CSV_Proxy:
                                    radioButtonInstall.Enabled = true;
                                    radioButtonInstallOther.Enabled = true;
                                    radioButtonAdd.Enabled = false;
                                    radioButtonUninstall.Enabled = false;
                                    radioButtonUnInstallOther.Enabled = WizardData.isSMBFederatedExists();
                                    break;
                                case ClientStorageTypeCombinations.Failover:
                                case ClientStorageTypeCombinations.CSV_Federated:
                                case ClientStorageTypeCombinations.CSV_Proxy:
                                case ClientStorageTypeCombinations.SMB_Federated:
                                    // On an IP-less cluster only Install is disabled, and
                                    // InstallIPLess keeps its layout state. Otherwise both install
                                    // variants are enabled.
                                    if (WizardData.CurrentClusterData.IsIpless())
                                    {
                                        radioButtonInstall.Enabled = false;
                                        
                                    }
                                    else
                                    {
                                        radioButtonInstall.Enabled = true;
                                        radioButtonInstallIPLess.Enabled = true;
                                    }

                                    radioButtonInstallOther.Enabled = false;
                                    radioButtonAdd.Enabled = false;
                                    radioButtonUninstall.Enabled = false;

                                    // A Failover virtual client type allows Uninstall even when no
                                    // node reports the client installed.
                                    if (data.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.Failover)
                                    {
                                        radioButtonUninstall.Enabled = true;
                                    }
                                    radioButtonUnInstallOther.Enabled = WizardData.isSMBFederatedExists();
                                    
                                    // This might be the path for our IP-less cluster env
                                    foreach (ClusterNode node in WizardData.ClusterNodes)
                                    {
                                        string nodeName = node.Name;
                                        if (nodeName == WizardData.ProxyNodeExisting)
                                        {
                                            radioButtonUninstall.Enabled = true;
                                            radioButtonInstall.Enabled = false;
                                            radioButtonInstallIPLess.Enabled = true;
                                            data.IsIpLessClusterConfiguration = true;
                                        }
                                    }
                                    break;
                            } // switch (ClientStorageTypeCombination)
                            break;

                        case ClusterConfigWizardData.NodesInstalled.SomeNodesInstalled:
                            Program.Logger.Debug("The virtual/cluster client is installed on some but not all of the cluster nodes");
                            // On a clean environment with some nodes installed, no install is
                            // offered. Add is allowed only on a non-IP-less cluster, and both
                            // removals are enabled.
                            if (!data.CurrentClusterData.IsClusterEnvDirty)
                            {
                                radioButtonInstall.Enabled = false;
                                radioButtonInstallIPLess.Enabled = false;
                                radioButtonInstallOther.Enabled = false;

                                if (WizardData.CurrentClusterData.IsIpless())
                                {
                                    radioButtonAdd.Enabled = false;
                                }
                                else
                                {
                                    radioButtonAdd.Enabled = true;
                                }
                                radioButtonUninstall.Enabled = true;
                                radioButtonUnInstallOther.Enabled = true;
                            }
                            else
                            {
                                // On a dirty environment the install options come back instead, so
                                // the user can configure again. InstallIPLess is enabled in both
                                // branches, and plain Install only when the cluster is not
                                // IP-less.
                                if (WizardData.CurrentClusterData.IsIpless())
                                {
                                    radioButtonInstallIPLess.Enabled = true;
                                }
                                else
                                {
                                    radioButtonInstall.Enabled = true;
                                    radioButtonInstallIPLess.Enabled = true; // this is temporary until we enable the add with proxy option
                                }
                                radioButtonInstallOther.Enabled = true;
                                radioButtonAdd.Enabled = false;
                                radioButtonUninstall.Enabled = false;
                                radioButtonUnInstallOther.Enabled = false;
                            }
                            break;

                        case ClusterConfigWizardData.NodesInstalled.AllNodesInstalled:
                            Program.Logger.Debug("The virtual/cluster client is installed on all of the cluster nodes");
                            // With every node installed on a clean environment, only the two
                            // removals and Display remain usable.
                            if (!data.CurrentClusterData.IsClusterEnvDirty)
                            {
                                radioButtonInstall.Enabled = false;
                                radioButtonInstallIPLess.Enabled = false;
                                radioButtonInstallOther.Enabled = false;
                                radioButtonAdd.Enabled = false;
                                radioButtonUninstall.Enabled = true;
                                radioButtonUnInstallOther.Enabled = true;
                            }
                            else
                            {
                                // A dirty environment with every node installed is handled exactly
                                // like the dirty partial case above.
                                if (WizardData.CurrentClusterData.IsIpless())
                                {
                                    radioButtonInstallIPLess.Enabled = true;
                                } 
                                else
                                {
                                    radioButtonInstall.Enabled = true;
                                    radioButtonInstallIPLess.Enabled = true; // this is temporary until we enable the add with proxy option
                                }
                                radioButtonInstallOther.Enabled = true;
                                radioButtonAdd.Enabled = false;
                                radioButtonUninstall.Enabled = false;
                                radioButtonUnInstallOther.Enabled = false;
                            }
                            break;
                    }

                    // Refine the options based on which PlugIn is selected.
                    switch (data.CurrentPlugInType)
                    {
                        // For SQL, both Install and Uninstall are replaced by the plug-in's own
                        // settings, whatever the node-count switch decided.
                        case PlugIn.PlugInTypes.SQL:
                            radioButtonInstall.Enabled = data.CurrentPlugIn.SqlClientSettings.AvailabilityForInstall;
                            radioButtonUninstall.Enabled = data.CurrentPlugIn.SqlClientSettings.IsInstalled;
                            break;

                        // Both AlwaysOn plug-ins read the shared AlwaysonClientSettings object.
                        case PlugIn.PlugInTypes.SQLAlwaysOn:
                        case PlugIn.PlugInTypes.SharePointAlwaysOn:
                            radioButtonInstall.Enabled = data.CurrentPlugIn.AlwaysonClientSettings.AvailabilityForInstall;
                            radioButtonUninstall.Enabled = data.CurrentPlugIn.AlwaysonClientSettings.IsInstalled;
                            break;

                        case PlugIn.PlugInTypes.SharePoint:
                            radioButtonInstall.Enabled = data.CurrentPlugIn.SharepointClientSettings.AvailabilityForInstall;

                            radioButtonUninstall.Enabled = data.CurrentPlugIn.SharepointClientSettings.IsInstalled;
                            break;

                        // For FailoverFileServer, Uninstall is allowed when any file-server group
                        // service is installed, and Install when any is still available. The
                        // helper fills the second answer through its ref parameter.
                        case PlugIn.PlugInTypes.FailoverFileServer:
                            Program.Logger.Debug("Updating radio button states for FailoverFileServer plug-in based on available File Server services");
                            bool isServiceAvailable = false;
                            radioButtonUninstall.Enabled = IsAnyFileServerServiceInstalled(ref isServiceAvailable);
                            radioButtonInstall.Enabled = isServiceAvailable;
                            break;
                        // These plug-in types keep the states from the node-count switch
                        // unchanged.
                        case PlugIn.PlugInTypes.ExchangeDAG:
                        case PlugIn.PlugInTypes.HyperV:
                            break;
                        case PlugIn.PlugInTypes.SAP:
                            break;
                        case PlugIn.PlugInTypes.Lotus:
                            break;
                        case PlugIn.PlugInTypes.Oracle:
                            break;
                        default:
                            ;
                            break;
                    }
                }
            }

            // Force the Enable status of the primary operation to true.
            if (ClusterConfigWizard.USE_TEST_DATA)
            { 
                // Test data forces the four primary options on. InstallOther and UnInstallOther
                // keep whatever state was set above.
                radioButtonInstall.Enabled = true;
                radioButtonInstallIPLess.Enabled = true;
                radioButtonAdd.Enabled = true;
                radioButtonUninstall.Enabled = true;
            }

            // Figure out what default option should be selected regarding radio buttons:
            //  - If Install is allowed (and visible) then Install gets the default (checked) state, otherwise if Add is allowed (and visible) then Add gets the default (checked) state, otherwise 
            //      if Uninstall is allowed (and visible) then Uninstall gets the default (checked) state,  otherwise Display gets the default (checked) state.

            radioButtonInstall.Checked = radioButtonInstall.Visible ? radioButtonInstall.Enabled : false;
            // Each step checks a button only if it is both visible and enabled, in the order
            // Install, InstallIPLess, Add, Uninstall. Checking one clears the others through
            // auto-check. For example, with Install hidden and InstallIPLess disabled but Add
            // usable, Add is checked.
            if (!radioButtonInstall.Checked)
            {
                radioButtonInstallIPLess.Checked = radioButtonInstallIPLess.Visible ? radioButtonInstallIPLess.Enabled : false;
                if (!radioButtonInstallIPLess.Checked)
                {
                    radioButtonAdd.Checked = radioButtonAdd.Visible ? radioButtonAdd.Enabled : false;
                    if (!radioButtonAdd.Checked)
                    {
                        radioButtonUninstall.Checked = radioButtonUninstall.Visible ? radioButtonUninstall.Enabled : false;
                            if (!radioButtonUninstall.Checked)
                            {
                                // Display is checked without any test of its Visible or Enabled
                                // state.
                                radioButtonDisplay.Checked = true;	// default to Display/View
                            }
                    }
                }
            }

            // The cursor saved at the start is restored here, after all the enable and check
            // changes.
            Cursor.Current = restoreCursor;
        }

        /// <summary>
        /// Formats the button texts and tooltips for the plug-in type. For ExchangeDAG it also
        /// scans the nodes for an existing proxy node and records it in
        /// WizardData.ProxyNodeExisting, which DetermineAvailableOptions and GetSummaryInfo both
        /// read. Plug-in types not listed keep their current texts.
        /// </summary>
        private void UpdateRadioButtonsLabels(PlugIn.PlugInTypes plugInType)
        {
            ClusterConfigWizardData data = WizardData;
            ClusterConfigData cluster = data.CurrentClusterData;

            switch (plugInType)
            {
                case PlugIn.PlugInTypes.FailoverFileServer:
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                case PlugIn.PlugInTypes.SQL:
                case PlugIn.PlugInTypes.SAP:
                case PlugIn.PlugInTypes.SharePoint:
                case PlugIn.PlugInTypes.Lotus:
                case PlugIn.PlugInTypes.Oracle:
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    // The common install resource is given the plug-in terminology, with an empty
                    // string as its second argument.
                    radioButtonInstall.Text = string.Format(Properties.Resources.Install_Option_Common, data.CurrentPlugIn.ClusterTerminology, string.Empty);
                    radioButtonUninstall.Text = string.Format(Properties.Resources.Remove_Option_Common, data.CurrentPlugIn.ClusterTerminology);
                    // The button's own Text from InitializeComponent is used as the format string,
                    // so its placeholder is replaced with the terminology.
                    radioButtonDisplay.Text = string.Format(radioButtonDisplay.Text, data.CurrentPlugIn.ClusterTerminology);
                    toolTipOptions.SetToolTip(radioButtonInstall, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonInstall_ToolTip, data.CurrentPlugIn.ClusterTerminology));
                    toolTipOptions.SetToolTip(radioButtonDisplay, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonDisplay_ToolTip, data.CurrentPlugIn.ClusterTerminology));
                    toolTipOptions.SetToolTip(radioButtonUninstall, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonUnistall_ToolTip, data.CurrentPlugIn.ClusterTerminology));
                    break;
                case PlugIn.PlugInTypes.ProxyFileServer:
                    // ProxyFileServer uses its own install and remove texts and tooltips; only the
                    // Display texts are shared with the common case.
                    radioButtonInstall.Text = string.Format(Properties.Resources.Install_Option_FS_Proxy, data.CurrentPlugIn.ClusterTerminology);
                    radioButtonUninstall.Text = string.Format(Properties.Resources.Remove_Option_FS_Proxy, data.CurrentPlugIn.ClusterTerminology);
                    radioButtonDisplay.Text = string.Format(radioButtonDisplay.Text, data.CurrentPlugIn.ClusterTerminology);
                    toolTipOptions.SetToolTip(radioButtonInstall, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonInstall_ToolTip_ProxyFileServer, data.CurrentPlugIn.ClusterTerminology));
                    toolTipOptions.SetToolTip(radioButtonDisplay, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonDisplay_ToolTip, data.CurrentPlugIn.ClusterTerminology));
                    toolTipOptions.SetToolTip(radioButtonUninstall, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonUninstall_ToolTip_ProxyFileServer, data.CurrentPlugIn.ClusterTerminology));
                    break;
                case PlugIn.PlugInTypes.ExchangeDAG:
                   
                    // The wait cursor is shown because the node loop below looks up each node's
                    // var directory and reads configuration flags.
                    Cursor restoreCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;

                    radioButtonInstall.Text = string.Format(radioButtonInstall.Text, data.CurrentPlugIn.ClusterTerminology, string.Empty);
                    // The existing text is the format string, with the uppercased local node name
                    // as {0} and the terminology as {1}.
                    radioButtonInstallIPLess.Text = string.Format(radioButtonInstallIPLess.Text, data.LocalNodeName.ToUpper(), data.CurrentPlugIn.ClusterTerminology);
                    radioButtonAdd.Text = string.Format(radioButtonAdd.Text, data.CurrentPlugIn.ClusterTerminology);

                    foreach (ClusterNode node in WizardData.ClusterNodes)
                    {
                        string nodeName = node.Name;
                        // Cleared at the top of every pass, so after a loop with no match it ends
                        // empty. It keeps its old value only when the node list itself is empty.
                        WizardData.ProxyNodeExisting = string.Empty;
                        string varDir = WizardData.VarDirectoryPath(nodeName);
                        
                        // A node without a var directory is skipped and neither sets the proxy
                        // node nor changes the uninstall text.
                        if (varDir == string.Empty)
                            continue; // no Var dir found, therefore we don't have a node with AV client for this cluster
                        else //var dir exist check for config flag 
                        {
                            // The first node whose var directory has the federated flag becomes
                            // the existing proxy node. The uninstall text and tooltip switch to
                            // their IP-less versions naming the local node, and the loop stops.
                            if (WizardData.DoesConfigFlagExist(RENRILIO.FENDABEX.Common.ClusterConstants.federatedFlag, varDir ))
                            {
                                WizardData.ProxyNodeExisting = nodeName;
                                radioButtonUninstall.Text = string.Format(Properties.Resources.Wizard_ConfigPage_ButtonUnInstall_IPLess, data.LocalNodeName.ToUpper(), data.CurrentPlugIn.ClusterTerminology); 
                                toolTipOptions.SetToolTip(radioButtonUninstall, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonUninstall_IPLess_ToolTip, data.LocalNodeName.ToUpper(), data.CurrentPlugIn.ClusterTerminology));
                                break;
                            }
                            else
                            {
                                // Uses the current text as the format string, so only the first
                                // pass that reaches here finds a placeholder to fill.
                                radioButtonUninstall.Text = string.Format(radioButtonUninstall.Text, data.CurrentPlugIn.ClusterTerminology);
                                toolTipOptions.SetToolTip(radioButtonUninstall, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonUnistall_ToolTip, data.CurrentPlugIn.ClusterTerminology));
                            }
                        }
                        
                    }

                    // The remaining texts and tooltips are set after the loop, whatever it found.
                    radioButtonDisplay.Text = string.Format(radioButtonDisplay.Text, data.CurrentPlugIn.ClusterTerminology);
                    toolTipOptions.SetToolTip(radioButtonInstall, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonInstall_ToolTip, data.CurrentPlugIn.ClusterTerminology));
                    toolTipOptions.SetToolTip(radioButtonInstallIPLess, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonInstallIPLess_ToolTip, data.LocalNodeName.ToUpper(), data.CurrentPlugIn.ClusterTerminology));
                    toolTipOptions.SetToolTip(radioButtonAdd, string.Format(Properties.Resources.Wizard_ConfigPage_Configure_Client, data.CurrentPlugIn.ClusterTerminology));
                    toolTipOptions.SetToolTip(radioButtonDisplay, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonDisplay_ToolTip_All, data.CurrentPlugIn.ClusterTerminology));
                    Cursor.Current = restoreCursor;
                    break;
                // For HyperV the CSV pair comes from the proxy resources when IsWin2012OrNewer is
                // true. The SMB pair and Display always use the lowercased Cluster resource in
                // place of the plug-in terminology.
                case PlugIn.PlugInTypes.HyperV:
                    // Win2012 -- CSV and SMB push operations can both be allowed so labels will be different 

                    String csvText = ClusterConfigWizard.IsWin2012OrNewer() ? Properties.Resources.Install_Option_CSV_Proxy : Properties.Resources.Install_Option_CSV;
                    String csvTextRM = ClusterConfigWizard.IsWin2012OrNewer() ? Properties.Resources.Remove_Option_CSV_Proxy : Properties.Resources.Remove_Option_CSV;
                    radioButtonInstall.Text = string.Format(csvText, data.CurrentPlugIn.ClusterTerminology);
                    radioButtonInstallOther.Text = string.Format(Properties.Resources.Install_Option_SMB, Properties.Resources.Cluster.ToLower());
                    radioButtonAdd.Text = string.Format(radioButtonAdd.Text, data.CurrentPlugIn.ClusterTerminology);
                    radioButtonUninstall.Text = string.Format(csvTextRM, data.CurrentPlugIn.ClusterTerminology);
                    radioButtonUnInstallOther.Text = string.Format(Properties.Resources.Remove_Option_SMB, Properties.Resources.Cluster.ToLower());
                    radioButtonDisplay.Text = string.Format(radioButtonDisplay.Text, Properties.Resources.Cluster.ToLower());
                    toolTipOptions.SetToolTip(radioButtonInstall, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonInstall_ToolTip_HyperV, data.CurrentPlugIn.ClusterTerminology));
                    toolTipOptions.SetToolTip(radioButtonInstallOther, Properties.Resources.Wizard_ConfigPage_ButtonInstallOthr_ToolTip_HyperV);
                    toolTipOptions.SetToolTip(radioButtonDisplay, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonDisplay_ToolTip_All, data.CurrentPlugIn.ClusterTerminology));
                    toolTipOptions.SetToolTip(radioButtonAdd, string.Format(Properties.Resources.Wizard_ConfigPage_Configure_Client, data.CurrentPlugIn.ClusterTerminology));
                    toolTipOptions.SetToolTip(radioButtonUninstall, string.Format(Properties.Resources.Wizard_ConfigPage_ButtonUninstall_ToolTip_HyperV, data.CurrentPlugIn.ClusterTerminology));
                    toolTipOptions.SetToolTip(radioButtonUnInstallOther, Properties.Resources.Wizard_ConfigPage_ButtonUnInstallOthr_ToolTip_HyperV);
                    break;
                default:
                    ;
                    break;
            }
        }

        /// <summary>
        /// Stacks the options whose flags are set in a fixed order (Display, Install,
        /// InstallIPLess, InstallOther, Add, Uninstall, UninstallOther), starting at
        /// radioButtonInstall's location and stepping down by verticalControlGap. Options that are
        /// not allowed are hidden, disabled and moved out of view. Finally a button is checked from
        /// configType.
        /// </summary>
        private void UpdateRadioButtonsLayout(PlugIn.PlugInTypes plugInType, ClusterConfigWizard.ClusterConfigOptions configType)
        {
            // The first time, InstallInitializeComponent places radioButtonInstall at (43,123).
            // With Display, Install and Uninstall allowed, they land at y = 123, 146 and 169.
            Point startingControlOffSet = radioButtonInstall.Location;
            // The page size set in InitializeComponent is 592 by 349, so a hidden button's
            // top-left corner sits at the page's bottom-right corner, where none of it can be
            // seen.
            Point hideOffSet = new Point(this.Size.Width, this.Size.Height); // this needs to be outside the current control borders

            int currentHorizontalPos = startingControlOffSet.X;
            int currentVerticalPos = startingControlOffSet.Y;

            // Check and set the layout for the Display (View) (For files server and SQL) option.
            if ((ConfigOption & ConfigOptions.Display) == ConfigOptions.Display)
            {
                // Display, when allowed, is always the first entry and is enabled immediately.
                radioButtonDisplay.Visible = true;
                radioButtonDisplay.Enabled = true;
                radioButtonDisplay.Location = new Point(currentHorizontalPos, currentVerticalPos);
                currentVerticalPos += verticalControlGap;
            }
            else
            {
                radioButtonDisplay.Visible = false;
                radioButtonDisplay.Enabled = false;
                radioButtonDisplay.Location = hideOffSet;
            }

            // Check and set the layout for the Install option.
            if ((ConfigOption & ConfigOptions.Install) == ConfigOptions.Install)
            {
                // A shown option is enabled here. DetermineAvailableOptions, which runs next in
                // PageSetActive, decides its final state.
                radioButtonInstall.Visible = true;
                radioButtonInstall.Enabled = true;
                radioButtonInstall.Location = new Point(currentHorizontalPos, currentVerticalPos);
                currentVerticalPos += verticalControlGap;
            }
            else
            {
                radioButtonInstall.Visible = false;
                radioButtonInstall.Enabled = false;
                radioButtonInstall.Location = hideOffSet;
            }


            // Check and set the layout for the InstallInstallIPLess option option.
            if ((ConfigOption & ConfigOptions.InstallIPLess) == ConfigOptions.InstallIPLess)
            {
                // InstallIPLess is allowed only for ExchangeDAG, so for every other plug-in it is
                // hidden here.
                radioButtonInstallIPLess.Visible = true;
                radioButtonInstallIPLess.Enabled = true;
                radioButtonInstallIPLess.Location = new Point(currentHorizontalPos, currentVerticalPos);
                currentVerticalPos += verticalControlGap;
            }
            else
            {
                radioButtonInstallIPLess.Visible = false;
                radioButtonInstallIPLess.Enabled = false;
                radioButtonInstallIPLess.Location = hideOffSet;
            }

            // Check and set the layout for the Install-Other option.
            if ((ConfigOption & ConfigOptions.InstallOther) == ConfigOptions.InstallOther)
            {
                // InstallOther is shown only for HyperV when IsWin2012OrNewer is true, the only
                // case that sets this flag.
                radioButtonInstallOther.Visible = true;
                radioButtonInstallOther.Enabled = true;
                radioButtonInstallOther.Location = new Point(currentHorizontalPos, currentVerticalPos);
                currentVerticalPos += verticalControlGap;
            }
            else
            {
                radioButtonInstallOther.Visible = false;
                radioButtonInstallOther.Enabled = false;
                radioButtonInstallOther.Location = hideOffSet;
            }

            // Check and set the layout for the Add option.
            if ((ConfigOption & ConfigOptions.Add) == ConfigOptions.Add)
            {
                radioButtonAdd.Visible = true;
                radioButtonAdd.Enabled = true;
                radioButtonAdd.Location = new Point(currentHorizontalPos, currentVerticalPos);
                currentVerticalPos += verticalControlGap;
            }
            else
            {
                radioButtonAdd.Visible = false;
                radioButtonAdd.Enabled = false;
                radioButtonAdd.Location = hideOffSet;
            }

            // Check and set the layout for the Uninstall option.
            if ((ConfigOption & ConfigOptions.Uninstall) == ConfigOptions.Uninstall)
            {
                radioButtonUninstall.Visible = true;
                // Unlike the options above, a shown Uninstall starts disabled, so it stays off
                // unless DetermineAvailableOptions finds something to remove.
                radioButtonUninstall.Enabled = false;   // default is false
                radioButtonUninstall.Location = new Point(currentHorizontalPos, currentVerticalPos);
                currentVerticalPos += verticalControlGap;
            }
            else
            {
                radioButtonUninstall.Visible = false;
                radioButtonUninstall.Enabled = false;
                radioButtonUninstall.Location = hideOffSet;
            }

            // Check and set the layout for the UnInstall-Other option.
            if ((ConfigOption & ConfigOptions.UninstallOther) == ConfigOptions.UninstallOther)
            {
                radioButtonUnInstallOther.Visible = true;
                // UnInstallOther likewise starts disabled when shown; its enabling is left to
                // DetermineAvailableOptions.
                radioButtonUnInstallOther.Enabled = false;   // default is false
                radioButtonUnInstallOther.Location = new Point(currentHorizontalPos, currentVerticalPos);
                currentVerticalPos += verticalControlGap;
            }
            else
            {
                radioButtonUnInstallOther.Visible = false;
                radioButtonUnInstallOther.Enabled = false;
                radioButtonUnInstallOther.Location = hideOffSet;
            }

            // This selection is provisional, because PageSetActive calls DetermineAvailableOptions
            // afterwards, and its default cascade reassigns Checked on the main buttons.
            switch (configType)
            {
                case ClusterConfigWizard.ClusterConfigOptions.Unknown:
                case ClusterConfigWizard.ClusterConfigOptions.Install:
                    // On an IP-less cluster the IP-less install button is checked; otherwise the
                    // plain Install button is.
                    if (WizardData.CurrentClusterData.IsIpless())
                    {
                        radioButtonInstallIPLess.Checked = true;
                    }
                    else
                    {
                        radioButtonInstall.Checked = true;
                    }
                    break;
                case ClusterConfigWizard.ClusterConfigOptions.Add:
                    radioButtonAdd.Checked = true;
                    break;
                case ClusterConfigWizard.ClusterConfigOptions.Uninstall:
                    radioButtonUninstall.Checked = true;
                    break;
                case ClusterConfigWizard.ClusterConfigOptions.Display:
                    radioButtonDisplay.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Sets CurrentClusterData.StorageType from the plug-in type and, for HyperV when
        /// IsWin2012OrNewer is true, from the checked button. Failover is written first, so any
        /// case that makes no assignment ends at Failover. For example, on that newer HyperV path
        /// with Display checked, no branch matches and the type stays Failover.
        /// </summary>
        private void DetermineStorageType()
        {
            // fix for 452988 -- if failover then we need set the Failover storage type

            WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.Failover;  //default to Failover type

            switch (WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.ExchangeDAG:
                    // ExchangeDAG always records SMB storage, whichever option is checked.
                    WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.SMB;
                    break;
                case PlugIn.PlugInTypes.FailoverFileServer:
                    WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.Failover;
                    break;
                case PlugIn.PlugInTypes.ProxyFileServer:
                    WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.Failover;
                    break;
                case PlugIn.PlugInTypes.HyperV:
                    if (ClusterConfigWizard.IsWin2012OrNewer())
                    {
                        // On the newer HyperV path, the plain Install button stands for the CSV
                        // choice.
                        if (radioButtonInstall.Checked) // this is the CSV type and defulat to CSV type
                        {
                            WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.CSV;
                        }
                        else if (radioButtonInstallOther.Checked)
                        {
                            WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.SMB;
                            // InstallOther and Add also replace the plug-in's ClusterTerminology
                            // with the lowercased Cluster resource. That change stays on
                            // CurrentPlugIn and affects any text formatted with it later.
                            WizardData.CurrentPlugIn.ClusterTerminology = Properties.Resources.Cluster.ToLower();
                        }
                        else if (radioButtonAdd.Checked)
                        {
                            WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.SMB;
                            WizardData.CurrentPlugIn.ClusterTerminology = Properties.Resources.Cluster.ToLower();
                        }
                        else if (radioButtonUninstall.Checked)
                        {
                            WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.CSV;  // default for Uninstall is CSV for push v2v 
                        }
                        else if (radioButtonUnInstallOther.Checked)
                        {
                            // The SMB removal records SMB storage but, unlike InstallOther and
                            // Add, leaves the terminology unchanged.
                            WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.SMB;
                        }
                    }
                    else
                    {
                        // Before the IsWin2012OrNewer level, HyperV storage is always CSV,
                        // whatever the choice.
                        WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.CSV;
                    }
                    break;
                case PlugIn.PlugInTypes.SAP:
                    WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.Failover;
                    break;
                case PlugIn.PlugInTypes.SharePoint:
                    WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.Failover;
                    break;
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.Failover;
                    break;
                case PlugIn.PlugInTypes.SQL:
                    WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.Failover;
                    break;
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                    WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.Failover;
                    break;
                case PlugIn.PlugInTypes.Lotus:
                    WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.Failover;
                    break;
                case PlugIn.PlugInTypes.Oracle:
                    WizardData.CurrentClusterData.StorageType = RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.Failover;
                    break;
            }
        }

        /// <summary>
        /// Scans the current cluster's group services and looks only at FileServer-type ones. It
        /// returns true if any of them is installed, and sets isAvailable to true if any is not yet
        /// installed, so both can be true at once. An empty list returns false and leaves
        /// isAvailable false.
        /// </summary>
        private bool IsAnyFileServerServiceInstalled(ref bool isAvailable)
        {
            // The ref result is reset first, so a value passed in by the caller never carries
            // over.
            isAvailable = false;
            bool isInstalled = false;
            foreach (ClusterGroupService groupService in WizardData.CurrentClusterData.ClusterGroupServices)
            {
                if (groupService.ClusterGroupType == RENRILIO.FENDABEX.WMI.MSCluster.MSClusterGroupService.ClusterGroupTypes.FileServer)
                {
                    if (groupService.IsInstalled)
                    {
                        Program.Logger.Debug(string.Format("Found service '{0}' which is installed", groupService.Name));
                        isInstalled = true;
                    }
                    else
                    {
                        Program.Logger.Debug(string.Format("Found service '{0}' which is available to be installed", groupService.Name));
                        isAvailable = true;
                    }
                }
                else
                {
                    // Services of any other group type do not affect either result; they are only
                    // logged.
                    Program.Logger.Debug(string.Format("Found service '{0}' which will be skipped, because is not supported with selected plug-in", groupService.Name));
                }
            }

            return isInstalled;
        }

        #endregion
        /// <summary>
        /// Keeps the CSV and SMB sub-type buttons usable only while InstallOther is checked. The
        /// handler runs both when InstallOther gains the check and when it loses it, so the group
        /// always follows the selection.
        /// </summary>
        private void radioButtonInstallOther_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonInstallOther.Checked)
            {
                radioButtonSubStorageTypeCSV.Enabled = true;
                radioButtonSubStorageTypeSMB.Enabled = true;
            }
            else
            {
                radioButtonSubStorageTypeCSV.Enabled = false;
                radioButtonSubStorageTypeSMB.Enabled = false;
            }
        }

        /// <summary>
        /// Both sub-type handlers write StorageSubType. When the user switches from CSV to SMB, CSV
        /// losing its check writes SMB and SMB gaining its check also writes SMB, so the order of
        /// the two events does not matter.
        /// </summary>
        private void radioButtonSubStorageTypeCSV_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonSubStorageTypeCSV.Checked)
                WizardData.StorageSubType = ClusterConfigWizardData.Win12StorageType.CSV;
            else
                WizardData.StorageSubType = ClusterConfigWizardData.Win12StorageType.SMB;
        }

        /// <summary>
        /// This mirrors the CSV handler: gaining the check writes SMB, and losing it writes CSV.
        /// </summary>
        private void radioButtonSubStorageTypeSMB_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonSubStorageTypeSMB.Checked)
                WizardData.StorageSubType = ClusterConfigWizardData.Win12StorageType.SMB;
            else
                WizardData.StorageSubType = ClusterConfigWizardData.Win12StorageType.CSV;
        }
    }
}
