/*
 * Lists the top level of a directory, and collects a cluster's file servers together with their
 * shares by joining cluster data from ClusterDataProvider with share data from Cimv2DataProvider.
 * The class has no fields, and each call creates its own providers, so calls share no state and
 * need no set order. GetFileServersByCluster sorts servers by Type and fetches shares per owner
 * node or once for the rest. GetFileShares(fileServerName, hostName) builds on
 * GetFileServersByHost and searches its result. Each public method logs a failure and throws a new
 * Exception holding only the method name and the original message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Security.Permissions;
using System.Security.AccessControl;
using System.Security.Principal;

using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI;
using RENRILIO.FENDABEX.WMI.CIMv2;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.FENDABEX.FileServer
{
    public static class FileServerBrowse
    {
        /// <summary>
        /// Returns every subfolder first, then every file, each named by the last
        /// backslash-separated part of its path. Files also carry their size in bytes. Only the top
        /// level is read.
        /// </summary>
        public static List<FileOrFolder> GetFilesOrFoldersByShare(String shareName)
        {
            List<FileOrFolder> listItems = new List<FileOrFolder>();
            Common.Logging.LogCreate().Info(String.Format("Get the files and folders under the share or path {0}", shareName));
            char[] pathSeparator = { '\\' };
            String[] directories = null;
            String[] files = null;
            String[] items;

            try
            {
                Common.Logging.LogCreate().Debug("Start getting directories.");
                directories = System.IO.Directory.GetDirectories(shareName);
                Common.Logging.LogCreate().Debug("Finished getting directories");
                //Folder
                foreach (String folder in directories)
                {
                    // RemoveEmptyEntries drops the empty parts made by a leading "\\" or doubled
                    // separators, so "\\srv\share\docs" gives ["srv","share","docs"] and the name
                    // is "docs".
                    items = folder.Split(pathSeparator, StringSplitOptions.RemoveEmptyEntries);
                    // A path made only of separators splits to nothing and is skipped.
                    if (items.Length > 0)
                    {
                        String s = items[items.Length - 1];
                        Common.Logging.LogCreate().Debug(String.Format("Got the folder {0}",s));
                        listItems.Add(new FileOrFolder(items[items.Length - 1], true));
                    }
                }

                Common.Logging.LogCreate().Debug("Start getting files.");
                files = System.IO.Directory.GetFiles(shareName);
                Common.Logging.LogCreate().Debug("Finished getting files.");
                //File
                foreach (String file in files)
                {
                    items = file.Split(pathSeparator, StringSplitOptions.RemoveEmptyEntries);
                    if (items.Length > 0)
                    {
                        String s = items[items.Length - 1];
                        Common.Logging.LogCreate().Debug(String.Format("Got the file {0}", s));
                        // Each file needs its own FileInfo lookup to get its length.
                        FileInfo fi = new FileInfo(file);
                        listItems.Add(new FileOrFolder(items[items.Length - 1], false, fi.Length));
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure at any point discards the entries already collected, so the caller
                // never gets a partial list.
                string fullErrorMsg = System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + ex.Message;
                Common.Logging.LogCreate().Error(String.Format("Failed to get the files and folders of the path {0} : {1}",shareName,fullErrorMsg));
                throw new Exception(fullErrorMsg);
            }

            return listItems;
        }

        /// <summary>
        /// Returns the provider's servers as they are, with no shares looked up or attached.
        /// </summary>
        public static List<ClusterFileServer> GetOnlyFileServers(String clusterName)
        {
            ClusterDataProvider clusterDataProvider = new ClusterDataProvider();
            try
            {
                return clusterDataProvider.GetFileServerByCluster(clusterName);
            }
            catch (Exception ex)
            {
                string fullErrorMsg = System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + ex.Message;
                Common.Logging.LogCreate().Error(String.Format("Failed to get file servers : {0}", fullErrorMsg));
                throw new Exception(fullErrorMsg);
            }
        }

        /// <summary>
        /// Returns type-100 servers that have shares on their owner node, followed by other servers
        /// that match a share map key fetched with host ".". Servers that find no shares are left
        /// out.
        /// </summary>
        public static List<ClusterFileServer> GetFileServersByCluster(String clusterName)
        {
            ClusterDataProvider clusterDataProvider = new ClusterDataProvider();
            Cimv2DataProvider cimv2DataProvider = new Cimv2DataProvider();
            List<ClusterFileServer> clusterFileServerList = new List<ClusterFileServer>();

            try
            {
                Common.Logging.LogCreate().Info("Get the file servers");
                List<ClusterFileServer> allFileservers = clusterDataProvider.GetFileServerByCluster(clusterName);

                //Group for the general clustered fileservers and scale out file servers
                List<ClusterFileServer> scaleoutClusterFileServerList = new List<ClusterFileServer>();
                // Owner node names are matched without regard to case, so "NODE1" and "node1" fall
                // into one group of server names.
                Dictionary<string, List<String>> hostNameFileserversMap = new Dictionary<string, List<String>>(StringComparer.InvariantCultureIgnoreCase);
                foreach (ClusterFileServer obj in allFileservers)
                {
                    ClusterFileServer fsObj = (ClusterFileServer)obj;
                    // A non-numeric Type makes Parse throw, which fails the whole call. Type 100
                    // goes to the per-node grouping, and every other value goes to the second
                    // list.
                    if (Int32.Parse(fsObj.Type) == 100)
                    {
                        if (hostNameFileserversMap.ContainsKey(fsObj.OwnerNode))
                        {
                            hostNameFileserversMap[fsObj.OwnerNode].Add(fsObj.Name);
                        }
                        else
                        {
                            List<string> fileServers = new List<string>();
                            fileServers.Add(fsObj.Name);
                            hostNameFileserversMap.Add(fsObj.OwnerNode, fileServers);
                        }
                    }
                    else
                    {
                        scaleoutClusterFileServerList.Add(fsObj);
                    }
                }

                //Get the shares of the general file servers
                if (hostNameFileserversMap.Count > 0)
                {
                    Common.Logging.LogCreate().Info("Get the file shares for the general file servers");
                    foreach (string hostNameBuf in hostNameFileserversMap.Keys)
                    {
                        // Shares are queried once per owner node, not once per server. The result
                        // is keyed by server name.
                        Dictionary<string, List<FileShare>> hostFileSharesMap = cimv2DataProvider.GetFileShares(hostNameBuf);
                        List<string> fileserverList = hostNameFileserversMap[hostNameBuf];
                        foreach (String fsnameBuf in fileserverList)
                        {
                            // A new object is built, so only Name, OwnerNode, Type and Shares
                            // carry into the result, not other values from the provider's object.
                            ClusterFileServer fServer = new ClusterFileServer();
                            fServer.Name = fsnameBuf;
                            fServer.OwnerNode = hostNameBuf;
                            fServer.Type = "100";
                            // The lookup uses the upper-cased name, so it finds only map keys
                            // stored in upper case.
                            string tempfsName = fsnameBuf.ToUpper();
                            if (hostFileSharesMap.ContainsKey(tempfsName))
                            {
                                List<FileShare> tempShares = hostFileSharesMap[tempfsName];
                                fServer.Shares = tempShares;
                                clusterFileServerList.Add(fServer);
                            }
                            else
                            {
                                // The server is logged and left out of the result.
                                Common.Logging.LogCreate().Error(String.Format("File Server {0} does not have any shares", fsnameBuf));
                            }
                        }
                    }
                }

                
                if (scaleoutClusterFileServerList.Count > 0)
                {
                    Common.Logging.LogCreate().Info("Get the file shares for the scale out file servers.");
                    // One share query with host "." serves all non-100 servers.
                    Dictionary<string, List<FileShare>> hostFileSharesMap = cimv2DataProvider.GetFileShares(".");
                    // Each map key is compared to every server name without regard to case, and
                    // the shares come from that key. A key "SOFS1" matches server "sofs1". A
                    // server matched by two keys differing only in case is added twice.
                    foreach (string scaleoutName in hostFileSharesMap.Keys)
                    {
                        String tempFSName = scaleoutName;
                        foreach (ClusterFileServer obj in scaleoutClusterFileServerList)
                        {
                            ClusterFileServer fsObj = (ClusterFileServer)obj;
                            if (fsObj.Name.Equals(tempFSName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                fsObj.Shares = hostFileSharesMap[tempFSName];
                                clusterFileServerList.Add(fsObj);
                            }
                        }
                    }
                }

                // Order is type-100 servers grouped by node, then the others in map key order.
                return clusterFileServerList;
            }
            catch (Exception ex)
            {
                string fullErrorMsg = System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + ex.Message;
                Common.Logging.LogCreate().Error(String.Format("Failed to get the file servers : {0}", fullErrorMsg));
                throw new Exception(fullErrorMsg);
            }
        }

        /// <summary>
        /// Returns the provider's own objects after setting Shares on those whose upper-cased name
        /// is a key in the host's share map. Servers without a match stay in the list with Shares
        /// untouched.
        /// </summary>
        public static List<ClusterFileServer> GetFileServersByHost(String hostName)
        {
            ClusterDataProvider clusterDataProvider = new ClusterDataProvider();
            Cimv2DataProvider cimv2DataProvider = new Cimv2DataProvider();
            List<ClusterFileServer> serverNameList = null;

            try
            {
                serverNameList = clusterDataProvider.GetFileServers(hostName);
                // All of the host's shares are fetched in one call and then split among the
                // servers by name.
                Dictionary<string, List<FileShare>> hostFileSharesMap = cimv2DataProvider.GetFileShares(hostName);
                foreach (ClusterFileServer serverName in serverNameList)
                {
                    String sName = serverName.Name.ToUpper();
                    if (hostFileSharesMap.ContainsKey(sName))
                    {
                        List<FileShare> fileShareList = hostFileSharesMap[sName];
                        serverName.Shares = fileShareList;
                    }
                    else
                    {
                        Common.Logging.LogCreate().Warn(String.Format("No file shares for the file server {0}", sName));
                    }
                }
            }
            catch (Exception ex)
            {
                string fullErrorMsg = System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + ex.Message;
                Common.Logging.LogCreate().Error(String.Format("Failed to get the file servers : {0}", fullErrorMsg));
                throw new Exception(fullErrorMsg);
            }
            return serverNameList;
        }
        

        /// <summary>
        /// Returns the shares of the first server on the host whose Name or DnsName equals
        /// fileServerName, ignoring case. A null result can mean either that no server matched or
        /// that the match's Shares were never set.
        /// </summary>
        public static List<FileShare> GetFileShares(String fileServerName, String hostName)
        {
            List<ClusterFileServer> clusterFileServerList;
            try
            {
                clusterFileServerList = GetFileServersByHost(hostName);
                foreach (ClusterFileServer cFileServer in clusterFileServerList)
                {
                    if (cFileServer.Name.Equals(fileServerName, StringComparison.InvariantCultureIgnoreCase) || cFileServer.DnsName.Equals(fileServerName,StringComparison.InvariantCultureIgnoreCase))
                    {
                        return cFileServer.Shares;
                    }
                }
            }
            catch (Exception ex)
            {
                string fullErrorMsg = System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + ex.Message;
                Common.Logging.LogCreate().Error(String.Format("Failed to get the file shares : {0}", fullErrorMsg));
                throw new Exception(fullErrorMsg);
            }

            // Reached only when no server on the host matched.
            return null;
        }


        /// <summary>
        /// Unlike the overload above, this asks the provider directly by server name, with no host
        /// and no cluster lookup.
        /// </summary>
        public static List<FileShare> GetFileShares(String fileServerName)
        {
            Cimv2DataProvider cimv2DataProvider = new Cimv2DataProvider();
            try
            {
                return cimv2DataProvider.GetFileSharesByFileServer(fileServerName);
            }
            catch (Exception ex)
            {
                string fullErrorMsg = System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + ex.Message;
                Common.Logging.LogCreate().Error(String.Format("Failed to get the file shares of the file server {0} : {1}", fileServerName, fullErrorMsg));
                throw new Exception(fullErrorMsg);
            }
        }

    }
}
