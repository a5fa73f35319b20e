/*
 * Holds process-wide configuration for the cluster service: where the agent is installed, which
 * client type it runs as, the cluster nodes it can see, a degree of parallelism read from a
 * command file, and a table of localized WMI strings. Most values are static fields filled lazily
 * by property getters, so the first read triggers detection and later reads reuse the cached
 * result. The getters depend on each other: the node list needs the client type, the client type
 * needs the install directories, and both the client type and the parallelism settings read the
 * same command file under the var directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Microsoft.Win32;
using RENRILIO.FENDABEX.WMI;
using RENRILIO.FENDABEX.WMI.MSCluster;
using RENRILIO.FENDABEX.Common;
using System.Threading.Tasks;

namespace WinClusterSvc
{
    class ConfigData
    {
        #region Private Member Variables

        /// <summary>
        /// Empty means not yet resolved; the bin and var directories are always filled together by
        /// GetGarladexInstallDirectory.
        /// </summary>
        private static string avInstallDirBin = string.Empty;
        private static string avInstallDirVar = string.Empty;
        /// <summary>
        /// Unknown is the "not yet detected" sentinel that makes GarladexVirtualClientType run
        /// detection on its first read.
        /// </summary>
        private static VirtualClientTypes plugInPlatform = VirtualClientTypes.Unknown;
        /// <summary>
        /// Null or empty makes the NodeList getter query again on its next read.
        /// </summary>
        private static List<MSClusterNode> nodeList = null;

        /// <summary>
        /// Unknown has the explicit value -1 so it stays apart from the real types, which are
        /// numbered from 0.
        /// </summary>
        internal enum VirtualClientTypes
        {
            Unknown = -1,
            Failover = 0,
            Federated = 1,
            ProxyPhysical = 2,
            ProxyVirtual = 3,
            StandAlone = 4
        };

        #endregion
        #region Shared Member Constants
        /// <summary>
        /// Fallback bin directory used when the registry gives no usable path; its "\bin\" segment
        /// becomes "\var\" for the var directory.
        /// </summary>
        internal const string defaultBinDir = "C:\\Program Files\\avs\\bin\\";
        /// <summary>
        /// The var and bin segments are matched with leading and trailing backslashes, so only a
        /// whole path segment named bin is swapped.
        /// </summary>
        internal const string varSubDir = "\\var\\";
        internal const string binSubDir = "\\bin\\";
        /// <summary>
        /// File names below are joined directly onto directory strings that end in a backslash,
        /// with no separator added.
        /// </summary>
        internal const string avtarExeName = "avtar.exe";
        internal const string avAgentExeName = "avagent.exe";
        internal const string hypervExeName = "avhypervvss.exe";
        internal const string hypervPinFile = "hypervvss.pin";
        internal const string hypervCmdFile = "avhypervvss.cmd";

        internal const string clusterfsExeName = "avwinclusterfs.exe";
        internal const string clusterfsPinFile = "winclusterfs.pin";
        internal const string clusterfsCmdFile = "avwinclusterfs.cmd";

        #endregion
        #region Shared Member Variables
        /// <summary>
        /// Set by SetWMIStringlocale to the installed UI culture name, for example "en-US".
        /// </summary>
        public static string LocalOS;
        //Create a dictionary for all supported OS
        //key is MUT's installed ui culture name, value is the OS string which is got from WMI command. 
        public static Dictionary<string, string> WMIStringDictionary = new Dictionary<string, string>();

        #region Properties

        internal static string ServicesKey
        {
            // Registry.LocalMachine converts to its key name, so this yields a path string
            // starting with HKEY_LOCAL_MACHINE, not a key object.
            get { return Registry.LocalMachine + "\\SYSTEM\\CurrentControlSet\\Services\\"; }
        }


        /// <summary>
        /// Reading this can run a cluster query or a DNS host name lookup when the cached list is
        /// null or empty.
        /// </summary>
        internal static List<MSClusterNode> NodeList
        {
            get
            {
                if ((null == nodeList) || (nodeList.Count <= 0))
                {
                    GetNodes();
                }
                return nodeList;
            }
            set
            {
                nodeList = value;
            }
        }

        /// <summary>
        /// An assigned empty string is treated like no value and starts detection again on the next
        /// read.
        /// </summary>
        internal static string GarladexInstBinDir
        {
            get
            {
                if (avInstallDirBin.Length <= 0)
                {
                    GetGarladexInstallDirectory();
                }
                return avInstallDirBin;
            }
            set
            {
                avInstallDirBin = value;
            }
        }

        internal static string GarladexInstVarDir
        {
            get
            {
                if (avInstallDirVar.Length <= 0)
                {
                    GetGarladexInstallDirectory();
                }
                return avInstallDirVar;
            }
            set
            {
                avInstallDirVar = value;
            }
        }


        /// <summary>
        /// The getter reads the install directories first, because detection looks for files inside
        /// them.
        /// </summary>
        internal static VirtualClientTypes GarladexVirtualClientType
        {
            get {
                if (plugInPlatform == VirtualClientTypes.Unknown) {
                    GetVirtualClientType();
                }
                return plugInPlatform;
            }
            set
            {
                plugInPlatform = value;
            }
        }

        // Object used to store the Configured Degree of Parallelism Configured for 
        // Parallel Operations within ART
        internal static ParallelOptions ParallelOps
        {
            // Built once on first read; the file lookup runs only then, so later edits to the
            // command file have no effect on this object.
            get
            {
                if (parallelOps == null)
                {
                    parallelOps = new ParallelOptions();
                    int dop = GetDegreeOfParallelism();
                    parallelOps.MaxDegreeOfParallelism = dop;
                    // Parallel Option Values
                    Logging.LogCreate().Info(string.Format("Setting maximum degrees of parallelism to '{0}'",
                                                                                   parallelOps.MaxDegreeOfParallelism));
                }
                return parallelOps;
            }
        }

        #endregion

        private static ParallelOptions parallelOps = null;
        #endregion

        #region Config Member Functions
        /// <summary>
        /// Forces a fresh node query whether or not a list is already cached.
        /// </summary>
        public static void ConfigInit()
        {
            GetNodes();
        }

        //get wmi's return OS string according MUT's installed ui culture name
        public static void SetWMIStringlocale()
        {
            // Dictionary.Add throws on a duplicate key, so a second call to this method throws an
            // ArgumentException.
            LocalOS = (System.Globalization.CultureInfo.InstalledUICulture).Name;
            ConfigData.WMIStringDictionary.Add("en-GB", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("en-US", "Microsoft Virtual Machine");

            ConfigData.WMIStringDictionary.Add("fr", "Ordinateur virtuel Microsoft");
            ConfigData.WMIStringDictionary.Add("fr-FR", "Ordinateur virtuel Microsoft");
            ConfigData.WMIStringDictionary.Add("fr-CA", "Ordinateur virtuel Microsoft");

            ConfigData.WMIStringDictionary.Add("ja-JP", "Microsoft Virtual Machine");

            ConfigData.WMIStringDictionary.Add("zh-CN", "Microsoft 虚拟机");
            ConfigData.WMIStringDictionary.Add("zh-TW", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("zh-HK", "Microsoft Virtual Machine");

            ConfigData.WMIStringDictionary.Add("cs-CZ", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("nl-NL", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("de-DE", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("hu-HU", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("it-IT", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("ko-KR", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("pl-PL", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("pt-BR", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("pt-PT", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("ru-RU", "Microsoft Virtual Machine");

            ConfigData.WMIStringDictionary.Add("es-ES", "Máquina virtual de Microsoft");
            ConfigData.WMIStringDictionary.Add("sv-SE", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("tr-TR", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("bg", "Microsoft Virtual Machine");
            ConfigData.WMIStringDictionary.Add("bg-BG", "Microsoft Virtual Machine");  
        }

        /// <summary>
        /// Unlike the NodeList getter, this replaces the list even when a non-empty one is cached.
        /// </summary>
        public static void RefreshNodeList()
        {
            GetNodes();


        }


        /// <summary>
        /// Fills nodeList by querying the cluster for proxy client types, and with a single local
        /// host entry for all other types or when the query throws.
        /// </summary>
        private static void GetNodes()
        {
            //now we need to get the nodelist if and only if we are on a proxy client.
            if ((ConfigData.GarladexVirtualClientType == ConfigData.VirtualClientTypes.ProxyVirtual)
                || (ConfigData.GarladexVirtualClientType == ConfigData.VirtualClientTypes.ProxyPhysical))
            {
                try
                {
                    //now, lets get the node list
                    ClusterDataProvider provider = new ClusterDataProvider();
                    // If the provider returns null or an empty list, no fallback runs here, but
                    // the next NodeList read calls GetNodes again.
                    nodeList = provider.WmiClusterNodeList;
                }
                catch (Exception e)
                {
                    string details = "GetNodes:" + e.Message;  
                    Logging.LogCreate().Debug(string.Format("Failed to get the node list {0}", details));
                    //We failed to query the cluster, we're now assuming that we're deployed on a non-clustered environment
                    GetLocalHost();
                }

            }
            else
            {
                GetLocalHost();

            }
        }

        /// <summary>
        /// Replaces any cached list with exactly one node: this machine's DNS host name, marked Up
        /// and not the cluster owner.
        /// </summary>
        private static void GetLocalHost()
        {
            nodeList = new List<MSClusterNode>();
            //we want the banjo garladex node list to always have a local host to play with. 
            //this is because in a stand alone scenario there is no query to outside to detect the 
            //cluster so we always need the local host entry
            MSClusterNode node = new MSClusterNode();
            node.Name = Dns.GetHostName();
            node.State = ClusterNodeState.Up;
            node.IsClusterOwner = false;
            nodeList.Add(node);
        }
        /// <summary>
        /// Reads the agent service's image path from the registry, cuts it down to the directory
        /// that holds the agent executable, and falls back to defaultBinDir when no usable path is
        /// found.
        /// </summary>
        private static void GetGarladexInstallDirectory()
        {
            bool found = true;
            string instnDir = string.Empty;
            // Registry.GetValue returns null when the key does not exist and the given default ""
            // when only the value is missing, so only a missing key makes the code try the second
            // key.
            object imagePath = Registry.GetValue(Registry.LocalMachine + ClusterConstants.servicesSubKey + ClusterConstants.avbackupKey, ClusterConstants.avImagePath, "");
            if (imagePath == null)
            {
                imagePath = Registry.GetValue(Registry.LocalMachine + ClusterConstants.servicesSubKey + ClusterConstants.avClientAgentKey, ClusterConstants.avImagePath, "");
                if (imagePath == null)
                {
                    found = false;
                }
            }
            if (found)
            {
                instnDir = imagePath.ToString();
                // For a quoted path such as "D:\app\bin\avagent.exe" the name starts at index 12,
                // and Substring(1, 11) gives D:\app\bin\; unquoted, Substring(0, 11) gives the
                // same result.
                int pos = instnDir.IndexOf(avAgentExeName);
                if (pos != -1)
                {
                    if (instnDir[0] == '"')
                    {
                        instnDir = instnDir.Substring(1, pos - 1);
                    }
                    else
                    {
                        instnDir = instnDir.Substring(0, pos);
                    }
                }
                // Only a drive-letter path to a directory that exists is accepted; an empty value,
                // a UNC path or a missing directory falls back to the default.
                if ((instnDir.Length < 2)  ||
                    (instnDir[1] != ':')   ||
                    (!Directory.Exists(instnDir)))
                {
                    found = false;
                }
            }
            if (!found || string.IsNullOrEmpty(instnDir))
            {
                instnDir = defaultBinDir;
            }
            GarladexInstBinDir = instnDir;
            // Example: D:\app\bin\ becomes D:\app\var\; a path without a "\bin\" segment leaves
            // the var directory equal to the bin directory.
            GarladexInstVarDir = instnDir.Replace(binSubDir, varSubDir);
        }

        /// <summary>
        /// detirmines if the garladex client agent is a fail-over installation or virtual - proxy installation
        /// </summary>
        private static void GetVirtualClientType()
        {
            // StandAlone is the default result; the code below can only raise it to ProxyPhysical.
            plugInPlatform = VirtualClientTypes.StandAlone;
             //avhypervvss.cmd file  cannot be read. This causes the installation to hang on updates.
            //Hence modified it to check if avhypervvss.pin/ cmd files in place .
            //The avhypervvss.pin/.cmd is created while performing the registration after the installation completes
            if(IsFilePresent(GarladexInstBinDir, hypervExeName) && IsFilePresent(GarladexInstVarDir, hypervCmdFile))
            {
                string cmdFilePath = GarladexInstVarDir + hypervCmdFile;
                try
                {
                    string[] readText = File.ReadAllLines(cmdFilePath);
                    // Any line containing "--proxy" as a substring counts, so a longer option
                    // starting with that text also matches.
                    if (DoesFlagExistInTextline(readText, "--proxy"))
                    {
                        plugInPlatform = VirtualClientTypes.ProxyPhysical;
                    }
                    // Opens the command file for append and closes it without writing; if the file
                    // cannot be opened for writing, the exception is logged and the type already
                    // chosen stays.
                    using (StreamWriter writeFile = new StreamWriter(cmdFilePath, true))
                    {
                        writeFile.Close();
                    }
                }
                catch (Exception ex)
                {
                    Logging.LogCreate().Error(string.Format("Unable to read the file '{0}' due to the following error {1} ", cmdFilePath, ex.Message));
                }
            }
        }

        /// <summary>
        /// Determines if the flag is present in the array of strings that has been passed in.
        /// Used to determine the client type (refer GetVirtualClientType())
        /// </summary>
        /// <param name="readText">array of strings to parse</param>
        /// <param name="flag">Flag to be searched for</param>
        /// <returns></returns>
        internal static bool DoesFlagExistInTextline(string[] readText, string flag)
        {
            bool status = false;
            string trimmedText = string.Empty;
            try
            {
                foreach (string textLine in readText)
                {
                    trimmedText = textLine.Trim();
                    if (trimmedText.Contains(flag))
                    {
                        status = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Unable to determine if the flag '" + flag + "' exists in the text '" +
                                                            trimmedText + "' due to the following error {0} ",
                                                            ex.Message));
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Checks if a file is present in a directory specified
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static bool IsFilePresent(string dir, string fileName)
        {
            bool status = false;
            try
            {
                string fileLocation = dir + fileName;
                if (File.Exists(fileLocation))
                {
                    status = true;
                }
            }
            catch
            {
                status = false;
            }
            return status;
        }
        #endregion

        #region locak function
        /// <summary>
        /// Returns the number after "=" on the first command-file line that contains the flag, or
        /// -1 when the files are missing, no such line exists, or parsing fails; -1 means no limit
        /// for ParallelOptions.
        /// </summary>
        private static int GetDegreeOfParallelism()
        {
            parallelOps = new ParallelOptions();
            string flag = "--degree-of-parallelism";
            int dop = -1;
            if (IsFilePresent(GarladexInstBinDir, hypervExeName) && IsFilePresent(GarladexInstVarDir, hypervCmdFile))
            {
                try
                {
                    string cmdFilePath = GarladexInstVarDir + hypervCmdFile;
                    using (StreamReader reader = new StreamReader(cmdFilePath))
                    {
                        while (!reader.EndOfStream)
                        {
                            string trimmedText = reader.ReadLine();
                            // Example: "--degree-of-parallelism=4" has "=" at index 23, so
                            // Substring(24) is "4" and dop becomes 4.
                            if (trimmedText.Contains(flag))
                            {
                                int pos = trimmedText.IndexOf("=");
                                // A line containing the flag but no "=" after the first character
                                // is skipped, and the search goes on to the next line.
                                if (pos > 0)
                                {
                                    string v = trimmedText.Substring(pos + 1);
                                    // int.Parse accepts surrounding whitespace but throws on other
                                    // text, which the catch logs, leaving dop at -1.
                                    dop = int.Parse(v);
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.LogCreate().Error(string.Format("Unable to determine if the flag '{0}' exists in the text due to the following error {1} ", flag.ToString(), ex.Message));
                }
            }

            return dop;
        }
        #endregion

    }

}
