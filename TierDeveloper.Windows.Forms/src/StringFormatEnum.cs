// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// Names match the two stock System.Drawing StringFormat presets; values 0 and 1.
    /// </summary>
    public enum StringFormatEnum
    {
        GenericDefault,
        GenericTypographic,
    }
}
