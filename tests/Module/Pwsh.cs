using System;
using System.Diagnostics;
using System.IO;

namespace RENRILIO.Tests.Module
{
    /// <summary>
    /// PowerShell 7 (.tools/pwsh, installed by the build) run as a process in a stand-in run's
    /// folder, on its state, with the built module (out/module) imported.
    /// </summary>
    internal static class Pwsh
    {
        internal static readonly string Root = FindRoot();

        /// <summary>
        /// Runs the script after Import-Module and returns what it printed; the errors it wrote
        /// are printed last, as "error: <FullyQualifiedErrorId> | <exception message> | <target object>".
        /// </summary>
        internal static string Run(StandInRun run, string script, string credentials = null)
        {
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(Root, ".tools", "pwsh", "pwsh"))
            {
                WorkingDirectory = run.Folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["HOME"] = run.Folder;
            start.EnvironmentVariables["POWERSHELL_TELEMETRY_OPTOUT"] = "1";
            start.EnvironmentVariables["WINDOWS_STANDIN_STATE"] = run.StatePath;
            start.EnvironmentVariables.Remove("WINDOWS_STANDIN_CREDENTIALS");
            if (credentials != null)
            {
                start.EnvironmentVariables["WINDOWS_STANDIN_CREDENTIALS"] = credentials;
            }
            string module = Path.Combine(Root, "out", "module", "RENRILIO.Garladex.VirtualClientConfig.dll");
            string command = "$PSStyle.OutputRendering = 'PlainText'; $ProgressPreference = 'SilentlyContinue'; Import-Module '" + module + "'; "
                + script + "; $Error | ForEach-Object { 'error: ' + $_.FullyQualifiedErrorId + ' | ' + $_.Exception.Message + ' | ' + $_.TargetObject }";
            start.Arguments = "-NoProfile -NonInteractive -EncodedCommand " + Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(command));
            using (Process pwsh = Process.Start(start))
            {
                System.Threading.Tasks.Task<string> error = pwsh.StandardError.ReadToEndAsync();
                string output = pwsh.StandardOutput.ReadToEnd();
                pwsh.WaitForExit();
                return output + error.Result;
            }
        }

        private static string FindRoot()
        {
            DirectoryInfo folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "RENRILIO.slnx")))
            {
                folder = folder.Parent;
            }
            return folder.FullName;
        }
    }
}
