using System;
using System.Collections.Generic;
using System.Linq;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Provide SPECIFIC methods to the base WorkflowFailover class to support SQL Cluster configurations.
    /// </summary>
    class WorkflowSql : WorkflowFailover
    {
        /// <summary>
        /// Holds the same settings object passed to the constructor, which is also handed to the
        /// base class; Install and Uninstall refuse to run while it is null.
        /// </summary>
        internal AlwaysonClientSettings ClientSettings
        {
            get { return clientSettings; }
            set { clientSettings = value; }
        }
        private AlwaysonClientSettings clientSettings = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="wizData"></param>
        internal WorkflowSql(ClusterConfigWizardData wizData, AlwaysonClientSettings clientSettings)
            : base(wizData, clientSettings)
        {
            ClientSettings = clientSettings;
        }

        /// <summary>
        /// Processing needed when user confirms the Install option. Base class orchestrates the framework workflow,
        /// but this class complements it with SQL specific needs.
        /// </summary>
        internal override bool Install()
        {
            // Plain SharePoint skips every SQL-specific step below, including the null check on
            // ClientSettings and the install-status update after success.
            if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SharePoint)
                return base.Install();

            bool retVal = false;

            // Marked in progress before any check, so an early return on missing settings leaves
            // the status at InProgress rather than Failed.
            WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.InProgress;

            try
            {
                // A null settings object returns false straight away and never reaches the catch
                // block or the final status and installed-flag updates.
                if (this.ClientSettings == null)
                {
                    // Need to formulate a ClientSettings request
                    string strError = Properties.Resources.Status_Required_Sql_Client_Missing;
                    Program.Logger.Error(strError);
                    UpdateStatusAndList(false, strError);
                    return false;
                }

                // The service description is the cluster service name resource followed by the
                // listener's text, so it must be set before base.Install uses it.
                this.ClientSettings.ServiceDescription = Properties.Resources.winClusterSvcName + this.ClientSettings.SelectedGroupListener.ToString();

                // For AlwaysOn types the network name is left as it already is; every other type
                // takes the selected listener as its network name.
                if (WizardData.CurrentPlugInType != PlugIn.PlugInTypes.SQLAlwaysOn
                    && WizardData.CurrentPlugInType != PlugIn.PlugInTypes.SharePointAlwaysOn)
                {
                    this.ClientSettings.ClusterGroupNetworkName = this.ClientSettings.SelectedGroupListener;
                }

                //
                // The setter for the ServiceStartName & ServicePassword will throw an InvalidOperationException if the values
                // given are uninitialized.  So only set these two on the ClientSettings if they are initialized due to the
                // Default CTOR of the class already took care of initializing the private class fields.
                //
                ClientSettingsBase tmpCredentials;

                // Only SQLAlwaysOn draws credentials from the current plug-in's settings; every
                // other type gets a fresh ClientSettingsBase, so both values fall back to the
                // defaults below.
                switch (WizardData.CurrentPlugInType)
                {
                    case PlugIn.PlugInTypes.SQLAlwaysOn:
                        tmpCredentials = WizardData.CurrentPlugIn.AlwaysonClientSettings;
                        break;
                    default:
                        Program.Logger.Debug("Uninintialized Service star name and password.");
                        tmpCredentials = new ClientSettingsBase();
                        break;

                }
                    // An uninitialized start name becomes the system account and an uninitialized
                    // password becomes empty, so the property setters never receive uninitialized
                    // values.
                    this.ClientSettings.ServiceStartName = ClusterConfigWizardData.IsStringUninitialized(tmpCredentials.ServiceStartName)
                                                            ? RENRILIO.FENDABEX.Common.ClusterConstants.SystemAccountName
                                                            : tmpCredentials.ServiceStartName;
                    this.ClientSettings.ServicePassword = ClusterConfigWizardData.IsStringUninitialized(tmpCredentials.ServicePassword)
                                                            ? String.Empty
                                                            : tmpCredentials.ServicePassword;
                


                // Process base class routine to complete install workflow
                retVal = base.Install();


                //
                // Attempt to populate the cid.bin & var files here ONLY if AutoRegisterClient is selected!
                //
                if (base.ClientSettings.AutoRegisterClient
                    && retVal != false
                    && (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQLAlwaysOn)
                    )
                {
                    // Copying runs only after a successful base install with AutoRegisterClient on
                    // and the SQLAlwaysOn type; SharePointAlwaysOn never reaches it.
                    string message;

                    // Register the client now with the server
                    // If successful, copy cid.bin file and the var dir from the node that belongs with
                    // whichever node is the CurrentOwner.
                    if (NativeMethods.PathIsNetworkPath(ClientSettings.GarladexClusterVarDir))
                    {
                        message = Properties.Resources.SQLAlwaysOn_Skipping_Populate;
                        //If the var directory is a network share, don't populate it.  The node that registered the client is the
                        //one on which the MSSQLSERVER service came online on, and it needs to do the work.
                    }
                    else
                    {
                        //
                        // The var dir is NOT a network share, so populate it with the cid.bin 
                        //
                        message = Properties.Resources.SQLAlwaysOn_Populate;

                        // Construct the total path to the cid.bin file.
                        ClientSettings.CidBinFiles = ConstructCidBinFileVector(base.ClientSettings.Nodes, ClientSettings.GarladexClusterVarDir);
                        // Find returns null when no path contains CurrentOwner; PopulateNode then
                        // gets a null source, and File.Copy throws for every remaining
                        // destination.
                        string currentOwnerCidBinPath = string.Empty;

                        //
                        // Get the cid.bin file of the node that will host the client service so that the other node's cid.bin file can be updated.
                        // The client would get confused if there were two cid.bin files of different values in the var dir.
                        // Get the cid.bin file that is from the currently hosting node
                        currentOwnerCidBinPath = ClientSettings.CidBinFiles.Find(s => s.Contains(clientSettings.CurrentOwner));

                        // Populate the var dir for the other node
                        retVal = PopulateNode(currentOwnerCidBinPath, ClientSettings.CidBinFiles);
                    }

                    // Logged and shown on both branches, so the network-share skip still reaches
                    // the status list.
                    Program.Logger.Debug(message);
                    //Keep on updating the status while performing operation steps for variable dir copy
                    UpdateStatusAndList(false, message);
                }

            }
            catch (Exception ex)
            {
                // Any exception from settings, the base install or the copy step ends in the
                // Failed status, and the installed flag is left unchanged.
                retVal = false;

                string installExceptionMessage = string.Format(Properties.Resources.Status_Unable_Install_Clients, ex.Message);
                Program.Logger.Error(installExceptionMessage);
            }

            WizardData.CompletionStatus = (retVal) ? ClusterConfigWizard.CompletionStatus.Success :
                                                 ClusterConfigWizard.CompletionStatus.Failure;

            // The installed flag is set only on success, keyed by ClusterGroupName rather than by
            // the listener name used above.
            if (retVal)
            {
                UpdateInstalledStatus(this.ClientSettings.ClusterGroupName, true);
            }

            return retVal;
        }


        /// <summary>
        /// Update scanned cluster data in the GarladexServerSoftware type of plug-in.
        /// </summary>
        /// <param name="groupName">The cluster group name</param>
        /// <param name="newInstalledStatus">true/false</param>
        internal override void UpdateInstalledStatus(string groupName, bool newInstalledStatus)
        {
            // Receives any error text from the Get*ClientSettings calls but is never read
            // afterwards.
            string errorMsg = string.Empty;
            switch (WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                    // Marks only the first group whose name matches exactly; an unmatched name
                    // changes no group but the refresh below still runs.
                    foreach (AvailabilityGroup grp in WizardData.CurrentClusterData.AvailabilityGroups)
                    {
                        if (grp.Name == groupName)
                        {
                            grp.IsInstalled = newInstalledStatus;
                            break;
                        }
                    }

                    // Write it into the log for debug purpose
                    Program.Logger.Info(string.Format(Properties.Resources.Info_Updated_SQLAlwaysOn_Status, groupName, newInstalledStatus.ToString()));

                    // In case they switch to SQL panel, we must also update garladex server settings values
                    AlwaysonClientSettings alwaysonClientSettings = WizardData.CurrentClusterData.GetAlwaysonClientSettings(ref errorMsg);
                    // Copies the recomputed installed and availability values into the plug-in's
                    // own settings so another panel shows the same state.
                    WizardData.CurrentPlugIn.AlwaysonClientSettings.IsInstalled = alwaysonClientSettings.IsInstalled;
                    WizardData.CurrentPlugIn.AlwaysonClientSettings.AvailabilityForInstall = alwaysonClientSettings.AvailabilityForInstall;
                    break;
                case PlugIn.PlugInTypes.SQL:
                    foreach (SqlGroup grp in WizardData.CurrentClusterData.SqlGroups)
                    {
                        if (grp.Name == groupName)
                        {
                            grp.IsInstalled = newInstalledStatus;
                            break;
                        }
                    }

                    // Write it into the log for debug purpose
                    Program.Logger.Info(string.Format(Properties.Resources.Info_Updated_SQL_Status, groupName, newInstalledStatus.ToString()));

                    // In case they switch to SQL panel, we must also update garladex server settings values
                    SqlClientSettings sqlclientSettings = WizardData.CurrentClusterData.GetSqlClientSettings(ref errorMsg);
                    WizardData.CurrentPlugIn.SqlClientSettings.IsInstalled = sqlclientSettings.IsInstalled;
                    WizardData.CurrentPlugIn.SqlClientSettings.AvailabilityForInstall = sqlclientSettings.AvailabilityForInstall;
                    break;

                // Unlike the other branches, this one uses Equals on the group name, which throws
                // if a group's Name is null.
                case PlugIn.PlugInTypes.SharePoint:
                    foreach (SharepointGroup grp in WizardData.CurrentClusterData.SharepointGroups)
                    {
                        if (grp.Name.Equals(groupName))
                        {
                            // Write it into the log for debug purpose
                            Program.Logger.Info(string.Format(Properties.Resources.Info_Updated_Installed_Status, groupName, BoolToSuccessString(newInstalledStatus)));

                            grp.IsInstalled = newInstalledStatus;
                            break;
                        }

                    }

                    // Write it into the log for debug purpose
                    Program.Logger.Info(string.Format(Properties.Resources.Info_Updated_Sharepoint_Status, groupName, newInstalledStatus.ToString()));

                    // In case they switch to SQL panel, we must also update garladex server settings values
                    SharepointClientSettings sharepointclientSettings = WizardData.CurrentClusterData.GetSharepointClientSettings(ref errorMsg);
                    WizardData.CurrentPlugIn.SharepointClientSettings.IsInstalled = sharepointclientSettings.IsInstalled;
                    WizardData.CurrentPlugIn.SharepointClientSettings.AvailabilityForInstall = sharepointclientSettings.AvailabilityForInstall;
                    break;

                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    foreach (AvailabilityGroup grp in WizardData.CurrentClusterData.AvailabilityGroups)
                    {
                        if (grp.Name == groupName)
                        {
                            grp.IsInstalled = newInstalledStatus;
                            break;
                        }
                    }

                    // Write it into the log for debug purpose
                    Program.Logger.Info(string.Format(Properties.Resources.Info_Updated_SharepointAlwaysOn_Status, groupName, newInstalledStatus.ToString()));

                    // In case they switch to SQL panel, we must also update garladex server settings values
                    AlwaysonClientSettings alwaysonClientSettingsSp = WizardData.CurrentClusterData.GetAlwaysonClientSettings(ref errorMsg);
                    WizardData.CurrentPlugIn.AlwaysonClientSettings.IsInstalled = alwaysonClientSettingsSp.IsInstalled;
                    WizardData.CurrentPlugIn.AlwaysonClientSettings.AvailabilityForInstall = alwaysonClientSettingsSp.AvailabilityForInstall;
                    break;
                // Unsupported plug-in types only log a warning, so no installed state changes.
                default:
                    Program.Logger.Warn(Properties.Resources.Warn_Unsuppoted_SQL_Workflow);
                    break;
            }
        }

        /// <summary>
        /// A non-implemented method of the base class WorkflowFailover.
        /// </summary>
        internal override bool Add()
        {
            // Add is not offered for this workflow; it always returns false after logging.
            string message = Properties.Resources.Info_Add_Unsupported_SQL_Workflow;
            Program.Logger.Info(message);

            return false;
        }

        /// <summary>
        /// Processing needed when user confirms the Uninstall option. Base class orchestrates the framework workflow,
        /// but this class complements it with SQL specific needs.
        /// </summary>
        internal override bool Uninstall()
        {
            // Plain SharePoint goes straight to the base uninstall, so its installed flag is not
            // cleared here.
            if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SharePoint)
                return base.Uninstall();

            if (this.ClientSettings == null)
            {
                // Need to formulate a ClientSettings request
                string strError = Properties.Resources.Status_Required_Sql_Client_Missing;
                Program.Logger.Error(strError);
                UpdateStatusAndList(false, strError);
                return false;
            }

            // The cid.bin list is rebuilt only under the same conditions Install used to fill the
            // var dirs, so cleanup targets the same paths.
            if (this.ClientSettings.AutoRegisterClient &&
                WizardData.CurrentPlugInType == PlugIn.PlugInTypes.SQLAlwaysOn &&
                !NativeMethods.PathIsNetworkPath(ClientSettings.GarladexClusterVarDir))
            {
                //
                // Populate the clientSettings.CidBinFiles vector so that the var dir can be cleaned properly later if
                // requested by the user.
                //
                ClientSettings.CidBinFiles = ConstructCidBinFileVector(this.ClientSettings.Nodes
                                                                        , this.ClientSettings.GarladexClusterVarDir);
            }

            // The installed flag is cleared only when the base uninstall reports success.
            bool success = base.Uninstall();

            if (success)
            {
                UpdateInstalledStatus(ClientSettings.ClusterGroupName, false);
            }

            return success;
        }


        /// <summary>
        /// Called when the var directory must be populated with a copy of the cid.bin file from the active node.  The populate can only happen
        /// when user has requested so using the 'AutoRegisterClient' option, and if the LOCAL_VARDIR is on LOCAL FS or CLUSTER FS vs. a network share.
        /// The UI has already deternined if these conditions are met, when the Wizard Navigation 'Next' button is pressed, before user is allowed
        /// on to the next page.
        /// </summary>
        /// <param name="source">The cid.bin file of the active node used to populate the other node's var dir.</param>
        /// <param name="destList">The cid.bin file(s) of the other node(s) to be populated with the referenced cid.bin file per the source parameter</param>
        /// <returns>True if file was populated, else false.</returns>
        protected virtual bool PopulateNode(string source, List<string> destList)
        {
            // Test data returns true before any file is touched.
            Logging.LogCreate().Debug(System.Reflection.MethodBase.GetCurrentMethod().Name);
            bool retVal = true;
            string message = string.Empty;

            if ( ClusterConfigWizard.USE_TEST_DATA )
            {
                message = Properties.Resources.Status_TestData_Skipp;
                UpdateStatus(true, message);
                Program.Logger.Debug(message);
                return true;
            }
            // The result reflects only the last destination that was not skipped; one whose var
            // directory cannot be created or whose copy fails gives false, and an empty or
            // all-skipped list returns true.
            foreach (string dest in destList)
            {
                // Do not copy over the cid.bin file that is from the node at which the cluster group is online.
                if (dest.Equals(source))
                    continue;   // skips the current item below, and gets the next one in the list if there is one.

                // Get only the directory portion from the full cid.bin file path.
                string destVar = System.IO.Directory.GetParent(dest).ToString();

                //
                // Make sure the var directory is available or create it and populate it with the var files if it's a shared drive
                // We need to populate the other node's var dir(s) even if it already exists 
                // in case the client had been deleted (The var dir files would still exist on disk for the other node)
                //
                try
                {
                    // A directory that cannot be created is reported and skipped, so its cid.bin
                    // copy is never attempted.
                    if (!System.IO.Directory.Exists(destVar))
                    {
                        Program.Logger.Debug(String.Format("Try to create var directory '{0}'", destVar));
                        System.IO.Directory.CreateDirectory(destVar);

                        message = string.Format(Properties.Resources.Info_Var_Successfully_Created, destVar, dest);
                        UpdateStatusAndList(false, message);
                        Program.Logger.Info(message);
                    }
                }
                catch (System.Exception exc)
                {
                    message = string.Format(Properties.Resources.Warn_Var_Couldnot_BeCreated, destVar, dest, exc.Message);
                    UpdateStatusAndList(false, message);
                    Program.Logger.Warn(message);
                    retVal = false;
                    continue;
                }

                Program.Logger.Debug(String.Format("check file existence: '{0}'", dest));
                // An existing cid.bin is never overwritten; that node is only warned about and
                // skipped.
                if (System.IO.File.Exists(dest))
                {
                    //
                    // Bail out here since we don't want to overwrite an existing cid.bin file at the mapped drive
                    //  There are NO other files that reside in charep\etc\clients\<clientName> folder other than the cid.bin.
                    //
                    message = string.Format(Properties.Resources.Warn_Cid_File_Exists, dest);
                    UpdateStatusAndList(false, message);
                    Program.Logger.Warn(message);
                    continue;

                }

                try
                {
                    // File.Copy without overwrite also throws if the file appears after the
                    // existence check; the catch turns that into a warning.
                    System.IO.File.Copy(source, dest);
                    retVal = true;
                    Program.Logger.Debug(String.Format("File {0} was succesfully copied to {1}", source, dest));
                }
                catch (System.Exception ex)
                {
                    message = string.Format(Properties.Resources.Warn_File_Populate_Failed, source, dest, ex.Message);
                    UpdateStatusAndList(false, message);
                    Program.Logger.Warn(message);
                    retVal = false;
                }
            }
            Program.Logger.Debug("Exit PopulateNode...");
            return retVal;
        }


    }
}
