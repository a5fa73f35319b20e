using System;
using System.IO;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.Garladex.VirtualClientConfig
{
    /// <summary>
    /// Checks of the cmdlets' inputs.
    /// </summary>
    public class VirtualClientUtility
    {
        /// <summary>
        /// A federated Hyper-V client's var folder must be on an SMB share (a UNC path) and must
        /// not hold a cid.bin, which would belong to a client registered before. result is set to
        /// directoryExist when the folder is there already.
        /// </summary>
        public bool ValidateSMBFederatedVar(string varDir, ref ReturnValues result)
        {
            try
            {
                if (!new Uri(varDir).IsUnc)
                {
                    Logging.LogCreate().Error(string.Format("The var directory '{0}' is not on an SMB share", varDir));
                    return false;
                }
                if (Directory.Exists(varDir))
                {
                    result = ReturnValues.directoryExist;
                    if (File.Exists(varDir.TrimEnd('\\') + "\\" + ClusterConstants.cidFile))
                    {
                        Logging.LogCreate().Error(string.Format("The var directory '{0}' already holds {1}", varDir, ClusterConstants.cidFile));
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Unable to validate the var directory '{0}': {1}", varDir, e.Message));
                return false;
            }
        }
    }
}
