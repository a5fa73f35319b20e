/*
 * Exercises the helpers that keep a plug-in cmd file of flag lines in a fresh temporary folder:
 * adding flags, checking for one, reading a boolean or a proxy list, and removing flags. xUnit
 * builds a new instance for each test, and the constructor creates the folder before any helper
 * runs. Most calls pass the file name and the folder separately. A StringBuilder collects error
 * text, which the tests expect to stay empty unless a value is bad.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using RENRILIO.FENDABEX.Common;
using Xunit;

namespace RENRILIO.Tests.Library
{
    /// <summary>
    /// The plug-in cmd files: Utility adds, reads and removes the flags the workflows write.
    /// </summary>
    public class CmdFileTests
    {
        /// <summary>
        /// A random name under the temp path keeps the tests from sharing or finding each other's
        /// cmd files.
        /// </summary>
        private readonly string varDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public CmdFileTests()
        {
            Directory.CreateDirectory(varDir);
        }

        /// <summary>
        /// The full path the helpers build from the file name and varDir, read directly to check
        /// the file's lines.
        /// </summary>
        private string CmdPath { get { return Path.Combine(varDir, "avhypervvss.cmd"); } }

        [Fact]
        public void AddedFlagsAreWrittenOnceAndRemovedByName()
        {
            StringBuilder errors = new StringBuilder();
            Assert.True(Utility.AddFlagToCmdFile("--proxy", "avhypervvss.cmd", varDir, errors));
            Assert.True(Utility.AddFlagToCmdFile("--federated-type=CSV", "avhypervvss.cmd", varDir, errors));
            // With the trailing true, the flag is expected after two blank lines, as the assertion
            // below shows.
            Assert.True(Utility.AddFlagToCmdFile("--multi-proxy=node1,node2", "avhypervvss.cmd", varDir, errors, true));
            // Adding a flag that is already present leaves the file unchanged, so --proxy appears
            // only once.
            Assert.True(Utility.AddFlagToCmdFile("--proxy", "avhypervvss.cmd", varDir, errors));
            Assert.Equal(new[] { "--proxy", "--federated-type=CSV", "", "", "--multi-proxy=node1,node2" }, File.ReadAllLines(CmdPath));
            // This helper takes the whole path rather than a name and a folder, and a name ending
            // in = matches the line that carries a value.
            Assert.True(Utility.DoesFlagExistInCmdFile(CmdPath, "--multi-proxy="));

            // The match is the line's name before any "=", in any case; blank lines go too, a
            // flag whose name only starts with the one removed stays, and an emptied file is
            // deleted.
            Assert.True(Utility.RemoveFlagFromCmdFile("--MULTI-PROXY", "avhypervvss.cmd", varDir));
            // Nothing matches here, yet the call still reports true.
            Assert.True(Utility.RemoveFlagFromCmdFile("--federated", "avhypervvss.cmd", varDir));
            Assert.Equal(new[] { "--proxy", "--federated-type=CSV" }, File.ReadAllLines(CmdPath));
            // With the trailing =, the name matches the whole --federated-type line.
            Assert.True(Utility.RemoveFlagFromCmdFile("--federated-type=", "avhypervvss.cmd", varDir));
            Assert.True(Utility.RemoveFlagFromCmdFile("--proxy", "avhypervvss.cmd", varDir));
            Assert.False(File.Exists(CmdPath));
            // Removing a flag from a file that no longer exists reports false.
            Assert.False(Utility.RemoveFlagFromCmdFile("--proxy", "avhypervvss.cmd", varDir));
            Assert.Equal(string.Empty, errors.ToString());
        }

        [Fact]
        public void BooleanFlagsMatchStrictlyAndReadTheirValue()
        {
            StringBuilder errors = new StringBuilder();
            // Neither line gives a true value: a longer name does not count as the flag, and OFF
            // reads false, with nothing written to errors.
            File.WriteAllLines(CmdPath, new[] { "--change-csv-ownership-x", "--federated=OFF" });
            Assert.False(Utility.GetBooleanValueFromCmdFile("--change-csv-ownership", "avhypervvss.cmd", varDir, errors));
            Assert.False(Utility.GetBooleanValueFromCmdFile("--federated", "avhypervvss.cmd", varDir, errors));

            // A bare flag reads as true, and on is accepted in lower case.
            File.WriteAllLines(CmdPath, new[] { "--change-csv-ownership", "--federated=on", "--proxy=maybe" });
            Assert.True(Utility.GetBooleanValueFromCmdFile("--change-csv-ownership", "avhypervvss.cmd", varDir, errors));
            Assert.True(Utility.GetBooleanValueFromCmdFile("--federated", "avhypervvss.cmd", varDir, errors));
            Assert.Equal(string.Empty, errors.ToString());
            // An unrecognised value such as maybe gives false and appends its text to errors.
            Assert.False(Utility.GetBooleanValueFromCmdFile("--proxy", "avhypervvss.cmd", varDir, errors));
            Assert.Contains("Invalid boolean value 'maybe'", errors.ToString());
        }

        [Fact]
        public void MultiProxyListDropsAnnotations()
        {
            // Trimmed of spaces and angle-bracket notes, with the empty entry between the two
            // commas skipped, node1<primary>, node2,,node3 gives node1, node2, node3.
            File.WriteAllLines(CmdPath, new[] { "--proxy", "--multi-proxy=node1<primary>, node2,,node3" });
            List<string> proxies = Utility.GetMultiProxyFlagValueFromCmdFile("--multi-proxy=", "avhypervvss.cmd", varDir, new StringBuilder());
            Assert.Equal(new[] { "node1", "node2", "node3" }, proxies);

            File.Delete(CmdPath);
            // A missing file yields an empty list.
            Assert.Empty(Utility.GetMultiProxyFlagValueFromCmdFile("--multi-proxy=", "avhypervvss.cmd", varDir, new StringBuilder()));
        }
    }
}
