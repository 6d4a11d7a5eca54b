// TierDeveloper
namespace TierDeveloper.Windows.Forms.Dialogs
{
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using TierDeveloper.Windows.Forms;
    using TierDeveloper.Windows.Forms.Validators;

    /// <summary>
    /// Selects which kind of item an editor handles; the members are implicitly numbered 0 to 3 in
    /// order.
    /// </summary>
    internal enum PropertyEditorType
    {
        Validator,
        ListControl,
        BulkControl,
        TargetForm,
    }
}
