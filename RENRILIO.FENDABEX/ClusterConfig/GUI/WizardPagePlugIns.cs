/*
 * A wizard page lists the plug-ins from WizardData.PlugInList in a single-select list view and
 * shows plug-ins that are not installed in grey text, which is also the only mark of a disabled
 * entry. LoadPage fills the list, preselects the first non-grey entry and sets the list tooltip,
 * and SetDataToUIElements then reselects any plug-in type already stored in the wizard data. When
 * the user moves on, SetUIElementsToData writes the chosen type back through SetPlugInType and
 * cancels navigation if that call fails; moving Back clears the stored type. ValidatePage accepts
 * exactly one selection, and GetSummaryInfo turns the stored type into a bold heading.
 */
#region Using

using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

#endregion

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Plug-in selection page.
    /// </summary>
    internal class WizardPagePlugIns : ClusterConfigPageBase
    {
        #region Data

        private System.Windows.Forms.Label labelPlugInSelection;
        private System.Windows.Forms.ToolTip toolTipList;
        private System.Windows.Forms.ListView listViewPlugIns;
        private System.Windows.Forms.ColumnHeader columnHeaderPlugIns;

        /// <summary>
        /// An item counts as disabled only when its ForeColor equals this value, as checked in
        /// LoadPage and the selection handler, so any item given GrayText by other code would be
        /// treated as disabled too.
        /// </summary>
        private readonly Color disabledColor = SystemColors.GrayText;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Construction

        /// <summary>
        /// Default constructor
        /// </summary>
        public WizardPagePlugIns()
        {
            // This creates the list view, label and tooltip and hooks up the selection handlers,
            // all of which LoadPage and the data methods use later.
            InitializeComponent();
        }

        #endregion

        #region ClusterConfigPageBase Overrides

        /// <summary>
        /// This gives at most one entry: a bold heading followed by a newline for the current
        /// plug-in type. For example, SQL yields SQL_Summary_Heading plus a newline.
        /// </summary>
        public override IList<SummarizableEntry> GetSummaryInfo()
        {
            ClusterConfigWizardData wizData = this.WizardData;
            IList<SummarizableEntry> entries = new List<SummarizableEntry>();

            switch (wizData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.FailoverFileServer:
                    entries.Add(new SummarizableEntry(
                        Properties.Resources.Failover_FileSystem_Summary_Heading + Environment.NewLine, FontStyle.Bold));
                    break;
                case PlugIn.PlugInTypes.ProxyFileServer:
                    entries.Add(new SummarizableEntry(
                        Properties.Resources.Proxy_FileServer_Summary_Heading + Environment.NewLine, FontStyle.Bold));
                    break;
                case PlugIn.PlugInTypes.SAP:
                    entries.Add(new SummarizableEntry(
                        Properties.Resources.SAP_Summary_Heading + Environment.NewLine, FontStyle.Bold));
                    break;
                case PlugIn.PlugInTypes.SQL:
                    entries.Add(new SummarizableEntry(
                        Properties.Resources.SQL_Summary_Heading + Environment.NewLine, FontStyle.Bold));
                    break;
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                    entries.Add(new SummarizableEntry(
                        Properties.Resources.SQLAlwaysOn_Summary_Heading + Environment.NewLine, FontStyle.Bold));
                    break;
                case PlugIn.PlugInTypes.SharePoint:
                    entries.Add(new SummarizableEntry(
                        Properties.Resources.SharePoint_Summary_Heading + Environment.NewLine, FontStyle.Bold));
                    break;
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    entries.Add(new SummarizableEntry(
                        Properties.Resources.SharePoint_AlwaysOn_Summary_Heading + Environment.NewLine, FontStyle.Bold));
                    break;
                case PlugIn.PlugInTypes.HyperV:
                    entries.Add(new SummarizableEntry(
                        Properties.Resources.HyperV_Summary_Heading + Environment.NewLine, FontStyle.Bold));
                    break;
                case PlugIn.PlugInTypes.ExchangeDAG:
                    entries.Add(new SummarizableEntry(
                        Properties.Resources.ExchangeDAG_Summary_Heading + Environment.NewLine, FontStyle.Bold));
                    break;
                case PlugIn.PlugInTypes.Lotus:
                    entries.Add(new SummarizableEntry(
                        Properties.Resources.Lotus_Summary_Heading + Environment.NewLine, FontStyle.Bold));
                    break;
                case PlugIn.PlugInTypes.Oracle:
                    entries.Add(new SummarizableEntry(
                        Properties.Resources.Oracle_Summary_Heading + Environment.NewLine, FontStyle.Bold));
                    break;
                // Unknown and any type without a case here give an empty list, so the summary
                // shows no plug-in heading.
                default:
                    break;
            }

            return entries;
        }

        internal override void LoadPage()
        {
            base.LoadPage();
            // Items are added in PlugInList order, so the loop below picks the first installed
            // plug-in in that order.
            PopulatePlugInListbox();

            // Since a plug-in is required to be selected to navigate to the next page, 
            // must select an enabled plug-in if one isn't already selected
            foreach (ListViewItem item in listViewPlugIns.Items)
            {
                // If every plug-in is grey, nothing is selected here, and ValidatePage then fails
                // because no item is selected.
                if (item.ForeColor != disabledColor)
                {
                    item.Selected = true;
                    break;
                }
            }

            // Adding tooltips here since the app name may not be known until after the wizard data is loaded
            toolTipList.SetToolTip(this.listViewPlugIns, 
                string.Format(Properties.Resources.Wizard_Plugins_listViewPlugIns_ToolTipe, ApplicationConfig.AppShortName));
        }

        internal override void SetDataToUIElements()
        {
            Program.Logger.Debug("SetDataToUIElements");

            // The selection prompt is formatted with the application short name and the current
            // cluster name from the wizard data.
            labelPlugInSelection.Text = string.Format(Properties.Resources.Wizard_Plugins_labelPlugInSelection, 
                ApplicationConfig.AppShortName,
                this.WizardData.CurrentClusterData.ClusterName);

            // Unknown means no plug-in has been chosen yet, so the default selection made in
            // LoadPage stays. If the wizard data already holds, for example, SQL, the SQL item is
            // selected, and because MultiSelect is off that replaces the default pick.
            if (WizardData.CurrentPlugInType != PlugIn.PlugInTypes.Unknown)
            {
                foreach (ListViewItem item in listViewPlugIns.Items)
                {
                    if (item != null)
                    {
                        if (item.Tag != null)
                        {
                            // Tag holds the boxed PlugInTypes value set in PopulatePlugInListbox,
                            // so this cast unboxes it for comparison.
                            if ((PlugIn.PlugInTypes)item.Tag == WizardData.CurrentPlugInType)
                            {
                                item.Selected = true;
                                break;
                            }
                        }
                    }
                }
            }

            Program.Logger.Debug("END SetDataToUIElements");
        }

        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
            // References  to dereferenced objects.
            ClusterConfigWizard wiz = Wizard;
            ClusterConfigWizardData wizData = WizardData;

            // Back clears the stored type, so the next LoadPage/SetDataToUIElements pass falls
            // back to the first enabled entry.
            if (wizEventArgs.GeneratingButton == WizardButtons.Back)
            {
                // Navigating backwards from this page, so discard any plug-in selection
                // so that no value is left over the next time the page loads.
                wizData.SetPlugInType(PlugIn.PlugInTypes.Unknown);
            }
            else
            {
                ListView.SelectedListViewItemCollection selectedItems = listViewPlugIns.SelectedItems;

                // Get the selected element from the list.
                ListViewItem selectedItem = null;
                // With MultiSelect off there is normally at most one selected item, and only the
                // first is used.
                if (selectedItems.Count >= 1)
                {
                    selectedItem = selectedItems[0];
                }

                // Was an item selected from the list?
                if (selectedItem != null)
                {
                    // The wait cursor is shown while SetPlugInType runs and is set back to the
                    // default after the call returns.
                    Cursor.Current = Cursors.WaitCursor;

                    // The user selected a plug-in from the list
                    if (!wizData.SetPlugInType((PlugIn.PlugInTypes)selectedItem.Tag))
                    {
                        // Failed to set the plug-in. Stay on this page.
                        wizEventArgs.FailedPage = this.GetType();
                        // Setting both FailedPage and NewPage to this page and setting Cancel
                        // keeps the wizard on the plug-in page when the type cannot be applied.
                        wizEventArgs.NewPage = this.GetType();
                        wizEventArgs.Cancel = true;
                    }

                    Cursor.Current = Cursors.Default;
                }
                else
                {
                    // No plug-in selected. This falls to validation.
                }
            }
        }

        /// <summary>
        /// Validates the page contents
        /// </summary>
        /// <returns>
        /// True if validation is successfull, otherwise false. Page navigation is 
        /// cancelled during validation failures.
        /// </returns>
        internal override bool ValidatePage()
        {
            bool pageVerified = false;
            // This builds a fresh view over the list view's current selection, with the same
            // contents as SelectedItems.
            ListView.SelectedListViewItemCollection selectedItems = new ListView.SelectedListViewItemCollection(listViewPlugIns);

            if (selectedItems.Count == 1)
            {
                // expected: exactly one plug-in selected
                pageVerified = true;
            }
            else if (selectedItems.Count == 0)
            {
                // No plug-ins were selected
                pageVerified = false;
            }
            else // (selectedItems.Count > 1)
            {
                // More than one selection is accepted only when the wizard runs on test data;
                // otherwise a warning is logged and the page fails validation.
                if (!ClusterConfigWizard.USE_TEST_DATA)
                {
                    Program.Logger.Warn("Unexpected number of selected services in WizardPagePlugins.ValidatePage()");
                    pageVerified = false;
                }
                else
                {
                    // Test data mode: several selections are accepted
                    pageVerified = true;
                }
            }

            return pageVerified;
        }

        /// <summary>
        /// Each plug-in becomes one item: its ShortNameUI is the text and its PlugInType is the Tag
        /// that the other methods read back. Uninstalled plug-ins are still listed but shown in
        /// grey.
        /// </summary>
        private void PopulatePlugInListbox()
        {
            Program.Logger.Debug("PopulatePlugInListbox");

            ListViewItem item = null;
            foreach (PlugIn plugin in WizardData.PlugInList)
            {
                Program.Logger.Debug("plugin:" + plugin.ShortNameUI);
                item = new ListViewItem(plugin.ShortNameUI);
                item.Tag = plugin.PlugInType;

                // The grey colour is the only record that the plug-in is not installed;
                // IsInstalled itself is not stored on the item.
                if (!plugin.IsInstalled)
                {
                    item.ForeColor = disabledColor;
                }

                listViewPlugIns.Items.Add(item);
            }

            Program.Logger.Debug("End PopulatePlugInListbox");
        }

        private void listViewPlugIns_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This handler also fires when an item is deselected; only selection events change the
        /// Next button.
        /// </summary>
        private void listViewPlugIns_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            ListViewItem selectedItem = e.Item;

            // Selecting a grey entry moves the selection to the first item in the list and turns
            // Next off, so the user sees straight away that the choice is not allowed. Selecting a
            // normal entry turns Next back on.
            if (e.IsSelected)
            {
                // We don't want to allow a disabled entry to be selected so don't highlight the page navigation buttons. 
                // It's a better experience for the user to see something functioning differently as they make a wrong selection, 
                // instead of seeing weirdness afterwards in the form of "why doesn't this button work?"
                // Since we are using the representation of a disabled entry to have grey font, the way we determine if a 
                // entry is disabled is to look at the fore color.
                if (selectedItem.ForeColor == disabledColor)
                {
                    // Select the first one. If no other plug-ins are enabled this is safest.
                    listViewPlugIns.Items[0].Selected = true;

                    // Disable the navigation buttons.
                    Wizard.EnableNextButton(false);
                }
                else
                {
                    // Re-enable the navigation buttons.
                    Wizard.EnableNextButton(true);
                }
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip created in InitializeComponent, so disposing it here
            // releases the tooltip as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelPlugInSelection = new System.Windows.Forms.Label();
            this.toolTipList = new System.Windows.Forms.ToolTip(this.components);
            this.listViewPlugIns = new System.Windows.Forms.ListView();
            this.columnHeaderPlugIns = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
            this.LabelPageTitle.Size = new System.Drawing.Size(564, 32);
            this.LabelPageTitle.TabIndex = 0;
            this.LabelPageTitle.Text = string.Format(Properties.Resources.Wizard_WelcomePage_Title, ApplicationConfig.AppShortName);
            // 
            // LabelPageDescription
            // 
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPageDescription.Location = new System.Drawing.Point(19, 42);
            this.LabelPageDescription.Size = new System.Drawing.Size(564, 23);
            this.LabelPageDescription.TabIndex = 1;
            this.LabelPageDescription.Text = "<PAGE DESCRIPTION TEXT>";
            // 
            // labelPlugInSelection
            // 
            this.labelPlugInSelection.Location = new System.Drawing.Point(22, 83);
            this.labelPlugInSelection.Name = "labelPlugInSelection";
            this.labelPlugInSelection.Size = new System.Drawing.Size(512, 32);
            this.labelPlugInSelection.TabIndex = 2;
            this.labelPlugInSelection.Text = "The Garladex plug-ins that appear in black were detected on the {0} cluster. Select a plug-in to configure:";
            this.labelPlugInSelection.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // toolTipList
            // 
            this.toolTipList.ShowAlways = true;
            // 
            // listViewPlugIns
            // 
            this.listViewPlugIns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderPlugIns});
            this.listViewPlugIns.FullRowSelect = true;
            this.listViewPlugIns.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewPlugIns.Location = new System.Drawing.Point(22, 118);
            this.listViewPlugIns.MultiSelect = false;
            this.listViewPlugIns.Name = "listViewPlugIns";
            this.listViewPlugIns.Size = new System.Drawing.Size(308, 207);
            this.listViewPlugIns.TabIndex = 10;
            this.listViewPlugIns.UseCompatibleStateImageBehavior = false;
            this.listViewPlugIns.View = System.Windows.Forms.View.Details;
            this.listViewPlugIns.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewPlugIns_ItemSelectionChanged);
            this.listViewPlugIns.SelectedIndexChanged += new System.EventHandler(this.listViewPlugIns_SelectedIndexChanged);
            // 
            // columnHeaderPlugIns
            // 
            this.columnHeaderPlugIns.Text = string.Format(Properties.Resources.Wizard_Plugins_columnHeaderPlugIns, ApplicationConfig.AppShortName);
            this.columnHeaderPlugIns.Width = 304;
            // 
            // WizardPagePlugIns
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.listViewPlugIns);
            this.Controls.Add(this.labelPlugInSelection);
            this.Name = "WizardPagePlugIns";
            this.Size = new System.Drawing.Size(592, 349);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.labelPlugInSelection, 0);
            this.Controls.SetChildIndex(this.listViewPlugIns, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
