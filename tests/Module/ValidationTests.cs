/*
 * Runs New-AvVirtualClient in PowerShell with bad parameters and checks that each call prints its
 * error and leaves nothing behind. Each test sends several calls in one script, so the single
 * output string holds all their errors. The tests search it for each expected message, or count a
 * message that should repeat. The run object supplies the working folder and an XML state that the
 * tests inspect afterwards. The collection attribute keeps these tests from running in parallel
 * with others in the same collection.
 */
using Xunit;

namespace RENRILIO.Tests.Module
{
    /// <summary>
    /// New-AvVirtualClient's checks of its parameters, in the order it makes them: each bad value
    /// answers with the cmdlet's own error record, and nothing is created.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class ValidationTests
    {
        /// <summary>
        /// Each test instance gets its own run, whose Folder and State are checked after the script
        /// finishes.
        /// </summary>
        private readonly StandInRun run = new StandInRun();

        [Fact]
        public void BadAddressMaskPortOrServerIsRefused()
        {
            // Six calls, each with a wrong field: the address, the mask, an IPv6 prefix length of
            // 129, port 1024, port 49152 with no server address, and finally the server address
            // alone left out.
            string output = Pwsh.Run(run,
                "New-AvVirtualClient 127.0.0.x 255.0.0.0 var avexvss -GarladexServerIpAddress 127.0.0.20; " +
                "New-AvVirtualClient 127.0.0.50 255.255.x.0 var avexvss -GarladexServerIpAddress 127.0.0.20; " +
                "New-AvVirtualClient ::ffff:127.0.0.50 129 var avexvss -GarladexServerIpAddress 127.0.0.20; " +
                "New-AvVirtualClient 127.0.0.50 255.0.0.0 var avexvss -GarladexServerIpAddress 127.0.0.20 -GarladexServerPortNumber 1024; " +
                "New-AvVirtualClient 127.0.0.50 255.0.0.0 var avexvss -GarladexServerPortNumber 49152; " +
                "New-AvVirtualClient 127.0.0.50 255.0.0.0 var avexvss");

            // Where the whole line is matched, the text after the comma also pins the error's
            // origin and, after the bar, the field at fault.
            Assert.Contains("error: Invalid IP Address Field 127.0.0.x,RENRILIO.Garladex.VirtualClientConfig.InstallGarladexVirtualClient | IPAddress", output);
            Assert.Contains("error: Invalid Netmask Field 255.255.x.0,RENRILIO.Garladex.VirtualClientConfig.InstallGarladexVirtualClient | Net Mask", output);
            Assert.Contains("error: Invalid Netmask Field 129,", output);
            // The message runs the rejected port straight on with no space between them.
            Assert.Contains("error: Invalid port number1024,", output);
            Assert.Contains("error: Invalid port number49152,", output);
            // The missing server address leaves an empty value before the comma.
            Assert.Contains("error: Invalid Garladex Server IP Address ,RENRILIO.Garladex.VirtualClientConfig.InstallGarladexVirtualClient | serverName", output);
            // None of the refused calls created the var folder under the run's folder.
            Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(run.Folder, "var")));
        }

        [Fact]
        public void VarFolderPluginClientNameOrNetworkThatDoNotFitAreRefused()
        {
            // A valid server address and network name, appended to the calls that should fail on
            // another field.
            const string tail = " -GarladexServerIpAddress 127.0.0.20 -ClientNetworkName STANDIN-VC1";
            // Before the calls, the script makes a var share that already holds a cid.bin, and a
            // file named plain, so that plain/var cannot be a folder.
            string output = Pwsh.Run(run,
                @"[IO.Directory]::CreateDirectory('\\STANDIN-NODE2\C$\Old\var'); [IO.File]::WriteAllText('\\STANDIN-NODE2\C$\Old\var\cid.bin', 'STANDIN-AVS'); " +
                "New-AvVirtualClient 127.0.0.50 255.0.0.0 local hypervvss" + tail + "; " +
                @"New-AvVirtualClient 127.0.0.50 255.0.0.0 '\\STANDIN-NODE2\C$\Old\var' hypervvss" + tail + "; " +
                "[IO.File]::WriteAllText('plain', 'x'); New-AvVirtualClient 127.0.0.50 255.0.0.0 plain/var avexvss" + tail + "; " +
                "New-AvVirtualClient 127.0.0.50 255.0.0.0 var nosuch" + tail + "; " +
                "New-AvVirtualClient 127.0.0.50 255.0.0.0 var avexvss -GarladexServerIpAddress 127.0.0.20 -ClientNetworkName STANDIN-VCLIENT1; " +
                "New-AvVirtualClient 127.0.0.50 255.0.0.0 var avexvss -GarladexServerIpAddress 127.0.0.20 -ClientNetworkName localhost; " +
                "New-AvVirtualClient 127.0.0.50 255.0.0.0 var avexvss 'Cluster Network 9'" + tail);

            // Three var paths fail: local, the share that already has cid.bin, and the path under
            // a file.
            Assert.Equal(3, Count(output, "error: Invalid var directory path. Please check the path is in SMB share and 'cid.bin' does not already exist.,"));
            Assert.Contains("error: Invalid Plugin,", output);
            // Both STANDIN-VCLIENT1 and localhost are refused as client network names.
            Assert.Equal(2, Count(output, "error: Invalid Client Network Name,"));
            // The refusal of Cluster Network 9 first lists the networks that exist, with two
            // spaces after the colon.
            Assert.Contains("Available Cluster Networks:  Cluster Network 1 Cluster Network 2", output);
            Assert.Contains("error: Invalid Cluster Network,", output);
            // No cluster group for the client was added to the run's state.
            Assert.DoesNotContain(run.State.Element("cluster").Elements("group"), g => (string)g.Attribute("name") == "Garladex backup cluster client for STANDIN-CLU");
        }

        private static int Count(string text, string part)
        {
            // Splitting on the part gives one more piece than there are non-overlapping matches.
            // For example, a,X,b splits into two pieces and counts 1, and text without the part
            // counts 0.
            return text.Split(new[] { part }, System.StringSplitOptions.None).Length - 1;
        }
    }
}
