namespace RENRILIO.FENDABEX.ClusterConfig.GUI {
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Management.Automation.Runspaces;
  using System.ComponentModel;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management.Automation;
  using RENRILIO.FENDABEX.ClusterConfig.GUI;
  using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

  /// <summary>
  /// Implements a client-defined <see cref="System.Windows.Forms.Form"/> 
  /// (dialog) that supports the wizard behavior.
  ///
  /// This class (<see cref="WizardBase"/>) is the base class for those
  /// concrete <see cref="System.Windows.Forms.Form"/> classes that
  /// implement the wizard functionality.
  /// </summary>
  internal partial class WizardBase : Form {
    /// <summary>
    /// Pixels between adjacent buttons. It is added once per button to the left of Cancel.
    /// </summary>
    private readonly int ButtonGap = 2;
    /// <summary>
    /// Pixels kept clear between the rightmost button and the right edge of the client area.
    /// </summary>
    private readonly int ButtonToRightEdgeGap = 21;

    private WizardDataBase wizardData = null;
    /// <summary>
    /// List order defines page indexes, and those indexes must match the step indicator's entries.
    /// </summary>
    private ArrayList pages = new ArrayList();
    // These validation and summary collections are virtual. Derived classes
    // can add and(or) remove items from these collections to change validation
    // and summation behavior.
    private ArrayList pagesToValidate = null;
    private ArrayList pagesToSummarize = null;
    /// <summary>
    /// Null until the first page is activated when the form is shown. Methods that call
    /// GetActiveIndex need it set.
    /// </summary>
    private WizardPageBase activePage = null;
    /// <summary>
    /// Holds the page indexes for the history: an index is pushed on Next or Finish and popped on a
    /// successful Back. Restart leaves it untouched.
    /// </summary>
    private Stack prevPageIndexes = new Stack();
    private WizardButtons wizardButtons = WizardButtons.None;
    private string restartButtonText = string.Empty;
    private string commitButtonText = string.Empty;
    private string cancelButtonText = string.Empty;
    private string summaryInfoText = string.Empty;

    // This reference does not own a WizardPageSummary page -- it merely finds
    // a summary page in the existing wizard pages collection.  The WizardPageSummary
    // page is instantiated by the derived classes following the use case.
    // A WizardPageSummary page is optional.
    private WizardPageSummaryBase summaryPage = null;

    // This object is responsible for page management
    // before, and after, <see cref="WizardPageBase"/> objects are instantiated.
    private PageManager pageManagerInstance = null;
    /// <summary>
    /// Until this is true, closing the wizard does not ask the user to confirm.
    /// </summary>
    private bool hasCompletedStartup = false;

    [Category("Wizard")]
    internal event WizardEventHandler WizardBack;

    [Category("Wizard")]
    internal event WizardEventHandler WizardNext;

    [Category("Wizard")]
    internal event WizardEventHandler WizardFinish;

    [Category("Wizard")]
    internal event WizardEventHandler WizardCommit;

    [Category("Wizard")]
    internal event WizardEventHandler WizardRestart;

    [Category("Wizard")]
    internal event CancelEventHandler WizardCancel;

    /// <summary>
    /// Initializes an instance of a <see cref="WizardBase"/> object.
    /// </summary>
    /// <param name="wizardData"> A reference to 
    ///   a <see cref="RENRILIO.FENDABEX.ClusterConfig.GUI.WizardDataBase"/> object.
    /// </param>
    /// <param name="buttons">The buttons that will be visible.  This
    ///   value will determine <see cref="RENRILIO.FENDABEX.ClusterConfig.GUI.WizardButtons"/>.
    ///   All other buttons not specified will not be visible.
    /// </param>
    internal WizardBase(WizardDataBase wizardData, WizardButtons buttons) {
      // This must run first, because the lines below read and configure the designer-created
      // controls.
      InitializeComponent();
      this.wizardData = wizardData;
      this.wizardButtons = buttons;
      // The designer texts are captured here so that Load can write them back to the buttons.
      this.restartButtonText = this.ButtonRestart.Text;
      this.commitButtonText = this.ButtonCommit.Text;
      this.cancelButtonText = this.ButtonCancel.Text;

      toolTipButtons.SetToolTip(this.ButtonBack, Resources.Button_Text_Back_ToolTipe);
      toolTipButtons.SetToolTip(this.ButtonNext, Resources.Button_Text_Next_Tooltipe);
      toolTipButtons.SetToolTip(this.ButtonRestart, Resources.Button_Text_Restart_Tooltipe);
      toolTipButtons.SetToolTip(this.ButtonFinish, Resources.Button_Text_Finish_ToolTipe);
      toolTipButtons.SetToolTip(this.ButtonCommit, Resources.Button_Text_Commit_ToolTipe);
      toolTipButtons.SetToolTip(this.ButtonCancel, Resources.Button_Text_Cancel_ToolTipe);

      toolTipSteps.SetToolTip(this.wizardStepControl, Resources.ToolTip_Step_Control);
      wizardStepControl.ToolTip = Resources.ToolTip_Step_Control;
      // This runs last, after the buttons, tooltips and step control exist, because it hands this
      // form to the page manager.
      this.InitPageManager();
    }

    #region Properties
    /// <summary>
    /// Created lazily. The constructor reads this property through InitPageManager, so the field is
    /// already set when other methods use it directly.
    /// </summary>
    internal PageManager PageManagerInstance {
      get {
        if (this.pageManagerInstance == null) {
          this.pageManagerInstance = PageManager.GetInstance();
        }

        return this.pageManagerInstance;
      }
    }
    internal virtual WizardDataBase WizardsData {
      get {
        return this.wizardData;
      }
    }

    internal WizardButtons WizardButtons {
      get { return this.wizardButtons; }
      set {
        this.wizardButtons = value;
        // Setting the flags repositions and re-shows the buttons immediately.
        PositionButtons();
      }
    }

    internal string RestartButtonText {
      get { return this.restartButtonText; }
      set { this.restartButtonText = value; ButtonRestart.Text = this.restartButtonText; }
    }
    internal string CommitButtonText {
      get { return this.commitButtonText; }
      set { this.commitButtonText = value; ButtonCommit.Text = this.commitButtonText; }
    }
    internal string CancelButtonText {
      get { return this.cancelButtonText; }
      set { this.cancelButtonText = value; ButtonCancel.Text = this.cancelButtonText; }
    }

    internal IList Pages {
      get { return this.pages; }
    }

    internal ArrayList PagesToValidate {
      get { return this.pagesToValidate; }
      set { this.pagesToValidate = value; }
    }
    internal ArrayList PagesToSummarize {
      get { return this.pagesToSummarize; }
      set { this.pagesToSummarize = value; }
    }
    internal WizardPageBase ActivePage {
      get { return this.activePage; }
    }
    internal Stack PrevPageIndexes {
      get { return this.prevPageIndexes; }
      set { this.prevPageIndexes = value; }
    }
    internal string SummaryInfoText {
      get { return summaryInfoText; }
      set { summaryInfoText = value; }
    }

    internal WizardPageSummaryBase SummaryPage {
      get { return summaryPage; }
      set { summaryPage = value; }
    }

    internal WizardStepControl WizardStepControl {
      get { return this.wizardStepControl; }
    }

    /// <summary>
    /// Backing for track the state of when the first page of the wizard
    /// has fully loaded. This used to determine whether to verify that
    /// the user wants to exit the application.
    /// </summary>
    internal bool HasCompletedStartup {
      get { return this.hasCompletedStartup; }
      set { this.hasCompletedStartup = value; }
    }
    #endregion

    #region Interface Methods
    /// <summary>
    /// First chance to determine if the currently active page can
    /// no longer be the active page.  <see cref="WizardEventArgs.Cancel"/> set true
    /// prevents the page change.
    /// </summary>
    /// <param name="wizEventArgs">An object containing event specific
    /// arguments.</param>
    internal virtual void OnQuerySetActive(WizardEventArgs wizEventArgs) {
      this.ActivePage.OnQuerySetActive(this, wizEventArgs);
    }

    /// <summary>
    /// If not cancelled by the <see cref="WizardPageBase"/> return a new active page.
    /// On exit from this function (non-cancelled) we should be displaying the
    /// new active page, and turning off the prior page.
    /// Initiates the Back operation in the wizard.  Allows the page we are leaving
    /// to cancel the event.  If not the new page to activate should be created
    /// and a <see cref="System.Windows.Forms.UserControl"/> reference returned
    /// and access to the new page should be provided.  This is the last 
    /// chance to pass information between pages on the Back operation.
    /// </summary>
    /// <param name="wizEventArgs">An object containing event specific
    /// arguments.</param>
    internal virtual void OnWizardBack(WizardEventArgs wizEventArgs) {
      // Unlike Next, the page is deactivated before Cancel is checked, so PageDeactivate runs even
      // when OnQueryBack cancels.
      this.ActivePage.OnQueryBack(this, wizEventArgs);
      this.ActivePage.PageDeactivate(wizEventArgs);    // Tell current page it is deactivated.

      // With no WizardBack subscriber none of the index logic runs, and PostChangePage acts on the
      // NewPage prepared by PreChangePage.
      if (this.WizardBack != null) {
        if (wizEventArgs.Cancel == false) {
          int newPageIndex = GetActiveIndex();

          // A strict greater-than test, so Back from the first page does nothing. Next, Finish and
          // Commit accept index 0.
          if ((newPageIndex > 0) && (newPageIndex < this.Pages.Count)) {
            this.pageManagerInstance.UpdatePage(newPageIndex, wizEventArgs.GeneratingButton);
            // This replaces the NewPage set by PreChangePage with the page directly before the
            // active one, not the page taken from the history stack.
            int index = newPageIndex - 1;

            // Returning here leaves NewPage as PreChangePage prepared it and does not raise
            // WizardBack. PostChangePage still acts on it unless Cancel is set.
            if (index < 0 || index >= this.Pages.Count) {
              return;
            }

            // when we're back to the begining dont go any further
            wizEventArgs.NewPage = this.Pages[index].GetType();
            this.WizardBack(this, wizEventArgs);          // Activates new, supplies old.
          }
        }
      }
    }

    /// <summary>
    /// If not cancelled by the <see cref="WizardPageBase"/> 
    /// return a new active page.  On exit from this function (non-cancelled) we 
    /// should be displaying the new active page, and turning off the 
    /// prior page.
    /// Initiates the Next operation in the wizard.  Allows the page we are leaving
    /// to cancel the event.  If not the new page to activate should be created
    /// and a <see cref="System.Windows.Forms.UserControl"/> reference returned
    /// and access to the new page should be provided.  This is the last 
    /// chance to pass information between pages on the Next operation.
    /// </summary>
    /// <param name="wizEventArgs">An object containing event specific
    /// arguments.</param>
    internal virtual void OnWizardNext(WizardEventArgs wizEventArgs) {
      this.ActivePage.OnQueryNext(this, wizEventArgs);
      // Validation runs only if the page's query did not cancel, and the page is deactivated only
      // after it validates.
      if (false == wizEventArgs.Cancel) {
        if (false == this.ActivePage.ValidatePage()) {
          wizEventArgs.Cancel = true;
        }
        else {
          this.ActivePage.PageDeactivate(wizEventArgs);    // Tell current page it is deactivated.
        }
      }

      if (this.WizardNext != null) {
        if (wizEventArgs.Cancel == false) {
          int newPageIndex = GetActiveIndex();

          if ((newPageIndex >= 0) && (newPageIndex < this.Pages.Count)) {
            this.pageManagerInstance.UpdatePage(newPageIndex, wizEventArgs.GeneratingButton);
            int index = newPageIndex + 1;

            if (index < 0 || index >= this.Pages.Count) {
              return;
            }

            wizEventArgs.NewPage = this.Pages[index].GetType();
            this.WizardNext(this, wizEventArgs);          // Activates new, supplies old.
          }
        }
      }
    }

    /// <summary>
    /// If not cancelled by the <see cref="WizardPageBase"/> return a new active page.
    /// On exit from this function (non-cancelled) we should be displaying the
    /// new active page, and turning off the prior page.
    /// Initiates the Finish operation in the wizard.  Allows 
    /// <see cref="WizardPageBase"/> 
    /// objects to cancel the event.  If not the new page to activate should be created
    /// and a <see cref="System.Windows.Forms.UserControl"/> reference returned
    /// and access to the new page should be provided.  This is the last 
    /// chance to pass information between pages on the Finish operation.
    /// </summary>
    /// <param name="wizEventArgs">An object containing event specific
    /// arguments.</param>
    internal virtual void OnWizardFinish(WizardEventArgs wizEventArgs) {
      // A page deriving from WizardPageSummaryBase must be among the pages. GetSummaryPage returns
      // null otherwise, and GetType then throws.
      WizardPageBase page = this.GetSummaryPage();
      wizEventArgs.NewPage = page.GetType();

      // Every page is queried. A Cancel set by one page stays set for the pages after it and for
      // the validation below.
      foreach (WizardPageBase pageByType in this.Pages) {
        pageByType.OnQueryFinish(this, wizEventArgs);
        // Do not do early cancel since other pages need to process finish.
      }

      // Pages are deactivated only after every page has been queried and the validation set has
      // passed.
      if (false == wizEventArgs.Cancel) {
        if (false == this.ValidatePages(wizEventArgs)) {
          wizEventArgs.Cancel = true;
        }
        else {
          this.ActivePage.PageDeactivate(wizEventArgs);    // Tell current page it is deactivated.
        }
      }

      if (this.WizardFinish != null) {
        if (wizEventArgs.Cancel == false) {
          int newPageIndex = this.GetActiveIndex();

          if ((newPageIndex >= 0) && (newPageIndex < this.Pages.Count)) {
            this.pageManagerInstance.UpdatePage(newPageIndex, wizEventArgs.GeneratingButton);
            // This matches the exact type WizardPageSummary. A page that only derives from
            // WizardPageSummaryBase is not found, and in that case WizardFinish is not raised.
            int index = this.GetPageIndex(typeof(WizardPageSummary));

            if (index < 0 || index >= this.Pages.Count) {
              return;
            }

            wizEventArgs.NewPage = this.Pages[index].GetType();
            this.WizardFinish(this, wizEventArgs);        // Activate new, supply old.
          }
        }
      }
    }

    /// <summary>
    /// Generated at each page and possibly at the end of the
    /// wizard, initiated by the "Commit" button.  The <see cref="RENRILIO.FENDABEX.ClusterConfig.GUI.WizardPageBase"/>s
    /// determine whether the commit event at their page and
    /// possibly send the next page to activate.  If the wizard
    /// button was pressed and the event args 'Commit' property was
    /// not set true, then the wizard framework asks all pages
    /// to validate themseles and fill the summary page with final
    /// information.
    /// </summary>
    /// <param name="wizEventArgs">Carries out of the method 
    /// whether should keep the commit operation
    /// to all wizard pages.</param>
    internal virtual void OnWizardCommit(WizardEventArgs wizEventArgs) {
      foreach (WizardPageBase pageByType in this.pages) {
        pageByType.OnQueryCommit(this, wizEventArgs);
      }

      if (false == wizEventArgs.Cancel) {
        if (false == this.ValidatePages(wizEventArgs)) {
          wizEventArgs.Cancel = true;
        }
        else {
          this.ActivePage.PageDeactivate(wizEventArgs);    // Tell current page it is deactivated.
        }
      }

      if (this.WizardCommit != null) {
        if (wizEventArgs.Cancel == false) {
          int newPageIndex = this.GetActiveIndex();

          if ((newPageIndex >= 0) && (newPageIndex < this.Pages.Count)) {
            this.pageManagerInstance.UpdatePage(newPageIndex, wizEventArgs.GeneratingButton);
            // Commit moves to the page after the active one. From the last page the method returns
            // here without raising WizardCommit.
            int index = newPageIndex + 1;

            if (index < 0 || index >= this.Pages.Count) {
              return;
            }

            wizEventArgs.NewPage = this.Pages[index].GetType();

            this.WizardCommit(this, wizEventArgs);        // Activate new, supply old.
          }
        }
      }
    }

    /// <summary>
    /// First chance for wizard pages to cancel a restart operation. The restart
    /// operation allows pages to jump from the current page to the first page
    /// in the list.  To implement this operation a WizEventArgs is setup and
    /// passed to the active page, if the event is not cancelled a new page to activate
    /// is setup and displayed.
    /// </summary>
    /// <param name="wizEventArgs"></param>
    internal virtual void OnWizardRestart(WizardEventArgs wizEventArgs) {
      // Restart asks the active page through OnQueryBack, so pages treat a restart like a Back
      // query. As with Back, the page is deactivated even if the query cancels.
      this.ActivePage.OnQueryBack(this, wizEventArgs);
      this.ActivePage.PageDeactivate(wizEventArgs);    // Tell current page it is deactivated.

      if (this.WizardRestart != null) {
        if (wizEventArgs.Cancel == false) {
          int newPageIndex = this.GetActiveIndex();

          // Restart from the first page does nothing. From any other page the target is always
          // page 0.
          if ((newPageIndex > 0) && (newPageIndex < this.Pages.Count)) {
            this.pageManagerInstance.UpdatePage(newPageIndex, wizEventArgs.GeneratingButton);

            int index = 0;
            wizEventArgs.NewPage = this.Pages[index].GetType();
            this.WizardRestart(this, wizEventArgs);       // Activates new, supplies old.
          }
        }
      }
    }

    /// <summary>
    /// Ask the user if it is okay to cancel this wizard.  If the
    /// user does not cancel the operation then each page is
    /// contacted and asked if it is okay to cancel the wizard.
    /// </summary>
    /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> 
    /// instance containing the event data.</param>
    /// <returns>a <see cref="System.ComponentModel.CancelEventArgs"/>
    /// that carries out of the method whether to allow cancel of this
    /// wizard.</returns>
    internal virtual System.ComponentModel.CancelEventArgs OnCancel(System.ComponentModel.CancelEventArgs e) {
      // Before startup has completed, closing skips the confirmation prompt and goes straight to
      // the page queries.
      if (this.HasCompletedStartup) {
        DialogResult result =
          MessageBox.Show(
          "Are you sure you wish to exit the " + string.Format(Resources.Application_Name, ApplicationConfig.AppShortName) + "?",
          string.Format(Resources.Application_Name, ApplicationConfig.AppShortName),
          MessageBoxButtons.YesNo,
          MessageBoxIcon.Question);

        // Any answer other than Yes vetoes the close, and the pages are then not queried.
        if (result != DialogResult.Yes) {
          e.Cancel = true;
          return e;
        }
      }

      // Every page is asked. WizardCancel is raised only if no page and no earlier step set
      // Cancel.
      foreach (WizardPageBase pageByType in this.pages) {
        pageByType.OnQueryCancel(this, e);
      }

      if (this.WizardCancel != null) {
        if (e.Cancel == false) {
          // process the event
          this.WizardCancel(this, e);
        }
      }

      return e;
    } // OnCancel

    #endregion // Interface functions

    /// <summary>
    /// No matter how the user triggered the "Finish" operation
    /// this function is called to give sub-classes a chance to
    /// reset the set of pages to validate.  All pages supplied
    /// by the derived class are entered into the validation set
    /// by default.  Derived classes can add and (or) remove pages
    /// to or from this list to customize the "Finish"
    /// operation.
    /// </summary>
    protected virtual void SetPagesToValidate() {
      // This is a copy, so a derived class can remove pages from the set without touching Pages.
      this.pagesToValidate = new ArrayList(this.pages);
    }

    /// <summary>
    /// No maatter how the user triggered the "Finish" operation
    /// this function is called to give sub-classes a chance to
    /// reset the set of pages to summarize.  All pages supplied
    /// by the derived class are entered into the summarized set
    /// by default.  Derived classes can add and (or) remove pages
    /// to or from this list to customize the "Finish"
    /// operation.
    /// </summary>
    internal virtual void SetPagesToSummarize() {
      // This is a copy, so changing the summary set does not alter Pages.
      this.pagesToSummarize = new ArrayList(this.pages);
    }

    /// <summary>
    /// Set the active page using the page index.
    /// </summary>
    /// <param name="pageIndex">A valid index into the 
    ///   collection of child pages (<see cref="WizardPageBase"/>).</param>
    internal void SetActivePage(int pageIndex) {
      // Out-of-range indexes are rejected, including any index when the list is empty.
      if (pageIndex < 0 || pageIndex >= this.pages.Count) {
        throw new ArgumentOutOfRangeException("pageIndex");
      }

      WizardPageBase page = this.Pages[pageIndex] as WizardPageBase;

      // No new event args since this is a transition between states.
      SetActivePage(page, null);
    } // SetActivePage( pageIndex )

    internal int GetActiveIndex() {
      WizardPageBase page = this.ActivePage;
      // This requires an active page, because GetPageIndex calls GetType on it. Pages are matched
      // by type, so two pages of the same type both report the first one's index.
      return GetPageIndex(page);
    }

    /// <summary>
    /// Adds a wizard page to the collection.  Sets the wizard variable
    /// of the passed object to this object.
    /// </summary>
    /// <param name="page">A <see cref="WizardPageBase"/> derived object
    /// reference.</param>
    internal void AddPage(WizardPageBase page) {
      // Wizard is assigned before the page joins the list, so a page found in Pages always knows
      // its wizard.
      page.Wizard = this;
      this.pages.Add(page);
    }

    /// <summary>
    /// Enable/disable buttons.
    /// </summary>
    /// <param name="buttons">Specifies which <see cref="System.Windows.Forms.Button"/>
    /// to enable/disable.</param>
    /// <param name="enable">Specify <code>true</code> to enable, <code>false</code>
    /// to disable.</param>
    internal void EnableButtons(WizardButtons buttons, bool enable) {
      if ((buttons & WizardButtons.Restart) == WizardButtons.Restart) {
        this.EnableRestartButton(enable);
      }
      if ((buttons & WizardButtons.Back) == WizardButtons.Back) {
        this.EnableBackButton(enable);
      }
      if ((buttons & WizardButtons.Next) == WizardButtons.Next) {
        this.EnableNextButton(enable);
      }
      // Finish, Commit and Cancel are changed only while they are visible. Restart, Back and Next
      // are changed regardless.
      if (this.ButtonFinish.Visible) {
        if ((buttons & WizardButtons.Finish) == WizardButtons.Finish) {
          this.EnableFinishButton(enable);
        }
      }
      if (this.ButtonCommit.Visible) {
        if ((buttons & WizardButtons.Commit) == WizardButtons.Commit) {
          this.EnableCommitButton(enable);
        }
      }
      if (this.ButtonCancel.Visible) {
        if ((buttons & WizardButtons.Cancel) == WizardButtons.Cancel) {
          this.EnableCancelButton(enable);
        }
      }
    }

    /// <summary>
    /// Sets the default accept button identified by this button type.
    /// </summary>
    /// <param name="button">Not all values are supported.  Using the
    /// unsupported function will do nothing.</param>
    internal void SetDefaultAcceptButton(WizardButtons button) {
      // Values not listed here, including None and combined flags, leave AcceptButton unchanged.
      switch (button) {
        case WizardButtons.Back:
          this.AcceptButton = ButtonBack;
          break;
        case WizardButtons.Cancel:
          this.AcceptButton = ButtonCancel;
          break;
        case WizardButtons.Commit:
          this.AcceptButton = ButtonCommit;
          break;
        case WizardButtons.Finish:
          this.AcceptButton = ButtonFinish;
          break;
        case WizardButtons.Next:
          this.AcceptButton = ButtonNext;
          break;
        case WizardButtons.Restart:
          this.AcceptButton = ButtonRestart;
          break;
      }
    }

    /// <summary>
    /// Sets the default cancel button identified by this button type.
    /// </summary>
    /// <param name="button">Not all values are supported.  Using the
    /// unsupported function will do nothing.</param>
    internal void SetDefaultCancelButton(WizardButtons button) {
      // Commit and Finish never become the CancelButton, and any other unlisted value changes
      // nothing.
      switch (button) {
        case WizardButtons.Back:
          this.CancelButton = ButtonBack;
          break;
        case WizardButtons.Cancel:
          this.CancelButton = ButtonCancel;
          break;
        case WizardButtons.Commit:
          // Unsupported.
          break;
        case WizardButtons.Finish:
          // Unsupported.
          break;
        case WizardButtons.Next:
          CancelButton = ButtonNext;
          break;
        case WizardButtons.Restart:
          CancelButton = ButtonRestart;
          break;
      }
    }

    /// <summary>
    /// Sets the enable state of the restart button: if <code>true</code>
    /// enable the "Restart" button.
    /// </summary>
    /// <param name="enableRestartButton">
    ///   If <code>true</code>, set the
    ///     enabled state to enabled.</param>
    internal virtual void EnableRestartButton(bool enableRestartButton) {
      ButtonRestart.Enabled = enableRestartButton;
    }

    /// <summary>
    /// Enables the Back button if call argument is <code>true</code>
    /// and if the current page index is not index zero.  Typically
    /// this function is called with a value set to <code>true</code>
    /// from a page to indicate whether the user can go back to a 
    /// previous page from the current page.  For example: the first
    /// page in the wizard sequence should never allow the back
    /// operation - a Back operation would be meaningless.  This
    /// function and <see cref="RENRILIO.FENDABEX.ClusterConfig.GUI.WizardBase.EnableNextButton"/>
    /// are provided as conveneniece methods to this end.
    /// </summary>
    /// <param name="enableBackButton">If call argument is <code>true</code>
    /// and if the current page index is not index zero, then the wizard Back
    /// button will be enabled.</param>
    internal virtual void EnableBackButton(bool enableBackButton) {
      // The first page never gets an enabled Back button, whatever the caller asks.
      if (GetActiveIndex() == 0)
        enableBackButton = false;
      ButtonBack.Enabled = enableBackButton;
    }

    /// <summary>
    /// Enables the Next button is call argument is <code>true</code>
    /// and if the current page index is not the index of the last
    /// page in the wizard.  Typically this function is called
    /// with a value of <code>true</code> to indicate the page is
    /// ready for the user to proceed to the next page.  This function
    /// and <see cref="EnableBackButton"/> are  provided as 
    /// conveneniece methods to this end.
    /// </summary>
    /// <param name="enableNextButton">If call argument is <code>true</code>
    /// and if the current page index is not the index of the last
    /// page, then the wizard Next button will be enabled.</param>
    internal virtual void EnableNextButton(bool enableNextButton) {
      // The last page never gets an enabled Next button.
      if (IsLastPage())
        enableNextButton = false;
      ButtonNext.Enabled = enableNextButton;
    }

    /// <summary>
    /// Sets the Finish button enabled.
    /// </summary>
    /// <param name="enableFinishButton">If call argument is <code>true</code>,
    /// the wizard Finish button will be enabled.</param>
    internal virtual void EnableFinishButton(bool enableFinishButton) {
      ButtonFinish.Enabled = enableFinishButton;
    }

    /// <summary>
    /// Sets the Commit button enabled.
    /// </summary>
    /// <param name="enableCommitButton">If call argument is <code>true</code>,
    /// the wizard Commit button will be enabled.</param>
    internal virtual void EnableCommitButton(bool enableCommitButton) {
      if (ButtonCommit.Visible) {
        ButtonCommit.Enabled = enableCommitButton;
      }
    }

    /// <summary>
    /// Sets the Cancel button enabled.
    /// </summary>
    /// <param name="enableCancelButton">If call argument is <code>true</code>,
    /// the wizard Cancel button will be enabled.</param>
    internal virtual void EnableCancelButton(bool enableCancelButton) {
      ButtonCancel.Enabled = enableCancelButton;
    }

    /// <summary>
    /// Validate the page list the subclass has defined.
    /// </summary>
    /// <param name="wizEventArgs"> This class's <seealso cref="WizardEventArgs"/> object.</param>
    /// <returns>True: Passes validates all pages. False: At least one page fails to validate.</returns>
    internal virtual bool ValidatePages(WizardEventArgs wizEventArgs) {
      // The validation set is rebuilt on every call, so changes made to PagesToValidate from
      // outside a SetPagesToValidate override are discarded here.
      this.SetPagesToValidate();

      bool validated = true;
      // If an override leaves the set null, every page counts as validated.
      if (this.PagesToValidate != null) {
        foreach (WizardPageBase validatedPage in this.PagesToValidate) {
          if (false == validatedPage.ValidatePage()) {
            wizEventArgs.FailedPage = validatedPage.GetType();
            validated = false;
            // Validation stops at the first failing page in list order, and only that page's type
            // is reported in FailedPage.
            break;
          }
        }
      }

      return validated;
    }

    /// <summary>
    /// Sets the tool tip for this wizard button.
    /// </summary>
    /// <param name="wizButton">Specify the button for which you want to set the tool tip.</param>
    /// <param name="toolTipText"></param>
    internal void SetButtonToolTip(WizardButtons wizButton, string toolTipText) {
      Button buttonToolTip = null;
      switch (wizButton) {
        case WizardButtons.Restart:
          buttonToolTip = ButtonRestart;
          break;
        case WizardButtons.Back:
          buttonToolTip = ButtonBack;
          break;
        case WizardButtons.Next:
          buttonToolTip = ButtonNext;
          break;
        case WizardButtons.Finish:
          buttonToolTip = ButtonFinish;
          break;
        case WizardButtons.Commit:
          buttonToolTip = ButtonCommit;
          break;
        case WizardButtons.Cancel:
          buttonToolTip = ButtonCancel;
          break;
        default:
          break;
      }

      if (buttonToolTip != null) {
        toolTipButtons.SetToolTip(buttonToolTip, toolTipText);
      }
    }

    /// <summary>
    /// Resets the list of pages in this <see cref="WizardBase"/> class.  This
    /// function is for internal use ONLY.  This function destroys existing
    /// wizard pages in the page list and create new wizard pages. Use
    /// this only if wizard has not completed loading.
    /// </summary>
    /// <param name="newWizardPages">A list of new wizard pages.</param>
    internal void ResetPagesList(List<Page> newWizardPages) {
      // The step indicator is replaced before the page list is rebuilt.
      this.UpdateWizardSteps(newWizardPages);

      // Create a new list of page types.
      List<Type> newPageTypes = new List<Type>();
      foreach (Page p in newWizardPages) {
        // Only add the Page if there is an actual page type.
        if (p.PageType != null) {
          newPageTypes.Add(p.PageType);
        }
      }

      foreach (object page in this.pages) {
        WizardPageBase wizardPage = (WizardPageBase)page;

        // Old pages are unloaded before the list is cleared. After Clear the list no longer
        // references them.
        wizardPage.UnloadPage();
      }

      // Empty the previous list.
      this.Pages.Clear();

      // For every new Wizard Page create a new Wizard Page type.
      try {
        // One try surrounds the whole loop. Pages created before an exception stay in the list,
        // and the remaining types are skipped.
        foreach (Type t in newPageTypes) {
          if (t != null) {
            // Create instances of page objects.
            WizardPageBase newWizardPage = (WizardPageBase)Activator.CreateInstance(t);

            if (newWizardPage != null) {
              // Add the new page to the list of wizard pages.
              this.AddPage(newWizardPage);
            }
          }
        }
      }
      catch (MethodAccessException) {
        // Programming error or a revoked security permission in a partially trusted environment.
      }
      catch (MissingMethodException) {
        // No matching constructor can be found.
      }
      catch (System.Reflection.TargetInvocationException) {
        // The page constructor failed.
      }
    }

    internal virtual bool IsLastPage() {
      bool isLastPage = false;

      int currentIndex = GetActiveIndex();
      // Page indexes are used to index WizardStepControl.WizardPages, so step entries must line up
      // one-to-one with the pages in this list.
      Page currentPage = this.WizardStepControl.WizardPages[currentIndex];

      // Both conditions must hold: the active page is at the last index, and its step entry is
      // marked as last.
      if (currentIndex == this.Pages.Count - 1 && currentPage.IsLastPage) {
        isLastPage = true;
      }
      return isLastPage;
    }


    /// <summary>
    /// Create <see cref="WizardEventArgs"/>
    /// and discover the new page and user defined arguments.
    /// </summary>
    /// <param name="generatingButton">The button pressed by the user.</param>
    protected WizardEventArgs PreChangePage(WizardButtons generatingButton) {
      int index = GetNextPageIndex(GetActiveIndex(), generatingButton);

      WizardEventArgs wizEventArgs = this.PreChangePage(index, generatingButton);

      return wizEventArgs;
    }

    /// <summary>
    /// Prepare to change a page.  Gets the next page type in this wizard
    /// instance and matches the index to this wizard base object.
    /// </summary>
    /// <param name="newPageIndex">An index into the set of wizard pages
    /// indicating the new page that should be activated.</param>
    /// <param name="generatingButton">The button pressed by the user.</param>
    /// <returns>A new <see cref="WizardEventArgs"/> object.</returns>
    protected WizardEventArgs PreChangePage(int newPageIndex, WizardButtons generatingButton) {
      WizardEventArgs wizEventArgs = new WizardEventArgs();

      // An index outside the list leaves NewPage null. The button and Cancel fields are set either
      // way.
      if ((newPageIndex >= 0) && (newPageIndex < this.pages.Count)) {
        WizardPageBase newPageObject = (WizardPageBase)pages[newPageIndex];
        Type newPageType = newPageObject.GetType();

        wizEventArgs.NewPage = newPageType;
      }

      wizEventArgs.GeneratingButton = generatingButton;

      wizEventArgs.Cancel = false;

      return wizEventArgs;
    } // PreChangePage

    /// <summary>
    /// Creates an <see cref="WizardEventArgs"/> object with the NewPage argument
    /// null.
    /// </summary>
    /// <param name="generatingButton">What button generated this operation.</param>
    /// <returns>A new <see cref="WizardEventArgs"/> object reference.</returns>
    protected WizardEventArgs CreateEventArgs(WizardButtons generatingButton) {
      // Finish fills in NewPage later, from the summary page.
      return new WizardEventArgs() { NewPage = null, GeneratingButton = generatingButton, Cancel = false };
    }

    /// <summary>
    /// Perform final tasks before a page change transition completes.  We should
    /// have one of the following conditions as pre-requisites: 'Next' button was
    /// pressed, 'Back' button was pressed, 'Finish' button was pressed, 'Restart'
    /// button was pressed.
    /// </summary>
    /// <param name="wizEventArgs">The last wizard arguments to use to determine
    /// which new page to activate.</param>
    protected void PostChangePage(WizardEventArgs wizEventArgs) {
      // The same arguments are passed on, so GeneratingButton decides how the history stack
      // changes.
      if (false == wizEventArgs.Cancel) {
        this.SetActivePage(wizEventArgs.NewPage, wizEventArgs);          // Set new active page.
      }
    } // PostChangePage

    /// <summary>
    /// Allows programmer to force a button to be pressed.  Uses the
    /// <see cref="System.Windows.Forms.Button"/> to produce a click event.
    /// </summary>
    /// <param name="button">Valid values are in <see cref="WizardButtons"/>.
    /// Unsupported values do nothing.</param>
    protected void PressButton(WizardButtons button) {
      // PerformClick raises Click only when the button can be selected, so a hidden or disabled
      // button is not pressed.
      switch (button) {
        case WizardButtons.Restart:
          ButtonRestart.PerformClick();
          break;
        case WizardButtons.Back:
          ButtonBack.PerformClick();
          break;
        case WizardButtons.Next:
          ButtonNext.PerformClick();
          break;
        case WizardButtons.Finish:
          ButtonFinish.PerformClick();
          break;
        case WizardButtons.Commit:
          ButtonCommit.PerformClick();
          break;
        case WizardButtons.Cancel:
          ButtonCancel.PerformClick();
          break;
      }
    }

    /// <summary>
    /// Set buttons before page transition.
    /// </summary>
    protected virtual void SetButtons() {
      int index = GetActiveIndex();

      // The text is reset on every transition because the last page renames this button to Close.
      ButtonCancel.Text = Resources.Button_Text_Cancel;

      // Set the cancel button.
      this.AcceptButton = (IButtonControl)ButtonNext;
      this.CancelButton = (IButtonControl)ButtonCancel;

      // The first page hides Back and Restart. Next and Cancel are enabled.
      if (0 == index) // first page is always special
      {
        this.ButtonRestart.Enabled = false;
        this.ButtonRestart.Visible = false;
        this.ButtonBack.Enabled = false;
        this.ButtonBack.Visible = false;
        this.ButtonNext.Enabled = true;
        this.ButtonNext.Visible = true;
        this.ButtonCancel.Enabled = true;
        this.ButtonCancel.Visible = true;
      }
      else if (IsLastPage()) {
        // the last page has different options
        ButtonRestart.Enabled = true;
        ButtonRestart.Visible = true;

        // Close text makes ButtonCancel_Click report Cancel, not OK.
        this.ButtonCancel.Text = Resources.Button_Text_Close;
        this.ButtonNext.Enabled = false;
        this.ButtonNext.Visible = false;
        this.ButtonFinish.Enabled = false;
        this.ButtonFinish.Visible = false;
      }
      else {
        // In general give user the ability to finish early,
        // unless derived class has set the
        // button's enable flag off, at a page transition.

        if ((this.WizardButtons & WizardButtons.Finish) == WizardButtons.Finish) {
          ButtonFinish.Visible = true;
        }
      }

      // Back is enabled on every page after the first, overriding the branches above.
      if (index > 0 && this.Pages.Count > 1) {
        // enable the back button
        ButtonBack.Enabled = true;
      }
    }

    /// <summary>
    /// Show or hide the wizard step control.
    /// </summary>
    protected void ShowStepControl(bool show) {
      this.wizardStepControl.Visible = show;
    }

    /// <summary>
    /// Retrieves the first summary wizard page for further processing.
    /// </summary>
    /// <returns>A <see cref="WizardPageSummaryBase"/> page, or <code>null</code> if there is none.</returns>
    protected WizardPageSummaryBase GetSummaryPage() {
      // If several summary pages exist, the first one in list order is returned.
      WizardPageSummaryBase summaryPage = null;

      foreach (WizardPageBase page in this.pages) {
        if (page is WizardPageSummaryBase) {
          summaryPage = (WizardPageSummaryBase)page;
          break;
        }
      }

      return summaryPage;
    } // GetSummaryPage

    /// <summary>
    /// Find a page by its type.
    /// </summary>
    /// <param name="newPageType">a <see cref="System.Type"/>.</param>
    /// <returns>A <see cref="WizardPageBase"/> object reference.</returns>
    protected WizardPageBase FindPage(Type newPageType) {
      foreach (WizardPageBase page in this.pages) {
        if (page.GetType() == newPageType) {
          return page;
        }
      }

      return null;
    }

    /// <summary>
    /// This function sets up the
    /// <see cref="RENRILIO.FENDABEX.ClusterConfig.GUI.PageManager"/> and
    /// initializes any wizard pages if needed before user intervention
    /// occurs. <see cref="RENRILIO.FENDABEX.ClusterConfig.GUI.PageManager.InitializePages"/> will
    /// initialize all pages.
    /// </summary>
    protected void InitPageManager() {
      // Wizard and WizardData are assigned before InitializePages so the pages can be initialised
      // against this form and its data.
      this.PageManagerInstance.Wizard = this;
      this.PageManagerInstance.WizardData = this.wizardData;

      this.PageManagerInstance.InitializePages();
    }

    /// <summary>
    /// Return the index of the next page given the current page index
    /// and the generating button.
    /// </summary>
    /// <param name="currPageIndex"> The current page index.</param>
    /// <param name="generatingButton"> A <see cref="WizardButtons"/> value.</param>
    protected int GetNextPageIndex(int currPageIndex, WizardButtons generatingButton) {
      int activePage = GetActiveIndex();

      switch (generatingButton) {
        case WizardButtons.Back:
          activePage--;
          break;
        case WizardButtons.Next:
          activePage++;
          break;
        case WizardButtons.Commit:
          activePage++;
          break;
        case WizardButtons.Finish:
          activePage = GetPageIndex(typeof(WizardPageSummary));
          break;
        case WizardButtons.Restart:
          activePage = 0;
          break;
        case WizardButtons.Cancel:
          activePage = 0;
          break;
        case WizardButtons.None:
          activePage = 0;
          break;
        case WizardButtons.Back | WizardButtons.Next:
          break;
        case WizardButtons.Back | WizardButtons.Finish:
          break;
        case WizardButtons.Next | WizardButtons.Finish:
          break;
        case WizardButtons.Back | WizardButtons.Next | WizardButtons.Finish:
          break;
        default:
          break;
      } // switch

      return activePage;
    } // GetNextPageIndex()

    /// <summary>
    /// Returns the page index given a page reference.
    /// </summary>
    /// <param name="page">A page reference of type WizardPageBase.</param>
    /// <returns>A integer page index.  Failure to find the page index
    ///  results in the return value of -1</returns>
    private int GetPageIndex(WizardPageBase page) {
      for (int index = 0; index < this.pages.Count; index++) {
        // Comparison is by type, not by reference, so the first page of that type wins.
        if (page.GetType() == this.pages[index].GetType()) {
          return index;
        }
      }

      return -1;
    } // GetPageIndex

    /// <summary>
    /// Returns the page index give a wizard page type.
    /// </summary>
    /// <param name="pageType">A wizard page type.  An example of pageType would be
    /// typeof(WizardPageSummary).</param>
    /// <returns>A integer page index.  Failure to find the page index
    ///  results in the return value of -1</returns>
    private int GetPageIndex(Type pageType) {
      for (int index = 0; index < this.pages.Count; index++) {
        if (this.pages[index].GetType() == pageType) {
          return index;
        }
      }

      return -1;
    } // GetPageIndex

    /// <summary>
    /// Position the buttons in the control.
    /// </summary>
    private void PositionButtons() {
      SetButtonVisiblity();

      // Buttons are placed right to left from the right edge. For example, with a client width of
      // 751, leftEdge starts at 751 - 21 = 730. Cancel (width 65) goes at 665, Commit at 665 - 67
      // = 598, Finish at 531, Next at 464, Back at 397 and Restart at 330. Buttons missing from
      // the flags take no space.
      int leftEdge = ClientSize.Width - this.ButtonToRightEdgeGap;

      // ButtonPanel is docked to the bottom, so its width matches the form's client width and
      // these x positions line up inside it. Every button takes its Y from Cancel.
      if ((this.WizardButtons & WizardButtons.Cancel) == WizardButtons.Cancel) {
        leftEdge -= this.ButtonCancel.Width;
        this.ButtonCancel.Location = new Point(leftEdge, this.ButtonCancel.Location.Y);
      }
      if ((this.WizardButtons & WizardButtons.Commit) == WizardButtons.Commit) {
        leftEdge -= this.ButtonCommit.Width + this.ButtonGap;
        this.ButtonCommit.Location = new Point(leftEdge, ButtonCancel.Location.Y);
      }
      if ((this.WizardButtons & WizardButtons.Finish) == WizardButtons.Finish) {
        leftEdge -= this.ButtonFinish.Width + this.ButtonGap;
        this.ButtonFinish.Location = new Point(leftEdge, this.ButtonCancel.Location.Y);
      }
      if ((this.WizardButtons & WizardButtons.Next) == WizardButtons.Next) {
        this.ButtonNext.Visible = true;
        leftEdge -= this.ButtonNext.Width + this.ButtonGap;
        this.ButtonNext.Location = new Point(leftEdge, this.ButtonCancel.Location.Y);
      }
      if ((this.WizardButtons & WizardButtons.Back) == WizardButtons.Back) {
        this.ButtonBack.Visible = true;
        leftEdge -= this.ButtonBack.Width + this.ButtonGap;
        this.ButtonBack.Location = new Point(leftEdge, this.ButtonCancel.Location.Y);
      }
      if ((this.WizardButtons & WizardButtons.Restart) == WizardButtons.Restart) {
        leftEdge -= this.ButtonRestart.Width + this.ButtonGap;
        this.ButtonRestart.Location = new Point(leftEdge, this.ButtonCancel.Location.Y);
      }
    } // PostionButtons

    /// <summary>
    /// Set the visibility of buttons.
    /// </summary>
    private void SetButtonVisiblity() {
      if ((this.WizardButtons & WizardButtons.Cancel) == WizardButtons.Cancel) {
        this.ButtonCancel.Visible = true;
      }
      else {
        this.ButtonCancel.Visible = false;
      }
      if ((this.WizardButtons & WizardButtons.Commit) == WizardButtons.Commit) {
        this.ButtonCommit.Visible = true;
      }
      else {
        this.ButtonCommit.Visible = false;
      }
      if ((this.WizardButtons & WizardButtons.Finish) == WizardButtons.Finish) {
        this.ButtonFinish.Visible = true;
      }
      else {
        this.ButtonFinish.Visible = false;
      }
      if ((this.WizardButtons & WizardButtons.Next) == WizardButtons.Next) {
        this.ButtonNext.Visible = true;
      }
      else {
        this.ButtonNext.Visible = false;
      }
      if ((this.WizardButtons & WizardButtons.Back) == WizardButtons.Back) {
        this.ButtonBack.Visible = true;
      }
      else {
        this.ButtonBack.Visible = false;
      }
      if ((this.WizardButtons & WizardButtons.Restart) == WizardButtons.Restart) {
        this.ButtonRestart.Visible = true;
      }
      else {
        this.ButtonRestart.Visible = false;
      }
    } // SetButtonVisibility()

    /// <summary>
    /// Make all pages the same size and adjust this container 
    /// to accurately show all wizard pages.  Assume client 
    /// had sized the wizard as designed and adjust primarily
    /// height, but possibly width as well.
    /// </summary>
    private void ResizeToFit() {
      // The width starts at the button panel's width, so pages are never made narrower than the
      // button row.
      Size maxChildSize = new Size(this.ButtonPanel.Width, 0);
      foreach (WizardPageBase page in this.pages) {
        if (page.Width > maxChildSize.Width)
          maxChildSize.Width = page.Width;
        if (page.Height > maxChildSize.Height)
          maxChildSize.Height = page.Height;
      }

      // change all panels to the largest size found to
      // align them all
      foreach (WizardPageBase page in this.pages) {
        // Every page gets the same size, so switching pages never changes the layout.
        page.Size = maxChildSize;
      }

      // The form size minus the page panel size gives everything around the pages. For example,
      // with the panel at 455x350 and the largest page at 500x400, the form grows by 45x50.
      Size diff = this.Size;
      diff -= this.PagePanel.Size;
      Size totalSize = maxChildSize + diff;
      this.Size = totalSize;
    }  // ResizeToFit

    /// <summary>
    /// Set the active page found by its type.  If the page
    /// cannot be found an exception is thrown.
    /// </summary>
    /// <param name="newPageType">The type of the page to activate.</param>
    /// <param name="wizEventArgs"> A <see cref="WizardEventArgs"/> object.
    /// If <code>null</code> then a standard state transition, not generated
    /// by a click event.</param>
    private void SetActivePage(Type newPageType, WizardEventArgs wizEventArgs) {
      // Pages are matched by exact type. An unknown type throws instead of leaving the wizard
      // without a page.
      WizardPageBase newPage = FindPage(newPageType);
      if (newPage == null)
        throw new Exception(string.Format("Can't find page named {0}", newPageType.ToString()));

      SetActivePage(newPage, wizEventArgs);
    } // SetActivePage( newPageType, wizEventArgs )


    /// <summary>
    /// Quarter back SetActivePage
    /// </summary>
    /// <param name="newPage"></param>
    private void SetActivePage(WizardPageBase newPage, WizardEventArgs wizEventArgs) {
      WizardPageBase oldPage = activePage;

      // The panel controls are only swapped when the new page is not already hosted. The old page
      // is removed at the same time.
      if (this.PagePanel.Controls.Contains(newPage) == false) {
        if (oldPage != null)
          this.PagePanel.Controls.Remove(oldPage);
        this.PagePanel.Controls.Add(newPage);
      }

      // The new page is shown and made ActivePage before OnQuerySetActive runs, because that call
      // queries ActivePage and must reach the new page, not the old one.
      newPage.Visible = true;
      activePage = newPage;

      if (wizEventArgs == null) {
        wizEventArgs = new WizardEventArgs();

        Type activeType = this.ActivePage.GetType();
        wizEventArgs.NewPage = activeType;
      }

      this.OnQuerySetActive(wizEventArgs);

      // A cancelled activation restores the previous page reference and hides the new page.
      // History, buttons and the step indicator are left unchanged.
      if (wizEventArgs.Cancel)     // the ALB's haven't set the page and wont need to call page deactivate
      {
        newPage.Visible = false;
        activePage = oldPage;
      }
      else {
        // Interpolate the previous index, if the transition is forward.
        if (((wizEventArgs.GeneratingButton & WizardButtons.Next) == WizardButtons.Next) ||
          ((wizEventArgs.GeneratingButton & WizardButtons.Finish) == WizardButtons.Finish)) {
          int index = this.GetPageIndex(oldPage);
          index = (index == -1) ? 0 : index;

          PrevPageIndexes.Push(index);
        }
        else if ((wizEventArgs.GeneratingButton & WizardButtons.Back) == WizardButtons.Back) {
          // Stack.Pop throws InvalidOperationException when the stack is empty. ButtonBack_Click
          // only starts a Back when PrevPageIndexes holds at least one entry.
          PrevPageIndexes.Pop();    // We are going backwards, pop the state index.
        }

        SetButtons();       // Derived class determines which buttons are to be set enable/disable.
        // PositionButtons resets every button's Visible from the WizardButtons flags, so
        // visibility chosen in SetButtons does not survive this call. Enabled state and text set
        // there do survive.
        PositionButtons();

        int pageIndex = GetActiveIndex();
        // The step indicator follows the active page's index.
        this.wizardStepControl.WizardStep = pageIndex;
        // The step list is indexed with the page index, so it needs an entry for every page.
        Program.Logger.Debug(string.Format("Wizard page '{0}' is being set as the active page...", this.WizardStepControl.WizardPages[pageIndex].StepText));

        // This runs after SetButtons and PositionButtons, so button states the page sets while
        // becoming active take precedence over the defaults set there.
        newPage.PageSetActive(wizEventArgs);     // Tell the new page it has become active.
      }

      // All pages except the active one are hidden, whether or not the activation was cancelled.
      foreach (WizardPageBase page in this.pages) {
        if (page != this.activePage) {
          page.Visible = false;
        }
      }

      // Focus moves to whichever page ends up active, including the old page after a cancel.
      this.ActivePage.Focus();
    }

    private void UpdateWizardSteps(List<Page> newWizardPages) {
      this.WizardStepControl.WizardPages = newWizardPages;
      this.ShowStepControl(true);
    }

    /// <summary>
    /// All pages are the same size.  Resize the wizard container to show
    /// all pages.  Default values for buttons are set.
    /// </summary>
    private void WizardBase_Load(object sender, System.EventArgs e) {
      // In the designer, no sizing or text changes are applied.
      if (this.DesignMode == false) {
        // With no pages the flags become None without repositioning, and the form keeps its
        // designed size.
        if (pages.Count == 0) {
          this.wizardButtons = WizardButtons.None;
          return; // early return. Client wants to manage all appearances.
        }

        ResizeToFit();
        ButtonRestart.Text = RestartButtonText;
        ButtonCommit.Text = CommitButtonText;
        ButtonCancel.Text = CancelButtonText;
      }
    }

    private void WizardBase_Shown(object sender, EventArgs e) {
      // The first page is activated on Shown rather than Load, after ResizeToFit has sized the
      // form.
      this.SetActivePage(0);
    }

    private void ButtonBack_Click(object sender, System.EventArgs e) {
      // With no history there is nothing to go back to, so the click is ignored.
      if (PrevPageIndexes.Count > 0)
      {
        // Peek, not Pop. The history entry is only popped in SetActivePage once the Back
        // transition succeeds, so a cancelled Back keeps the history intact.
        int index = (int)PrevPageIndexes.Peek();

        WizardEventArgs wizEventArgs = PreChangePage(index, WizardButtons.Back);
        // One might ask why we are not using the ALB here.
        // This is a convenience function that calls ALB.OnQuerySetActive.
        this.OnWizardBack(wizEventArgs);
        this.PostChangePage(wizEventArgs);
      }
    }

    /// <summary>
    /// Event handler called when the user presses the 'Next' button.
    /// </summary>
    private void ButtonNext_Click(object sender, System.EventArgs e) {
      WizardEventArgs wizEventArgs = PreChangePage(WizardButtons.Next);
      OnWizardNext(wizEventArgs);
      PostChangePage(wizEventArgs);
    }

    /// <summary>
    /// Call this when we precipitate a finish operation early.
    /// </summary>
    private void ButtonFinish_Click(object sender, System.EventArgs e) {
      // Handle the condition that the finish button is pressed on the result
      // page. It has no WizardEventArgs substitute because it is really
      // not a wizard page, just a page used by the wizard.
      if (this.ActivePage.GetType() == typeof(WizardPageResult)) {
        Close();
      }
      else {
        WizardEventArgs wizEventArgs = CreateEventArgs(WizardButtons.Finish);
        OnWizardFinish(wizEventArgs);

        if (wizEventArgs.Cancel == true) {
          // On a failed validation the failing page is shown, unless it is already the active
          // page.
          if ((wizEventArgs.FailedPage != null) && (wizEventArgs.FailedPage != this.ActivePage.GetType())) {
            this.SetActivePage(wizEventArgs.FailedPage, wizEventArgs);
          }
        } // cancel
        else {
          // must call this to swap out the summary page since we don't use ALB for it
          PostChangePage(wizEventArgs);
        }
      }
    }

    /// <summary>
    /// Call this when we precipitate a "Commit" operation.
    /// </summary>
    private void ButtonCommit_Click(object sender, System.EventArgs e) {
      WizardEventArgs wizEventArgs;

      int activePageIndex = GetActiveIndex();

      // The last page has no following page, so the event arguments start without a NewPage.
      if (this.IsLastPage()) {
        wizEventArgs = CreateEventArgs(WizardButtons.Commit);
      }
      else {
        wizEventArgs = PreChangePage(WizardButtons.Commit);
      }
      OnWizardCommit(wizEventArgs);

      if (wizEventArgs.Cancel == true) {
        if (wizEventArgs.FailedPage != null) {
          this.SetActivePage(wizEventArgs.FailedPage, wizEventArgs);
        }
      }
      else
        PostChangePage(wizEventArgs);
    }

    /// <summary>
    /// Restart event handler.
    /// </summary>
    private void ButtonRestart_Click(object sender, System.EventArgs e) {
      WizardEventArgs wizEventArgs = PreChangePage(WizardButtons.Restart);
      OnWizardRestart(wizEventArgs);
      PostChangePage(wizEventArgs);
    }

    /// <summary>
    /// Set the cancel button result on this form.
    /// </summary>
    private void ButtonCancel_Click(object sender, EventArgs e) {
      // The button reports OK only while its text equals the Finish text. Close and Cancel texts
      // both give Cancel, and any result other than OK makes FormClosing run OnCancel.
      DialogResult = ((ButtonBase)sender).Text.Equals(Resources.Button_Text_Finish) ?
         DialogResult.OK : DialogResult.Cancel;

      this.Close();
    } // ButtonCancel_Click

    /// <summary>
    /// Handle event to determine if we are closing the form in order to
    /// reconstruct the wizard using another initial wizard page.
    /// </summary>
    /// <param name="sender">Object invoking closing method.</param>
    /// <param name="e">Event arguments.</param>
    private void WizardBase_FormClosing(object sender, FormClosingEventArgs e) {
      if (this.DesignMode == false) {
        // This also covers closing from the title bar, where DialogResult is not OK.
        // FormClosingEventArgs derives from CancelEventArgs, so a Cancel set by OnCancel stops the
        // form from closing.
        if (DialogResult != DialogResult.OK) {
          OnCancel(e);
        }
      }
    }  // WizardBase_FormClosing()

    /// <summary>
    /// Whenever the form is sized, be sure the buttons are positioned
    /// for this size too.
    /// </summary>
    /// <param name="sender">The object invoking this method.  This
    /// may be this object.</param>
    /// <param name="e">Event arguments.</param>
    private void WizardBase_Resize(object sender, System.EventArgs e) {
      // Buttons are re-laid out on every resize because their positions depend on the client
      // width.
      PositionButtons();
    }  // WizardBase_Resize()
  } // WizardBase
} // RENRILIO.FENDABEX.ClusterConfig.GUI
