/*
 * Lets the user choose which cluster nodes act as proxies, and in what order, by moving them
 * between an available list and a proxy list. SetDataToUIElements fills both lists from
 * WizardData.ClusterNodes, using each node's PreferredProxyIndex to decide where it goes and in
 * what order. SetUIElementsToData writes the order back by first resetting every node to -1 and
 * then storing each proxy item's list position. The Add, Remove, Up and Down handlers move
 * ListViewItems whose Tag holds the ClusterNode, then refresh button states. ValidateProxyNodes
 * flags an empty proxy list on labelProxyNodes, and GetSummaryInfo reports the result together
 * with the multi-proxy flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
  /// <summary>
  /// Wizard page for selecting the proxy nodes of a cluster
  /// </summary>
  class WizardPageProxyNodes : ClusterConfigPageBase
  {
    #region Private Fields

    private Label labelAvailableNodes;
    private ListView listViewAvailableNodes;
    private ColumnHeader nameHeaderConfigured;
    private ColumnHeader statusHeaderConfigured;
    private Label labelProxyNodes;
    /// <summary>
    /// Item order in this list is the proxy order: SetUIElementsToData turns each item's Index into
    /// the node's PreferredProxyIndex, so the first item becomes index 0.
    /// </summary>
    private ListView listViewPreferredNodes;
    private ColumnHeader nameHeaderNew;
    private ColumnHeader statusHeaderNew;
    private ToolTip toolTipAddIPs;
    private Label labelDescription;
    private Button buttonAdd;
    private Button buttonRemove;
    private CheckBox checkBoxCSVchange;
    private Button buttonDown;
    private Button buttonUp;
    /// <summary>
    /// Validates that there is a proxy specified
    /// </summary>
    private ErrorProvider errorProviderProxyNodes;
    /// <summary>
    /// Used to sort proxyNodes before they are shown; the ordering itself comes from
    /// ClusterConfigWizard.ProxyNodeComparer.
    /// </summary>
    private Comparison<ClusterNode> nodeComparer = new Comparison<ClusterNode>(ClusterConfigWizard.ProxyNodeComparer);
    /// <summary>
    /// Working list rebuilt by each SetDataToUIElements call; it gathers the nodes that go into
    /// listViewPreferredNodes before they are sorted.
    /// </summary>
    private List<ClusterNode> proxyNodes = new List<ClusterNode>();
    private CheckBox multiProxyCheckBox;

    #endregion Private Fields

    /// <summary>
    /// Creates the proxy nodes page
    /// </summary>
    public WizardPageProxyNodes()
    {
      InitializeComponent();
    }

    #region [Docs] Wizard Handling of the [old] ConfigurationWizardPage

    #region Methods

    #region Public Methods

    /// <summary>
    /// Retrieves the summary info of all data from the Wizard's configurations
    /// </summary>
    public override IList<SummarizableEntry> GetSummaryInfo()
    {
      ClusterConfigWizardData wizardData = WizardData;
      IList<SummarizableEntry> result = new List<SummarizableEntry>();
      result.Add(new SummarizableEntry(NewLine));
      result.Add(new SummarizableEntry(Resources.Wizard_ProxyNodes_Summary_Settings + NewLine, FontStyle.Bold));

      // The entries returned here are restyled in place below, so the wizard's proxy list info
      // appears nested under this page's bold settings heading.
      IList<SummarizableEntry> proxyNodesListInfo = Wizard.GetProxyNodesListInfo(NewLine, OptionIndent);

      foreach (SummarizableEntry entry in proxyNodesListInfo)
      {
        // Bold entries, the headings inside the returned info, drop to regular with one indent;
        // all other entries get two indents to sit beneath them.
        if (entry.EntryFontStyle == FontStyle.Bold)
        {
          entry.EntryFontStyle = FontStyle.Regular;
          entry.EntryText = OptionIndent + entry.EntryText;
        }
        else
        {
          entry.EntryText = OptionIndent + OptionIndent + entry.EntryText;
        }
        result.Add(entry);
      }

      #region Multi-proxy enabled summary

      // The multi-proxy lines appear only when the flag is set, which is why the multi-proxy line
      // always reads Yes inside this block.
      if (WizardData.CheckMultiProxyEnabled)
      {
        result.Add(new SummarizableEntry(NewLine));
        result.Add(new SummarizableEntry(OptionIndent + Resources.Wizard_ProxyNodes_Summary_Status + NewLine, FontStyle.Regular));

        result.Add(new SummarizableEntry(OptionIndent + OptionIndent + Resources.Proxy_Nodes_Multi_Flag + Resources.Wizard_ProxyNodes_Summary_Yes + NewLine));
        // ChangeCSVownership is the value SetUIElementsToData copied from checkBoxCSVchange.
        string checkChangeCSV = (WizardData.ChangeCSVownership ? Resources.Wizard_ProxyNodes_Summary_Yes : Resources.Wizard_ProxyNodes_Summary_No);
        result.Add(new SummarizableEntry(OptionIndent + OptionIndent + Resources.Proxy_Nodes_Change_Ownership_Flag + checkChangeCSV + NewLine));
      }

      #endregion
      return result;
    }
    internal override void LoadPage()
    {
      base.LoadPage();

      // Hide the Up and Down buttons
      buttonUp.Visible = false;
      buttonDown.Visible = false;
    }

    /// <summary>
    /// Handles the event related to setting the page as being active.  Will set the last page to this wizard page in the navigation
    /// </summary>
    /// <param name="e">Information about the page activation</param>
    internal override void PageSetActive(WizardEventArgs e)
    {
      base.PageSetActive(e);

      ClusterConfigWizardData wizardData = WizardData;
      listViewPreferredNodes.ShowItemToolTips = true;

      // The available-list tooltip embeds the current cluster's server share name through the
      // resource format string.
      this.toolTipAddIPs.SetToolTip(listViewAvailableNodes, string.Format(Resources.Wizard_ProxyNodes_listViewAvailableNodes, wizardData.CurrentClusterData.MostSpecificClusterServerShareName));

      this.toolTipAddIPs.SetToolTip(listViewPreferredNodes, Resources.Wizard_ProxyNodes_listViewPreferredNodes);

      multiProxyCheckBox.Text = Resources.Proxy_Nodes_Multi_Flag;
      checkBoxCSVchange.Text = Resources.Proxy_Nodes_Change_Ownership_Flag;

      // labelDescription.Text starts as the designer's format string, with {0} for the cluster
      // terminology and {1} for the node name. Once formatted it has no placeholders left, so any
      // later string.Format on it returns the text unchanged.
      labelDescription.Text = string.Format(labelDescription.Text, wizardData.CurrentPlugIn.ClusterTerminology, wizardData.LocalNodeName);

      // Passing false marks an empty proxy list with the info icon only and shows no dialog.
      ValidateProxyNodes(false);
    }

    /// <summary>
    /// Sets the data to the UI elements.
    /// </summary>
    internal override void SetDataToUIElements()
    {
      // All three collections are cleared so that repeated calls rebuild the lists instead of
      // adding duplicate items.
      this.listViewAvailableNodes.Items.Clear();
      this.listViewPreferredNodes.Items.Clear();
      this.proxyNodes.Clear();
      ClusterNode localNode = null;
      ListViewItem localItem = null;

      // Forced on here, but outside RCT EnableAccordingToCurrentSelections sets it again from
      // WizardData.CheckMultiProxyEnabled.
      multiProxyCheckBox.Checked = true;
      checkBoxCSVchange.Checked = WizardData.ChangeCSVownership;

      // In RCT mode both checkboxes are hidden, and EnableAccordingToCurrentSelections treats the
      // page as multi-proxy enabled regardless of the flag.
      if (WizardData.ConfigSelection == ClusterConfigWizard.ConfigSelection.RCT)
      { // These controls are not accessible in this flow
        checkBoxCSVchange.Visible = false;
        multiProxyCheckBox.Visible = false;
      }

      foreach (ClusterNode node in WizardData.ClusterNodes)
      {
        ListViewItem nodeItem = new ListViewItem();
        nodeItem.Text = node.Name;
        nodeItem.Tag = node;
        nodeItem.SubItems.Add(node.State.ToString());
        // Determine if this is the local machine
        if (node.Name.ToUpper().Equals(WizardData.LocalNodeName.ToUpper()))
        {
          localNode = node;
          localItem = nodeItem;
        }
        // Determine if it is available or in the proxy list
        if ((node.State == ClusterNodeState.Up || node.State == ClusterNodeState.Paused) && node.PreferredProxyIndex < 0 &&
          node.IsWindowsBaseClientInstalled && node.IsDesiredPlugInInstalled)
        {
          this.listViewAvailableNodes.Items.Add(nodeItem);
        }
        else if (node.PreferredProxyIndex >= 0)
        {
          proxyNodes.Add(node);
        }
      }

      // Make sure there is at least one proxy node in the list
      if (proxyNodes.Count < 1)
      {
        if (localItem != null && localNode != null)
        {
          this.listViewAvailableNodes.Items.Remove(localItem);
          proxyNodes.Add(localNode);
        }
        else
        {
          string logMessage="None of the cluster nodes were found to be the local node!";
          Program.Logger.Warn(logMessage);
        }
      }

      // Fresh items are built for the proxy list, so the localItem moved earlier is not reused
      // here.
      proxyNodes.Sort(nodeComparer);
      foreach (ClusterNode node in proxyNodes)
      {
        ListViewItem nodeItem = new ListViewItem();
        nodeItem.Text = node.Name;
        // A local node added by the fallback above still has a negative index, because proxyNodes
        // was empty only when no node had an index of 0 or more. It therefore gets no primary
        // suffix until the data has been saved and reloaded.
        if (node.PreferredProxyIndex == 0)
        {
          nodeItem.Text += Resources.Wizard_ProxyNodes_NodeItem_primary;
          nodeItem.ToolTipText = Resources.Remove_Primary_ToolTipe;
          labelDescription.Text = string.Format(labelDescription.Text, WizardData.CurrentPlugIn.ClusterTerminology, nodeItem.Text);
        }
        else
        {
          nodeItem.ToolTipText = Resources.Wizard_ProxyNodes_listViewPreferredNodes;
        }
        nodeItem.Tag = node;
        nodeItem.SubItems.Add(node.State.ToString());
        this.listViewPreferredNodes.Items.Add(nodeItem);
      }
    }

    /// <summary>
    /// Sets the data from the UI elements into the Wizard Data
    /// </summary>
    /// <param name="wizEventArgs">The event args.</param>
    internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
    {
      // Clear out the current preferences
      foreach (ClusterNode node in WizardData.ClusterNodes)
      {
        // Resetting every node first ensures that nodes moved back to the available list no longer
        // count as proxies.
        node.PreferredProxyIndex = -1;
      }
      WizardData.ChangeCSVownership = checkBoxCSVchange.Checked;
      ListView.ListViewItemCollection preferredItems = this.listViewPreferredNodes.Items;
      // List position becomes the stored index. For example, items [B, A] give B index 0 (primary)
      // and A index 1.
      foreach (ListViewItem preferredItem in preferredItems)
      {
        ClusterNode preferredNode = null;
        if (preferredItem.Tag is ClusterNode)
        {
          preferredNode = (ClusterNode)preferredItem.Tag;
          foreach (ClusterNode node in WizardData.ClusterNodes)
          {
            // The item's Tag is matched against the same WizardData.ClusterNodes collection that
            // SetDataToUIElements took it from.
            if (preferredNode == node)
            {
              node.PreferredProxyIndex = preferredItem.Index;
              break;
            }
          }
        }

      }
    }

    #endregion Public Methods

    #region [old] Private Methods from CIC

    /// <summary>
    /// Changes the state of the UI elements based on current selections
    /// </summary>
    protected override void EnableAccordingToCurrentSelections()
    {
      bool IsMultiproxyEnabled = false;
      bool IsPrimaryNodeSelected = false;

      // Outside RCT, every list, button and the CSV checkbox follows CheckMultiProxyEnabled, so
      // clearing the flag locks the page.
      if (WizardData.ConfigSelection != ClusterConfigWizard.ConfigSelection.RCT)
      { // Controls only accessible outside of RCT mode
        multiProxyCheckBox.Checked = WizardData.CheckMultiProxyEnabled;
        buttonAdd.Enabled = WizardData.CheckMultiProxyEnabled;
        buttonRemove.Enabled = WizardData.CheckMultiProxyEnabled;
        buttonUp.Enabled = WizardData.CheckMultiProxyEnabled;
        buttonDown.Enabled = WizardData.CheckMultiProxyEnabled;
        checkBoxCSVchange.Enabled = WizardData.CheckMultiProxyEnabled;
        listViewAvailableNodes.Enabled = WizardData.CheckMultiProxyEnabled;
        listViewPreferredNodes.Enabled = WizardData.CheckMultiProxyEnabled;
      }
      // Remove and Add are then narrowed further by the current selections below.
      if (WizardData.CheckMultiProxyEnabled || WizardData.ConfigSelection == ClusterConfigWizard.ConfigSelection.RCT)
      { // Multi-proxy enabled or RCT selected
        IsMultiproxyEnabled = true;
        ListView.SelectedListViewItemCollection selClusNodes = this.listViewPreferredNodes.SelectedItems;
        ClusterNode node;
        // The primary check covers any selection in the proxy list, while Add responds only to a
        // selection in the focused list. The click handlers call Focus before re-evaluating so that
        // the Add check sees the list the items were moved into.
        if (selClusNodes != null && selClusNodes.Count > 0)
        {
          foreach (ListViewItem listViewItem in selClusNodes)
          {
            if (listViewItem.Tag is ClusterNode)
            {
              node = (ClusterNode)listViewItem.Tag;
              // This checks the stored PreferredProxyIndex, not the item's current position, so an
              // item moved into the list this session is never treated as primary.
              if (node.PreferredProxyIndex == 0)
              {
                IsPrimaryNodeSelected = true;
                break;
              }
            }
          }
        }
        // The primary proxy cannot be removed, so selecting it disables Remove even when other
        // selected items could be removed.
        buttonRemove.Enabled = IsMultiproxyEnabled && !IsPrimaryNodeSelected;

        bool addingSelected = false;

        ListView.SelectedIndexCollection selAvailableNodes = this.listViewAvailableNodes.SelectedIndices;
        if (this.listViewAvailableNodes.Focused && selAvailableNodes != null && selAvailableNodes.Count > 0)
        {
          addingSelected = true;
        }
        buttonAdd.Enabled = addingSelected;
      }
    }

    #endregion Private Methods from CIC

    #region Validation

    /// <summary>
    /// Handles the validation of the page
    /// </summary>
    /// <returns>true if the page is valid, false otherwise</returns>
    internal override bool ValidatePage()
    {
      bool result = ValidateProxyNodes(true);
      return result;
    }

    /// <summary>
    /// Validates the proxy nodes list
    /// </summary>
    /// <param name="noneIsError">True if no proxies is an error</param>
    /// <returns>True if there is at least one or more proxies</returns>
    protected virtual bool ValidateProxyNodes(bool noneIsError)
    {
      bool isValid = false;

      // The error icon is the default; it is replaced by the info icon below when an empty list is
      // only informational.
      ClusterConfigWizard.IconTypes iconType = ClusterConfigWizard.IconTypes.Error;

      if (!noneIsError)
      {
        iconType = ClusterConfigWizard.IconTypes.Info;
      }

      // Any item in the proxy list makes the page valid, and setting an empty error string clears
      // the icon.
      if (listViewPreferredNodes.Items.Count > 0)
      {
        errorProviderProxyNodes.SetError(this.labelProxyNodes, string.Empty);
        isValid = true;
      }
      else
      {
        // The icon is set before the message so the flag on labelProxyNodes shows as either info
        // or error.
        errorProviderProxyNodes.Icon = Wizard.GetIcon(iconType);
        errorProviderProxyNodes.SetError(this.labelProxyNodes, Resources.Invalid_Proxy_Nodes);
        isValid = false;
      }

      // The dialog appears only on a real validation attempt, not on the informational checks made
      // while editing.
      if (!isValid && noneIsError)
      {
        MessageBox.Show(GUI.Properties.Resources.Invalid_Fields_dlg_Msg,
          GUI.Properties.Resources.Invalid_Fields_Dlg_Title,
          MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }

      return isValid;
    }

    #endregion Validation

    #region Events

    /// <summary>
    /// Handles the event related to changing the selected node in the list of available nodes
    /// </summary>
    /// <param name="sender">The event source</param>
    /// <param name="e">The event args</param>
    private void listViewAvailableNodes_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      EnableAccordingToCurrentSelections();
    }

    /// <summary>
    /// Handles the event related to changing the selected node in the list of preferred nodes
    /// </summary>
    /// <param name="sender">The event source</param>
    /// <param name="e">The event args</param>
    private void listViewPreferredNodes_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      EnableAccordingToCurrentSelections();
    }

    /// <summary>
    /// Handles the event of clicking on the Add button
    /// </summary>
    /// <param name="sender">The event source</param>
    /// <param name="e">The event args</param>
    private void buttonAdd_Click(object sender, System.EventArgs e)
    {
      // Moved items keep their Tag and are appended at the end of the proxy list, so they rank
      // after the existing proxies.
      ListView.SelectedListViewItemCollection selAvailableNodes = this.listViewAvailableNodes.SelectedItems;
      if (selAvailableNodes != null && selAvailableNodes.Count > 0)
      {
        foreach (ListViewItem item in selAvailableNodes)
        {
          if (item.Tag is ClusterNode)
          {
            this.listViewAvailableNodes.Items.Remove(item);
            this.listViewPreferredNodes.Items.Add(item);
          }
        }
      }
      this.listViewPreferredNodes.Focus();
      // Re-validating clears the indicator once the proxy list has at least one item.
      ValidateProxyNodes(false);
      EnableAccordingToCurrentSelections();
    }

    /// <summary>
    /// Handles the event of clicking on the Remove button
    /// </summary>
    /// <param name="sender">The event source</param>
    /// <param name="e">The event args</param>
    private void buttonRemove_Click(object sender, System.EventArgs e)
    {
      ListView.SelectedListViewItemCollection selPreferredNodes = this.listViewPreferredNodes.SelectedItems;
      if (selPreferredNodes != null && selPreferredNodes.Count > 0)
      {
        foreach (ListViewItem item in selPreferredNodes)
        {
          if (item.Tag is ClusterNode)
          {
            this.listViewPreferredNodes.Items.Remove(item);
            this.listViewAvailableNodes.Items.Add(item);
          }
        }
      }
      // After items are moved back, focus goes to the available list, which the Add check below
      // looks at.
      this.listViewAvailableNodes.Focus();
      // Removing the last proxy brings back the info indicator.
      ValidateProxyNodes(false);
      EnableAccordingToCurrentSelections();
    }

    /// <summary>
    /// Handles the event of clicking on the Up button
    /// </summary>
    /// <param name="sender">The event source</param>
    /// <param name="e">The event args</param>
    private void buttonUp_Click(object sender, System.EventArgs e)
    {
      ListView.SelectedListViewItemCollection selPreferredNodes = this.listViewPreferredNodes.SelectedItems;
      if (selPreferredNodes != null && selPreferredNodes.Count > 0)
      {
        foreach (ListViewItem item in selPreferredNodes)
        {
          if (item.Tag is ClusterNode)
          {
            // Swaps the item with the one above it. For example, with [A,B,C] and B selected,
            // index is 0 and swapItem is A: removing B gives [A,C], inserting at 0 gives [B,A,C],
            // removing A gives [B,C], and inserting at 1 gives [B,A,C]. The first item fails the
            // bounds check and stays put.
            int index = item.Index - 1;
            if (index >= 0 && index < this.listViewPreferredNodes.Items.Count)
            {
              ListViewItem swapItem = this.listViewPreferredNodes.Items[index];
              listViewPreferredNodes.Items.Remove(item);
              listViewPreferredNodes.Items.Insert(index, item);
              listViewPreferredNodes.Items.Remove(swapItem);
              listViewPreferredNodes.Items.Insert(index + 1, swapItem);
            }
          }
        }
      }
      this.listViewPreferredNodes.Focus();
      EnableAccordingToCurrentSelections();
    }

    /// <summary>
    /// Handles the event of clicking on the Down button
    /// </summary>
    /// <param name="sender">The event source</param>
    /// <param name="e">The event args</param>
    private void buttonDown_Click(object sender, System.EventArgs e)
    {
      ListView.SelectedListViewItemCollection selPreferredNodes = this.listViewPreferredNodes.SelectedItems;
      if (selPreferredNodes != null && selPreferredNodes.Count > 0)
      {
        // Walks the selection from the last item up so that a lower selected item moves before the
        // one above it would swap into its place.
        for (int i = selPreferredNodes.Count - 1; i >= 0; i--)
        {
          ListViewItem item = selPreferredNodes[i];
          if (item.Tag is ClusterNode)
          {
            // Mirror of the Up swap. For example, with [A,B,C] and B selected, index is 2 and
            // swapItem is C, giving [A,C,B]. The last item fails the bounds check, since index
            // equals Count.
            int index = item.Index + 1;
            if (index >= 0 && index < this.listViewPreferredNodes.Items.Count)
            {
              ListViewItem swapItem = this.listViewPreferredNodes.Items[index];
              listViewPreferredNodes.Items.Remove(item);
              listViewPreferredNodes.Items.Insert(index, item);
              listViewPreferredNodes.Items.Remove(swapItem);
              listViewPreferredNodes.Items.Insert(index - 1, swapItem);
            }
          }
        }
      }
      this.listViewPreferredNodes.Focus();
      EnableAccordingToCurrentSelections();
    }

    private void multiProxyCheckBox_Click(object sender, System.EventArgs e)
    {
      // The flag is stored in WizardData before refreshing because
      // EnableAccordingToCurrentSelections reads it back from there.
      WizardData.CheckMultiProxyEnabled = multiProxyCheckBox.Checked;
      EnableAccordingToCurrentSelections();
    }
    #endregion Events

    #endregion Methods

    #endregion

    #region Component Designer generated code

    /// <summary>
    /// The components container owns the tooltip and the error provider created in
    /// InitializeComponent, so disposing it releases both.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private IContainer components = null;

    /// <summary>
    /// The text assigned to labelDescription here is the format string that PageSetActive and
    /// SetDataToUIElements fill in, so its {0} and {1} placeholders must stay.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.labelAvailableNodes = new System.Windows.Forms.Label();
      this.listViewAvailableNodes = new System.Windows.Forms.ListView();
      this.nameHeaderConfigured = new System.Windows.Forms.ColumnHeader();
      this.statusHeaderConfigured = new System.Windows.Forms.ColumnHeader();
      this.labelProxyNodes = new System.Windows.Forms.Label();
      this.listViewPreferredNodes = new System.Windows.Forms.ListView();
      this.nameHeaderNew = new System.Windows.Forms.ColumnHeader();
      this.statusHeaderNew = new System.Windows.Forms.ColumnHeader();
      this.toolTipAddIPs = new System.Windows.Forms.ToolTip(this.components);
      this.labelDescription = new System.Windows.Forms.Label();
      this.buttonAdd = new System.Windows.Forms.Button();
      this.buttonRemove = new System.Windows.Forms.Button();
      this.buttonDown = new System.Windows.Forms.Button();
      this.buttonUp = new System.Windows.Forms.Button();
      this.checkBoxCSVchange = new System.Windows.Forms.CheckBox();
      this.errorProviderProxyNodes = new System.Windows.Forms.ErrorProvider(this.components);
      this.multiProxyCheckBox = new System.Windows.Forms.CheckBox();
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderProxyNodes)).BeginInit();
      this.SuspendLayout();
      // 
      // Label_PageTitle
      // 
      this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
      this.LabelPageTitle.Size = new System.Drawing.Size(564, 54);
      this.LabelPageTitle.TabIndex = 0;
      this.LabelPageTitle.Text = "Proxy Nodes - default title";
      // 
      // Label_PageDescription
      // 
      this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.LabelPageDescription.Location = new System.Drawing.Point(14, 66);
      this.LabelPageDescription.Size = new System.Drawing.Size(564, 20);
      this.LabelPageDescription.TabIndex = 1;
      this.LabelPageDescription.Text = "";
      // 
      // labelAvailableNodes
      // 
      this.labelAvailableNodes.AutoSize = true;
      this.labelAvailableNodes.Location = new System.Drawing.Point(15, 101);
      this.labelAvailableNodes.Name = "labelAvailableNodes";
      this.labelAvailableNodes.Size = new System.Drawing.Size(85, 13);
      this.labelAvailableNodes.TabIndex = 3;
      this.labelAvailableNodes.Text = GUI.Properties.Resources.Wizard_ProxyNodes_labelAvailableNodes;
      // 
      // listViewAvailableNodes
      // 
      this.listViewAvailableNodes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameHeaderConfigured,
            this.statusHeaderConfigured});
      this.listViewAvailableNodes.FullRowSelect = true;
      this.listViewAvailableNodes.Location = new System.Drawing.Point(18, 117);
      this.listViewAvailableNodes.Name = "listViewAvailableNodes";
      this.listViewAvailableNodes.Size = new System.Drawing.Size(223, 180);
      this.listViewAvailableNodes.TabIndex = 4;
      this.listViewAvailableNodes.UseCompatibleStateImageBehavior = false;
      this.listViewAvailableNodes.View = System.Windows.Forms.View.Details;
      this.listViewAvailableNodes.SelectedIndexChanged += new System.EventHandler(this.listViewAvailableNodes_SelectedIndexChanged);
      // 
      // nameHeaderConfigured
      // 
      this.nameHeaderConfigured.Text = GUI.Properties.Resources.Name;
      this.nameHeaderConfigured.Width = 140;
      // 
      // statusHeaderConfigured
      // 
      this.statusHeaderConfigured.Text = "Status";
      this.statusHeaderConfigured.Width = 79;
      // 
      // labelProxyNodes
      // 
      this.labelProxyNodes.AutoSize = true;
      this.labelProxyNodes.Location = new System.Drawing.Point(302, 101);
      this.labelProxyNodes.Name = "labelProxyNodes";
      this.labelProxyNodes.Size = new System.Drawing.Size(68, 13);
      this.labelProxyNodes.TabIndex = 5;
      this.labelProxyNodes.Text = GUI.Properties.Resources.Wizard_ProxyNodes_labelProxyNodes;
      // 
      // listViewPreferredNodes
      // 
      this.listViewPreferredNodes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameHeaderNew,
            this.statusHeaderNew});
      this.listViewPreferredNodes.FullRowSelect = true;
      this.listViewPreferredNodes.Location = new System.Drawing.Point(305, 117);
      this.listViewPreferredNodes.Name = "listViewPreferredNodes";
      this.listViewPreferredNodes.Size = new System.Drawing.Size(223, 180);
      this.listViewPreferredNodes.TabIndex = 6;
      this.listViewPreferredNodes.UseCompatibleStateImageBehavior = false;
      this.listViewPreferredNodes.View = System.Windows.Forms.View.Details;
      this.listViewPreferredNodes.SelectedIndexChanged += new System.EventHandler(this.listViewPreferredNodes_SelectedIndexChanged);
      // 
      // nameHeaderNew
      // 
      this.nameHeaderNew.Text = GUI.Properties.Resources.Name;
      this.nameHeaderNew.Width = 140;
      // 
      // statusHeaderNew
      // 
      this.statusHeaderNew.Text = GUI.Properties.Resources.Status;
      this.statusHeaderNew.Width = 79;
      // 
      // labelDescription
      // 
      this.labelDescription.Location = new System.Drawing.Point(15, 66);
      this.labelDescription.Name = "labelDescription";
      this.labelDescription.Size = new System.Drawing.Size(564, 33);
      this.labelDescription.TabIndex = 2;
      this.labelDescription.Text = "Select the proxy nodes from the list of available nodes. The Garladex {0} client wi" +
  "ll be configured on the primary proxy node \"{1}\".";
      // 
      // buttonAdd
      // 
      this.buttonAdd.Location = new System.Drawing.Point(252, 189);
      this.buttonAdd.Name = "buttonAdd";
      this.buttonAdd.Size = new System.Drawing.Size(45, 23);
      this.buttonAdd.TabIndex = 7;
      this.buttonAdd.Text = ">>";
      this.buttonAdd.UseVisualStyleBackColor = true;
      this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
      // 
      // buttonRemove
      // 
      this.buttonRemove.Location = new System.Drawing.Point(252, 218);
      this.buttonRemove.Name = "buttonRemove";
      this.buttonRemove.Size = new System.Drawing.Size(45, 23);
      this.buttonRemove.TabIndex = 8;
      this.buttonRemove.Text = "<<";
      this.buttonRemove.UseVisualStyleBackColor = true;
      this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
      // 
      // buttonDown
      // 
      this.buttonDown.Location = new System.Drawing.Point(535, 228);
      this.buttonDown.Name = "buttonDown";
      this.buttonDown.Size = new System.Drawing.Size(45, 23);
      this.buttonDown.TabIndex = 10;
      this.buttonDown.Text = Resources.Button_Text_Down;
      this.buttonDown.UseVisualStyleBackColor = true;
      this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
      // 
      // buttonUp
      // 
      this.buttonUp.Location = new System.Drawing.Point(535, 198);
      this.buttonUp.Name = "buttonUp";
      this.buttonUp.Size = new System.Drawing.Size(45, 23);
      this.buttonUp.TabIndex = 9;
      this.buttonUp.Text = Resources.Button_Text_Up;
      this.buttonUp.UseVisualStyleBackColor = true;
      this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
      // 
      // checkBoxCSVchange
      // 
      this.checkBoxCSVchange.AutoSize = true;
      this.checkBoxCSVchange.Checked = true;
      this.checkBoxCSVchange.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxCSVchange.Location = new System.Drawing.Point(17, 313);
      this.checkBoxCSVchange.Name = "checkBoxCSVchange";
      this.checkBoxCSVchange.Size = new System.Drawing.Size(320, 17);
      this.checkBoxCSVchange.TabIndex = 2;
      this.checkBoxCSVchange.Text = GUI.Properties.Resources.Proxy_Nodes_Change_Ownership_Flag;
      this.checkBoxCSVchange.UseVisualStyleBackColor = true;
      // 
      // errorProviderProxyNodes
      // 
      this.errorProviderProxyNodes.ContainerControl = this;
      // 
      // multiProxyCheckBox
      // 
      this.multiProxyCheckBox.AutoSize = true;
      this.multiProxyCheckBox.Location = new System.Drawing.Point(17, 46);
      this.multiProxyCheckBox.Name = "multiProxyCheckBox";
      this.multiProxyCheckBox.Size = new System.Drawing.Size(153, 17);
      this.multiProxyCheckBox.TabIndex = 11;
      this.multiProxyCheckBox.Text = "Enable Multi Proxy Backup";
      this.multiProxyCheckBox.UseVisualStyleBackColor = true;
      this.multiProxyCheckBox.Click += new System.EventHandler(this.multiProxyCheckBox_Click);
      // 
      // WizardPageProxyNodes
      // 
      this.Controls.Add(this.multiProxyCheckBox);
      this.Controls.Add(this.checkBoxCSVchange);
      this.Controls.Add(this.buttonRemove);
      this.Controls.Add(this.buttonAdd);
      this.Controls.Add(this.labelDescription);
      this.Controls.Add(this.listViewPreferredNodes);
      this.Controls.Add(this.labelProxyNodes);
      this.Controls.Add(this.listViewAvailableNodes);
      this.Controls.Add(this.labelAvailableNodes);
      this.Controls.Add(this.buttonDown);
      this.Controls.Add(this.buttonUp);
      this.Name = "WizardPageProxyNodes";
      this.Size = new System.Drawing.Size(592, 349);
      this.Controls.SetChildIndex(this.buttonUp, 0);
      this.Controls.SetChildIndex(this.buttonDown, 0);
      this.Controls.SetChildIndex(this.LabelPageTitle, 0);
      this.Controls.SetChildIndex(this.LabelPageDescription, 0);
      this.Controls.SetChildIndex(this.labelAvailableNodes, 0);
      this.Controls.SetChildIndex(this.listViewAvailableNodes, 0);
      this.Controls.SetChildIndex(this.labelProxyNodes, 0);
      this.Controls.SetChildIndex(this.listViewPreferredNodes, 0);
      this.Controls.SetChildIndex(this.labelDescription, 0);
      this.Controls.SetChildIndex(this.buttonAdd, 0);
      this.Controls.SetChildIndex(this.buttonRemove, 0);
      this.Controls.SetChildIndex(this.checkBoxCSVchange, 0);
      this.Controls.SetChildIndex(this.multiProxyCheckBox, 0);
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderProxyNodes)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion Component Designer generated code

  }
}
