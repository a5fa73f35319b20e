/*
 * Supplies the wizard's opening page list: a welcome page, the branching plug-in page and a
 * placeholder entry that ends the list. Leaving the plug-in page makes DoProvidersNeedSwitching
 * return true, and DoPageListsNeedSwitching never reports a list swap for this provider.
 */
using System.Collections.Generic;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
  class PageListProviderIntro : PageListProviderPlugInsBase
  {
    /// <summary>
    /// The third entry has no PageType and is flagged both pending and last.
    /// </summary>
    private List<Page> welcomePages = new List<Page>()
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
        PageType = null,
        IsBranchingPage = false,
        IsPendingPage = true,
        IsLastPage = true
      }
    };

    public PageListProviderIntro(WizardDataBase wizData)
      : base(wizData)
    {
    }

    internal override void SetInitialPageList()
    {
      WizardPages = this.welcomePages;
    }

    internal override bool DoProvidersNeedSwitching(int currPageIndex, WizardButtons generatingButton)
    {
      bool doSwitch = false;

      // True whenever the page being left is the branching plug-in page, whichever plug-in type is
      // selected.
      if (WizardPages[currPageIndex].IsBranchingPage)
      {
        if (WizardPages[currPageIndex].PageType == typeof(WizardPagePlugIns))
        {
          doSwitch = true;
        }
      }

      return doSwitch;
    }

    internal override bool DoPageListsNeedSwitching(int currPageIndex)
    {
      return false;
    }

  }

}
