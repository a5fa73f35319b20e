namespace RENRILIO.FENDABEX.ClusterConfig.GUI {
    partial class WizardPageSummary {

        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.toolTipSummary = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Size = new System.Drawing.Size(564, 29);
            this.LabelPageTitle.TabIndex = 0;
            this.LabelPageTitle.Text = "Cluster Config Summary - default title";
            // 
            // LabelPageDescription
            // 
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageDescription.Location = new System.Drawing.Point(14, 32);
            this.LabelPageDescription.Size = new System.Drawing.Size(564, 23);
            this.LabelPageDescription.TabIndex = 1;
            // 
            // WizardPageSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "WizardPageSummary";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTipSummary;


    }
}
