using System;
using System.Collections.Generic;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using WizardPages = RENRILIO.FENDABEX.ClusterConfig.GUI;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Provider for the SharePoint AlwaysOn plug-in: it starts from a short intro list and replaces
    /// it with a full list once the operation has been chosen.
    /// </summary>
    internal class PageListProviderSharePointAlwaysOn : PageListProviderPlugInsBase
    {
        // -------------------------------------------------------
        // ** Constructor **
        //
        public PageListProviderSharePointAlwaysOn(ClusterConfigWizardData wizData)
            : base(wizData)
        {
        }

        /// <summary>
        /// Intro list used until an operation is picked; the pending last entry has no page type
        /// and only holds the place where the next list will go.
        /// </summary>
        private List<WizardPages.Page> sqlIntroFederatedPages = new List<WizardPages.Page>()
        {
            new WizardPages.Page()  // Intro Page
            {
                // The first four entries match the first four of every operation list, so the
                // current index stays valid when the lists are swapped.
                PageType = typeof(WizardPageWelcome),
                StepText = Resources.Wizard_Step_Text_Welcome
            },
            new WizardPages.Page()  // What plugin page
            {
                PageType = typeof(WizardPagePlugIns),
                StepText = Resources.Wizard_Step_Text_Plugins,
                IsBranchingPage = true
            },
            new WizardPages.Page()  // Page to ask for nodes to use
            {
                PageType = typeof(WizardPageNodes),
                StepText = Resources.Wizard_Step_Text_Cluster_Nodes
            },
            new WizardPages.Page()  // Page to ask for operations
            {
                PageType = typeof(WizardPageConfigOptions),
                StepText = Resources.Wizard_Step_Text_Operations,
                IsBranchingPage = true
            },

            new WizardPages.Page() // Page to hold the last page before new pages are loaded.
            {
                PageType = null,
                IsBranchingPage = false,
                IsPendingPage = true,
                IsLastPage = true
            }
        };

        /// <summary>
        /// Full install flow, with the AlwaysOn, server and client settings pages placed between
        /// the prerequisites and the summary.
        /// </summary>
        private List<WizardPages.Page> sqlInstallFederatedPages = new List<WizardPages.Page>()
        {
            new WizardPages.Page()  // Intro Page
            {
                PageType = typeof(WizardPageWelcome),
                StepText = Resources.Wizard_Step_Text_Welcome
            },
            new WizardPages.Page()  // What plugin page
            {
                PageType = typeof(WizardPagePlugIns),
                StepText = Resources.Wizard_Step_Text_Plugins,
                IsBranchingPage = true
            },
            new WizardPages.Page()  // Page to ask for nodes to use
            {
                PageType = typeof(WizardPageNodes),
                StepText = Resources.Wizard_Step_Text_Cluster_Nodes
            },
            new WizardPages.Page()  // Page to ask for operations
            {
                PageType = typeof(WizardPageConfigOptions),
                StepText = Resources.Wizard_Step_Text_Operations,
                IsBranchingPage = true
            },
            new WizardPages.Page()  // Prerequisites page
            {
                PageType = typeof(WizardPagePrerequisites),
                StepText = Resources.Wizard_Step_Text_Prerequisites
            },
            new WizardPages.Page()  // Page to ask for custom information needed based on the plugin  
            {
                PageType = typeof(WizardPageSqlAlwaysonSettings),
                StepText = Resources.Wizard_Step_Text_AlwaysOn_Settings
            },
            new WizardPages.Page()  // Page to ask server settings information based on the plugin 
            {
                PageType = typeof(WizardPageServerSettings),
                StepText = Resources.Wizard_Step_Text_Server_Settings
            },
            new WizardPages.Page()  // Page to ask client settings information based on the plugin 
            {
                PageType = typeof(WizardPageClientSettings),
                StepText = Resources.Wizard_Step_Text_Client_Settings
            },
            new WizardPages.Page()  // Summary page
            {
                PageType = typeof(WizardPageSummary),
                StepText = Resources.Wizard_Step_Text_Summary
            },
            new WizardPages.Page()  // Progress page
            {
                PageType = typeof(WizardPageProgress),
                StepText = Resources.Wizard_Step_Text_Progress
            },
            new WizardPages.Page()  // Result page
            {
                PageType = typeof(WizardPageResult),
                StepText = Resources.Wizard_Step_Text_Results,
                IsLastPage = true
            }
        };

        /// <summary>
        /// The add flow leaves out every settings page and goes straight from the prerequisites to
        /// the summary.
        /// </summary>
        private List<WizardPages.Page> sqlAddFederatedPages = new List<WizardPages.Page>()
        {
            new WizardPages.Page()  // Intro Page
            {
                PageType = typeof(WizardPageWelcome),
                StepText = Resources.Wizard_Step_Text_Welcome
            },
            new WizardPages.Page()  // What plugin page
            {
                PageType = typeof(WizardPagePlugIns),
                StepText = Resources.Wizard_Step_Text_Plugins,
                IsBranchingPage = true
            },
            new WizardPages.Page()  // Page to ask for nodes to use
            {
                PageType = typeof(WizardPageNodes),
                StepText = Resources.Wizard_Step_Text_Cluster_Nodes
            },
            new WizardPages.Page()  // Page to ask for operations
            {
                PageType = typeof(WizardPageConfigOptions),
                StepText = Resources.Wizard_Step_Text_Operations,
                IsBranchingPage = true
            },
            new WizardPages.Page()  // Prerequisites page
            {
                PageType = typeof(WizardPagePrerequisites),
                StepText = Resources.Wizard_Step_Text_Prerequisites
            },
            new WizardPages.Page()  // Summary page
            {
                PageType = typeof(WizardPageSummary),
                StepText = Resources.Wizard_Step_Text_Summary
            },
            new WizardPages.Page()  // Progress page
            {
                PageType = typeof(WizardPageProgress),
                StepText = Resources.Wizard_Step_Text_Progress
            },
            new WizardPages.Page()  // Result page
            {
                PageType = typeof(WizardPageResult),
                StepText = Resources.Wizard_Step_Text_Results,
                IsLastPage = true
            }
        };

        /// <summary>
        /// Uninstall reuses the AlwaysOn settings page type but shows it under the uninstall step
        /// text.
        /// </summary>
        private List<WizardPages.Page> sqlUninstallFederatedPages = new List<WizardPages.Page>()
        {
            new WizardPages.Page()  // Intro Page
            {
                PageType = typeof(WizardPageWelcome),
                StepText = Resources.Wizard_Step_Text_Welcome
            },
            new WizardPages.Page()  // What plugin page
            {
                PageType = typeof(WizardPagePlugIns),
                StepText = Resources.Wizard_Step_Text_Plugins,
                IsBranchingPage = true
            },
            new WizardPages.Page()  // Page to ask for nodes to use
            {
                PageType = typeof(WizardPageNodes),
                StepText = Resources.Wizard_Step_Text_Cluster_Nodes
            },
            new WizardPages.Page()  // Page to ask for operations
            {
                PageType = typeof(WizardPageConfigOptions),
                StepText = Resources.Wizard_Step_Text_Operations,
                IsBranchingPage = true
            },
            new WizardPages.Page()  // Prerequisites page
            {
                PageType = typeof(WizardPagePrerequisites),
                StepText = Resources.Wizard_Step_Text_Prerequisites
            },
            new WizardPages.Page()  // Page to ask for custom information needed based on the plugin  
            {
                PageType = typeof(WizardPageSqlAlwaysonSettings),
                StepText = Resources.Wizard_Step_Text_Uninstall_Settings
            },
            new WizardPages.Page()  // Summary page
            {
                PageType = typeof(WizardPageSummary),
                StepText = Resources.Wizard_Step_Text_Summary
            },
            new WizardPages.Page()  // Progress page
            {
                PageType = typeof(WizardPageProgress),
                StepText = Resources.Wizard_Step_Text_Progress
            },
            new WizardPages.Page()  // Result page
            {
                PageType = typeof(WizardPageResult),
                StepText = Resources.Wizard_Step_Text_Results,
                IsLastPage = true
            }
        };
        /// <summary>
        /// Display ends at the summary, which is marked as the last page, so no progress or result
        /// pages follow.
        /// </summary>
        private List<WizardPages.Page> sqlDisplayFederatedPages = new List<WizardPages.Page>()
        {
            new WizardPages.Page()  // Intro Page
            {
                PageType = typeof(WizardPageWelcome),
                StepText = Resources.Wizard_Step_Text_Welcome
            },
            new WizardPages.Page()  // What plugin page
            {
                PageType = typeof(WizardPagePlugIns),
                StepText = Resources.Wizard_Step_Text_Plugins,
                IsBranchingPage = true
            },
            new WizardPages.Page()  // Page to ask for nodes to use
            {
                PageType = typeof(WizardPageNodes),
                StepText = Resources.Wizard_Step_Text_Cluster_Nodes
            },
            new WizardPages.Page()  // Page to ask for operations
            {
                PageType = typeof(WizardPageConfigOptions),
                StepText = Resources.Wizard_Step_Text_Operations,
                IsBranchingPage = true
            },
            new WizardPages.Page()  // Summary page
            {
                PageType = typeof(WizardPageSummary),
                StepText = Resources.Wizard_Step_Text_Summary,
                IsLastPage = true
            }
        };
        /// <summary>
        /// The base constructor calls this, and field initializers run before it, so the page lists
        /// already exist when this runs.
        /// </summary>
        internal override void SetInitialPageList()
        {
            // With no data there is nothing to choose from, and WizardPages is left null.
            if (WizardData == null)
            {
                return;
            }
            //All federated plugins share the same installation page list.  
            WizardPages = sqlIntroFederatedPages;
        }


        // -------------------------------------------------------
        // ** Overridden Functions from Base Class **
        // 

        /// <summary>
        /// Loads the page list that matches the selected operation when the current page is a branching page.
        /// </summary>
        internal override void DoNext(int currPageIndex)
        {
            // Only the operations page triggers a swap; the plug-in page is handled by the
            // provider switch instead.
            if (DoPageListsNeedSwitching(currPageIndex))
            {
                switch (((ClusterConfigWizardData)WizardData).ClusterConfigOption)
                {
                    case ClusterConfigWizard.ClusterConfigOptions.Install:
                        WizardPages = sqlInstallFederatedPages;
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Add:
                        WizardPages = sqlAddFederatedPages;
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Uninstall:
                        WizardPages = sqlUninstallFederatedPages;
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Display:
                        WizardPages = sqlDisplayFederatedPages;
                        break;
                    // Any other option keeps the current list, but the page manager is still told
                    // to reload it.
                    default:
                        break;
                }
                // The page manager has to reload after WizardPages changes, or it keeps showing
                // the old list.
                pageManagerInstance.LoadNewPageList();
            }
        }

        /// <summary>
        /// Test to see if this wizard provider class will handle the swicthing of pages.  If not,
        /// the main wizard form will update the pagelist provider class type.
        /// </summary>
        internal override bool DoProvidersNeedSwitching(int currPageIndex, WizardButtons generatingButton)
        {
            // Hands control to another provider only when the user leaves the plug-in page having
            // picked a plug-in other than SharePoint AlwaysOn; keeping this plug-in stays with
            // this provider.
            bool res = false;
            if (WizardPages[currPageIndex].IsBranchingPage)
            {
                if (
                        (WizardPages[currPageIndex].PageType == typeof(WizardPagePlugIns)) &&
                        (((ClusterConfigWizardData)WizardData).CurrentPlugInType != PlugIn.PlugInTypes.SharePointAlwaysOn)
                    )
                {
                    res = true;
                }
            }
            return res;
        }


        /// <summary>
        /// This function checks to see if this page requires the loading of a new page list.
        /// If the childClass handles the loading of new pages then they should override this function.
        /// </summary>
        internal override bool DoPageListsNeedSwitching(int currPageIndex)
        {
            bool res = false;
            if (WizardPages[currPageIndex].IsBranchingPage)
            {
                // The plug-in page is also a branching page, but it must not swap lists here, so
                // only the operations page counts.
                if (WizardPages[currPageIndex].PageType == typeof(WizardPageConfigOptions))
                {
                    res = true;
                }
            }
            return res;
        }
    }
}
