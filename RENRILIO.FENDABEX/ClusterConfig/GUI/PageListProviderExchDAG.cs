/*
 * Drives wizard navigation for the DAG plug-in by swapping whole page lists instead of skipping
 * pages. The wizard starts on a short intro list. When Next is pressed on the
 * configuration-options page, DoNext picks the list for the chosen operation and asks the page
 * manager to reload. For Install, the IP-less flag also shapes the choice.
 * DoProvidersNeedSwitching reports when the plug-in page holds another plug-in type, so another
 * provider must take over. Every list starts with the same four pages, so the page at the
 * branching index is the same before and after a swap.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ClusterConfigWizard = RENRILIO.FENDABEX.ClusterConfig.GUI.ClusterConfigWizard;
using RENRILIO.FENDABEX.ClusterConfig;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal class PageListProviderExchDAG : PageListProviderPlugInsBase
    {
        /// <summary>
        /// Intro list used until an operation is chosen; its fifth entry has no page type and only
        /// reserves the slot whose pages depend on the choice made at index 3.
        /// </summary>
        private List<Page> exIntroFederatedPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),       StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),       StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange AP config)
            new Page() { PageType = typeof(WizardPageNodes),         StepText = Resources.Wizard_Step_Text_DAG_Nodes},
            new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
            /* Do not show confirmation page, so Next/Cancel button calls Exit immediately when user clicks on this button
             * regardless whether the current page isLastPage or not. */
            new Page() { PageType = null, IsBranchingPage = false, IsPendingPage = true, IsLastPage = true }
        };

        /// <summary>
        /// Install list for an IP-based DAG: twelve pages, with virtual-client, user, server and
        /// client settings between prerequisites and summary.
        /// </summary>
        private List<Page> exInstallFederatedPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),                  StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),                  StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange DAG/AP config)
            new Page() { PageType = typeof(WizardPageNodes),                    StepText = Resources.Wizard_Step_Text_DAG_Nodes},
            new Page() { PageType = typeof(WizardPageConfigOptions),            StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
            new Page() { PageType = typeof(WizardPagePrerequisites),            StepText = Resources.Wizard_Step_Text_Prerequisites },
            new Page() { PageType = typeof(WizardPageVirtualClientSettings),    StepText = Resources.Wizard_Step_Text_DAG_Client_Settings},
            new Page() { PageType = typeof(WizardPageUserSettings),             StepText = Resources.Wizard_Step_Text_User_Settings},
            new Page() { PageType = typeof(WizardPageServerSettings),           StepText = Resources.Wizard_Step_Text_Server_Settings },
            new Page() { PageType = typeof(WizardPageClientSettings),           StepText = Resources.Wizard_Step_Text_Client_Settings },
            new Page() { PageType = typeof(WizardPageSummary),                  StepText = Resources.Wizard_Step_Text_Summary },
            new Page() { PageType = typeof(WizardPageProgress),                 StepText = Resources.Wizard_Step_Text_Progress },
            new Page() { PageType = typeof(WizardPageResult),                   StepText = Resources.Wizard_Step_Text_Results, IsLastPage = true }
        };

        /// <summary>
        /// Install list for an IP-less configuration: nine pages, where one proxy selection page
        /// takes the place of the four settings pages of the IP-based list.
        /// </summary>
        private List<Page> exIPLessInstallFederatedPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),                  StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),                  StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange DAG/AP config)
            new Page() { PageType = typeof(WizardPageNodes),                    StepText = Resources.Wizard_Step_Text_DAG_Nodes},
            new Page() { PageType = typeof(WizardPageConfigOptions),            StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
            new Page() { PageType = typeof(WizardPagePrerequisites),            StepText = Resources.Wizard_Step_Text_Prerequisites },
            new Page() { PageType = typeof(WizardPageProxyForDAGSelection),     StepText = Resources.Wizard_Step_Text_ProxyForDAG_Selection},
            new Page() { PageType = typeof(WizardPageSummary),                  StepText = Resources.Wizard_Step_Text_Summary },
            new Page() { PageType = typeof(WizardPageProgress),                 StepText = Resources.Wizard_Step_Text_Progress },
            new Page() { PageType = typeof(WizardPageResult),                   StepText = Resources.Wizard_Step_Text_Results, IsLastPage = true }
        };

        /// <summary>
        /// Add list: eight pages, going from prerequisites straight to summary, progress and
        /// results with no settings pages.
        /// </summary>
        private List<Page> exAddFederatedPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),                  StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),                  StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange DAG/AP config)
            new Page() { PageType = typeof(WizardPageNodes),                    StepText = Resources.Wizard_Step_Text_DAG_Nodes},
            new Page() { PageType = typeof(WizardPageConfigOptions),            StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
            new Page() { PageType = typeof(WizardPagePrerequisites),            StepText = Resources.Wizard_Step_Text_Prerequisites },
            new Page() { PageType = typeof(WizardPageSummary),                  StepText = Resources.Wizard_Step_Text_Summary },
            new Page() { PageType = typeof(WizardPageProgress),                 StepText = Resources.Wizard_Step_Text_Progress },
            new Page() { PageType = typeof(WizardPageResult),                   StepText = Resources.Wizard_Step_Text_Results, IsLastPage = true }
        };

        /// <summary>
        /// Holds the same page sequence as the Add list but is a separate instance, so either can
        /// change without touching the other.
        /// </summary>
        private List<Page> exUninstallFederatedPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),       StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),       StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange DAG/AP config)
            new Page() { PageType = typeof(WizardPageNodes),         StepText = Resources.Wizard_Step_Text_DAG_Nodes},
            new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
            new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Resources.Wizard_Step_Text_Prerequisites },
            new Page() { PageType = typeof(WizardPageSummary),       StepText = Resources.Wizard_Step_Text_Summary },
            new Page() { PageType = typeof(WizardPageProgress),      StepText = Resources.Wizard_Step_Text_Progress },
            new Page() { PageType = typeof(WizardPageResult),        StepText = Resources.Wizard_Step_Text_Results, IsLastPage = true }
        };

        /// <summary>
        /// Display list: five pages that end at the summary, marked as last, with no prerequisites,
        /// progress or results pages.
        /// </summary>
        private List<Page> exDisplayFederatedPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),       StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),       StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange DAG/AP config)
            new Page() { PageType = typeof(WizardPageNodes),         StepText = Resources.Wizard_Step_Text_DAG_Nodes},
            new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
            new Page() { PageType = typeof(WizardPageSummary),       StepText = Resources.Wizard_Step_Text_Summary, IsLastPage = true }
        };

        /// <summary>
        /// Only hands the wizard data to the base class; the page lists above are built by field
        /// initializers before this runs.
        /// </summary>
        public PageListProviderExchDAG(ClusterConfigWizardData wizData)
            : base(wizData)
        {
        }

        override internal void SetInitialPageList()
        {
            // With no wizard data, WizardPages keeps whatever the base class left in it.
            if (null == WizardData)
                return;

            // Assigns a reference to the intro list, so the provider and the page manager work on
            // the same list instance rather than a copy.
            WizardPages = exIntroFederatedPages;
        }

        /// <summary>
        /// Does nothing unless the page being left is the configuration-options page, as decided by
        /// DoPageListsNeedSwitching.
        /// </summary>
        override internal void DoNext(int currPageIndex)
        {
            // This wizard does not have Virtual server type Cluster or IP.

            if (DoPageListsNeedSwitching(currPageIndex))
            {
                // An option that matches no case leaves WizardPages as it was, yet the reload
                // below still runs.
                switch (((ClusterConfigWizardData)WizardData).ClusterConfigOption)
                {
                    case ClusterConfigWizard.ClusterConfigOptions.Install:
                        // For example, Install with IsIpLessClusterConfiguration true selects the
                        // nine-page list with proxy selection, and false selects the twelve-page
                        // list with the settings pages.
                        if (((ClusterConfigWizardData)WizardData).IsIpLessClusterConfiguration)
                        {
                            WizardPages = exIPLessInstallFederatedPages;
                        }
                        else
                        {
                            WizardPages = exInstallFederatedPages;
                        }
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Add:
                        WizardPages = exAddFederatedPages;
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Uninstall:
                        WizardPages = exUninstallFederatedPages;
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Display:
                        WizardPages = exDisplayFederatedPages;
                        break;
                }
                // Runs after every switch so the page manager rebuilds its view from the newly
                // assigned WizardPages; without it the old list would stay on screen.
                pageManagerInstance.LoadNewPageList();
            }
        }

        /// <summary>
        /// The generatingButton argument is not read; only the current page and the selected
        /// plug-in type decide the result.
        /// </summary>
        override internal bool DoProvidersNeedSwitching(int currPageIndex, WizardButtons generatingButton)
        {
            bool retVal = false;
            // Only branching pages can hand control to another provider; in these lists those are
            // the plug-in page at index 1 and the options page at index 3.
            if (WizardPages[currPageIndex].IsBranchingPage)
            {
                // The options page is also a branching page but never switches providers. For
                // example, index 3 returns false, while index 1 with FailoverFileServer selected
                // returns true.
                if (WizardPages[currPageIndex].PageType == typeof(WizardPagePlugIns))
                {
                    //Coming from Page 1 of 7: Select Configuration Workflow
                    if (((ClusterConfigWizardData)WizardData).CurrentPlugInType != PlugIn.PlugInTypes.ExchangeDAG)
                        retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Branching pages other than the options page, such as the plug-in page at index 1, return
        /// false, so the list is replaced only at index 3. The index goes straight to the list
        /// indexer, so a value outside the list throws ArgumentOutOfRangeException.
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
            }
            return retVal;
        }

    }
}
