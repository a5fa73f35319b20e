namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal partial class WizardPageClientSettings
    {
        private System.Windows.Forms.Label labelGarladexServer;
        private System.Windows.Forms.TextBox textBoxVarDir;
        private System.Windows.Forms.Label labelVarDir;
        private System.Windows.Forms.Button buttonBrowseVarDir;
        private System.Windows.Forms.TextBox textBoxAgentLocalPort;
        private System.Windows.Forms.Label labelAgentLocalPort;
        private System.Windows.Forms.ErrorProvider errorProviderAgentLocalPort;
        private System.Windows.Forms.ErrorProvider errorProviderVarDir;
        private System.Windows.Forms.Button buttonBrowseSysDir;
        private System.Windows.Forms.TextBox textBoxSysDir;
        private System.Windows.Forms.Label labelSysDir;
        private System.Windows.Forms.ErrorProvider errorProviderSysDir;
        private System.Windows.Forms.ComboBox comboBoxAvailableNetworks;
        private System.Windows.Forms.Label labelNetBind;
        private System.Windows.Forms.ToolTip toolTipClientSettings;
        private System.Windows.Forms.Label labelGarladexServerName;
        private System.Windows.Forms.Label labelVarDirNote;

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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelGarladexServer = new System.Windows.Forms.Label();
            this.textBoxVarDir = new System.Windows.Forms.TextBox();
            this.labelVarDir = new System.Windows.Forms.Label();
            this.buttonBrowseVarDir = new System.Windows.Forms.Button();
            this.textBoxAgentLocalPort = new System.Windows.Forms.TextBox();
            this.labelAgentLocalPort = new System.Windows.Forms.Label();
            this.errorProviderAgentLocalPort = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderVarDir = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelSysDir = new System.Windows.Forms.Label();
            this.buttonBrowseSysDir = new System.Windows.Forms.Button();
            this.textBoxSysDir = new System.Windows.Forms.TextBox();
            this.errorProviderSysDir = new System.Windows.Forms.ErrorProvider(this.components);
            this.comboBoxAvailableNetworks = new System.Windows.Forms.ComboBox();
            this.labelNetBind = new System.Windows.Forms.Label();
            this.toolTipClientSettings = new System.Windows.Forms.ToolTip(this.components);
            this.labelGarladexServerName = new System.Windows.Forms.Label();
            this.labelVarDirNote = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderAgentLocalPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderVarDir)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSysDir)).BeginInit();
            this.SuspendLayout();
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
            this.LabelPageTitle.Size = new System.Drawing.Size(564, 29);
            this.LabelPageTitle.TabIndex = 0;
            this.LabelPageTitle.Text = "Client Settings- default title";
            // 
            // LabelPageDescription
            // 
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageDescription.Location = new System.Drawing.Point(14, 53);
            this.LabelPageDescription.Size = new System.Drawing.Size(564, 19);
            this.LabelPageDescription.TabIndex = 1;
            this.LabelPageDescription.Text = "{0} {1} client settings:";
            // 
            // labelGarladexServer
            // 
            this.labelGarladexServer.AutoSize = true;
            this.labelGarladexServer.Location = new System.Drawing.Point(98, 90);
            this.labelGarladexServer.Name = "labelGarladexServer";
            this.labelGarladexServer.Size = new System.Drawing.Size(78, 13);
            this.labelGarladexServer.TabIndex = 2;
            this.labelGarladexServer.Text = "Garladex server:";
            // 
            // textBoxVarDir
            // 
            this.textBoxVarDir.Location = new System.Drawing.Point(192, 168);
            this.textBoxVarDir.Name = "textBoxVarDir";
            this.textBoxVarDir.Size = new System.Drawing.Size(282, 20);
            this.textBoxVarDir.TabIndex = 13;
            // 
            // labelVarDir
            // 
            this.labelVarDir.Location = new System.Drawing.Point(0, 170);
            this.labelVarDir.Name = "labelVarDir";
            this.labelVarDir.Size = new System.Drawing.Size(186, 17);
            this.labelVarDir.TabIndex = 12;
            this.labelVarDir.Text = "{0} client's var directory:";
            this.labelVarDir.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonBrowseVarDir
            // 
            this.buttonBrowseVarDir.Location = new System.Drawing.Point(491, 167);
            this.buttonBrowseVarDir.Name = "buttonBrowseVarDir";
            this.buttonBrowseVarDir.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowseVarDir.TabIndex = 14;
            this.buttonBrowseVarDir.Text = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Browse;
            this.buttonBrowseVarDir.UseVisualStyleBackColor = true;
            this.buttonBrowseVarDir.Click += new System.EventHandler(this.buttonBrowseVarDir_Click);
            // 
            // textBoxAgentLocalPort
            // 
            this.textBoxAgentLocalPort.Location = new System.Drawing.Point(192, 255);
            this.textBoxAgentLocalPort.MaxLength = 5;
            this.textBoxAgentLocalPort.Name = "textBoxAgentLocalPort";
            this.textBoxAgentLocalPort.Size = new System.Drawing.Size(100, 20);
            this.textBoxAgentLocalPort.TabIndex = 19;
            this.textBoxAgentLocalPort.Visible = false;
            this.textBoxAgentLocalPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxAgentLocalPort_KeyPress);
            this.textBoxAgentLocalPort.Validated += new System.EventHandler(this.textBoxAgentLocalPort_Validated);
            // 
            // labelAgentLocalPort
            // 
            this.labelAgentLocalPort.Location = new System.Drawing.Point(24, 259);
            this.labelAgentLocalPort.Name = "labelAgentLocalPort";
            this.labelAgentLocalPort.Size = new System.Drawing.Size(162, 13);
            this.labelAgentLocalPort.TabIndex = 18;
            this.labelAgentLocalPort.Text = "Client local port number:";
            this.labelAgentLocalPort.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.labelAgentLocalPort.Visible = false;
            // 
            // errorProviderAgentLocalPort
            // 
            this.errorProviderAgentLocalPort.ContainerControl = this;
            // 
            // errorProviderVarDir
            // 
            this.errorProviderVarDir.ContainerControl = this;
            // 
            // labelSysDir
            // 
            this.labelSysDir.Location = new System.Drawing.Point(0, 215);
            this.labelSysDir.Name = "labelSysDir";
            this.labelSysDir.Size = new System.Drawing.Size(186, 17);
            this.labelSysDir.TabIndex = 15;
            this.labelSysDir.Text = "Cluster client's SYSDIR directory :";
            this.labelSysDir.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.labelSysDir.Visible = false;
            // 
            // buttonBrowseSysDir
            // 
            this.buttonBrowseSysDir.Location = new System.Drawing.Point(491, 212);
            this.buttonBrowseSysDir.Name = "buttonBrowseSysDir";
            this.buttonBrowseSysDir.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowseSysDir.TabIndex = 17;
            this.buttonBrowseSysDir.Text = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Browse;
            this.buttonBrowseSysDir.UseVisualStyleBackColor = true;
            this.buttonBrowseSysDir.Visible = false;
            this.buttonBrowseSysDir.Click += new System.EventHandler(this.buttonBrowseSysDir_Click);
            // 
            // textBoxSysDir
            // 
            this.textBoxSysDir.Location = new System.Drawing.Point(192, 213);
            this.textBoxSysDir.Name = "textBoxSysDir";
            this.textBoxSysDir.Size = new System.Drawing.Size(282, 20);
            this.textBoxSysDir.TabIndex = 16;
            this.textBoxSysDir.Visible = false;
            // 
            // errorProviderSysDir
            // 
            this.errorProviderSysDir.ContainerControl = this;
            // 
            // comboBoxAvailableNetworks
            // 
            this.comboBoxAvailableNetworks.FormattingEnabled = true;
            this.comboBoxAvailableNetworks.Location = new System.Drawing.Point(192, 126);
            this.comboBoxAvailableNetworks.Name = "comboBoxAvailableNetworks";
            this.comboBoxAvailableNetworks.Size = new System.Drawing.Size(282, 21);
            this.comboBoxAvailableNetworks.TabIndex = 21;
            // 
            // labelNetBind
            // 
            this.labelNetBind.AutoSize = true;
            this.labelNetBind.Location = new System.Drawing.Point(98, 130);
            this.labelNetBind.Name = "labelNetBind";
            this.labelNetBind.Size = new System.Drawing.Size(88, 13);
            this.labelNetBind.TabIndex = 22;
            this.labelNetBind.Text = "Backup network:";
            // 
            // labelGarladexServerName
            // 
            this.labelGarladexServerName.AutoSize = true;
            this.labelGarladexServerName.Location = new System.Drawing.Point(192, 90);
            this.labelGarladexServerName.Name = "labelGarladexServerName";
            this.labelGarladexServerName.Size = new System.Drawing.Size(69, 13);
            this.labelGarladexServerName.TabIndex = 23;
            this.labelGarladexServerName.Text = "Server Name";
            // 
            // labelVarDirNote
            // 
            this.labelVarDirNote.AutoSize = true;
            this.labelVarDirNote.Location = new System.Drawing.Point(192, 194);
            this.labelVarDirNote.Name = "labelVarDirNote";
            this.labelVarDirNote.Size = new System.Drawing.Size(370, 13);
            this.labelVarDirNote.TabIndex = 24;
            this.labelVarDirNote.Text = "The UNC path of the {0} client logs. Note: write permissions are required.";
            // 
            // WizardPageClientSettings
            // 
            this.Controls.Add(this.labelVarDirNote);
            this.Controls.Add(this.labelGarladexServerName);
            this.Controls.Add(this.labelNetBind);
            this.Controls.Add(this.comboBoxAvailableNetworks);
            this.Controls.Add(this.buttonBrowseSysDir);
            this.Controls.Add(this.textBoxSysDir);
            this.Controls.Add(this.labelSysDir);
            this.Controls.Add(this.textBoxAgentLocalPort);
            this.Controls.Add(this.labelAgentLocalPort);
            this.Controls.Add(this.buttonBrowseVarDir);
            this.Controls.Add(this.labelVarDir);
            this.Controls.Add(this.textBoxVarDir);
            this.Controls.Add(this.labelGarladexServer);
            this.Name = "WizardPageClientSettings";
            this.Size = new System.Drawing.Size(620, 349);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.labelGarladexServer, 0);
            this.Controls.SetChildIndex(this.textBoxVarDir, 0);
            this.Controls.SetChildIndex(this.labelVarDir, 0);
            this.Controls.SetChildIndex(this.buttonBrowseVarDir, 0);
            this.Controls.SetChildIndex(this.labelAgentLocalPort, 0);
            this.Controls.SetChildIndex(this.textBoxAgentLocalPort, 0);
            this.Controls.SetChildIndex(this.labelSysDir, 0);
            this.Controls.SetChildIndex(this.textBoxSysDir, 0);
            this.Controls.SetChildIndex(this.buttonBrowseSysDir, 0);
            this.Controls.SetChildIndex(this.comboBoxAvailableNetworks, 0);
            this.Controls.SetChildIndex(this.labelNetBind, 0);
            this.Controls.SetChildIndex(this.labelGarladexServerName, 0);
            this.Controls.SetChildIndex(this.labelVarDirNote, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderAgentLocalPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderVarDir)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSysDir)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
