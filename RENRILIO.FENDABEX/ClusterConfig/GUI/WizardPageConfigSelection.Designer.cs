namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    partial class WizardPageConfigSelection
    {
        private System.Windows.Forms.RadioButton radioButtonInstallRCT;
        private System.Windows.Forms.RadioButton radioButtonTraditional;
		private System.Windows.Forms.RadioButton radioButtonUninstallRCT;
        private System.Windows.Forms.GroupBox groupBoxRCT;
        private System.Windows.Forms.RadioButton radioButtonAddRCT;
        private System.Windows.Forms.RadioButton radioButtonRCT;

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
			this.radioButtonInstallRCT = new System.Windows.Forms.RadioButton();
			this.radioButtonTraditional = new System.Windows.Forms.RadioButton();
			this.radioButtonUninstallRCT = new System.Windows.Forms.RadioButton();
			this.groupBoxRCT = new System.Windows.Forms.GroupBox();
            this.radioButtonAddRCT = new System.Windows.Forms.RadioButton();
			this.radioButtonRCT = new System.Windows.Forms.RadioButton();
			this.groupBoxRCT.SuspendLayout();
			this.SuspendLayout();
			// 
			// LabelPageTitle
			// 
			this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
            this.LabelPageTitle.Size = new System.Drawing.Size(564, 35);
            this.LabelPageTitle.TabIndex = 0;
			this.LabelPageTitle.Text = "Configuration Selection";
			// 
			// LabelPageDescription
			// 
			this.LabelPageDescription.Size = new System.Drawing.Size(564, 29);
			// 
			// radioButtonInstallRCT
			// 
			this.radioButtonInstallRCT.AutoSize = true;
			this.radioButtonInstallRCT.Location = new System.Drawing.Point(6, 19);
			this.radioButtonInstallRCT.Name = "radioButtonInstallRCT";
			this.radioButtonInstallRCT.Size = new System.Drawing.Size(164, 17);
			this.radioButtonInstallRCT.TabIndex = 0;
			this.radioButtonInstallRCT.TabStop = true;
			this.radioButtonInstallRCT.Text = "Configure a new cluster client";
            this.radioButtonInstallRCT.UseVisualStyleBackColor = true;
			// 
			// radioButtonTraditional
			// 
			this.radioButtonTraditional.AutoSize = true;
			this.radioButtonTraditional.Location = new System.Drawing.Point(43, 182);
			this.radioButtonTraditional.Name = "radioButtonTraditional";
			this.radioButtonTraditional.Size = new System.Drawing.Size(139, 17);
			this.radioButtonTraditional.TabIndex = 1;
			this.radioButtonTraditional.TabStop = true;
			this.radioButtonTraditional.Text = "Traditional Configuration";
            this.radioButtonTraditional.UseVisualStyleBackColor = true;
            // 
            // radioButtonUninstallRCT
            // 
            this.radioButtonUninstallRCT.AutoSize = true;
            this.radioButtonUninstallRCT.Location = new System.Drawing.Point(6, 66);
            this.radioButtonUninstallRCT.Name = "radioButtonUninstallRCT";
            this.radioButtonUninstallRCT.Size = new System.Drawing.Size(277, 17);
            this.radioButtonUninstallRCT.TabIndex = 7;
            this.radioButtonUninstallRCT.TabStop = true;
            this.radioButtonUninstallRCT.Text = "Remove the cluster client configuration from all nodes";
            this.radioButtonUninstallRCT.UseVisualStyleBackColor = true;
            // 
            // groupBoxRCT
            // 
            this.groupBoxRCT.Controls.Add(this.radioButtonAddRCT);
            this.groupBoxRCT.Controls.Add(this.radioButtonUninstallRCT);
            this.groupBoxRCT.Controls.Add(this.radioButtonInstallRCT);
            this.groupBoxRCT.Location = new System.Drawing.Point(63, 76);
            this.groupBoxRCT.Name = "groupBoxRCT";
            this.groupBoxRCT.Size = new System.Drawing.Size(412, 100);
            this.groupBoxRCT.TabIndex = 8;
            this.groupBoxRCT.TabStop = false;
            // 
            // radioButtonAddRCT
            // 
            this.radioButtonAddRCT.AutoSize = true;
            this.radioButtonAddRCT.Location = new System.Drawing.Point(6, 43);
            this.radioButtonAddRCT.Name = "radioButtonAddRCT";
            this.radioButtonAddRCT.Size = new System.Drawing.Size(238, 17);
            this.radioButtonAddRCT.TabIndex = 8;
            this.radioButtonAddRCT.TabStop = true;
            this.radioButtonAddRCT.Text = "Modify the existing cluster client configuration";
            this.radioButtonAddRCT.UseVisualStyleBackColor = true;
            // 
            // radioButtonRCT
            // 
            this.radioButtonRCT.AutoSize = true;
            this.radioButtonRCT.Location = new System.Drawing.Point(43, 53);
            this.radioButtonRCT.Name = "radioButtonRCT";
            this.radioButtonRCT.Size = new System.Drawing.Size(246, 17);
            this.radioButtonRCT.TabIndex = 9;
            this.radioButtonRCT.TabStop = true;
            this.radioButtonRCT.Text = "Resilient Change Tracking (RCT) Configuration";
            this.radioButtonRCT.UseVisualStyleBackColor = true;
            this.radioButtonRCT.CheckedChanged += new System.EventHandler(this.radioButtonRCT_CheckedChanged);
            // 
            // WizardPageConfigSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButtonRCT);
            this.Controls.Add(this.groupBoxRCT);
            this.Controls.Add(this.radioButtonTraditional);
            this.Name = "WizardPageConfigSelection";
            this.Size = new System.Drawing.Size(592, 349);
            this.Controls.SetChildIndex(this.radioButtonTraditional, 0);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.groupBoxRCT, 0);
            this.Controls.SetChildIndex(this.radioButtonRCT, 0);
            this.groupBoxRCT.ResumeLayout(false);
            this.groupBoxRCT.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
