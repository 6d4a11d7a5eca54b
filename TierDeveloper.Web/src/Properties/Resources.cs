using System.Drawing;

namespace TierDeveloper.Web.Properties
{
    /// <summary>
    /// The images the design-time dialogs put on their buttons. The first commit ships no image
    /// files, so each is a blank 16x16 placeholder.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap up_icon { get { return Blank(); } }

        internal static Bitmap down_icon { get { return Blank(); } }

        internal static Bitmap delete_icon { get { return Blank(); } }

        internal static Bitmap naming_conventions_icon { get { return Blank(); } }
    }
}
