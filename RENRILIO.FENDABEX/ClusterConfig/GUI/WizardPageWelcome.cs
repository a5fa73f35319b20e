namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.ServiceProcess;
    using System.Windows.Forms;
    using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

    /// <summary>
    ///
    /// The Wizard Page class for the Welcome type page where the supported operating systems and the
    /// nodes of the cluster are displayed to the user.
    ///
    /// </summary>
    internal class WizardPageWelcome : ClusterConfigPageBase
    {
        private ListView listViewNodes;
        private ColumnHeader nameHeader;
        private ColumnHeader statusHeader;
        private ColumnHeader osHeader;
        private Label labelNodes;
        private ToolTip toolTipNodesList;
        private Label labelInfo;
        private IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardPageWelcome"/> class.
        /// </summary>
        public WizardPageWelcome()
        {
            InitializeComponent();
        }

        enum NodeListColumns {
            NodeName,
            Status,
            OS,
            ClusterOwner
        }
        /// <summary>
        /// The implemented method from the UserControl class. All initializations are done here.
        /// </summary>
        internal override void LoadPage()
        {
            base.LoadPage();
            // Specifying the on-demand tooltip so as to display tooltip for strings that do not fit
            toolTipNodesList.SetToolTip(listViewNodes, Resources.Wizard_WelcomePage_listViewNodes_ToolTip);
        }

        internal override void PageSetActive(WizardEventArgs e)
        {
            base.PageSetActive(e);

            // Setting the info string based on the different operating systems allowed.
            this.labelInfo.Text = String.Format(Resources.Wizard_WelcomePage_OS, ClusterConfigWizard.OSName);

            // Set each time the page becomes active, replacing the unformatted text the designer
            // assigns, so the current cluster name is shown.
            this.labelNodes.Text = string.Format(Resources.Wizard_WelcomePage_Nodes, (object)WizardData.CurrentClusterData.ClusterName);

            // Setting the Wizard buttons
            Wizard.WizardButtons = WizardButtons.Next | WizardButtons.Cancel;
        }

        /// <summary>
        /// The implemented method from the UserControl class. Sets the cluster node information in the UI Element
        /// using the WizardData.
        /// </summary>
        internal override void SetDataToUIElements()
        {
            // Clearing off the list before re-populating it
            PopulateNodesList();
        }

        /// <summary>
        /// The implemented method from the UserControl class.
        /// </summary>
        /// <param name="wizEventArgs"></param>
        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
            // NO-OP
        }

        /// <summary>
        /// The implemented method from UserControl class. Used here if needed to validate the data before moving
        /// forward from this page.
        /// </summary>
        /// <returns></returns>
        internal override bool ValidatePage()
        {
            // Nothing on this page needs checking, so moving forward from it is never blocked.
            bool retVal = true;

            return retVal;
        }

        /// <summary>
        /// The overridden method from the UserControl class. Sets the title and description to the page.
        /// </summary>
        protected override void SetPageTitleAndDescription()
        {
            // Replaces the unformatted title assigned in InitializeComponent with one that carries
            // the application name.
            this.TitleText = String.Format(Resources.Wizard_WelcomePage_Title, ApplicationConfig.AppShortName);
        }

        #region private methods

        private void PopulateNodesList()
        {
            // Rows are rebuilt on every call, so clearing first keeps repeated visits to the page
            // from duplicating nodes.
            listViewNodes.Items.Clear();

            // Populating the nodes list
            listViewNodes.Enabled = true;
            // Enabled overrides the designer's disabled state, because a disabled list shows no
            // tooltip and cannot be scrolled. Selection is blocked by the SelectedIndexChanged
            // handler instead.
            listViewNodes.FullRowSelect = false;

            ListViewItem item;
            foreach (ClusterNode node in WizardData.ClusterNodes) {
                item = new ListViewItem();
                item.Text = node.Name;
                item.SubItems.Add(node.State.ToString());
                item.SubItems.Add(node.OS);
                item.SubItems.Add(node.IsClusterOwner.ToString());
                listViewNodes.Items.Add(item);
            }
        }

        /// <summary>
        /// Clearing an already empty selection raises no further change event, so this handler does
        /// not recurse. The list stays usable for scrolling and its tooltip, while no row remains
        /// selected.
        /// </summary>
        private void listViewNodes_SelectedIndexChanged(object sender, EventArgs e)
        {
            //PROBLEM:
            //        Ideally, we want the control to display all the selected items;
            //        but since it is not implemented we want to hide the selection of items
            //        for this listbox.

            // SOLUTION( or work-around)
            //         Disallow the selection by "cleaning" the SelectedIndices collection of this
            //         object.

            listViewNodes.SelectedItems.Clear();
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new Container();
            this.listViewNodes = new ListView();
            this.nameHeader = new ColumnHeader();
            this.statusHeader = new ColumnHeader();
            this.osHeader = new ColumnHeader();
            this.labelNodes = new Label();
            this.toolTipNodesList = new ToolTip(this.components);
            this.labelInfo = new Label();
            this.SuspendLayout();
            //
            // LabelPageTitle
            //
            this.LabelPageTitle.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Location = new Point(14, 14);
            this.LabelPageTitle.Size = new Size(564, 63);
            this.LabelPageTitle.TabIndex = 0;
            this.LabelPageTitle.Text = Resources.Wizard_WelcomePage_Title;
            //
            // LabelPageDescription
            //
            this.LabelPageDescription.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageDescription.Location = new Point(19, 42);
            this.LabelPageDescription.Size = new Size(564, 22);
            this.LabelPageDescription.TabIndex = 1;
            this.LabelPageDescription.Text = "";
            //
            // listViewNodes
            //
            this.listViewNodes.Columns.AddRange(new ColumnHeader[] {
            this.nameHeader,
            this.statusHeader,
            this.osHeader});
            this.listViewNodes.Enabled = false;
            this.listViewNodes.FullRowSelect = true;
            this.listViewNodes.Location = new Point(22, 154);
            this.listViewNodes.MultiSelect = false;
            this.listViewNodes.Name = "listViewNodes";
            this.listViewNodes.Size = new Size(528, 175);
            this.listViewNodes.TabIndex = 5;
            this.listViewNodes.UseCompatibleStateImageBehavior = false;
            this.listViewNodes.View = View.Details;
            this.listViewNodes.SelectedIndexChanged += new EventHandler(this.listViewNodes_SelectedIndexChanged);
            //
            // nameHeader
            //
            this.nameHeader.Text = Resources.Name;
            this.nameHeader.Width = 257;
            //
            // statusHeader
            //
            this.statusHeader.Text = Resources.Status;
            this.statusHeader.Width = 97;
            //
            // osHeader
            //
            this.osHeader.Text = Resources.Operating_System;
            this.osHeader.Width = 142;
            //
            // labelNodes
            //
            this.labelNodes.Location = new Point(19, 119);
            this.labelNodes.Name = "labelNodes";
            this.labelNodes.Size = new Size(531, 32);
            this.labelNodes.TabIndex = 4;
            this.labelNodes.Text = Resources.Wizard_WelcomePage_Nodes;
            //
            // labelInfo
            //
            this.labelInfo.Location = new Point(22, 87);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new Size(528, 21);
            this.labelInfo.TabIndex = 6;
            this.labelInfo.Text = Resources.Wizard_WelcomePage_OS;
            //
            // WizardPageWelcome
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.listViewNodes);
            this.Controls.Add(this.labelNodes);
            this.Name = "WizardPageWelcome";
            this.Size = new Size(592, 349);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.labelNodes, 0);
            this.Controls.SetChildIndex(this.listViewNodes, 0);
            this.Controls.SetChildIndex(this.labelInfo, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
