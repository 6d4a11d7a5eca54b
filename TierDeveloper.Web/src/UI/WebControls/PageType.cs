/*
 * Two page kinds; DomainObjectPage is zero, the default enum value.
 */
namespace TierDeveloper.Web.UI.WebControls
{
    public enum PageType
    {
        DomainObjectPage, 
        PersistentObjectPage
    }
}
