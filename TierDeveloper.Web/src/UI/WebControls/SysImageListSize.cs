namespace TierDeveloper.Web.UI.WebControls
{
    /// Summary description for SysImageListSize.
    public enum SysImageListSize
    {
        /// <summary>
        /// Large icons are zero, so they are the default size.
        /// </summary>
        largeIcons,
        smallIcons,
        extraLargeIcons
    }
}
