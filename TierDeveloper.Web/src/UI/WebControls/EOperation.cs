/*
 * Data operations; Read aliases Load, so both share value zero.
 */
namespace TierDeveloper.Web.UI.WebControls
{
    public enum EOperation
    {
        Load,
        Insert,
        Update,
        Delete,
        Save,
        Custom,
        Read = Load
    }
}
