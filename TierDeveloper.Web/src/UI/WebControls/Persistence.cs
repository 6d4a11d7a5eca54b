/*
 * Two storage choices; Cache is zero, so it is the default.
 */
namespace TierDeveloper.Web.UI.WebControls
{
    public enum Persistence 
    {
        Cache,
        Session
    }
}
