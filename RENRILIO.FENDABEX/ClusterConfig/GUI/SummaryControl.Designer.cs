namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal partial class SummaryControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelSummary = new System.Windows.Forms.Label();
            this.summaryRichTextBox = new System.Windows.Forms.RichTextBox();
            this.toolTipSummary = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // labelSummary
            // 
            this.labelSummary.AutoSize = true;
            this.labelSummary.Location = new System.Drawing.Point(16, 4);
            this.labelSummary.Name = "labelSummary";
            this.labelSummary.Size = new System.Drawing.Size(92, 13);
            this.labelSummary.TabIndex = 0;
            this.labelSummary.Text = "Options Summary:";
            // 
            // summaryRichTextBox
            // 
            this.summaryRichTextBox.AcceptsTab = true;
            this.summaryRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.summaryRichTextBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.summaryRichTextBox.CausesValidation = false;
            this.summaryRichTextBox.Cursor = System.Windows.Forms.Cursors.Default;
            this.summaryRichTextBox.Location = new System.Drawing.Point(16, 20);
            this.summaryRichTextBox.Name = "summaryRichTextBox";
            this.summaryRichTextBox.ReadOnly = true;
            this.summaryRichTextBox.Size = new System.Drawing.Size(540, 335);
            this.summaryRichTextBox.TabIndex = 1;
            this.summaryRichTextBox.Text = "";
            this.summaryRichTextBox.WordWrap = false;
            // 
            // SummaryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.summaryRichTextBox);
            this.Controls.Add(this.labelSummary);
            this.Name = "SummaryControl";
            this.Size = new System.Drawing.Size(573, 368);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelSummary;
        private System.Windows.Forms.RichTextBox summaryRichTextBox;
        private System.Windows.Forms.ToolTip toolTipSummary;
    }
}
