/*
 * Declares wizard buttons as powers of two, so they combine, for example Back | Next = 3.
 */
namespace TierDeveloper.Windows.Forms
{
    using System;
    using System.Windows.Forms;

    [Flags()]
    public enum WizardButton
    {
        Back = 1,
        Next = 2,
        Finish = 4,
        DisabledFinish = 8,
    }
}
