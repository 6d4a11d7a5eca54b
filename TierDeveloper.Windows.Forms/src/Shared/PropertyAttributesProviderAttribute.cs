using System;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// Names the public method of the owning object that is given the property's
    /// PropertyAttributes before the property is shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyAttributesProviderAttribute : Attribute
    {
        private string propertyAttributesProviderName;

        public PropertyAttributesProviderAttribute(string propertyAttributesProviderName)
        {
            this.propertyAttributesProviderName = propertyAttributesProviderName;
        }

        public System.Reflection.MethodInfo GetPropertyAttributesProvider(object target)
        {
            return target.GetType().GetMethod(propertyAttributesProviderName);
        }

        public string Name
        {
            get { return propertyAttributesProviderName; }
        }
    }
}
