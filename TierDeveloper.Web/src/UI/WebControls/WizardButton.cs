/*
 * Wizard button flags; each is its own bit, so OR combines them.
 */
using System;

namespace TierDeveloper.Web.UI.WebControls
{
    [Flags]
    public enum WizardButton
    {
        Back = 0x0001,
        Next = 0x0002,
        Finish = 0x0004,
        DisabledFinish = 0x0008
    }
}
