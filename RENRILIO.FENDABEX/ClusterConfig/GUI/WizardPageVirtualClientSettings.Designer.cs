using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal partial class WizardPageVirtualClientSettings
    {
        private System.Windows.Forms.Label labelClusterGroup;
        private System.Windows.Forms.TextBox textBoxClusterGroup;
        private System.Windows.Forms.TextBox textBoxAgentName;
        private System.Windows.Forms.Label labelAgentName;
        private System.Windows.Forms.Label labelAgentIP;
        private System.Windows.Forms.Label labelAgentMask;
        private System.Windows.Forms.Label labelClusterNetwork;
        private System.Windows.Forms.ErrorProvider errorProviderIP;
        private System.Windows.Forms.ErrorProvider errorProviderMask;
        private System.Windows.Forms.ErrorProvider errorProviderGroupName;
        private System.Windows.Forms.ErrorProvider errorProviderAgentName;
        private System.Windows.Forms.ErrorProvider errorProviderClusterNetwork;
        private System.Windows.Forms.ListView listViewClusterNetworks;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderIP;
        private System.Windows.Forms.ColumnHeader columnHeaderMask;
        private System.Windows.Forms.ColumnHeader columnHeaderState;
        private System.Windows.Forms.ToolTip toolTipAgentSettings;
        private System.Windows.Forms.CheckBox checkBoxAutoRegister;
        private IPAddressControl ipAddressCtrlAgentIP;
        private IPAddressControl ipAddressCtrlAgentMask;
        private IPv6AddressControl ipv6AddressCtrlClientIP;
        private NumericTextBox numericTextBoxSubnetPrefixLength;
        private System.Windows.Forms.Label labelClusterClientSettings;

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelClusterGroup = new System.Windows.Forms.Label();
            this.textBoxClusterGroup = new System.Windows.Forms.TextBox();
            this.textBoxAgentName = new System.Windows.Forms.TextBox();
            this.labelAgentName = new System.Windows.Forms.Label();
            this.labelAgentIP = new System.Windows.Forms.Label();
            this.labelAgentMask = new System.Windows.Forms.Label();
            this.labelClusterNetwork = new System.Windows.Forms.Label();
            this.errorProviderIP = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderMask = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderGroupName = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderAgentName = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderClusterNetwork = new System.Windows.Forms.ErrorProvider(this.components);
            this.listViewClusterNetworks = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderIP = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderMask = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderState = new System.Windows.Forms.ColumnHeader();
            this.toolTipAgentSettings = new System.Windows.Forms.ToolTip(this.components);
            this.checkBoxAutoRegister = new System.Windows.Forms.CheckBox();
            this.ipAddressCtrlAgentIP = new IPAddressControl();
            this.ipAddressCtrlAgentMask = new IPAddressControl();
            this.numericTextBoxSubnetPrefixLength = new NumericTextBox();
            this.ipv6AddressCtrlClientIP = new IPv6AddressControl();
            this.labelClusterClientSettings = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderIP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderMask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderGroupName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderAgentName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderClusterNetwork)).BeginInit();
            this.SuspendLayout();
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
            this.LabelPageTitle.Size = new System.Drawing.Size(564, 30);
            this.LabelPageTitle.TabIndex = 0;
            this.LabelPageTitle.Text = "Cluster Client Settings - default title";
            // 
            // LabelPageDescription
            // 
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageDescription.Location = new System.Drawing.Point(14, 34);
            this.LabelPageDescription.Size = new System.Drawing.Size(564, 18);
            this.LabelPageDescription.TabIndex = 1;
            this.LabelPageDescription.Text = Resources.Wizard_VClient_LabelPageDescription;
            // 
            // labelClusterGroup
            // 
            this.labelClusterGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelClusterGroup.Location = new System.Drawing.Point(17, 72);
            this.labelClusterGroup.Name = "labelClusterGroup";
            this.labelClusterGroup.Size = new System.Drawing.Size(257, 13);
            this.labelClusterGroup.TabIndex = 2;
            this.labelClusterGroup.Text = Resources.Wizard_VClient_labelClusterGroup;
            this.labelClusterGroup.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // textBoxClusterGroup
            // 
            this.textBoxClusterGroup.Location = new System.Drawing.Point(277, 67);
            this.textBoxClusterGroup.Name = "textBoxClusterGroup";
            this.textBoxClusterGroup.Size = new System.Drawing.Size(282, 20);
            this.textBoxClusterGroup.TabIndex = 3;
            this.textBoxClusterGroup.Validated += new System.EventHandler(this.textBoxClusterGroup_Validated);
            // 
            // textBoxAgentName
            // 
            this.textBoxAgentName.Location = new System.Drawing.Point(277, 91);
            this.textBoxAgentName.Name = "textBoxAgentName";
            this.textBoxAgentName.Size = new System.Drawing.Size(282, 20);
            this.textBoxAgentName.TabIndex = 5;
            this.textBoxAgentName.Validated += new System.EventHandler(this.textBoxAgentName_Validated);
            // 
            // labelAgentName
            // 
            this.labelAgentName.Location = new System.Drawing.Point(21, 94);
            this.labelAgentName.Name = "labelAgentName";
            this.labelAgentName.Size = new System.Drawing.Size(250, 13);
            this.labelAgentName.TabIndex = 4;
            this.labelAgentName.Text = Resources.Wizard_ClientName;
            this.labelAgentName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelAgentIP
            // 
            this.labelAgentIP.Location = new System.Drawing.Point(64, 303);
            this.labelAgentIP.Name = "labelAgentIP";
            this.labelAgentIP.Size = new System.Drawing.Size(207, 13);
            this.labelAgentIP.TabIndex = 9;
            this.labelAgentIP.Text = Resources.Wizard_VClient_labelAgentIP;
            this.labelAgentIP.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelAgentMask
            // 
            this.labelAgentMask.Location = new System.Drawing.Point(67, 326);
            this.labelAgentMask.Name = "labelAgentMask";
            this.labelAgentMask.Size = new System.Drawing.Size(204, 13);
            this.labelAgentMask.TabIndex = 12;
            this.labelAgentMask.Text = Resources.Wizard_VClient_labelAgentMask;
            this.labelAgentMask.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelClusterNetwork
            // 
            this.labelClusterNetwork.Location = new System.Drawing.Point(24, 164);
            this.labelClusterNetwork.Name = "labelClusterNetwork";
            this.labelClusterNetwork.Size = new System.Drawing.Size(535, 19);
            this.labelClusterNetwork.TabIndex = 7;
            this.labelClusterNetwork.Text = Resources.Wizard_VClient_labelClusterNetwork;
            // 
            // errorProviderIP
            // 
            this.errorProviderIP.ContainerControl = this;
            // 
            // errorProviderMask
            // 
            this.errorProviderMask.ContainerControl = this;
            // 
            // errorProviderGroupName
            // 
            this.errorProviderGroupName.ContainerControl = this;
            // 
            // errorProviderAgentName
            // 
            this.errorProviderAgentName.ContainerControl = this;
            // 
            // errorProviderClusterNetwork
            // 
            this.errorProviderClusterNetwork.ContainerControl = this;
            // 
            // listViewClusterNetworks
            // 
            this.listViewClusterNetworks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderIP,
            this.columnHeaderMask,
            this.columnHeaderState});
            this.listViewClusterNetworks.FullRowSelect = true;
            this.listViewClusterNetworks.HideSelection = false;
            this.listViewClusterNetworks.Location = new System.Drawing.Point(24, 186);
            this.listViewClusterNetworks.MultiSelect = false;
            this.listViewClusterNetworks.Name = "listViewClusterNetworks";
            this.listViewClusterNetworks.Size = new System.Drawing.Size(535, 97);
            this.listViewClusterNetworks.TabIndex = 8;
            this.listViewClusterNetworks.UseCompatibleStateImageBehavior = false;
            this.listViewClusterNetworks.View = System.Windows.Forms.View.Details;
            this.listViewClusterNetworks.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewClusterNetworks_ItemSelectionChanged);
            this.listViewClusterNetworks.Validated += new System.EventHandler(this.listViewClusterNetworks_Validated);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = Resources.Name;
            this.columnHeaderName.Width = 160;
            // 
            // columnHeaderIP
            // 
            this.columnHeaderIP.Text = Resources.IPAddr;
            this.columnHeaderIP.Width = 150;
            // 
            // columnHeaderMask
            // 
            this.columnHeaderMask.Text = Resources.IpSubMask;
            this.columnHeaderMask.Width = 110;
            // 
            // columnHeaderState
            // 
            this.columnHeaderState.Text = Resources.State;
            this.columnHeaderState.Width = 90;
            // 
            // toolTipAgentSettings
            // 
            this.toolTipAgentSettings.ShowAlways = true;
            // 
            // checkBoxAutoRegister
            // 
            this.checkBoxAutoRegister.Checked = true;
            this.checkBoxAutoRegister.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoRegister.Location = new System.Drawing.Point(149, 122);
            this.checkBoxAutoRegister.Name = "checkBoxAutoRegister";
            this.checkBoxAutoRegister.Size = new System.Drawing.Size(410, 17);
            this.checkBoxAutoRegister.TabIndex = 6;
            this.checkBoxAutoRegister.Text = Resources.Auto_Register_Client_Is;
            this.checkBoxAutoRegister.UseVisualStyleBackColor = true;
            // 
            // ipAddressCtrlAgentIP
            // 
            this.ipAddressCtrlAgentIP.AllowInternalTab = false;
            this.ipAddressCtrlAgentIP.AutoHeight = true;
            this.ipAddressCtrlAgentIP.BackColor = System.Drawing.SystemColors.Window;
            this.ipAddressCtrlAgentIP.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipAddressCtrlAgentIP.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ipAddressCtrlAgentIP.Location = new System.Drawing.Point(277, 298);
            this.ipAddressCtrlAgentIP.MinimumSize = new System.Drawing.Size(87, 20);
            this.ipAddressCtrlAgentIP.Name = "ipAddressCtrlAgentIP";
            this.ipAddressCtrlAgentIP.ReadOnly = false;
            this.ipAddressCtrlAgentIP.Size = new System.Drawing.Size(87, 20);
            this.ipAddressCtrlAgentIP.TabIndex = 10;
            this.ipAddressCtrlAgentIP.ToolTip = "";
            this.ipAddressCtrlAgentIP.Validated += new System.EventHandler(this.ipAddressCtrlAgentIP_Validated);
            // 
            // ipAddressCtrlAgentMask
            // 
            this.ipAddressCtrlAgentMask.AllowInternalTab = false;
            this.ipAddressCtrlAgentMask.AutoHeight = true;
            this.ipAddressCtrlAgentMask.BackColor = System.Drawing.SystemColors.Window;
            this.ipAddressCtrlAgentMask.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipAddressCtrlAgentMask.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ipAddressCtrlAgentMask.Location = new System.Drawing.Point(277, 322);
            this.ipAddressCtrlAgentMask.MinimumSize = new System.Drawing.Size(87, 20);
            this.ipAddressCtrlAgentMask.Name = "ipAddressCtrlAgentMask";
            this.ipAddressCtrlAgentMask.ReadOnly = false;
            this.ipAddressCtrlAgentMask.Size = new System.Drawing.Size(87, 20);
            this.ipAddressCtrlAgentMask.TabIndex = 13;
            this.ipAddressCtrlAgentMask.ToolTip = "";
            this.ipAddressCtrlAgentMask.Validated += new System.EventHandler(this.ipAddressCtrlAgentMask_Validated);
            // 
            // numericTextBoxSubnetPrefixLength
            // 
            this.numericTextBoxSubnetPrefixLength.Location = new System.Drawing.Point(277, 322);
            this.numericTextBoxSubnetPrefixLength.MaxLength = 3;
            this.numericTextBoxSubnetPrefixLength.Name = "numericTextBoxSubnetPrefixLength";
            this.numericTextBoxSubnetPrefixLength.Size = new System.Drawing.Size(51, 20);
            this.numericTextBoxSubnetPrefixLength.TabIndex = 14;
            this.numericTextBoxSubnetPrefixLength.Validated += new System.EventHandler(this.numericTextBoxSubnetPrefixLength_Validated);
            // 
            // ipv6AddressCtrlClientIP
            // 
            this.ipv6AddressCtrlClientIP.Location = new System.Drawing.Point(277, 298);
            this.ipv6AddressCtrlClientIP.Name = "ipv6AddressCtrlClientIP";
            this.ipv6AddressCtrlClientIP.Size = new System.Drawing.Size(282, 20);
            this.ipv6AddressCtrlClientIP.TabIndex = 11;
            this.ipv6AddressCtrlClientIP.Validating += new System.ComponentModel.CancelEventHandler(this.ipv6AddressCtrlClientIP_Validated);
            // 
            // labelClusterClientSettings
            // 
            this.labelClusterClientSettings.AutoSize = true;
            this.labelClusterClientSettings.Location = new System.Drawing.Point(27, 48);
            this.labelClusterClientSettings.Name = "labelClusterClientSettings";
            this.labelClusterClientSettings.Size = new System.Drawing.Size(152, 13);
            this.labelClusterClientSettings.TabIndex = 15;
            this.labelClusterClientSettings.Text = Resources.Wizard_VClient_labelClusterClientSettings;
            // 
            // WizardPageVirtualClientSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.labelClusterClientSettings);
            this.Controls.Add(this.numericTextBoxSubnetPrefixLength);
            this.Controls.Add(this.ipAddressCtrlAgentMask);
            this.Controls.Add(this.ipAddressCtrlAgentIP);
            this.Controls.Add(this.checkBoxAutoRegister);
            this.Controls.Add(this.listViewClusterNetworks);
            this.Controls.Add(this.labelClusterNetwork);
            this.Controls.Add(this.labelAgentMask);
            this.Controls.Add(this.labelAgentIP);
            this.Controls.Add(this.textBoxAgentName);
            this.Controls.Add(this.labelAgentName);
            this.Controls.Add(this.textBoxClusterGroup);
            this.Controls.Add(this.labelClusterGroup);
            this.Controls.Add(this.ipv6AddressCtrlClientIP);
            this.Name = "WizardPageVirtualClientSettings";
            this.Size = new System.Drawing.Size(592, 349);
            this.Controls.SetChildIndex(this.ipv6AddressCtrlClientIP, 0);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.labelClusterGroup, 0);
            this.Controls.SetChildIndex(this.textBoxClusterGroup, 0);
            this.Controls.SetChildIndex(this.labelAgentName, 0);
            this.Controls.SetChildIndex(this.textBoxAgentName, 0);
            this.Controls.SetChildIndex(this.labelAgentIP, 0);
            this.Controls.SetChildIndex(this.labelAgentMask, 0);
            this.Controls.SetChildIndex(this.labelClusterNetwork, 0);
            this.Controls.SetChildIndex(this.listViewClusterNetworks, 0);
            this.Controls.SetChildIndex(this.checkBoxAutoRegister, 0);
            this.Controls.SetChildIndex(this.ipAddressCtrlAgentIP, 0);
            this.Controls.SetChildIndex(this.ipAddressCtrlAgentMask, 0);
            this.Controls.SetChildIndex(this.numericTextBoxSubnetPrefixLength, 0);
            this.Controls.SetChildIndex(this.labelClusterClientSettings, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderIP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderMask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderGroupName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderAgentName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderClusterNetwork)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
