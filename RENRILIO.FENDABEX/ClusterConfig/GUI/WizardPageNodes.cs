/*
 * Shows the cluster nodes in a details list that is for display only, one row per node with its
 * state, owner flag, whether the base client, plug-in and agent are installed, and its OS.
 * LoadPage sets the explanatory label from the plug-in type, and SetDataToUIElements fills the
 * rows. The two settings hooks set the show flags, and PageSetActive reads them to hide columns,
 * so a flag only takes effect if its hook has run before PageSetActive. ValidatePage accepts every
 * state, and SetUIElementsToData records nothing back into the wizard data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RENRILIO.FENDABEX.ClusterConfig.GUI;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
  // ----------------------------------------------------------------------
  /// <summary>
  /// Wizard page listing the cluster nodes together with their status,
  /// ownership, installed components and operating system.
  /// </summary>
  // ----------------------------------------------------------------------
  internal partial class WizardPageNodes : ClusterConfigPageBase
  {
    #region Members

    private const int gapBelowDescription = 7;
    private const int gapBelowServiceCtrls = 15;
    private const int gapBelowNodesLabel = 3;
    private const int gapBelowNodesList = 25;

    /// <summary>
    /// Defaults show the plug-in and cluster client columns and hide the owner column.
    /// PageSetActive only ever narrows a column to zero width and never widens it again, so turning
    /// a flag back to true does not bring its column back, except the plug-in column, which the
    /// HyperV case sets to 90.
    /// </summary>
    private bool showPlugInColumn = true;
    private bool showIsOwnerColumn = false;
    private bool showVirtualClientColumn = true;

    #endregion

    #region Constructors

    // ----------------------------------------------------------------------
    public WizardPageNodes()
    {
      InitializeComponent();
    }

    #endregion

    #region Methods

    // ----------------------------------------------------------------------
    public override IList<SummarizableEntry> GetSummaryInfo()
    {
      ClusterConfigWizardData wizardData = WizardData;
      IList<SummarizableEntry> summary = new List<SummarizableEntry>();

      //Add the list of potential nodes to participate in the Cluster backup and restore operations.
      IList<SummarizableEntry> nodeSummaryInfo = Wizard.GetNodeListSummaryInfo(NewLine, OptionIndent);
      // Copies the entries the wizard builds for the node list into a new list, so the caller gets
      // a list belonging to this page rather than the wizard's.
      foreach (SummarizableEntry m in nodeSummaryInfo)
      {
        summary.Add(m);
      }

      return summary;
    }

    // ----------------------------------------------------------------------
    /// <summary>
    /// Perform any necessary initialization when the page is initialized by the wizard.
    /// 
    /// The call to base LoadPage() must be the first line in your code.
    /// </summary>
    // ----------------------------------------------------------------------
    internal override void LoadPage()
    {
      base.LoadPage();

      // the text of the nodes label is dependent on plugin type
      ClusterConfigWizardData wizardData = (ClusterConfigWizardData)Wizard.WizardsData;
      PlugIn.PlugInTypes plugInType = wizardData.CurrentPlugInType;

      // For HyperV the label has only the first sentence, filled with the cluster name. Every
      // other type also appends ClusterNodesLabel2, filled with the current plug-in's client name,
      // so that path reads CurrentPlugIn.
      switch(plugInType)
      {
        case (PlugIn.PlugInTypes.HyperV):
          labelNodes.Text = String.Format(Properties.Resources.ClusterNodesLabel1,
                                wizardData.CurrentClusterData.ClusterName);
          break;


        default:
          labelNodes.Text = String.Format(Properties.Resources.ClusterNodesLabel1,
                                wizardData.CurrentClusterData.ClusterName) +
                                String.Format(Properties.Resources.ClusterNodesLabel2,
                                wizardData.CurrentPlugIn.ClientName);
          break;
      }

      listViewNodes.Enabled = true;
    }

    // ----------------------------------------------------------------------
    internal override void PageSetActive(WizardEventArgs e)
    {
      base.PageSetActive(e);
      
      // The Count check stops an index-out-of-range error if the list has fewer columns than the
      // enum. A zero width hides the column without removing it, so the enum indices still line up
      // with the subitem positions.
      if (!showPlugInColumn &&
          listViewNodes.Columns.Count > ((int)NodeListColumns.PlugIn))
      {
        listViewNodes.Columns[(int)NodeListColumns.PlugIn].Width = 0;
      }
      if (!showIsOwnerColumn &&
          listViewNodes.Columns.Count > ((int)NodeListColumns.IsOwner))
      {
        listViewNodes.Columns[(int)NodeListColumns.IsOwner].Width = 0;
      }

      if (!showVirtualClientColumn &&
          listViewNodes.Columns.Count > ((int)NodeListColumns.VirtualClient))
      {
        listViewNodes.Columns[(int)NodeListColumns.VirtualClient].Width = 0;
      }
      // The tooltip is rebuilt on each activation, so it picks up the current
      // MostSpecificClusterServerShareName, which the file-servers page may have changed after the
      // last visit.
      toolTipList.SetToolTip(listViewNodes, 
        String.Format(Properties.Resources.Wizard_Nodes_listViewNodes_ToolTip,
                      WizardData.CurrentClusterData.MostSpecificClusterServerShareName));
    }

    // ----------------------------------------------------------------------
    internal override void SetDataToUIElements()
    {
      // Now populate the list of the cluster nodes
      PopulateNodesList();
    }

    // ----------------------------------------------------------------------
    internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
    {
    }

    // ----------------------------------------------------------------------
    internal override bool ValidatePage()
    {
      // The list is for display only, so there is nothing for the user to get wrong and the page
      // always passes.
      bool bValid = true;

      return bValid;
    }

    // ---------------------------------------------------------------------
    /// <summary>
    /// Hook for subclasses to specialize page appearance and behavior based on
    /// virtual client type.
    /// </summary>
    // ---------------------------------------------------------------------
    protected override void SetVirtualClientTypeSpecificSettings()
    {
      ClusterConfigWizardData wizardData = WizardData;
      ClusterConfigWizard.VirtualClientTypes clientType = wizardData.VirtualClientType;
      // All three listed client types hide the cluster client and owner columns. Any other type
      // leaves the flags as they were, which by default is cluster client shown and owner hidden.
      switch (clientType)
      {
        case (ClusterConfigWizard.VirtualClientTypes.Failover):
          showVirtualClientColumn = false;
          showIsOwnerColumn = false;
          break;

        case (ClusterConfigWizard.VirtualClientTypes.Federated):
          showVirtualClientColumn = false;
          showIsOwnerColumn = false;
          break;

        case (ClusterConfigWizard.VirtualClientTypes.ProxyPhysical):
        case (ClusterConfigWizard.VirtualClientTypes.ProxyVirtual):
          showVirtualClientColumn = false;
          showIsOwnerColumn = false;
          break;
      }
    }

    // ---------------------------------------------------------------------
    /// <summary>
    /// Hook for subclasses to specialize page appearance and behavior based on
    /// plugin types
    /// </summary>
    // ---------------------------------------------------------------------
    protected override void SetPlugInSpecificSettings()
    {
      ClusterConfigWizardData wizardData = WizardData;
      PlugIn.PlugInTypes plugInType = wizardData.CurrentPlugInType;
      // The two file-server plug-ins hide the plug-in column, and the other listed types show it.
      // A type not listed here keeps whatever value the flag already had.
      switch(plugInType)
      {
        case PlugIn.PlugInTypes.FailoverFileServer:
          showPlugInColumn = false;
          break;
        case PlugIn.PlugInTypes.ProxyFileServer:
          showPlugInColumn = false;
          break;
        case PlugIn.PlugInTypes.HyperV:
          showPlugInColumn = true;

          // Rename the plug-in column and make it wider
          listViewNodes.Columns[(int)NodeListColumns.PlugIn].Text =
            Properties.Resources.HyperV + " Plug-in";
          listViewNodes.Columns[(int)NodeListColumns.PlugIn].Width = 90;
          break;
        case PlugIn.PlugInTypes.ExchangeDAG:
          showPlugInColumn = true;
          break;
        case PlugIn.PlugInTypes.SAP:
          showPlugInColumn = true;
          break;
        case PlugIn.PlugInTypes.SQL:
          showPlugInColumn = true;
          break;
        case PlugIn.PlugInTypes.SQLAlwaysOn:
          showPlugInColumn = true;
          break;
        case PlugIn.PlugInTypes.SharePoint:
          showPlugInColumn = true;
          break;
        case PlugIn.PlugInTypes.SharePointAlwaysOn:
          showPlugInColumn = true;
          break;
        case PlugIn.PlugInTypes.Lotus:
          showPlugInColumn = true;
          break;
        case PlugIn.PlugInTypes.Oracle:
          showPlugInColumn = true;
          break;
      }
    }
    #endregion

    #region private methods

    // ----------------------------------------------------------------------
    /// <summary>
    /// Enumeration to control the columns in the cluster nodes list.  changing the order of the enums
    /// impacts the display.
    /// </summary>
    // ----------------------------------------------------------------------
    private enum NodeListColumns
    {
      NodeName = 0,
      Status,
      IsOwner,
      BaseClient,
      PlugIn,
      VirtualClient,
      OS
    }

    // ----------------------------------------------------------------------
    private void PopulateNodesList()
    {
      // Clearing first means calling this again replaces the rows instead of adding a second copy
      // of every node.
      listViewNodes.Items.Clear();

      string installed = Properties.Resources.Installed;
      string notInstalled = Properties.Resources.Not_Installed;
      
      foreach (ClusterNode clusterNode in WizardData.ClusterNodes)
      {
        ListViewItem item = new ListViewItem();

        // The item text fills column 0 (NodeName), and each SubItems.Add fills the next column in
        // enum order. Reordering these lines shifts every later value under the wrong header.
        item.Text = clusterNode.Name;
        item.SubItems.Add(clusterNode.State.ToString());
        item.SubItems.Add(clusterNode.IsClusterOwner.ToString());
        // The three install columns show the localized Installed or Not Installed text rather than
        // a bool. The VirtualClient position, headed "Cluster Client", shows IsAgentInstalled.
        item.SubItems.Add(clusterNode.IsWindowsBaseClientInstalled ? installed : notInstalled);
        item.SubItems.Add(clusterNode.IsDesiredPlugInInstalled ? installed : notInstalled);
        item.SubItems.Add(clusterNode.IsAgentInstalled ? installed : notInstalled);
        item.SubItems.Add(clusterNode.OS);

        listViewNodes.Items.Add(item);
      }
    }
    #endregion

    #region UserEventHandling
    // ----------------------------------------------------------------------
    private void listViewNodes_SelectedIndexChanged(object sender, EventArgs e)
    {
      // don't allow user to select this control
      listViewNodes.SelectedItems.Clear();
    }
    #endregion
  }
}
