/*
 * Implements the Remove-AvVirtualClient cmdlet, which tears down the clustered virtual client
 * named by its cluster group. ProcessRecord resolves the cluster, loads the node and resource
 * details for the group into virtualclient, and deregisters the client from the server before
 * deleting anything. Only after deregistration succeeds does it remove the agent resource, then
 * the cluster resources, then the group. Each failure is thrown, caught, logged and written as one
 * error record.
 */
using System;
using System.Management.Automation;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.Garladex.VirtualClientConfig
{
    [Cmdlet(VerbsCommon.Remove, "AvVirtualClient")]
    public class UninstallGarladexVirtualClient : Cmdlet
    {
        #region private variable
        private VirtualClientConfig virtualclient = new VirtualClientConfig();
        #endregion private variable

        #region Properties

        /// <summary>
        /// The group to remove, which can be bound by position. Its resources are looked up through
        /// GetClusterResourceInfo.
        /// </summary>
        [Parameter(Mandatory = true, Position = 0)]
        public String ClusterGroup { get; set; }

        /// <summary>
        /// Optional. It is passed to GetClusterName as given, which may be null.
        /// </summary>
        [Parameter(Mandatory = false)]
        public String ClusterName { get; set; }

        #endregion Properties

        protected override void ProcessRecord()
        {
            
            try
            {
                Logging.LogCreate().Info("Performing Remove-AvVirtualClient");
                const string msgRemove = "Removing Torritix Virtual Client";
                
                WriteProgress(new ProgressRecord(1, msgRemove, "Gathering Cluster configuration information"));
                // Get Cluster Name
                if (virtualclient.GetClusterName(ClusterName))
                {
                    //get node name, type and id
                    virtualclient.GetClusterNode();

                    // Get Cluster Resource Info
                    virtualclient.GetClusterResourceInfo(ClusterGroup);

                    // Node and resource details must already be loaded, because deregistration and
                    // the deletions rely on what virtualclient gathered above. When deregistration
                    // fails, nothing is deleted.
                    if (virtualclient.DeregisterFromAvServer() == true)
                    {
                        WriteProgress(new ProgressRecord(1, msgRemove, "Removing avagent service from the nodes"));
                        virtualclient.DeleteAvagentResource();
                        
                        WriteProgress(new ProgressRecord(1, msgRemove, "Removing cluster resources from the cluster group"));
                        // The resources are removed before their group, so RemoveClusterGroup runs
                        // last.
                        virtualclient.DeleteClusterResoruce();
                        virtualclient.RemoveClusterGroup();
                    }
                    else
                    {
                        throw new Exception("Failed to de-register from garladex server");
                    }
                }
                else
                {
                    string strMsg = String.Format("Failed to get cluster name : {0} ", ClusterName);
                    Logging.LogCreate().Error(strMsg);
                    // The message is thrown so the catch block reports it like any other failure.
                    throw new Exception(strMsg);
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(String.Format("Remove-AvVirtualClient Failed :{0} ", e.Message));
                    // The exception message is used as the target object, and the category is
                    // ObjectNotFound for every failure.
                    WriteError(new ErrorRecord(new ArgumentException("Failed "), "Remove-AvVirtualClient",
                                               ErrorCategory.ObjectNotFound, e.Message));
                
            }
            // Runs after the try/catch on both the success and the failure path.
            Logging.CloseLog();

        }
    }
}
