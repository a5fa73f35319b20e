namespace RENRILIO.FENDABEX.ClusterConfig.GUI {
    partial class WizardPageResult {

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
            this.labelResults = new System.Windows.Forms.Label();
            this.listBoxResults = new System.Windows.Forms.ListBox();
            this.buttonViewReport = new System.Windows.Forms.Button();
            this.buttonViewAvAgentLog = new System.Windows.Forms.Button();
            this.toolTipResults = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBoxResult = new System.Windows.Forms.PictureBox();
            this.buttonWizardLog = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxResult)).BeginInit();
            this.SuspendLayout();
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Location = new System.Drawing.Point(90, 14);
            this.LabelPageTitle.Size = new System.Drawing.Size(412, 48);
            this.LabelPageTitle.TabIndex = 0;
            this.LabelPageTitle.Text = "Result Title Goes Here - Set At Runtime";
            // 
            // LabelPageDescription
            // 
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageDescription.Location = new System.Drawing.Point(14, 60);
            this.LabelPageDescription.Size = new System.Drawing.Size(412, 20);
            this.LabelPageDescription.TabIndex = 1;
            this.LabelPageDescription.Text = "";
            // 
            // labelResults
            // 
            this.labelResults.AutoSize = true;
            this.labelResults.Location = new System.Drawing.Point(16, 84);
            this.labelResults.Name = "labelResults";
            this.labelResults.Size = new System.Drawing.Size(139, 13);
            this.labelResults.TabIndex = 2;
            this.labelResults.Text = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Wizard_ResultsPage_labelResults;
            // 
            // listBoxResults
            // 
            this.listBoxResults.FormattingEnabled = true;
            this.listBoxResults.HorizontalExtent = 900;
            this.listBoxResults.HorizontalScrollbar = true;
            this.listBoxResults.Location = new System.Drawing.Point(19, 101);
            this.listBoxResults.Name = "listBoxResults";
            this.listBoxResults.Size = new System.Drawing.Size(426, 225);
            this.listBoxResults.TabIndex = 3;
            // 
            // buttonViewReport
            // 
            this.buttonViewReport.Location = new System.Drawing.Point(451, 130);
            this.buttonViewReport.Name = "buttonViewReport";
            this.buttonViewReport.Size = new System.Drawing.Size(127, 23);
            this.buttonViewReport.TabIndex = 5;
            this.buttonViewReport.Text = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Wizard_ResultsPage_buttonViewReport;
            this.buttonViewReport.UseVisualStyleBackColor = true;
            this.buttonViewReport.Click += new System.EventHandler(this.buttonViewReport_Click);
            // 
            // buttonViewAvAgentLog
            // 
            this.buttonViewAvAgentLog.Location = new System.Drawing.Point(451, 159);
            this.buttonViewAvAgentLog.Name = "buttonViewAvAgentLog";
            this.buttonViewAvAgentLog.Size = new System.Drawing.Size(127, 23);
            this.buttonViewAvAgentLog.TabIndex = 6;
            this.buttonViewAvAgentLog.Text = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Wizard_ResultsPage_buttonViewAvAgentLog;
            this.buttonViewAvAgentLog.UseVisualStyleBackColor = true;
            this.buttonViewAvAgentLog.Click += new System.EventHandler(this.buttonViewAvAgentLog_Click);
            // 
            // pictureBoxResult
            // 
            this.pictureBoxResult.InitialImage = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Checkmark_48x48;
            this.pictureBoxResult.Location = new System.Drawing.Point(19, 14);
            this.pictureBoxResult.Name = "pictureBoxResult";
            this.pictureBoxResult.Size = new System.Drawing.Size(48, 48);
            this.pictureBoxResult.TabIndex = 6;
            this.pictureBoxResult.TabStop = false;
            // 
            // buttonWizardLog
            // 
            this.buttonWizardLog.Location = new System.Drawing.Point(451, 101);
            this.buttonWizardLog.Name = "buttonWizardLog";
            this.buttonWizardLog.Size = new System.Drawing.Size(127, 23);
            this.buttonWizardLog.TabIndex = 4;
            this.buttonWizardLog.Text = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Wizard_ResultsPage_buttonWizardLog;
            this.buttonWizardLog.UseVisualStyleBackColor = true;
            this.buttonWizardLog.Click += new System.EventHandler(this.buttonWizardLog_Click);
            // 
            // WizardPageResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.buttonWizardLog);
            this.Controls.Add(this.pictureBoxResult);
            this.Controls.Add(this.buttonViewAvAgentLog);
            this.Controls.Add(this.buttonViewReport);
            this.Controls.Add(this.labelResults);
            this.Controls.Add(this.listBoxResults);
            this.Name = "WizardPageResult";
            this.Size = new System.Drawing.Size(592, 349);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.listBoxResults, 0);
            this.Controls.SetChildIndex(this.labelResults, 0);
            this.Controls.SetChildIndex(this.buttonViewReport, 0);
            this.Controls.SetChildIndex(this.buttonViewAvAgentLog, 0);
            this.Controls.SetChildIndex(this.pictureBoxResult, 0);
            this.Controls.SetChildIndex(this.buttonWizardLog, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxResult)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelResults;
        private System.Windows.Forms.ListBox listBoxResults;
        private System.Windows.Forms.Button buttonViewReport;
        private System.Windows.Forms.Button buttonViewAvAgentLog;
        private System.Windows.Forms.ToolTip toolTipResults;
        private System.Windows.Forms.PictureBox pictureBoxResult;
        private System.Windows.Forms.Button buttonWizardLog;






    }
}
