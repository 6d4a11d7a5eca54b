// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// Outcome of a command run: Success is 0, Failure is 1.
    /// </summary>
    public enum eExecution
    {
        Success,
        Failure,
    }

    /// <summary>
    /// ListItemTypeEditor branches on PersistenceMethod when choosing a method definition.
    /// </summary>
    public enum eTargetType
    {
        Form,
        PersistenceMethod,
        ListControl,
        SameForm,
        ClearForm,
        None,
    }
}
