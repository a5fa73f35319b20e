/*
 * Hosts a SummaryControl for summary pages and rebuilds its contents each time the page becomes
 * active. LoadPage registers the page as the wizard's summary page.
 */
using System;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI {
    internal partial class WizardPageSummaryBase : WizardPageBase 
    {
        private SummaryControl summaryControl;

        public WizardPageSummaryBase() 
        {
            InitializeComponent();
        }

        internal WizardPageSummaryBase(String titleText, String descText)
            : base(titleText, descText) 
        {
            InitializeComponent();
        }

        internal SummaryControl SummaryControl 
        {
            get { return this.summaryControl; }
        }
        internal String GetSummaryInfoText() 
        {
            String summaryInfo = this.SummaryControl.SummaryInfoText;
            return summaryInfo;
        }

        internal override void LoadPage() 
        {
            base.LoadPage();
            Wizard.SummaryPage = this;
        }

        internal override void PageSetActive(WizardEventArgs e) 
        {
            base.PageSetActive(e);
            PopulateSummary();
        }

        /// <summary>
        /// The wizard's page list is refreshed first, then the control is cleared, given those
        /// pages and summarized, so each activation rebuilds the summary.
        /// </summary>
        internal void PopulateSummary() 
        {
            Wizard.SetPagesToSummarize();
            summaryControl.ClearSummary();
            summaryControl.AddSummarizableItems(Wizard.PagesToSummarize);
            summaryControl.Summarize();
        }
    }
}
