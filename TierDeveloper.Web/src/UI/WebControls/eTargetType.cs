/*
 * Target kinds; Url aliases Form at zero, so both compare equal.
 */
namespace TierDeveloper.Web.UI.WebControls
{
    public enum eTargetType
    {
        Form,
        PersistenceMethod,
        ListControl,
        ClearForm,
        None,
        Url = Form
    }
}
