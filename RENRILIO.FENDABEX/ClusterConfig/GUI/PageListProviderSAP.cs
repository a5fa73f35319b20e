/*
 * Holds the page sequences the wizard walks while PlugInTypes.SAP is the chosen plug-in: one
 * introductory list plus one list per ClusterConfigOptions value. SetInitialPageList starts on the
 * introductory list, which stops at the operations page followed by a pending placeholder. When
 * Next leaves that operations page, DoNext reads ClusterConfigOption from the shared
 * ClusterConfigWizardData, swaps in the matching full list and then calls LoadNewPageList on
 * pageManagerInstance. DoProvidersNeedSwitching reports when the plug-in page is left with a
 * different plug-in type selected.
 */
using System.Collections.Generic;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
  class PageListProviderSAP : PageListProviderPlugInsBase
  {
    /// <summary>
    /// Entries 0 to 3 (Welcome, PlugIns, Nodes, ConfigOptions) appear in the same order in all five
    /// lists here, so after DoNext swaps lists index 3 still points at the operations page and
    /// index 4 is the first entry that depends on the chosen operation. In this list the fifth
    /// entry has no PageType and is flagged both pending and last.
    /// </summary>
    private List<Page> sapIntroFailoverPages = new List<Page>()
    {
      new Page
      {
        PageType = typeof(WizardPageWelcome),
        StepText = Resources.Wizard_Step_Text_Welcome,
      },
      new Page
      {
        PageType = typeof(WizardPagePlugIns),
        StepText = Resources.Wizard_Step_Text_Plugins,
        IsBranchingPage = true
      },
      new Page
      {
        PageType = typeof(WizardPageNodes),
        StepText = Resources.Wizard_Step_Text_Cluster_Nodes,
      },
      new Page
      {
        PageType = typeof(WizardPageConfigOptions),
        StepText = Resources.Wizard_Step_Text_Operations,
        IsBranchingPage = true
      },
      new Page
      {
        PageType = null,
        IsBranchingPage = false,
        IsPendingPage = true,
        IsLastPage = true
      }
    };

    /// <summary>
    /// Install path, 11 entries: after the shared prefix come prerequisites, service selection
    /// labelled Attach_to_Service, server and client settings, summary, progress and the result
    /// page, which is flagged last.
    /// </summary>
    private List<Page> sapInstallFailoverPages = new List<Page>()
    {
      new Page
      {
        PageType = typeof(WizardPageWelcome),
        StepText = Resources.Wizard_Step_Text_Welcome,
      },
      new Page
      {
        PageType = typeof(WizardPagePlugIns),
        StepText = Resources.Wizard_Step_Text_Plugins,
        IsBranchingPage = true
      },
      new Page
      {
        PageType = typeof(WizardPageNodes),
        StepText = Resources.Wizard_Step_Text_Cluster_Nodes,
      },
      new Page
      {
        PageType = typeof(WizardPageConfigOptions),
        StepText = Resources.Wizard_Step_Text_Operations,
        IsBranchingPage = true
      },
      new Page
      {
        PageType = typeof(WizardPagePrerequisites),
        StepText = Resources.Wizard_Step_Text_Prerequisites,
      },
      new Page
      {
        PageType = typeof(WizardPageServiceSelection),
        StepText = Resources.Wizard_Step_Text_Attach_to_Service,
      },
      new Page
      {
        PageType = typeof(WizardPageServerSettings),
        StepText = Resources.Wizard_Step_Text_Server_Settings,
      },
      new Page
      {
        PageType = typeof(WizardPageClientSettings),
        StepText = Resources.Wizard_Step_Text_Client_Settings,
      },
      new Page
      {
        PageType = typeof(WizardPageSummary),
        StepText = Resources.Wizard_Step_Text_Summary,
      },
      new Page
      {
        PageType = typeof(WizardPageProgress),
        StepText = Resources.Wizard_Step_Text_Progress,
      },
      new Page
      {
        PageType = typeof(WizardPageResult),
        StepText = Resources.Wizard_Step_Text_Results,
        IsLastPage = true
      }
    };

    /// <summary>
    /// Add path, 8 entries: the install sequence without the service selection and the server and
    /// client settings pages.
    /// </summary>
    private List<Page> sapAddFailoverPages = new List<Page>()
    {
      new Page
      {
        PageType = typeof(WizardPageWelcome),
        StepText = Resources.Wizard_Step_Text_Welcome,
      },
      new Page
      {
        PageType = typeof(WizardPagePlugIns),
        StepText = Resources.Wizard_Step_Text_Plugins,
        IsBranchingPage = true
      },
      new Page
      {
        PageType = typeof(WizardPageNodes),
        StepText = Resources.Wizard_Step_Text_Cluster_Nodes,
      },
      new Page
      {
        PageType = typeof(WizardPageConfigOptions),
        StepText = Resources.Wizard_Step_Text_Operations,
        IsBranchingPage = true
      },
      new Page
      {
        PageType = typeof(WizardPagePrerequisites),
        StepText = Resources.Wizard_Step_Text_Prerequisites,
      },
      new Page
      {
        PageType = typeof(WizardPageSummary),
        StepText = Resources.Wizard_Step_Text_Summary,
      },
      new Page
      {
        PageType = typeof(WizardPageProgress),
        StepText = Resources.Wizard_Step_Text_Progress,
      },
      new Page
      {
        PageType = typeof(WizardPageResult),
        StepText = Resources.Wizard_Step_Text_Results,
        IsLastPage = true
      }
    };

    /// <summary>
    /// Uninstall path, 9 entries: reuses WizardPageServiceSelection but labels it Select_Service,
    /// and leaves out the server and client settings pages.
    /// </summary>
    private List<Page> sapUninstallFailoverPages = new List<Page>()
    {
      new Page
      {
        PageType = typeof(WizardPageWelcome),
        StepText = Resources.Wizard_Step_Text_Welcome,
      },
      new Page
      {
        PageType = typeof(WizardPagePlugIns),
        StepText = Resources.Wizard_Step_Text_Plugins,
        IsBranchingPage = true
      },
      new Page
      {
        PageType = typeof(WizardPageNodes),
        StepText = Resources.Wizard_Step_Text_Cluster_Nodes,
      },
      new Page
      {
        PageType = typeof(WizardPageConfigOptions),
        StepText = Resources.Wizard_Step_Text_Operations,
        IsBranchingPage = true
      },
      new Page
      {
        PageType = typeof(WizardPagePrerequisites),
        StepText = Resources.Wizard_Step_Text_Prerequisites,
      },
      new Page
      {
        PageType = typeof(WizardPageServiceSelection),
        StepText = Resources.Wizard_Step_Text_Select_Service,
      },
      new Page
      {
        PageType = typeof(WizardPageSummary),
        StepText = Resources.Wizard_Step_Text_Summary,
      },
      new Page
      {
        PageType = typeof(WizardPageProgress),
        StepText = Resources.Wizard_Step_Text_Progress,
      },
      new Page
      {
        PageType = typeof(WizardPageResult),
        StepText = Resources.Wizard_Step_Text_Results,
        IsLastPage = true
      }
    };

    /// <summary>
    /// Display path, 5 entries: the summary directly follows the operations page and is flagged
    /// last, so this list holds no progress or result page.
    /// </summary>
    private List<Page> sapDisplayFailoverPages = new List<Page>()
    {
      new Page
      {
        PageType = typeof(WizardPageWelcome),
        StepText = Resources.Wizard_Step_Text_Welcome,
      },
      new Page
      {
        PageType = typeof(WizardPagePlugIns),
        StepText = Resources.Wizard_Step_Text_Plugins,
        IsBranchingPage = true
      },
      new Page
      {
        PageType = typeof(WizardPageNodes),
        StepText = Resources.Wizard_Step_Text_Cluster_Nodes,
      },
      new Page
      {
        PageType = typeof(WizardPageConfigOptions),
        StepText = Resources.Wizard_Step_Text_Operations,
        IsBranchingPage = true
      },
      new Page
      {
        PageType = typeof(WizardPageSummary),
        StepText = Resources.Wizard_Step_Text_Summary,
        IsLastPage = true
      }
    };

    /// <summary>
    /// Takes ClusterConfigWizardData, the type that DoNext and DoProvidersNeedSwitching cast
    /// WizardData back to when reading ClusterConfigOption and CurrentPlugInType.
    /// </summary>
    public PageListProviderSAP(ClusterConfigWizardData wizData)
      : base(wizData)
    {
    }

    internal override void SetInitialPageList()
    {
      // With null wizard data WizardPages is not assigned at all.
      if (this.WizardData == null) return;

      WizardPages = this.sapIntroFailoverPages;
    }

    /// <summary>
    /// Only the branching operations page triggers a swap; from any other index nothing happens.
    /// Trace: Next at index 3 with ClusterConfigOption Add replaces the 5-entry intro list with the
    /// 8-entry add list, then LoadNewPageList runs.
    /// </summary>
    internal override void DoNext(int currPageIndex)
    {
      if (DoPageListsNeedSwitching(currPageIndex))
      {
        // An option matching none of the four cases leaves WizardPages on its current list, yet
        // LoadNewPageList is still called.
        switch (((ClusterConfigWizardData)WizardData).ClusterConfigOption)
        {
          case ClusterConfigWizard.ClusterConfigOptions.Install: WizardPages = this.sapInstallFailoverPages; break;
          case ClusterConfigWizard.ClusterConfigOptions.Add: WizardPages = this.sapAddFailoverPages; break;
          case ClusterConfigWizard.ClusterConfigOptions.Uninstall: WizardPages = this.sapUninstallFailoverPages; break;
          case ClusterConfigWizard.ClusterConfigOptions.Display: WizardPages = this.sapDisplayFailoverPages; break;
        }

        pageManagerInstance.LoadNewPageList();
      }
    }

    /// <summary>
    /// Returns true only when the page being left is the branching plug-in page and
    /// CurrentPlugInType is no longer SAP; choosing PlugInTypes.SQL there yields true, keeping SAP
    /// yields false.
    /// </summary>
    internal override bool DoProvidersNeedSwitching(int currPageIndex, WizardButtons generatingButton)
    {
      bool doSwitch = false;

      // currPageIndex must lie in 0 to WizardPages.Count - 1, or the List indexer throws
      // ArgumentOutOfRangeException.
      if (WizardPages[currPageIndex].IsBranchingPage)
      {
        // Both the plug-in page and the operations page are branching, so the type comparison is
        // what singles out the plug-in page.
        if (WizardPages[currPageIndex].PageType == typeof(WizardPagePlugIns))
        {
          if (((ClusterConfigWizardData)WizardData).CurrentPlugInType != PlugIn.PlugInTypes.SAP)
          {
            doSwitch = true;
          }
        }
      }

      return doSwitch;
    }

    /// <summary>
    /// True only at the branching WizardPageConfigOptions entry, which sits at index 3 in every
    /// list here; the plug-in page, though branching, yields false.
    /// </summary>
    internal override bool DoPageListsNeedSwitching(int currPageIndex)
    {
      bool doSwitch = false;

      if (WizardPages[currPageIndex].IsBranchingPage)
      {
        if (WizardPages[currPageIndex].PageType == typeof(WizardPageConfigOptions))
        {
          doSwitch = true;
        }
      }

      return doSwitch;

    }

  }

}
