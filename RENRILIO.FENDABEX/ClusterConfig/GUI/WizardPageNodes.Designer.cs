namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
  partial class WizardPageNodes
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
      this.labelNodes = new System.Windows.Forms.Label();
      this.listViewNodes = new System.Windows.Forms.ListView();
      this.nameHeader = new System.Windows.Forms.ColumnHeader();
      this.statusHeader = new System.Windows.Forms.ColumnHeader();
      this.ownerHeader = new System.Windows.Forms.ColumnHeader();
      this.windowsClientHeader = new System.Windows.Forms.ColumnHeader();
      this.pluginHeader = new System.Windows.Forms.ColumnHeader();
      this.virtualClientHeader = new System.Windows.Forms.ColumnHeader();
      this.osHeader = new System.Windows.Forms.ColumnHeader();
      this.toolTipList = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
      // 
      // LabelPageTitle
      // 
      this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
      this.LabelPageTitle.Size = new System.Drawing.Size(564, 29);
      this.LabelPageTitle.TabIndex = 0;
      this.LabelPageTitle.Text = "Cluster Nodes - default title";
      // 
      // LabelPageDescription
      // 
      this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.LabelPageDescription.Location = new System.Drawing.Point(14, 43);
      this.LabelPageDescription.Size = new System.Drawing.Size(564, 19);
      this.LabelPageDescription.TabIndex = 1;
      this.LabelPageDescription.Text = "<PAGE DESCRIPTION TEXT>";
      // 
      // labelNodes
      // 
      this.labelNodes.Location = new System.Drawing.Point(22, 82);
      this.labelNodes.Name = "labelNodes";
      this.labelNodes.Size = new System.Drawing.Size(531, 48);
      this.labelNodes.TabIndex = 2;
      this.labelNodes.Text = Properties.Resources.Wizard_Nodes_labelNodes_Default;
      this.labelNodes.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // listViewNodes
      // 
      this.listViewNodes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameHeader,
            this.statusHeader,
            this.ownerHeader,
            this.windowsClientHeader,
            this.pluginHeader,
            this.virtualClientHeader,
            this.osHeader});
      this.listViewNodes.FullRowSelect = true;
      this.listViewNodes.Location = new System.Drawing.Point(25, 134);
      this.listViewNodes.MultiSelect = false;
      this.listViewNodes.Name = "listViewNodes";
      this.listViewNodes.Size = new System.Drawing.Size(528, 190);
      this.listViewNodes.TabIndex = 3;
      this.listViewNodes.UseCompatibleStateImageBehavior = false;
      this.listViewNodes.View = System.Windows.Forms.View.Details;
      this.listViewNodes.SelectedIndexChanged += new System.EventHandler(this.listViewNodes_SelectedIndexChanged);
      // 
      // nameHeader
      // 
      this.nameHeader.Text = "Name";
      this.nameHeader.Width = 150;
      // 
      // statusHeader
      // 
      this.statusHeader.Text = "Status";
      this.statusHeader.Width = 45;
      // 
      // ownerHeader
      // 
      this.ownerHeader.Text = "Is Owner";
      // 
      // windowsClientHeader
      // 
      this.windowsClientHeader.Text = "Windows Client";
      this.windowsClientHeader.Width = 90;
      // 
      // pluginHeader
      // 
      this.pluginHeader.Text = "Plug-in";
      // 
      // virtualClientHeader
      // 
      this.virtualClientHeader.Text = "Cluster Client";
      this.virtualClientHeader.Width = 80;
      // 
      // osHeader
      // 
      this.osHeader.Text = "Operating System";
      this.osHeader.Width = 150;
      // 
      // WizardPageNodes
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Controls.Add(this.listViewNodes);
      this.Controls.Add(this.labelNodes);
      this.Name = "WizardPageNodes";
      this.Size = new System.Drawing.Size(592, 349);
      this.Controls.SetChildIndex(this.LabelPageTitle, 0);
      this.Controls.SetChildIndex(this.LabelPageDescription, 0);
      this.Controls.SetChildIndex(this.labelNodes, 0);
      this.Controls.SetChildIndex(this.listViewNodes, 0);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Label labelNodes;
    private System.Windows.Forms.ListView listViewNodes;
    private System.Windows.Forms.ColumnHeader nameHeader;
    private System.Windows.Forms.ColumnHeader statusHeader;
    private System.Windows.Forms.ToolTip toolTipList;
    private System.Windows.Forms.ColumnHeader osHeader;
    private System.Windows.Forms.ColumnHeader windowsClientHeader;
    private System.Windows.Forms.ColumnHeader pluginHeader;
    private System.Windows.Forms.ColumnHeader virtualClientHeader;
    private System.Windows.Forms.ColumnHeader ownerHeader;
  }
}
