using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Management.Automation;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.Common
{
   /// <summary>
   /// Wraps Windows credential prompt, LogonUser and LSA calls that set a service account on
   /// cluster nodes and grant it the service logon right.
   /// </summary>
   internal static class UserAuthentication
    {
        /// <summary>
        /// Frees the buffer CredUIPromptForWindowsCredentials allocates for the packed credentials.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ole32.dll", EntryPoint = "CoTaskMemFree")]
        public static extern void CoTaskMemFree(IntPtr ptr);


        [DllImport("credui.dll", CharSet = CharSet.Auto)]
        private static extern bool CredUnPackAuthenticationBuffer(int dwFlags,
            IntPtr pAuthBuffer,
            uint cbAuthBuffer,
            StringBuilder pszUserName,
            ref int pcchMaxUserName,
            StringBuilder pszDomainName,
            ref int pcchMaxDomainame,
            StringBuilder pszPassword,
            ref int pcchMaxPassword);

        [DllImport("credui.dll", CharSet = CharSet.Auto)]
                private static extern int CredUIPromptForWindowsCredentials(
                        ref CredUiInfo notUsedHere,
                        int authError,
                        ref uint authPackage,
                        IntPtr InAuthBuffer,
                        uint InAuthBufferSize,
                        out IntPtr refOutAuthBuffer,
                        out uint refOutAuthBufferSize,
                        ref bool fSave,
                        int flags);

        /// <summary>
        /// cbSize must hold the marshalled size of this struct before the prompt call, which is why
        /// it is set from Marshal.SizeOf.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
                public struct CredUiInfo
                {
                        public int cbSize;
                        public IntPtr hwndParent;
                        public string pszMessageText;
                        public string pszCaptionText;
                        public IntPtr hbmBanner;
        }


        [DllImport("advapi32.dll")]
        private static extern bool LogonUser(string lpszUsername,
                                         string lpszDomain,
                                         string lpszPassword,
                                         int dwLogonType,
                                         int dwLogonProvider,
                                         out IntPtr phToken);

        /// <summary>
        /// Returns an NTSTATUS; zero means success, which AddPrivileges relies on.
        /// </summary>
        [DllImport("advapi32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint LsaAddAccountRights(
                IntPtr PolicyHandle,  IntPtr pSID,
                LSA_UNICODE_STRING[] UserRights,
                int CountOfRights);

        [DllImport("advapi32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 LsaLookupNames2(
            IntPtr PolicyHandle,
            UInt32 Flags,
            UInt32 Count,
            LSA_UNICODE_STRING[] Names,
            ref IntPtr ReferencedDomains,
            ref IntPtr Sids);

        /// <summary>
        /// Length and MaximumLength count bytes, not characters; InitLsaString fills them from the
        /// string length.
        /// </summary>
        [StructLayout(LayoutKind.Sequential,CharSet=CharSet.Unicode)]
                public struct LSA_UNICODE_STRING{
        public UInt16 Length;
                public UInt16 MaximumLength;
                [MarshalAs(UnmanagedType.LPWStr)]
                public string Buffer;

        }

        private enum Access : int
        {
               POLICY_READ=0x00020006,
               POLICY_ALL_ACCESS=0x000F0FFF,
               POLICY_EXECUTE=0x00020801,
               POLICY_WRITE=0x000207F8
        }

        [DllImport("advapi32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint LsaOpenPolicy(
        LSA_UNICODE_STRING[] SystemName,
        ref LSA_OBJECT_ATTRIBUTES ObjectAttributes,
        int AccessMask,
        out IntPtr PolicyHandle
        );

        /// <summary>
        /// Length must be set to the marshalled size; the other fields are set to zero because
        /// LsaOpenPolicy does not use them.
        /// </summary>
        public struct LSA_OBJECT_ATTRIBUTES
        {
                internal int Length;
                internal IntPtr RootDirectory;
                internal IntPtr ObjectName;
                internal int Attributes;
                internal IntPtr SecurityDescriptor;
                internal IntPtr SecurityQualityOfService;
         }

        public enum SidNameUse: int
        {
                User = 1,
                Group = 2,
                Domain = 3,
                Alias = 4,
                KnownGroup = 5,
                DeletedAccount = 6,
                Invalid = 7,
                Unknown = 8,
                Computer = 9
           }

        public struct LSA_TRANSLATED_SID2
        {
            public SidNameUse Use;
               public IntPtr Sid;
                public int DomainIndex;
                public UInt32 Flags;
        }

        [DllImport("advapi32")]
        internal static extern int LsaClose(IntPtr PolicyHandle);

        [DllImport("advapi32")]
        internal static extern int LsaFreeMemory(IntPtr Buffer);

        [DllImport("Kernel32.dll")]
        private extern static Boolean CloseHandle(IntPtr handle);

        /// <summary>
        /// Prompts for Windows credentials, validates them with LogonUser, configures the service
        /// on the given node to run as that user and grants the user the service logon right.
        /// </summary>
        /// <param name="nodename">user supplied host system name</param>
        /// <param name="svcname">service name to be configured with user info</param>
        /// <returns></returns>
        internal static bool ValidateUser(string nodename, string svcname )
        {
            bool status = false;

            // User name, domain and password each get their own length variable passed by ref,
            // starting from this size.
            int sizeofBuffer = 100;
            StringBuilder userName = new StringBuilder(sizeofBuffer);
            StringBuilder password = new StringBuilder(sizeofBuffer);
            StringBuilder domain = new StringBuilder(sizeofBuffer);

            CredUiInfo credUIinfo = new CredUiInfo();
            credUIinfo.pszCaptionText = "Please enter the credentials for " + nodename;
            credUIinfo.pszMessageText = "";
            // Must follow the text fields so the size reflects the full struct passed by
            // reference.
            credUIinfo.cbSize = Marshal.SizeOf(credUIinfo);


            uint authPackage = 0;
            IntPtr outCredBuffer;
            outCredBuffer = new IntPtr();
            uint outCredSize = 0;
            bool save = false;

            try
            {
                // Flag 16 limits the prompt to the named auth package; a nonzero result such as a
                // cancel skips all work and leaves status false.
                int result = CredUIPromptForWindowsCredentials(
                        ref credUIinfo,
                        0,
                        ref authPackage,
                        IntPtr.Zero, //InputBuffer
                        0,           //Input Buffer size
                        out outCredBuffer,
                        out outCredSize,
                        ref save,
                        16   /* Auth package only */ );
                
                if (result == 0)
                {
                    // Flag 1 asks for protected credentials to be unpacked into plain strings,
                    // limited to the 100 character buffers above.
                    int userNameSize = sizeofBuffer;
                    int domainSize = sizeofBuffer;
                    int passwordSize = sizeofBuffer;
                    if ( CredUnPackAuthenticationBuffer(
                            1,  // == CRED_PACK_PROTECTED_CREDENTIALS
                            outCredBuffer,
                            outCredSize,
                            userName,
                            ref userNameSize,
                            domain,
                            ref domainSize,
                            password,
                            ref passwordSize))
                    {
                        String uName = userName.ToString();
                        String domainName = domain.ToString();

                        //Split a domain qualified user name for the LogonUser API
                        if (uName.Contains("\\"))
                        {
                            int backSlashIndex = uName.IndexOf("\\");
                            domainName = uName.Substring(0, backSlashIndex);
                            uName = uName.Substring(backSlashIndex + 1, uName.Length - backSlashIndex - 1);
                        }

                        IntPtr token;

                        // Logon type 3 is a network logon with the default provider; it only
                        // checks the password and the token is closed right after use.
                        bool isLoggedIn = LogonUser(uName, domainName, password.ToString(), 3, 0, out token);
                        if ( isLoggedIn )
                        {
                            uName = domainName + "\\" + uName;
                            // The service is switched to the new account before the logon right is
                            // granted; if the grant fails, the service already uses the account.
                            new RENRILIO.FENDABEX.WMI.CIMv2.Cimv2DataProvider().ChangeServiceCredentials(nodename, svcname, uName, password.ToString());
                            CloseHandle(token);

                            //Grant the user the service logon rights
                            if (!(status = AddPrivileges(nodename, uName, "SeServiceLogonRight")))
                            {
                                Logging.LogCreate().Error(string.Format("Failed to assign privilege to user {0} ", uName));
                            }

                        }
                        else
                        {
                            Logging.LogCreate().Error(string.Format("Failed to authenticate user {0} ", uName));
                        }
                    }
                    else
                    {
                        Logging.LogCreate().Error(string.Format("Failed to perform authenticate operation"));
                    }
                }
            }
            catch(Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Failed to authenticate user on node {0} : Windows returned the following error {1}", nodename, ex.Message ));
            }
            finally
            {
                //Free up the allocations done 
                password.Clear();
                userName.Clear();           
                domain.Clear();
                // Freed even when the prompt failed, in which case the pointer is still zero.
                CoTaskMemFree(outCredBuffer);
            }
            return status;
        }

        /// <summary>
        /// Prompts for the Backup User's Windows credentials, validates them with LogonUser, configures the service
        /// on each of the given nodes to run as that user and grants the user the service logon right there.
        /// </summary>
        /// <param name="nodes">user supplied list of Hyper V nodes in the cluster</param>
        /// <param name="svcname">service name to be configured with user info</param>
        /// <returns></returns>
        internal static bool ValidateUser(string[] nodes, string svcname)
        {
            bool status = false;

            int sizeofBuffer = 100;
            StringBuilder userName = new StringBuilder(sizeofBuffer);
            StringBuilder password = new StringBuilder(sizeofBuffer);
            StringBuilder domain = new StringBuilder(sizeofBuffer);

            CredUiInfo credUIinfo = new CredUiInfo();
            credUIinfo.pszCaptionText = "Please enter the credentials for Backup User";
            credUIinfo.pszMessageText = "";
            credUIinfo.cbSize = Marshal.SizeOf(credUIinfo);


            uint authPackage = 0;
            IntPtr outCredBuffer;
            outCredBuffer = new IntPtr();
            uint outCredSize = 0;
            bool save = false;

            try
            {
                int result = CredUIPromptForWindowsCredentials(
                        ref credUIinfo,
                        0,
                        ref authPackage,
                        IntPtr.Zero, //InputBuffer
                        0,           //Input Buffer size
                        out outCredBuffer,
                        out outCredSize,
                        ref save,
                        16   /* Auth package only */ ); //Flags
                if (result == 0)
                {
                    int userNameSize = sizeofBuffer;
                    int domainSize = sizeofBuffer;
                    int passwordSize = sizeofBuffer;
                    if (CredUnPackAuthenticationBuffer(
                            1,  // == CRED_PACK_PROTECTED_CREDENTIALS
                            outCredBuffer,
                            outCredSize,
                            userName,
                            ref userNameSize,
                            domain,
                            ref domainSize,
                            password,
                            ref passwordSize))
                    {
                        String uName = userName.ToString();
                        String domainName = domain.ToString();

                        //Split a domain qualified user name for the LogonUser API
                        if (uName.Contains("\\"))
                        {
                            int backSlashIndex = uName.IndexOf("\\");
                            domainName = uName.Substring(0, backSlashIndex);
                            uName = uName.Substring(backSlashIndex + 1, uName.Length - backSlashIndex - 1);
                        }

                        IntPtr token;

                        bool isLoggedIn = LogonUser(uName, domainName, password.ToString(), 3, 0, out token);
                        if (isLoggedIn)
                        {
                            uName = domainName + "\\" + uName;
                            // status reports success only if every node was granted the right;
                            // each failure is also logged.
                            bool allGranted = true;
                            foreach (string nodename in nodes)
                            {
                                // An exception on one node stops the loop, leaving later nodes
                                // unchanged and the token handle open.
                                new RENRILIO.FENDABEX.WMI.CIMv2.Cimv2DataProvider().ChangeServiceCredentials(nodename, svcname, uName, password.ToString());

                                //Grant the user the service logon rights
                                if (!AddPrivileges(nodename, uName, "SeServiceLogonRight"))
                                {
                                    allGranted = false;
                                    Logging.LogCreate().Error(string.Format("Failed to assign privilege to user {0} on node {1} ", uName, nodename));
                                }

                            }
                            status = allGranted;
                            CloseHandle(token);
                        }
                        else
                        {
                            Logging.LogCreate().Error(string.Format("Failed to authenticate user {0} ", uName));
                        }
                    }
                    else
                    {
                        Logging.LogCreate().Error(string.Format("Failed to authenticate Backup User"));
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Failed to authenticate user on the nodes : Windows returned the following error {0}", ex.Message));
            }
            finally
            {
                //Free up the allocations done 
                password.Clear();
                userName.Clear();
                domain.Clear();
                CoTaskMemFree(outCredBuffer);
            }

            return status;
        }


        /// <summary>
        /// Opens the LSA policy on the named system with full access and grants one right to the
        /// account; a null system name returns false.
        /// </summary>
        internal static bool AddPrivileges(string systemname, string account, string privilege)
        {
            bool status = false;
            IntPtr lsaHandle = IntPtr.Zero;
            LSA_OBJECT_ATTRIBUTES objAttrib;
            objAttrib.RootDirectory = IntPtr.Zero;
            objAttrib.ObjectName = IntPtr.Zero;
            objAttrib.Attributes = 0;
            objAttrib.SecurityDescriptor = IntPtr.Zero;
            objAttrib.SecurityQualityOfService = IntPtr.Zero;
            objAttrib.Length = Marshal.SizeOf(typeof(LSA_OBJECT_ATTRIBUTES));
            lsaHandle = IntPtr.Zero;

            LSA_UNICODE_STRING[] sysName = null;
            if (systemname != null)
            {
                sysName = new LSA_UNICODE_STRING[1];
                sysName[0] = InitLsaString(systemname);
                // Needs rights to change policy on the target node; a nonzero NTSTATUS means the
                // handle was not opened.
                uint ret = LsaOpenPolicy(sysName, ref objAttrib, (int)Access.POLICY_ALL_ACCESS, out lsaHandle);

                if (ret == 0)
                {
                    // Then get the SID for the account name the priv is being granted to
                    IntPtr SID = GetSIDInformation(account, lsaHandle);

                    if (SID != IntPtr.Zero)
                    {
                        //Now grant the account the requested privilege
                        LSA_UNICODE_STRING[] lsaStr = new LSA_UNICODE_STRING[1];
                        lsaStr[0] = InitLsaString(privilege);
                        // Granting a right the account already has still reports success.
                        ret = LsaAddAccountRights(lsaHandle, SID, lsaStr, 1);
                        Marshal.FreeHGlobal(SID);
                        if (ret == 0)
                        {
                            status = true;                    
                        }
                        else
                        {
                            Logging.LogCreate().Error("Failed to assign privilege to the specified account name");
                        }
                    }
                    else
                    {
                        Logging.LogCreate().Error("Failed to get Security identifier for specified account name");
                    }
                }
                else
                {
                    Logging.LogCreate().Error("Failed to open an handle for the Policy  object");
                }
            }
            else
            {
                Logging.LogCreate().Error("Invalid User name ");
            }

            return status;
        }

        /// <summary>
        /// Looks up one account on the policy's system and returns its SID pointer, or zero if the
        /// lookup fails.
        /// </summary>
        internal static IntPtr GetSIDInformation(string account, IntPtr lsaHandle)
        {
            LSA_UNICODE_STRING[] names = new LSA_UNICODE_STRING[1];
            LSA_TRANSLATED_SID2 lts;
            IntPtr tsids = IntPtr.Zero;
            IntPtr tdom = IntPtr.Zero;

            //We say that the buffer is a string create a LSA_UNICODE_STRING and use that as buffer
            names[0] = InitLsaString(account);
            lts.Sid = IntPtr.Zero;

            // Second param= 0 -> The function can only succeed if both the system and the account are
            // available. If only some of the names were looked up, then an error is returned and the sids
            // and domains parameters are set to NULL.
            int ret = LsaLookupNames2(lsaHandle, 0, 1, names, ref tdom, ref tsids);
            if (ret != 0)
            {
                Logging.LogCreate().Error("LsaLookupNAmes returned non zero val = " + ret);
                return IntPtr.Zero;
            }

            // Note:- In this example here, there is a single name being looked up in the text
            // domain. If lookup is done for multiple names a structure of type LSA_TRANSLATED_SID2
            // needs to be created with an array of the size of # of names
            lts = (LSA_TRANSLATED_SID2)Marshal.PtrToStructure(tsids, typeof(LSA_TRANSLATED_SID2));

            // The SID is copied out of tsids before it is freed; the caller releases the copy with
            // Marshal.FreeHGlobal. A SID is 8 bytes and 4 more for each sub-authority, whose
            // count is its second byte.
            byte[] sidBytes = new byte[8 + 4 * Marshal.ReadByte(lts.Sid, 1)];
            Marshal.Copy(lts.Sid, sidBytes, 0, sidBytes.Length);
            IntPtr sidCopy = Marshal.AllocHGlobal(sidBytes.Length);
            Marshal.Copy(sidBytes, 0, sidCopy, sidBytes.Length);
            LsaFreeMemory(tsids);
            LsaFreeMemory(tdom);
            return sidCopy;

        }

        /// <summary>
        /// Sets up the LSA_UNICODE_STRING structure used to specify user rights.
        /// Refer structure LSA_UNICODE_STRING defined earlier. This structure
        /// is used to pass the privilege strings.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        internal static LSA_UNICODE_STRING InitLsaString(string s)
        {
            LSA_UNICODE_STRING lsaString;
            lsaString = new LSA_UNICODE_STRING();
            lsaString.Buffer = s;
            // Lengths are in bytes; "SeServiceLogonRight" has 19 characters, so Length is 38 and
            // MaximumLength 40. Strings over 32767 characters overflow UInt16.
            lsaString.Length = (UInt16)(s.Length * UnicodeEncoding.CharSize);
            lsaString.MaximumLength = (UInt16)(lsaString.Length + UnicodeEncoding.CharSize);
            return lsaString;
        }

    }
}
