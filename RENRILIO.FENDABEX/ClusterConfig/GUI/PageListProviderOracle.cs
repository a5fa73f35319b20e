using System.Collections.Generic;
using RENRILIO.FENDABEX.ClusterConfig.GUI;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Page list provider that supplies the Oracle intro, install, add, uninstall and display page
    /// sequences.
    /// </summary>
    class PageListProviderOracle : PageListProviderPlugInsBase
    {
        #region Private members


        /// <summary>
        /// The intro list ends at a pending page with no page type; DoNext swaps in an
        /// option-specific list after the operations page.
        /// </summary>
        private List<Page> oracleIntroFailoverPages = new List<Page>
        {
            /* Array element {0} is where the wizard will (temporarily) land during its intro/bootstrap */

            // Page 1: Introduction/Welcome page
            new Page {  PageType = typeof(WizardPageWelcome),
                        StepText = Properties.Resources.Wizard_Step_Text_Welcome },

            // Page 2: Let user choose plugin
            new Page {  PageType = typeof(WizardPagePlugIns),
                        StepText = Properties.Resources.Wizard_Step_Text_Plugins,
                        IsBranchingPage = true },

            // Page 3: Node data (cluster/node names)
            new Page {  PageType = typeof(WizardPageNodes),
                        StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },

            // Page 4: Let user choose an operation
            new Page {  PageType = typeof(WizardPageConfigOptions),
                        StepText = Properties.Resources.Wizard_Step_Text_Operations,
                        IsBranchingPage = true},

            // Page 5: Running Scan for System Info and/or service startup account credentials verification
            //         depends on prior page selections.
            // Pass as an empty/missing step text since the user will never see the PAGE (as an empty control as well),
            // and user should only see the Wizard header control text that is associated with this page.
            new Page {  PageType = null,
                        IsBranchingPage = false,
                        IsPendingPage = true,
                        IsLastPage = true },
        };


       /// <summary>
       /// Index 3 must stay the operations page, because a list switch happens on that branching
       /// page and the new list continues from the same position.
       /// </summary>
       private List<Page> oracleInstallFailoverPages = new List<Page>
        {
            /* Array element {0} is where the wizard will (temporarily) land during its intro/bootstrap */

            // Page 1: Introduction/Welcome page
            new Page {  PageType = typeof(WizardPageWelcome),
                        StepText = Properties.Resources.Wizard_Step_Text_Welcome },

            // Page 2: Let user choose plugin
            new Page {  PageType = typeof(WizardPagePlugIns),
                        StepText = Properties.Resources.Wizard_Step_Text_Plugins,
                        IsBranchingPage = true },

            // Page 3: Node data (cluster/node names)
            new Page {  PageType = typeof(WizardPageNodes),
                        StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },

            // Page 4: Let user choose an operation
            new Page {  PageType = typeof(WizardPageConfigOptions),
                        StepText = Properties.Resources.Wizard_Step_Text_Operations,
                        IsBranchingPage = true },

            // Page 5: Prerequisite check - If SAT client already exists ensure it belongs to the proper service
            //         IF NOT, then user will need to detach it.
            new Page {  PageType = typeof(WizardPagePrerequisites),
                        StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },

            // Page 6: Service select
            //         IF there are services available to select
            new Page {  PageType = typeof(WizardPageServiceSelection),
                        StepText = Properties.Resources.Wizard_Step_Text_Attach_to_Service },

            // Page 7: Get the server settings, and send the client up to the server?
            new Page {  PageType = typeof(WizardPageServerSettings),
                        StepText = Properties.Resources.Wizard_Step_Text_Server_Settings },

            // Page 8: Get the client's settings that are specific for the plugIn type
            new Page {  PageType = typeof(WizardPageClientSettings),
                        StepText = Properties.Resources.Wizard_Step_Text_Client_Settings },

            // Page 9: Summary Page - where the user can go back and make any changes.
            new Page {  PageType = typeof(WizardPageSummary),
                        StepText = Properties.Resources.Wizard_Step_Text_Summary },

            // Page 10: Progress page - Process the add/remove for the selected service and myriad tasks
            new Page {  PageType = typeof(WizardPageProgress),
                        StepText = Properties.Resources.Wizard_Step_Text_Progress },

            // Page 11: Finisher page/Exit - Application will exit after user presses 'Exit' button
            new Page {  PageType = typeof(WizardPageResult),
                        StepText = Properties.Resources.Wizard_Step_Text_Results,
                        IsLastPage = true },
        };


        /// <summary>
        /// Add skips service selection, server settings and client settings and goes straight from
        /// prerequisites to summary.
        /// </summary>
        private List<Page> oracleAddFailoverPages = new List<Page>
        {
            /* Array element {0} is where the wizard will (temporarily) land during its intro/bootstrap */

            // Page 1: Introduction/Welcome page
            new Page {  PageType = typeof(WizardPageWelcome),
                        StepText = Properties.Resources.Wizard_Step_Text_Welcome },

            // Page 2: Let user choose plugin/client type
            new Page {  PageType = typeof(WizardPagePlugIns),
                        StepText = Properties.Resources.Wizard_Step_Text_Plugins,
                        IsBranchingPage = true },

            // Page 3: Node data (cluster/node names)
            new Page {  PageType = typeof(WizardPageNodes),
                        StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },

            // Page 4: Let user choose an operation
            new Page {  PageType = typeof(WizardPageConfigOptions),
                        StepText = Properties.Resources.Wizard_Step_Text_Operations,
                        IsBranchingPage = true },

            // Page 5: Prerequisite check - If SAT client already exists ensure it belongs to the proper service
            //         IF NOT, then user will need to detach it.
            new Page {  PageType = typeof(WizardPagePrerequisites),
                        StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },

            // Page 6: Summary Page - where the user can go back and make any changes.
            new Page {  PageType = typeof(WizardPageSummary),
                        StepText = Properties.Resources.Wizard_Step_Text_Summary },

            // Page 7: Progress page - Process the add/remove for the selected service and myriad tasks
            new Page {  PageType = typeof(WizardPageProgress),
                        StepText = Properties.Resources.Wizard_Step_Text_Progress },

            // Page 8: Finisher page/Exit - Application will exit after user presses 'Exit' button
            new Page {  PageType = typeof(WizardPageResult),
                        StepText = Properties.Resources.Wizard_Step_Text_Results,
                        IsLastPage = true },
        };


        /// <summary>
        /// Uninstall selects a group but asks for no server or client settings.
        /// </summary>
        private List<Page> oracleUninstallFailoverPages = new List<Page>
        {
            /* Array element {0} is where the wizard will (temporarily) land during its intro/bootstrap */

            // Page 1: Introduction/Welcome page
            new Page {  PageType = typeof(WizardPageWelcome),
                        StepText = Properties.Resources.Wizard_Step_Text_Welcome },

            // Page 2: Let user choose a plugin type
            new Page {  PageType = typeof(WizardPagePlugIns),
                        StepText = Properties.Resources.Wizard_Step_Text_Plugins,
                        IsBranchingPage = true },

            // Page 3: Node data (cluster/node names)
            new Page {  PageType = typeof(WizardPageNodes),
                        StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },

            // Page 4: Let user choose an operation
            new Page {  PageType = typeof(WizardPageConfigOptions),
                        StepText = Properties.Resources.Wizard_Step_Text_Operations,
                        IsBranchingPage = true },

            // Page 5: Prerequisite check - If SAT client already exists ensure it belongs to the proper service
            //         IF NOT, then user will need to detach it.
            new Page {  PageType = typeof(WizardPagePrerequisites),
                        StepText = Properties.Resources.Wizard_Step_Text_Prerequisites },

            // Page 6: Select which group name to remove, if many exist and or if Client is orphaned
            new Page {  PageType = typeof(WizardPageServiceSelection),
                        StepText = Properties.Resources.Wizard_Step_Text_Select_Service },

            // Page 7: Summary Page - where the user can go back and make any changes.
            new Page {  PageType = typeof(WizardPageSummary),
                        StepText = Properties.Resources.Wizard_Step_Text_Summary },

            // Page 8: Progress page - Process the add/remove for the selected service and myriad tasks
            new Page {  PageType = typeof(WizardPageProgress),
                        StepText = Properties.Resources.Wizard_Step_Text_Progress },

            // Page 9: Finisher page/Exit - Application will exit after user presses 'Exit' button
            new Page {  PageType = typeof(WizardPageResult),
                        StepText = Properties.Resources.Wizard_Step_Text_Results,
                        IsLastPage = true },
        };

        /// <summary>
        /// Display ends at the summary page, which is flagged as the last page.
        /// </summary>
        private List<Page> oracleDisplayFailoverPages = new List<Page>
        {
            /* Array element {0} is where the wizard will (temporarily) land during its intro/bootstrap */

            // Page 1: Introduction/Welcome page
            new Page {  PageType = typeof(WizardPageWelcome),
                        StepText = Properties.Resources.Wizard_Step_Text_Welcome },

            // Page 2: Let user choose a plugin type
            new Page {  PageType = typeof(WizardPagePlugIns),
                        StepText = Properties.Resources.Wizard_Step_Text_Plugins,
                        IsBranchingPage = true },

            // Page 3: Node data (cluster/node names)
            new Page {  PageType = typeof(WizardPageNodes),
                        StepText = Properties.Resources.Wizard_Step_Text_Cluster_Nodes },

            // Page 4: Let user choose an operation
            new Page {  PageType = typeof(WizardPageConfigOptions),
                        StepText = Properties.Resources.Wizard_Step_Text_Operations,
                        IsBranchingPage = true },

            // Page 5: Summary Page - where the user can go back and make any changes.
            new Page {  PageType = typeof(WizardPageSummary),
                        StepText = Properties.Resources.Wizard_Step_Text_Summary,
                        IsLastPage = true },
        };

   
        #endregion


        #region Public methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="wizData">The ClusterConfigWizardData instance.</param>
        public PageListProviderOracle(ClusterConfigWizardData wizData)
            : base(wizData)
        {
            // Do nothing currently.
            // Base class calls SetInitialPageList() to do all that needs to be done to
            // intitialize the list of pages.
        }

        #endregion


        #region Internal methods

        /// <summary>
        /// Let base class implementation do all the work by passing it the actual set of pages for THIS plug-in type.
        /// </summary>
        internal override void SetInitialPageList()
        {
            // Without wizard data no list is assigned and WizardPages is left unset.
            if (WizardData == null)
            {
                return;
            }

            WizardPages = this.oracleIntroFailoverPages;
        }


        /// <summary>
        /// Pass call to the base class.
        /// </summary>
        /// <param name="currPageIndex">The page index to begin from.</param>
        internal override void DoNext(int currPageIndex)
        {
            // Examine where we are on the current page list and allow the base class to determine then switch lists out if needed.
            if (DoPageListsNeedSwitching(currPageIndex))
            {
                // Switch lists
                switch (((ClusterConfigWizardData)WizardData).ClusterConfigOption)
                {
                    // An option not listed here keeps the current list, but LoadNewPageList is
                    // still called.
                    case ClusterConfigWizard.ClusterConfigOptions.Install:
                        WizardPages = oracleInstallFailoverPages;
                        break;

                    case ClusterConfigWizard.ClusterConfigOptions.Add:
                        WizardPages = oracleAddFailoverPages;
                        break;

                    case ClusterConfigWizard.ClusterConfigOptions.Uninstall:
                        WizardPages = oracleUninstallFailoverPages;
                        break;

                    case ClusterConfigWizard.ClusterConfigOptions.Display:
                        WizardPages = oracleDisplayFailoverPages;
                        break;
                }

                // Allow base class to do further processing on 'Next' button.
                pageManagerInstance.LoadNewPageList();
            }
        }


        /// <summary>
        /// Test whether the new plugin type differs from the prior one. If so, a new page list is needed.
        /// </summary>
        /// <param name="currPageIndex">The index of the current page. Used to test whether the current page is, for example, the
        /// plugin selection page.</param>
        /// <param name="generatingButton">The button whose event handler used this method.</param>
        /// <returns>True or false per whether or not a new page list provider (derived instance of this class) is needed or not.</returns>
        internal override bool DoProvidersNeedSwitching(int currPageIndex, WizardButtons generatingButton)
        {
            // Only a change away from Oracle on the plug-in page calls for a different provider;
            // staying on Oracle keeps this one.
            bool bRetVal = false;

            // We only will need to consider providers if on the plugins page
            if (WizardPages[currPageIndex].IsBranchingPage)
            {
                // We are on the plugins page, so see if user changed plug-ins or not.
                if (WizardPages[currPageIndex].PageType == typeof(WizardPagePlugIns)
                    && ((ClusterConfigWizardData)WizardData).CurrentPlugInType != PlugIn.PlugInTypes.Oracle)
                {
                    // We are on the plug-in page, AND the user now changed to another plug-in, so switch providers.
                    bRetVal = true;
                }
            }

            return bRetVal;
        }


        /// <summary>
        /// Looks at the passed-in index page, and the button that user clicked,
        /// to determine if the page list needs switching BASED on pages on this plugin's page list.
        /// </summary>
        /// <param name="currPageIndex">The index of the page who fired the event (page who's 'Next' button was pressed).</param>
        /// <returns>True if the page list needs switching, else False.</returns>
        internal override bool DoPageListsNeedSwitching(int currPageIndex)
        {
            // Only the operations page switches lists; the plug-in page is also branching but is
            // handled by DoProvidersNeedSwitching.
            bool bRetVal = false;

            // Test to see if currently on the page that the list needs switching
            if (WizardPages[currPageIndex].IsBranchingPage)
            {
                // Determine if the list needs switching based on the option selected.
                if (WizardPages[currPageIndex].PageType == typeof(WizardPageConfigOptions))
                {
                    // Test page selected and switch lists accordingly
                    bRetVal = true;
                }

                // Other pages on this plug-in page list, are not branching pages, so there will be no additional need
                // to switch providers to another plug-in type.
            }

            return bRetVal;
        }

        #endregion

    }
}
