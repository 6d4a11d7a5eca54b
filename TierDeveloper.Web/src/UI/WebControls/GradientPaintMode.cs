namespace TierDeveloper.Web.UI.WebControls
{
    /// <summary>
    /// Summary description for GradientPaintMode.
    /// </summary>
    public enum GradientPaintMode
    {
        // Define the gradient with mouse points
        MousePoints,
        // Define the gradient with an angle
        Angle,
        /// <summary>
        /// Has no comment of its own, unlike the two modes above it.
        /// </summary>
        LinearGradientMode
    }
}
