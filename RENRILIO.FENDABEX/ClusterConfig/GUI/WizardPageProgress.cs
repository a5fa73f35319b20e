using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    // Page where we do the grand finale of the process which can take time
    internal partial class WizardPageProgress : ClusterConfigPageBase
    {
        public WizardPageProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returning null makes SummaryControl skip this page.
        /// </summary>
        public override IList<SummarizableEntry> GetSummaryInfo()
        {
            // No summary info
            return null;
        }


        internal override void LoadPage()
        {
            base.LoadPage();

            // Status events may arrive on a worker thread; the handler hands them to the UI
            // thread.
            ClusterConfigWizard.StatusData.statusChanged += new StatusData.StatusChangedEventHandler(StatusData_statusChanged);

            this.toolTipProgress.SetToolTip(this.textBoxStatus, Resources.Wizard_Progress_toolTipProgress_ToolTip);
        }

        // Called when ABOUT to make the page visible
        internal override void PageSetActive(WizardEventArgs e)
        {
            base.PageSetActive(e);

            // We don't leave any description text here since the information is displayed lower on the page
            this.DescriptionText = String.Empty;

            // Disable forward AND backward buttons during the process
            Wizard.WizardButtons = WizardButtons.None;
            
            // PageDeactivate restores the default cursor.
            Cursor.Current = Cursors.WaitCursor;

        }

        internal override void PageDeactivate(WizardEventArgs wizEventArgs)
        {
            base.PageDeactivate(wizEventArgs);
            Cursor.Current = Cursors.Default;
        }

        // Updates the status line in a thread safe way
        private void UpdateStatusText(string statusText)
        {
            // Invoke blocks the raising thread until the UI thread applies the text, so the UI
            // thread must not wait on that thread. It also throws if the page has no window handle
            // yet.
            this.Invoke(new MethodInvoker(delegate() { this.textBoxStatus.Text = statusText; }));
        }

        // A statusData object's delegate
        private void StatusData_statusChanged(StatusData statusData)
        {
            // Note: It's neccessary to use this.Invoke() in the UpdateStatusText method
            // to safely update controls from another thread.
            UpdateStatusText(statusData.StatusText);
        }
    }
}
