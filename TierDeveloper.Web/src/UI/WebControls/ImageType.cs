namespace TierDeveloper.Web.UI.WebControls
{
    /// Summary description for ImageType.
    public enum ImageType
    {
        /// <summary>
        /// Gif is zero, so it is the default value of this enum.
        /// </summary>
        Gif,
        Jpeg
    }
}
