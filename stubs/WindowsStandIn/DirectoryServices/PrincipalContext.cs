// Stand-in for Active Directory (System.DirectoryServices.AccountManagement.PrincipalContext) on
// Linux: a domain's accounts are the state's <account domain= name= password= /> elements of that
// domain (see README.md, "Stand-ins").
using System.Linq;
using WindowsStandIn;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType { Domain = 1 }

    public class PrincipalContext
    {
        private readonly string name;

        public PrincipalContext(ContextType contextType, string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Whether the context's domain has an account of that name with that password.
        /// </summary>
        public bool ValidateCredentials(string userName, string password)
        {
            return StandInState.Root.Elements("account").Any(a => StandInState.Same(a.Attr("domain"), name) && StandInState.Same(a.Attr("name"), userName) && a.Attr("password") == password);
        }
    }
}
