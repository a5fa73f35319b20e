using System;
using System.Collections.Generic;

using RENRILIO.FENDABEX.ClusterConfig.GUI;
using WizardPages = RENRILIO.FENDABEX.ClusterConfig.GUI;


namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Base for classes that supply the wizard's ordered page list and decide when a different
    /// list, or a different provider, should take over.
    /// </summary>
    internal abstract class PageListProviderBase
    {
        private List<WizardPages.Page> wizardPages = null;
        private WizardDataBase wizardData = null;
        protected PageManager pageManagerInstance = null;



        // -------------------------------------------------------
        // ** Constructor **
        //
        private PageListProviderBase() { }
        /// <summary>
        /// SetInitialPageList is virtual and runs here, inside the base constructor, so a derived
        /// override runs before the derived constructor body; it can see only fields with
        /// initializers, never values set in that constructor.
        /// </summary>
        internal PageListProviderBase(WizardDataBase wizData)
        {
            wizardData = wizData;
            pageManagerInstance = PageManager.GetInstance();
            SetInitialPageList();
        }




        // -------------------------------------------------------
        // ** Properties **
        //
        internal List<WizardPages.Page> WizardPages
        {
            get { return wizardPages; }
            set { wizardPages = value; }
        }
        internal WizardDataBase WizardData
        {
            get { return wizardData; }
            set { wizardData = value; }
        }



        // -------------------------------------------------------
        // ** Public Methods **
        //

        /// <summary>
        /// This function sets the initial page list. This may be overridden by derived classes to do something else.
        /// </summary>
        internal virtual void SetInitialPageList()
        {
        }

        /// <summary>
        /// This function updates the page values assuming that the current page was the
        /// page that generated the button event.
        /// </summary>
        internal virtual void UpdatePage(int currPageIndex, WizardButtons generatingButton)
        {
            // Each button maps to a single Do* hook; combined flag values and unknown values fall
            // through to the default and change nothing.
            switch (generatingButton)
            {
                case WizardButtons.None:
                case WizardButtons.Cancel:
                    return;

                case WizardButtons.Back:
                    DoBack(currPageIndex);
                    break;

                case WizardButtons.Finish:
                    DoFinish(currPageIndex);
                    break;

                case WizardButtons.Restart:
                    DoRestart(currPageIndex);
                    break;

                case WizardButtons.Next:
                case WizardButtons.Commit:
                    DoNext(currPageIndex);
                    break;

                // Combined button flags are listed here only to make clear that they are ignored
                // instead of being handled as one of their parts.
                case WizardButtons.Back | WizardButtons.Next:
                case WizardButtons.Back | WizardButtons.Finish:
                case WizardButtons.Next | WizardButtons.Finish:
                case WizardButtons.Back | WizardButtons.Next | WizardButtons.Finish:
                default:
                    return;
            }
        }

        internal virtual void DoNext(int currPageIndex)
        {
        }

        internal virtual void DoBack(int currPageIndex)
        {
        }
        internal virtual void DoFinish(int currPageIndex)
        {
        }
        internal virtual void DoRestart(int currPageIndex)
        {
        }

        /// <summary>
        /// Finds out if this wizard class will no longer handle any page switching. This means that it
        /// tells the main wizard class to update to the next provider class.
        /// </summary>
        internal virtual bool DoProvidersNeedSwitching(int currPageIndex, WizardButtons generatingButton)
        {
            return false;
        }

        /// <summary>
        /// This function checks to see if this page requires the loading of a new page list.
        /// If the childClass handles the loading of new pages then they should override this function.
        /// </summary>
        internal virtual bool DoPageListsNeedSwitching(int currPageIndex)
        {
            bool res = false;
            // Throws if WizardPages is still null or the index is out of range, which is the case
            // when a derived class never sets a list.
            if (WizardPages[currPageIndex].IsBranchingPage)
            {
                res = true;
            }
            return res;
        }

        /// <summary>
        /// This function returns the new provider class type and is used if the old provider class needs to change.
        /// If no change is needed, just return null;
        /// </summary>
        internal virtual Type GetNewPageListProviderType(int currPageIndex, WizardButtons generatingButton)
        {
            // The base always returns the intro provider, so a derived class that should not
            // switch providers has to override this and return null.
            return typeof(PageListProviderIntro);
        }

    }
}
