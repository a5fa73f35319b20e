/*
 * Runs ClusterPSInterface's cluster calls on the sample cluster. Failed creates and dependency
 * changes come back as false instead of throwing, and each Get call fills its out collection with
 * the matching objects. An empty or null name reads every node, network or interface, while a
 * cluster name that matches nothing gives an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using RENRILIO.FENDABEX.PowerShell.FailOverClusters;
using Xunit;

namespace RENRILIO.Tests.Library
{
    /// <summary>
    /// ClusterPSInterface on the sample cluster: its errors reach the caller, and its reads.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class ClusterPSInterfaceTests
    {
        private readonly StandInRun run = new StandInRun();

        /// <summary>
        /// Reads each object's Name property, keeping the order the call returned them in.
        /// </summary>
        private static List<string> Names(Collection<PSObject> objects)
        {
            return objects.Select(o => o.Properties["Name"].Value.ToString()).ToList();
        }

        [Fact]
        public void ClusterErrorsReachTheCallerAsFalse()
        {
            ClusterPSInterface cluster = new ClusterPSInterface();
            Assert.False(cluster.SetClusterResourceDependency("No such resource", "Cluster IP Address", ""));
            Assert.False(cluster.CreateClusterResource("", "Any resource", "IP Address", "No such group"));
            Assert.False(cluster.CreateClusterGroup("STANDIN-NOSUCHCLU", "Any group"));
            // An empty cluster name with a group name the sample already uses also gives false.
            Assert.False(cluster.CreateClusterGroup("", "STANDIN-FS"));
        }

        [Fact]
        public void ReadsTheClusterByItsNameOrThisNode()
        {
            ClusterPSInterface cluster = new ClusterPSInterface();
            Collection<PSObject> found;
            cluster.GetClusterConfig("STANDIN-CLU", out found);
            Assert.Equal(@"C:\ClusterStorage", found.Single().Properties["SharedVolumesRoot"].Value);
            cluster.GetClusterConfig("STANDIN-NOSUCHCLU", out found);
            Assert.Empty(found);
            cluster.GetClusterNode("", out found);
            // The machine running the tests is listed first, ahead of the sample's second node,
            // and the check depends on that order.
            Assert.Equal(new[] { Environment.MachineName, "STANDIN-NODE2" }, Names(found));
            cluster.GetClusterNetwork(null, out found);
            Assert.Equal(new[] { "Cluster Network 1", "Cluster Network 2" }, Names(found));
            cluster.GetClusterNetworkInterface("", out found);
            Assert.Equal(4, found.Count);
        }
    }
}
