using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ClusterConfigWizard = RENRILIO.FENDABEX.ClusterConfig.GUI.ClusterConfigWizard;
using RENRILIO.FENDABEX.ClusterConfig;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Controls navigation between wizard pages when configuring
    /// Proxy File Servers in the context of DPS
    /// </summary>
    internal class PageListProviderProxyFileServer : PageListProviderPlugInsBase
    {
        /// <summary>
        /// Intro list used before an operation is chosen. It ends at the operations page followed
        /// by a pending placeholder, so Next from the operations page always has a page to move to
        /// while DoNext swaps in the list for the chosen operation.
        /// </summary>
        private List<Page> fsIntroProxyPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),       StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),       StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange IP/IP-less config, SQL/Oracle/LC config)
            new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true }
                //PageType = null because this page depends on options chosen on the previous page.
                //In the "branches" where this page is present,
                //DoNext switches to the matching provider/list of pages.
                //In the "branches" not affected by this page, this is still the last page.
                //To prevent other, overriding, list of pages from being active after navigating to
                //this page, set IsLastPage to true as an extra precaution.
                //(i.e. to prevent summary page from appearing when going Back after selecting Display Only)
            , new Page() { PageType = null, IsBranchingPage = false, IsPendingPage = true, IsLastPage = true }
        };

        /// <summary>
        /// Install list for a single proxy node. It has no client or server settings pages, so it
        /// runs straight from prerequisites to summary.
        /// </summary>
        private List<Page> fsInstallSingleProxyPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),          StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),          StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange IP/IP-less config, SQL/Oracle/LC config)
            new Page() { PageType = typeof(WizardPageConfigOptions),    StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },  //Select Operations to Perform (Install, Uninstall, Display)
            new Page() { PageType = typeof(WizardPagePrerequisites),    StepText = Resources.Wizard_Step_Text_Prerequisites },
            new Page() { PageType = typeof(WizardPageSummary),          StepText = Resources.Wizard_Step_Text_Summary },
            new Page() { PageType = typeof(WizardPageProgress),         StepText = Resources.Wizard_Step_Text_Progress },
            new Page() { PageType = typeof(WizardPageResult),           StepText = Resources.Wizard_Step_Text_Results, IsLastPage = true }
        };

        /// <summary>
        /// Install list used when AreMultipleProxyNodesSelected is true. It adds the virtual
        /// client, server and client settings pages between prerequisites and summary.
        /// </summary>
        private List<Page> fsInstallMultipleProxyPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),                  StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),                  StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange IP/IP-less config, SQL/Oracle/LC config)
            new Page() { PageType = typeof(WizardPageConfigOptions),            StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },  //Select Operations to Perform (Install, Uninstall, Display)
            new Page() { PageType = typeof(WizardPagePrerequisites),            StepText = Resources.Wizard_Step_Text_Prerequisites },
            new Page() { PageType = typeof(WizardPageVirtualClientSettings),    StepText = Resources.Wizard_Step_Text_Cluster_Client_Settings },
            new Page() { PageType = typeof(WizardPageServerSettings),           StepText = Resources.Wizard_Step_Text_Server_Settings },
            new Page() { PageType = typeof(WizardPageClientSettings),           StepText = Resources.Wizard_Step_Text_Client_Settings },
            new Page() { PageType = typeof(WizardPageSummary),                  StepText = Resources.Wizard_Step_Text_Summary },
            new Page() { PageType = typeof(WizardPageProgress),                 StepText = Resources.Wizard_Step_Text_Progress },
            new Page() { PageType = typeof(WizardPageResult),                   StepText = Resources.Wizard_Step_Text_Results, IsLastPage = true }
        };
        /// <summary>
        /// Uninstall list. It matches the single-node install list page for page, so only the
        /// operation chosen earlier tells them apart.
        /// </summary>
        private List<Page> fsUninstallProxyPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),       StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),       StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange IP/IP-less config, SQL/Oracle/LC config)
            new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },  //Select Operations to Perform (Install, Uninstall, Display)
            new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Resources.Wizard_Step_Text_Prerequisites },
            new Page() { PageType = typeof(WizardPageSummary),       StepText = Resources.Wizard_Step_Text_Summary },
            new Page() { PageType = typeof(WizardPageProgress),      StepText = Resources.Wizard_Step_Text_Progress },
            new Page() { PageType = typeof(WizardPageResult),        StepText = Resources.Wizard_Step_Text_Results, IsLastPage = true }
        };
        /// <summary>
        /// Display list. It ends at the summary page, which is marked last, so no progress or
        /// result page follows a display.
        /// </summary>
        private List<Page> fsDisplayProxyPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),       StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),       StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange IP/IP-less config, SQL/Oracle/LC config)
            new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },  //Select Operations to Perform (Install, Uninstall, Display)
            new Page() { PageType = typeof(WizardPageSummary),       StepText = Resources.Wizard_Step_Text_Summary, IsLastPage = true }
        };

        /// <summary>
        /// All page selection waits until SetInitialPageList is called; the constructor only hands
        /// the wizard data to the base class.
        /// </summary>
        public PageListProviderProxyFileServer(ClusterConfigWizardData wizData)
            : base(wizData)
        {
        }

        /// <summary>
        /// With no wizard data, WizardPages is left as it was. Before Windows Server 2012 the
        /// branch is empty, so only 2012 or newer gets the intro list here.
        /// </summary>
        override internal void SetInitialPageList()
        {
            if (null == WizardData)
                return;

            if (false == ClusterConfigWizard.IsWin2012OrNewer())
            {
                /**********************************************
                 * 2008 and below supports IP and IP-less configurations 
                 **********************************************/
            }
            else
            {
                //As in Exchange, we always assume 2012.
                WizardPages = fsIntroProxyPages;
            }
        }

        /// <summary>
        /// Switches to the list for the chosen operation, but only when leaving a page that
        /// DoPageListsNeedSwitching accepts. Every list shares the same first three entries, so the
        /// current index stays valid after the swap.
        /// </summary>
        override internal void DoNext(int currPageIndex)
        {
            // Read on every call, but only the Add branch checks it.
            ClusterConfigWizard.VirtualClientTypes responseVirtualClientType = ((ClusterConfigWizardData)WizardData).VirtualClientType;

            // A page-list switch stays inside this provider. A change of server type is decided
            // separately, in DoProvidersNeedSwitching.
            if (DoPageListsNeedSwitching(currPageIndex))
            {
                switch (((ClusterConfigWizardData)WizardData).ClusterConfigOption)
                {
                    case ClusterConfigWizard.ClusterConfigOptions.Install:
                        // The node count picks between the two install lists. For example, two
                        // nodes selected gives the ten-page list, and one node gives the
                        // seven-page list.
                        WizardPages = (AreMultipleProxyNodesSelected()) ?
                            fsInstallMultipleProxyPages : //e.g. 2+ nodes selected or 1 virtual client node
                            fsInstallSingleProxyPages;  //e.g. 1 node selected
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Add:
                        // For Add, nothing is assigned in either branch, so WizardPages keeps its
                        // current list when LoadNewPageList runs.
                        if (responseVirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical)
                        {
                            /**********************************************
                             * The folloing option is no longer supported as
                             * it requires a failover clustered setup 
                             * (virtual client involved) 
                             **********************************************/
                        }
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Uninstall:
                        WizardPages = fsUninstallProxyPages;
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Display:
                        WizardPages = fsDisplayProxyPages;
                        break;
                }
                // Runs after every switch, including Add where no list was assigned, so the page
                // manager picks up whatever WizardPages now holds.
                pageManagerInstance.LoadNewPageList();
            }
        }

        /// <summary>
        /// True only when leaving the plug-ins page with a server type other than ProxyFileServer
        /// selected, which hands navigation to that type's provider. The button that triggered the
        /// call is not checked.
        /// </summary>
        override internal bool DoProvidersNeedSwitching(int currPageIndex, WizardButtons generatingButton)
        {
            bool retVal = false;
            // Pages that are not branching pages never cause a provider switch. This also keeps
            // the pending placeholder, whose PageType is null, out of the type comparison.
            if (WizardPages[currPageIndex].IsBranchingPage)
            {
                if (WizardPages[currPageIndex].PageType == typeof(WizardPagePlugIns))
                {
                    //Coming from Page 1 of 7: Select Configuration Workflow
                    if (((ClusterConfigWizardData)WizardData).CurrentPlugInType != PlugIn.PlugInTypes.ProxyFileServer)
                        retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns true for a branching page of type operations or proxy nodes. None of this
        /// class's lists contains a proxy nodes page, so in practice only the operations page
        /// triggers a switch.
        /// </summary>
        override internal bool DoPageListsNeedSwitching(int currPageIndex)
        {
            bool retVal = false;
            if (WizardPages[currPageIndex].IsBranchingPage)
            {
                if (WizardPages[currPageIndex].PageType == typeof(WizardPageConfigOptions))
                {
                    retVal = true;
                }
                else if (WizardPages[currPageIndex].PageType == typeof(WizardPageProxyNodes))
                {
                    retVal = true;
                }
            }
            return retVal;
        }

    }
}
