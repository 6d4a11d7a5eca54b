using System;

namespace TierDeveloper.Web.UI.WebControls
{
    /// Summary description for ImageListDrawStateConstants.
    [Flags()]
    public enum ImageListDrawStateConstants
    {
        /// <summary>
        /// Normal is zero, so it cannot be tested with a flag check; compare for equality instead.
        /// </summary>
        ILS_NORMAL = 0x00000,
        ILS_GLOW = 0x00001,     // The glow effect is used (for DEFAULT)
        ILS_SHADOW = 0x00002,   // The shadow effect is used (for DEFAULT)
        ILS_SATURATE = 0x00004, // The saturate effect is used (for DEFAULT)
        /// <summary>
        /// Each effect is a separate bit; Glow | Alpha gives 0x00009.
        /// </summary>
        ILS_ALPHA = 0x00008     // The color is blended with the image
    }
}
