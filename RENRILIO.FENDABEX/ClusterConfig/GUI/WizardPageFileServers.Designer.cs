namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
  partial class WizardPageFileServers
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
      System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Dev Share");
      System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("QA Share");
      System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Engineering Server", new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2});
      System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Sales Server");
      System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Billing Share");
      System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Accounting Server", new System.Windows.Forms.TreeNode[] {
            treeNode5});
      this.toolTipList = new System.Windows.Forms.ToolTip(this.components);
      this.treeViewFileServers = new System.Windows.Forms.TreeView();
      this.labelFileServers = new System.Windows.Forms.Label();
      this.buttonCheckAll = new System.Windows.Forms.Button();
      this.buttonClearAll = new System.Windows.Forms.Button();
      this.errorProviderFileServersShares = new System.Windows.Forms.ErrorProvider(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderFileServersShares)).BeginInit();
      this.SuspendLayout();
      // 
      // LabelPageDescription
      // 
      this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.LabelPageDescription.Location = new System.Drawing.Point(19, 87);
      this.LabelPageDescription.Size = new System.Drawing.Size(564, 23);
      this.LabelPageDescription.TabIndex = 1;
      this.LabelPageDescription.Text = "File Servers";
      // 
      // LabelPageTitle
      // 
      this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
      this.LabelPageTitle.Size = new System.Drawing.Size(564, 73);
      this.LabelPageTitle.TabIndex = 0;
      this.LabelPageTitle.Text = string.Format(Properties.Resources.Wizard_WelcomePage_Title, ApplicationConfig.AppShortName);
      // 
      // toolTipList
      // 
      this.toolTipList.ShowAlways = true;
      // 
      // treeViewFileServers
      // 
      this.treeViewFileServers.CheckBoxes = true;
      this.treeViewFileServers.Location = new System.Drawing.Point(18, 147);
      this.treeViewFileServers.Name = "treeViewFileServers";
      treeNode1.Name = "Node3";
      treeNode1.Text = "Dev Share";
      treeNode2.Name = "Node4";
      treeNode2.Text = "QA Share";
      treeNode3.Name = "Node0";
      treeNode3.Text = "Engineering Server";
      treeNode4.Name = "Node1";
      treeNode4.Text = "Sales Server";
      treeNode5.Name = "Node5";
      treeNode5.Text = "Billing Share";
      treeNode6.Name = "Node2";
      treeNode6.Text = "Accounting Server";
      this.treeViewFileServers.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode3,
            treeNode4,
            treeNode6});
      this.treeViewFileServers.Size = new System.Drawing.Size(407, 179);
      this.treeViewFileServers.TabIndex = 2;
      // 
      // labelFileServers
      // 
      this.labelFileServers.AutoSize = true;
      this.labelFileServers.Location = new System.Drawing.Point(22, 128);
      this.labelFileServers.Name = "labelFileServers";
      this.labelFileServers.Size = new System.Drawing.Size(403, 13);
      this.labelFileServers.TabIndex = 3;
      this.labelFileServers.Text = "Select the file servers and file shares to configure for backup and restore operations.";
      // 
      // buttonCheckAll
      // 
      this.buttonCheckAll.Location = new System.Drawing.Point(432, 147);
      this.buttonCheckAll.Name = "buttonCheckAll";
      this.buttonCheckAll.Size = new System.Drawing.Size(75, 23);
      this.buttonCheckAll.TabIndex = 4;
      this.buttonCheckAll.Text = "Check All";
      this.buttonCheckAll.UseVisualStyleBackColor = true;
      this.buttonCheckAll.Click += new System.EventHandler(this.buttonCheckAll_Click);
      // 
      // buttonClearAll
      // 
      this.buttonClearAll.Location = new System.Drawing.Point(432, 177);
      this.buttonClearAll.Name = "buttonClearAll";
      this.buttonClearAll.Size = new System.Drawing.Size(75, 23);
      this.buttonClearAll.TabIndex = 5;
      this.buttonClearAll.Text = "Clear All";
      this.buttonClearAll.UseVisualStyleBackColor = true;
      this.buttonClearAll.Click += new System.EventHandler(this.buttonClearAll_Click);
      // 
      // errorProviderFileServersShares
      // 
      this.errorProviderFileServersShares.ContainerControl = this;
      // 
      // WizardPageFileServers
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Controls.Add(this.buttonClearAll);
      this.Controls.Add(this.buttonCheckAll);
      this.Controls.Add(this.labelFileServers);
      this.Controls.Add(this.treeViewFileServers);
      this.Name = "WizardPageFileServers";
      this.Size = new System.Drawing.Size(592, 349);
      this.Controls.SetChildIndex(this.treeViewFileServers, 0);
      this.Controls.SetChildIndex(this.labelFileServers, 0);
      this.Controls.SetChildIndex(this.buttonCheckAll, 0);
      this.Controls.SetChildIndex(this.buttonClearAll, 0);
      this.Controls.SetChildIndex(this.LabelPageTitle, 0);
      this.Controls.SetChildIndex(this.LabelPageDescription, 0);
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderFileServersShares)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ToolTip toolTipList;
    private System.Windows.Forms.TreeView treeViewFileServers;
    private System.Windows.Forms.Label labelFileServers;
    private System.Windows.Forms.Button buttonCheckAll;
    private System.Windows.Forms.Button buttonClearAll;
    private System.Windows.Forms.ErrorProvider errorProviderFileServersShares;
  }
}
