/*
 * Four property editor kinds used within the dialogs namespace.
 */
namespace TierDeveloper.Web.UI.Dialogs
{
    internal enum PropertyEditorType
    {
        Validator,
        TargetForm,
        BulkMethod,
        ListControl,
    }
}
