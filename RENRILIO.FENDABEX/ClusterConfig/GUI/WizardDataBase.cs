/*
 * Base for wizard data whose defaults come from an overridable hook, which runs on default
 * construction and again on reset but not when copying.
 */
using System.Windows.Forms;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal abstract class WizardDataBase
    {
        internal WizardDataBase()
        {
            // A subclass override runs here before the subclass constructor body does.
            SetUpDefaultValues();
        }

        internal WizardDataBase(WizardDataBase rhs)
        {
        }

        internal virtual void ResetDefaultValues()
        {
            SetUpDefaultValues();
        }

        protected virtual void SetUpDefaultValues()
        {
        }
    }
}
