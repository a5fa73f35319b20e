using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces; 

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Supplies the page lists used while the chosen plug-in type is SQLAlwaysOn. Every list
    /// repeats the same four leading pages, so the current index stays valid when DoNext swaps one
    /// list for another at the operations page.
    /// </summary>
    class PageListProviderSQLAlwaysOn : PageListProviderPlugInsBase
    {
        /****************
        SQL AlwaysOn FederatedSharePoint Specific Page Lists
        ****************/
        List<Page> sqlIntroFederatedPages = new List<Page>()
        {new Page { PageType = typeof(WizardPageWelcome), StepText =  Properties.Resources.Wizard_Step_Text_Welcome },
        new Page { PageType = typeof(WizardPagePlugIns), StepText =  Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true},
        new Page { PageType = typeof(WizardPageNodes), StepText =  Properties.Resources.Wizard_Step_Text_Cluster_Nodes},
        new Page { PageType = typeof(WizardPageConfigOptions), StepText =  Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true},
        new Page { PageType = null, IsBranchingPage = false, IsPendingPage = true, IsLastPage = true }};
        /***********/
        List<Page> sqlInstallFederatedPages = new List<Page>()
        {new Page { PageType = typeof(WizardPageWelcome), StepText =  Properties.Resources.Wizard_Step_Text_Welcome },
        new Page { PageType = typeof(WizardPagePlugIns), StepText =  Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true},
        new Page { PageType = typeof(WizardPageNodes), StepText =  Properties.Resources.Wizard_Step_Text_Cluster_Nodes},
        new Page { PageType = typeof(WizardPageConfigOptions), StepText =  Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true},
        new Page { PageType = typeof(WizardPagePrerequisites), StepText =  Properties.Resources.Wizard_Step_Text_Prerequisites},
        new Page { PageType = typeof(WizardPageSqlAlwaysonSettings), StepText =  Properties.Resources.Wizard_Step_Text_SQL_AlwaysOn},
        new Page { PageType = typeof(WizardPageServerSettings), StepText =  Properties.Resources.Wizard_Step_Text_Server_Settings},
        new Page { PageType = typeof(WizardPageClientSettings), StepText =  Properties.Resources.Wizard_Step_Text_Client_Settings},
        new Page { PageType = typeof(WizardPageSummary), StepText =  Properties.Resources.Wizard_Step_Text_Summary},
        new Page { PageType = typeof(WizardPageProgress), StepText =  Properties.Resources.Wizard_Step_Text_Progress},
        new Page { PageType = typeof(WizardPageResult), StepText =  Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true}};
        /***********/
        List<Page> sqlAddFederatedPages = new List<Page>()
        {new Page { PageType = typeof(WizardPageWelcome), StepText =  Properties.Resources.Wizard_Step_Text_Welcome },
        new Page { PageType = typeof(WizardPagePlugIns), StepText =  Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true},
        new Page { PageType = typeof(WizardPageNodes), StepText =  Properties.Resources.Wizard_Step_Text_Cluster_Nodes},
        new Page { PageType = typeof(WizardPageConfigOptions), StepText =  Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true},
        new Page { PageType = typeof(WizardPagePrerequisites), StepText =  Properties.Resources.Wizard_Step_Text_Prerequisites},
        new Page { PageType = typeof(WizardPageSummary), StepText =  Properties.Resources.Wizard_Step_Text_Summary},
        new Page { PageType = typeof(WizardPageProgress), StepText =  Properties.Resources.Wizard_Step_Text_Progress},
        new Page { PageType = typeof(WizardPageResult), StepText =  Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true}};
        /***********/
        List<Page> sqlUninstallFederatedPages = new List<Page>()
        {new Page { PageType = typeof(WizardPageWelcome), StepText =  Properties.Resources.Wizard_Step_Text_Welcome },
        new Page { PageType = typeof(WizardPagePlugIns), StepText =  Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true},
        new Page { PageType = typeof(WizardPageNodes), StepText =  Properties.Resources.Wizard_Step_Text_Cluster_Nodes},
        new Page { PageType = typeof(WizardPageConfigOptions), StepText =  Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true},
        new Page { PageType = typeof(WizardPagePrerequisites), StepText =  Properties.Resources.Wizard_Step_Text_Prerequisites},
        new Page { PageType = typeof(WizardPageSqlAlwaysonSettings), StepText =  Properties.Resources.Wizard_Step_Text_Uninstall_Settings},
        new Page { PageType = typeof(WizardPageSummary), StepText =  Properties.Resources.Wizard_Step_Text_Summary},
        new Page { PageType = typeof(WizardPageProgress), StepText =  Properties.Resources.Wizard_Step_Text_Progress},
        new Page { PageType = typeof(WizardPageResult), StepText =  Properties.Resources.Wizard_Step_Text_Results, IsLastPage = true}};
        /***********/
        List<Page> sqlDisplayFederatedPages = new List<Page>()
        {new Page { PageType = typeof(WizardPageWelcome), StepText =  Properties.Resources.Wizard_Step_Text_Welcome },
        new Page { PageType = typeof(WizardPagePlugIns), StepText =  Properties.Resources.Wizard_Step_Text_Plugins, IsBranchingPage = true},
        new Page { PageType = typeof(WizardPageNodes), StepText =  Properties.Resources.Wizard_Step_Text_Cluster_Nodes},
        new Page { PageType = typeof(WizardPageConfigOptions), StepText =  Properties.Resources.Wizard_Step_Text_Operations, IsBranchingPage = true},
        new Page { PageType = typeof(WizardPageSummary), StepText =  Properties.Resources.Wizard_Step_Text_Summary, IsLastPage = true}};

        /// <summary>
        /// The wizard data passed here must be a ClusterConfigWizardData, because DoNext and
        /// DoProvidersNeedSwitching cast WizardData to that type.
        /// </summary>
        public PageListProviderSQLAlwaysOn(ClusterConfigWizardData wizData)
            : base(wizData)
        {

        }

        /*************************
         * SetInitialPageList()
         * 
         * This gets called when the wizard starts.  It sets the initial page list (starting with the Welcome Page).
         * 
         **************************/
        internal override void SetInitialPageList()
        {
            // if WizardData is null, WizardPages is left unset
            if (WizardData == null)
            {
            }
            else
                WizardPages = sqlIntroFederatedPages;
        }

        /**************************
         *   DoNext()
         *  
         *  This gets called when the Next Button is clicked
         **************************/
        internal override void DoNext(int currPageIndex)
        {
            // The list can change only after the operations page, which is the last of the shared
            // leading pages. Switching earlier would pick a list before the user has chosen an
            // operation.
            if (DoPageListsNeedSwitching(currPageIndex) == true)
            {
                // The operation chosen on the config options page picks the list. With Install the
                // wizard moves on at index 4 to Prerequisites, and with Display it moves on to
                // Summary.
                switch (((ClusterConfigWizardData)WizardData).ClusterConfigOption)
                {
                    // Install is the only path that shows both the server settings page and the
                    // client settings page.
                    case ClusterConfigWizard.ClusterConfigOptions.Install:
                        WizardPages = sqlInstallFederatedPages;
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Add:
                        WizardPages = sqlAddFederatedPages;
                        break;
                    // Uninstall reuses the SQL AlwaysOn settings page type but labels it with the
                    // uninstall step text.
                    case ClusterConfigWizard.ClusterConfigOptions.Uninstall:
                        WizardPages = sqlUninstallFederatedPages;
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Display:
                        WizardPages = sqlDisplayFederatedPages;
                        break;
                    // An unrecognised option leaves the current list in place, so the wizard then
                    // reloads the intro list, which ends in a pending placeholder page.
                    default:
                        break;
                }
                // The manager copies WizardPages into the wizard, so without this call the wizard
                // would keep showing the old list.
                pageManagerInstance.LoadNewPageList();
            }
        }

        /*************************
         * DoProvidersNeedSwitching()
         * 
         * Determines if the next page to be shown should be from a 
         * different page provider.  (but not necessarily from a different page list provider)
         * 
         * Accepts the current page index and returns true if the page list provider 
         * needs to be switched, false otherwise (if the next page called for is on the 
         * same page list provider).
         * 
         **************************/
        internal override bool DoProvidersNeedSwitching(int currPageIndex, WizardButtons generatingButton)
        {
            // A provider switch is possible only when leaving the plug-ins page. On every other
            // page, including the operations page, the provider stays put.
            bool DoProviderSwitch = false;

            //don't want to switch page providers until the branching page has been passed
            if (WizardPages[currPageIndex].IsBranchingPage)
            {
                // the WizardPagePlugIns dictates the plug-in type
                if (WizardPages[currPageIndex].PageType == typeof(WizardPagePlugIns))
                    if (((ClusterConfigWizardData)WizardData).CurrentPlugInType != PlugIn.PlugInTypes.SQLAlwaysOn)
                        DoProviderSwitch = true;
            }

            // When this returns true, the manager asks GetNewPageListProviderType for the
            // replacement provider and builds it with the same wizard data.
            return DoProviderSwitch;
        }

        /*************************
         * DoPageListsNeedSwitching()
         * 
         * Determines if the next page to be shown should be from a 
         * different page list.
         * 
         * Accepts the current page index and returns true if the page list 
         * needs to be switched, false otherwise.
         * 
         * The operation chosen on the config options page determines which 
         *  page list is used.  
         * 
         **************************/
        internal override bool DoPageListsNeedSwitching(int currPageIndex)
        {
            // Unlike a provider switch, a list switch keeps this provider and replaces only its
            // page list.
            bool DoSwitch = false;

            //don't want to switch page lists until the branching page has been passed
            if (WizardPages[currPageIndex].IsBranchingPage)
            {
                // The plug-ins page is also a branching page, but it drives a provider switch, so
                // the test here is on the page type and not only on the branching flag.
                if (WizardPages[currPageIndex].PageType == typeof(WizardPageConfigOptions))
                    DoSwitch = true;
            }

            // This is checked against the list in use before DoNext swaps it, so it uses the
            // current index on the old list.
            return DoSwitch;
        }

    } // class PageListProviderSQLAlwaysOn
} // namespace RENRILIO.FENDABEX.ClusterConfig.GUI
