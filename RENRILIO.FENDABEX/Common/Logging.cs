/*
 * Writes timestamped log lines for the process through one shared instance, into a file in a "var"
 * folder one level above the assembly's folder. LogCreate builds that instance under a lock when
 * none exists and returns it on later calls. The file is named after the calling assembly, and
 * debug output is turned on when a matching .cmd file holds a "--debug" line. Info, Warn, Error
 * and Debug write a formatted line to the main file and copy the bare message to an optional
 * alternate file. CloseLog writes an end banner, closes the file and clears the instance, so the
 * next LogCreate opens the file again.
 */
using System;
using System.IO;
using System.Reflection;
using System.Globalization;

namespace RENRILIO.FENDABEX.Common
{
    class Logging
    {
        /// <summary>
        /// Shared instance handed out by LogCreate; null before the first call and again after
        /// CloseLog.
        /// </summary>
        private static Logging logInst = null;
        private static readonly object logLock = new object();
        /// <summary>
        /// Main writer; it stays null in the fallback instance built when setup fails, and then
        /// WriteMessage skips every line.
        /// </summary>
        private TextWriter fs = null;
        private TextWriter alternateFs = null;
        private bool debugFlag = false;
        /// <summary>
        /// Debug level saved by EnableDebugFromPlugin so that ResetDebugFromPlugin can put it back.
        /// </summary>
        private bool debugOrigValue = false;
        private string exeName;
        /// <summary>
        /// Set only when the file-backed constructor finishes and cleared by CloseLog; static so
        /// callers can check it without an instance.
        /// </summary>
        static bool isLoggerValid = false;
        static string errorMsg = string.Empty;

        private Logging() { }

        private Logging(string exename, string filename, bool debug)
        {
            this.debugFlag = debug;
            // AppendText keeps earlier content, and Synchronized serializes writes from several
            // threads on the one writer.
            fs = TextWriter.Synchronized(File.AppendText(filename));
            this.exeName = exename;

            WriteMessage("--------------------------------------------------------------------------------------------------------");
            WriteMessage(string.Format("----- START {0} {1} ", this.exeName, GetDateTime()));
            WriteMessage("--------------------------------------------------------------------------------------------------------");
            // Set last, so an exception while opening the file leaves the flag false.
            isLoggerValid = true;
        }

        internal void SetAlternateLogFile( string logfile )
        {
            try
            {
                // Logged before the new writer is assigned, so this notice does not reach the new
                // alternate file.
                Info( "Creating an alternate Log file : " + logfile );
                alternateFs = TextWriter.Synchronized(File.AppendText(logfile));
            }
            catch (Exception e)
            {
                alternateFs = null;
                Error( "Unable to set alternate log file" + logfile + " :" + e.Message );
            }
        }

        internal void CloseAlternateLogFile()
        {   
            if ( null != alternateFs)
            {
                alternateFs.Close();
                alternateFs = null;
            }
        }

        internal void CloseLogging()
        {
            if (this.fs != null)
            {
                WriteMessage("--------------------------------------------------------------------------------------------------------");
                WriteMessage(string.Format("----- END {0} {1} ", this.exeName, GetDateTime()));
                WriteMessage("--------------------------------------------------------------------------------------------------------");
                this.fs.Close();
                this.fs = null;
            }
        }

        internal void Info(string msg)
        {
            // Example: message "x" from assembly "Foo" gives "<date> Foo INFO<0000>:  x " in the
            // main file.
            string foo = string.Format("{0} {1} INFO<0000>:  {2} ", GetDateTime(), this.exeName, msg);
            WriteMessage(foo);
            // The alternate file gets only the raw message, without date, name or level.
            WriteAlternateLogFile( msg );
        }

        internal void Warn(string msg)
        {
            string foo = string.Format("{0} {1} WARN<0000>:  {2} ", GetDateTime(), this.exeName, msg);
            WriteMessage(foo);
            WriteAlternateLogFile(msg);
        }

        internal void Error(string msg)
        {
            string foo = string.Format("{0} {1} ERROR<0000>: {2} ", GetDateTime(), this.exeName, msg);
            WriteMessage(foo);
            WriteAlternateLogFile(msg);
        }

        internal void Debug(string msg)
        {
            // When debugFlag is off, the message goes to neither file.
            if (this.debugFlag)
            {
                string foo = string.Format("{0} {1} DEBUG<0000>: {2} ", GetDateTime(), this.exeName, msg);
                WriteMessage(foo);
                WriteAlternateLogFile(msg); 
            }
        }

        internal void EnableDebugFromPlugin(bool debug)
        {
            // Saved on every call, even when nothing changes, so a reset returns to the level in
            // force before the latest call.
            debugOrigValue = debugFlag;

            // A false request never lowers the level; its notice is itself shown only if debug is
            // already on.
            if (debug == false)
            {
                this.Debug("Plug-in did not specify debug output, no change will be made to debug output level.");
            }
            else if (this.debugFlag == false)
            {
                this.Info("Debug output enabled from Plug-in.");
                this.debugFlag = debug;
            }
        }

        internal void ResetDebugFromPlugin()
        {
            this.debugFlag = this.debugOrigValue;
            // Logged after the restore, so it appears only when the restored level has debug on.
            this.Debug("Re-setting Debug output level.");            
        }

        private void WriteAlternateLogFile( string msg )
        {
            if ( this.alternateFs != null )
            {
                this.alternateFs.WriteLine(msg);
                this.alternateFs.Flush();
            }
        }

        private void WriteMessage(string msg)
        {
            if (this.fs != null)
            {
                this.fs.WriteLine(msg);
                this.fs.Flush();
            }
        }
        
        private string GetDateTime()
        {
            DateTimeFormatInfo formatInfo;
            string dateStr = string.Empty; ;
            // A new en-US format is built on every call; "d" then picks the ShortDatePattern set
            // here, so the date layout comes from ClusterConstants.LogFileDateTimeFormat.
            formatInfo = CultureInfo.CreateSpecificCulture("en-US").DateTimeFormat;
            formatInfo.DateSeparator = "-";
            formatInfo.ShortDatePattern = ClusterConstants.LogFileDateTimeFormat;
            dateStr = DateTime.Now.ToString("d", formatInfo);
            return dateStr;
        }

        /// <summary>
        /// NoInlining keeps LogCreate in its own frame, so GetCallingAssembly reports the assembly
        /// that called LogCreate.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Logging LogCreate()
        {
            lock (logLock)
            {
            if (logInst == null)
            {
                try
                {
                    bool debug = false;
                    string curDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    // For an assembly in C:\app\bin this gives C:\app\bin\..\var\, the "var"
                    // folder beside "bin".
                    string basedir = System.IO.Path.Combine(curDir + @"\..\", "var\\");
                    if (!Directory.Exists(basedir))
                    {
                        Directory.CreateDirectory(basedir);
                    }

                    string exeName = Assembly.GetCallingAssembly().GetName().ToString();  //Name of the assembly that opens the log first
                    // Cuts the display name at its first comma, so "Foo, Version=..." becomes
                    // "Foo", which names both the .log and .cmd files.
                    exeName = exeName.Substring(0, exeName.IndexOf(','));
                    string logFile = basedir + exeName + ".log";

                    string cmdFile = basedir + exeName + ".cmd";
                    if (File.Exists(cmdFile))
                    {
                        try
                        {
                            using (StreamReader sr = new StreamReader(cmdFile))
                            {
                                while (sr.EndOfStream == false)
                                {
                                    string temp = sr.ReadLine();
                                    // Only an exact, case-sensitive "--debug" line counts; errors
                                    // while reading the .cmd file are swallowed and debug stays
                                    // off.
                                    if (temp.Equals("--debug"))
                                    {
                                        debug = true;
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {}
                    }

                    logInst = new Logging(exeName, logFile, debug);
                }
                catch (Exception ex)
                {
                    // Callers still get a non-null logger that writes nothing; the reason is kept
                    // for GetLoggerErrorMsg and IsLoggerValid stays false.
                    errorMsg = ex.Message;
                    logInst = new Logging();
                }
            }
            return logInst;
            }
        }

        internal static void CloseLog()
        {
            if (logInst != null)
            {
                logInst.CloseLogging();
                // Clearing the instance lets the next LogCreate build a new one that appends to
                // the same file.
                logInst = null;
            }
            isLoggerValid = false;
        }

        internal static bool IsLoggerValid()
        {
            return isLoggerValid;
        }

        internal static string GetLoggerErrorMsg()
        {
            return errorMsg;
        }
    }
}
