/*
 * Parameter sources; eCurrentObject and eFormPostBack both alias eDomainObject at zero, so all
 * three compare equal.
 */
namespace TierDeveloper.Web.UI.WebControls
{
    public enum ParameterType
    {
        eDomainObject,
        eFromControl,
        eHardCoded,
        eListControl,
        eFromFunction,
        eCurrentObject = eDomainObject,
        eFormPostBack = eDomainObject
    }
}
