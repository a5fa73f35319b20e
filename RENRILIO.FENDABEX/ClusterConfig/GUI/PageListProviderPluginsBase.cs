/*
 * Shared base for the plug-in specific page list providers. It turns the plug-in type chosen in
 * the wizard data into the provider Type the wizard should switch to. It also gives derived
 * providers a count of nodes marked as preferred proxies. The switch only happens when
 * DoProvidersNeedSwitching reports true; the base version returns false, so without an override
 * GetNewPageListProviderType returns null.
 */
using System;
using RENRILIO.FENDABEX.ClusterConfig.GUI;



namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal abstract class PageListProviderPlugInsBase : PageListProviderBase
    {
        public PageListProviderPlugInsBase(WizardDataBase wizData)
            : base (wizData)
        {
        }

        /// <summary>
        /// This function returns the new provider class type and is used if the old provider class needs to change.
        /// If no change is needed, just return null;
        /// </summary>
        internal override Type GetNewPageListProviderType(int currPageIndex, WizardButtons generatingButton)
        {
            Type res = null;

            // WizardData must be a ClusterConfigWizardData, or the cast below throws
            // InvalidCastException. A null result means no provider change is needed.
            if (DoProvidersNeedSwitching(currPageIndex, generatingButton))
            {
                // get the plug-incategory from the data
                PlugIn.PlugInTypes pluginType = ((ClusterConfigWizardData)WizardData).CurrentPlugInType;

                // get the associated provider class
                res = GetAssociatedPageListProviderType(pluginType);
            }

            return res;
        }

        /// <summary>
        /// Static lookup from plug-in type to provider type. Unknown sends the wizard back to the
        /// intro provider, and any value not listed leaves the result null, meaning no switch.
        /// </summary>
        internal static Type GetAssociatedPageListProviderType(PlugIn.PlugInTypes plugInType)
        {
            Type resType = null;

            switch (plugInType)
            {
                case PlugIn.PlugInTypes.FailoverFileServer:
                    resType = typeof(PageListProviderFileSystem);
                    break;

                case PlugIn.PlugInTypes.ProxyFileServer:
                    resType = typeof(PageListProviderProxyFileServer);
                    break;

                case PlugIn.PlugInTypes.HyperV:
                    resType = typeof(PageListProviderHyperV);
                    break;

                case PlugIn.PlugInTypes.ExchangeDAG:
                    resType = typeof(PageListProviderExchDAG);
                    break;

                case PlugIn.PlugInTypes.SQLAlwaysOn:
                    resType = typeof(PageListProviderSQLAlwaysOn);
                    break;

                case PlugIn.PlugInTypes.SQL:
                    resType = typeof(PageListProviderSQL);
                    break;

                case PlugIn.PlugInTypes.SAP:
                    resType = typeof(PageListProviderSAP);
                    break;

                case PlugIn.PlugInTypes.SharePoint:
                    resType = typeof(PageListProviderSharePoint);
                    break;

                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    resType = typeof(PageListProviderSharePointAlwaysOn);
                    break;

                case PlugIn.PlugInTypes.Lotus:
                    resType = typeof(PageListProviderLotus);
                    break;

                case PlugIn.PlugInTypes.Oracle:
                    resType = typeof(PageListProviderOracle);
                    break;

                case PlugIn.PlugInTypes.Unknown:
                    resType = typeof(PageListProviderIntro);
                    break;
            }

            return resType;
        }

        /// <summary>
        /// Counts cluster nodes whose PreferredProxyIndex is zero or more and returns true only
        /// when that count is more than one. Indexes 0, -1 and 2 give two selected nodes, so the
        /// result is true; an empty node list gives false.
        /// </summary>
        protected bool AreMultipleProxyNodesSelected()
        {
            bool res = false;
            int numSelectedProxyNodes = 0;

            foreach (ClusterNode node in ((ClusterConfigWizardData)WizardData).ClusterNodes)
            {
                if (node.PreferredProxyIndex >= 0)
                {
                    numSelectedProxyNodes++;
                }
            }
            res = (numSelectedProxyNodes > 1) ? true : false;

            return res;
        }
    }
}
