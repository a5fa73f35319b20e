using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Wrapper class that overrides generic handlers in the wizard page base to handle the ClusterConfigWizard Data.
    /// </summary>
    internal class ClusterConfigPageBase : WizardPageBase
    {
        #region #1 Member Variables

        /// <summary>
        /// Stays null until a wizard is assigned and WizardIsSet has run.
        /// </summary>
        private ClusterConfigWizardData wizardData = null;                   // Stores the settings collected by the wizard

        private IContainer components = null;                                //Required for the GUI designer in Visual Studio

        #endregion

        #region #2 Constructors / Destructor
        /// <summary>
        /// Default constructor -- only used by the VisualStudio GUI
        /// </summary>
        public ClusterConfigPageBase()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for pages specific to this wizard, i.e. the derived versions from this class.
        /// </summary>
        /// <param name="titleText">Text at top of page 1 (big & bold). Only needed for pages where the 
        ///                         titleText differs for different circumstances.</param>
        /// <param name="descText">Text at top of page 1 explaining details. Only needed for pages 
        ///                        where the descText differs for different circumstances.</param>
        internal ClusterConfigPageBase(string titleText, string descText) : base(titleText, descText)
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        #endregion

        #region #3 Properties

        /// <summary>
        /// This hides the base Wizard with a typed getter. The cast throws if the page was given a
        /// wizard that is not a ClusterConfigWizard. Assign the wizard through the base type.
        /// </summary>
        internal ClusterConfigWizard Wizard
        {
            get { return (ClusterConfigWizard)base.Wizard; }
        }

        internal ClusterConfigWizardData WizardData
        {
            get { return this.wizardData; }
        }

        #endregion

        #region #4 Protected/Private methods

        internal override void WizardIsSet()
        {
            // The data is cached once per assignment. The cast throws if the wizard's data is not
            // ClusterConfigWizardData.
            this.wizardData = (ClusterConfigWizardData)base.Wizard.WizardsData;
        }

        internal override void LoadPage()
        {
            // Base loading runs first, then the virtual-client-type settings, then the plug-in
            // settings, so plug-in settings can build on the client-type ones.
            base.LoadPage();

            this.SetVirtualClientTypeSpecificSettings();
            this.SetPlugInSpecificSettings();
        }

        protected override void SetPageTitleAndDescription()
        {
            // A ClusterConfigWizard specific version only using the Wizard Steps for the headers and footers, no Page-specific
            // text is displayed.
            this.TitleText = Wizard.WizardStepControl.WizardStepText;
            // Constructor title and description text are ignored here. The title always comes from
            // the current wizard step, and the description is cleared.
            this.DescriptionText = String.Empty;
        }

        protected virtual void SetVirtualClientTypeSpecificSettings()
        {
            
        }

        protected virtual void SetPlugInSpecificSettings()
        {
            
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ClusterConfigPageBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "ClusterConfigPageBase";
            this.ResumeLayout(false);

        }

        #endregion

    }
}
