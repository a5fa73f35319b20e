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
    /// Failover File Servers in the context of DPS
    /// </summary>
    internal class PageListProviderFileSystem : PageListProviderPlugInsBase
    {
        /// <summary>
        /// Intro list for failover file servers. It is the same as the mail database group intro
        /// list except for the cluster nodes step text.
        /// </summary>
        private List<Page> fsIntroFailoverPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),       StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),       StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange IP/IP-less config, SQL/Oracle/LC config)
            new Page() { PageType = typeof(WizardPageNodes),         StepText = Resources.Wizard_Step_Text_Cluster_Nodes },
            new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                //PageType = null because this page depends on options chosen on the previous page.
                //In the "branches" where this page is present,
                //DoNext switches to the matching provider/list of pages.
                //In the "branches" not affected by this page, this is still the last page.
                //To prevent other, overriding, list of pages from being active after navigating to
                //this page, set IsLastPage to true as an extra precaution.
                //(i.e. to prevent summary page from appearing when going Back after selecting Display Only)
            new Page() { PageType = null, IsBranchingPage = false, IsPendingPage = true, IsLastPage = true }
        };

        /// <summary>
        /// Install list. It includes a service selection step, used to attach to a service, before
        /// the server and client settings pages.
        /// </summary>
        private List<Page> fsInstallFailoverPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),                  StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),                  StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange IP/IP-less config, SQL/Oracle/LC config)
            new Page() { PageType = typeof(WizardPageNodes),                    StepText = Resources.Wizard_Step_Text_Cluster_Nodes },
            new Page() { PageType = typeof(WizardPageConfigOptions),            StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },  //Select Operations to Perform (Install, Uninstall, Display)
            new Page() { PageType = typeof(WizardPagePrerequisites),            StepText = Resources.Wizard_Step_Text_Prerequisites },
            new Page() { PageType = typeof(WizardPageServiceSelection),         StepText = Resources.Wizard_Step_Text_Attach_to_Service },  //Select the service to attach to: can be "none" (create new cluster), ex. DAG for Exchange, or other service
            new Page() { PageType = typeof(WizardPageServerSettings),           StepText = Resources.Wizard_Step_Text_Server_Settings },
            new Page() { PageType = typeof(WizardPageClientSettings),           StepText = Resources.Wizard_Step_Text_Client_Settings },
            new Page() { PageType = typeof(WizardPageSummary),                  StepText = Resources.Wizard_Step_Text_Summary },
            new Page() { PageType = typeof(WizardPageProgress),                 StepText = Resources.Wizard_Step_Text_Progress },
            new Page() { PageType = typeof(WizardPageResult),                   StepText = Resources.Wizard_Step_Text_Results, IsLastPage = true }
        };

        /// <summary>
        /// Add list. It has no service selection page and no settings pages.
        /// </summary>
        private List<Page> fsAddFailoverPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),                  StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),                  StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange IP/IP-less config, SQL/Oracle/LC config)
            new Page() { PageType = typeof(WizardPageNodes),                    StepText = Resources.Wizard_Step_Text_Cluster_Nodes },
            new Page() { PageType = typeof(WizardPageConfigOptions),            StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },  //Select Operations to Perform (Install, Uninstall, Display)
            new Page() { PageType = typeof(WizardPagePrerequisites),            StepText = Resources.Wizard_Step_Text_Prerequisites },
            new Page() { PageType = typeof(WizardPageSummary),                  StepText = Resources.Wizard_Step_Text_Summary },
            new Page() { PageType = typeof(WizardPageProgress),                 StepText = Resources.Wizard_Step_Text_Progress },
            new Page() { PageType = typeof(WizardPageResult),                   StepText = Resources.Wizard_Step_Text_Results, IsLastPage = true }
        };
        /// <summary>
        /// Uninstall list. It reuses the service selection page with different step text.
        /// </summary>
        private List<Page> fsUninstallFailoverPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),       StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),       StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange IP/IP-less config, SQL/Oracle/LC config)
            new Page() { PageType = typeof(WizardPageNodes),         StepText = Resources.Wizard_Step_Text_Cluster_Nodes },
            new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },  //Select Operations to Perform (Install, Uninstall, Display)
            new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Resources.Wizard_Step_Text_Prerequisites },
            new Page() { PageType = typeof(WizardPageServiceSelection), StepText = Resources.Wizard_Step_Text_Select_Service },
            new Page() { PageType = typeof(WizardPageSummary),       StepText = Resources.Wizard_Step_Text_Summary },
            new Page() { PageType = typeof(WizardPageProgress),      StepText = Resources.Wizard_Step_Text_Progress },
            new Page() { PageType = typeof(WizardPageResult),        StepText = Resources.Wizard_Step_Text_Results, IsLastPage = true }
        };
        /// <summary>
        /// Display list. It stops at the summary page, which is marked last.
        /// </summary>
        private List<Page> fsDisplayFailoverPages = new List<Page>()
        {
            new Page() { PageType = typeof(WizardPageWelcome),       StepText = Resources.Wizard_Step_Text_Welcome },
            new Page() { PageType = typeof(WizardPagePlugIns),       StepText = Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },  //Select Discrete Workflow (Exchange IP/IP-less config, SQL/Oracle/LC config)
            new Page() { PageType = typeof(WizardPageNodes),         StepText = Resources.Wizard_Step_Text_Cluster_Nodes },
            new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },  //Select Operations to Perform (Install, Uninstall, Display)
            new Page() { PageType = typeof(WizardPageSummary),       StepText = Resources.Wizard_Step_Text_Summary, IsLastPage = true }
        };

        public PageListProviderFileSystem(ClusterConfigWizardData wizData)
            : base(wizData)
        {
        }

        /// <summary>
        /// The intro list is set only below Windows Server 2012, so on 2012 or newer WizardPages
        /// keeps whatever it held before this call.
        /// </summary>
        override internal void SetInitialPageList()
        {
            if (null == WizardData)
                return;

            if (false == ClusterConfigWizard.IsWin2012OrNewer())
            {
                WizardPages = fsIntroFailoverPages;
            }
        }

        override internal void DoNext(int currPageIndex)
        {
            // Read but not used in any of the branches below.
            ClusterConfigWizard.VirtualClientTypes responseVirtualClientType = ((ClusterConfigWizardData)WizardData).VirtualClientType;

            if (DoPageListsNeedSwitching(currPageIndex))
            {
                // An option outside these four cases leaves WizardPages unchanged, but
                // LoadNewPageList still runs.
                switch (((ClusterConfigWizardData)WizardData).ClusterConfigOption)
                {
                    case ClusterConfigWizard.ClusterConfigOptions.Install:
                        WizardPages = fsInstallFailoverPages;
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Add:
                        WizardPages = fsAddFailoverPages;
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Uninstall:
                        WizardPages = fsUninstallFailoverPages;
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Display:
                        WizardPages = fsDisplayFailoverPages;
                        break;
                }
                pageManagerInstance.LoadNewPageList();
            }
        }

        /// <summary>
        /// Returns true when a server type other than FailoverFileServer was chosen on the plug-ins
        /// page.
        /// </summary>
        override internal bool DoProvidersNeedSwitching(int currPageIndex, WizardButtons generatingButton)
        {
            bool retVal = false;
            if (WizardPages[currPageIndex].IsBranchingPage)
            {
                if (WizardPages[currPageIndex].PageType == typeof(WizardPagePlugIns))
                {
                    //Coming from Page 1 of 7: Select Configuration Workflow
                    if (((ClusterConfigWizardData)WizardData).CurrentPlugInType != PlugIn.PlugInTypes.FailoverFileServer)
                        retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Only the operations page starts a list swap in this provider.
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
