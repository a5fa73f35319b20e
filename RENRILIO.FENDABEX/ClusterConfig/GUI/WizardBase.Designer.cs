namespace RENRILIO.FENDABEX.ClusterConfig.GUI {
  using System.Collections.Generic;
  using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

  partial class WizardBase {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    public System.Windows.Forms.Panel PagePanel;
    public System.Windows.Forms.Panel ButtonPanel;
    protected System.Windows.Forms.Button ButtonCancel;
    protected System.Windows.Forms.Button ButtonFinish;
    protected System.Windows.Forms.Button ButtonBack;
    protected System.Windows.Forms.Button ButtonNext;
    protected System.Windows.Forms.Button ButtonCommit;
    private WizardStepControl wizardStepControl;
    private System.Windows.Forms.Panel ImagePanel;
    protected System.Windows.Forms.Button ButtonRestart;
    private System.Windows.Forms.ToolTip toolTipButtons;
    private System.Windows.Forms.ToolTip toolTipSteps;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardBase));
      this.ButtonCancel = new System.Windows.Forms.Button();
      this.PagePanel = new System.Windows.Forms.Panel();
      this.ButtonFinish = new System.Windows.Forms.Button();
      this.ButtonBack = new System.Windows.Forms.Button();
      this.ButtonNext = new System.Windows.Forms.Button();
      this.ButtonPanel = new System.Windows.Forms.Panel();
      this.ButtonRestart = new System.Windows.Forms.Button();
      this.wizardStepControl = new WizardStepControl();
      this.ButtonCommit = new System.Windows.Forms.Button();
      this.ImagePanel = new System.Windows.Forms.Panel();
      this.toolTipButtons = new System.Windows.Forms.ToolTip(this.components);
      this.toolTipSteps = new System.Windows.Forms.ToolTip(this.components);
      this.ButtonPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // ButtonCancel
      // 
      this.ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.ButtonCancel.Location = new System.Drawing.Point(531, 70);
      this.ButtonCancel.Name = "ButtonCancel";
      this.ButtonCancel.Size = new System.Drawing.Size(65, 23);
      this.ButtonCancel.TabIndex = 5;
      this.ButtonCancel.Text = Resources.Button_Text_Cancel;
      this.ButtonCancel.UseVisualStyleBackColor = true;
      this.ButtonCancel.Visible = false;
      this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
      // 
      // PagePanel
      // 
      this.PagePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.PagePanel.BackColor = System.Drawing.SystemColors.Window;
      this.PagePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.PagePanel.Location = new System.Drawing.Point(146, 0);
      this.PagePanel.Name = "PagePanel";
      this.PagePanel.Size = new System.Drawing.Size(455, 350);
      this.PagePanel.TabIndex = 1;
      // 
      // ButtonFinish
      // 
      this.ButtonFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.ButtonFinish.Location = new System.Drawing.Point(460, 70);
      this.ButtonFinish.Name = "ButtonFinish";
      this.ButtonFinish.Size = new System.Drawing.Size(65, 23);
      this.ButtonFinish.TabIndex = 2;
      this.ButtonFinish.Text = Resources.Button_Text_Finish;
      this.ButtonFinish.UseVisualStyleBackColor = true;
      this.ButtonFinish.Visible = false;
      this.ButtonFinish.Click += new System.EventHandler(this.ButtonFinish_Click);
      // 
      // ButtonBack
      // 
      this.ButtonBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.ButtonBack.Location = new System.Drawing.Point(318, 70);
      this.ButtonBack.Name = "ButtonBack";
      this.ButtonBack.Size = new System.Drawing.Size(65, 23);
      this.ButtonBack.TabIndex = 2;
      this.ButtonBack.Text = Resources.Button_Text_Back;
      this.ButtonBack.UseVisualStyleBackColor = true;
      this.ButtonBack.Visible = false;
      this.ButtonBack.Click += new System.EventHandler(this.ButtonBack_Click);
      // 
      // ButtonNext
      // 
      this.ButtonNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.ButtonNext.Location = new System.Drawing.Point(389, 70);
      this.ButtonNext.Name = "ButtonNext";
      this.ButtonNext.Size = new System.Drawing.Size(65, 23);
      this.ButtonNext.TabIndex = 3;
      this.ButtonNext.Text = Resources.Button_Text_Next;
      this.ButtonNext.UseVisualStyleBackColor = true;
      this.ButtonNext.Visible = false;
      this.ButtonNext.Click += new System.EventHandler(this.ButtonNext_Click);
      // 
      // ButtonPanel
      // 
      this.ButtonPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.ButtonPanel.Controls.Add(this.ButtonRestart);
      this.ButtonPanel.Controls.Add(this.wizardStepControl);
      this.ButtonPanel.Controls.Add(this.ButtonCommit);
      this.ButtonPanel.Controls.Add(this.ButtonCancel);
      this.ButtonPanel.Controls.Add(this.ButtonFinish);
      this.ButtonPanel.Controls.Add(this.ButtonBack);
      this.ButtonPanel.Controls.Add(this.ButtonNext);
      this.ButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.ButtonPanel.Location = new System.Drawing.Point(0, 350);
      this.ButtonPanel.Name = "ButtonPanel";
      this.ButtonPanel.Size = new System.Drawing.Size(601, 105);
      this.ButtonPanel.TabIndex = 0;
      // 
      // ButtonRestart
      // 
      this.ButtonRestart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.ButtonRestart.Location = new System.Drawing.Point(247, 70);
      this.ButtonRestart.Name = "ButtonRestart";
      this.ButtonRestart.Size = new System.Drawing.Size(65, 23);
      this.ButtonRestart.TabIndex = 1;
      this.ButtonRestart.Text = "<restart>";
      this.ButtonRestart.UseVisualStyleBackColor = true;
      this.ButtonRestart.Click += new System.EventHandler(this.ButtonRestart_Click);
      // 
      // wizardStepControl
      // 
      this.wizardStepControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.wizardStepControl.Location = new System.Drawing.Point(11, 9);
      this.wizardStepControl.MaxStepWidth = 120;
      this.wizardStepControl.MinStepWidth = 50;
      this.wizardStepControl.Name = "wizardStepControl";
      this.wizardStepControl.Size = new System.Drawing.Size(578, 26);
      this.wizardStepControl.TabIndex = 0;
      this.wizardStepControl.TabStop = false;
      this.wizardStepControl.ToolTip = "";
      this.wizardStepControl.WizardPages = ((List<Page>)(resources.GetObject("wizardStepControl.WizardPages")));
      this.wizardStepControl.WizardStep = 0;
      this.wizardStepControl.WizardPages = ((List<Page>)(resources.GetObject("wizardStepControl.WizardPages")));
      this.wizardStepControl.WizardSteps = ((List<string>)(resources.GetObject("wizardStepControl.WizardSteps")));
      // 
      // ButtonCommit
      // 
      this.ButtonCommit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.ButtonCommit.Location = new System.Drawing.Point(460, 70);
      this.ButtonCommit.Name = "ButtonCommit";
      this.ButtonCommit.Size = new System.Drawing.Size(65, 23);
      this.ButtonCommit.TabIndex = 4;
      this.ButtonCommit.Text = "<commit>";
      this.ButtonCommit.UseVisualStyleBackColor = true;
      this.ButtonCommit.Visible = false;
      this.ButtonCommit.Click += new System.EventHandler(this.ButtonCommit_Click);
      // 
      // ImagePanel
      // 
      this.ImagePanel.BackColor = System.Drawing.SystemColors.ActiveCaption;
      this.ImagePanel.BackgroundImage = Resources.main_pane;
      this.ImagePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.ImagePanel.Dock = System.Windows.Forms.DockStyle.Left;
      this.ImagePanel.Location = new System.Drawing.Point(0, 0);
      this.ImagePanel.Name = "ImagePanel";
      this.ImagePanel.Size = new System.Drawing.Size(148, 350);
      this.ImagePanel.TabIndex = 0;
      // 
      // toolTipSteps
      // 
      this.toolTipSteps.ShowAlways = true;
      // 
      // WizardBase
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(751, 455);
      this.Controls.Add(this.ImagePanel);
      this.Controls.Add(this.PagePanel);
      this.Controls.Add(this.ButtonPanel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "WizardBase";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Base Class";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WizardBase_FormClosing);
      this.Load += new System.EventHandler(this.WizardBase_Load);
      this.Shown += new System.EventHandler(this.WizardBase_Shown);
      this.Resize += new System.EventHandler(this.WizardBase_Resize);
      this.ButtonPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
