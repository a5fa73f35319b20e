using System;
using System.ComponentModel;
using System.Windows.Forms;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;


namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    // Our event arguments
    public class WizardEventArgs : CancelEventArgs
    {
        #region Internal Properties

        /// <summary>
        /// WizardEventArgs derives from CancelEventArgs, so handlers also receive a Cancel flag.
        /// GeneratingButton stays None unless a button sets it.
        /// </summary>
        internal WizardButtons GeneratingButton
        {
            get
            {
                return this.generatingButton;
            }
            set
            {
                this.generatingButton = value;
            }
        }

        /// <summary>
        /// Pages are named by their control Type, not by an instance. The value is null until set.
        /// </summary>
        internal Type NewPage
        {
            get
            {
                return this.newPage;
            }
            set
            {
                this.newPage = value;
            }
        }

        /// <summary>
        /// Null unless set, and it follows the same Type convention as NewPage.
        /// </summary>
        internal Type FailedPage
        {
            get
            {
                return this.failedPage;
            }
            set
            {
                this.failedPage = value;
            }
        }

        #endregion

        #region Private Fields

        // The button that triggered the event
        private WizardButtons generatingButton = WizardButtons.None;

        // Page to go to from an event
        private Type newPage = null;

        // Page to go to when failing
        private Type failedPage = null;
        #endregion


    }

    // An object to hold information about a page in the wizard
    [Serializable]
    internal class Page
    {
        #region Internal Properties

        // The user control for the page as a type
        internal Type PageType
        {
            get
            {
                return this.pageType;
            }
            set
            {
                this.pageType = value;
            }
        }

        // The text to display in the list of steps
        internal string StepText
        {
            get
            {
                return this.stepText;
            }
            set
            {
                this.stepText = value;
            }
        }

        // Tells whether the page should appear in the low left pending
        internal bool IsPendingPage
        {
            get
            {
                return this.isPendingPage;
            }
            set
            {
                // Setting this to true overwrites StepText with the pending text, and setting it
                // to false does not restore the old text. A StepText assigned afterwards replaces
                // the pending text.
                this.isPendingPage = value;

                if (this.isPendingPage)
                {
                    this.StepText = Resources.Wizard_Step_Pending;
                }
            }
        }

        // Tells whether the page is the last page
        internal bool IsLastPage
        {
            get
            {
                return this.isLastPage;
            }
            set
            {
                this.isLastPage = value;
            }
        }

        // Tells whether the page branches to another wizard page
        internal bool IsBranchingPage
        {
            get
            {
                return this.isBranchingPage;
            }
            set
            {
                this.isBranchingPage = value;
            }
        }
        #endregion

        #region Private Fields

        // The system type for the wizard page (user control)
        private Type pageType = null;

        // The text displayed in the list of steps
        private string stepText = String.Empty;

        // Is it a pending page?
        private bool isPendingPage = false;

        // Is it a last page (i.e. finish page)
        private bool isLastPage = false;


        // Is it a branching page - meaning that it will go to another wizard page
        private bool isBranchingPage = false;
        #endregion
    }
}
