/*
 * Tests the page-list providers directly, without a wizard form. The constructor turns on test
 * mode, clears PageManager's static instance through reflection and loads the sample cluster data.
 * Each test sets the OS through the private static osVersion field, sets the options on the data,
 * builds the provider for the plug-in and lets it branch. It then compares the resulting page type
 * names with the expected list. Dispose puts the OS back to Unknown and resets the switches.
 */
using System;
using System.Linq;
using System.Reflection;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using RENRILIO.FENDABEX.Common;
using Xunit;

namespace RENRILIO.Tests.Wizard
{
    /// <summary>
    /// The branching rules of the page lists: leaving the PlugIns page with no plug-in
    /// keeps the intro list (each plug-in's hand-over is walked in InstallFlowTests), and leaving
    /// a branching page picks the provider's list for the option, the OS and the client type.
    /// </summary>
    [Collection("Wizard")]
    public class PageListTests : IDisposable
    {
        private readonly ClusterConfigWizardData data;

        public PageListTests()
        {
            // Creates a logger only when none exists yet, so one made by an earlier test is
            // reused.
            Program.Logger = Program.Logger ?? Logging.LogCreate();
            ClusterConfigWizard.USE_TEST_DATA = true;
            // A page manager with no wizard: the lists are only read.
            typeof(PageManager).GetField("pageManagerInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            data = new ClusterConfigWizardData();
            // Runs after USE_TEST_DATA is set, so ClusterNodes is filled from the sample data.
            data.RetrieveInitialClusterInformation();
        }

        public void Dispose()
        {
            Os(ClusterConfigWizard.OSVersionType.Unknown);
            WizardCollection.ResetSwitches();
        }

        private static void Os(ClusterConfigWizard.OSVersionType os)
        {
            typeof(ClusterConfigWizard).GetField("osVersion", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, os);
        }

        [Fact]
        public void LeavingThePlugInsPageWithNoPlugInKeepsTheIntroProvider()
        {
            Os(ClusterConfigWizard.OSVersionType.Win2016);
            data.SetPlugInType(PlugIn.PlugInTypes.Unknown);

            // Index 1 is the PlugIns page, after Welcome at 0; with an Unknown plug-in type, Next
            // there leads back to the intro provider.
            Assert.Equal("PageListProviderIntro", new PageListProviderIntro(data).GetNewPageListProviderType(1, WizardButtons.Next).Name);
        }

        /// <summary>
        /// The columns are: the OS, the plug-in type, the option (InstallIPLess means Install with
        /// the IP-less flag), the virtual client type, the config selection, the count of nodes
        /// given a preferred proxy, and the pages expected after Welcome and PlugIns.
        /// </summary>
        [Theory]
        [InlineData("Win2008R2", "FailoverFileServer", "Display", "Failover", "Unknown", 0, "Nodes ConfigOptions Summary")]
        [InlineData("Win2012R2", "ProxyFileServer", "Install", "ProxyPhysical", "Unknown", 2, "ConfigOptions Prerequisites VirtualClientSettings ServerSettings ClientSettings Summary Progress Result")]
        [InlineData("Win2008R2", "HyperV", "Install", "Federated", "Unknown", 0, "Nodes ConfigOptions Prerequisites VirtualClientSettings ServerSettings ClientSettings Summary Progress Result")]
        [InlineData("Win2012R2", "HyperV", "Install", "ProxyPhysical", "Unknown", 1, "Nodes ConfigOptions ProxyNodes Prerequisites Summary Progress Result")]
        [InlineData("Win2012R2", "HyperV", "Uninstall", "ProxyPhysical", "Unknown", 1, "Nodes ConfigOptions Prerequisites Summary Progress Result")]
        [InlineData("Win2016", "HyperV", "Add", "Federated", "RCT", 1, "Nodes ConfigSelection ProxyNodes Prerequisites Summary Progress Result")]
        [InlineData("Win2016", "HyperV", "Unknown", "ProxyPhysical", "Traditional", 1, "Nodes ConfigSelection ConfigOptions")]
        [InlineData("Win2016", "HyperV", "Install", "Federated", "Traditional", 1, "Nodes ConfigSelection ConfigOptions Prerequisites VirtualClientSettings ServerSettings ClientSettings Summary Progress Result")]
        [InlineData("Win2016", "ExchangeDAG", "InstallIPLess", "Federated", "Unknown", 0, "Nodes ConfigOptions Prerequisites ProxyForDAGSelection Summary Progress Result")]
        [InlineData("Win2016", "SQL", "Uninstall", "Failover", "Unknown", 0, "Nodes ConfigOptions Prerequisites SqlAlwaysonSettings Summary Progress Result")]
        public void LeavingABranchingPagePicksTheListForTheOptionAndOs(string os, string plugIn, string option, string client, string selection, int proxies, string pages)
        {
            Os((ClusterConfigWizard.OSVersionType)Enum.Parse(typeof(ClusterConfigWizard.OSVersionType), os));
            data.SetPlugInType((PlugIn.PlugInTypes)Enum.Parse(typeof(PlugIn.PlugInTypes), plugIn));
            data.IsIpLessClusterConfiguration = option == "InstallIPLess";
            // For example, "InstallIPLess" sets IsIpLessClusterConfiguration to true and the
            // option to Install.
            data.ClusterConfigOption = (ClusterConfigWizard.ClusterConfigOptions)Enum.Parse(typeof(ClusterConfigWizard.ClusterConfigOptions), option.Replace("IPLess", string.Empty));
            data.VirtualClientType = (ClusterConfigWizard.VirtualClientTypes)Enum.Parse(typeof(ClusterConfigWizard.VirtualClientTypes), client);
            data.ConfigSelection = (ClusterConfigWizard.ConfigSelection)Enum.Parse(typeof(ClusterConfigWizard.ConfigSelection), selection);
            for (int i = 0; i < data.ClusterNodes.Count; i++)
            {
                // With proxies = 1, node 0 gets preferred index 0 and every later node gets -1.
                data.ClusterNodes[i].PreferredProxyIndex = i < proxies ? i : -1;
            }

            // The plug-in type is mapped to its provider class, and the data is passed to that
            // class's constructor.
            PageListProviderBase provider = (PageListProviderBase)Activator.CreateInstance(PageListProviderPlugInsBase.GetAssociatedPageListProviderType(data.CurrentPlugInType), data);
            // Next on the last branching page of the list the provider starts with.
            int branch = provider.WizardPages.FindLastIndex(page => page.IsBranchingPage);
            provider.DoNext(branch);

            // Entries with no PageType are skipped, and the remaining names lose their WizardPage
            // prefix, as in InstallFlowTests.
            Assert.Equal("Welcome PlugIns " + pages, string.Join(" ", provider.WizardPages.Where(page => page.PageType != null).Select(page => page.PageType.Name.Replace("WizardPage", string.Empty))));
        }
    }
}
