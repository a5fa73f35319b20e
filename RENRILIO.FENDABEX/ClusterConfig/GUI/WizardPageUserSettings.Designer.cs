namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal class WizardPageUserSettings : ClusterConfigPageBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public WizardPageUserSettings()
        {
            InitializeComponent();
        }

        public override System.Collections.Generic.IList<SummarizableEntry> GetSummaryInfo()
        {
            System.Collections.Generic.IList<SummarizableEntry> updates = new System.Collections.Generic.List<SummarizableEntry>();
            ClientSettingsBase clientSetting = new ClientSettingsBase();

            switch (WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                    clientSetting = WizardData.CurrentPlugIn.AlwaysonClientSettings;
                    break;
                case PlugIn.PlugInTypes.ExchangeDAG:
                   clientSetting= WizardData.CurrentPlugIn.VirtualClientSettings;
                    break;
                default:
                    Program.Logger.Error(string.Format(Properties.Resources.Error_Unhandled_Plugin, WizardData.CurrentPlugInType.ToString()));
                    break;
            }
            updates.Add(new SummarizableEntry(OptionIndent + string.Format(Properties.Resources.Service_Account_Start_Text, clientSetting.ServiceStartName)));
            updates.Add(new SummarizableEntry(NewLine));
            return updates;
        }

        internal override void LoadPage()
        {
            base.LoadPage();
            toolTipAccountName.SetToolTip(this.textBoxAccountName, Properties.Resources.Service_Account_Name_ToolTip);

        }

        internal override void PageSetActive(WizardEventArgs e)
        {
            base.PageSetActive(e);
        }

        internal override void SetDataToUIElements()
        {
            errorProviderAccountName.Clear();
            errorProviderPassword.Clear();
            ClientSettingsBase clientSetting = new ClientSettingsBase();

            switch (WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                    clientSetting = WizardData.CurrentPlugIn.AlwaysonClientSettings;
                    break;
                case PlugIn.PlugInTypes.ExchangeDAG: 
                    clientSetting = WizardData.CurrentPlugIn.VirtualClientSettings;
                    break;
                default:
                    Program.Logger.Error(string.Format(Properties.Resources.Error_Unhandled_Plugin, WizardData.CurrentPlugInType.ToString()));
                    break;
            }
            textBoxAccountName.Text = ClusterConfigWizardData.IsStringUninitialized(clientSetting.ServiceStartName) ? RENRILIO.FENDABEX.Common.ClusterConstants.SystemAccountName : clientSetting.ServiceStartName;
            textBoxPassword.Text = ClusterConfigWizardData.IsStringUninitialized(clientSetting.ServicePassword) ? string.Empty : clientSetting.ServicePassword;

            // Determine whether the account name is "LocalSystem" or is another name.
            if (textBoxAccountName.Text.Equals(RENRILIO.FENDABEX.Common.ClusterConstants.SystemAccountName))
            {
                radioButtonLocalSystem.Checked = true;
            }
            else
            {
                radioButtonThisAccount.Checked = true;
            }
        }

        internal override void SetUIElementsToData(WizardEventArgs wizEventArgs)
        {
            if (wizEventArgs.GeneratingButton == WizardButtons.Back)
            {
            }
            else
            {
                if (radioButtonLocalSystem.Checked)
                {
                    switch (WizardData.CurrentPlugInType)
                    {
                        case PlugIn.PlugInTypes.SQLAlwaysOn:
                            WizardData.CurrentPlugIn.AlwaysonClientSettings.ServiceStartName =RENRILIO.FENDABEX.Common.ClusterConstants.SystemAccountName;
                            WizardData.CurrentPlugIn.AlwaysonClientSettings.ServicePassword = string.Empty;
                            break;
                        case PlugIn.PlugInTypes.ExchangeDAG:
                            WizardData.CurrentPlugIn.VirtualClientSettings.ServiceStartName = RENRILIO.FENDABEX.Common.ClusterConstants.SystemAccountName;
                            WizardData.CurrentPlugIn.VirtualClientSettings.ServicePassword = string.Empty;
                            break;
                        default:
                            Program.Logger.Error(string.Format(Properties.Resources.Error_Unhandled_Plugin, WizardData.CurrentPlugInType.ToString()));
                            break;
                    }
                }
                else
                {
                    switch (WizardData.CurrentPlugInType)
                    {
                        case PlugIn.PlugInTypes.SQLAlwaysOn:
                            WizardData.CurrentPlugIn.AlwaysonClientSettings.ServiceStartName = textBoxAccountName.Text;
                            WizardData.CurrentPlugIn.AlwaysonClientSettings.ServicePassword = textBoxPassword.Text;
                            break;
                        case PlugIn.PlugInTypes.ExchangeDAG:
                            WizardData.CurrentPlugIn.VirtualClientSettings.ServiceStartName = textBoxAccountName.Text;
                            WizardData.CurrentPlugIn.VirtualClientSettings.ServicePassword = textBoxPassword.Text;
                            break;
                        default:
                            Program.Logger.Error(string.Format(Properties.Resources.Error_Unhandled_Plugin, WizardData.CurrentPlugInType.ToString()));
                            break;
                    }
                }
            }
        }

        internal override bool ValidatePage()
        {
            bool nameValidatedSuccessfully = ValidateUser();
            if (!nameValidatedSuccessfully)
            {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.Invalid_Fields_dlg_Msg, Properties.Resources.Invalid_Fields_Dlg_Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }

            return ClusterConfigWizard.USE_TEST_DATA ? true : nameValidatedSuccessfully;
        }

        #region Private methods

        protected virtual bool ValidateUser()
        {
            if (this.radioButtonLocalSystem.Checked)
            {
                return true;
            }
            else
            {
                bool valid = false;

                string name = this.textBoxAccountName.Text;
                ClusterConfigWizard.IconTypes iconType = ClusterConfigWizard.IconTypes.Error;

                try
                {
                    if (name.Contains(@"\")) //format is domain\user
                    {
                        Program.Logger.Debug("Parse account name...");
                        var parts = name.Split('\\');
                        var context = new System.DirectoryServices.AccountManagement.PrincipalContext(System.DirectoryServices.AccountManagement.ContextType.Domain, parts[0]);
                        valid = context.ValidateCredentials(parts[1], this.textBoxPassword.Text);
                    }
                    else
                    {
                        this.errorProviderAccountName.Icon = this.Wizard.GetIcon(iconType);
                        this.errorProviderAccountName.SetError(this.textBoxAccountName, Properties.Resources.Service_AccountName_Invalid);
                        Program.Logger.Warn(Properties.Resources.Service_AccountName_Invalid);
                    }

                    if (valid)
                    {
                        Program.Logger.Debug("Account name and password OK.");
                        iconType = ClusterConfigWizard.IconTypes.CheckMark;
                        this.errorProviderAccountName.Icon = this.Wizard.GetIcon(iconType);
                        this.errorProviderAccountName.SetError(this.textBoxAccountName, Properties.Resources.OK);
                        this.errorProviderPassword.Icon = this.Wizard.GetIcon(iconType);
                        this.errorProviderPassword.SetError(this.textBoxPassword, Properties.Resources.OK);
                    }
                    else
                    {
                        Program.Logger.Debug("Account name and password failed.");
                        this.errorProviderAccountName.Icon = this.Wizard.GetIcon(iconType);
                        this.textBoxPassword.Text = string.Empty;

                        if (ClusterConfigWizardData.IsStringUninitialized(this.errorProviderAccountName.GetError(this.textBoxAccountName)))
                        {
                            this.errorProviderAccountName.Icon = this.Wizard.GetIcon(iconType);
                            this.errorProviderAccountName.SetError(this.textBoxAccountName, Properties.Resources.Service_AccountNamePassword_Invalid);
                            this.errorProviderPassword.Icon = this.Wizard.GetIcon(iconType);
                            this.errorProviderPassword.SetError(this.textBoxPassword, Properties.Resources.Service_AccountNamePassword_Invalid);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Program.Logger.Error(string.Format(Properties.Resources.Service_Validation_Failed, ex.Message));
                    this.errorProviderAccountName.Icon = this.Wizard.GetIcon(iconType);
                    this.errorProviderAccountName.SetError(this.textBoxAccountName, ex.Message);
                    this.errorProviderPassword.Icon = this.Wizard.GetIcon(iconType);
                    this.errorProviderPassword.SetError(this.textBoxPassword, ex.Message);
                }

                return valid;
            }
        }

        #endregion

        private void radioButtonThisAccount_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!this.radioButtonThisAccount.Checked)
            {
                return;
            }
            if (this.textBoxAccountName.Text.Equals(RENRILIO.FENDABEX.Common.ClusterConstants.SystemAccountName))
            {
                this.textBoxAccountName.Text = string.Empty;
            }
            this.textBoxAccountName.Enabled = true;
            this.textBoxPassword.Enabled = true;
        }

        private void radioButtonLocalSystem_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!this.radioButtonLocalSystem.Checked)
            {
                return;
            }
            this.textBoxAccountName.Text = RENRILIO.FENDABEX.Common.ClusterConstants.SystemAccountName;
            this.textBoxAccountName.Enabled = false;
            this.textBoxPassword.Text = string.Empty;
            this.textBoxPassword.Enabled = false;
        }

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
            this.radioButtonLocalSystem = new System.Windows.Forms.RadioButton();
            this.labelLogOnAs = new System.Windows.Forms.Label();
            this.radioButtonThisAccount = new System.Windows.Forms.RadioButton();
            this.labelAccountName = new System.Windows.Forms.Label();
            this.textBoxAccountName = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.errorProviderAccountName = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderPassword = new System.Windows.Forms.ErrorProvider(this.components);
            this.toolTipAccountName = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderAccountName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderPassword)).BeginInit();
            this.SuspendLayout();
            // 
            // LabelPageTitle
            // 
            this.LabelPageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.LabelPageTitle.Location = new System.Drawing.Point(14, 14);
            this.LabelPageTitle.Size = new System.Drawing.Size(564, 34);
            this.LabelPageTitle.Text = "User settings - Default";
            //
            // LabelPageDescription
            //
            this.LabelPageDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.LabelPageDescription.Location = new System.Drawing.Point(14, 47);
            this.LabelPageDescription.Size = new System.Drawing.Size(564, 23);
            this.LabelPageDescription.Text = Properties.Resources.Wizard_UserSettings_LabelPageDescription;
            //
            // radioButtonLocalSystem
            //
            this.radioButtonLocalSystem.AutoSize = true;
            this.radioButtonLocalSystem.Checked = true;
            this.radioButtonLocalSystem.Location = new System.Drawing.Point(83, 103);
            this.radioButtonLocalSystem.Name = "radioButtonLocalSystem";
            this.radioButtonLocalSystem.Size = new System.Drawing.Size(130, 17);
            this.radioButtonLocalSystem.TabIndex = 7;
            this.radioButtonLocalSystem.TabStop = true;
            this.radioButtonLocalSystem.Text = Properties.Resources.Wizard_UserSettings_radioButtonLocalSystem;
            this.radioButtonLocalSystem.UseVisualStyleBackColor = true;
            this.radioButtonLocalSystem.CheckedChanged += new System.EventHandler(this.radioButtonLocalSystem_CheckedChanged);
            // 
            // labelLogOnAs
            // 
            this.labelLogOnAs.AutoSize = true;
            this.labelLogOnAs.Location = new System.Drawing.Point(81, 85);
            this.labelLogOnAs.Name = "labelLogOnAs";
            this.labelLogOnAs.Size = new System.Drawing.Size(57, 13);
            this.labelLogOnAs.TabIndex = 8;
            this.labelLogOnAs.Text = Properties.Resources.Wizard_UserSettings_labelLogOnAs;
            // 
            // radioButtonThisAccount
            // 
            this.radioButtonThisAccount.AutoSize = true;
            this.radioButtonThisAccount.Location = new System.Drawing.Point(84, 127);
            this.radioButtonThisAccount.Name = "radioButtonThisAccount";
            this.radioButtonThisAccount.Size = new System.Drawing.Size(90, 17);
            this.radioButtonThisAccount.TabIndex = 9;
            this.radioButtonThisAccount.Text = Properties.Resources.Wizard_UserSettings_radioButtonThisAccount;
            this.radioButtonThisAccount.UseVisualStyleBackColor = true;
            this.radioButtonThisAccount.CheckedChanged += new System.EventHandler(this.radioButtonThisAccount_CheckedChanged);
            // 
            // labelAccountName
            // 
            this.labelAccountName.AutoSize = true;
            this.labelAccountName.Location = new System.Drawing.Point(103, 167);
            this.labelAccountName.Name = "labelAccountName";
            this.labelAccountName.Size = new System.Drawing.Size(81, 13);
            this.labelAccountName.TabIndex = 10;
            this.labelAccountName.Text = Properties.Resources.Wizard_UserSettings_labelAccountName;
            // 
            // textBoxAccountName
            // 
            this.textBoxAccountName.Enabled = false;
            this.textBoxAccountName.Location = new System.Drawing.Point(190, 164);
            this.textBoxAccountName.Name = "textBoxAccountName";
            this.textBoxAccountName.Size = new System.Drawing.Size(329, 20);
            this.textBoxAccountName.TabIndex = 11;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(103, 193);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(56, 13);
            this.labelPassword.TabIndex = 12;
            this.labelPassword.Text = Properties.Resources.Wizard_UserSettings_labelPassword;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Enabled = false;
            this.textBoxPassword.Location = new System.Drawing.Point(190, 190);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(329, 20);
            this.textBoxPassword.TabIndex = 13;
            //
            // errorProviderAccountName
            //
            this.errorProviderAccountName.ContainerControl = this;
            //
            // errorProviderPassword
            //
            this.errorProviderPassword.ContainerControl = this;
            //
            // WizardPageUserSettings
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxAccountName);
            this.Controls.Add(this.labelAccountName);
            this.Controls.Add(this.radioButtonThisAccount);
            this.Controls.Add(this.labelLogOnAs);
            this.Controls.Add(this.radioButtonLocalSystem);
            this.Name = "WizardPageUserSettings";
            this.Size = new System.Drawing.Size(592, 349);
            this.Controls.SetChildIndex(this.LabelPageTitle, 0);
            this.Controls.SetChildIndex(this.LabelPageDescription, 0);
            this.Controls.SetChildIndex(this.radioButtonLocalSystem, 0);
            this.Controls.SetChildIndex(this.labelLogOnAs, 0);
            this.Controls.SetChildIndex(this.radioButtonThisAccount, 0);
            this.Controls.SetChildIndex(this.labelAccountName, 0);
            this.Controls.SetChildIndex(this.textBoxAccountName, 0);
            this.Controls.SetChildIndex(this.labelPassword, 0);
            this.Controls.SetChildIndex(this.textBoxPassword, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderAccountName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderPassword)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton radioButtonLocalSystem;
        private System.Windows.Forms.Label labelLogOnAs;
        private System.Windows.Forms.RadioButton radioButtonThisAccount;
        private System.Windows.Forms.Label labelAccountName;
        private System.Windows.Forms.TextBox textBoxAccountName;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.ErrorProvider errorProviderAccountName;
        private System.Windows.Forms.ErrorProvider errorProviderPassword;
        private System.Windows.Forms.ToolTip toolTipAccountName;

    }
}
