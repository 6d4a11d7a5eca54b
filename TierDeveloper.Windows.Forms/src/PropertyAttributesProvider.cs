// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// Callback that receives a PropertyAttributes instance and returns nothing.
    /// </summary>
    public delegate void PropertyAttributesProvider(PropertyAttributes propertyAttributes);
}
