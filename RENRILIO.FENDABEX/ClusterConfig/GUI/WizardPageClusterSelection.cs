/*
 * Shows a wizard page where the user picks a cluster from a combo box or types a name, then checks
 * the name and writes it into the wizard's shared cluster data. When the page becomes active it
 * selects the first list entry and offers only Next and Cancel. The name is checked both when
 * focus leaves the combo box and when the wizard calls ValidatePage, and a failure shows an error
 * icon beside the box.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal class WizardPageClusterSelection : ClusterConfigPageBase
    {

        #region Constructor(s)

        public WizardPageClusterSelection()
        {
            InitializeComponent();
        }

        #endregion Constructor(s)

        #region WizardPage Overrides

        internal override void LoadPage()
        {
            base.LoadPage();

            this.toolTipList.SetToolTip(
                this.comboBoxClusters,
                "This list displays all detected Windows clusters availailable to be configured");

        }

        internal override void PageSetActive(WizardEventArgs e)
        {
            base.PageSetActive(e);

            // Index 0 exists only because the designer fills the list with three entries; an empty
            // list would make this assignment throw.
            this.comboBoxClusters.SelectedIndex = 0;
            
            this.Wizard.WizardButtons = WizardButtons.Next | WizardButtons.Cancel;
        }

        internal override void SetDataToUIElements()
        {
        }

        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
            ClusterConfigData wizData = WizardData.CurrentClusterData;

            // Reads Text rather than the selected item, so a typed name that is not in the list is
            // stored as well.
            wizData.ClusterName = this.comboBoxClusters.Text;
            // Builds a display label from the name, for example "Alpha" becomes "cluster 'Alpha'".
            wizData.MostSpecificClusterServerShareName = "cluster '" + wizData.ClusterName + "'";
        }

        internal override bool ValidatePage()
        {
            bool validCluster = this.ValidateClusterName();
            return validCluster;
        }
        #endregion

        #region Form Event Handlers

        /// <summary>
        /// Validates the cluster name combo box.
        /// </summary>
        protected virtual bool ValidateClusterName()
        {
            bool success = false;
            string clusterName = this.comboBoxClusters.Text;

            // Blank or whitespace-only text fails, and so does any name longer than the shared
            // maximum length.
            if (string.IsNullOrWhiteSpace(clusterName) ||
                (clusterName.Length >  ClusterConstants.Max_Cluster_Name_Length))
            {
                this.errorProviderCluster.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);

                this.errorProviderCluster.SetError(
                    this.comboBoxClusters, Resources.Invalid_Cluster_Name);
                success = false;
            }
            else
            {
                // Setting an empty message removes any error icon left by an earlier failed check.
                this.errorProviderCluster.SetError(this.comboBoxClusters, string.Empty);
                success = true;
            }

            return success;

        }

        private void comboBoxClusters_Validated(object sender, System.EventArgs e)
        {
            // The result is dropped here, so this only updates the icon; moving on depends on
            // ValidatePage.
            this.ValidateClusterName();
        }
        #endregion

        #region Form Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelClusters = new System.Windows.Forms.Label();
            this.toolTipList = new System.Windows.Forms.ToolTip(this.components);
            this.comboBoxClusters = new System.Windows.Forms.ComboBox();
            this.errorProviderCluster = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderCluster)).BeginInit();
            this.SuspendLayout();
            // 
            // LabelPageDescription
            // 
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageDescription.Location = new System.Drawing.Point(19, 106);
            this.LabelPageDescription.Size = new System.Drawing.Size(564, 23);
            this.LabelPageDescription.TabIndex = 1;
            this.LabelPageDescription.Text = "<PAGE DESCRIPTION TEXT>";
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
            this.LabelPageTitle.Size = new System.Drawing.Size(564, 73);
            this.LabelPageTitle.TabIndex = 0;
            this.LabelPageTitle.Text = string.Format(Resources.Wizard_WelcomePage_Title, ApplicationConfig.AppShortName); ;
            // 
            // labelClusters
            // 
            this.labelClusters.Location = new System.Drawing.Point(22, 151);
            this.labelClusters.Name = "labelClusters";
            this.labelClusters.Size = new System.Drawing.Size(435, 32);
            this.labelClusters.TabIndex = 2;
            this.labelClusters.Text = "Select the cluster you wish to configure from the list below. If it is not listed, " +
    "enter its name in the field below:";
            // 
            // toolTipList
            // 
            this.toolTipList.ShowAlways = true;
            // 
            // comboBoxClusters
            // 
            this.comboBoxClusters.FormattingEnabled = true;
            this.comboBoxClusters.Items.AddRange(new object[] {
            "Dana\'s First Cluster",
            "Dana\'s Second Cluster",
            "Dana\'s Third Cluster"});
            this.comboBoxClusters.Location = new System.Drawing.Point(25, 186);
            this.comboBoxClusters.Name = "comboBoxClusters";
            this.comboBoxClusters.Size = new System.Drawing.Size(303, 21);
            this.comboBoxClusters.TabIndex = 5;
            this.comboBoxClusters.Validated += new System.EventHandler(this.comboBoxClusters_Validated);
            // 
            // errorProviderCluster
            // 
            this.errorProviderCluster.ContainerControl = this;
            // 
            // WizardPageClusterSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.comboBoxClusters);
            this.Controls.Add(this.labelClusters);
            this.Name = "WizardPageClusterSelection";
            this.Size = new System.Drawing.Size(592, 349);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.labelClusters, 0);
            this.Controls.SetChildIndex(this.comboBoxClusters, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderCluster)).EndInit();
            this.ResumeLayout(false);

        }
        private IContainer components = null;
        private Label labelClusters;
        private ToolTip toolTipList;
        private ComboBox comboBoxClusters;
        private ErrorProvider errorProviderCluster;

        #endregion Form Designer

    }
}
