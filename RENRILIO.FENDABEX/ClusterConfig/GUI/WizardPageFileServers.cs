using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.FileServer;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
  // ----------------------------------------------------------------------
  /// <summary>
  /// Wizard page for selecting the cluster file servers and file shares
  /// to configure for backup and restore operations.
  /// </summary>
  // ----------------------------------------------------------------------
  internal partial class WizardPageFileServers : ClusterConfigPageBase
  {
    #region Constructors

    // ----------------------------------------------------------------------
    public WizardPageFileServers()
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

      //Add the list of the selected file servers and shares.
      summary.Add(new SummarizableEntry(NewLine, FontStyle.Bold));
      summary.Add(new SummarizableEntry(Properties.Resources.Selected_Cluster_Servers_And_Shares + NewLine, FontStyle.Bold));
      // A list holding exactly one null entry comes from the checked "none available" placeholder
      // node, whose Tag is null. It is reported as none rather than listing nothing.
      if (wizardData.CurrentClusterData.UserSelectedClusterFileServers.Count == 1 && wizardData.CurrentClusterData.UserSelectedClusterFileServers[0] == null)
      {
        summary.Add(new SummarizableEntry(OptionIndent + Properties.Resources.Cluster_File_Server_Is + ClusterConstants.NoneAvailableStringConst + NewLine));
      }
      else
      {
        foreach (ClusterFileServer fileServer in wizardData.CurrentClusterData.UserSelectedClusterFileServers)
        {
          if (fileServer != null)
          {
            summary.Add(new SummarizableEntry(OptionIndent + Properties.Resources.Cluster_File_Server_Is + fileServer.Name + NewLine));

            foreach (FileShare share in fileServer.Shares)
            {
              summary.Add(new SummarizableEntry(OptionIndent + OptionIndent + Properties.Resources.Cluster_File_Share_Is + share.Name + NewLine));
            }
          }
        }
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

      PopulateServerShareTreeCtrl();

      toolTipList.SetToolTip(this.treeViewFileServers, "This control displays all detected file servers and shares in the cluster");
    }

    // ----------------------------------------------------------------------
    internal override void SetDataToUIElements()
    {
    }

    // ----------------------------------------------------------------------
    internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
    {
      // before we go away or away from this page, we need to record changes 
      // we might have made
      if (wizEventArgs.GeneratingButton != WizardButtons.Back)
      {
        ClusterConfigWizard clusterConfigWizard = Wizard;
        ClusterConfigWizardData wizardData = WizardData;

        // The selection is rebuilt from the tree every time and replaces the stored list as a
        // whole. Back skips this, so changes made before going back are not kept.
        List<ClusterFileServer> newClusterServers = GetAllMarkedItems();

        wizardData.CurrentClusterData.UserSelectedClusterFileServers = newClusterServers;

        // When the selection is not exactly one server, this returns the name already stored, so
        // that name is not changed.
        string nameToStore = GetMostSpecifcClusterFilerServerShareName(newClusterServers);

        if(!ClusterConfigWizardData.IsStringUninitialized(nameToStore))
        {
          wizardData.CurrentClusterData.MostSpecificClusterServerShareName = nameToStore;
        }
      }

    }

    // ----------------------------------------------------------------------
    internal override void PageSetActive(WizardEventArgs e)
    {
      base.PageSetActive(e);
    }

    // ----------------------------------------------------------------------
    internal override bool ValidatePage()
    {
      bool bValid = false;

      // The lone placeholder node is matched by its text and counts as a valid selection. This
      // lets the page be passed when the cluster reports no file servers.
      if (treeViewFileServers.Nodes.Count == 1 &&
          treeViewFileServers.Nodes[0] != null &&
          treeViewFileServers.Nodes[0].Text == ClusterConstants.NoneAvailableStringConst)
      {
        // this is okay
        bValid = true;
      }
      else
      {
        // a server/share must be checked
        foreach (TreeNode server in treeViewFileServers.Nodes)
        {
          if (server.Checked)
          {
            bValid = true;
            break;
          }

          foreach (TreeNode share in server.Nodes)
          {
            if (server.Checked)
            {
              bValid = true;
              break;
            }
          }

          if (bValid)
          {
            break;
          }
        }
      }

      if (bValid)
      {
        errorProviderFileServersShares.SetError(treeViewFileServers, String.Empty);
      }
      else
      {
        // The icon is set before SetError so the error glyph uses the wizard's error icon. The
        // message box appears on every failed validation.
        errorProviderFileServersShares.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
        errorProviderFileServersShares.SetError(treeViewFileServers, Properties.Resources.Invalid_File_Server_Share_Selection);
        
        MessageBox.Show(Properties.Resources.Invalid_Fields_dlg_Msg,
                             Properties.Resources.Invalid_Fields_Dlg_Title,
                             MessageBoxButtons.OK,
                             MessageBoxIcon.Exclamation);
      }

      // With test data the page always passes, even after the error and message box above have
      // been shown.
      if (ClusterConfigWizard.USE_TEST_DATA)
      {
        bValid = true;
      }

      return bValid;
    }


    // ----------------------------------------------------------------------
    private void PopulateServerShareTreeCtrl()
    {
      Cursor.Current = Cursors.WaitCursor;

      // In test mode the designer's sample nodes are kept and only checked and expanded. Their Tag
      // stays null, so GetAllMarkedItems builds the objects from the node text instead.
      if (ClusterConfigWizard.USE_TEST_DATA)
      {
        foreach (TreeNode server in treeViewFileServers.Nodes)
        {
          server.Checked = true;
          server.ExpandAll();

          foreach (TreeNode share in server.Nodes)
          {
            share.Checked = true;
          }
        }
      }
      else
      {
        // Clearing first means a reload rebuilds the tree instead of appending to it.
        treeViewFileServers.Nodes.Clear();

        ClusterConfigWizardData wizardData = WizardData;
        List<ClusterFileServer> clusterFileServers = wizardData.CurrentClusterData.ClusterFileServers;
        if (clusterFileServers == null || clusterFileServers.Count < 1)
        {
          // The placeholder is checked and has a null Tag. GetAllMarkedItems turns it into a
          // one-entry list holding null, which GetSummaryInfo reports as none.
          TreeNode noServers = new TreeNode(ClusterConstants.NoneAvailableStringConst);
          noServers.Checked = true;
          noServers.Tag = null;

          treeViewFileServers.Nodes.Add(noServers);
        }
        else
        {
          // enter each cluster server into the tree view
          foreach (ClusterFileServer clusterServer in clusterFileServers)
          {
            TreeNode server = new TreeNode(clusterServer.Name);
            // Every server and share starts checked, so keeping the defaults selects everything
            // detected.
            server.Checked = true;
            server.Tag = clusterServer;

            // see if this cluster server has any shares
            foreach (FileShare share in clusterServer.Shares)
            {
              TreeNode shareNode = new TreeNode(share.Name);
              shareNode.Checked = true;
              shareNode.Tag = share;

              server.Nodes.Add(shareNode);
            }

            treeViewFileServers.Nodes.Add(server);
            server.ExpandAll();
          }
        }
      }

      Cursor.Current = Cursors.Default;
    }

    // ----------------------------------------------------------------------
    /// <summary>
    /// Traverses the tree view and pulls out the selected file servers and shares.
    /// </summary>
    // ----------------------------------------------------------------------
    private List<ClusterFileServer> GetAllMarkedItems()
    {
      List<ClusterFileServer> newClusterServers = new List<ClusterFileServer>();

      // Only root nodes are servers. A checked share under an unchecked server is ignored.
      foreach (TreeNode server in treeViewFileServers.Nodes)
      {
        if (server.Checked)
        {
          // this server is selected by the user
          ClusterFileServer clusterServer = null;

          if (ClusterConfigWizard.USE_TEST_DATA)
          {
            // create a node from the user text
            clusterServer = new ClusterFileServer();
            clusterServer.Shares = new List<FileShare>();
            clusterServer.Name = server.Text;
          }
          else
          {
            // The server of the Tag set in PopulateServerShareTreeCtrl is copied without its
            // shares, so only the checked ones are added below. For the placeholder node the Tag
            // is null, and it has no child nodes.
            ClusterFileServer source = (ClusterFileServer)(server.Tag);
            if (source != null)
            {
              clusterServer = new ClusterFileServer { Name = source.Name, DnsName = source.DnsName, OwnerNode = source.OwnerNode, Type = source.Type, Shares = new List<FileShare>() };
            }
          }

          foreach (TreeNode share in server.Nodes)
          {
            if (share.Checked)
            {
              //this share is selected
              FileShare shareNode = null;

              if (ClusterConfigWizard.USE_TEST_DATA)
              {
                // create a node from the user text
                shareNode = new FileShare();
                shareNode.Name = share.Text;
              }
              else
              {
                shareNode = (FileShare)(share.Tag);
              }

              // record the share
              clusterServer.Shares.Add(shareNode);
            }
          }

          // record the server
          newClusterServers.Add(clusterServer);
        }
      }

      return newClusterServers;
    }

    // ----------------------------------------------------------------------
    /// <summary>
    /// Pulls out the most specific name to use.
    /// 
    /// Allowed: empty (don't update the name)
    ///          "File Server 1"
    ///          "Backup Account 1"
    ///  
    /// </summary>
    // ----------------------------------------------------------------------
    private string GetMostSpecifcClusterFilerServerShareName(List<ClusterFileServer> clusterFileServers)
    {
      string nameToStore = string.Empty;
      string clusterFileServerName = string.Empty;
      string clusterFileShareName = string.Empty;

      // Only a selection of exactly one non-null server produces a new name. Zero servers, several
      // servers or a null list fall back to the stored name.
      if (clusterFileServers != null && clusterFileServers.Count == 1 && clusterFileServers[0] != null)
      {
        ClusterFileServer clusterFileServer = clusterFileServers[0];
        clusterFileServerName = clusterFileServer.Name;

        if (clusterFileServer.Shares.Count == 1)
        {
          // store the name of the server and share
          FileShare clusterFileShare = clusterFileServer.Shares[0];
          clusterFileShareName = clusterFileShare.Name;
          // For one server "Sales Server" with one share "Billing Share", this gives the
          // Cluster_File_Server text + " 'Sales Server', " + the File_Share text + " 'Billing
          // Share'".
          nameToStore = Properties.Resources.Cluster_File_Server + " '" + clusterFileServerName + "', " +
                        Properties.Resources.File_Share + " '" + clusterFileShareName + "'";
        }
        else
        {
          // store just the name of the server
          nameToStore = Properties.Resources.Cluster_File_Server + " '" + clusterFileServerName + "'";
        }
      }
      else
      {
        // There has been multiple file servers selected or none were selected.
        // Don't update the display since there won't be option to select between multiple servers
        nameToStore = WizardData.CurrentClusterData.MostSpecificClusterServerShareName;
      }

      return nameToStore;
    }

    // ----------------------------------------------------------------------
    private void CheckClearAllItems(bool check)
    {
      foreach (TreeNode server in treeViewFileServers.Nodes)
      {
        server.Checked = check;

        foreach (TreeNode share in server.Nodes)
        {
          share.Checked = check;
        }
      }
    }
    #endregion

    #region UserEventHandling

    // ----------------------------------------------------------------------
    private void buttonCheckAll_Click(object sender, EventArgs e)
    {
      CheckClearAllItems(true);

      // After Check All every node is checked and the page would validate, so the error is cleared
      // at once.
      errorProviderFileServersShares.SetError(treeViewFileServers, String.Empty);
    }

    // ----------------------------------------------------------------------
    private void buttonClearAll_Click(object sender, EventArgs e)
    {
      CheckClearAllItems(false);

      // After Clear All nothing is checked and ValidatePage would fail, so the error is shown
      // right away.
      errorProviderFileServersShares.Icon = Wizard.GetIcon(ClusterConfigWizard.IconTypes.Error);
      errorProviderFileServersShares.SetError(treeViewFileServers, Properties.Resources.Invalid_File_Server_Share_Selection);
    }
    #endregion
  }
}
