namespace TierDeveloper.Web.UI.WebControls
{
    /// <summary>
    /// Summary description for StringFormatEnum.
    /// </summary>
    public enum StringFormatEnum
    {
        /// <summary>
        /// Zero, the default, is GenericDefault.
        /// </summary>
        GenericDefault,
        GenericTypographic
    }
}
