// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// Icon size choices: largeIcons 0, smallIcons 1, extraLargeIcons 2.
    /// </summary>
    public enum SysImageListSize
    {
        largeIcons,
        smallIcons,
        extraLargeIcons
    }
}
