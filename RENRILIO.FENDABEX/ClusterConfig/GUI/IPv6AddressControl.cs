using System;
using System.Windows.Forms;
using System.Net;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Text box whose contents pass only as an IPv6 address.
    /// </summary>
    class IPv6AddressControl : TextBox
    {
        public IPv6AddressControl()
        {
        }

        /// <summary>
        /// Check to see if the IP in the Text box is a valid IP for IPv6.
        /// </summary>
        /// <returns>Boolean value of  True if it is, else False.</returns>
        internal bool IsIPValid()
        {
            bool bRET = false;

            string RealIP = this.Text;

            try
            {
                IPAddress address;
                // TryParse reports bad text without throwing; IPv4 text parses but is rejected by
                // the address-family check below.
                if (IPAddress.TryParse(RealIP, out address))
                {
                    if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    {
                        bRET = true;
                    }
                }
            }
            catch (Exception)
            {
                Program.Logger.Error("Unable to parse the IP address field of '" + RealIP + "' as a valid IP.");
                bRET = false;
            }

            return bRET;
        }

    }
}
