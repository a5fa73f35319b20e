namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal class WizardPageProxyForDAGSelection : ClusterConfigPageBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public WizardPageProxyForDAGSelection()
        {
            InitializeComponent();
        }

        public override System.Collections.Generic.IList<SummarizableEntry> GetSummaryInfo()
        {
            ClusterConfigWizardData data = this.WizardData;

            System.Collections.Generic.IList<SummarizableEntry> updates = new System.Collections.Generic.List<SummarizableEntry>();

            System.Collections.Generic.IList<SummarizableEntry> tmp = this.Wizard.GetNodeListSummaryInfo(NewLine, OptionIndent);

            foreach (SummarizableEntry se in tmp)
            {
                updates.Add(se);
            }

            return updates;
        }

        internal override void LoadPage()
        {
            base.LoadPage();
        }

        internal override void PageSetActive(WizardEventArgs e)
        {
            base.PageSetActive(e);
            ClusterConfigWizardData data = this.WizardData;
            toolTipNodes.SetToolTip(this.listViewAvailableNodes, string.Format(Properties.Resources.Wizard_listViewAvailableNodes, data.CurrentClusterData.MostSpecificClusterServerShareName));
            toolTipNodes.SetToolTip(this.listViewProxyForDAG, string.Format(Properties.Resources.Wizard_listViewProxyForDAG, data.CurrentClusterData.MostSpecificClusterServerShareName));
        }

        internal override void SetDataToUIElements()
        {
             this.PopulateNodesList();
        }
         
        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
        }
        
        internal override bool ValidatePage()
        { 
            var result = false;

                if (listViewProxyForDAG.Items.Count !=0)
               {
                   //will be taking only first item as we want only node as the proxy node for dag and not others
                     WizardData.ProxyNodeSelected = listViewProxyForDAG.Items[0].SubItems[0].Text;
                 }

                if (listViewProxyForDAG.Items.Count == 1)
                {
                    result = true;
                    //validate that there is no existing proxy set on the dag cluser before
                    //we can directly correct the bug #183382 here
                    if(WizardData.ProxyNodeSelected == WizardData.ProxyNodeExisting)
                    {
                        System.Windows.Forms.MessageBox.Show(Properties.Resources.Invalid_Proxy_Node_Existing_Msg, Properties.Resources.Invalid_Proxy_Node_Existing_Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        result = false;
                    }
                }
                else
                {
                    //this page will also be used as the target node selection
                    //we will ask the user to select only one node.
                    System.Windows.Forms.MessageBox.Show(Properties.Resources.Invalid_Proxy_Node_Msg, Properties.Resources.Invalid_Proxy_Node_Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                } 
            return result;
        }

        #region Private methods

        private void PopulateNodesList()
        {
            //implement one listview containg nodes on left and other having selected nodes on right
            //so that the user can select the node from the left to move it to the right list view
            
            //Bug #183309 fix
            //remove the ambiguity in display of multiple cursors
            System.Windows.Forms.Cursor previousCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            //Bug #183095
            //disable the available nodes window while the data is being refreshed to refrain user from doing any action while this happens
            listViewAvailableNodes.Enabled = false;

            if (listViewProxyForDAG.Items.Count < 1)
            {
                listViewAvailableNodes.Enabled = true;
                // List the available nodes.
                foreach (ClusterNode node in WizardData.ClusterNodes)
                {
                    string nodeName = "";
                    // Get the node name.
                    nodeName = node.ToString();
                  
                    // Format and add the node names to the available nodes list.
                    System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();

                    item.Text = node.Name;
                    item.SubItems.Add(node.State.ToString());
                    //Bug #181783 : Configure Cluster Client - mssql (Internal Error: Storage node is not online to Proxyfordag node.)
                    //move the storage node from the available list box to proxy for dag list box by default
                    if (nodeName == WizardData.ProxyNodeExisting)
                    {
                        listViewProxyForDAG.Items.Add(item);
                        listViewAvailableNodes.Enabled = false;
                    }
                    else
                        listViewAvailableNodes.Items.Add(item);
                }
            }
            System.Windows.Forms.Cursor.Current = previousCursor;
        }
        #endregion

        private void buttonAdd_Click(object sender, System.EventArgs e)
        {
            // Add the selected items to the nodes selected for install list.

            System.Windows.Forms.ListView.SelectedListViewItemCollection selectedAvailableNodeItems = listViewAvailableNodes.SelectedItems;

            if (selectedAvailableNodeItems != null && selectedAvailableNodeItems.Count > 0)
            {
                foreach (System.Windows.Forms.ListViewItem selectedAvailableNodeItem in selectedAvailableNodeItems)
                {
                    listViewAvailableNodes.Items.Remove(selectedAvailableNodeItem);
                    listViewProxyForDAG.Items.Add(selectedAvailableNodeItem);
                }
                listViewAvailableNodes.Focus();
                //Bug #183095 fix for the mandate that only one node can be selected for proxy for dag purpose
                listViewAvailableNodes.Enabled = false;
            }
        }

        private void buttonRemove_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.ListView.SelectedListViewItemCollection selectedInstallNodeItems = listViewProxyForDAG.SelectedItems;

            if (selectedInstallNodeItems != null && selectedInstallNodeItems.Count > 0)
            {
                foreach (System.Windows.Forms.ListViewItem selectedInstallNodeItem in selectedInstallNodeItems)
                {
                    listViewProxyForDAG.Items.Remove(selectedInstallNodeItem);
                    listViewAvailableNodes.Items.Add(selectedInstallNodeItem);
                }
                listViewAvailableNodes.Focus();
                //Bug #183095 fix for the mandate that only one node can be selected for proxy for dag purpose
                          listViewAvailableNodes.Enabled = true;
            }
        }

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
            this.buttonAdd = new System.Windows.Forms.Button();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelAvailableNodes = new System.Windows.Forms.Label();
            this.labelProxyForDAG = new System.Windows.Forms.Label();
            this.listViewAvailableNodes = new System.Windows.Forms.ListView();
            this.nameHeaderConfigured = new System.Windows.Forms.ColumnHeader();
            this.statusHeaderConfigured = new System.Windows.Forms.ColumnHeader();
            this.listViewProxyForDAG = new System.Windows.Forms.ListView();
            this.nameHeaderNew = new System.Windows.Forms.ColumnHeader();
            this.statusHeaderNew = new System.Windows.Forms.ColumnHeader();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.toolTipNodes = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            //
            // LabelPageTitle
            //
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.LabelPageTitle.Location = new System.Drawing.Point(17, 9);
            this.LabelPageTitle.Size = new System.Drawing.Size(558, 34);
            this.LabelPageTitle.TabIndex = 0;
            this.LabelPageTitle.Text = "Proxy For DAG Selection";
            //
            // LabelPageDescription
            //
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.LabelPageDescription.Location = new System.Drawing.Point(568, 76);
            this.LabelPageDescription.Size = new System.Drawing.Size(558, 10);
            this.LabelPageDescription.TabIndex = 1;
            this.LabelPageDescription.Text = "";
            //
            // buttonAdd
            //
            this.buttonAdd.Location = new System.Drawing.Point(257, 189);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(45, 23);
            this.buttonAdd.TabIndex = 7;
            this.buttonAdd.Text = ">>";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            //
            // labelDescription
            //
            this.labelDescription.Location = new System.Drawing.Point(15, 66);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(564, 33);
            this.labelDescription.TabIndex = 2;
            this.labelDescription.Text = "From the list of Available Nodes, Select one of the node as Proxy for DAG.";
            //
            // labelAvailableNodes
            //
            this.labelAvailableNodes.AutoSize = true;
            this.labelAvailableNodes.Location = new System.Drawing.Point(20, 101);
            this.labelAvailableNodes.Name = "labelAvailableNodes";
            this.labelAvailableNodes.Size = new System.Drawing.Size(85, 13);
            this.labelAvailableNodes.TabIndex = 3;
            this.labelAvailableNodes.Text = "Available nodes:";
            //
            // labelProxyForDAG
            //
            this.labelProxyForDAG.AutoSize = true;
            this.labelProxyForDAG.Location = new System.Drawing.Point(307, 101);
            this.labelProxyForDAG.Name = "labelProxyForDAG";
            this.labelProxyForDAG.Size = new System.Drawing.Size(80, 13);
            this.labelProxyForDAG.TabIndex = 5;
            this.labelProxyForDAG.Text = "Proxy For DAG:";
            //
            // listViewAvailableNodes
            //
            this.listViewAvailableNodes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameHeaderConfigured,
            this.statusHeaderConfigured});
            this.listViewAvailableNodes.FullRowSelect = true;
            this.listViewAvailableNodes.Location = new System.Drawing.Point(23, 117);
            this.listViewAvailableNodes.MultiSelect = false;
            this.listViewAvailableNodes.Name = "listViewAvailableNodes";
            this.listViewAvailableNodes.Size = new System.Drawing.Size(223, 180);
            this.listViewAvailableNodes.TabIndex = 4;
            this.listViewAvailableNodes.UseCompatibleStateImageBehavior = false;
            this.listViewAvailableNodes.View = System.Windows.Forms.View.Details;
            //
            // nameHeaderConfigured
            //
            this.nameHeaderConfigured.Text = "Name:";
            this.nameHeaderConfigured.Width = 140;
            //
            // statusHeaderConfigured
            //
            this.statusHeaderConfigured.Text = "Status:";
            this.statusHeaderConfigured.Width = 79;
            //
            // listViewProxyForDAG
            //
            this.listViewProxyForDAG.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameHeaderNew,
            this.statusHeaderNew});
            this.listViewProxyForDAG.FullRowSelect = true;
            this.listViewProxyForDAG.Location = new System.Drawing.Point(310, 117);
            this.listViewProxyForDAG.MultiSelect = false;
            this.listViewProxyForDAG.Name = "listViewProxyForDAG";
            this.listViewProxyForDAG.Size = new System.Drawing.Size(223, 180);
            this.listViewProxyForDAG.TabIndex = 6;
            this.listViewProxyForDAG.UseCompatibleStateImageBehavior = false;
            this.listViewProxyForDAG.View = System.Windows.Forms.View.Details;
            //
            // nameHeaderNew
            //
            this.nameHeaderNew.Text = "Name:";
            this.nameHeaderNew.Width = 140;
            //
            // statusHeaderNew
            //
            this.statusHeaderNew.Text = "Status:";
            this.statusHeaderNew.Width = 79;
            //
            // buttonRemove
            //
            this.buttonRemove.Location = new System.Drawing.Point(257, 218);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(45, 23);
            this.buttonRemove.TabIndex = 8;
            this.buttonRemove.Text = "<<";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            //
            // toolTipNodes
            //
            this.toolTipNodes.ShowAlways = true;
            //
            // WizardPageProxyForDAGSelection
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.listViewProxyForDAG);
            this.Controls.Add(this.listViewAvailableNodes);
            this.Controls.Add(this.labelProxyForDAG);
            this.Controls.Add(this.labelAvailableNodes);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.buttonAdd);
            this.Name = "WizardPageProxyForDAGSelection";
            this.Size = new System.Drawing.Size(592, 349);
            this.Controls.SetChildIndex(this.buttonAdd, 0);
            this.Controls.SetChildIndex(this.labelDescription, 0);
            this.Controls.SetChildIndex(this.labelAvailableNodes, 0);
            this.Controls.SetChildIndex(this.labelProxyForDAG, 0);
            this.Controls.SetChildIndex(this.listViewAvailableNodes, 0);
            this.Controls.SetChildIndex(this.listViewProxyForDAG, 0);
            this.Controls.SetChildIndex(this.buttonRemove, 0);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelAvailableNodes;
        private System.Windows.Forms.Label labelProxyForDAG;
        private System.Windows.Forms.ListView listViewAvailableNodes;
        private System.Windows.Forms.ListView listViewProxyForDAG;
        private System.Windows.Forms.ColumnHeader nameHeaderConfigured;
        private System.Windows.Forms.ColumnHeader statusHeaderConfigured;
        private System.Windows.Forms.ColumnHeader nameHeaderNew;
        private System.Windows.Forms.ColumnHeader statusHeaderNew;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.ToolTip toolTipNodes;
    }
}
