/*
 * Shows a wizard page that lists the prerequisites for the chosen cluster configuration, checks
 * which of them are met, and enables the Next button only when no check fails or test data is in
 * use. Each time the page becomes active, PageSetActive fills the label texts from resource
 * templates. DisplayAppropriatePrerquisites then picks which of the fifteen prerequisite labels to
 * show from the virtual client type, plug-in type, config option and storage type, and stacks the
 * visible ones from top to bottom. AreAllPrerequisitesMet queries WizardData for each check and
 * puts an error, check mark, warning or info icon beside the matching label through ErrorProvider
 * components. The IPv4/IPv6 radio buttons are loaded from the cluster's IP usage in
 * SetDataToUIElements and written back to WizardData.IsIPv4 in SetUIElementsToData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Represents a pre-install setup wizard prereqs page. 
    /// </summary>
    internal class WizardPagePrerequisites : ClusterConfigPageBase
    {
        private const int preqLabelIndent = 10;     // indent from other controls on page, in pixels.

        /// <summary>
        /// headingToFirstPrereqGap is the space in pixels between the bottom of labelPreReqs and
        /// the first visible prerequisite. verticalControlGap is the step from one label's top to
        /// the next; the designer gives these labels a height of 13, so about 4 pixels are left
        /// between rows.
        /// </summary>
        private const int   headingToFirstPrereqGap = 10,
                            verticalControlGap = 17;

        #region Regular methods...

        public WizardPagePrerequisites()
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
        }

        /// <summary>
        /// The order of steps matters. The generic heading text is set first, and
        /// SetPlugInSpecificSettings runs last so that its plug-in specific heading replaces it.
        /// Visibility and layout are settled before the checks run. The checks run again on every
        /// activation, so the node queries in WizardData are repeated each time the user comes back
        /// to this page.
        /// </summary>
        internal override void PageSetActive(WizardEventArgs e)
        {
            base.PageSetActive(e);

            // The heading template takes the cluster name as {0} and the plug-in's client name as
            // {1}. For an Exchange DAG or Hyper-V plug-in, SetPlugInSpecificSettings overwrites
            // this text at the end of the method.
            labelPreReqs.Text = String.Format(Resources.Wizard_Prerequisites_labelPreReqs, WizardData.CurrentClusterData.ClusterName, WizardData.CurrentPlugIn.ClientName);
            // This is a two-level format: the backup client description is built from its own
            // template with the short application name, and the result fills the "installed"
            // template.
            this.labelPrereq1.Text = String.Format(
                                        Resources.Wizard_Prerequisites_labelPrereq_Installed, 
                                        String.Format(Resources.Official_Windows_Backup_Client_Description, ApplicationConfig.AppShortName));

            // The product name is the short application name and the client name joined by one
            // space. It is used only for the static IP label below.
            string productName = ApplicationConfig.AppShortName + " " + WizardData.CurrentPlugIn.ClientName;

            this.labelPrereq2.Text = String.Format( Resources.Wizard_Prerequisites_labelPrereq_Installed,
                                                                WizardData.CurrentPlugIn.OfficialName);

            this.labelPrereq4.Text = String.Format( Resources.Wizard_Prerequisites_labelPrereq4,
                                                    productName);

            // The short application name is passed twice because the tooltip template has two
            // slots for it; the cluster terminology fills the third.
            string tooltipStaticIP = String.Format(Resources.ToolTip_StaticIP,
                                                    ApplicationConfig.AppShortName,
                                                    ApplicationConfig.AppShortName,
                                                    WizardData.CurrentPlugIn.ClusterTerminology);
            // The tooltip is attached to the static IP label. toolTipPrerequisites has ShowAlways
            // set, so it appears whether or not the page has focus.
            toolTipPrerequisites.SetToolTip(labelPrereq4, tooltipStaticIP);

            // The helper service's display name is built first, then placed into the prerequisite
            // sentence, and that sentence is placed into the tab-prefixed label template. This
            // gives three levels of String.Format.
            string clusterHelperServiceNameUI = String.Format(Resources.winClusterSvcDisplayName, ApplicationConfig.AppShortName);

            string prereq8 = String.Format(Resources.Cluster_Helper_Service_Prerequisite,
                                                clusterHelperServiceNameUI);

            this.labelPrereq8.Text = String.Format(Resources.Wizard_Prerequisites_labelPrereq_PrereqTab,
                                                    prereq8);

            this.labelPrereq10.Text = String.Format(Resources.Wizard_Prerequisites_labelPrereq_PrereqTab,
                                                    Resources.HyperV_Role_Prerequisite);
 
            // This resets every prerequisite label to hidden before showing the ones that apply,
            // and it lays them out. It must run before the checks so that the labels the checks
            // annotate are already placed.
            DisplayAppropriatePrerquisites();

            // The result is kept and used only after the IP controls are handled, to enable or
            // disable Next.
            bool allPrerequisitesMet = AreAllPrerequisitesMet();

            // The IP mode label and both radio buttons are shown only when installing. For any
            // other option they stay hidden, but SetUIElementsToData still copies the IPv4
            // button's checked state.
            if (WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Install)
            {
                this.labelIPMode.Visible = true;
                this.radioButtonIPv4.Visible = true;
                this.radioButtonIPv6.Visible = true;
            }
            else
            {
                this.labelIPMode.Visible = false;
                this.radioButtonIPv4.Visible = false;
                this.radioButtonIPv6.Visible = false;
            }

            // Enable/disable the Next button depending on if all prerequisites are met.
            Wizard.EnableNextButton(allPrerequisitesMet);
            // Next is made the default accept button even when it is disabled.
            Wizard.SetDefaultAcceptButton(WizardButtons.Next);
            Wizard.CancelButtonText = Resources.Button_Text_Cancel;

            // This must follow the heading assignment above, or the plug-in specific heading would
            // be overwritten by the generic one.
            SetPlugInSpecificSettings();
        }

        /// <summary>
        /// Maps the cluster's IP usage to the radio buttons: only the matching family is enabled
        /// and checked. When both families are in use, both buttons are enabled and IPv4 is
        /// preselected. The IPv6 button is checked only in the IPv6-only case.
        /// </summary>
        internal override void SetDataToUIElements()
        {
            if (WizardData.CurrentClusterData.IPsInUse == ClusterConfigData.NetworkIPsInUse.IPv4)
            {
                this.radioButtonIPv4.Enabled = true;
                this.radioButtonIPv6.Enabled = false;

                this.radioButtonIPv4.Checked = true;
            }
            else if (WizardData.CurrentClusterData.IPsInUse == ClusterConfigData.NetworkIPsInUse.IPv6)
            {
                this.radioButtonIPv4.Enabled = false;
                this.radioButtonIPv6.Enabled = true;

                this.radioButtonIPv6.Checked = true;
            }
            else if (WizardData.CurrentClusterData.IPsInUse == ClusterConfigData.NetworkIPsInUse.IPv4AndIPv6)
            {
                this.radioButtonIPv4.Enabled = true;
                this.radioButtonIPv4.Checked = true;

                this.radioButtonIPv6.Enabled = true;
            }
            else
            {
                // error...should not happen.  Could throw exception but might need to break into 
                // successive design stages so I will disable both options for now. 

                this.radioButtonIPv4.Enabled = false;
                this.radioButtonIPv6.Enabled = false;
            }
        }

        // Used to completely set the UI to whatever is optimal for a given plugin.  Can also
        // affect mapping of the databound data.
        protected override void SetPlugInSpecificSettings()
        {
          
            // Only the Exchange DAG and Hyper-V plug-in types change anything here; every other
            // type keeps the heading written in PageSetActive.
            ClusterConfigWizardData wizData = this.WizardData;

            switch (wizData.CurrentPlugInType)
            {

                case PlugIn.PlugInTypes.ExchangeDAG:
                    // For an IP-less DAG, the heading's client slot is filled with the literal
                    // "Proxy for DAG" instead of the plug-in's client name.
                    if (WizardData.IsIpLessClusterConfiguration == true)
                    {
                        labelPreReqs.Text = String.Format(Resources.Wizard_Prerequisites_labelPreReqs, WizardData.CurrentClusterData.ClusterName, "Proxy for DAG");
                    }

                    break;

                case PlugIn.PlugInTypes.HyperV:
                    {
                        // for CSV configuration type
                        if (WizardData.ConfigSelection == ClusterConfigWizard.ConfigSelection.RCT)
                        {
                            // The client slot gets the lower-cased Cluster resource followed by "
                            // client". For example, a resource value of "Cluster" gives "cluster
                            // client".
                            labelPreReqs.Text = String.Format(Resources.Wizard_Prerequisites_labelPreReqs,WizardData.CurrentClusterData.ClusterName,Resources.Cluster.ToLower() + " " + "client");
                        }
                        else {
                            // Any selection other than RCT uses the OverCSV resource text in the
                            // client slot.
                            labelPreReqs.Text = String.Format(Resources.Wizard_Prerequisites_labelPreReqs, WizardData.CurrentClusterData.ClusterName, Resources.Wizard_Prerequisites_OverCSV);

                        }

                    }
                    break;
            }

           
        }

        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
           // Only the IPv4 button is read. If neither button is checked, IsIPv4 becomes false, the
           // same as choosing IPv6.
           this.WizardData.IsIPv4 = this.radioButtonIPv4.Checked;
        }

        /// <summary>
        /// Display only the prerequisites that are APPROPRIATE for the given Vclient type.
        /// 
        /// This is necessary since there are a lot of variants and combinations of Vclient types
        /// and plugins.
        /// </summary>
        private void DisplayAppropriatePrerquisites()
        {

            // Every label is hidden first, so that labels shown on an earlier activation under a
            // different client type or plug-in do not remain visible. The branches below only turn
            // labels on, apart from a few later overrides.
            labelPrereq1.Visible = false;
            labelPrereq2.Visible = false;
            labelPrereq3.Visible = false;
            labelPrereq4.Visible = false;
            labelPrereq5.Visible = false;
            labelPrereq6.Visible = false;
            labelPrereq7.Visible = false;
            labelPrereq8.Visible = false;
            labelPrereq9.Visible = false;
            labelPrereq10.Visible = false;
            labelPrereq11.Visible = false;
            labelPrereq12.Visible = false;
            labelPrereq13.Visible = false;
            labelPrereq14.Visible = false;
            labelPrereq15.Visible = false;

            // The virtual client type picks one branch. Any type that is not Federated,
            // ProxyPhysical, ProxyVirtual or Failover shows no labels from this chain.
            if (WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.Federated)
            {

                labelPrereq1.Visible = true;        // WBC
                labelPrereq2.Visible = true;            // plug-in

                // An IP-less configuration hides the cluster group label; otherwise it is shown.
                if (WizardData.IsIpLessClusterConfiguration == true)
                {
                    labelPrereq3.Visible = false;       // cluster group
                }
                else
                {
                    labelPrereq3.Visible = true;        // cluster group
                }

                // Because the last clause requires ExchangeDAG, the three exclusions before it
                // never change the outcome. The IP address label is shown here only for an
                // Exchange DAG that is not IP-less.
                if (WizardData.CurrentPlugInType != PlugIn.PlugInTypes.SharePoint &&
                    WizardData.CurrentPlugInType != PlugIn.PlugInTypes.SQLAlwaysOn &&
                    WizardData.CurrentPlugInType != PlugIn.PlugInTypes.SharePointAlwaysOn &&
                    (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.ExchangeDAG && WizardData.IsIpLessClusterConfiguration == false)
                    )
                {
                    labelPrereq4.Visible = true;        // IP addr
                }

                // This runs after the show above and overrides it, so the IP address label is
                // never shown for Add or Uninstall.
                if (WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Add ||
                    WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Uninstall)
                {
                    labelPrereq4.Visible = false;        // IP addr
                }

                // On SMB file share storage, the proxy label follows the IP-less flag in the same
                // way as the cluster group label. Hyper-V additionally shows labels 11 to 13,
                // whose texts are filled in by AreAllPrerequisitesMet.
                if (WizardData.CurrentClusterData.StorageType == WMI.MSCluster.ClusterStorageType.SMB)           // file share
                {
                    if (WizardData.IsIpLessClusterConfiguration == true)
                    {
                        labelPrereq7.Visible = false;       //proxy
                    }
                    else
                    {
                        labelPrereq7.Visible = true;       //proxy
                    }

                    if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV)
                    {
                        labelPrereq11.Visible = true;        // need to add user to local group
                        labelPrereq12.Visible = true;        // need to  add user to local group
                        labelPrereq13.Visible = true;        // Hyper-V role T&A management
                    }
                }

                // Label 9 is considered only for an Exchange DAG and is hidden when the
                // configuration is IP-less.
                if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.ExchangeDAG)             // Exchange
                {
                    if (WizardData.IsIpLessClusterConfiguration == true)
                    {
                        labelPrereq9.Visible = false;       //local group
                    }
                    else
                    {
                        labelPrereq9.Visible = true;       //local group
                    }
                }
            }

            else if ((WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical) ||
                    WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyVirtual)
            {

                // An older OS only produces a logged warning; the proxy labels are still shown and
                // the page goes on as normal.
                if (!ClusterConfigWizard.IsWin2012OrNewer())
                {
                    string errorMsg = "The Proxy configuration option should not be available unless the OS is Windows Server 2012 or newer.";
                    Program.Logger.Warn(errorMsg);
                }

                labelPrereq5.Visible = true;        // 2012 proxy
                labelPrereq6.Visible = true;        // all proxy nodes

                // The helper service label is shown for the Hyper-V and proxy file server plug-ins
                // only.
                if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV ||
                    WizardData.CurrentPlugInType == PlugIn.PlugInTypes.ProxyFileServer)
                {
                    labelPrereq8.Visible = true;        // cluster helper
                }
                
                // This comes after label 5 is shown above and hides it again when uninstalling.
                if (WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Uninstall)
                {
                    labelPrereq5.Visible = false;        // 2012 proxy
                }

                // A Hyper-V proxy install adds the Hyper-V role, primary proxy and "no federated
                // setup" labels. AreAllPrerequisitesMet checks these three under the same
                // condition.
                if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV && WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Install)
                {
                    labelPrereq10.Visible = true;        // HV Role
                    labelPrereq7.Visible = true;			//Primary Proxy Flag
                    labelPrereq15.Visible = true;         //no Fedrated setup
                }

                // A proxy file server install shows label 12; its text and info icon are set in
                // AreAllPrerequisitesMet.
                if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.ProxyFileServer && WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Install)
                {
                    labelPrereq12.Visible = true;        // need to add user to local group
                }
               
                
            }

            else if (WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.Failover)
            {
                // For Failover, the backup client label is always shown. The plug-in label is
                // shown for every plug-in except the failover file server.
                labelPrereq1.Visible = true;        // WBC
                if (WizardData.CurrentPlugInType != PlugIn.PlugInTypes.FailoverFileServer)
                {
                    labelPrereq2.Visible = true;        // plug-in
                }
                
            }
            else
            {
                // currently non-handled conditions
            }
            // This sits outside the chain above. It adds the "no proxy setup" label only for a
            // federated Hyper-V install, matching the proxy flag check in AreAllPrerequisitesMet.
            if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV && WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.Federated && WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Install)
            {
                labelPrereq14.Visible = true;         //no proxy setup
            }
                // Layout must run after every visibility decision because it places only the
                // labels that are visible at this point.
                UpdatePrerequisiteLabelsLayout();
        }

        /// <summary>
        /// Determines if all prerequisites (that should be visible/displayed) are, in fact, met.
        /// </summary>
        /// <returns>true if all prerequisites are met and the page can proceed, false otherwise</returns>
        private bool AreAllPrerequisitesMet()
        {
            // The result starts true and is only ever set to false by a failed check. The one
            // exception is the test data switch at the end, which forces it back to true. Each
            // check sets an icon and message on its own ErrorProvider: an Error icon with the
            // reason on failure, or a CheckMark with the "met" text on success.
            bool allPrerequsitesMet = true;

            // This word fills the first slot of the cluster group label text further down: "DAG"
            // for Exchange DAG, "Cluster" for every other plug-in.
            string isClusterName;
            if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.ExchangeDAG)
            {
                isClusterName = "DAG";
            }
            else
            {
                isClusterName = "Cluster";
            }

            // The configuration selection decides whether federated checks query the proxy nodes
            // (RCT) or all cluster nodes.
            ClusterConfigWizard.ConfigSelection storageType = WizardData.ConfigSelection;
            string unmetPrereqMsg = null;

            // The first switch checks only the backup client on the nodes. The second switch
            // checks the plug-in and, for proxy types, the further proxy requirements. Any other
            // client type falls through both switches with no change.
            switch (WizardData.VirtualClientType)
            {
                case ClusterConfigWizard.VirtualClientTypes.Federated:
                    if(storageType == ClusterConfigWizard.ConfigSelection.RCT){
                        if (!WizardData.DoAllProxyNodesHaveWindowsAgentInstalled())
                        {
                            unmetPrereqMsg = String.Format(Resources.Invalid_Prerequisite_Plugin_Not_Installed_On_Proxys, String.Format(Resources.Official_Windows_Backup_Client_Description, ApplicationConfig.AppShortName));
                                errorProviderWindowsBackupClient.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                                errorProviderWindowsBackupClient.SetError(this.labelPrereq1, unmetPrereqMsg);
                                allPrerequsitesMet = false;
                        }
                        else
                        {
                            errorProviderWindowsBackupClient.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                            errorProviderWindowsBackupClient.SetError(this.labelPrereq1, Resources.Requirement_Has_Been_Met);
                        }

                    }else{
                        if (!WizardData.DoAllNodesHaveWindowsAgentInstalled())
                        {
                            unmetPrereqMsg = String.Format(Resources.Invalid_Prerequisite_Plugin_Not_Installed, String.Format(Resources.Official_Windows_Backup_Client_Description, ApplicationConfig.AppShortName));
                            errorProviderWindowsBackupClient.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                            errorProviderWindowsBackupClient.SetError(this.labelPrereq1, unmetPrereqMsg);
                            allPrerequsitesMet = false;
                        }
                        else
                        {
                            errorProviderWindowsBackupClient.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                            errorProviderWindowsBackupClient.SetError(this.labelPrereq1, Resources.Requirement_Has_Been_Met);
                        }
                    }
                    break;

                case ClusterConfigWizard.VirtualClientTypes.ProxyPhysical:
                case ClusterConfigWizard.VirtualClientTypes.ProxyVirtual:
                    if (!WizardData.DoAllProxyNodesHaveWindowsAgentInstalled())
                    {
                        unmetPrereqMsg = String.Format(Resources.Invalid_Prerequisite_Plugin_Not_Installed_On_Proxys, String.Format(Resources.Official_Windows_Backup_Client_Description, ApplicationConfig.AppShortName));
                        errorProviderWindowsBackupClient.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                        errorProviderWindowsBackupClient.SetError(this.labelPrereq1, unmetPrereqMsg);
                        allPrerequsitesMet = false;
                    }
                    else
                    {
                        errorProviderWindowsBackupClient.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                        errorProviderWindowsBackupClient.SetError(this.labelPrereq1, Resources.Requirement_Has_Been_Met);
                    }
                    // The 2012 and "all proxies running" labels get a check mark only on Windows
                    // Server 2012 or newer. Otherwise they get no icon, and neither case affects
                    // the result.
                    if (ClusterConfigWizard.IsWin2012OrNewer())
                    {
                        errorProviderWin2k12proxy.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                        errorProviderWin2k12proxy.SetError(this.labelPrereq5, Resources.Requirement_Has_Been_Met);

                        errorProviderAllProxyRunning.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                        errorProviderAllProxyRunning.SetError(this.labelPrereq6, Resources.Requirement_Has_Been_Met);
                    }
                    break;

                case ClusterConfigWizard.VirtualClientTypes.Failover:
                    if (!WizardData.DoAllNodesHaveWindowsAgentInstalled())
                    {
                        unmetPrereqMsg = String.Format(Resources.Invalid_Prerequisite_Plugin_Not_Installed, String.Format(Resources.Official_Windows_Backup_Client_Description, ApplicationConfig.AppShortName));
                        errorProviderWindowsBackupClient.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                        errorProviderWindowsBackupClient.SetError(this.labelPrereq1, unmetPrereqMsg);
                        allPrerequsitesMet = false;
                    }
                    else
                    {
                        errorProviderWindowsBackupClient.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                        errorProviderWindowsBackupClient.SetError(this.labelPrereq1, Resources.Requirement_Has_Been_Met);
                    }
                    break;

                default:
                    break;
            }

            switch (WizardData.VirtualClientType)
            {
                case ClusterConfigWizard.VirtualClientTypes.Federated:
                    if (storageType == ClusterConfigWizard.ConfigSelection.RCT)
                    {

                        if (!WizardData.DoAllProxyNodesHaveThePlugInInstalled())
                        {
                            errorProviderPlugIn.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                            unmetPrereqMsg = String.Format(Resources.Invalid_Prerequisite_Plugin_Not_Installed_On_Proxys, WizardData.CurrentPlugIn.OfficialName);
                            errorProviderPlugIn.SetError(this.labelPrereq2, unmetPrereqMsg);
                            allPrerequsitesMet = false;
                        }
                        else
                        {
                            errorProviderPlugIn.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                            errorProviderPlugIn.SetError(this.labelPrereq2, Resources.Requirement_Has_Been_Met);
                        }

                    }else{
                            if (!WizardData.DoAllNodesHaveThePlugInInstalled())
                            {
                                errorProviderPlugIn.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                                unmetPrereqMsg = String.Format(Resources.Invalid_Prerequisite_Plugin_Not_Installed, WizardData.CurrentPlugIn.OfficialName);
                                errorProviderPlugIn.SetError(this.labelPrereq2, unmetPrereqMsg);
                                allPrerequsitesMet = false;
                            }
                            else
                            {
                                errorProviderPlugIn.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                                errorProviderPlugIn.SetError(this.labelPrereq2, Resources.Requirement_Has_Been_Met);
                            }
                        }
                        break;

                case ClusterConfigWizard.VirtualClientTypes.ProxyPhysical:
                case ClusterConfigWizard.VirtualClientTypes.ProxyVirtual:
                    // As in the display method, an older OS is only logged here and does not fail
                    // the page.
                    if (ClusterConfigWizard.IsWin2012OrNewer() == false)
                    {
                        string errorMsg = "The Proxy configuration option should not be available unless the OS is Windows Server 2012 or newer.";
                        Program.Logger.Warn(errorMsg);
                    }
                    if (!WizardData.DoAllProxyNodesHaveThePlugInInstalled())
                    {
                        errorProviderPlugIn.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                        unmetPrereqMsg = String.Format(Resources.Invalid_Prerequisite_Plugin_Not_Installed_On_Proxys, WizardData.CurrentPlugIn.OfficialName);
                        errorProviderPlugIn.SetError(this.labelPrereq2, unmetPrereqMsg);
                        allPrerequsitesMet = false;
                    }
                    else
                    {
                        errorProviderPlugIn.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                        errorProviderPlugIn.SetError(this.labelPrereq2, Resources.Requirement_Has_Been_Met);
                    }

                    // A missing cluster helper service on the proxy nodes fails the page. The
                    // message names the service using the application's full name and the
                    // plug-in's short UI name.
                    if (!WizardData.DoesClusterHelperServiceExistsOnProxyNodes())
                    {
                        errorProviderClusterHelperService.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                        unmetPrereqMsg = String.Format(Resources.Invalid_Prerequisite_Missing_Cluster_Helper_Service,
                            String.Format(Resources.winClusterSvcDisplayNameRENRILIO, ApplicationConfig.AppFullName),
                            WizardData.CurrentPlugIn.ShortNameUI );
                        errorProviderClusterHelperService.SetError(this.labelPrereq8, unmetPrereqMsg);
                        allPrerequsitesMet = false;
                    }
                    else
                    {
                        errorProviderClusterHelperService.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                        errorProviderClusterHelperService.SetError(this.labelPrereq8, Resources.Requirement_Has_Been_Met);
                    }

                    // Install only, matching the labels that DisplayAppropriatePrerquisites shows
                    // for a Hyper-V proxy.
                    if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV && WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Install)
                    {
                        // The primary proxy label's text is set here. If the storage type is SMB,
                        // the SMB block further down replaces it, because that block runs later.
                        labelPrereq7.Text = "*   " + Resources.HyperV_Primary_Proxy_Not_Configured_Prerequisite + ".";
                        string vmGuestClientName = string.Empty;
                        // vmGuestClientName is passed by ref, and whatever it holds after the call
                        // fills the message. The same variable then goes into
                        // IsPrimaryProxyConfigured.
                        if (!WizardData.DoesHyperVRoleExistOnProxyNode(ref vmGuestClientName))
                        {
                            errorProviderHyperVRole.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                            unmetPrereqMsg = String.Format(Resources.Invalid_Prerequisite_Missing_HyperV_Role,
                                vmGuestClientName);
                            errorProviderHyperVRole.SetError(this.labelPrereq10, unmetPrereqMsg);
                            allPrerequsitesMet = false;
                        }
                        else
                        {
                            errorProviderHyperVRole.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                            errorProviderHyperVRole.SetError(this.labelPrereq10, Resources.Requirement_Has_Been_Met);

                        }

                        // The sense is inverted compared with the other checks: a primary proxy
                        // that is already configured is the failing case. Besides the error icon,
                        // it is also logged at info level.
                        if (WizardData.IsPrimaryProxyConfigured(ref vmGuestClientName))
                        {
                            unmetPrereqMsg = String.Format(Resources.Invalid_Prerequisite_Primary_Proxy_Already_Installed,
                                vmGuestClientName);
                            Program.Logger.Info(unmetPrereqMsg);
                            errorProviderPrimaryProxyConfigured.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                            errorProviderPrimaryProxyConfigured.SetError(this.labelPrereq7, unmetPrereqMsg);
                            allPrerequsitesMet = false;


                        }
                        else
                        {
                            errorProviderPrimaryProxyConfigured.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                            errorProviderPrimaryProxyConfigured.SetError(this.labelPrereq7, Resources.Requirement_Has_Been_Met);

                        }

                    }
                   
                    // This is the same condition as the Hyper-V role block above. An existing SMB
                    // federated setup fails a Hyper-V proxy install.
                    if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV && WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Install)
                    {
                        if (WizardData.isSMBFederatedExists())
                        {
                            errorProviderFederatedConfig.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                            errorProviderFederatedConfig.SetError(this.labelPrereq15, Resources.Ensure_Federated_Config_Uninstalled);

                            allPrerequsitesMet = false;


                        }
                        else
                        {
                            errorProviderFederatedConfig.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                            errorProviderFederatedConfig.SetError(this.labelPrereq15, Resources.Requirement_Has_Been_Met);

                        }
                    }

                    break;

                case ClusterConfigWizard.VirtualClientTypes.Failover:
                    if (!WizardData.DoAllNodesHaveThePlugInInstalled())
                    {
                        errorProviderPlugIn.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                        unmetPrereqMsg = String.Format(Resources.Invalid_Prerequisite_Plugin_Not_Installed, WizardData.CurrentPlugIn.OfficialName);
                        errorProviderPlugIn.SetError(this.labelPrereq2, unmetPrereqMsg);
                        allPrerequsitesMet = false;
                    }
                    else
                    {
                        errorProviderPlugIn.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                        errorProviderPlugIn.SetError(this.labelPrereq2, Resources.Requirement_Has_Been_Met);
                    }
                    break;

                default:
                    break;
            }

            if (WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.Federated)
            {
                // A dirty cluster environment shows a Warning icon but still fails the page. For
                // example, with three nodes of which two have the agent, the label text receives
                // "2" as its second slot.
                if (WizardData.CurrentClusterData.IsClusterEnvDirty)
                {
                    int numNodesWithWinBackupClient = 0;

                    // reporting friendly
                    foreach (ClusterNode node in WizardData.ClusterNodes)
                    {
                        if (node.IsAgentInstalled)
                        {
                            numNodesWithWinBackupClient++;
                        }
                    }

                    // This is two-pass formatting. The first Format inserts the resource text into
                    // the tab template; String.Format does not parse braces inside arguments, so
                    // the resource's own placeholders survive. The second Format then fills them
                    // with the cluster word, the node count and the terminology.
                    labelPrereq3.Text = String.Format(Resources.Wizard_Prerequisites_labelPrereq_PrereqTab, Resources.Wizard_Prerequisites_labelPrereq3_Fed);
                    labelPrereq3.Text = String.Format(labelPrereq3.Text, isClusterName, numNodesWithWinBackupClient.ToString(), WizardData.CurrentPlugIn.ClusterTerminology);
                    errorProviderClusterGroup.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Warning);
                    errorProviderClusterGroup.SetError(this.labelPrereq3, Resources.Invalid_Prerequisite_Cluster_Is_Dirty);
                    allPrerequsitesMet = false;
                }

                else
                {
                    // This pass has no node count, so the resource template here has one fewer
                    // slot than the dirty case.
                    labelPrereq3.Text = String.Format( Resources.Wizard_Prerequisites_labelPrereq_PrereqTab,
                                                    Resources.Wizard_Prerequisites_labelPrereq3_Fed1);
                    labelPrereq3.Text = String.Format(labelPrereq3.Text, isClusterName, WizardData.CurrentPlugIn.ClusterTerminology);
                    errorProviderClusterGroup.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                    errorProviderClusterGroup.SetError(this.labelPrereq3, Resources.Requirement_Has_Been_Met);
                }

                // This is to remind the user about routing/firewall/ip prereqs, but nothing to 
                // read in any registry/config file to see if it has been met or not.
                errorProviderStaticIP.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Info);
                errorProviderStaticIP.SetError(this.labelPrereq4, Resources.Ensure_Static_IP_Is_Available);

                // Label 9 reuses the helper service ErrorProvider. That provider also marks label
                // 8, but only for proxy client types, so within one call the two uses never both
                // happen.
                labelPrereq9.Text = Resources.Prereq_Prefix + Resources.Var_Federated_Share;
                errorProviderClusterHelperService.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Info);
                errorProviderClusterHelperService.SetError(this.labelPrereq9, Resources.Tooltip_Avagent_Read_Write);
            }
            
            // For a proxy file server, label 12 gets its text and an info icon. The SMB Hyper-V
            // block below writes the same label and provider, but only for Hyper-V, so the two
            // never apply together.
            if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.ProxyFileServer)
            {
                labelPrereq12.Text = String.Format(Resources.Wizard_Prerequisites_labelPrereq_PrereqTab, Resources.Wizard_Prerequisites_labelPrereq12_PFS);
                errorProviderSMB3.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Info);
                errorProviderSMB3.SetError(this.labelPrereq12, Resources.Wizard_Prerequisites_labelPrereq12_PFS1);

            }

            // This block runs for SMB storage whatever the client type, and it replaces label 7's
            // text and icon message.
            if (WizardData.CurrentClusterData.StorageType == WMI.MSCluster.ClusterStorageType.SMB)
            {
                labelPrereq7.Text = String.Format( Resources.Wizard_Prerequisites_labelPrereq_PrereqTab,
                                                Resources.Wizard_Prerequisites_labelPrereq7_SMB);
                errorProviderSMB1.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Info);
                errorProviderSMB1.SetError(this.labelPrereq7, Resources.Wizard_Prerequisites_labelPrereq7_SMB1);

                // Labels 11 to 13 are filled only for Hyper-V, matching the display method. Each
                // gets an info icon, which does not affect the result.
                if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV)             
                {
                    labelPrereq11.Text = String.Format( Resources.Wizard_Prerequisites_labelPrereq_PrereqTab,
                                                        Resources.Wizard_Prerequisites_labelPrereq11_SMB);

                    errorProviderSMB2.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Info);
                    errorProviderSMB2.SetError(this.labelPrereq11, Resources.Wizard_Prerequisites_labelPrereq11_SMB1);

                    labelPrereq12.Text = String.Format( Resources.Wizard_Prerequisites_labelPrereq_PrereqTab,
                                                        Resources.Wizard_Prerequisites_labelPrereq12_SMB);

                    errorProviderSMB3.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Info);
                    errorProviderSMB3.SetError(this.labelPrereq12, Resources.Wizard_Prerequisites_labelPrereq12_SMB1);

                    labelPrereq13.Text = String.Format( Resources.Wizard_Prerequisites_labelPrereq_PrereqTab,
                                                        Resources.Wizard_Prerequisites_labelPrereq13_SMB);

                    errorProviderSMB4.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Info);
                    errorProviderSMB4.SetError(this.labelPrereq13, Resources.Wizard_Prerequisites_labelPrereq13_SMB1);
                }
                
            }

            if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV && WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.Federated && WizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Install)
            {
                // This looks for the proxy flag under the GarladexInstVarDir directory. If the
                // flag is present, the federated Hyper-V install fails the page.
                if (WizardData.DoesConfigFlagExist(Common.ClusterConstants.proxyFlag, WizardData.GarladexInstVarDir))
                {
                    errorProviderProxyConfig.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
                    errorProviderProxyConfig.SetError(this.labelPrereq14, Resources.Ensure_Proxy_Config_Uninstalled);

                    allPrerequsitesMet = false;


                }
                else
                {
                    errorProviderProxyConfig.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.CheckMark);
                    errorProviderProxyConfig.SetError(this.labelPrereq14, Resources.Requirement_Has_Been_Met);

                }

            }

            // With test data the page always reports success, so Next is enabled. The error icons
            // set above are still shown.
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                allPrerequsitesMet = true;
            }

            return allPrerequsitesMet;
        }

        /// <summary>
        /// Updates the prerequisite labels by arranging in via the Z or IBeam 
        /// strategy by going from top to bottom.  Any labels that shouldn't display
        /// are moved to the bottom-right corner of the page.
        /// </summary>
        private void UpdatePrerequisiteLabelsLayout()
        {
            // Worked example with the designer values: the heading is at (22,69) and is 32 pixels
            // high, so the first visible label goes to (32,111). The next goes to (32,128), and
            // each further one is 17 pixels lower. labelPreReqs is not AutoSize, so changing its
            // text does not change this start point.
            int startX = labelPreReqs.Location.X + preqLabelIndent;
            int startY = labelPreReqs.Location.Y + labelPreReqs.Size.Height + headingToFirstPrereqGap;
            Point locationBeginWritingPrereqs = new Point(startX, startY);
            // Hidden labels get the page's current width and height as their top-left corner, 592
            // by 349 from the designer. That places them at the bottom-right edge, outside the
            // visible area.
            Point locationToCollapseControlTo = new Point(this.Size.Width, this.Size.Height);       // corner of page

            int currentXPos = locationBeginWritingPrereqs.X;
            int currentYPos = locationBeginWritingPrereqs.Y;

            // Every block below follows the same pattern, in fixed numeric order from 1 to 15. A
            // visible label takes the current row and advances the row by one gap; a hidden label
            // is parked in the corner and takes no row.
            if (labelPrereq1.Visible == true)
            {
                labelPrereq1.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq1.Location = locationToCollapseControlTo;
            }

            if (labelPrereq2.Visible == true)
            {
                labelPrereq2.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq2.Location = locationToCollapseControlTo;
            }
            
            if (labelPrereq3.Visible == true)
            {
                labelPrereq3.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq3.Location = locationToCollapseControlTo;
            }

            if (labelPrereq4.Visible == true)
            {
                labelPrereq4.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq4.Location = locationToCollapseControlTo;
            }
            
            if (labelPrereq5.Visible == true)
            {
                labelPrereq5.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq5.Location = locationToCollapseControlTo;
            }

            if (labelPrereq6.Visible == true)
            {
                labelPrereq6.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq6.Location = locationToCollapseControlTo;
            }

            if (labelPrereq7.Visible == true)
            {
                labelPrereq7.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq7.Location = locationToCollapseControlTo;
            }

            if (labelPrereq8.Visible == true)
            {
                labelPrereq8.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq8.Location = locationToCollapseControlTo;
            }


            // The designer places labels 9 to 13 side by side on one row. This runs the same
            // stacking, so at runtime they end up in the single column like the others.
            if (labelPrereq9.Visible == true)
            {
                labelPrereq9.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq9.Location = locationToCollapseControlTo;
            }

            if (labelPrereq10.Visible == true)
            {
                labelPrereq10.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq10.Location = locationToCollapseControlTo;
            }

            if (labelPrereq11.Visible == true)
            {
                labelPrereq11.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq11.Location = locationToCollapseControlTo;
            }

            if (labelPrereq12.Visible == true)
            {
                labelPrereq12.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq12.Location = locationToCollapseControlTo;
            }

            if (labelPrereq13.Visible == true)
            {
                labelPrereq13.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq13.Location = locationToCollapseControlTo;
            }

            if (labelPrereq14.Visible == true)
            {
                labelPrereq14.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq14.Location = locationToCollapseControlTo;
            }
            // This is the last label. The row counter's final value is not used afterwards, so the
            // IP controls keep their designer positions whatever number of labels is shown.
            if (labelPrereq15.Visible == true)
            {
                labelPrereq15.Location = new Point(currentXPos, currentYPos);
                currentYPos += verticalControlGap;
            }

            else
            {
                labelPrereq15.Location = locationToCollapseControlTo;
            }

           
        }
        #endregion

        #region Controls...
        /// <summary>
        /// This heading's location and height anchor where UpdatePrerequisiteLabelsLayout starts
        /// the list.
        /// </summary>
        private System.Windows.Forms.Label labelPreReqs;
        private System.Windows.Forms.ToolTip toolTipPrerequisites;
        private System.Windows.Forms.Label labelPrereq1;
        private System.Windows.Forms.Label labelPrereq2;
        private System.Windows.Forms.Label labelPrereq4;
        private System.Windows.Forms.ErrorProvider errorProviderWindowsBackupClient;
        private System.Windows.Forms.ErrorProvider errorProviderPlugIn;
        private System.Windows.Forms.Label labelPrereq3;
        private System.Windows.Forms.ErrorProvider errorProviderClusterGroup;
        private System.Windows.Forms.Label labelPrereq5;
        private System.Windows.Forms.Label labelPrereq6;
        private System.Windows.Forms.ErrorProvider errorProviderStaticIP;
        private System.Windows.Forms.Label labelPrereq7;
        /// <summary>
        /// The IP mode label and the two radio buttons below are made visible only for Install, in
        /// PageSetActive.
        /// </summary>
        private System.Windows.Forms.Label labelIPMode;
        private System.Windows.Forms.RadioButton radioButtonIPv6;
        private System.Windows.Forms.RadioButton radioButtonIPv4;
        /// <summary>
        /// This one provider marks both label 8 (helper service, proxy types) and label 9
        /// (federated share reminder). An ErrorProvider keeps one Icon for all the controls it
        /// marks.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProviderClusterHelperService;
        private System.Windows.Forms.Label labelPrereq8;
        private System.Windows.Forms.Label labelPrereq9;
        private System.Windows.Forms.Label labelPrereq10;
        private System.Windows.Forms.ErrorProvider errorProviderHyperVRole;
        private System.Windows.Forms.Label labelPrereq11;
        private System.Windows.Forms.Label labelPrereq12;
        private System.Windows.Forms.Label labelPrereq13;
        private System.Windows.Forms.ErrorProvider errorProviderSMB1;
        private System.Windows.Forms.ErrorProvider errorProviderSMB2;
        /// <summary>
        /// This provider marks label 12 in both the proxy file server and the SMB Hyper-V cases;
        /// the assignment made later in AreAllPrerequisitesMet takes effect.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProviderSMB3;
        private System.Windows.Forms.ErrorProvider errorProviderSMB4;
        private System.Windows.Forms.ErrorProvider errorProviderWin2k12proxy;
        private System.Windows.Forms.ErrorProvider errorProviderAllProxyRunning;
        private System.Windows.Forms.ErrorProvider errorProviderPrimaryProxyConfigured;
        private System.Windows.Forms.Label labelPrereq14;
        private System.Windows.Forms.ErrorProvider errorProviderProxyConfig;
        private System.Windows.Forms.Label labelPrereq15;
        private System.Windows.Forms.ErrorProvider errorProviderFederatedConfig;
        /// <summary>
        /// This container owns the tooltip and every ErrorProvider, because they are constructed
        /// with it, so disposing it releases them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The components container is disposed only on an explicit dispose, not during
        /// finalization. The base call then disposes the page and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls with their designer positions and placeholder texts. The positions
        /// are overwritten by the layout method and the "{0}" texts by PageSetActive and
        /// AreAllPrerequisitesMet. Each ErrorProvider is tied to this page as its container and is
        /// wrapped in BeginInit/EndInit. Each SetChildIndex call with 0 moves that control to the
        /// front of the z-order, so the control moved last ends up on top. Layout is suspended
        /// while the controls are added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelPreReqs = new Label();
            this.toolTipPrerequisites = new ToolTip(this.components);
            this.labelPrereq1 = new Label();
            this.labelPrereq2 = new Label();
            this.labelPrereq4 = new Label();
            this.errorProviderWindowsBackupClient = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderPlugIn = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelPrereq3 = new System.Windows.Forms.Label();
            this.errorProviderClusterGroup = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelPrereq5 = new System.Windows.Forms.Label();
            this.labelPrereq6 = new System.Windows.Forms.Label();
            this.errorProviderStaticIP = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelPrereq7 = new System.Windows.Forms.Label();
            this.labelIPMode = new System.Windows.Forms.Label();
            this.radioButtonIPv6 = new System.Windows.Forms.RadioButton();
            this.radioButtonIPv4 = new System.Windows.Forms.RadioButton();
            this.errorProviderClusterHelperService = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelPrereq8 = new System.Windows.Forms.Label();
            this.labelPrereq9 = new System.Windows.Forms.Label();
            this.labelPrereq10 = new System.Windows.Forms.Label();
            this.errorProviderHyperVRole = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelPrereq11 = new System.Windows.Forms.Label();
            this.labelPrereq12 = new System.Windows.Forms.Label();
            this.labelPrereq13 = new System.Windows.Forms.Label();
            this.errorProviderSMB1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderSMB2 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderSMB3 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderSMB4 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderWin2k12proxy = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderAllProxyRunning = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderPrimaryProxyConfigured = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelPrereq14 = new System.Windows.Forms.Label();
            this.errorProviderProxyConfig = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelPrereq15 = new System.Windows.Forms.Label();
            this.errorProviderFederatedConfig = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderWindowsBackupClient)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderPlugIn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderClusterGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderStaticIP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderClusterHelperService)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderHyperVRole)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSMB1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSMB2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSMB3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSMB4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderWin2k12proxy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderAllProxyRunning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderPrimaryProxyConfigured)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderProxyConfig)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderFederatedConfig)).BeginInit();
            this.SuspendLayout();
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
            this.LabelPageTitle.Size = new System.Drawing.Size(564, 32);
            this.LabelPageTitle.TabIndex = 0;
            this.LabelPageTitle.Text = "Configure cluster share volume virtual machines";
            // 
            // LabelPageDescription
            // 
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageDescription.Location = new System.Drawing.Point(14, 41);
            this.LabelPageDescription.Size = new System.Drawing.Size(564, 20);
            this.LabelPageDescription.TabIndex = 1;
            this.LabelPageDescription.Text = "blank";
            // 
            // labelPreReqs
            // 
            this.labelPreReqs.Location = new System.Drawing.Point(22, 69);
            this.labelPreReqs.Name = "labelPreReqs";
            this.labelPreReqs.Size = new System.Drawing.Size(469, 32);
            this.labelPreReqs.TabIndex = 2;
            this.labelPreReqs.Text = "Verify that the {0} cluster environment meets the following prerequisites before " +
    "configuring the {1}:";
            this.labelPreReqs.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // toolTipPrerequisites
            // 
            this.toolTipPrerequisites.ShowAlways = true;
            // 
            // labelPrereq1
            // 
            this.labelPrereq1.AutoSize = true;
            this.labelPrereq1.Location = new System.Drawing.Point(36, 111);
            this.labelPrereq1.Name = "labelPrereq1";
            this.labelPrereq1.Size = new System.Drawing.Size(147, 13);
            this.labelPrereq1.TabIndex = 3;
            this.labelPrereq1.Text = "*   The {0} has been installed.";
            // 
            // labelPrereq2
            // 
            this.labelPrereq2.AutoSize = true;
            this.labelPrereq2.Location = new System.Drawing.Point(36, 128);
            this.labelPrereq2.Name = "labelPrereq2";
            this.labelPrereq2.Size = new System.Drawing.Size(147, 13);
            this.labelPrereq2.TabIndex = 4;
            this.labelPrereq2.Text = "*   The {0} has been installed.";
            // 
            // labelPrereq4
            // 
            this.labelPrereq4.AutoSize = true;
            this.labelPrereq4.Location = new System.Drawing.Point(36, 162);
            this.labelPrereq4.Name = "labelPrereq4";
            this.labelPrereq4.Size = new System.Drawing.Size(380, 13);
            this.labelPrereq4.TabIndex = 5;
            this.labelPrereq4.Text = "*   An unused static IP address is available to be assigned to the new {0} client." +
    "";
            // 
            // errorProviderWindowsBackupClient
            // 
            this.errorProviderWindowsBackupClient.ContainerControl = this;
            // 
            // errorProviderPlugIn
            // 
            this.errorProviderPlugIn.ContainerControl = this;
            // 
            // labelPrereq3
            // 
            this.labelPrereq3.AutoSize = true;
            this.labelPrereq3.Location = new System.Drawing.Point(36, 145);
            this.labelPrereq3.Name = "labelPrereq3";
            this.labelPrereq3.Size = new System.Drawing.Size(37, 13);
            this.labelPrereq3.TabIndex = 6;
            this.labelPrereq3.Text = "*   {0}.";
            // 
            // errorProviderClusterGroup
            // 
            this.errorProviderClusterGroup.ContainerControl = this;
            // 
            // labelPrereq5
            // 
            this.labelPrereq5.AutoSize = true;
            this.labelPrereq5.Location = new System.Drawing.Point(36, 179);
            this.labelPrereq5.Name = "labelPrereq5";
            this.labelPrereq5.Size = new System.Drawing.Size(172, 13);
            this.labelPrereq5.TabIndex = 8;
            this.labelPrereq5.Text = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Wizard_Prerequisites_labelPrereq5;
            // 
            // labelPrereq6
            // 
            this.labelPrereq6.AutoSize = true;
            this.labelPrereq6.Location = new System.Drawing.Point(36, 196);
            this.labelPrereq6.Name = "labelPrereq6";
            this.labelPrereq6.Size = new System.Drawing.Size(286, 13);
            this.labelPrereq6.TabIndex = 12;
            this.labelPrereq6.Text = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Wizard_Prerequisites_labelPrereq6;
            // 
            // errorProviderStaticIP
            // 
            this.errorProviderStaticIP.ContainerControl = this;
            // 
            // labelPrereq7
            // 
            this.labelPrereq7.AutoSize = true;
            this.labelPrereq7.Location = new System.Drawing.Point(36, 213);
            this.labelPrereq7.Name = "labelPrereq7";
            this.labelPrereq7.Size = new System.Drawing.Size(37, 13);
            this.labelPrereq7.TabIndex = 13;
            this.labelPrereq7.Text = "*   {0}.";
            // 
            // labelIPMode
            // 
            this.labelIPMode.Location = new System.Drawing.Point(25, 284);
            this.labelIPMode.Name = "labelIPMode";
            this.labelIPMode.Size = new System.Drawing.Size(466, 13);
            this.labelIPMode.TabIndex = 14;
            this.labelIPMode.Text = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Wizard_Prerequisites_labelIPMode;
            // 
            // radioButtonIPv6
            // 
            this.radioButtonIPv6.AutoSize = true;
            this.radioButtonIPv6.Location = new System.Drawing.Point(28, 317);
            this.radioButtonIPv6.Name = "radioButtonIPv6";
            this.radioButtonIPv6.Size = new System.Drawing.Size(47, 17);
            this.radioButtonIPv6.TabIndex = 16;
            this.radioButtonIPv6.TabStop = true;
            this.radioButtonIPv6.Text = Properties.Resources.IPv6;
            this.radioButtonIPv6.UseVisualStyleBackColor = true;
            // 
            // radioButtonIPv4
            // 
            this.radioButtonIPv4.AutoSize = true;
            this.radioButtonIPv4.Location = new System.Drawing.Point(28, 300);
            this.radioButtonIPv4.Name = "radioButtonIPv4";
            this.radioButtonIPv4.Size = new System.Drawing.Size(47, 17);
            this.radioButtonIPv4.TabIndex = 15;
            this.radioButtonIPv4.TabStop = true;
            this.radioButtonIPv4.Text = Properties.Resources.IPv4;
            this.radioButtonIPv4.UseVisualStyleBackColor = true;
            // 
            // errorProviderClusterHelperService
            // 
            this.errorProviderClusterHelperService.ContainerControl = this;
            // 
            // labelPrereq8
            // 
            this.labelPrereq8.AutoSize = true;
            this.labelPrereq8.Location = new System.Drawing.Point(36, 230);
            this.labelPrereq8.Name = "labelPrereq8";
            this.labelPrereq8.Size = new System.Drawing.Size(37, 13);
            this.labelPrereq8.TabIndex = 17;
            this.labelPrereq8.Text = "*   {0}.";
            // 
            // labelPrereq9
            // 
            this.labelPrereq9.AutoSize = true;
            this.labelPrereq9.Location = new System.Drawing.Point(128, 230);
            this.labelPrereq9.Name = "labelPrereq9";
            this.labelPrereq9.Size = new System.Drawing.Size(37, 13);
            this.labelPrereq9.TabIndex = 18;
            this.labelPrereq9.Text = "*   {0}.";
            // 
            // labelPrereq10
            // 
            this.labelPrereq10.AutoSize = true;
            this.labelPrereq10.Location = new System.Drawing.Point(215, 230);
            this.labelPrereq10.Name = "labelPrereq10";
            this.labelPrereq10.Size = new System.Drawing.Size(37, 13);
            this.labelPrereq10.TabIndex = 19;
            this.labelPrereq10.Text = "*   {0}.";
            // 
            // errorProviderHyperVRole
            // 
            this.errorProviderHyperVRole.ContainerControl = this;
            // 
            // labelPrereq11
            // 
            this.labelPrereq11.AutoSize = true;
            this.labelPrereq11.Location = new System.Drawing.Point(291, 230);
            this.labelPrereq11.Name = "labelPrereq11";
            this.labelPrereq11.Size = new System.Drawing.Size(37, 13);
            this.labelPrereq11.TabIndex = 20;
            this.labelPrereq11.Text = "*   {0}.";
            // 
            // labelPrereq12
            // 
            this.labelPrereq12.AutoSize = true;
            this.labelPrereq12.Location = new System.Drawing.Point(373, 230);
            this.labelPrereq12.Name = "labelPrereq12";
            this.labelPrereq12.Size = new System.Drawing.Size(37, 13);
            this.labelPrereq12.TabIndex = 21;
            this.labelPrereq12.Text = "*   {0}.";
            // 
            // labelPrereq13
            // 
            this.labelPrereq13.AutoSize = true;
            this.labelPrereq13.Location = new System.Drawing.Point(457, 230);
            this.labelPrereq13.Name = "labelPrereq13";
            this.labelPrereq13.Size = new System.Drawing.Size(37, 13);
            this.labelPrereq13.TabIndex = 22;
            this.labelPrereq13.Text = "*   {0}.";
            // 
            // errorProviderSMB1
            // 
            this.errorProviderSMB1.ContainerControl = this;
            // 
            // errorProviderSMB2
            // 
            this.errorProviderSMB2.ContainerControl = this;
            // 
            // errorProviderSMB3
            // 
            this.errorProviderSMB3.ContainerControl = this;
            // 
            // errorProviderSMB4
            // 
            this.errorProviderSMB4.ContainerControl = this;
            // 
            // errorProviderWin2k12proxy
            // 
            this.errorProviderWin2k12proxy.ContainerControl = this;
            // 
            // errorProviderAllProxyRunning
            // 
            this.errorProviderAllProxyRunning.ContainerControl = this;
            // 
            // errorProviderPrimaryProxyConfigured
            // 
            this.errorProviderPrimaryProxyConfigured.ContainerControl = this;
            // 
            // labelPrereq14
            // 
            this.labelPrereq14.AutoSize = true;
            this.labelPrereq14.Location = new System.Drawing.Point(36, 247);
            this.labelPrereq14.Name = "labelPrereq14";
            this.labelPrereq14.Size = new System.Drawing.Size(220, 13);
            this.labelPrereq14.TabIndex = 23;
            this.labelPrereq14.Text = "*   Proxy setup is not configured on this node.";
            // 
            // errorProviderProxyConfig
            // 
            this.errorProviderProxyConfig.ContainerControl = this;
            // 
            // labelPrereq15
            // 
            this.labelPrereq15.AutoSize = true;
            this.labelPrereq15.Location = new System.Drawing.Point(36, 262);
            this.labelPrereq15.Name = "labelPrereq15";
            this.labelPrereq15.Size = new System.Drawing.Size(242, 13);
            this.labelPrereq15.TabIndex = 24;
            this.labelPrereq15.Text = "*   Federated setup is not configured on this node.";
            // 
            // errorProviderFederatedConfig
            // 
            this.errorProviderFederatedConfig.ContainerControl = this;
            // 
            // WizardPagePrerequisites
            // 
            this.Controls.Add(this.labelPrereq15);
            this.Controls.Add(this.labelPrereq14);
            this.Controls.Add(this.labelPrereq13);
            this.Controls.Add(this.labelPrereq12);
            this.Controls.Add(this.labelPrereq11);
            this.Controls.Add(this.labelPrereq10);
            this.Controls.Add(this.labelPrereq9);
            this.Controls.Add(this.labelPrereq8);
            this.Controls.Add(this.radioButtonIPv6);
            this.Controls.Add(this.radioButtonIPv4);
            this.Controls.Add(this.labelIPMode);
            this.Controls.Add(this.labelPrereq7);
            this.Controls.Add(this.labelPrereq6);
            this.Controls.Add(this.labelPrereq5);
            this.Controls.Add(this.labelPrereq3);
            this.Controls.Add(this.labelPrereq4);
            this.Controls.Add(this.labelPrereq2);
            this.Controls.Add(this.labelPrereq1);
            this.Controls.Add(this.labelPreReqs);
            this.Name = "WizardPagePrerequisites";
            this.Size = new System.Drawing.Size(592, 349);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.labelPreReqs, 0);
            this.Controls.SetChildIndex(this.labelPrereq1, 0);
            this.Controls.SetChildIndex(this.labelPrereq2, 0);
            this.Controls.SetChildIndex(this.labelPrereq4, 0);
            this.Controls.SetChildIndex(this.labelPrereq3, 0);
            this.Controls.SetChildIndex(this.labelPrereq5, 0);
            this.Controls.SetChildIndex(this.labelPrereq6, 0);
            this.Controls.SetChildIndex(this.labelPrereq7, 0);
            this.Controls.SetChildIndex(this.labelIPMode, 0);
            this.Controls.SetChildIndex(this.radioButtonIPv4, 0);
            this.Controls.SetChildIndex(this.radioButtonIPv6, 0);
            this.Controls.SetChildIndex(this.labelPrereq8, 0);
            this.Controls.SetChildIndex(this.labelPrereq9, 0);
            this.Controls.SetChildIndex(this.labelPrereq10, 0);
            this.Controls.SetChildIndex(this.labelPrereq11, 0);
            this.Controls.SetChildIndex(this.labelPrereq12, 0);
            this.Controls.SetChildIndex(this.labelPrereq13, 0);
            this.Controls.SetChildIndex(this.labelPrereq14, 0);
            this.Controls.SetChildIndex(this.labelPrereq15, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderWindowsBackupClient)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderPlugIn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderClusterGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderStaticIP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderClusterHelperService)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderHyperVRole)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSMB1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSMB2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSMB3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSMB4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderWin2k12proxy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderAllProxyRunning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderPrimaryProxyConfigured)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderProxyConfig)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderFederatedConfig)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
