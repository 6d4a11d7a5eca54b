/*
 * Declares operation codes with explicit int values 0 to 5, so the numbers stay fixed if members
 * move.
 */
namespace TierDeveloper.Windows.Forms
{
    using System.Windows.Forms;
    using TierDeveloper.Windows.Forms.Validators;

    public enum EOperation : int
    {
        Load = 0,
        Insert = 1,
        Update = 2,
        Delete = 3,
        Save = 4,
        Custom = 5,
    }
}
