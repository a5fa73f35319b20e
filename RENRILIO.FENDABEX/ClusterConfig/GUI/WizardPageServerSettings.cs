/*
 * Wizard page where the user names the Garladex server by host name or IP address and enters the
 * client domain and port, with each field checked before the wizard moves on.
 * SetPlugInSpecificSettings and SetPageTitleAndDescription choose texts by plug-in type. LoadPage
 * fills labels and tooltips, and PageSetActive shows either the IPv4 or the IPv6 control according
 * to WizardData.IsIPv4. SetDataToUIElements copies GarladexServerSettings, and for some plug-ins
 * their own client settings, into the controls, and SetUIElementsToData writes them back.
 * ValidatePage and the Validated handlers report results through four ErrorProvider components,
 * and the radio buttons keep UseServerNameNotIP and the enabled controls in step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;

using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;

using Microsoft.Win32;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Page that edits WizardData.GarladexServerSettings. The wizard base class drives it through
    /// the overridden load, activate, data-transfer and validate methods.
    /// </summary>
    internal class WizardPageServerSettings : ClusterConfigPageBase
    {
        #region Wizard Methods

        public WizardPageServerSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Title-cased and lower-cased forms of the cluster term, set per plug-in type in
        /// SetPlugInSpecificSettings. Both stay empty until that method has run.
        /// </summary>
        private string clusterUpper = string.Empty;
        private string clusterLower = string.Empty;

        /// <summary>
        /// Plug-in specific explanatory text, set in SetPlugInSpecificSettings for Exchange DAG and
        /// Hyper-V only. For every other type it keeps its empty initial value.
        /// </summary>
        private string extraVarDirText = string.Empty;

        /// <summary>
        /// Shows a description naming the virtual client only when the current plug-in supplies a
        /// name. The title always comes from the wizard's step control.
        /// </summary>
        protected override void SetPageTitleAndDescription()
        {
            this.TitleText = Wizard.WizardStepControl.WizardStepText;

            string vClientName = string.Empty;

            // Each plug-in type keeps its name in a different settings object. Unknown, and any
            // type not listed, leaves vClientName empty, so no description is set.
            switch (this.WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.Unknown:
                    break;
                case PlugIn.PlugInTypes.ProxyFileServer:
                case PlugIn.PlugInTypes.HyperV:
                case PlugIn.PlugInTypes.ExchangeDAG:
                    vClientName = this.WizardData.CurrentPlugIn.VirtualClientSettings.BackupAgentName;
                    break;
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    vClientName = this.WizardData.CurrentPlugIn.AlwaysonClientSettings.ClusterGroupName;
                    break;
                case PlugIn.PlugInTypes.SQL:
                    vClientName = this.WizardData.CurrentPlugIn.SqlClientSettings.ClusterGroupName;
                    break;
                case PlugIn.PlugInTypes.SharePoint:
                    vClientName = this.WizardData.CurrentPlugIn.SharepointClientSettings.ClusterGroupName;
                    break;
                case PlugIn.PlugInTypes.FailoverFileServer:
                case PlugIn.PlugInTypes.SAP:
                case PlugIn.PlugInTypes.Lotus:
                case PlugIn.PlugInTypes.Oracle:
                    vClientName = this.WizardData.CurrentPlugIn.FailoverClientSettings.ClusterGroupName;
                    break;
            }

            // When the name counts as uninitialized, LabelPageDescription keeps whatever text and
            // visibility it already had.
            if (!ClusterConfigWizardData.IsStringUninitialized(vClientName))
            {
                this.DescriptionText = string.Format(
                    Resources.Wizard_VClient_LabelPageDescription, vClientName);
                this.LabelPageDescription.Visible = true;
            }
        }

        /// <summary>
        /// Fills the domain label and all tooltips with the application short name after the base
        /// class has loaded the page.
        /// </summary>
        internal override void LoadPage()
        {
            base.LoadPage();

            ClusterConfigWizardData wizData = this.WizardData;

            // Reads clusterLower as it stands at this moment, so the label shows an empty term if
            // SetPlugInSpecificSettings has not yet run.
            this.labelDomain.Text = string.Format(
                Resources.Wizard_ServerSettings_labelDomain,
                ApplicationConfig.AppShortName, this.clusterLower);

            this.toolTipServerSettings.SetToolTip(
                this.radioButtonServerName, string.Format(
                Resources.Wizard_ServerSettings_radioButtonServerName_ToolTip,
                ApplicationConfig.AppShortName));
            this.toolTipServerSettings.SetToolTip(
                this.radioButtonIP, string.Format(
                Resources.Wizard_ServerSettings_radioButtonIP_ToolTip,
                ApplicationConfig.AppShortName));
            this.toolTipServerSettings.SetToolTip(
                this.textBoxServerName, string.Format(
                Resources.Wizard_ServerSettings_textBoxServerName_ToolTip,
                ApplicationConfig.AppShortName));

            this.toolTipServerSettings.SetToolTip(
                this.ipAddressServer, string.Format(
                Resources.Wizard_ServerSettings_ipAddressServer_ToolTip,
                ApplicationConfig.AppShortName));
            this.toolTipServerSettings.SetToolTip(
                this.ipv6AddressServer, string.Format(
                Resources.Wizard_ServerSettings_ipv6AddressServer_ToolTip,
                ApplicationConfig.AppShortName));

            // The domain tooltip is the only one that also takes the plug-in's cluster terminology
            // as a second format argument.
            this.toolTipServerSettings.SetToolTip(
                this.textBoxDomain, string.Format(
                Resources.Wizard_ServerSettings_textBoxDomain_ToolTip,
                ApplicationConfig.AppShortName, wizData.CurrentPlugIn.ClusterTerminology));
            
            this.toolTipServerSettings.SetToolTip(
                this.textBoxPort, string.Format(
                Resources.Wizard_ServerSettings_textBoxPort_ToolTip,
                ApplicationConfig.AppShortName));
        }

        /// <summary>
        /// Runs each time the page becomes active. It switches between the IPv4 and IPv6 controls,
        /// which share one spot on the page, and relabels the IP radio button to match.
        /// </summary>
        internal override void PageSetActive(WizardEventArgs e)
        {
            bool isIPv4 = this.WizardData.IsIPv4;

            // Visibility and enabled state are set together so the hidden control cannot take
            // focus. UpdateNameAndIPControls may later re-enable both, but the hidden one stays
            // hidden.
            this.ipAddressServer.Visible = isIPv4;
            this.ipAddressServer.Enabled = isIPv4;
            this.ipv6AddressServer.Visible = !isIPv4;
            this.ipv6AddressServer.Enabled = !isIPv4;

            if (isIPv4)
            {
                this.radioButtonIP.Text = string.Format(
                    Resources.IPx_address,
                    Resources.IPv4);
            }
            else
            {
                this.radioButtonIP.Text = string.Format(
                    Resources.IPx_address,
                    Resources.IPv6);
            }

            // Stale domain and port errors from an earlier visit are cleared before the base class
            // continues activation. Name and IP errors are left for SetDataToUIElements and the
            // radio handlers.
            this.errorProviderBackupDomain.SetError(this.textBoxDomain, string.Empty);
            this.errorProviderPortNumber.SetError(this.textBoxPort, string.Empty);

            base.PageSetActive(e);
        }

        /// <summary>
        /// Sets the cluster wording and extraVarDirText for the current plug-in type. Plug-in types
        /// not listed leave all three fields unchanged.
        /// </summary>
        protected override void SetPlugInSpecificSettings()
        {
            ClusterConfigWizardData wizData = this.WizardData;
            // ToTitleCase and ToLower both follow the current thread culture, so the cased forms
            // of Resources.Cluster depend on the user's locale.
            TextInfo textInfo = Thread.CurrentThread.CurrentCulture.TextInfo;

            switch (wizData.CurrentPlugInType)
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
                    clusterUpper = textInfo.ToTitleCase(
                        Resources.Cluster);
                    clusterLower = Resources.Cluster.ToLower();
                    break;
                // Exchange DAG uses its own DAG term unchanged for both forms, with no case
                // conversion.
                case PlugIn.PlugInTypes.ExchangeDAG:
                    clusterUpper =
                        Resources.Cluster_DAG_Terminology;
                    clusterLower =
                        Resources.Cluster_DAG_Terminology;

                    this.extraVarDirText = string.Format(
                        Resources.Wizard_ServerSettings_extraVarDirText_ExchDAG,
                        wizData.CurrentPlugIn.ClusterTerminology);
                    break;
                case PlugIn.PlugInTypes.HyperV:
                    clusterUpper = textInfo.ToTitleCase(
                        Resources.Cluster);
                    clusterLower = Resources.Cluster.ToLower();

                    // Hyper-V on SMB storage chooses between an SMB-share and a CSV wording by the
                    // Windows storage subtype. Any other storage type uses the resource string
                    // with the CSV storage-type name inserted.
                    if (wizData.CurrentClusterData.StorageType == ClusterStorageType.SMB)
                    {
                        if (WizardData.StorageSubType == ClusterConfigWizardData.Win12StorageType.SMB)
                        {
                            this.extraVarDirText =
                                "(This is the directory on the SMB share containing the logs for the " +
                                wizData.CurrentPlugIn.ClusterTerminology + " client)";
                        }
                        else
                        {
                            this.extraVarDirText =
                                "(This is the directory on the CSV containing the logs for the " +
                                wizData.CurrentPlugIn.ClusterTerminology + " client)";
                        }
                    }
                    else
                    {
                        this.extraVarDirText = string.Format(
                            Resources.Wizard_ServerSettings_extraVarDirText_HyperV,
                            Resources.StorageType_CSV,
                            wizData.CurrentPlugIn.ClusterTerminology);
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies the saved settings into the controls. It then overrides the port and domain for
        /// some plug-ins and finally runs the name check so its icon is current.
        /// </summary>
        internal override void SetDataToUIElements()
        {
            // Setting the radio buttons here fires their CheckedChanged handlers. Those handlers
            // write the same UseServerNameNotIP value back and clear the other mode's error icon.
            UpdateNameAndIPControls(this.WizardData.GarladexServerSettings.UseServerNameNotIP);

            this.textBoxServerName.Text = this.WizardData.GarladexServerSettings.GarladexServerName;

            // Only one IP string is stored, and it is put into whichever control matches the
            // current IP family.
            if (this.WizardData.IsIPv4)
            {
                this.ipAddressServer.Text = this.WizardData.GarladexServerSettings.GarladexServerIP;
            }
            else
            {
                this.ipv6AddressServer.Text = this.WizardData.GarladexServerSettings.GarladexServerIP;
            }

            // In VDP mode the domain is fixed. The box is disabled, and for some plug-ins the
            // saved domain is replaced by a resource default below.
            this.textBoxDomain.Enabled = !ClusterConfigWizard.IS_VDP;
            this.textBoxDomain.Text = this.WizardData.GarladexServerSettings.GarladexBackupDomain;
            this.textBoxPort.Text = this.WizardData.GarladexServerSettings.GarladexServerPortNumber;

            // Plug-in specific overrides run after the generic values, so they replace what
            // GarladexServerSettings supplied. Failover-style plug-ins replace only the port.
            switch (this.WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.SQL:
                    if (ClusterConfigWizard.IS_VDP)
                    {
                        this.textBoxDomain.Text = Resources.DefaultGarladexClientDomainSQL;
                    }
                    break;
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    if (ClusterConfigWizard.IS_VDP)
                    {
                        this.textBoxDomain.Text = Resources.DefaultGarladexClientDomainSQLAlwaysOn;
                    }
                    break;
                // SharePoint takes both port and domain from its own client settings, replacing
                // what GarladexServerSettings held.
                case PlugIn.PlugInTypes.SharePoint:
                    this.textBoxPort.Text =
                        this.WizardData.CurrentPlugIn.SharepointClientSettings.ServerPort;
                    this.textBoxDomain.Text =
                        this.WizardData.CurrentPlugIn.SharepointClientSettings.ClientDomain;
                    break;
                case PlugIn.PlugInTypes.FailoverFileServer:
                case PlugIn.PlugInTypes.SAP:
                case PlugIn.PlugInTypes.Lotus:
                case PlugIn.PlugInTypes.Oracle:
                    textBoxPort.Text = this.WizardData.CurrentPlugIn.FailoverClientSettings.ServerPort;
                    break;
                case PlugIn.PlugInTypes.ExchangeDAG:
                    if (ClusterConfigWizard.IS_VDP)
                    {
                        this.textBoxDomain.Text = Resources.DefaultGarladexClientDomainExchangeDAG;
                    }
                    break;
                case PlugIn.PlugInTypes.ProxyFileServer:
                case PlugIn.PlugInTypes.HyperV:
                    break;
            }

            // Runs even when IP mode is selected, so the name box can show an icon while it is
            // disabled.
            this.ValidateServerName();
        }

        /// <summary>
        /// Writes every field back whatever mode is selected, so both the name and the IP are kept.
        /// Only UseServerNameNotIP records which one is in use.
        /// </summary>
        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
            WizardData.GarladexServerSettings.GarladexServerName = this.textBoxServerName.Text;

            // Reads only the control for the current IP family, because the other control is
            // hidden and may hold old text.
            if (this.WizardData.IsIPv4)
            {
                WizardData.GarladexServerSettings.GarladexServerIP = this.ipAddressServer.Text;
            }
            else
            {
                // .NET's IPAddress detection fails to detect literal IPv6 unless it's NOT enclosed in []
                string ipV6 = this.ipv6AddressServer.Text.Trim(new char[] { '[', ']' });
                WizardData.GarladexServerSettings.GarladexServerIP = ipV6;
            }

            WizardData.GarladexServerSettings.UseServerNameNotIP = this.radioButtonServerName.Checked;
            WizardData.GarladexServerSettings.GarladexBackupDomain = this.textBoxDomain.Text;
            WizardData.GarladexServerSettings.GarladexServerPortNumber = this.textBoxPort.Text;
        }

        /// <summary>
        /// Checks either the name or the IP, depending on the selected radio button, then always
        /// checks domain and port. Using &amp;= lets every check run and set its own error icon,
        /// instead of stopping at the first failure.
        /// </summary>
        internal override bool ValidatePage()
        {
            bool isValid = true;

            if (this.radioButtonServerName.Checked)
            {
                isValid &= this.ValidateServerName();
            }
            else
            {
                if (this.WizardData.IsIPv4)
                {
                    // Passing true makes the IP checks also ping the address. Focus-change
                    // validation passes false to avoid network waits while typing.
                    isValid &= this.ValidateServerIP(true);
                }
                else
                {
                    isValid &= this.ValidateServerIPv6(true);
                }
            }

            isValid &= this.ValidateClientDomain();
            isValid &= this.ValidatePortNumber();

            // A single summary dialog is shown for any failure. The per-field icons give the
            // details.
            if (!isValid)
            {
                MessageBox.Show(
                    Resources.Invalid_Fields_dlg_Msg,
                    Resources.Invalid_Fields_Dlg_Title,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                    );
            }

            // Test-data mode forces success only after the checks and dialog have run, so the
            // icons and dialog still appear.
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                isValid = true;
            }

            return isValid;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Keeps the radio buttons and the input controls in step. Both IP controls are enabled or
        /// disabled together, and which one is visible is decided in PageSetActive.
        /// </summary>
        protected virtual void UpdateNameAndIPControls(bool useNameNotIP)
        {
            this.radioButtonServerName.Checked = useNameNotIP;
            this.textBoxServerName.Enabled = useNameNotIP;
            this.radioButtonIP.Checked = !useNameNotIP;
            this.ipAddressServer.Enabled = !useNameNotIP;
            this.ipv6AddressServer.Enabled = !useNameNotIP;
        }

        /// <summary>
        /// Shows a folder picker rooted at the desktop and returns the dialog result. destination
        /// is changed only on OK, so on cancel the caller keeps its previous value.
        /// </summary>
        protected virtual DialogResult ShowBrowserDlg(
            string description, ref string destination)
        {
            ClusterConfigWizard curWizard = this.Wizard;
            ClusterConfigWizardData wizData = this.WizardData;

            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();

            folderBrowser.Description = description;
            folderBrowser.ShowNewFolderButton = true;
            folderBrowser.RootFolder = Environment.SpecialFolder.Desktop;

            // For Hyper-V the picker starts at the selected cluster mount point when one is set.
            // Otherwise it opens at the root.
            if (wizData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV &&
                !string.IsNullOrEmpty(wizData.CurrentClusterData.SelectedClusterMountPoint))
            {
                folderBrowser.SelectedPath = wizData.CurrentClusterData.SelectedClusterMountPoint;
            }

            DialogResult dlgRes = folderBrowser.ShowDialog();

            if (dlgRes == DialogResult.OK)
            {
                destination = folderBrowser.SelectedPath;
            }

            return dlgRes;
        }

        /// <summary>
        /// Clears the name error, used when switching to IP mode so an old name error is not left
        /// showing.
        /// </summary>
        protected void ClearServerNameErrorProvider()
        {
            this.errorProviderServerName.SetError(this.textBoxServerName, string.Empty);
        }

        /// <summary>
        /// One provider serves both IP controls, so both are cleared whatever the current IP
        /// family.
        /// </summary>
        protected void ClearServerIPErrorProvider()
        {
            this.errorProviderServerIP.SetError(this.ipAddressServer, string.Empty);
            this.errorProviderServerIP.SetError(this.ipv6AddressServer, string.Empty);
        }

        /// <summary>
        /// The checks measure only the text before the first dot, or the whole name when it has
        /// none, so the host label is limited, not the full name. For "srv01.example.com" the dot
        /// is at index 5. A label longer than Max_Server_FQDN_Length gets the error icon. One
        /// between Max_Server_Name_Length and that limit gets the warning icon. Both of these
        /// return false.
        /// </summary>
        protected virtual bool ValidateServerName()
        {
            // On success the provider is not cleared. It shows an info icon with a NetBIOS
            // compatibility note instead, so the name box always carries some icon after this
            // runs.
            bool isValid = false;

            int dotIdx = this.textBoxServerName.Text.IndexOf('.');
            // With no dot the whole length is measured. For "srv01" dotIdx becomes 5.
            if (dotIdx < 0)
            {
                dotIdx = this.textBoxServerName.Text.Length;
            }

            // An empty name is caught here even though its dotIdx of 0 would pass the length
            // checks.
            if (string.IsNullOrEmpty(this.textBoxServerName.Text) ||
                dotIdx > ClusterConstants.Max_Server_FQDN_Length)
            {
                this.errorProviderServerName.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderServerName.SetError(
                    this.textBoxServerName, Resources.Invalid_Server_Name);
                isValid = false;
            }
            else if (dotIdx > ClusterConstants.Max_Server_Name_Length &&
                    dotIdx <= ClusterConstants.Max_Server_FQDN_Length)
            {
                this.errorProviderServerName.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Warning);
                this.errorProviderServerName.SetError(
                    this.textBoxServerName, Resources.Invalid_Server_Name);
                isValid = false;
            }
            else
            {
                this.errorProviderServerName.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Info);
                this.errorProviderServerName.SetError(
                    this.textBoxServerName, Resources.NetBios_Compatibility_Message);
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Checks for blank octets, then an invalid address, then all zeros. Only after that does
        /// it optionally ping with a 1000 ms timeout, and a reply other than Success fails the
        /// check.
        /// </summary>
        protected virtual bool ValidateServerIP(bool doPing)
        {
            bool isValid = false;

            if (this.ipAddressServer.AnyBlank || !this.ipAddressServer.IsIPValid())
            {
                this.errorProviderServerIP.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderServerIP.SetError(
                    this.ipAddressServer, Resources.Invalid_Server_IPv4);

                isValid = false;
            }
            else if (this.ipAddressServer.AllZeros)
            {
                this.errorProviderServerIP.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderServerIP.SetError(
                    this.ipAddressServer, Resources.Invalid_Server_IPv4);

                isValid = false;
            }
            else if (doPing)
            {
                // The wait cursor covers the blocking ping and is reset after the try/catch on
                // every path.
                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    Ping ping = new Ping();
                    string ip = this.ipAddressServer.Text;

                    // With empty text no ping is sent, isValid stays false and the provider is not
                    // changed.
                    if (ip != string.Empty)
                    {
                        PingReply reply = ping.Send(ip, 1000);

                        if (reply.Status == IPStatus.Success)
                        {
                            this.errorProviderServerIP.SetError(this.ipAddressServer, string.Empty);
                            isValid = true;
                        }
                        else
                        {
                            this.errorProviderServerIP.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                            this.errorProviderServerIP.SetError(
                                this.ipAddressServer, Resources.Invalid_IP_Cannot_Be_Reached);
                            isValid = false;
                        }
                    }
                }
                catch (Exception)
                {
                    this.errorProviderServerIP.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                    this.errorProviderServerIP.SetError(
                        this.ipAddressServer, Resources.Invalid_IP_Cannot_Be_Reached);
                    isValid = false;
                }

                Cursor.Current = Cursors.Default;
            }
            else
            {
                this.errorProviderServerIP.SetError(this.ipAddressServer, string.Empty);
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Same flow as ValidateServerIP but only checks IsIPValid, with no blank or all-zero
        /// tests. It pings the text as entered in the control, not the bracket-trimmed form that
        /// SetUIElementsToData saves.
        /// </summary>
        protected virtual bool ValidateServerIPv6(bool doPing)
        {
            bool isValid = false;

            string invalidIP = Resources.Invalid_Server_IPv6;

            if (!this.ipv6AddressServer.IsIPValid())
            {
                this.errorProviderServerIP.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderServerIP.SetError(this.ipv6AddressServer, invalidIP);
                isValid = false;
            }
            else if (doPing)
            {
                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    Ping ping = new Ping();
                    string ip = this.ipv6AddressServer.Text;

                    if (ip != string.Empty)
                    {
                        PingReply reply = ping.Send(ip, 1000);

                        if (reply.Status == IPStatus.Success)
                        {
                            this.errorProviderServerIP.SetError(
                                this.ipv6AddressServer, string.Empty);
                            isValid = true;
                        }
                        else
                        {
                            this.errorProviderServerIP.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                            this.errorProviderServerIP.SetError(
                                this.ipv6AddressServer, Resources.Invalid_IP_Cannot_Be_Reached);
                            isValid = false;
                        }
                    }
                }
                catch (Exception)
                {
                    this.errorProviderServerIP.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                    this.errorProviderServerIP.SetError(
                        this.ipv6AddressServer, Resources.Invalid_IP_Cannot_Be_Reached);
                    isValid = false;
                }

                Cursor.Current = Cursors.Default;
            }
            else
            {
                this.errorProviderServerIP.SetError(this.ipv6AddressServer, string.Empty);
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// A domain is valid when it is non-empty and no longer than Max_Domain_Length. Its content
        /// is not checked.
        /// </summary>
        protected virtual bool ValidateClientDomain()
        {
            bool isValid = false;

            if (string.IsNullOrEmpty(this.textBoxDomain.Text) ||
                this.textBoxDomain.Text.Length > ClusterConstants.Max_Domain_Length)
            {
                this.errorProviderBackupDomain.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderBackupDomain.SetError(
                    this.textBoxDomain, Resources.Invalid_Domain);
                isValid = false;
            }
            else
            {
                this.errorProviderBackupDomain.SetError(this.textBoxDomain, string.Empty);
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Parsing comes first, so empty or non-numeric text throws FormatException and reaches the
        /// catch with the same error as an out-of-range value. For "70000" the parse succeeds, and
        /// the check then fails if Max_Port_Number is below 70000.
        /// </summary>
        protected virtual bool ValidatePortNumber()
        {
            bool isValid = false;

            try
            {
                int portNum = Int32.Parse(this.textBoxPort.Text);

                // The IsNullOrEmpty test is only reached after a successful parse, so the range
                // comparison is what decides here.
                if (string.IsNullOrEmpty(this.textBoxPort.Text) ||
                    portNum < ClusterConstants.Min_Port_Number || portNum > ClusterConstants.Max_Port_Number)
                {
                    this.errorProviderPortNumber.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                    this.errorProviderPortNumber.SetError(
                        this.textBoxPort, Resources.Invalid_PortNumber);
                    isValid = false;
                }
                else
                {
                    this.errorProviderPortNumber.SetError(this.textBoxPort, string.Empty);
                    isValid = true;
                }
            }
            catch (Exception)
            {
                this.errorProviderPortNumber.Icon = this.Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                this.errorProviderPortNumber.SetError(
                    this.textBoxPort, Resources.Invalid_PortNumber);
                isValid = false;
            }


            return isValid;
        }

        /// <summary>
        /// Expects a UNC-style path: the first two characters are dropped and the server name runs
        /// up to the next backslash. A path with no backslash after the server makes Substring
        /// throw.
        /// </summary>
        private bool isInLocalMachine(string sharePath)
        {
            bool isLocal = false;
            sharePath = sharePath.Substring(2);
            int index = sharePath.IndexOf("\\");
            string servername = sharePath.Substring(0, index);

            try
            {                
                // Resolves both the given server and this machine's host name. Any DNS failure is
                // passed up to the caller through the rethrow.
                IPAddress[] ipaddrs = Dns.GetHostAddresses(servername);
                IPAddress[] localaddrs = Dns.GetHostAddresses(Dns.GetHostName());                
                
                // A loopback address or any address shared with the local host marks the path as
                // local. The outer break stops the scan at the first match.
                foreach (IPAddress ipaddr in ipaddrs)
                {
                    if (IPAddress.IsLoopback(ipaddr) == true)
                    {
                        isLocal = true;
                        break;
                    }

                    foreach (IPAddress localaddr in localaddrs)
                    {
                        if (ipaddr.Equals(localaddr))
                        {
                            isLocal = true;
                            break;
                        }
                    }
                    if (isLocal == true)
                        break;
                }


            }
            catch (Exception)
            {
                throw;
            }

            return isLocal;
        }
        #endregion

        #region Events

        /// <summary>
        /// CheckedChanged fires for both unchecking and checking, so the handler acts only when
        /// this button becomes checked. It saves the mode and clears any IP error left from IP
        /// mode.
        /// </summary>
        private void radioButtonServerName_CheckedChanged(
            object sender, EventArgs e)
        {
            if (this.radioButtonServerName.Checked)
            {
                ClusterConfigWizardData wizData = this.WizardData;
                wizData.GarladexServerSettings.UseServerNameNotIP = true;

                this.UpdateNameAndIPControls(
                    wizData.GarladexServerSettings.UseServerNameNotIP);

                this.ClearServerIPErrorProvider();
            }
        }

        /// <summary>
        /// Mirror of the name handler. It switches the saved mode to IP and clears the name error.
        /// </summary>
        private void radioButtonIP_CheckedChanged(
            object sender, EventArgs e)
        {
            if (this.radioButtonIP.Checked)
            {
                ClusterConfigWizardData wizData = this.WizardData;
                wizData.GarladexServerSettings.UseServerNameNotIP = false;

                this.UpdateNameAndIPControls(
                    wizData.GarladexServerSettings.UseServerNameNotIP);

                this.ClearServerNameErrorProvider();
            }
        }

        /// <summary>
        /// Reports validity on each address change with a generic message. It sets the shared IP
        /// provider to always blink, which also affects the IPv6 control's icon.
        /// </summary>
        private void ipAddressServer_IPAddressChangedEvent(object sender, IPAddressChangedEventArgs e)
        {
            this.errorProviderServerIP.BlinkStyle = ErrorBlinkStyle.AlwaysBlink;

            if (!this.ipAddressServer.IsIPValid())
            {
                this.errorProviderServerIP.SetError(
                    this.ipAddressServer,
                    Resources.Invalid_IP_Address_Generic);
            }
            else
            {
                this.errorProviderServerIP.SetError(this.ipAddressServer, string.Empty);
            }
        }

        /// <summary>
        /// Drops any key that is neither a digit nor a control character, so Backspace and
        /// clipboard shortcuts still work.
        /// </summary>
        private void textBoxAgentLocalPort_KeyPress(
            object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same filter for the port box. With MaxLength 5 typed input stays within Int32, but
        /// pasted text can still contain other characters, and ValidatePortNumber catches those.
        /// </summary>
        private void textBoxPort_KeyPress(
            object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Skips the check when focus moved to the IP radio button, so no error appears on a name
        /// box that is about to be disabled.
        /// </summary>
        private void textBoxServerName_Validated(object sender, EventArgs e)
        {
            if (!this.radioButtonIP.Focused)
            {
                this.ValidateServerName();
            }
        }

        /// <summary>
        /// Validates without a ping. It is skipped when the user is switching to name mode.
        /// </summary>
        private void ipAddressServer_Validated(object sender, EventArgs e)
        {
            if (!this.radioButtonServerName.Focused)
            {
                this.ValidateServerIP(false);
            }
        }

        private void textBoxDomain_Validated(object sender, EventArgs e)
        {
            this.ValidateClientDomain();
        }

        private void textBoxPort_Validated(object sender, EventArgs e)
        {
            this.ValidatePortNumber();
        }

        /// <summary>
        /// Wired to the Validating event. It never sets e.Cancel, so focus is never held on the
        /// IPv6 control.
        /// </summary>
        private void ipv6AddressServer_Validated(object sender, CancelEventArgs e)
        {
            if (!this.radioButtonServerName.Focused)
            {
                this.ValidateServerIPv6(false);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// components owns the error providers and the tooltip, so disposing it releases them along
        /// with the page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Designer Elements

        /// <summary>
        /// Designer-created controls. ipAddressServer and ipv6AddressServer share one location, and
        /// PageSetActive shows one of them at a time.
        /// </summary>
        private Label labelGarladexServer;
        private TextBox textBoxServerName;
        private IPAddressControl ipAddressServer;
        private Label labelDomain;
        private Label labelPort;
        private RadioButton radioButtonIP;
        private RadioButton radioButtonServerName;
        private TextBox textBoxDomain;
        private TextBox textBoxPort;

        /// <summary>
        /// Each field has its own provider, so icons and messages stay independent.
        /// errorProviderServerIP is shared by the IPv4 and IPv6 controls.
        /// </summary>
        private ErrorProvider errorProviderServerIP;
        private ErrorProvider errorProviderServerName;
        private ErrorProvider errorProviderBackupDomain;
        private ErrorProvider errorProviderPortNumber;

        /// <summary>
        /// ShowAlways is set in the designer, so the tooltips from LoadPage appear even when the
        /// form is inactive.
        /// </summary>
        private ToolTip toolTipServerSettings;
        private IPv6AddressControl ipv6AddressServer;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelGarladexServer = new System.Windows.Forms.Label();
            this.textBoxServerName = new System.Windows.Forms.TextBox();
            this.labelDomain = new System.Windows.Forms.Label();
            this.labelPort = new System.Windows.Forms.Label();
            this.radioButtonServerName = new System.Windows.Forms.RadioButton();
            this.radioButtonIP = new System.Windows.Forms.RadioButton();
            this.textBoxDomain = new System.Windows.Forms.TextBox();
            this.textBoxPort = new System.Windows.Forms.TextBox();
            this.errorProviderServerIP = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderServerName = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderBackupDomain = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderPortNumber = new System.Windows.Forms.ErrorProvider(this.components);
            this.toolTipServerSettings = new System.Windows.Forms.ToolTip(this.components);
            this.ipv6AddressServer = new RENRILIO.FENDABEX.ClusterConfig.GUI.IPv6AddressControl();
            this.ipAddressServer = new RENRILIO.FENDABEX.ClusterConfig.GUI.IPAddressControl();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderServerIP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderServerName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderBackupDomain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderPortNumber)).BeginInit();
            this.SuspendLayout();
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
            this.LabelPageTitle.Size = new System.Drawing.Size(564, 29);
            this.LabelPageTitle.TabIndex = 0;
            this.LabelPageTitle.Text = "Server Settings- default title";
            // 
            // LabelPageDescription
            // 
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageDescription.Location = new System.Drawing.Point(14, 53);
            this.LabelPageDescription.Size = new System.Drawing.Size(564, 19);
            this.LabelPageDescription.TabIndex = 1;
            this.LabelPageDescription.Text = "{0} {1} client settings:";
            // 
            // labelGarladexServer
            // 
            this.labelGarladexServer.AutoSize = true;
            this.labelGarladexServer.Location = new System.Drawing.Point(94, 95);
            this.labelGarladexServer.Name = "labelGarladexServer";
            this.labelGarladexServer.Size = new System.Drawing.Size(78, 13);
            this.labelGarladexServer.TabIndex = 2;
            this.labelGarladexServer.Text = "Garladex server:";
            // 
            // textBoxServerName
            // 
            this.textBoxServerName.Location = new System.Drawing.Point(178, 114);
            this.textBoxServerName.Name = "textBoxServerName";
            this.textBoxServerName.Size = new System.Drawing.Size(282, 20);
            this.textBoxServerName.TabIndex = 4;
            this.textBoxServerName.Validated += new System.EventHandler(this.textBoxServerName_Validated);
            // 
            // labelDomain
            // 
            this.labelDomain.Location = new System.Drawing.Point(10, 215);
            this.labelDomain.Name = "labelDomain";
            this.labelDomain.Size = new System.Drawing.Size(162, 33);
            this.labelDomain.TabIndex = 8;
            this.labelDomain.Text = "Garladex client domain for the {0} client:";
            this.labelDomain.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelPort
            // 
            this.labelPort.Location = new System.Drawing.Point(97, 182);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size(75, 17);
            this.labelPort.TabIndex = 10;
            this.labelPort.Text = "Port number:";
            this.labelPort.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // radioButtonServerName
            // 
            this.radioButtonServerName.Location = new System.Drawing.Point(94, 108);
            this.radioButtonServerName.Name = "radioButtonServerName";
            this.radioButtonServerName.Size = new System.Drawing.Size(56, 33);
            this.radioButtonServerName.TabIndex = 3;
            this.radioButtonServerName.TabStop = true;
            this.radioButtonServerName.Text = Resources.Name;
            this.radioButtonServerName.UseVisualStyleBackColor = true;
            this.radioButtonServerName.CheckedChanged += new System.EventHandler(this.radioButtonServerName_CheckedChanged);
            // 
            // radioButtonIP
            // 
            this.radioButtonIP.Location = new System.Drawing.Point(94, 141);
            this.radioButtonIP.Name = "radioButtonIP";
            this.radioButtonIP.Size = new System.Drawing.Size(83, 33);
            this.radioButtonIP.TabIndex = 5;
            this.radioButtonIP.TabStop = true;
            this.radioButtonIP.Text = Resources.IPx_address;
            this.radioButtonIP.UseVisualStyleBackColor = true;
            this.radioButtonIP.CheckedChanged += new System.EventHandler(this.radioButtonIP_CheckedChanged);
            // 
            // textBoxDomain
            // 
            this.textBoxDomain.Location = new System.Drawing.Point(178, 225);
            this.textBoxDomain.Name = "textBoxDomain";
            this.textBoxDomain.Size = new System.Drawing.Size(282, 20);
            this.textBoxDomain.TabIndex = 9;
            this.textBoxDomain.Validated += new System.EventHandler(this.textBoxDomain_Validated);
            // 
            // textBoxPort
            // 
            this.textBoxPort.Location = new System.Drawing.Point(178, 180);
            this.textBoxPort.MaxLength = 5;
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.Size = new System.Drawing.Size(100, 20);
            this.textBoxPort.TabIndex = 11;
            this.textBoxPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPort_KeyPress);
            this.textBoxPort.Validated += new System.EventHandler(this.textBoxPort_Validated);
            // 
            // errorProviderServerIP
            // 
            this.errorProviderServerIP.ContainerControl = this;
            // 
            // errorProviderServerName
            // 
            this.errorProviderServerName.ContainerControl = this;
            // 
            // errorProviderBackupDomain
            // 
            this.errorProviderBackupDomain.ContainerControl = this;
            // 
            // errorProviderPortNumber
            // 
            this.errorProviderPortNumber.ContainerControl = this;
            // 
            // toolTipServerSettings
            // 
            this.toolTipServerSettings.ShowAlways = true;
            // 
            // ipv6AddressServer
            // 
            this.ipv6AddressServer.Location = new System.Drawing.Point(178, 147);
            this.ipv6AddressServer.Name = "ipv6AddressServer";
            this.ipv6AddressServer.Size = new System.Drawing.Size(280, 20);
            this.ipv6AddressServer.TabIndex = 7;
            this.ipv6AddressServer.Validating += new System.ComponentModel.CancelEventHandler(this.ipv6AddressServer_Validated);
            // 
            // ipAddressServer
            // 
            this.ipAddressServer.AllowInternalTab = false;
            this.ipAddressServer.AutoHeight = true;
            this.ipAddressServer.BackColor = System.Drawing.SystemColors.Window;
            this.ipAddressServer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipAddressServer.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ipAddressServer.Location = new System.Drawing.Point(178, 147);
            this.ipAddressServer.MinimumSize = new System.Drawing.Size(87, 20);
            this.ipAddressServer.Name = "ipAddressServer";
            this.ipAddressServer.ReadOnly = false;
            this.ipAddressServer.Size = new System.Drawing.Size(87, 20);
            this.ipAddressServer.TabIndex = 6;
            this.ipAddressServer.ToolTip = "";
            this.ipAddressServer.IPAddressChangedEvent += new System.EventHandler<RENRILIO.FENDABEX.ClusterConfig.GUI.IPAddressChangedEventArgs>(this.ipAddressServer_IPAddressChangedEvent);
            this.ipAddressServer.Validated += new System.EventHandler(this.ipAddressServer_Validated);
            // 
            // WizardPageServerSettings
            // 
            this.Controls.Add(this.textBoxPort);
            this.Controls.Add(this.textBoxDomain);
            this.Controls.Add(this.radioButtonIP);
            this.Controls.Add(this.radioButtonServerName);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.labelDomain);
            this.Controls.Add(this.ipAddressServer);
            this.Controls.Add(this.textBoxServerName);
            this.Controls.Add(this.labelGarladexServer);
            this.Controls.Add(this.ipv6AddressServer);
            this.Name = "WizardPageServerSettings";
            this.Size = new System.Drawing.Size(592, 349);
            this.Controls.SetChildIndex(this.ipv6AddressServer, 0);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.labelGarladexServer, 0);
            this.Controls.SetChildIndex(this.textBoxServerName, 0);
            this.Controls.SetChildIndex(this.ipAddressServer, 0);
            this.Controls.SetChildIndex(this.labelDomain, 0);
            this.Controls.SetChildIndex(this.labelPort, 0);
            this.Controls.SetChildIndex(this.radioButtonServerName, 0);
            this.Controls.SetChildIndex(this.radioButtonIP, 0);
            this.Controls.SetChildIndex(this.textBoxDomain, 0);
            this.Controls.SetChildIndex(this.textBoxPort, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderServerIP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderServerName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderBackupDomain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderPortNumber)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
