/*
 * Base class for the WMI data providers, offering scope connection helpers and small object and
 * quoting utilities. Each GetWmiConnection overload builds a ManagementScope and connects it
 * before returning. On any failure each overload throws a new Exception whose message is the
 * method name, a colon and the original message.
 */
using System;
using System.Management;
using System.Reflection;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.WMI
{
    public class WmiBase
    {
        /// <summary>
        /// Captured once in the constructor from Environment.OSVersion, which describes the machine
        /// running this code, not a remote node.
        /// </summary>
        internal System.OperatingSystem OS { get; set; }

        /// <summary>
        /// Internal, so instances come only from derived classes or code in this assembly.
        /// </summary>
        internal WmiBase()
        {
            OS = Environment.OSVersion;
        }

        /// <summary>
        /// nsName is used as the whole scope path, so a bare namespace such as root\cimv2 connects
        /// locally and a full \\host\namespace path connects to that host.
        /// </summary>
        public ManagementScope GetWmiConnection(string nsName)
        {
            ManagementScope wmiConnection = null;
            Logging.LogCreate().Debug(string.Format("Connect with namespace '{0}'", nsName));
            try
            {
                wmiConnection = new ManagementScope(nsName, null);
                wmiConnection.Connect();
            }
            catch (Exception ex)
            {
                wmiConnection = null;
                String ErrorMessage = MethodBase.GetCurrentMethod().Name + " : " + ex.Message;
                Logging.LogCreate().Error(string.Format("Error in connecting with the namespace: Exception '{0}'", ErrorMessage));
                throw new Exception(ErrorMessage);
            }
            return wmiConnection;
        }

        public ManagementScope GetWmiConnection(string hostName, string nsName)
        {
            ManagementScope wmiConnection = null;
            Logging.LogCreate().Debug(string.Format("Connect with host {0} and namespace {1}", hostName, nsName));
            try
            {
                ConnectionOptions connectOptions = new ConnectionOptions();
                // Example: host NODE1 and namespace root\CIMV2 give \\NODE1\root\CIMV2. The
                // default ConnectionOptions carry no username or password.
                string scopePath = @"\\" + hostName + @"\" + nsName;


                wmiConnection = new ManagementScope(scopePath, connectOptions);
                wmiConnection.Connect();
            }
            catch (Exception ex)
            {
                wmiConnection = null;
                String ErrorMessage = MethodBase.GetCurrentMethod().Name + " : " + ex.Message;
                Logging.LogCreate().Error(string.Format("Error in connecting with the namespace: Exception '{0}'", ErrorMessage));
                throw new Exception(ErrorMessage);
            }
            return wmiConnection;
        }

        /// <summary>
        /// Same path building as the overload above but with explicit credentials; unlike the other
        /// overloads it writes nothing to the log, neither on entry nor on failure.
        /// </summary>
        public ManagementScope GetWmiConnection(string hostName, string nsName, string user,string password)
        {
            ManagementScope wmiConnection = null;
            try
            {                
                ConnectionOptions connectOptions = new ConnectionOptions();
                connectOptions.Username = user;
                connectOptions.Password = password;
                string scopePath = @"\\" + hostName + @"\" + nsName;

                
                wmiConnection = new ManagementScope(scopePath, connectOptions);
                wmiConnection.Connect();
            }
            catch (Exception ex)
            {
                wmiConnection = null;
                String ErrorMessage = MethodBase.GetCurrentMethod().Name + " : " + ex.Message;
                throw new Exception(ErrorMessage);
            }
            return wmiConnection;
        }

        /// <summary>
        /// Enumerates every instance of the class and keeps the last one seen, so with a single
        /// instance it returns that one, and with none it returns null. Failures are logged in full
        /// and rethrown with the method name prefix.
        /// </summary>
        public ManagementObject GetManagementObject(ManagementScope scope, string mgtClassName)
        {
            ManagementObject mgtObj = null;            
            Logging.LogCreate().Debug(string.Format("Get the instance for the class '{0}'", mgtClassName));
            try
            {
                ManagementPath managementPath = new ManagementPath(mgtClassName);
                using (ManagementClass mgtClass = new ManagementClass(scope, managementPath, null))
                {
                    using (ManagementObjectCollection mgtCol = mgtClass.GetInstances())
                    {
                        foreach (ManagementObject mgtTempObj in mgtCol)
                        {
                            mgtObj = mgtTempObj;                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text, including its stack trace, is logged at Info before the
                // shorter error line.
                Logging.LogCreate().Info(ex.ToString());
                String ErrorMessage = MethodBase.GetCurrentMethod().Name + " : " + ex.Message;
                Logging.LogCreate().Error(string.Format("Problem in creating the instance of the class '{0}': Exception '{1}'", mgtClassName, ErrorMessage));
                throw new Exception(ErrorMessage);
            }
            return mgtObj;
        }

        /// <summary>
        /// Picks a quote character for enclosing text: a double quote when the text contains a
        /// single quote, otherwise a single quote. Example: it's gives a double quote and Data
        /// gives a single quote; a null text throws.
        /// </summary>
        public string GetSeparator(string text)
        {
            return text.Contains("'") ? "\"" : "'";
        }
    }
}
