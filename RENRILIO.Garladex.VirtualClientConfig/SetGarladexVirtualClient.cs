/*
 * Declares the Set-AvVirtualClient cmdlet and its parameters. ProcessRecord contains no
 * statements, so a call only goes through PowerShell's parameter binding and validation and writes
 * no output.
 */
using System;
using System.Management.Automation;

namespace RENRILIO.Garladex.VirtualClientConfig
{
    [Cmdlet(VerbsCommon.Set, "AvVirtualClient")]
    public class SetGarladexVirtualClient : Cmdlet
    {
        #region private variable
        /// <summary>
        /// Created with the cmdlet instance even though ProcessRecord never reads it.
        /// </summary>
        private VirtualClientConfig virtualclient = new VirtualClientConfig();
        #endregion

        #region Properties

        /// <summary>
        /// ClusterServiceName (position 0) and Vardir are the only mandatory parameters, so
        /// PowerShell prompts for them when they are omitted.
        /// </summary>
        [Parameter(Mandatory = true, Position = 0)]
        [ValidateNotNull()]
        public String ClusterServiceName { get; set; }

        [ValidateNotNull()]
        [Parameter(Mandatory = false)]
        public String Clustername { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public String IpAddress { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public String NetMask { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public String GarladexServerIpAddress { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public String GarladexServerDnsAddress { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public String ClientNetworkName { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull()]
        public String Vardir { get; set; }

        /// <summary>
        /// As an int, this defaults to 0 when the parameter is not supplied.
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public int GarladexServerPortNumber { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public string GarladexClientDomain { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public string PluginName { get; set; }


        #endregion Properties
        protected override void ProcessRecord()
        {


        }
    }
}
