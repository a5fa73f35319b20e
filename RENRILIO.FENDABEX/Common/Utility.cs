using System;
using System.Text;
using System.ServiceProcess;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Principal;
using Microsoft.Win32;
using System.IO;
using System.Security.Cryptography;

namespace RENRILIO.FENDABEX.Common
{
    /// <summary>
    /// Helpers shared by the wizard. Failures are logged and reported through return values;
    /// exceptions do not escape the public helpers.
    /// </summary>
    internal static class Utility
    {
        enum util { INSTALLED = 1 }

        private const string DotNetFullKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
        private const string DotNetClientKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Client";
        private const string Install = "Install";
        private const string InstallPath = "InstallPath";

        //
        // Gets the value of a parameter under the given HKEY_LOCAL_MACHINE registry path.
        // Returns null if the key does not exist.
        //
        internal static object GetLocalMachineRegValue(string path, string param)
        {
            object val = null;

            // OpenRemoteBaseKey with an empty machine name opens the local HKEY_LOCAL_MACHINE.
            RegistryKey baseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "");
            RegistryKey key = baseKey.OpenSubKey(path);
            if (key != null)
            {
                val = key.GetValue(param);
            }

            return val;
        }

        /* GetIPAddress()
         * @api       : GetIPAddress
         * @param     : 1. HostName
         * @param     : 2. IPType           -->         4 for IPv4 and 6 for IPv6 
         * @return    : True                -->      for Success
         * @return    : IPAddress
         * @comment   : Calls "ping -4|6 Hostname" and parses the output to get the IPaddress
         */
        internal static bool GetIPAddress(string hostName, int ipType, out string ipaddress)
        {
            bool ret = true;
            try
            {
                // Quotes are removed from the host name so it cannot break out of its quoted
                // argument on the ping command line.
                string parameters = "-" + ipType + " \"" + hostName.Replace("\"", "") + "\"";
                ProcessStartInfo startInfo = new ProcessStartInfo("ping", parameters);
                startInfo.RedirectStandardOutput = true;
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;

                Process proc = new Process();
                proc.StartInfo = startInfo;
                proc.Start();

                string output = proc.StandardOutput.ReadToEnd();
                if (!output.Contains("Ping request could not find host"))
                {
                    int start = output.IndexOf('[') + 1;
                    int length = output.IndexOf(']');
                    // Any error from the Substring call, such as brackets that are missing or out
                    // of order, is caught below and reported as failure with an empty address.
                    ipaddress = output.Substring(start, length - start);
                }
                else
                {
                    ipaddress = "";
                    ret = false;
                }
            }
            catch (Exception excp)
            {
                ret = false;
                ipaddress = "";
                Logging.LogCreate().Info(string.Format("Problem in getting the IP address of the server: Excepton- {0}", excp.Message));
            }
            return ret;
        }

        /* RunProcess()
        * @api        : RunProcess
        * @param      : 1. Exe path
        * @param      : 2. String containing the arguments of the process
        * @return     : True  --> on success, by checking if exit code is 0
        * @return     : False --> on failure
        * @comment:   : Runs the process and logs its standard output
        */
        internal static bool RunProcess(string exepath, string arguments)
        {
            bool ret = false;
            string foo = string.Empty; ;

            try
            {
                Process p = new Process();
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.Arguments = arguments;
                p.StartInfo.FileName = exepath;
                p.Start();
                // Standard output is read to the end before WaitForExit. Waiting first could block
                // forever if the child fills the output pipe.
                foo = p.StandardOutput.ReadToEnd();
                
                p.WaitForExit();
                if( ! p.HasExited )
                {
                    foo = "Utility.RunProcess() failed to wait for process to exit before continuing";
                    Logging.LogCreate().Warn( foo );
                }

                if (p.ExitCode == 0)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                    Logging.LogCreate().Error("Execution of the command '" + exepath + "' with the argument of '" + arguments + "' failed with the following output: " + foo);
                }
            }
            catch (Exception e)
            {
                ret = false;
                foo = "Unable to execute the command '" + exepath + "' with the argument of '" + arguments + "' due to the following error:\n" + e.Message;
                Logging.LogCreate().Error(foo);
            }

            // The output, or the error text, is always logged again at Info level, even on
            // success.
            Logging.LogCreate().Info(foo);
            return ret;
        }

        internal static string DotNetInstallPath()
        {
            string dotnetpath = "";
            // The Client profile key is checked first, then the Full key. The value returned is
            // the InstallPath of the first one whose Install value is 1; otherwise an empty string
            // is returned. A missing key or Install value counts as not installed.
            int ret = (int)(GetLocalMachineRegValue(DotNetClientKey, Install) ?? 0);
            if (ret == (int)util.INSTALLED)
            {
                dotnetpath = (string)GetLocalMachineRegValue(DotNetClientKey, InstallPath);
                return dotnetpath;
            }
            int returnvalue = (int)(GetLocalMachineRegValue(DotNetFullKey, Install) ?? 0);
            if (returnvalue == (int)util.INSTALLED)
            {
                dotnetpath = (string)GetLocalMachineRegValue(DotNetFullKey, InstallPath);
                return dotnetpath;
            }
            return dotnetpath;
        }

        internal static bool RunRegAsm(string arguments)
        {
            bool success = false;

            try
            {
                string dotnetpath = DotNetInstallPath();

                if (!string.IsNullOrEmpty(dotnetpath))
                {
                    // Plain concatenation, so this works only while InstallPath ends with a
                    // backslash.
                    string exePath = dotnetpath + "regasm.exe";

                    if (RunProcess(exePath, arguments))
                    {
                        success = true;
                    }
                    else
                    {
                        Logging.LogCreate().Error("Failed to Register the assembly '" + arguments + "'.");
                    }
                }
                else
                {
                    Logging.LogCreate().Error("Failed to Register the assembly '" + arguments + "' because the a required .NET utility of 'regasm.exe' was not found.");

                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to Register the assembly, Windows returned the following error: {0} ", e.Message));
            }
            return success;
        }

        internal static bool RemoveFlagFromCmdFile(string cmdFlag, string cmdFile, string varDir)
        {
            bool ret = true;

            // A trailing backslash is added so a directory given without one still joins to a
            // valid path. The same is done in AddFlagToCmdFile and ReadCmdFile.
            if (!varDir.EndsWith("\\"))
            {
                varDir += "\\";
            }

            string cmdPath = varDir + cmdFile;
            try
            {
                if (!File.Exists(cmdPath))
                {
                    Logging.LogCreate().Warn(string.Format("Failed to remove the cmd flag '{0}' from the cmd file '{1}' because the file does not exist.", cmdFlag, cmdFile));
                    ret = false;
                }
                else
                {
                    string[] readText = File.ReadAllLines(cmdPath);
                    string s;
                    List<string> newReadText = new List<string>();
                    foreach (string temp in readText)
                    {
                        s = temp;
                        // A line is dropped when its name, the part before any "=", is the flag,
                        // whatever the case. Blank lines are dropped as well.
                        bool exists = s.Split('=')[0].Trim().ToLower() == cmdFlag.TrimEnd('=').ToLower();
                        if (!exists)
                        {
                            if (!string.IsNullOrWhiteSpace(s))
                            {
                                newReadText.Add(s);
                            }
                        }
                    }

                    // Delete the file and rewrite all lines without the flag back to the cmd file
                    File.Delete(cmdPath);
                    // When no lines are left, the file stays deleted rather than being rewritten
                    // as an empty file.
                    if (newReadText.Count != 0)
                    {
                        using (StreamWriter writer = new StreamWriter(cmdPath, true))
                        {
                            foreach (string temp in newReadText)
                            {
                                s = temp;
                                writer.WriteLine(s);
                            }
                            writer.Close();
                        }
                    }
                }
            }
            catch (Exception excp)
            {
                Logging.LogCreate().Error(string.Format("Failed to remove the cmd flag '{0}' from the cmd file '{1}' : Exception - {2}", cmdFlag, cmdFile, excp.Message));
                ret = false;
            }

            return ret;
        }

        /*
        * @api           : RestartGarladexHelperService(string svcname, int timeouInMillisec)
        * @param         : 1. Service name 
        * @param         : 2. Timeout in milli seconds 
        * @return        : True(1)  on Success to restart the service
        * @return        : False(0) on Failure to restart the service
        * @comments      : Restarts the input windows service
        */
        internal static bool RestartGarladexHelperService(string svcName, int timeoutInMilliseconds)
        {
            bool ret = true;

            try
            {
                ServiceController garladexService = new ServiceController(svcName);
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutInMilliseconds);

                // Both counts stay 0 when the service is already stopped, so the start gets the
                // full timeout.
                int tickCount1 = 0;
                int tickCount2 = 0;

                if (garladexService.Status != ServiceControllerStatus.Stopped)
                {
                    tickCount1 = Environment.TickCount;
                    garladexService.Stop();
                    garladexService.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    tickCount2 = Environment.TickCount;
                }


                // One budget covers the whole restart. The start waits only for the time the stop
                // did not use. For example, a 30000 ms timeout with an 8000 ms stop leaves 22000
                // ms for the start.
                int timeToWait = timeoutInMilliseconds - (tickCount2 - tickCount1);
                if (timeToWait > 0)
                {
                    timeout = TimeSpan.FromMilliseconds(timeToWait);
                    garladexService.Start();
                    // WaitForStatus throws a timeout exception when the time runs out. That
                    // exception lands in the catch below, so the method returns false.
                    garladexService.WaitForStatus(ServiceControllerStatus.Running, timeout);
                }
                else
                {
                    Logging.LogCreate().Error(string.Format("The attempt to restart the service '{0}' timed out.", svcName));
                    ret = false;
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("The attempt to restart the service '{0}' timed out due to the following error '{1}'.", svcName, e.Message));
                ret = false;
            }
            return ret;
        }

        /* AddFlagToCmdFile()
        * @api:        : AddFlagToCmdFile()
        * @param:      : 1. cmdFlag string containing new cmd flag 
        * @param       : 2. cmdFile filename
        * @param       : 3. varDir string containing path
        * @param       : 4. errorString string to hold any error 
        * @return      : True(1)      on Success
        * @return      : False(0)     on Failure
        * @comment     : Appends a new cmd flag into the given file, Creates it if it doesnt exsit
        */
        internal static bool AddFlagToCmdFile(string cmdFlag, string cmdFile, string varDir, StringBuilder errorString, bool addOnNewLine = false)
        {
            bool success = false;

            if (!varDir.EndsWith("\\"))
            {
                varDir += "\\";
            }

            string cmdPath = varDir + cmdFile;
            try
            {
                if (!File.Exists(cmdPath))
                {
                    // A new file holds the flag on a line of its own, as later appends write it
                    // with WriteLine.
                    File.WriteAllText(cmdPath, cmdFlag + Environment.NewLine);
                    success = true;
                }
                else
                {
                    string[] readText = File.ReadAllLines(cmdPath);
                    // The file is read in full before the append stream is opened, so the check
                    // sees the content as it was before this write.
                    using (StreamWriter writer = new StreamWriter(cmdPath, true))
                    {
                        // The match is the loose substring check, so any existing line that
                        // contains the flag text prevents a second copy.
                        if (readText == null || !Utility.DoesFlagExistInTextline(readText, cmdFlag))
                        {
                            if (addOnNewLine)
                            {
                                // WriteLine("\n") writes two line breaks, so a blank line comes
                                // before the flag.
                                writer.WriteLine("\n");
                            }

                            writer.WriteLine(cmdFlag);
                        }
                        writer.Close();
                        success = true;
                    }
                }
            }
            catch (Exception e)
            {
                string foo = string.Format("Failed to add the flag '" + cmdFlag + "' to the file '" + cmdPath + "' due to the following error: {0} ", e.Message);
                errorString.Append(foo);
                Logging.LogCreate().Error(foo);
                success = false;
            }

            return success;
        }

        private static string[] ReadCmdFile(string cmdFile, string varDir, StringBuilder errorString)
        {
            string[] readText = null;

            if (!varDir.EndsWith("\\"))
            {
                varDir += "\\";
            }

            string cmdPath = varDir + cmdFile;
            try
            {
                if (File.Exists(cmdPath))
                {
                    readText = File.ReadAllLines(cmdPath);
                }
                else
                {
                    Logging.LogCreate().Info(string.Format("File '{0}' does not exist", cmdPath));
                }
            }
            catch (Exception e)
            {
                string foo = string.Format("Failed to read ' from the file '" + cmdPath + "' due to the following error: {0} ", e.Message);
                errorString.Append(foo);
                Logging.LogCreate().Error(foo);
            }

            // Null when the file is missing or unreadable. The callers treat null as "flag not
            // set".
            return readText ;
        }

        internal static bool GetBooleanValueFromCmdFile(string cmdFlag, string cmdFile, string varDir, StringBuilder errorString)
        {
            bool cmdFlagValue = false;
            string line = string.Empty;
            string[] readText = ReadCmdFile(cmdFile, varDir, errorString);

            try
            {
                // Strict matching compares the whole line, or the part before "=",
                // case-insensitively. This keeps a longer flag that contains cmdFlag from
                // matching.
                if (readText != null && Utility.DoesFlagExistInTextline(readText, cmdFlag, ref line, true))
                {
                    if (line.Contains("="))
                    {
                        // Only the text between the first and second "=" is used. "true" or "on"
                        // gives true, and "false" or "off" gives false, in any case. Any other
                        // value is logged and gives false.
                        string value = line.Split('=')[1].ToLower().Trim();
                        if (value == "true" || value == "on")
                        {
                            cmdFlagValue = true;
                        }
                        else if (value == "false" || value == "off")
                        {
                            cmdFlagValue = false;
                        }
                        else
                        {
                            string msg = string.Format("Invalid boolean value '{0}' for '{1}' flag", value, cmdFlag);
                            Logging.LogCreate().Error(msg);
                            errorString.Append(msg);
                        }
                    }
                    else
                    {
                        // A bare flag with no value means true.
                        if (line.ToLower().Trim() == cmdFlag.ToLower().Trim())
                        {
                            cmdFlagValue = true;
                        }
                        else
                        {
                            Logging.LogCreate().Debug(string.Format("Detect similar flag '{0}', so ignore it"));
                        }   
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Excetion occurred: {0}", e.Message));
            }

            return cmdFlagValue;
        }

        internal static List<string> GetMultiProxyFlagValueFromCmdFile(string cmdFlag, string cmdFile, string varDir, StringBuilder errorString)
        {
            string lineWithFlag = string.Empty;
            List<string> cmdProxyList = new List<string>();
            string[] readText = ReadCmdFile(cmdFile, varDir, errorString);

            if (readText != null && Utility.DoesFlagExistInTextline(readText, cmdFlag, ref lineWithFlag))
            {
                // This check is case-sensitive, like the search above, so any line found here
                // already passes it.
                if (lineWithFlag.Contains(cmdFlag))
                {
                    int equalsIndex = lineWithFlag.IndexOf("=");
                    // A line with no "=" gives an empty list, the same as a missing flag.
                    if (equalsIndex > 0)
                    {
                        string remainingString = lineWithFlag.Substring(equalsIndex + 1);
                        char[] delimiter = {','};
                        // Entries are separated by commas. Anything from "<" onward is cut off
                        // each entry. For example, "flag=a<x>, b" gives ["a", "b"].
                        string[] paramList = remainingString.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string param in paramList)
                        {
                            if (param.Contains("<"))
                            {
                                int foundIndex = param.IndexOf('<');
                                cmdProxyList.Add(param.Substring(0, foundIndex).Trim());
                            }
                            else
                            {
                                cmdProxyList.Add(param.Trim());
                            }
                        }
                    }
                }
            }

            return cmdProxyList;
        }

        /*
         * @api         : DoesFlagExistInCmdFile
         * @param       : 1. Path of the cmd file that needs to be queried 
         * @param       : 2. flag that needs to be checked in the given cmd file 
         * @return      : True  --> If the flag is present 
         * @return      : False --> If the flag is not present 
         * @comment     : Reads the cmd file and checks for the given flag
         */
        internal static bool DoesFlagExistInCmdFile(string cmdPath, string flag)
        {
            bool ret = false;
            try
            {
                if (File.Exists(cmdPath))
                {
                    // Read the content of the cmd file and search the strings line wise, since the cmd file is maintained with new line characters.
                    string[] readText = File.ReadAllLines(cmdPath);
                    ret = DoesFlagExistInTextline(readText, flag);
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error("Unable to determine if the flag '" + flag + "' exists in the file '"
                                            + cmdPath + "' due to the following error: " + e.Message + " ");
                ret = false;
            }

            return ret;
        }

        /*
         * @api         : Utility.DoesFlagExistInTextline
         * @param       : 1. readText  is string[] 
         * @param       : 2. flag that needs to be checked in the given  string[] 
         * @param       : 3. line string which contains the flag that is being searched for
         * @return      : True  --> If the flag is present 
         * @return      : False --> If the flag is not present 
         * @comment     : Checks the given lines for the given flag, skipping comment lines
         */
        internal static bool DoesFlagExistInTextline(string[] readText, string flag, ref string line, bool strict = false)
        {
            string foo = string.Empty;
            bool ret = false;
            try
            {
                foreach (string temp in readText)
                {
                    foo = temp.Trim();
                    // Lines are trimmed before the comment prefix is checked, so an indented
                    // comment is skipped too. The flag match is a case-sensitive substring.
                    if (foo.Contains(flag) && !foo.StartsWith(ClusterConstants.cmdCommentCharacter))
                    {
                        //Fill passed in line if not null
                        if (line != null)
                        {
                            // In strict mode, line is overwritten for every candidate line, so on
                            // a false result it holds the last line that only looked similar.
                            line = foo;
                        }

                        if (strict)
                        {
                            // The key before "=" is not trimmed, so in strict mode "flag = on"
                            // does not match "flag".
                            if (foo.Contains("=") && foo.Split('=')[0].ToLower() == flag.ToLower())
                            {
                                ret = true;
                                break;
                            }
                            else if (!foo.Contains("=") && foo.ToLower() == flag.ToLower())
                            {
                                ret = true;
                                break;
                            }
                        }
                        else
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error("Unable to determine if the flag '" + flag + "' exists in the text '"
                                            + foo + "' due to the following error: " + e.Message + " ");
                ret = false;
            }

            return ret;
        }

        /*
         * @api         : DoesFlagExistInTextline
         * @param       : 1. readText  is a string[] 
         * @return      : True  --> If the flag is present 
         * @return      : False --> If the flag is not present 
         * @comment     : Checks the given lines for the given flag by invoking the other overloaded DoesFlagExistInTextline method.
         */        
        internal static bool DoesFlagExistInTextline(string[] readText, string flag)
        {
            // A non-null buffer is passed because the overload fills line only when it is not
            // null.
            string line = "";
            return DoesFlagExistInTextline(readText, flag, ref line);
        }        

        internal static bool RunInstallUtil(string arguments)
        {
            bool success = false;

            try
            {
                string dotnetpath = DotNetInstallPath();

                if (!string.IsNullOrEmpty(dotnetpath))
                {
                    string exePath = dotnetpath + "InstallUtil.exe";

                    if (RunProcess(exePath, arguments))
                    {
                        success = true;
                    }
                    else
                    {
                        Logging.LogCreate().Error("Failed to install the assembly '" + arguments + "'.");
                    }
                }
                else
                {
                    Logging.LogCreate().Error("Failed to install the assembly '" + arguments + "' because the a required .NET utility of 'InstallUtil.exe' was not found.");

                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to install the assembly '{0}', Windows returned the following error: {1}", arguments, e.Message));
            }

            return success;
        }

        /*
        * @api         : DoesServiceExist
        * @param       : 1. service name that needs to be queried 
        * @param       : 2. node name 
        * @return      : True  --> If the service exists
        * @return      : False --> If the service doesn't exist
        * @comment     : Helper function to check all the services on the given node for the presence of the given service
        */
        internal static bool DoesServiceExist(string serviceName, string nodeName)
        {
            bool ret = false;
            try
            {
                ServiceController[] scServices = ServiceController.GetServices(nodeName);
                foreach (ServiceController scTemp in scServices)
                {
                    // Service names are compared without regard to case, using the current
                    // culture. If the node cannot be queried, the method returns false, as if the
                    // service were missing.
                    if (string.Equals(scTemp.ServiceName, serviceName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        ret = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error("Failed to get running services on node '" + nodeName + "'. Windows returned the following error: " + e.Message + " ");
            }
            return ret;
        }
    }
}
