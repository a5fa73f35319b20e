namespace RENRILIO.FENDABEX.ClusterConfig.GUI {
    partial class WizardPageSummaryBase {
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.summaryControl = new SummaryControl();
            this.SuspendLayout();
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Size = new System.Drawing.Size(564, 53);
            // 
            // LabelPageDescription
            // 
            this.LabelPageDescription.Location = new System.Drawing.Point(14, 56);
            this.LabelPageDescription.Size = new System.Drawing.Size(564, 22);
            // 
            // summaryControl
            // 
            this.summaryControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.summaryControl.Location = new System.Drawing.Point(0, 77);
            this.summaryControl.Name = "summaryControl";
            this.summaryControl.Size = new System.Drawing.Size(592, 269);
            this.summaryControl.TabIndex = 0;
            // 
            // WizardPageSummaryBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.summaryControl);
            this.Name = "WizardPageSummaryBase";
            this.Size = new System.Drawing.Size(592, 349);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.summaryControl, 0);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
