// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// Two page kinds: DomainObjectPage = 0 and PersistentObjectPage = 1.
    /// </summary>
    public enum PageType
    {
        DomainObjectPage,
        PersistentObjectPage,
    }
}
