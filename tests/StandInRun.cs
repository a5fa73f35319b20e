using System;
using System.IO;
using System.Xml.Linq;

namespace RENRILIO.Tests
{
    /// <summary>
    /// A run on a fresh copy of a sample stand-in state (stubs/state/cluster.xml, or another file
    /// beside it) in a folder of its own, named in WINDOWS_STANDIN_STATE. The tests that use it
    /// share one collection, so that one of them runs at a time.
    /// </summary>
    internal sealed class StandInRun
    {
        internal const string Collection = "Stand-in state";

        internal StandInRun(string sample = "cluster.xml")
        {
            Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Folder);
            StatePath = Path.Combine(Folder, "cluster.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "state", sample), StatePath);
            Environment.SetEnvironmentVariable("WINDOWS_STANDIN_STATE", StatePath);
        }

        internal string Folder { get; }

        internal string StatePath { get; }

        /// <summary>
        /// The state file as the stand-ins left it.
        /// </summary>
        internal XElement State { get { return XDocument.Load(StatePath).Root; } }
    }
}
