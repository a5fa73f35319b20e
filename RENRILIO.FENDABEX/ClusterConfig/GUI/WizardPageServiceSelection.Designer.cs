namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    partial class WizardPageServiceSelection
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
            this.labelServices = new System.Windows.Forms.Label();
            this.toolTipList = new System.Windows.Forms.ToolTip(this.components);
            this.errorProviderCluster = new System.Windows.Forms.ErrorProvider(this.components);
            this.listViewServices = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.errorProviderNoServiceAvailable = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderCluster)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderNoServiceAvailable)).BeginInit();
            this.SuspendLayout();
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
            this.LabelPageTitle.Size = new System.Drawing.Size(564, 35);
            this.LabelPageTitle.TabIndex = 0;
            this.LabelPageTitle.Text = "<TITLE TEXT GOES HERE>";
            // 
            // LabelPageDescription
            // 
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageDescription.Location = new System.Drawing.Point(19, 47);
            this.LabelPageDescription.Size = new System.Drawing.Size(564, 23);
            this.LabelPageDescription.TabIndex = 1;
            this.LabelPageDescription.Text = "<PAGE DESCRIPTION TEXT>";
            // 
            // labelServices
            // 
            this.labelServices.Location = new System.Drawing.Point(22, 89);
            this.labelServices.Name = "labelServices";
            this.labelServices.Size = new System.Drawing.Size(435, 23);
            this.labelServices.TabIndex = 2;
            this.labelServices.Text = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Wizard_Service_labelServices;
            // 
            // toolTipList
            // 
            this.toolTipList.ShowAlways = true;
            // 
            // errorProviderCluster
            // 
            this.errorProviderCluster.ContainerControl = this;
            // 
            // listViewServices
            // 
            this.listViewServices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName});
            this.listViewServices.HideSelection = false;
            this.listViewServices.Location = new System.Drawing.Point(25, 116);
            this.listViewServices.MultiSelect = false;
            this.listViewServices.Name = "listViewServices";
            this.listViewServices.Size = new System.Drawing.Size(410, 196);
            this.listViewServices.TabIndex = 3;
            this.listViewServices.UseCompatibleStateImageBehavior = false;
            this.listViewServices.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = global::RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.ServicName;
            this.columnHeaderName.Width = 380;
            // 
            // errorProviderNoServiceAvailable
            // 
            this.errorProviderNoServiceAvailable.ContainerControl = this;
            // 
            // WizardPageServiceSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.listViewServices);
            this.Controls.Add(this.labelServices);
            this.Name = "WizardPageServiceSelection";
            this.Size = new System.Drawing.Size(592, 349);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.labelServices, 0);
            this.Controls.SetChildIndex(this.listViewServices, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderCluster)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderNoServiceAvailable)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelServices;
        private System.Windows.Forms.ToolTip toolTipList;
        private System.Windows.Forms.ErrorProvider errorProviderCluster;
        private System.Windows.Forms.ListView listViewServices;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ErrorProvider errorProviderNoServiceAvailable;
    }
}
