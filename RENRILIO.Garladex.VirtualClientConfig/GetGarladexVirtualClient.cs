/*
 * Implements the Get-AvVirtualClient cmdlet, which reports the cluster that hosts a virtual client
 * as text lines written to the pipeline. ProcessRecord first asks virtualclient whether the
 * cluster service exists and is running. Only after both checks pass does it query the cluster
 * name, the node names and the virtual client resource and group. The name and node queries leave
 * their results in fields on virtualclient, which are read right after each call, so the calls
 * must keep this order. Failed service checks and caught exceptions are logged and written as
 * non-terminating error records.
 */
using System;
using System.Management.Automation;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.Garladex.VirtualClientConfig
{
    [Cmdlet(VerbsCommon.Get, "AvVirtualClient")]
    public class GetGarladexVirtualClient : Cmdlet
    {
        #region private variable
        /// <summary>
        /// Created once per cmdlet instance. Its fields (clusterServiceName, clusterServiceStatus,
        /// clustername, nodename) are filled by the calls in ProcessRecord and read back right
        /// after them.
        /// </summary>
        private VirtualClientConfig virtualclient = new VirtualClientConfig();
        #endregion

        #region Properties

        /// <summary>
        /// All three parameters are optional and are passed through unchanged, so each one may be
        /// null when it reaches virtualclient.
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public String ClusterServiceName { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public String Clustername { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public String MachineName { get; set; }

        #endregion

        protected override void ProcessRecord()
        {
            try
            {
                Logging.LogCreate().Info("Entering GetGarladexVirtualClient");
                // This flag is the only gate for the cluster queries below. It becomes true only
                // when the service both exists and is running.
                bool bisClusterServiceRunning = false;
                if (virtualclient.DoesClusterServiceExist(ClusterServiceName, MachineName))
                {
                    // Uses the service name that virtualclient holds after
                    // DoesClusterServiceExist, not the raw parameter. The parameter may have been
                    // omitted.
                    if (virtualclient.isClusterSvcRunning(virtualclient.clusterServiceName))
                    {
                        // Copies the resolved name back into the parameter, so the error record in
                        // the catch block targets the real service name.
                        ClusterServiceName = virtualclient.clusterServiceName;
                        bisClusterServiceRunning = true;
                    }
                    else
                    {
                        Logging.LogCreate().Error(String.Format("Please check the status of the Cluster Service on the local machine"));
                        string msg = "Cluster Service is not running. Service Status : " + virtualclient.clusterServiceStatus;
                        // This is a non-terminating error, so execution continues. The flag stays
                        // false, so the cluster section below is skipped.
                        WriteError(new ErrorRecord(new ArgumentException("Cluster Service"), msg, ErrorCategory.OperationStopped, ClusterServiceName));
                    }
                }
                else
                {
                    Logging.LogCreate().Error(String.Format("Cluster Service is not running on the Specified Machine"));
                    string msg = "Cluster Service is not installed";
                    WriteError(new ErrorRecord(new ArgumentException("Cluster Service"), msg, ErrorCategory.NotInstalled, ClusterServiceName));
                }
                if (bisClusterServiceRunning)
                {
                    // On success, virtualclient.clustername holds the name that is printed below,
                    // which can differ from the Clustername argument when that argument was
                    // omitted.
                    if (virtualclient.GetClusterName(Clustername))
                    {
                        Logging.LogCreate().Info(string.Format("Cluster name  : {0} ", virtualclient.clustername));
                        WriteObject("\n\nCluster name  : " + virtualclient.clustername);
                        //retrieving node information 
                        if (virtualclient.GetClusterNode())
                        {
                            // The node names are printed with their zero-based index, for example
                            // "Node name[0]  : node1".
                            for (int i = 0; i < virtualclient.nodename.Count; i++)
                            {
                                Logging.LogCreate().Info(string.Format("Node name[{0}]  : {1}", i,
                                                         virtualclient.nodename[i]));
                                WriteObject(String.Format("Node name[{0}]  : {1}", i,
                                                         virtualclient.nodename[i]));

                            }
                        }
                        //Retrieving Cluster Resource Information
                        string strResourceName = string.Empty;
                        string strResourceGroupName = string.Empty;
                        // The resource and group names come back through out parameters. When the
                        // call returns false they stay empty and nothing is printed.
                        if (virtualclient.GetVirtualClientResource(out strResourceName, out strResourceGroupName))
                        {
                            Logging.LogCreate().Info(string.Format("Resource information: Group Name - {0}, Resource Name - {1}", strResourceGroupName, strResourceName));
                            WriteObject(String.Format("Resource information:\n\t Group Name : {0} \n\tResource Name : {1}", strResourceGroupName, strResourceName));
                        }
                    }
                    else
                    {

                        // An unknown cluster name is logged as a warning and written as ordinary
                        // pipeline output, not as an error record.
                        Logging.LogCreate().Warn(string.Format("Invalid cluster name {0}", Clustername));
                        WriteObject("\nInvalid cluster name \n" + Clustername);
                        
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from the virtualclient calls ends up here. It becomes one
                // non-terminating error that targets the service name.
                Logging.LogCreate().Error(string.Format(" Failed with following error : {0} ", e.Message));
                WriteError(new ErrorRecord(e, "GetAvVirtualClient", ErrorCategory.NotSpecified, ClusterServiceName));
            }
            // Closes the log on every path that leaves the try/catch normally, whether the checks
            // succeeded or failed.
            Logging.CloseLog();
        }
    }
}
