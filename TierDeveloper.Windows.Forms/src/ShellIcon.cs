// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Image-list drawing flags that combine with bitwise OR, for example ILD_TRANSPARENT |
    /// ILD_SCALE = 0x2001. ILD_NORMAL is zero, so it adds no bit, and a flag test against it always
    /// succeeds.
    /// </summary>
    [Flags]
    public enum ImageListDrawItemConstants
    {
        ILD_NORMAL = 0x00000000,
        ILD_TRANSPARENT = 0x00000001,
        ILD_BLEND25 = 0x00000002,
        ILD_SELECTED = 0x00000004,
        /// <summary>
        /// ILD_MASK jumps to 0x10; this enum does not use 0x8.
        /// </summary>
        ILD_MASK = 0x00000010,
        ILD_IMAGE = 0x00000020,
        ILD_ROP = 0x00000040,
        /// <summary>
        /// The upper flags sit at 0x1000 to 0x4000, clear of the low bits, so they combine freely
        /// with them.
        /// </summary>
        ILD_PRESERVEALPHA = 0x00001000,     // This preserves the alpha channel in dest
        ILD_SCALE = 0x00002000,     // Causes the image to be scaled to cx, cy instead of clipped
        ILD_DPISCALE = 0x00004000      // Scale the image to the current DPI of the display
    }

    /// <summary>
    /// Draw-state effects take one bit each, from 0x1 to 0x8, so several can be ORed together;
    /// ILS_NORMAL is zero.
    /// </summary>
    [Flags]
    public enum ImageListDrawStateConstants
    {
        ILS_NORMAL = (0x00000000),
        ILS_GLOW = (0x00000001), //The color for the glow effect is passed to the IImageList::Draw method in the crEffect member of IMAGELISTDRAWPARAMS.
        ILS_SHADOW = (0x00000002), //The color for the shadow effect is passed to the IImageList::Draw method in the crEffect member of IMAGELISTDRAWPARAMS.
        ILS_SATURATE = (0x00000004), // The icon is to be saturated by the amount specified in dwRop. 
        ILS_ALPHA = (0x00000008), //The alpha channel is to be blended. The alpha value is specified in the bits 31 through 24 of dwRop.
    }

    /// <summary>Values that represent the attributes of a returned Shell Icon.</summary>
    [Flags]
    public enum ShellIconStateConstants
    {
        /// <summary>Normal (no flags)</summary>
        ShellIconStateNormal = 0,
        /// <summary>Shortcut Icon</summary>
        ShellIconStateLinkOverlay = 0x8000,
        /// <summary>Selected Icon</summary>
        ShellIconStateSelected = 0x10000,
        /// <summary>Open Icon</summary>
        ShellIconStateOpen = 0x0002,
        /// <summary>Add shortcut icon overlays to the icon corners</summary>
        ShellIconAddOverlays = 0x000000020
    }
}
