/*
 * Reads and changes Windows Management Instrumentation data in the root\cimv2 namespace of a local
 * or remote machine through System.Management. Most members first get a connected scope from the
 * inherited GetWmiConnection. They then either run a WQL select and read the first or a matching
 * instance, or invoke a Win32_Service method. GetFileSharesByFileServer chains a cluster lookup
 * from ClusterDataProvider into GetFileShares and picks one computer's shares from the grouped
 * result. Failure handling differs by member: the file share methods and ChangeServiceCredentials
 * rethrow, while most others log and return a default such as false or an empty string, or return
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Reflection;
using System.Management;
using RENRILIO.FENDABEX.FileServer;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.FENDABEX.WMI.CIMv2
{
    /// <summary>
    /// This is the data provider for Win32_.. WMI.
    /// </summary>
    public class Cimv2DataProvider : RENRILIO.FENDABEX.WMI.WmiBase
    {
        /// <summary>
        /// Namespace passed to GetWmiConnection, which prefixes it with \\host\ to form the scope
        /// path, e.g. \\NODE1\root\CIMV2.
        /// </summary>
        private const String wmi_cimv2_name_space = "root\\CIMV2";

        /// <summary>
        /// Prepares a value for a single-quoted WQL string literal by doubling backslashes first
        /// and then backslash-escaping single quotes; escaping quotes first would have their new
        /// backslashes doubled again. Example: a'b\c becomes a\'b\\c. Null passes through as null.
        /// </summary>
        private static string EscapeWql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Queries the shares on the host with no name filter; an empty host name selects the local
        /// namespace.
        /// </summary>
        public Dictionary<String, List<FileShare>> GetFileShares(string hostName)
        {
            return GetFileShares(hostName, string.Empty);
        }

        /// <summary>
        /// Get the file shares of a given host
        /// </summary>
        /// <param name="hostName">local host or remote host</param>
        /// <param name="fileServerName">the client access point</param>
        /// <returns>the file share info</returns>
        public Dictionary<String,List<FileShare>> GetFileShares(string hostName,string fileServerName)
        {
            // Keys are computer names cut from the share names and compared case-insensitively, so
            // FS01 and fs01 collect into one list.
            Dictionary<String, List<FileShare>> retList = new Dictionary<String, List<FileShare>>(StringComparer.InvariantCultureIgnoreCase);
            ManagementObjectSearcher searcher = null;
            ManagementObjectCollection queryCollection = null;
            // Create the file share object
            List<FileShare> shares = new List<FileShare>();

            // scope's SCOPE param default value was root\cimv2
            string scope = string.Empty;
            // Only an exactly empty string selects the local namespace; any other value is placed
            // between \\ and \root\cimv2 as the remote machine name.
            if (hostName != string.Empty)
            {
                scope = @"\\" + hostName + @"\root\cimv2";
            }
            else
            {
                scope = @"root\cimv2";
            }
               
            try 
            {
                Logging.LogCreate().Info(string.Format("Get the file shares under the host {0}",hostName));
                ManagementScope mgtScope = new ManagementScope(scope, null);
                // Connecting explicitly makes an unreachable or denied host throw here, before any
                // query runs, and the catch below logs and rethrows it.
                mgtScope.Connect();
                Logging.LogCreate().Info(string.Format("Connected with management scope. Start query execution."));
                // Execute the query
                string qstr = null;
                // if the file server name is null, query all the shares
                if (fileServerName == string.Empty)
                {
                    qstr = "Select Name, Path, Description, Type from Win32_Share";
                }
                else
                {
                    // The filter is a substring match on the share name: with fileServerName FS01
                    // it matches any name containing FS01, such as \\FS01\Data. The value is
                    // escaped so a quote in it does not end the literal.
                    qstr = String.Format("Select Name, Path, Description, Type from Win32_Share where name like '%{0}%'", EscapeWql(fileServerName));
                }
                ObjectQuery winQuery = new ObjectQuery(qstr);
                searcher = new ManagementObjectSearcher(mgtScope, winQuery);
                queryCollection = searcher.Get();
                Logging.LogCreate().Info(string.Format("Finished executing the query {0}.",qstr));
                                                
                Logging.LogCreate().Debug(string.Format("Start iterating the query collection got executing the query."));
                // start iterating the result list
                foreach (ManagementObject queryObj in queryCollection)
                {
                    Logging.LogCreate().Info("Retrieve the share info");
					// get the share UNC path
                    string unc = queryObj["Name"].ToString();                    
                    // A name is kept only when it begins with a backslash; a plain name such as C$
                    // fails this test and is skipped, and an empty name is skipped by the length
                    // check before indexing.
                    if (unc.Length > 0 && unc[0] == '\\') // some shares are not UNC path, like C$ etc
                    {
						// get the share type.
                        UInt32 type = 2147483648u;
                        try
                        {
                            // The cast unboxes the property as UInt32; a null value or another
                            // boxed type throws and lands in the inner catch, which restores the
                            // fallback.
                            type = (UInt32)queryObj["Type"];
                        }
                        catch (Exception e)
                        {
                            Logging.LogCreate().Debug(string.Format("Failed to get the type for the file share- {0}. Exception- {1}", unc, e.Message));
                            type = 2147483648u;                            
                        }
                        
                        // Only type 0 shares are returned; every other value, including the
                        // fallback, is skipped.
                        if (type == (UInt32)0)// 0- disk drive, 2147483648- administrative share
                        {                            
                            Logging.LogCreate().Info(string.Format("Start parsing the file share {0}", unc));
                            FileShare share = new FileShare();
                            // Splits the name at its last backslash. Example: \\FS01\Data gives
                            // index 6, share name Data, and computer name Substring(2, 4), which
                            // is FS01, the text between the two leading backslashes and the last
                            // one.
                            int index = unc.LastIndexOf('\\');
                            share.Name = unc.Substring(index + 1);
                            // A null Path or Description makes ToString throw, which the outer
                            // catch turns into a failure of the whole call.
                            share.Path = queryObj["Path"].ToString();
                            share.Description = queryObj["Description"].ToString();
                            string computerName = unc.Substring(2, index - 2);
                            // Groups shares by computer name, starting a new list with the first
                            // share seen for each computer.
                            if (retList.ContainsKey(computerName))
                            {
                                retList[computerName].Add(share);
                            }
                            else
                            {
                                List<FileShare> fsList = new List<FileShare>();
                                fsList.Add(share);
                                retList.Add(computerName, fsList);
                            }
                            Logging.LogCreate().Info(string.Format("Got the file share: Name {0} path {1} description {2}", share.Name, share.Path, share.Description));                            
                        }
                    }
                }
                Logging.LogCreate().Debug(string.Format("Finished iterating the query collection got executing the query."));                
            }
            catch (Exception ex)
            {
                // The rethrown exception carries only this method's name, a colon and the original
                // message, e.g. GetFileShares : followed by the WMI error text.
                String ErrorMessage = MethodBase.GetCurrentMethod().Name + " : " + ex.Message;
                Logging.LogCreate().Error(string.Format("Failed to get the file shares on the host {0} : {1}", hostName, ErrorMessage));
                throw new Exception(ErrorMessage);
            }
            finally
            {
                // Dispose
                if (searcher != null)
                {
                    // Runs on success and failure alike, disposing whichever of the searcher and
                    // the collection was created before any exception.
                    searcher.Dispose();                    
                }
                if (queryCollection != null)
                {
                    queryCollection.Dispose();
                }
            }
            Logging.LogCreate().Info("Finished getting the file shares.");
            return retList;
        }

        /// <summary>
        /// Looks up the cluster file server by name and chooses which host to query. It then
        /// returns the share list whose computer name equals the file server's Name, or null when
        /// that key is absent. A missing file server and any lookup or query failure are rethrown
        /// as a new Exception whose message is prefixed with this method's name.
        /// </summary>
        public List<FileShare> GetFileSharesByFileServer(string serverName)
        {
            Logging.LogCreate().Debug(String.Format("====>GetFileSharesByFileServer for server {0}",serverName));
            ClusterDataProvider dataProvider = new ClusterDataProvider();
            List<FileShare> shares = null;
            try
            {
                Logging.LogCreate().Debug(String.Format("Get the file server info"));
                ClusterFileServer fileServer = dataProvider.GetFileServerInfo(serverName);
                Logging.LogCreate().Debug(String.Format("Finished getting the file server info."));
                // get teh file Server
                if (fileServer != null)
                {                                        
                    string nodeName = null;
                    // int.Parse throws on a non-numeric Type, which the catch rewraps. For Type
                    // 114 the empty node name makes GetFileShares query the local namespace; any
                    // other type queries the owner node.
                    if (int.Parse(fileServer.Type) == 114)
                    {
                        nodeName = string.Empty;
                    }
                    else
                    {
                        nodeName = fileServer.OwnerNode;
                    }
                    Logging.LogCreate().Debug(string.Format("Start getting the shares."));
                    // find all the file shares based on the file server AcessPoint name.
                    Dictionary<String, List<FileShare>> shareNodes = GetFileShares(nodeName, serverName);
                    Logging.LogCreate().Debug(String.Format("Finished getting the file shares by file server {0}", serverName));
                    // The shares were filtered by serverName as a substring, so several computers
                    // may come back; only the list keyed by fileServer.Name is used, matched
                    // case-insensitively through the dictionary's comparer.
                    if (shareNodes != null && shareNodes.ContainsKey(fileServer.Name))
                    {
                        shares = shareNodes[fileServer.Name];
                        foreach (FileShare fs in shares)
                        {
                            Logging.LogCreate().Debug(string.Format("The share {0} is found.", fs.Name));
                        }
                    }
                    else
                    {
                        Logging.LogCreate().Warn(String.Format("Did not get any file shares for the file server '{0}'", serverName));
                        shares = null;
                    }
                }
                else
                {
                    // Thrown inside the try, so the caller receives it rewrapped as
                    // GetFileSharesByFileServer : File Server Not Found!
                    throw new Exception("File Server Not Found!");
                }

            }
            catch (Exception ex)
            {
                string ErrorMessage = MethodBase.GetCurrentMethod().Name + " : " + ex.Message;
                Logging.LogCreate().Error(string.Format("Failed to get the file servers and shares : {0}", ErrorMessage));
                throw new Exception(ErrorMessage);
            }
            Logging.LogCreate().Debug("<====GetFileSharesByFileServer");
            return shares;
        }
        /// <summary>
        /// Creates a service through Win32_Service create on the node. It returns true only when
        /// the call completes and its ReturnValue is 0; a non-zero code or any exception, including
        /// a failed connection, is logged and yields false. StartMode defaults to Manual and is
        /// passed on as given.
        /// </summary>
        public bool AddWindowsServiceOnNode(String nodename, String svcname, String binpath,String displayName, String startMode = "Manual")
        {
            bool bRet = true ;
            try
            {
                //Connect to the machine root\cimv2 WMI data         

                ManagementScope oMs = this.GetWmiConnection(nodename, wmi_cimv2_name_space);

                //Get a ManagementClass object
                ObjectGetOptions oGetOp = new ObjectGetOptions(null);
                ManagementPath oPath = new ManagementPath("Win32_Service");

                // Binds the class rather than an instance because create is a static method of
                // Win32_Service.
                ManagementClass oClass = new ManagementClass(oMs, oPath, oGetOp);

                // Obtain in-parameters for the method
                ManagementBaseObject oInParams = oClass.GetMethodParameters("create");

                // Add the input parameters.                
                ServiceType serviceType = ServiceType.Win32OwnProcess;
                oInParams["Name"] = svcname;
                oInParams["DisplayName"] = displayName;
                oInParams["PathName"] = binpath;
                oInParams["ServiceType"] = serviceType;
                oInParams["StartMode"] = startMode;
                
                // Execute the method
                ManagementBaseObject oOutParams = oClass.InvokeMethod("create", oInParams, null);

                // List Out Params
                UInt32 retValue = (UInt32)oOutParams.Properties["ReturnValue"].Value;
                // ReturnValue is the method's status code: 0 leaves bRet true, and any other value
                // is logged with the service and node names.
                if (retValue != 0)
                {
                    Logging.LogCreate().Error(string.Format("Failed to add the windows service '{0}' on node '{1}' : error code '{2}'", svcname, nodename, retValue));
                    bRet = false;
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate()
                .Error(String.Format("Failed to Add windows service {0}  on node {1} Message from Windows was : {2}", svcname, nodename, e.Message));
                bRet = false;
                
            }
            return bRet;
        }

        /// <summary>
        /// Same create call as the bool overload, but it also sets the account and password the
        /// service runs under. It returns nothing, and any exception is logged and not rethrown.
        /// </summary>
        public void AddWindowsServiceOnNode(String nodename, String svcname, String binpath, String displayName, String username,String password,String startMode = "Manual")
        {
            try
            {
                //Connect to the machine root\cimv2 WMI data         

                ManagementScope oMs = this.GetWmiConnection(nodename, wmi_cimv2_name_space);

                //Get a ManagementClass object
                ObjectGetOptions oGetOp = new ObjectGetOptions(null);
                ManagementPath oPath = new ManagementPath("Win32_Service");

                ManagementClass oClass = new ManagementClass(oMs, oPath, oGetOp);

                // Obtain in-parameters for the method
                ManagementBaseObject oInParams = oClass.GetMethodParameters("create");

                // Add the input parameters.                
                ServiceType serviceType = ServiceType.Win32OwnProcess;
                oInParams["Name"] = svcname;
                oInParams["DisplayName"] = displayName;
                oInParams["PathName"] = binpath;
                oInParams["ServiceType"] = serviceType;
                oInParams["StartMode"] = startMode;
                // StartName and StartPassword are set only in this overload, so create registers
                // the service under that account instead of leaving them unset.
                oInParams["StartName"] = username;
                oInParams["StartPassword"] = password;
                
                // Execute the method
                ManagementBaseObject oOutParams = oClass.InvokeMethod("create", oInParams, null);
            }
            catch (Exception e)
            {
                Logging.LogCreate()
                .Error(String.Format("Failed to Add windows service {0}  on node {1} Message from Windows was : {2}", svcname, nodename, e.Message));
                
            }
        }
        /// <summary>
        /// Errors and a non-zero Change return code are logged and then thrown to the caller.
        /// </summary>
        public void ChangeServiceCredentials(String nodename, String svcname, String username, String password)
        {
            // Binds the existing service by its Name key, for example
            // Win32_Service.Name='Spooler', and calls its instance method Change with only the
            // account and password set.
            try
            {
                //Connect to the machine root\cimv2 WMI data         

                ManagementScope oMs = this.GetWmiConnection(nodename,wmi_cimv2_name_space);

                //Get a ManagementClass object
                string objectPath = string.Format("Win32_Service.Name='{0}'", svcname);
                // Logs the object path, which holds the service name but not the credentials.
                Logging.LogCreate().Info(objectPath);
                ObjectGetOptions oGetOp = new ObjectGetOptions(null);
                ManagementPath oPath = new ManagementPath(objectPath);

                ManagementObject service = new ManagementObject(oMs, oPath, oGetOp);

                // Obtain in-parameters for the method
                ManagementBaseObject oInParams = service.GetMethodParameters("Change");

                // Add the input parameters.                
               
                oInParams["StartName"] = username;
                oInParams["StartPassword"] = password;

                // Execute the method
                ManagementBaseObject oOutParams = service.InvokeMethod("Change", oInParams, null);
                // A non-zero ReturnValue is turned into an exception here so it follows the same
                // log-and-rethrow path as connection and binding failures.
                UInt32 retValue = (UInt32)oOutParams.Properties["ReturnValue"].Value;
                if (retValue != 0)
                {
                    throw new Exception(string.Format("Failed to change credentials for windows service '{0}' on node '{1}' : error code '{2}'", svcname, nodename, retValue));
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate()
                .Error(String.Format("Failed to change credentials for  windows service {0}  on node {1} Message from Windows was : {2}", svcname, nodename, e.Message));
                // A bare throw keeps the original exception and its stack trace, unlike the
                // methods above that wrap the message in a new Exception.
                throw;

            }
        }
        /// <summary>
        /// Invokes delete with no input parameters on the service instance found by name and does
        /// not read its result; exceptions are logged and not rethrown.
        /// </summary>
        public void DeleteServiceOnNode(string nodename, string svcname)
        {
            try
            {
                //Connect to the machine root\cimv2 WMI data         

                ManagementScope oMs = this.GetWmiConnection(nodename, wmi_cimv2_name_space);

                //Get a ManagementClass object
                string objectPath = string.Format("Win32_Service.Name='{0}'", svcname);
                ObjectGetOptions oGetOp = new ObjectGetOptions(null);
                ManagementPath oPath = new ManagementPath(objectPath);

                ManagementObject service = new ManagementObject(oMs, oPath, oGetOp);

                service.InvokeMethod("delete", null, null);
            }
            catch (Exception e)
            {
                Logging.LogCreate()
                .Error(String.Format("Failed to delete Service {0}  on node {1}. Message from Windows was : {2}", svcname, nodename, e.Message));

            }
        }

        /// <summary>
        /// Decides from Win32_ComputerSystem's Manufacturer and Model, read by two separate WMI
        /// calls. Because GetComputerSystemProperty returns an empty string on failure, an
        /// unreachable node gives false here after an error log.
        /// </summary>
        public bool IsVirtualMachine(string nodeName)
        {
            bool ret = false;
            string manufacturer = GetComputerSystemProperty(nodeName, "Manufacturer");
            if (string.IsNullOrWhiteSpace(manufacturer))
            {
                Logging.LogCreate().Error(string.Format("Unable to determine if '{0}' is a virtual machine or not because the WMI property of 'Manufacturer' is empty. We will assume it is not.", nodeName));
                return false;
            }

            string model = GetComputerSystemProperty(nodeName, "Model");
            if (string.IsNullOrWhiteSpace(model))
            {
                Logging.LogCreate().Error(string.Format("Unable to determine if '{0}' is a virtual machine or not because the WMI property of 'Model' is empty. We will assume it is not.", nodeName));
                return false;
            }

            // Both comparisons ignore case and need the whole string to match. Example:
            // Manufacturer microsoft corporation with Model Virtual Machine gives true; the same
            // Manufacturer with any other Model, or any manufacturer other than the two listed,
            // gives false.
            if (0 == string.Compare(manufacturer, "Microsoft Corporation", true))
            {
                if (0 == string.Compare(model, "Virtual Machine", true))
                {
                    ret = true;
                }
            }
            else if (0 == string.Compare(manufacturer, "VMware, Inc.", true))
            {
                if (0 == string.Compare(model, "VMware Virtual Platform", true))
                {
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the named property of the first Win32_ComputerSystem instance as a string, or an
        /// empty string when there is no instance or any step throws. propertyName goes into the
        /// select list and is used as the indexer key, so it must name a property of that class. A
        /// null property value makes ToString throw and also ends as an empty string.
        /// </summary>
        public String GetComputerSystemProperty(String nodename, string propertyName)
        {
            String ret = string.Empty;
            try
            {
                //Connect to the machine root\cimv2 WMI data         

                ManagementScope oMs = this.GetWmiConnection(nodename, wmi_cimv2_name_space);

                String selectQuery = "select " + propertyName + " from win32_computerSystem";
                ObjectQuery oQuery = new ObjectQuery(selectQuery);

                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
                ManagementObjectCollection queryCollection = oSearcher.Get();
                foreach (ManagementObject queryObj in queryCollection)
                {
                    ret = queryObj[propertyName].ToString();
                    RENRILIO.FENDABEX.Common.Logging.LogCreate().Info(string.Format("{0}: {1} ", propertyName, ret));
                    // Only the first instance is read; the loop stops after it.
                    break;
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate()
                .Error(String.Format("Failed to get Property {0} on node {1} , Message from Windows was : {2}", propertyName, nodename, e.Message));

            }
            return ret;
        }

        /// <summary>
        /// True only when a Win32_Product instance with this name is returned and its Name equals
        /// productname exactly, by an ordinal, case-sensitive comparison. Connection or query
        /// failures are logged and give false.
        /// </summary>
        public Boolean IsProductInstalled(String nodename,string productname)
        {
            Boolean bRet = false;
            try
            {
                //Connect to the machine root\cimv2 WMI data         

                ManagementScope oMs = this.GetWmiConnection(nodename, wmi_cimv2_name_space);

                // Filters on the WMI side with the escaped name; the Equals check below then
                // repeats the match exactly on each returned row.
                String selectQuery = "select Name from win32_product where Name='" + EscapeWql(productname) + "'";
                ObjectQuery oQuery = new ObjectQuery(selectQuery);

                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
                ManagementObjectCollection queryCollection = oSearcher.Get();
                foreach (ManagementObject queryObj in queryCollection)
                {
                    Logging.LogCreate().Info(string.Format("{0}: {1} ",nodename, queryObj["Name"].ToString()));
                    if (productname.Equals(queryObj["Name"].ToString()))
                    {
                        bRet = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate()
                .Error(String.Format("WMI could not find a value for the product {0} on node {1}.  Message from Windows was {1}.  : {0}", productname, nodename, e.Message));

            }
            return bRet;
        }

        /// <summary>
        /// Returns the InstallLocation of the first Win32_Product whose Name equals productname
        /// exactly. It returns an empty string when none matches or any step throws, including a
        /// null InstallLocation, whose ToString throws.
        /// </summary>
        public string GetProductPath(String nodename, string productname)
        {
            string sPath="";
            try
            {
                //Connect to the machine root\cimv2 WMI data         

                ManagementScope oMs = this.GetWmiConnection(nodename, wmi_cimv2_name_space);

                String selectQuery = "select Name,installlocation  from win32_product where Name='" + EscapeWql(productname) + "'";
                ObjectQuery oQuery = new ObjectQuery(selectQuery);

                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
                ManagementObjectCollection queryCollection = oSearcher.Get();
                foreach (ManagementObject queryObj in queryCollection)
                {
                    
                    if (productname.Equals(queryObj["Name"].ToString()))
                    {
                        sPath = queryObj["installlocation"].ToString();
                        Logging.LogCreate().Info(string.Format("{0} Productname: {1}  Location :  {2}",nodename,productname,sPath));
                        break;
                    }
                    
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate()
                .Error(String.Format("Failed to get Product path {0} in node {1}. Message from Windows  : {2}",productname,nodename,e.Message));

            }
            // Logged on every exit, so a failed lookup shows up with an empty location.
            Logging.LogCreate().Info(string.Format("Exit {0} Productname: {1}  Location :  {2}", nodename, productname, sPath));
            return sPath;
        }

        /// <summary>
        /// Returns the Name of the first Win32_OperatingSystem instance, or an empty string on any
        /// failure.
        /// </summary>
        public String GetOSName(String nodename)
        {
            String ret= "";
            try
            {
                //Connect to the machine root\cimv2 WMI data         

                ManagementScope oMs = this.GetWmiConnection(nodename, wmi_cimv2_name_space);

                String selectQuery = "select Name  from win32_operatingsystem";
                ObjectQuery oQuery = new ObjectQuery(selectQuery);

                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
                ManagementObjectCollection queryCollection = oSearcher.Get();
               
                foreach (ManagementObject queryObj in queryCollection)
                {
                    Logging.LogCreate().Info(string.Format("GetOSVersion {0}: {1} ", nodename, queryObj["Name"].ToString()));
                    ret = queryObj["Name"].ToString();
                    break;
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate()
                .Error(String.Format("Failed to get OS name on node {0}   Message from Windows : {1}", nodename,  e.Message));

            }
            return ret;
        }

        /// <summary>
        /// Same pattern as GetOSName but reads Version, returned as the string WMI reports without
        /// parsing.
        /// </summary>
        public String GetOSVersion(String nodename)
        {
            String ret = "";
            try
            {
                //Connect to the machine root\cimv2 WMI data         

                ManagementScope oMs = this.GetWmiConnection(nodename, wmi_cimv2_name_space);

                String selectQuery = "select Version  from win32_operatingsystem";
                ObjectQuery oQuery = new ObjectQuery(selectQuery);

                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
                ManagementObjectCollection queryCollection = oSearcher.Get();

                foreach (ManagementObject queryObj in queryCollection)
                {
                    Logging.LogCreate().Info(string.Format("GetOSVersion {0}: {1} ", nodename, queryObj["Version"].ToString()));
                    ret = queryObj["Version"].ToString();
                    break;
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate()
                .Error(String.Format("Failed to get OS version on node {0}   Message from Windows : {1}", nodename, e.Message));

            }
            return ret;
        }

        /// <summary>
        /// Unlike the product lookups, the query reads every Win32_ServerFeature name and matches
        /// rolename on the client with an exact, case-sensitive comparison. No match, a null
        /// rolename or a query failure all give false.
        /// </summary>
        public bool IsRoleOrFeaturePresent(String nodename, string rolename)
        {
            bool bRet = false;
            try
            {
                //Connect to the machine root\cimv2 WMI data         

                ManagementScope oMs = this.GetWmiConnection(nodename, wmi_cimv2_name_space);

                String selectQuery = "select Name  from win32_serverFeature";
                ObjectQuery oQuery = new ObjectQuery(selectQuery);

                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
                ManagementObjectCollection queryCollection = oSearcher.Get();
                foreach (ManagementObject queryObj in queryCollection)
                {
                    if (rolename.Equals(queryObj["Name"].ToString()))
                    {
                        bRet = true;
                        break;
                    }
                   
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate()
                .Error(String.Format("Failed to get Role/Feature {0} on node {1}   Message from Windows : {2}", rolename,nodename,  e.Message));

            }

            return bRet;
        }
        
        
    }
}
