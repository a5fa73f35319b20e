/*
 * Drives one page of the cluster configuration wizard that collects the virtual cluster client's
 * group, name, auto-registration choice and cluster network, plus either an IPv4 address and mask
 * or an IPv6 address and prefix length. PageSetActive switches the controls to suit the cluster's
 * address family and plug-in type. SetDataToUIElements fills the controls from the current
 * plug-in's VirtualClientSettings and the cluster's networks, and SetUIElementsToData writes them
 * back. Each field has a Validate method that sets an error-provider icon and returns pass or
 * fail; control events call these without pinging, while ValidatePage calls all of them with
 * pinging. The initializingPage flag makes the address, mask, prefix and network validators return
 * true while the page is being activated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using RENRILIO.FENDABEX.ClusterConfig;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal partial class WizardPageVirtualClientSettings : ClusterConfigPageBase
    {
        /// <summary>
        /// True only while PageSetActive runs. The address, mask, prefix and network validators
        /// return true at once while it is set, so no error icons appear and no pings are sent
        /// during activation.
        /// </summary>
        private bool initializingPage = false;

        /// <summary>
        /// Builds the page's controls through the designer-generated InitializeComponent.
        /// </summary>
        public WizardPageVirtualClientSettings()
        {
            InitializeComponent();
        }

        public override IList<SummarizableEntry> GetSummaryInfo()
        {
            // Delegates entirely to the wizard, which builds the agent-settings summary lines
            // using this page's NewLine and OptionIndent formatting values.
            return Wizard.GetAgentSettingsSummaryInfo(NewLine, OptionIndent);
        }

        internal override void LoadPage()
        {
            // The base load runs first, so WizardData and the current plug-in are in place before
            // the tooltips below read its cluster terminology.
            base.LoadPage();
            ClusterConfigWizardData wizardData = this.WizardData;

            // Each tooltip string is a resource format filled with the plug-in's
            // ClusterTerminology, and for the network list also the application's short name.
            this.toolTipAgentSettings.SetToolTip(this.textBoxClusterGroup, string.Format(Resources.Wizard_VClient_textBoxClusterGroup_ToolTip, wizardData.CurrentPlugIn.ClusterTerminology));
            this.toolTipAgentSettings.SetToolTip(this.textBoxAgentName, string.Format(Resources.Wizard_VClient_textBoxAgentName_ToolTip, wizardData.CurrentPlugIn.ClusterTerminology));
            this.toolTipAgentSettings.SetToolTip(this.listViewClusterNetworks, string.Format(Resources.Wizard_VClient_listViewClusterNetworks_ToolTip, wizardData.CurrentPlugIn.ClusterTerminology, ApplicationConfig.AppShortName, wizardData.CurrentPlugIn.ClusterTerminology, wizardData.CurrentPlugIn.ClusterTerminology));
            this.toolTipAgentSettings.SetToolTip(this.ipAddressCtrlAgentIP, string.Format(Resources.Wizard_VClient_ipAddressCtrlAgentIP_ToolTip, wizardData.CurrentPlugIn.ClusterTerminology, wizardData.CurrentPlugIn.ClusterTerminology));
            this.toolTipAgentSettings.SetToolTip(this.ipAddressCtrlAgentMask, string.Format(Resources.Wizard_VClient_ipAddressCtrlAgentMask_ToolTip, wizardData.CurrentPlugIn.ClusterTerminology));
            // The IPv4 controls also take the same text through their own ToolTip property, in
            // addition to being registered with the shared ToolTip component above.
            this.ipAddressCtrlAgentIP.ToolTip = string.Format(Resources.Wizard_VClient_ipAddressCtrlAgentIP_ToolTip, wizardData.CurrentPlugIn.ClusterTerminology, wizardData.CurrentPlugIn.ClusterTerminology);
            this.ipAddressCtrlAgentMask.ToolTip = string.Format(Resources.Wizard_VClient_ipAddressCtrlAgentMask_ToolTip, wizardData.CurrentPlugIn.ClusterTerminology);
        }

        internal override void PageSetActive(WizardEventArgs e)
        {
            // Held true until the end of this method, including the base PageSetActive call, so
            // validators triggered during setup return early.
            this.initializingPage = true;
            // Cleared here so SetDataToUIElements can rebuild the network list without leaving
            // duplicates from an earlier visit to the page.
            this.listViewClusterNetworks.Items.Clear();
            ClusterConfigWizardData wizardData = this.WizardData;
            bool isIPv4 = this.WizardData.IsIPv4;
            // The IPv4 and IPv6 control pairs share the same positions in the designer layout, so
            // exactly one pair is shown and enabled, chosen by the cluster's address family. This
            // also re-enables the IPv4 controls that an earlier shared-resource plug-in may have
            // disabled.
            this.ipAddressCtrlAgentIP.Visible = isIPv4;
            this.ipAddressCtrlAgentIP.Enabled = isIPv4;
            this.ipAddressCtrlAgentMask.Visible = isIPv4;
            this.ipAddressCtrlAgentMask.Enabled = isIPv4;

            // For IPv6 clusters, show the corresponding controls to collect input for it
            this.ipv6AddressCtrlClientIP.Visible = !isIPv4;
            this.ipv6AddressCtrlClientIP.Enabled = !isIPv4;
            this.numericTextBoxSubnetPrefixLength.Visible = !isIPv4;
            this.numericTextBoxSubnetPrefixLength.Enabled = !isIPv4;

            // Update the virtual client group label accordingly
            string tempClientName = string.Empty;
            string tempClusterName = string.Empty;
            TextInfo cultureTI = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo;
            // Picks the client wording for the labels by plug-in type. Every listed type except
            // the DAG case uses the title-cased cluster resource string, and unlisted types keep
            // the empty string set above.
            switch (wizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.ExchangeDAG:
                    // DAG basic scenario
                    tempClientName = Resources.Cluster_DAG_Terminology;
                    tempClusterName = Resources.Cluster_DAG_Terminology;
                    break;
                case PlugIn.PlugInTypes.FailoverFileServer:
                case PlugIn.PlugInTypes.ProxyFileServer:
                case PlugIn.PlugInTypes.SQL:
                case PlugIn.PlugInTypes.SAP:
                    // Shared resource plugins use a cluster client whose group, address and network are not editable here
                    tempClientName = cultureTI.ToTitleCase(Resources.Cluster);
                    tempClusterName = Resources.Cluster.ToLower();
                    // These controls are disabled rather than hidden, and the validators treat a
                    // disabled control as valid, so these plug-in types skip group, IPv4 address,
                    // mask and network checks. The IPv6 controls are not touched here.
                    this.textBoxClusterGroup.Enabled = false;
                    this.ipAddressCtrlAgentIP.Enabled = false;
                    this.ipAddressCtrlAgentMask.Enabled = false;
                    this.listViewClusterNetworks.Enabled = false;
                    break;
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                    tempClientName = cultureTI.ToTitleCase(Resources.Cluster);
                    tempClusterName = Resources.Cluster.ToLower();
                    break;
                case PlugIn.PlugInTypes.SharePoint:
                    tempClientName = cultureTI.ToTitleCase(Resources.Cluster);
                    tempClusterName = Resources.Cluster.ToLower();
                    break;
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    tempClientName = cultureTI.ToTitleCase(Resources.Cluster);
                    tempClusterName = Resources.Cluster.ToLower();
                    break;
                case PlugIn.PlugInTypes.HyperV:
                    tempClientName = cultureTI.ToTitleCase(Resources.Cluster);
                    tempClusterName = Resources.Cluster.ToLower();
                    break;
                default:
                    // Leave as initialized above
                    break;
            }
            // The labels are rebuilt on every activation because the plug-in, and therefore its
            // terminology and client name, can change between visits to the page.
            this.labelClusterClientSettings.Text = String.Format(Resources.Wizard_VClient_labelClusterClientSettings, wizardData.CurrentPlugIn.ClientName);

            this.labelClusterGroup.Text = String.Format(Resources.Wizard_VClient_labelClusterGroup, wizardData.CurrentPlugIn.ClusterTerminology);
            this.labelAgentName.Text = String.Format(Resources.Wizard_ClientName, tempClientName);
            this.checkBoxAutoRegister.Text = string.Format(Resources.Auto_Register_Client_Is, ApplicationConfig.AppShortName, wizardData.CurrentPlugIn.ClusterTerminology, ApplicationConfig.AppShortName);
            this.labelClusterNetwork.Text = String.Format(Resources.Wizard_VClient_labelClusterNetwork, wizardData.CurrentPlugIn.ClusterTerminology, wizardData.CurrentPlugIn.ClusterTerminology);
            // The address label also names the family, so it reads as IPv4 or IPv6 to match the
            // controls made visible above.
            this.labelAgentIP.Text = String.Format(Resources.Wizard_VClient_labelAgentIP, tempClientName, isIPv4 ? Resources.IPv4 : Resources.IPv6);
            this.labelAgentMask.Text = String.Format(Resources.Wizard_VClient_labelAgentMask, tempClientName);

            // Only VDP always registers the 'special' agent for better troubleshooting
            if (ClusterConfigWizard.IS_VDP)
            {   
                // With the VDP flag set, the checkbox is forced on and hidden, so
                // SetUIElementsToData always stores auto-registration as true.
                this.checkBoxAutoRegister.Enabled = false;
                this.checkBoxAutoRegister.Checked = true;
                this.checkBoxAutoRegister.Hide();
            } else {
                this.checkBoxAutoRegister.Enabled = true;
            }
            
            // The base activation runs while the flag is still set, so any validation it causes
            // passes silently. The flag is cleared only afterward.
            base.PageSetActive(e);
            this.initializingPage = false;
        }

        internal override void SetDataToUIElements()
        {
            // Reads the cluster's discovered networks from the current cluster data, while the
            // client settings come from the current plug-in's VirtualClientSettings.
            ClusterConfigData clusData = WizardData.CurrentClusterData;

            this.textBoxClusterGroup.Text = WizardData.CurrentPlugIn.VirtualClientSettings.ClusterGroup;

            this.textBoxAgentName.Text = WizardData.CurrentPlugIn.VirtualClientSettings.BackupAgentName;

            this.checkBoxAutoRegister.Checked = WizardData.CurrentPlugIn.VirtualClientSettings.AutoRegisterClient;


            // Adds one list row per network: its name, its first address and first prefix length
            // for the active family, and its state. The network object goes in Tag, which the
            // validators and selection handler read back.
            foreach (ClusterNetwork clN in clusData.ClusterNetworks)
            {
                System.Windows.Forms.ListViewItem lvItem = new System.Windows.Forms.ListViewItem(clN.Name);
                System.Windows.Forms.ListViewItem.ListViewSubItemCollection subItems = lvItem.SubItems;

                if (WizardData.IsIPv4)
                {
                    // A network whose address list is null, empty or has an empty first entry is
                    // logged and skipped. List indices therefore count only the networks that have
                    // an address.
                    if (clN.Ipv4Addresses != null && clN.Ipv4Addresses.Count > 0 && clN.Ipv4Addresses[0] != string.Empty)
                    {
                        subItems.Add(clN.Ipv4Addresses[0]);
                        // The prefix length is taken at index 0 without its own check, so it
                        // assumes this list is filled whenever the address list is.
                        subItems.Add(clN.Ipv4PrefixLengths[0]);
                    }
                    else
                    {
                        // Skip adding it to our list for users to select from because it has an invalid Address field
                        Program.Logger.Warn("The ClusterNetwork of '" + clN.Name + "' has an invalid IPv4 Address field. It will not be added to our list of cluster networks to select.");
                        continue;
                    }
                }
                else
                {
                    if (clN.Ipv6Addresses != null && clN.Ipv6Addresses.Count > 0 && clN.Ipv6Addresses[0] != string.Empty)
                    {
                        subItems.Add(clN.Ipv6Addresses[0]);
                        subItems.Add(clN.Ipv6PrefixLengths[0]);
                    }
                    else
                    {
                        // Skip adding it to our list for users to select from because it has an invalid Address field
                        Program.Logger.Warn("The ClusterNetwork of '" + clN.Name + "' has an invalid IPv6 Address field. It will not be added to our list of cluster networks to select.");
                        continue;
                    }
                }

                subItems.Add(clN.State.ToString());
                lvItem.Tag = clN;

                this.listViewClusterNetworks.Items.Add(lvItem);

                // The previously chosen network is reselected by name. Setting Selected after the
                // item is added can raise ItemSelectionChanged, which copies that network's
                // address and mask into the controls.
                if (clusData.SelectedClusterNetwork != null
                    && clN.Name == clusData.SelectedClusterNetwork.Name)
                {
                    lvItem.Selected = true;
                }
            }

            // The saved address is loaded after the list is built, so it replaces whatever the
            // selection handler wrote. It is shown only when its family matches the cluster's; a
            // blank or uninitialized value leaves the family Unspecified and loads nothing.
            string tempAgentIP = WizardData.CurrentPlugIn.VirtualClientSettings.BackupAgentIP;
            AddressFamily tempIpFamily = AddressFamily.Unspecified;
            if (!ClusterConfigWizardData.IsStringUninitialized(tempAgentIP))
            {
                tempIpFamily = ClusterConfigWizard.DetermineIPFamily(tempAgentIP);
            }
            if (tempIpFamily == AddressFamily.InterNetwork && WizardData.IsIPv4)
            {
                // IPv4 support requires IPv4 to be parsed and shown
                this.ipAddressCtrlAgentIP.Text = WizardData.CurrentPlugIn.VirtualClientSettings.BackupAgentIP;
                // The text is parsed back into bytes and reformatted through IPAddress, which
                // normalizes it to the standard dotted form before validation.
                this.ipAddressCtrlAgentIP.Text = new System.Net.IPAddress(ipAddressCtrlAgentIP.GetAddressBytes()).ToString();
                // The address is validated with blanks as a warning and no ping, so loading saved
                // data never waits on the network.
                ValidateAgentIP(true, false);
                this.ipAddressCtrlAgentMask.Text = WizardData.CurrentPlugIn.VirtualClientSettings.BackupAgentMask;
                ValidateNetworkMask();
            }
            else if (tempIpFamily == AddressFamily.InterNetworkV6 && !WizardData.IsIPv4)
            {
                // IPv6 support requires IPv6 to be parsed and shown
                this.ipv6AddressCtrlClientIP.Text = WizardData.CurrentPlugIn.VirtualClientSettings.BackupAgentIP;
                ValidateClientIPForIPv6(true, false);
                this.numericTextBoxSubnetPrefixLength.Text = WizardData.CurrentPlugIn.VirtualClientSettings.BackupAgentMask;
                ValidateSubnetPrefixLength();
            }

            // Runs whatever the address family. When the name is enabled, matches the FQDN pattern
            // and is short enough, this can send a ping of up to one second.
            ValidateAgentName();
        }

        /// <summary>
        /// Copies the controls back into the plug-in's VirtualClientSettings. The address and mask
        /// fields hold either the IPv4 pair or the IPv6 address and prefix length, depending on the
        /// cluster's family.
        /// </summary>
        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
            ClusterConfigData clConfigData = WizardData.CurrentClusterData;

            WizardData.CurrentPlugIn.VirtualClientSettings.ClusterGroup = this.textBoxClusterGroup.Text;

            WizardData.CurrentPlugIn.VirtualClientSettings.BackupAgentName = this.textBoxAgentName.Text;
            
            WizardData.CurrentPlugIn.VirtualClientSettings.AutoRegisterClient = this.checkBoxAutoRegister.Checked;

            if (WizardData.IsIPv4)
            {
                WizardData.CurrentPlugIn.VirtualClientSettings.BackupAgentIP = this.ipAddressCtrlAgentIP.Text;
                WizardData.CurrentPlugIn.VirtualClientSettings.BackupAgentMask = this.ipAddressCtrlAgentMask.Text;
            }
            else
            {
                // IPv6 Address surrounded by square brackets need to be trimmed or stripped first before saving it
                string ipv6WithoutBraces = this.ipv6AddressCtrlClientIP.Text.Trim(new[] { '[', ']' });

                WizardData.CurrentPlugIn.VirtualClientSettings.BackupAgentIP = ipv6WithoutBraces;
                WizardData.CurrentPlugIn.VirtualClientSettings.BackupAgentMask = numericTextBoxSubnetPrefixLength.Text;
            }

            ListView.SelectedListViewItemCollection selItems = this.listViewClusterNetworks.SelectedItems;
            // With nothing selected, the stored network name keeps its previous value rather than
            // being cleared.
            if (selItems.Count > 0)
            {
                ClusterNetwork clu = (ClusterNetwork)selItems[0].Tag;
                    WizardData.CurrentPlugIn.VirtualClientSettings.SelectedClusterNetwork = clu.Name;
            }
        }

        internal override Boolean ValidatePage()
        {
            // Every validator runs, with no early exit, so each field's error icon is refreshed
            // even after an earlier field has failed.
            Boolean validated = true;

            if (!ValidateClusterGroupName())
            {
                validated = false;
            }

            if (!ValidateAgentName())
            {
                validated = false;
            }


            if (!ValidateClusterNetwork())
            {
                validated = false;
            }


            if (WizardData.IsIPv4)
            {
                // At page commit the IPv4 address is checked strictly, with blanks as errors, and
                // pinged to make sure it is not already in use.
                if (!ValidateAgentIP(false, true))
                {
                    validated = false;
                }

                if (!ValidateNetworkMask())
                {
                    validated = false;
                }
            }
            else
            {
                if (!ValidateClientIPForIPv6(false, true))
                {
                    validated = false;
                }

                if (!ValidateSubnetPrefixLength())
                {
                    validated = false;
                }
            }

            if (!validated)
            {
                // One summary dialog is shown for all failures. The per-field icons set above
                // carry the details.
                System.Windows.Forms.MessageBox.Show(
                    Resources.Invalid_Fields_dlg_Msg,
                    Resources.Invalid_Fields_Dlg_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // When the wizard's test-data flag is set, the page passes even after failures. The
            // icons and the dialog above have already been shown by then.
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                validated = true;
            }


            return validated;
        }


        /// <summary>
        /// Builds a dotted string from the first four bytes and leaves each zero byte as an empty
        /// octet. For example, bytes 10,0,0,5 give "10...5". An array shorter than four bytes
        /// causes an index exception.
        /// </summary>
        private string ConvertIPZerosToBlanks(Byte[] ipBytes)
        {
            string strConvert = String.Empty;
            StringBuilder newIP = new StringBuilder();

            for (int i = 0; i < 4; i++)
            {
                byte octet = ipBytes[i];
                if (octet != 0)
                {
                    newIP.Append(octet.ToString());
                }
                if (i < 3)
                {
                    newIP.Append(".");
                }
            }
            strConvert = newIP.ToString();
            return strConvert;
        }

        private string ConvertIPZerosToBlanks(string ip)
        {
            string strConvert = String.Empty;
            StringBuilder newIP = new StringBuilder();

            List<string> octets = new List<string>(ip.Split('.'));
            int numOctets = octets.Count;   // Just to be safe and performant
            const string zeroOctet = "0";

            for (int i = 0; i < numOctets; i++)
            {
                String octet = octets[i];
                if (octet != zeroOctet)
                {
                    newIP.Append(octet.ToString());
                }
                if (i < (numOctets - 1))
                {
                    newIP.Append(".");
                }
            }
            strConvert = newIP.ToString();
            return strConvert;
        }
        
        /// <summary>
        /// Fails when the group name is empty or longer than the cluster group-name limit.
        /// Otherwise it clears the icon. A disabled box is checked the same way as an enabled one.
        /// </summary>
        protected virtual Boolean ValidateClusterGroupName()
        {
            Boolean validated = false;

            if (String.IsNullOrEmpty(this.textBoxClusterGroup.Text)
                || this.textBoxClusterGroup.Text.Length > ClusterConstants.Max_Cluster_Group_Name_Length)
            {
                errorProviderGroupName.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                errorProviderGroupName.SetError(this.textBoxClusterGroup, Resources.Invalid_Group_Name);
                validated = false;
            }
            else
            {
                errorProviderGroupName.SetError(this.textBoxClusterGroup, string.Empty);
                validated = true;
            }

            return validated;
        }

        protected virtual Boolean ValidateAgentName()
        {
            Boolean validated = false;
            // Clears any earlier icon first, because the branches below replace it with an error,
            // warning or info icon.
            errorProviderAgentName.Clear();
            if (!this.textBoxAgentName.Enabled)
            {
                validated = true;
                errorProviderAgentName.SetError(this.textBoxAgentName, string.Empty);
            }
            else
            {
                // Measures only the first label of the name, up to the first dot. For
                // "node1.corp.local" that is 5. With no dot, or a dot at the start, the whole
                // length is used instead.
                int agentNameLength = this.textBoxAgentName.Text.IndexOf('.');
                if (!(agentNameLength > 0))
                {
                    agentNameLength = this.textBoxAgentName.Text.Length;
                }

                if (String.IsNullOrEmpty(this.textBoxAgentName.Text)
                    || agentNameLength > ClusterConstants.Max_Agent_FQDN_Length)
                {
                    errorProviderAgentName.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                    errorProviderAgentName.SetError(this.textBoxAgentName, Resources.Invalid_Agent_Name);
                    validated = false;
                }
                else if (agentNameLength > ClusterConstants.Max_Agent_Name_Length &&
                    agentNameLength <= ClusterConstants.Max_Agent_FQDN_Length)
                {
                    errorProviderAgentName.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Warning);
                    errorProviderAgentName.SetError(this.textBoxAgentName, Resources.Invalid_Agent_Name);
                    validated = false;
                }
                else
                {
                    // An info icon with the NetBIOS notice is set before the further checks. It
                    // stays in place when the name later passes.
                    errorProviderAgentName.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Info);
                    errorProviderAgentName.SetError(this.textBoxAgentName, Resources.NetBios_Compatibility_Message);
                    try
                    {
                        // can't have a client name with invalid character
                        if (Regex.IsMatch(this.textBoxAgentName.Text,
                                          ClusterConstants.regexFQDN))
                        {
                            try
                            {
                                Ping p = new Ping();
                                // A successful one-second ping means some host already answers to
                                // this name, so the name is treated as a duplicate. No reply, or
                                // any exception from Ping, counts as the name being free.
                                PingReply ppreply = p.Send(this.textBoxAgentName.Text, 1000);

                                if (ppreply.Status != IPStatus.Success)
                                {
                                    // if we don't get a reply to our ping, no one is using this agent name.
                                    validated = true;
                                }
                                else
                                {
                                    // let the user know they have to find another name.
                                    validated = false;
                                    Program.Logger.Error(String.Format("The agent name '{0}' is a duplicate of an existing agent or FQDN name", this.textBoxAgentName.Text));
                                    errorProviderAgentName.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                                    errorProviderAgentName.SetError(this.textBoxAgentName, Resources.Duplicate_Agent_Name);
                                }
                            }
                            #region catch timeout
                            catch (System.Exception)
                            {
                                // there was no response to the ping.  we should use this name.
                                validated = true;
                            }
                            #endregion
                        }
                        else
                        {
                            // let the user know they have to find another name.
                            validated = false;
                            // The name failed the FQDN pattern, so it is rejected as containing an
                            // invalid character.
                            Program.Logger.Error(String.Format("Not a valid client name"));
                            errorProviderAgentName.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                            errorProviderAgentName.SetError(this.textBoxAgentName, Resources.Agent_Name_Has_Invalid_Char);
                        }
                    }
                    #region catch exception
                    catch (System.Exception ex)
                    {
                        // Any failure in the pattern match or the surrounding checks is logged,
                        // and the name is rejected. The info icon set earlier stays in place.
                        Program.Logger.Error(String.Format("Failed to validate the client name '{0}'- Exception '{1}'", this.textBoxAgentName.Text, ex.Message));
                        validated = false;
                    }
                    #endregion
                }
            }

            return validated;
        }

        /// <summary>
        /// blankIsWarning shows a warning instead of an error for an incomplete address, and doPing
        /// adds a uniqueness ping. The event handler and the load and selection paths pass false
        /// for doPing, while only ValidatePage passes true.
        /// </summary>
        protected virtual Boolean ValidateAgentIP(Boolean blankIsWarning, Boolean doPing)
        {
            if (this.initializingPage)
            {
                return true;
            }

            Boolean validated = false;
            // A disabled control, or a cluster that is not IPv4, always passes, and its icon is
            // cleared.
            if (!this.ipAddressCtrlAgentIP.Enabled || !this.WizardData.IsIPv4)
            {
                //  Always fine not if it's not enabled
                validated = true;
                errorProviderIP.SetError(ipAddressCtrlAgentIP, string.Empty);
            }
            else
            {
                // With blankIsWarning, an address with empty octets gets a warning icon, but the
                // result stays false.
                if (this.ipAddressCtrlAgentIP.AnyBlank && blankIsWarning)
                {
                    errorProviderIP.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Warning);
                    errorProviderIP.SetError(this.ipAddressCtrlAgentIP, Resources.Invalid_IP_Address_Generic);
                }
                else if (this.ipAddressCtrlAgentIP.AnyBlank || !this.ipAddressCtrlAgentIP.IsIPValid())
                {
                    errorProviderIP.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                    errorProviderIP.SetError(this.ipAddressCtrlAgentIP, Resources.Invalid_Agent_IPv4_Address);
                    validated = false;
                }
                else if (this.ipAddressCtrlAgentIP.AllZeros)
                {
                    errorProviderIP.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                    errorProviderIP.SetError(this.ipAddressCtrlAgentIP, Resources.Invalid_Agent_IPv4_Address);
                    validated = false;
                }
                else if (doPing)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        Ping p = new Ping();
                        string ipToValidate = ipAddressCtrlAgentIP.Text;
                        if (ipToValidate != string.Empty)
                        {
                            // Pings with a one-second timeout. A successful reply means the
                            // address is already in use. If the control text is empty, no ping is
                            // sent and the result stays false with no icon.
                            PingReply ppreply = p.Send(ipToValidate, 1000);

                            if (ppreply.Status != IPStatus.Success)
                            {
                                // if we don't get a reply to our ping, no one is using this Virtual IP address.
                                errorProviderIP.SetError(this.ipAddressCtrlAgentIP, string.Empty);
                                validated = true;

                                // Set the IP Address in the selected cluster network to the new VIP
                                if (!this.initializingPage)
                                {
                                    ListView.SelectedIndexCollection selIndexes = this.listViewClusterNetworks.SelectedIndices;
                                    if (selIndexes.Count > 0)
                                    {
                                        // Writes the new address into the cluster data's
                                        // UsersClusterNetworks entry at the list view's selected
                                        // index, so that list is assumed to line up with the rows
                                        // shown.
                                        WizardData.CurrentClusterData.UsersClusterNetworks[selIndexes[0]].Address = ipAddressCtrlAgentIP.Text;
                                    }
                                }
                            }
                            else
                            {
                                // let the user know they have to find another address.
                                errorProviderIP.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                                errorProviderIP.SetError(this.ipAddressCtrlAgentIP, Resources.IP_Is_Not_Unique);
                                validated = false;
                            }
                        }
                    }
                    #region catch timeout
                    catch (System.Exception ex)
                    {
                        // A ping that throws counts as a pass with a warning icon, so failures
                        // outside the network's control do not block the wizard.
                        errorProviderIP.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Warning);
                        errorProviderIP.SetError(this.ipAddressCtrlAgentIP, Resources.Unable_To_Verify_IP_Is_Unique);
                        Program.Logger.Warn("Unable to verify the uniqueness of the IPv4 address '" + this.ipAddressCtrlAgentIP.Text + "', due to the following error: " + ex.Message);
                        validated = true;
                    }
                    #endregion

                    // Restores the cursor after a reply or after a caught exception, since both
                    // paths reach this line.
                    Cursor.Current = Cursors.Default;
                }
                else
                {
                    errorProviderIP.SetError(this.ipAddressCtrlAgentIP, string.Empty);
                    validated = true;
                }
            }

            return validated;
        }

        protected virtual Boolean ValidateNetworkMask()
        {
            if (this.initializingPage)
            {
                return true;
            }

            Boolean validated = false;
            // A disabled mask control, or a cluster that is not IPv4, always passes, for example
            // when the mask comes from a predefined network.
            if (!this.ipAddressCtrlAgentMask.Enabled || !this.WizardData.IsIPv4)
            {
                // Always fine not if it's not enabled
                // They either receive it from a predefined cluster network or it's hard-coded, like vSphere
                validated = true;
                errorProviderMask.SetError(this.ipAddressCtrlAgentMask, string.Empty);
            }
            else
            {
                // The mask is checked only as a well-formed dotted address with no blank octets.
                // Whether its bits form a valid mask is not checked here.
                if (this.ipAddressCtrlAgentMask.AnyBlank || !this.ipAddressCtrlAgentMask.IsIPValid())
                {
                    errorProviderMask.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                    errorProviderMask.SetError(this.ipAddressCtrlAgentMask, Resources.Invalid_Agent_IPv4_Mask);
                    validated = false;
                }
                else
                {
                    errorProviderMask.SetError(this.ipAddressCtrlAgentMask, string.Empty);
                    validated = true;

                    // Set the Address Mask in the selected cluster network to the new VIP mask
                    if (!this.initializingPage)
                    {
                        ListView.SelectedIndexCollection selIndexes = this.listViewClusterNetworks.SelectedIndices;
                        // This also checks that UsersClusterNetworks is not empty before indexing
                        // it with the selected row.
                        if (selIndexes.Count > 0 &&
                            WizardData.CurrentClusterData.UsersClusterNetworks.Count > 0)
                        {
                            WizardData.CurrentClusterData.UsersClusterNetworks[selIndexes[0]].AddressMask = ipAddressCtrlAgentMask.Text;
                        }
                    }
                }
            }

            return validated;
        }

        /// <summary>
        /// Requires a selected network that is Up and whose role carries both internal and client
        /// traffic. A wrong role fails. The right role but a state other than Up passes with a
        /// warning.
        /// </summary>
        protected virtual Boolean ValidateClusterNetwork()
        {
            if (this.initializingPage)
            {
                return true;
            }

            Boolean validated = false;
            // A disabled list, as set for shared-resource plug-ins, always passes.
            if (!this.listViewClusterNetworks.Enabled)
            {
                validated = true;
                errorProviderClusterNetwork.SetError(this.listViewClusterNetworks, string.Empty);
            }
            else
            {
                ListView.SelectedListViewItemCollection selItems = this.listViewClusterNetworks.SelectedItems;
                if (selItems.Count > 0 && selItems[0].Tag != null)
                {
                    ClusterNetwork clu = (ClusterNetwork)selItems[0].Tag;
                    if (clu.State == ClusterNetworkState.Up
                        && clu.Role == ClusterNetworkRole.ClusterNetworkRoleInternalAndClient)
                    {
                        this.errorProviderClusterNetwork.SetError(this.listViewClusterNetworks, String.Empty);
                        validated = true;
                    }
                    else
                    {
                        if (clu.Role != ClusterNetworkRole.ClusterNetworkRoleInternalAndClient)
                        {
                            this.errorProviderClusterNetwork.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                            errorProviderClusterNetwork.SetError(this.listViewClusterNetworks, 
                                                                 Resources.Invalid_Cluster_Network_Role);
                            Logging.LogCreate().Error( String.Format("The selected cluster network '{0}' does not support external communication", clu.Name));
                            validated = false;
                        }
                        else // ClusterNetworkState is NOT Up
                        {
                            this.errorProviderClusterNetwork.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Warning);
                            errorProviderClusterNetwork.SetError(this.listViewClusterNetworks, 
                                                                 Resources.Invalid_Network_State);
                            Logging.LogCreate().Warn(String.Format("The state of the selected cluster network '{0}' is not Up", clu.Name));
                            validated = true;
                        }
                    }
                }
                else
                {
                    // No row is selected, or the row has no Tag, so this is an error.
                    this.errorProviderClusterNetwork.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                    this.errorProviderClusterNetwork.SetError(this.listViewClusterNetworks, Resources.Invalid_Cluster_Network);
                    validated = false;
                }
            }

            return validated;
        }

        /// <summary>
        /// This is the IPv6 counterpart of ValidateAgentIP, with the same one-second ping rules and
        /// the same write into UsersClusterNetworks. Here blankIsWarning has no effect; only the
        /// control's own validity check decides the format.
        /// </summary>
        protected virtual Boolean ValidateClientIPForIPv6(Boolean blankIsWarning, Boolean doPing)
        {
            if (this.initializingPage)
            {
                return true;
            }

            Boolean validated = false;
            // Passes when the control is disabled or when the cluster is IPv4, the reverse of the
            // IPv4 validator's family test.
            if (!this.ipv6AddressCtrlClientIP.Enabled || this.WizardData.IsIPv4)
            {
                //  Always fine not if it's not enabled
                validated = true;
                errorProviderIP.SetError(ipv6AddressCtrlClientIP, string.Empty);
            }
            else
            {
                if (!ipv6AddressCtrlClientIP.IsIPValid())
                {
                    errorProviderIP.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                    errorProviderIP.SetError(this.ipv6AddressCtrlClientIP, Resources.Invalid_Agent_IPv6_Address);
                    validated = false;
                }
                else
                {
                    errorProviderIP.SetError(this.ipv6AddressCtrlClientIP, string.Empty);
                    validated = true;

                    // The icon is cleared and the result set to true before the ping, so a call
                    // without pinging passes on format alone.
                    if (doPing)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        try
                        {
                            Ping p = new Ping();
                            string ipToValidate = ipv6AddressCtrlClientIP.Text;
                            if (ipToValidate != string.Empty)
                            {
                                PingReply ppreply = p.Send(ipToValidate, 1000);

                                if (ppreply.Status != IPStatus.Success)
                                {
                                    // if we don't get a reply to our ping, no one is using this Virtual IP address.
                                    errorProviderIP.SetError(this.ipv6AddressCtrlClientIP, string.Empty);
                                    validated = true;

                                    // Set the IP Address in the selected cluster network to the new VIP
                                    if (!this.initializingPage)
                                    {
                                        ListView.SelectedIndexCollection selIndexes = this.listViewClusterNetworks.SelectedIndices;
                                        if (selIndexes.Count > 0)
                                        {
                                            // Stores the control text as typed, which may still
                                            // include brackets; SetUIElementsToData strips them
                                            // only when it saves the setting.
                                            WizardData.CurrentClusterData.UsersClusterNetworks[selIndexes[0]].Address = ipv6AddressCtrlClientIP.Text;
                                        }
                                    }
                                }
                                else
                                {
                                    // let the user know they have to find another address.
                                    errorProviderIP.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                                    errorProviderIP.SetError(this.ipv6AddressCtrlClientIP, Resources.IP_Is_Not_Unique);
                                    validated = false;
                                }
                            }
                        }
                        #region catch timeout
                        catch (System.Exception ex)
                        {
                            errorProviderIP.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Warning);
                            errorProviderIP.SetError(this.ipv6AddressCtrlClientIP, Resources.Unable_To_Verify_IP_Is_Unique);
                            Program.Logger.Warn("Unable to verify the uniqueness of the IPv6 address '" + this.ipv6AddressCtrlClientIP.Text + "', due to the following error: " + ex.Message);
                            validated = true;
                        }
                        #endregion

                        Cursor.Current = Cursors.Default;
                    }
                }
            }

            return validated;
        }

        /// <summary>
        /// Passes when the control's numeric value lies between the minimum and maximum subnet
        /// prefix-length constants, inclusive. The message shows the raw text the user typed.
        /// </summary>
        protected virtual Boolean ValidateSubnetPrefixLength()
        {
            if (this.initializingPage)
            {
                return true;
            }

            Boolean validated = false;
            // A disabled control, or an IPv4 cluster, always passes, and its icon on
            // errorProviderMask is cleared.
            if (!this.numericTextBoxSubnetPrefixLength.Enabled || this.WizardData.IsIPv4)
            {
                // Always fine not if it's not enabled
                // They either receive it from a predefined cluster network or it's hard-coded, like vSphere
                validated = true;
                errorProviderMask.SetError(this.numericTextBoxSubnetPrefixLength, string.Empty);
            }
            else
            {
                string prefixLength = this.numericTextBoxSubnetPrefixLength.Text;
                int prefixValue = numericTextBoxSubnetPrefixLength.GetValue();

                if (prefixValue >= ClusterConstants.Min_Subnet_Prefix_Length
                    && prefixValue <= ClusterConstants.Max_Subnet_Prefix_Length)
                {
                    // The range result is shown through errorProviderIP on this control.
                    this.errorProviderIP.SetError(this.numericTextBoxSubnetPrefixLength, string.Empty);
                    validated = true;
                }
                else
                {
                    errorProviderIP.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                    string errorMsg = String.Format(Resources.Wizard_VClient_errorProviderIP, prefixLength);
                    this.errorProviderIP.SetError(this.numericTextBoxSubnetPrefixLength, errorMsg);
                    validated = false;
                }
            }

            return validated;
        }

        /// <summary>
        /// This and the handlers below run when a control loses focus after validation. Each calls
        /// its validator without pinging, so typing never waits on the network.
        /// </summary>
        private void textBoxClusterGroup_Validated(object sender, EventArgs e)
        {
            ValidateClusterGroupName();
        }

        private void textBoxAgentName_Validated(object sender, EventArgs e)
        {
            ValidateAgentName();
        }

        private void ipAddressCtrlAgentIP_Validated(object sender, EventArgs e)
        {
            ValidateAgentIP(false, false);
        }

        private void ipAddressCtrlAgentMask_Validated(object sender, EventArgs e)
        {
            ValidateNetworkMask();
        }

        private void listViewClusterNetworks_Validated(object sender, EventArgs e)
        {
            ValidateClusterNetwork();
        }

        /// <summary>
        /// The designer attaches this handler to Validating rather than Validated. It never sets
        /// Cancel, so focus can always leave the control.
        /// </summary>
        private void ipv6AddressCtrlClientIP_Validated(object sender, CancelEventArgs e)
        {
            ValidateClientIPForIPv6(false, false);
        }

        private void numericTextBoxSubnetPrefixLength_Validated(object sender, EventArgs e)
        {
            ValidateSubnetPrefixLength();
        }

        private void listViewClusterNetworks_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Reacts only to rows becoming selected with an index inside the list. Deselection
            // events are ignored and leave the controls as they are.
            if (e.IsSelected && e.ItemIndex >= 0 && e.ItemIndex < this.listViewClusterNetworks.Items.Count)
            {
                ListViewItem lvItem = e.Item;
                ClusterConfigWizardData wizData = this.WizardData;

                // Check to see if the Item loaded in the wizard with the IP address is what the 
                // network we're being requested to show.
                ClusterNetwork clu = (ClusterNetwork)lvItem.Tag;
                if (clu != null)
                {
                    string ipAddress = string.Empty;
                    string ipAddressMask = string.Empty;

                    if (wizData.IsIPv4)
                    {
                        if (clu.Ipv4Addresses != null && clu.Ipv4Addresses.Count > 0 && !ClusterConfigWizardData.IsStringUninitialized(clu.Ipv4Addresses[0]))
                        {
                            ipAddress = clu.Ipv4Addresses[0];
                        }

                        this.ipAddressCtrlAgentIP.Text = ConvertIPZerosToBlanks(ipAddress);

                        if (clu.Ipv4PrefixLengths != null && clu.Ipv4PrefixLengths.Count > 0 && !ClusterConfigWizardData.IsStringUninitialized(clu.Ipv4PrefixLengths[0]))
                        {
                            // The mask comes from the network's AddressMask and is used only when
                            // a first prefix length exists. Otherwise the mask control is cleared
                            // to an empty string.
                            ipAddressMask = clu.AddressMask;
                        }

                        this.ipAddressCtrlAgentMask.Text = ipAddressMask;

                        // Both fields are checked with blanks as warnings and no ping, because
                        // they were filled from the network rather than typed.
                        ValidateAgentIP(true, false);
                        ValidateNetworkMask();
                    }
                    else
                    {
                        // There really is no IPv6 address available in the cluster network returned by the WMI query

                        if (clu.Ipv6PrefixLengths != null && clu.Ipv6PrefixLengths.Count > 0 && !ClusterConfigWizardData.IsStringUninitialized(clu.Ipv6PrefixLengths[0]))
                        {
                            // For IPv6 only the prefix length is copied. The IPv6 address control
                            // keeps its current text.
                            ipAddressMask = clu.Ipv6PrefixLengths[0];
                        }

                        this.numericTextBoxSubnetPrefixLength.Text = ipAddressMask;

                        ValidateSubnetPrefixLength();
                    }
                }

                // Runs for every selection, even when the row's Tag is null, so the network's
                // state and role warning updates right away.
                ValidateClusterNetwork();
            }
        }
    } // end of class WizardPageVirtualClientSettings
} // end of namespace
