namespace TierDeveloper.Web.UI.WebControls
{
    /// <summary>
    /// Summary description for GradientShape.
    /// </summary>
    public enum GradientShape
    {
        // This is just a regular gradient
        Regular,
        // This is a triangular gradient
        Triangular,
        // This is a sigma bell shaped gradient
        SigmaBell,
        // This is a blend gradient
        Blend,
        // This is a color blend gradient
        ColorBlend
    }
}
