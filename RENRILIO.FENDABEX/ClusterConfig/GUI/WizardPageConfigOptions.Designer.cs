namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    partial class WizardPageConfigOptions
    {
        #region Members and Private Properties
        private const int verticalControlGap = 23;

        private System.Windows.Forms.Label labelOption;
        private System.Windows.Forms.RadioButton radioButtonUninstall;
        private System.Windows.Forms.RadioButton radioButtonInstall;
        private System.Windows.Forms.RadioButton radioButtonInstallIPLess;
        private System.Windows.Forms.RadioButton radioButtonAdd;
        private System.Windows.Forms.RadioButton radioButtonDisplay;
        private System.Windows.Forms.ToolTip toolTipOptions;
        private System.Windows.Forms.ErrorProvider errorProviderInstallWhenDirty;
        private System.Windows.Forms.ErrorProvider errorProviderAddWhenDirty;
        private System.Windows.Forms.RadioButton radioButtonInstallOther;
        private System.Windows.Forms.RadioButton radioButtonUnInstallOther;
        private System.Windows.Forms.RadioButton radioButtonSubStorageTypeSMB;
        private System.Windows.Forms.RadioButton radioButtonSubStorageTypeCSV;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components = null;
        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelOption = new System.Windows.Forms.Label();
            this.radioButtonUninstall = new System.Windows.Forms.RadioButton();
            this.radioButtonInstall = new System.Windows.Forms.RadioButton();
            this.radioButtonInstallIPLess = new System.Windows.Forms.RadioButton();
            this.radioButtonAdd = new System.Windows.Forms.RadioButton();
            this.radioButtonDisplay = new System.Windows.Forms.RadioButton();
            this.toolTipOptions = new System.Windows.Forms.ToolTip(this.components);
            this.errorProviderInstallWhenDirty = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderAddWhenDirty = new System.Windows.Forms.ErrorProvider(this.components);
            this.radioButtonInstallOther = new System.Windows.Forms.RadioButton();
            this.radioButtonUnInstallOther = new System.Windows.Forms.RadioButton();
            this.radioButtonSubStorageTypeCSV = new System.Windows.Forms.RadioButton();
            this.radioButtonSubStorageTypeSMB = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderInstallWhenDirty)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderAddWhenDirty)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
            this.LabelPageTitle.Size = new System.Drawing.Size(564, 35);
            this.LabelPageTitle.TabIndex = 0;
            this.LabelPageTitle.Text = "<configuration options title goes here>";
            // 
            // LabelPageDescription
            // 
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageDescription.Location = new System.Drawing.Point(14, 40);
            this.LabelPageDescription.Size = new System.Drawing.Size(564, 20);
            this.LabelPageDescription.TabIndex = 1;
            this.LabelPageDescription.Text = "";
            // 
            // labelOption
            // 
            this.labelOption.Location = new System.Drawing.Point(22, 80);
            this.labelOption.Name = "labelOption";
            this.labelOption.Size = new System.Drawing.Size(556, 37);
            this.labelOption.TabIndex = 2;
            this.labelOption.Text = "Select the operation to perform for the {0} on the {1} cluster:";
            this.labelOption.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // radioButtonUninstall
            // 
            this.radioButtonUninstall.AutoSize = true;
            this.radioButtonUninstall.Location = new System.Drawing.Point(43, 216);
            this.radioButtonUninstall.Name = "radioButtonUninstall";
            this.radioButtonUninstall.Size = new System.Drawing.Size(196, 17);
            this.radioButtonUninstall.TabIndex = 6;
            this.radioButtonUninstall.Text = "Remove the {0} client from all nodes";
            this.radioButtonUninstall.UseVisualStyleBackColor = true;
            this.radioButtonUninstall.Visible = false;
            // 
            // radioButtonInstall
            // 
            this.radioButtonInstall.AutoSize = true;
            this.radioButtonInstall.Location = new System.Drawing.Point(43, 123);
            this.radioButtonInstall.Name = "radioButtonInstall";
            this.radioButtonInstall.Size = new System.Drawing.Size(221, 17);
            this.radioButtonInstall.TabIndex = 3;
            this.radioButtonInstall.Text = "Configure a new {0} client{1} for all nodes";
            this.radioButtonInstall.UseVisualStyleBackColor = true;
            this.radioButtonInstall.Visible = false;
            // 
            // radioButtonInstallIPLess
            // 
            this.radioButtonInstallIPLess.AutoSize = true;
            this.radioButtonInstallIPLess.Location = new System.Drawing.Point(43, 250);
            this.radioButtonInstallIPLess.Name = "radioButtonInstallIPLess";
            this.radioButtonInstallIPLess.Size = new System.Drawing.Size(262, 17);
            this.radioButtonInstallIPLess.TabIndex = 7;
            this.radioButtonInstallIPLess.Text = "Configure new node as proxy for {1}";
            this.radioButtonInstallIPLess.UseVisualStyleBackColor = true;
            this.radioButtonInstallIPLess.Visible = false;
            // 
            // radioButtonAdd
            // 
            this.radioButtonAdd.AutoSize = true;
            this.radioButtonAdd.Location = new System.Drawing.Point(43, 169);
            this.radioButtonAdd.Name = "radioButtonAdd";
            this.radioButtonAdd.Size = new System.Drawing.Size(312, 17);
            this.radioButtonAdd.TabIndex = 4;
            this.radioButtonAdd.Text = "Configure new nodes with the existing {0} client configuration";
            this.radioButtonAdd.UseVisualStyleBackColor = true;
            this.radioButtonAdd.Visible = false;
            // 
            // radioButtonDisplay
            // 
            this.radioButtonDisplay.AutoSize = true;
            this.radioButtonDisplay.Location = new System.Drawing.Point(43, 193);
            this.radioButtonDisplay.Name = "radioButtonDisplay";
            this.radioButtonDisplay.Size = new System.Drawing.Size(213, 17);
            this.radioButtonDisplay.TabIndex = 5;
            this.radioButtonDisplay.Text = "View the existing {0} client configuration";
            this.radioButtonDisplay.UseVisualStyleBackColor = true;
            this.radioButtonDisplay.Visible = false;
            // 
            // toolTipOptions
            // 
            this.toolTipOptions.ShowAlways = true;
            // 
            // errorProviderInstallWhenDirty
            // 
            this.errorProviderInstallWhenDirty.ContainerControl = this;
            // 
            // errorProviderAddWhenDirty
            // 
            this.errorProviderAddWhenDirty.ContainerControl = this;
            // 
            // radioButtonInstallOther
            // 
            this.radioButtonInstallOther.AutoSize = true;
            this.radioButtonInstallOther.Location = new System.Drawing.Point(43,146); 
            this.radioButtonInstallOther.Name = "radioButtonInstallOther";
            this.radioButtonInstallOther.Size = new System.Drawing.Size(221, 17);
            this.radioButtonInstallOther.TabIndex = 8;
            this.radioButtonInstallOther.Text = "Configure a new {0} client{1} for all nodes";
            this.radioButtonInstallOther.UseVisualStyleBackColor = true;
            this.radioButtonInstallOther.Visible = false;
            this.radioButtonInstallOther.CheckedChanged += new System.EventHandler(this.radioButtonInstallOther_CheckedChanged);
            // 
            // radioButtonUnInstallOther
            // 
            this.radioButtonUnInstallOther.AutoSize = true;
            this.radioButtonUnInstallOther.Location = new System.Drawing.Point(43, 239);
            this.radioButtonUnInstallOther.Name = "radioButtonUnInstallOther";
            this.radioButtonUnInstallOther.Size = new System.Drawing.Size(196, 17);
            this.radioButtonUnInstallOther.TabIndex = 9;
            this.radioButtonUnInstallOther.TabStop = true;
            this.radioButtonUnInstallOther.Text = "Remove the {0} client from all nodes";
            this.radioButtonUnInstallOther.UseVisualStyleBackColor = true;
            this.radioButtonUnInstallOther.Visible = false;
            // 
            // radioButtonSubStorageTypeCSV
            // 
            this.radioButtonSubStorageTypeCSV.AutoSize = true;
            this.radioButtonSubStorageTypeCSV.Checked = true;
            this.radioButtonSubStorageTypeCSV.Enabled = false;
            this.radioButtonSubStorageTypeCSV.Location = new System.Drawing.Point(97, 28);
            this.radioButtonSubStorageTypeCSV.Name = "radioButtonSubStorageTypeCSV";
            this.radioButtonSubStorageTypeCSV.Size = new System.Drawing.Size(46, 17);
            this.radioButtonSubStorageTypeCSV.TabIndex = 10;
            this.radioButtonSubStorageTypeCSV.TabStop = true;
            this.radioButtonSubStorageTypeCSV.Text = "CSV";
            this.radioButtonSubStorageTypeCSV.UseVisualStyleBackColor = true;
            this.radioButtonSubStorageTypeCSV.CheckedChanged += new System.EventHandler(this.radioButtonSubStorageTypeCSV_CheckedChanged);
            // 
            // radioButtonSubStorageTypeSMB
            // 
            this.radioButtonSubStorageTypeSMB.AutoSize = true;
            this.radioButtonSubStorageTypeSMB.Enabled = false;
            this.radioButtonSubStorageTypeSMB.Location = new System.Drawing.Point(97, 50);
            this.radioButtonSubStorageTypeSMB.Name = "radioButtonSubStorageTypeSMB";
            this.radioButtonSubStorageTypeSMB.Size = new System.Drawing.Size(48, 17);
            this.radioButtonSubStorageTypeSMB.TabIndex = 11;
            this.radioButtonSubStorageTypeSMB.TabStop = true;
            this.radioButtonSubStorageTypeSMB.Text = "SMB";
            this.radioButtonSubStorageTypeCSV.UseVisualStyleBackColor = true;
            this.radioButtonSubStorageTypeSMB.CheckedChanged += new System.EventHandler(this.radioButtonSubStorageTypeSMB_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.radioButtonSubStorageTypeSMB);
            this.groupBox1.Controls.Add(this.radioButtonSubStorageTypeCSV);
            this.groupBox1.Location = new System.Drawing.Point(25, 273); 
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(200, 73); 
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Storage Type:";
            // 
            // WizardPageConfigOptions
            // 
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.radioButtonUnInstallOther);
            this.Controls.Add(this.radioButtonInstallOther);
            this.Controls.Add(this.radioButtonDisplay);
            this.Controls.Add(this.radioButtonAdd);
            this.Controls.Add(this.labelOption);
            this.Controls.Add(this.radioButtonUninstall);
            this.Controls.Add(this.radioButtonInstall);
            this.Controls.Add(this.radioButtonInstallIPLess);
            this.Name = "WizardPageConfigOptions";
            this.Size = new System.Drawing.Size(592, 349); 
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.radioButtonInstall, 0);
            this.Controls.SetChildIndex(this.radioButtonInstallIPLess, 0);
            this.Controls.SetChildIndex(this.radioButtonUninstall, 0);
            this.Controls.SetChildIndex(this.labelOption, 0);
            this.Controls.SetChildIndex(this.radioButtonAdd, 0);
            this.Controls.SetChildIndex(this.radioButtonDisplay, 0);
            this.Controls.SetChildIndex(this.radioButtonInstallOther, 0);
            this.Controls.SetChildIndex(this.radioButtonUnInstallOther, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderInstallWhenDirty)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderAddWhenDirty)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
