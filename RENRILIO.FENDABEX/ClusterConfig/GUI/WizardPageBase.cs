using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{

    /// <summary>
    /// A class that implements generic page functionality of a wizard. This class does not contain specific 
    /// ClusterConfiguration code.
    /// </summary>
    internal class WizardPageBase : UserControl, ISummarizable
    {
        #region #1 Protected Data Members

        /// <summary>
        /// Bold text label that appears at the top of the page.
        /// </summary>
        protected System.Windows.Forms.Label LabelPageTitle;
        /// <summary>
        /// Text label that appears below the page title at the top of the page.
        /// </summary>
        protected System.Windows.Forms.Label LabelPageDescription;

        /// <summary>
        /// Assigned only through the Wizard property, which then calls WizardIsSet. PageSetActive
        /// and SetPageTitleAndDescription dereference it, so a page must have its wizard set before
        /// it is activated.
        /// </summary>
        private WizardBase parentWizard = null; // The wizard associated with this page.   
        private string titleText = String.Empty;       // The text displayed at the top of the wizard page.
        private string descriptionText = String.Empty; // The text displayed underneath the titleText.
        private System.ComponentModel.IContainer components = null; //Required for the GUI designer in Visual Studio

        #endregion
        #region #2 Constructors 

        /// <summary>
        /// Default constructor for the wizard page.  This is only used by the Visual Studio designer -- the
        /// parameterized constructor is the real one.
        /// </summary>
        public WizardPageBase()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for the wizard page
        /// </summary>
        /// <param name="titleText">Large Bold Text at the top of the page. </param>
        /// <param name="descText">Text just below the title text.  </param>
        internal WizardPageBase(string titleText, string descText)
        {
            // Only the fields are stored here because the labels do not exist until
            // InitializeComponent runs. SetPageTitleAndDescription copies these values into the
            // labels later.
            this.titleText = titleText;
            this.descriptionText = descText;

            this.Font = SystemFonts.DialogFont;
            // Change the font of all controls on the page to match the wizard window font.
            foreach (Control aControl in this.Controls)
            {
                aControl.Font = this.Font;
            }

            // Required for Windows Form Designer support
            InitializeComponent();
        }

        #endregion

        #region #3 Properties

        /// <summary>
        /// The text that appears at the top of the page
        /// </summary>
        internal string TitleText
        {
            get { return titleText; }
            set
            {
                this.titleText = value;
                this.LabelPageTitle.Text = titleText;
            }
        }

        /// <summary>
        /// The text that appears just below the title at the top of the page.
        /// </summary>
        internal string DescriptionText
        {
            get { return descriptionText; }
            set
            {
                this.descriptionText = value;
                this.LabelPageDescription.Text = descriptionText;
            }
        }

        /// <summary>
        /// The wizard associated with this page.
        /// </summary>
        internal WizardBase Wizard
        {
            get { return parentWizard; }
            set
            {
                parentWizard = value;
                // The field is assigned first so that overrides of WizardIsSet can already read
                // Wizard.
                this.WizardIsSet();
            }
        }

        #endregion

        #region #4 Public / Internal methods

        /// <summary>
        /// The base returns null, not an empty list, so callers must check for null before using
        /// the summary.
        /// </summary>
        public virtual IList<SummarizableEntry> GetSummaryInfo()
        {
            return null;
        }

        public string OptionIndent
        {
            // Five spaces, used to indent option lines under their heading in the summary text.
            get { return "     "; }
        }

        public string NewLine
        {
            get { return Environment.NewLine; }
        }

        #endregion

        #region #5 Virtual and Override methods

        internal virtual void WizardIsSet()
        {
            // Do any post-processing necessary after the ClusterConfigWizard has been set for the page.
        }

        /// <summary>
        /// Take the data from the change set and push it into the UI elements to display to the user.
        /// </summary>
        internal virtual void SetDataToUIElements()
        {
        }

        internal virtual void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
        }

        /// <summary>
        /// This is the chance for the page to validate any resources.
        /// </summary>
        internal virtual bool ValidatePage()
        {
            return true;
        }

        internal virtual void OnQuerySetActive(WizardBase sender, WizardEventArgs e)
        {
        }

        internal virtual void OnQueryBack(WizardBase sender, WizardEventArgs e)
        {
        }

        internal virtual void OnQueryNext(WizardBase sender, WizardEventArgs e)
        {
        }

        internal virtual void OnQueryFinish(WizardBase sender, WizardEventArgs e)
        {
        }

        internal virtual void OnQueryCommit(WizardBase sender, WizardEventArgs e)
        {
        }

        internal virtual void OnQueryCancel(WizardBase sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// The order matters. The UI is filled from the data first, so the enabling step sees the
        /// loaded selections. The buttons are set last, so an override that calls this base method
        /// and then changes the buttons keeps its own setting.
        /// </summary>
        internal virtual void PageSetActive(WizardEventArgs e)
        {
            this.SetDataToUIElements();
            this.SetPageTitleAndDescription();
            this.EnableAccordingToCurrentSelections();
            this.Wizard.WizardButtons = WizardButtons.Back | WizardButtons.Next | WizardButtons.Cancel;
        }

        protected virtual void EnableAccordingToCurrentSelections()
        {
            
        }

        /// <summary>
        /// Deactivating writes the UI back into the data, so leaving the page in either direction
        /// keeps what the user entered.
        /// </summary>
        internal virtual void PageDeactivate(WizardEventArgs wizEventArgs)
        {
            this.SetUIElementsToData(wizEventArgs);
        }

        /// <summary>
        /// On some pages, the values for the back, next, cancel, etc. buttons is changeable.
        /// </summary>
        internal virtual void SetButtonsText()
        {
        }

        /// <summary>
        /// Nice place for child classes to override and do their own post-processing.
        /// </summary>
        internal virtual void LoadPage()
        {
        }

        /// <summary>
        /// Nice place for child classes to override and do their own post-processing.
        /// </summary>
        internal virtual void UnloadPage()
        {
        }

        /// <summary>
        /// Child classes may need to override this to not have anything and prefer a plugin list over
        /// the LabelPageTitle and LabelPageDescription.
        /// </summary>
        protected virtual void SetPageTitleAndDescription()
        {
            // This re-applies the title stored by the constructor, which could not be written to
            // the label at that time. An empty title leaves the label text unchanged.
            if (!String.IsNullOrEmpty(titleText)) // Check if we set a specific title in constructor
            {
                this.TitleText = titleText;
            }

            // Next generate descriptionText based on wizard step string
            string wizStep = this.Wizard.WizardStepControl.WizardStepText;
            if (!string.IsNullOrEmpty(descriptionText)) // Check if we set a specific desciption in constructor
            {
                this.DescriptionText = descriptionText;
            }
            else if (!string.IsNullOrEmpty(wizStep)) // Otherwise generate it from wizard title
            {
                // When no description was given, the step text plus a colon is used. For example,
                // the step "Network" gives "Network:".
                this.DescriptionText = wizStep + ":";
            }
            else
            {
                this.DescriptionText = String.Empty;
            }
        }
        #endregion

        #region #6 Events

        private void WizardPageBase_Load(object sender, System.EventArgs e)
        {
            // LoadPage is skipped in the designer, where no wizard or wizard data exists for
            // overrides to use.
            if (!base.DesignMode)
            {
                this.LoadPage();
            }
        }

        private void WizardPageBase_Resize(object sender, System.EventArgs e)
        {
            int leftPosition = this.LabelPageTitle.Left;
            // This keeps equal margins on the left and right. For example, Width 202 with Left 14
            // gives label widths of 202 - 28 = 174.
            this.LabelPageTitle.Size = new Size(this.Width - 2 * leftPosition, this.LabelPageTitle.Height);
            this.LabelPageDescription.Size = new Size(this.Width - 2 * leftPosition, this.LabelPageDescription.Height);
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

        /// <summary>
        /// Required method for Windows Form Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.LabelPageDescription = new System.Windows.Forms.Label();
            this.LabelPageTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // LabelPageDescription
            // 
            this.LabelPageDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageDescription.Location = new System.Drawing.Point(14, 17);
            this.LabelPageDescription.Name = "LabelPageDescription";
            this.LabelPageDescription.Size = new System.Drawing.Size(170, 29);
            this.LabelPageDescription.TabIndex = 6;
            this.LabelPageDescription.Text = "Page Description";
            this.LabelPageDescription.Visible = false;
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Location = new System.Drawing.Point(14, 3);
            this.LabelPageTitle.Name = "LabelPageTitle";
            this.LabelPageTitle.Size = new System.Drawing.Size(170, 14);
            this.LabelPageTitle.TabIndex = 5;
            this.LabelPageTitle.Text = "Page Title";
            // 
            // WizardPageBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.LabelPageDescription);
            this.Controls.Add(this.LabelPageTitle);
            this.Name = "WizardPageBase";
            this.Size = new System.Drawing.Size(202, 150);
            this.Load += new System.EventHandler(this.WizardPageBase_Load);
            this.Resize += new System.EventHandler(this.WizardPageBase_Resize);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
