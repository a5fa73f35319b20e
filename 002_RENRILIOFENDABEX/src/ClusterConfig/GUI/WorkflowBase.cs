using System;
using System.Collections.Generic;
using System.Text;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Base of the workflows that install, add to or uninstall the agent on the cluster, reporting
    /// their progress through ClusterConfigWizard.StatusData.
    /// NOT YET WRITTEN: only the members its derived workflows and the wizard call stand here, so
    /// that the wizard compiles; their work is filled in by the workflow issue. Until then every
    /// operation throws NotImplementedException.
    /// </summary>
    internal abstract class WorkflowBase
    {
        #region Constructors

        internal WorkflowBase(ClusterConfigWizardData wizData, ClientSettingsBase settings)
        {
            WizardData = wizData;
        }

        #endregion

        #region Properties

        internal ClusterConfigWizardData WizardData
        {
            get;
            private set;
        }

        protected string ProductName
        {
            get { throw new NotImplementedException(); }
        }

        protected string ClientName
        {
            get { throw new NotImplementedException(); }
        }

        protected string VarDir
        {
            get { throw new NotImplementedException(); }
        }

        protected string CmdFile
        {
            get { throw new NotImplementedException(); }
        }

        protected string PinFile
        {
            get { throw new NotImplementedException(); }
        }

        protected string ConcatenatedNetworkList
        {
            get { throw new NotImplementedException(); }
        }

        protected string AgentParameters
        {
            get;
            set;
        }

        protected StringBuilder errorString = new StringBuilder();

        #endregion

        #region Operations

        internal virtual bool Install()
        {
            throw new NotImplementedException();
        }

        internal virtual bool Add()
        {
            throw new NotImplementedException();
        }

        internal virtual bool Uninstall()
        {
            throw new NotImplementedException();
        }

        protected virtual string ConstructAgentServiceParameters()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Helpers

        protected void UpdateStatus(bool success, string text)
        {
            throw new NotImplementedException();
        }

        protected void UpdateStatusAndList(bool success, string text)
        {
            throw new NotImplementedException();
        }

        protected string[] ConstructNodes(bool install)
        {
            throw new NotImplementedException();
        }

        protected void ConstructPluginParameters()
        {
            throw new NotImplementedException();
        }

        protected string ConvertCmdFilesToCmdPaths()
        {
            throw new NotImplementedException();
        }

        protected bool FlagExistInCmdFile(string path, string flag)
        {
            throw new NotImplementedException();
        }

        protected bool InstallAgentServiceOnNodes(string[] nodes, string svcName, string displayName, string description, string startName, string password)
        {
            throw new NotImplementedException();
        }

        protected bool DeleteAgentServiceOnNodes(string[] nodes, string svcName)
        {
            throw new NotImplementedException();
        }

        protected bool StartBackupAgent(string resourceName)
        {
            throw new NotImplementedException();
        }

        protected bool CheckRegistration(string varDir, string serviceOrAgentName, string serverName)
        {
            throw new NotImplementedException();
        }

        protected bool CreateAgentResourceInClusterGroup(string group, string agentResName, string serviceName, string networkResName, string agentParameters)
        {
            throw new NotImplementedException();
        }

        protected bool CreateClusterGroupNetworkResource(string group, string agentResName, string agentName, string networkResName, string ip, string ipResName, string clusterNetwork, string mask)
        {
            throw new NotImplementedException();
        }

        protected bool DeleteClusterResource(string name)
        {
            throw new NotImplementedException();
        }

        protected bool UninitializeAgent(string varDir, string serverName)
        {
            throw new NotImplementedException();
        }

        protected List<string> ConstructFileList(string dir, List<string> fileNames)
        {
            throw new NotImplementedException();
        }

        protected bool DeleteFiles(List<string> files)
        {
            throw new NotImplementedException();
        }

        protected List<string> ConstructCidBinFileVector(string[] nodes, string varDir)
        {
            throw new NotImplementedException();
        }

        internal static string BoolToSuccessString(bool success)
        {
            throw new NotImplementedException();
        }

        internal static void GetNetworkResourcesFromPluginsGroup(string group, ref string result)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
