/*
 * Supplies the Hyper-V wizard with its ordered page sequences and swaps between them as the user's
 * answers in the wizard data change. The constructor builds a fixed set of Page lists, each
 * starting with the same welcome, plug-in and node pages, then picks a starting list from
 * operating-system checks. As the user moves forward, DoNext asks DoPageListsNeedSwitching whether
 * the page being left is a branching configuration page. If it is, DoNext reads the configuration
 * selection, operation and virtual client type from the wizard data, assigns the matching list to
 * WizardPages and has the page manager load it. DoProvidersNeedSwitching separately reports when
 * the plug-in page is left with a plug-in other than Hyper-V chosen.
 */
using System.Collections.Generic;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Each field below holds one complete page sequence that SetInitialPageList or DoNext can
    /// assign to WizardPages. The lists are built once in the constructor, and the same list
    /// objects are reassigned as the user branches back and forth; they are not rebuilt here.
    /// </summary>
    internal class PageListProviderHyperV : PageListProviderPlugInsBase
    {
        #region Fields.

        /// <summary>
        /// Starting list only when both operating-system checks in SetInitialPageList are false. It
        /// ends in the pending placeholder page instead of real operation pages, so DoNext must
        /// replace it when ConfigOptions is left.
        /// </summary>
        private List<Page> hvIntroFederatedPages;
        /// <summary>
        /// Starting list when IsWin2012OrNewer holds but IsWin2016OrNewer does not; it has the same
        /// five-page shape as hvIntroFederatedPages, ending in the pending placeholder.
        /// </summary>
        private List<Page> hvIntroProxyPages;
        private List<Page> hvInstallFederatedPages;
        /// <summary>
        /// Chosen by DoNext for a proxy-physical install with no configuration selection when
        /// AreMultipleProxyNodesSelected returns true.
        /// </summary>
        private List<Page> hvInstallProxyMultiNodesPages;
        /// <summary>
        /// Chosen in the same case as the multi-node list when AreMultipleProxyNodesSelected
        /// returns false.
        /// </summary>
        private List<Page> hvInstallProxySingleNodePages;
        private List<Page> hvAddFederatedPages;
        private List<Page> hvUninstallFederatedPages;
        private List<Page> hvUninstallProxyPages;
        private List<Page> hvDisplayFederatedPages;
        private List<Page> hvDisplayProxyPages;

        /// <summary>
        /// Starting list on systems passing IsWin2016OrNewer, and the list DoNext assigns for an
        /// RCT install.
        /// </summary>
        private List<Page> hvRCTBackupPages;
        /// <summary>
        /// Interim list for a Traditional selection, held until the operation on its ConfigOptions
        /// page is known.
        /// </summary>
        private List<Page> hvTraditionalBackupPages;
        /// <summary>
        /// Full Traditional install list for a federated client, with the virtual client, server
        /// and client settings pages.
        /// </summary>
        private List<Page> hvTraditionalFederatedPages;
        private List<Page> hvTraditionalProxyMultiNodesPages;
        private List<Page> hvTraditionalProxySingleNodePages;
        private List<Page> hvDisplayTraditionalFederatedPages;
        private List<Page> hvDisplayTraditionalProxyPages;
        private List<Page> hvUninstallTraditionalFederatedPages;
        private List<Page> hvUninstallTraditionalProxyPages;

        /// <summary>
        /// Uninstall list for the RCT selection; DoNext's later stage leaves it in place.
        /// </summary>
        private List<Page> hvUninstallRCTPages;
        /// <summary>
        /// Add list for the RCT selection; its proxy-nodes page does not branch.
        /// </summary>
        private List<Page> hvAddRCTPages;
        /// <summary>
        /// Add list for a Traditional selection with a federated client.
        /// </summary>
        private List<Page> hvAddTraditionalFederatedPages;
        #endregion


        #region Constructs.

        /// <summary>
        /// Builds every page list before choosing the starting one. Every list opens with Welcome,
        /// PlugIns and Nodes in that order, and PlugIns is marked branching in each, so
        /// DoProvidersNeedSwitching reacts to it whatever list is active. The fourth page is
        /// ConfigOptions in the plain lists and ConfigSelection in the RCT and Traditional lists;
        /// both are branching, which is what lets DoNext switch lists when the user leaves them.
        /// </summary>
        public PageListProviderHyperV(ClusterConfigWizardData wizData)
            : base(wizData)
        {
            // Page list for doing an intro.  Branches later based on content of wizard data
            // (proxy versus federated).
            hvIntroFederatedPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },

                // Fill this List with proper pages based on user actions in the above
                // pages.  This is filled in ProcessPages().
                new Page() { PageType = null, IsBranchingPage = false, IsPendingPage = true, IsLastPage = true }
            };

            // Page list for proxy nodes introduction.
            hvIntroProxyPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = null, IsBranchingPage = false, IsPendingPage = true, IsLastPage = true }
            };

            // Page list for proxy or federated install of the packages in prereqs.
            // The last page doesn't technically have to be the result page (it could
            // be the summary page) but we want the user only able to go back to the 
            // summary page, but only until they see the result page (just like when
            // you install software and get a "setup successful" kind of result, you
            // can't go back and run setup again).  This is why there are two lists.
            hvInstallFederatedPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageVirtualClientSettings), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Client_Settings },
                new Page() { PageType = typeof(WizardPageServerSettings), StepText = Properties.Resources.Wizard_Step_Text_Server_Settings },
                new Page() { PageType = typeof(WizardPageClientSettings), StepText = Properties.Resources.Wizard_Step_Text_Client_Settings },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // Proxy-physical install with no configuration selection and several proxy nodes. Its
            // ProxyNodes page is branching, so leaving it runs DoNext again and can move the user
            // to hvInstallProxySingleNodePages if the node choice changed. Unlike the federated
            // install, it has no virtual client, server or client settings pages.
            hvInstallProxyMultiNodesPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageProxyNodes), StepText = Properties.Resources.Wizard_Step_Text_Proxy_Nodes, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // Counterpart of the multi-node list, chosen when AreMultipleProxyNodesSelected
            // returns false; it has the same page order and flags.
            hvInstallProxySingleNodePages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageProxyNodes), StepText = Properties.Resources.Wizard_Step_Text_Proxy_Nodes, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // Page list for federated add.
            hvAddFederatedPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // Page list for proxy or federated uninstall.
            hvUninstallFederatedPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // Uninstall list for a proxy-physical client with no configuration selection. Any
            // other client type gets hvUninstallFederatedPages instead, since DoNext tests only
            // for ProxyPhysical.
            hvUninstallProxyPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // Page list for proxy or federated display.
            hvDisplayFederatedPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary, IsLastPage = true }
            };

            // Display list for a proxy-physical client. Display lists stop at the summary page,
            // which carries IsLastPage, so they have no prerequisites, progress or result steps.
            hvDisplayProxyPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary, IsLastPage = true }
            };

            // Has no ConfigOptions page; ConfigSelection at index 3 is the branching page that
            // decides the path. Its ProxyNodes page is also branching, so leaving it runs DoNext
            // again; with the RCT and Install answers unchanged, the same list is reassigned and
            // reloaded.
            hvRCTBackupPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigSelection), StepText = Properties.Resources.Wizard_Step_Text_Config_Selection, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageProxyNodes), StepText = Properties.Resources.Wizard_Step_Text_Proxy_Nodes, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageVirtualClientSettings), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Client_Settings },
                new Page() { PageType = typeof(WizardPageServerSettings), StepText = Properties.Resources.Wizard_Step_Text_Server_Settings },
                new Page() { PageType = typeof(WizardPageClientSettings), StepText = Properties.Resources.Wizard_Step_Text_Client_Settings },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // Assigned by the first stage of DoNext before the operation is known. ConfigOptions
            // at index 4 is branching, so leaving it runs DoNext again, and the second stage
            // replaces this list for Install, Uninstall, Display or a federated Add. For a
            // proxy-physical Add, an Unknown operation, or an Install whose client type is neither
            // ProxyPhysical nor Federated, no case matches and this list with its pending
            // placeholder stays active.
            hvTraditionalBackupPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigSelection), StepText = Properties.Resources.Wizard_Step_Text_Config_Selection, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },

                // Fill this List with proper pages based on user actions in the above
                // pages.  This is filled in ProcessPages().
                new Page() { PageType = null, IsBranchingPage = false, IsPendingPage = true, IsLastPage = true }
            };

            // Page list for install with Traditional Client and Backup Server
            // configurations.
            hvTraditionalFederatedPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigSelection), StepText = Properties.Resources.Wizard_Step_Text_Config_Selection, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageVirtualClientSettings), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Client_Settings },
                new Page() { PageType = typeof(WizardPageServerSettings), StepText = Properties.Resources.Wizard_Step_Text_Server_Settings },
                new Page() { PageType = typeof(WizardPageClientSettings), StepText = Properties.Resources.Wizard_Step_Text_Client_Settings },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // Traditional install for a proxy-physical client with several proxy nodes. Its
            // branching ProxyNodes page lets DoNext move to the single-node list and back.
            hvTraditionalProxyMultiNodesPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigSelection), StepText = Properties.Resources.Wizard_Step_Text_Config_Selection, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageProxyNodes), StepText = Properties.Resources.Wizard_Step_Text_Proxy_Nodes, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // Single-node counterpart of hvTraditionalProxyMultiNodesPages, with the same page
            // order and flags.
            hvTraditionalProxySingleNodePages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigSelection), StepText = Properties.Resources.Wizard_Step_Text_Config_Selection, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageProxyNodes), StepText = Properties.Resources.Wizard_Step_Text_Proxy_Nodes, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // Traditional display list for any client type other than ProxyPhysical; it ends at
            // the summary page.
            hvDisplayTraditionalFederatedPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigSelection), StepText = Properties.Resources.Wizard_Step_Text_Config_Selection, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary, IsLastPage = true }
            };

            // Traditional display list for a proxy-physical client; it ends at the summary page.
            hvDisplayTraditionalProxyPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigSelection), StepText = Properties.Resources.Wizard_Step_Text_Config_Selection, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary, IsLastPage = true }
            };

            // Traditional uninstall list for any client type other than ProxyPhysical.
            hvUninstallTraditionalFederatedPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigSelection), StepText = Properties.Resources.Wizard_Step_Text_Config_Selection, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // Traditional uninstall list for a proxy-physical client.
            hvUninstallTraditionalProxyPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigSelection), StepText = Properties.Resources.Wizard_Step_Text_Config_Selection, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // No later DoNext run replaces this list, because every Uninstall branch in the second
            // stage requires an Unknown or Traditional selection.
            hvUninstallRCTPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigSelection), StepText = Properties.Resources.Wizard_Step_Text_Config_Selection, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // Its ProxyNodes page is not marked branching, unlike in hvRCTBackupPages, so leaving
            // it does not make DoPageListsNeedSwitching return true, and the list stays as chosen
            // at ConfigSelection.
            hvAddRCTPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigSelection), StepText = Properties.Resources.Wizard_Step_Text_Config_Selection, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageProxyNodes), StepText = Properties.Resources.Wizard_Step_Text_Proxy_Nodes },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // Only a federated client reaches this list; a proxy-physical Add under Traditional
            // has no list of its own and stays on hvTraditionalBackupPages.
            hvAddTraditionalFederatedPages = new List<Page>
            {
                new Page() { PageType = typeof(WizardPageWelcome), StepText = Properties.Resources.Wizard_Step_Text_Welcome },
                new Page() { PageType = typeof(WizardPagePlugIns), StepText = Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageNodes), StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },
                new Page() { PageType = typeof(WizardPageConfigSelection), StepText = Properties.Resources.Wizard_Step_Text_Config_Selection, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPageConfigOptions), StepText = Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true },
                new Page() { PageType = typeof(WizardPagePrerequisites), StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },
                new Page() { PageType = typeof(WizardPageSummary), StepText = Properties.Resources.Wizard_Step_Text_Summary },
                new Page() { PageType = typeof(WizardPageProgress), StepText = Properties.Resources.Wizard_Step_Text_Progress },
                new Page() { PageType = typeof(WizardPageResult), StepText = Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true }
            };

            // The base constructor chose the first list before the lists above existed.
            SetInitialPageList();
        }
        #endregion


        #region Private Methods.

        /// <summary>
        /// Chooses the starting list from the operating-system checks. A null WizardData returns
        /// before any assignment, leaving WizardPages as it was. Only when both checks are false
        /// does hvIntroFederatedPages apply.
        /// </summary>
        internal override void SetInitialPageList()
        {
            if (WizardData == null)
            {
                return;
            }

            // This test is made first, so a system passing both version checks gets the RCT list
            // rather than the 2012 intro list.
            if (ClusterConfigWizard.IsWin2016OrNewer())
            {
                // On these systems the user picks RCT or Traditional at ConfigSelection before any
                // operation pages appear.
                WizardPages = hvRCTBackupPages;
            }
            else if (ClusterConfigWizard.IsWin2012OrNewer())
            {
                // The intro list ends in the pending placeholder, so a switch at its ConfigOptions
                // page is needed before any operation pages appear.
                WizardPages = hvIntroProxyPages;
            }
            else
            {
                // Reached only when both version checks are false.
                WizardPages = hvIntroFederatedPages;
            }
        }

        /// <summary>
        /// Called as the user advances from the page at currPageIndex. When that page is a
        /// branching configuration page, a two-stage choice runs: the first switch picks by
        /// configuration selection, then the second switch may overwrite that choice by operation
        /// and client type. Example: Traditional selection, Install, ProxyPhysical client, one
        /// proxy node; stage one sets hvTraditionalBackupPages, and stage two replaces it with
        /// hvTraditionalProxySingleNodePages.
        /// </summary>
        internal override void DoNext(int currPageIndex)
        {
            // Read before the branch test and cast to ClusterConfigWizardData. WizardData of
            // another type throws InvalidCastException here, and a null one a
            // NullReferenceException, even when no switch is needed.
            ClusterConfigWizard.VirtualClientTypes vc = ((ClusterConfigWizardData)this.WizardData).VirtualClientType;

            // Only branching ConfigOptions, ProxyNodes or ConfigSelection pages pass this test;
            // from any other page WizardPages stays as it is and LoadNewPageList is not called.
            if (this.DoPageListsNeedSwitching(currPageIndex))
            {
                ClusterConfigWizard.ClusterConfigOptions cco = ((ClusterConfigWizardData)this.WizardData).ClusterConfigOption;

                ClusterConfigWizard.ConfigSelection cs = ((ClusterConfigWizardData)this.WizardData).ConfigSelection;
                // Stage one. Selections other than RCT and Traditional, including Unknown, match
                // no case and leave the choice to stage two.
                switch (cs)
                {
                    case ClusterConfigWizard.ConfigSelection.RCT:

                        // An RCT operation other than Install, Uninstall or Add, such as Display
                        // or Unknown, leaves the current list unchanged. Whatever is set here
                        // survives stage two, since no branch there matches an RCT selection.
                        if (cco == ClusterConfigWizard.ClusterConfigOptions.Install)
                        {
                            this.WizardPages = hvRCTBackupPages;
                        }
                        else if (cco == ClusterConfigWizard.ClusterConfigOptions.Uninstall)
                        {
                            this.WizardPages = hvUninstallRCTPages;
                        }
                        else if (cco == ClusterConfigWizard.ClusterConfigOptions.Add)
                        {
                            this.WizardPages = hvAddRCTPages;
                        }
                        break;
                    case ClusterConfigWizard.ConfigSelection.Traditional:
                        // Traditional lands on this interim list first, whatever the operation;
                        // stage two then narrows it when a branch matches.
                        this.WizardPages = hvTraditionalBackupPages;
                        break;
                }

                // An Unknown operation skips stage two entirely: under Traditional the interim
                // list stays, and with no selection the current list stays.
                if (cco != ClusterConfigWizard.ClusterConfigOptions.Unknown)
                {
                    switch (cco)
                    {
                        case ClusterConfigWizard.ClusterConfigOptions.Install:

                            // Each Install branch pairs a client type with an Unknown or
                            // Traditional selection; any other pairing, RCT included, matches
                            // nothing and keeps stage one's result.
                            if (vc == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical
                                && cs == ClusterConfigWizard.ConfigSelection.Unknown)
                            {
                                // AreMultipleProxyNodesSelected decides between the two proxy
                                // install lists: true gives the multi-node list, false the
                                // single-node one.
                                this.WizardPages = this.AreMultipleProxyNodesSelected() ?
                                    hvInstallProxyMultiNodesPages : hvInstallProxySingleNodePages;
                            }
                            else if (vc == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical
                                && cs == ClusterConfigWizard.ConfigSelection.Traditional)
                            {
                                // Same node-count choice for Traditional installs; it replaces the
                                // interim hvTraditionalBackupPages set by stage one.
                                this.WizardPages = this.AreMultipleProxyNodesSelected() ?
                                    hvTraditionalProxyMultiNodesPages : hvTraditionalProxySingleNodePages;
                            }
                            else if (vc == ClusterConfigWizard.VirtualClientTypes.Federated
                                && cs == ClusterConfigWizard.ConfigSelection.Unknown)
                            {
                                // A federated install without a configuration selection gets the
                                // full list, with virtual client, server and client settings
                                // pages.
                                this.WizardPages = hvInstallFederatedPages;
                            }
                            else if (vc == ClusterConfigWizard.VirtualClientTypes.Federated
                                && cs == ClusterConfigWizard.ConfigSelection.Traditional)
                            {
                                // Traditional counterpart, with the same settings pages following
                                // ConfigOptions.
                                this.WizardPages = hvTraditionalFederatedPages;
                            }
                            break;
                        case ClusterConfigWizard.ClusterConfigOptions.Add:

                            // A proxy-physical Add assigns nothing, so the list stays as stage one
                            // or an earlier step left it, which is hvTraditionalBackupPages under
                            // Traditional.
                            if (vc == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical)
                            {
                                // No add capability.
                            }
                            else if (vc == ClusterConfigWizard.VirtualClientTypes.Federated
                                && cs == ClusterConfigWizard.ConfigSelection.Unknown)
                            {
                                // A federated Add with no selection skips all settings pages:
                                // prerequisites, summary, progress and result follow
                                // ConfigOptions.
                                this.WizardPages = hvAddFederatedPages;
                            }
                            else if (vc == ClusterConfigWizard.VirtualClientTypes.Federated
                                && cs == ClusterConfigWizard.ConfigSelection.Traditional)
                            {
                                this.WizardPages = hvAddTraditionalFederatedPages;
                            }
                            break;
                        case ClusterConfigWizard.ClusterConfigOptions.Uninstall:

                            // Uninstall uses a two-way test: only ProxyPhysical gets the proxy
                            // list, so a Federated or any other client type gets the federated
                            // list. Example: an Unknown selection with a Federated client gives
                            // hvUninstallFederatedPages.
                            if (cs == ClusterConfigWizard.ConfigSelection.Unknown)
                            {
                                this.WizardPages = (vc == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical) ?
                                    hvUninstallProxyPages : hvUninstallFederatedPages;
                            }
                            else if (cs == ClusterConfigWizard.ConfigSelection.Traditional)
                            {
                                // Example: a Traditional selection with a ProxyPhysical client
                                // gives hvUninstallTraditionalProxyPages, overwriting stage one's
                                // interim list.
                                this.WizardPages = (vc == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical) ?
                                    hvUninstallTraditionalProxyPages : hvUninstallTraditionalFederatedPages;
                            }
                            break;
                        // Display repeats Uninstall's selection and client tests but picks lists
                        // that end at the summary page.
                        case ClusterConfigWizard.ClusterConfigOptions.Display:

                            if (cs == ClusterConfigWizard.ConfigSelection.Unknown)
                            {
                                this.WizardPages = (vc == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical) ?
                                    hvDisplayProxyPages : hvDisplayFederatedPages;
                            }
                            else if (cs == ClusterConfigWizard.ConfigSelection.Traditional)
                            {
                                // Example: a Traditional selection with a Federated client gives
                                // hvDisplayTraditionalFederatedPages, a six-page list ending at
                                // the summary page.
                                this.WizardPages = (vc == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical) ?
                                    hvDisplayTraditionalProxyPages : hvDisplayTraditionalFederatedPages;
                            }
                            break;
                    }
                }

                // Calling this will load the new WizardPages into WizardControl.  Doing
                // so as part of the above logic resets the wizards pointer to the current
                // page (always the first page) so the next call to Next() is required.
                this.pageManagerInstance.LoadNewPageList();
            }
        }

        /// <summary>
        /// Reports whether the active provider should be replaced as the user leaves a page. Only
        /// the branching PlugIns page can return true, and only when the wizard data's
        /// CurrentPlugInType is something other than HyperV. Keeping Hyper-V, or leaving any other
        /// page, returns false. currPageIndex must be a valid index into WizardPages.
        /// </summary>
        internal override bool DoProvidersNeedSwitching(int currPageIndex, WizardButtons generatingButton)
        {
            bool result = false;

            // Ignore providers for Install only page list.
            if (WizardPages[currPageIndex].IsBranchingPage)
            {
                // The PlugIns page is branching in every list, so this test is reached whatever
                // list is active.
                if (WizardPages[currPageIndex].PageType == typeof(WizardPagePlugIns)
                    && ((ClusterConfigWizardData)this.WizardData).CurrentPlugInType != PlugIn.PlugInTypes.HyperV)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Decides whether DoNext should switch page lists. It returns true only for a branching
        /// page whose type is ConfigOptions, ProxyNodes or ConfigSelection. The branching PlugIns
        /// page returns false here, since provider changes are left to DoProvidersNeedSwitching.
        /// The pending placeholder is not branching, so it never triggers a switch, and neither
        /// does a ProxyNodes page without IsBranchingPage, as in hvAddRCTPages.
        /// </summary>
        internal override bool DoPageListsNeedSwitching(int currPageIndex)
        {
            bool result = false;

            // Ignore providers for Install only page list.
            if (WizardPages[currPageIndex].IsBranchingPage)
            {
                // Example: in hvIntroProxyPages, index 3 is a branching ConfigOptions page, so an
                // argument of 3 returns true; index 2, the Nodes page, is not branching and
                // returns false.
                if (WizardPages[currPageIndex].PageType == typeof(WizardPageConfigOptions))
                {
                    result = true;
                }
                else if (WizardPages[currPageIndex].PageType == typeof(WizardPageProxyNodes))
                {
                    result = true;
                }
                else if (WizardPages[currPageIndex].PageType == typeof(WizardPageConfigSelection))
                {
                    result = true;
                }
            }

            return result;
        }


        #endregion
   }
}
