/*
 * Builds and records the final review of the wizard's choices. GetSummaryInfo supplies entries for
 * proxy file-server setups and for the Display option; any other case gets an empty list.
 * PageSetActive sets the Commit button text, its tooltip and the default button for the selected
 * operation. When the page is left through Commit, Finish or Next, the summary text from the base
 * class's SummaryControl is written line by line to the info log.
 */
using System;
using System.Collections.Generic;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI {
    internal partial class WizardPageSummary : WizardPageSummaryBase 
    {
        public WizardPageSummary() 
        {
            InitializeComponent();
        }

        public override IList<SummarizableEntry> GetSummaryInfo() 
        {
            // Casts Wizard to ClusterConfigWizard and its data to ClusterConfigWizardData; this
            // page only works inside that wizard.
            ClusterConfigWizardData wizardData = (ClusterConfigWizardData)((ClusterConfigWizard)Wizard).WizardsData;

            IList<SummarizableEntry> summary = new List<SummarizableEntry>();
            // Both conditions must hold: a proxy client type, physical or virtual, and the
            // ProxyFileServer plug-in. Node list entries come first, then proxy node entries.
            if (((wizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical) ||
                (wizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyVirtual))
                && (wizardData.CurrentPlugInType == PlugIn.PlugInTypes.ProxyFileServer) ){

                if (wizardData.CurrentPlugInType == PlugIn.PlugInTypes.ProxyFileServer) {
                    IList<SummarizableEntry> nodeListSummaryInfo = ((ClusterConfigWizard)Wizard).GetNodeListSummaryInfo(NewLine, OptionIndent);
                    foreach (SummarizableEntry summarizableEntry in nodeListSummaryInfo) {
                        summary.Add(summarizableEntry);
                    }
                }

                IList<SummarizableEntry> ProxyNodesInfo = ((ClusterConfigWizard)Wizard).GetProxyNodesListInfo(NewLine, OptionIndent);
                foreach (SummarizableEntry summarizableEntry in ProxyNodesInfo) {
                    summary.Add(summarizableEntry);
                }
            } else if (wizardData.ClusterConfigOption == ClusterConfigWizard.ClusterConfigOptions.Display) {
                IList<SummarizableEntry> avAgentCfgInfo = ((ClusterConfigWizard)Wizard).GetAgentSettingsSummaryInfo(NewLine, OptionIndent);
                foreach (SummarizableEntry summarizableEntry in avAgentCfgInfo) {
                    summary.Add(summarizableEntry);
                }

                IList<SummarizableEntry> avServerCfgInfo = ((ClusterConfigWizard)Wizard).GetServerSettingsSummaryInfo(NewLine, OptionIndent);
                foreach (SummarizableEntry summarizableEntry in avServerCfgInfo) {
                    summary.Add(summarizableEntry);
                }

                IList<SummarizableEntry> nodeIPsCfgInfo = ((ClusterConfigWizard)Wizard).GetNodeIPsSummaryInfo(NewLine, OptionIndent );
                foreach (SummarizableEntry summarizableEntry in nodeIPsCfgInfo) {
                    summary.Add(summarizableEntry);
                }
            }
            return summary;
        }

        internal override void LoadPage() {
            base.LoadPage();
            ClusterConfigWizardData wizardData = (ClusterConfigWizardData)((ClusterConfigWizard)Wizard).WizardsData;
            // The label is a format string filled with the current plug-in's cluster terminology,
            // so CurrentPlugIn must be set before the page loads.
            this.SummaryControl.SummaryLabelText = String.Format(Resources.Summary_Ctrl_Label_Text
                                                      , wizardData.CurrentPlugIn.ClusterTerminology);

            // The same tooltip text is set in two places: registered on the ToolTip component for
            // the control and stored in the control's own ToolTip property.
            toolTipSummary.SetToolTip(this.SummaryControl, Resources.ToolTip_Summary_Control);
            this.SummaryControl.ToolTip = Resources.ToolTip_Summary_Control;
        }

        internal override void PageSetActive(WizardEventArgs e) {
            base.PageSetActive(e);

            // Skipped when the page is hosted in the designer.
            if (!this.DesignMode) {
                // Commit is the default accept button unless the Display case below replaces it
                // with Cancel. An option that matches no case keeps the current buttons, with
                // Commit as the default.
                Wizard.SetDefaultAcceptButton(WizardButtons.Commit);

                switch (((ClusterConfigWizardData)Wizard.WizardsData).ClusterConfigOption) {
                    case ClusterConfigWizard.ClusterConfigOptions.Display:
                        // Display is view-only: no Commit button is shown, and Cancel becomes the
                        // default accept button.
                        Wizard.WizardButtons = WizardButtons.Back | WizardButtons.Cancel;
                        Wizard.SetDefaultAcceptButton(WizardButtons.Cancel);
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Install:
                        Wizard.WizardButtons = WizardButtons.Back | WizardButtons.Commit | WizardButtons.Cancel;
                        Wizard.CommitButtonText = Resources.Configure_UpperCase;
                        Wizard.SetButtonToolTip(WizardButtons.Commit, Resources.ToolTip_CommitBtn_Install);
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Add:
                        Wizard.WizardButtons = WizardButtons.Back | WizardButtons.Commit | WizardButtons.Cancel;
                        Wizard.CommitButtonText = Resources.Configure_UpperCase;
                        Wizard.SetButtonToolTip(WizardButtons.Commit, Resources.ToolTip_CommitBtn_Add);
                        break;
                    case ClusterConfigWizard.ClusterConfigOptions.Uninstall:
                        Wizard.WizardButtons = WizardButtons.Back | WizardButtons.Commit | WizardButtons.Cancel;
                        Wizard.CommitButtonText = Resources.Commit_Btn_Text_Uninstall;
                        Wizard.SetButtonToolTip(WizardButtons.Commit, Resources.ToolTip_CommitBtn_Uninstall);
                        break;
                }
            }
        }

        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs) {
            // Back and Cancel do not log the summary; only Commit, Finish and Next do.
            if (wizEventArgs.GeneratingButton == WizardButtons.Commit || wizEventArgs.GeneratingButton == WizardButtons.Finish || wizEventArgs.GeneratingButton == WizardButtons.Next) {
                ClusterConfigWizard wiz = (ClusterConfigWizard)Wizard;
                ClusterConfigWizardData wizardData = (ClusterConfigWizardData)(((ClusterConfigWizard)Wizard).WizardsData);
                Program.Logger.Info("====================================");
                Program.Logger.Info("Summary of all Wizard Information...");
                string wizardSummaryInfo = GetSummaryInfoText();
                // Splitting on '\n' leaves any '\r' at the end of a line. Lines that are only
                // whitespace are skipped, so "A\r\n\r\nB" logs "A\r" and "B" and drops the "\r"
                // line between them.
                string[] summaryInfoStrings = wizardSummaryInfo.Split('\n');
                foreach (string summaryInfoStr in summaryInfoStrings) {
                    if (!String.IsNullOrWhiteSpace(summaryInfoStr)) {
                        Program.Logger.Info(summaryInfoStr);
                    }
                }
                Program.Logger.Info("====================================");
            }
        }
        protected override void SetPageTitleAndDescription() {
            // The title comes from the wizard's step control text rather than a resource, and the
            // description is cleared.
            TitleText = Wizard.WizardStepControl.WizardStepText;
            DescriptionText = String.Empty;
        }
    }
}
