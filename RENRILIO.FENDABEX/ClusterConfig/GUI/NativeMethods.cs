using System.Runtime.InteropServices;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Path checks of the Windows shell (shlwapi.dll), used on the var and sys folders the user
    /// enters.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// True for a UNC path such as \\server\share\var.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool PathIsUNC(string pszPath);

        /// <summary>
        /// True for a UNC path, or a drive letter mapped to a network share.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool PathIsNetworkPath(string pszPath);
    }
}
