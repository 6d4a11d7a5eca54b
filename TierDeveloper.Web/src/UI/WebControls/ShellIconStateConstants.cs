/*
 * Flag bits combined with OR; each non-Normal value is its own bit, and Normal is zero, so test it
 * by equality.
 */
using System;

namespace TierDeveloper.Web.UI.WebControls
{
    /// Summary description for ShellIconStateConstants.
    [Flags()]
    public enum ShellIconStateConstants
    {
        ShellIconStateNormal = 0,
        ShellIconStateLinkOverlay = 0x8000,
        ShellIconStateSelected = 0x10000,
        ShellIconStateOpen = 0x0002,
        ShellIconAddOverlays = 0x000000020
    }
}
