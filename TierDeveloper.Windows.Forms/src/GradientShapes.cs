// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Gradient falloff choices, numbered 0 to 4.
    /// </summary>
    public enum GradientShape
    {
        Regular,
        Triangular,
        SigmaBell,
        Blend,
        ColorBlend,
    }

    /// <summary>
    /// Chooses how a gradient's direction is specified.
    /// </summary>
    public enum GradientPaintMode
    {
        MousePoints,
        Angle,
        LinearGradientMode,
    }
}
