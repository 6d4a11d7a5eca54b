using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// Expands an object in the property grid, letting the object's provider methods (named by
    /// PropertyAttributesProviderAttribute) rename, recategorize, hide and order each property.
    /// </summary>
    public class PropertiesDeluxeTypeConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            List<PropertyDescriptor> shown = new List<PropertyDescriptor>();
            List<int> orders = new List<int>();
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(value, attributes))
            {
                PropertyAttributesProviderAttribute provider = (PropertyAttributesProviderAttribute)pd.Attributes[typeof(PropertyAttributesProviderAttribute)];
                System.Reflection.MethodInfo method = provider != null ? provider.GetPropertyAttributesProvider(value) : null;
                // The provider's parameter may be a subclass (the Web part's name for this class).
                PropertyAttributes pa = method != null
                    ? (PropertyAttributes)Activator.CreateInstance(method.GetParameters()[0].ParameterType)
                    : new PropertyAttributes();
                pa.DisplayName = pd.DisplayName;
                pa.Category = pd.Category;
                pa.IsBrowsable = pd.IsBrowsable;
                PropertyOrderAttribute order = (PropertyOrderAttribute)pd.Attributes[typeof(PropertyOrderAttribute)];
                pa.Order = order != null ? order.Order : 0;

                if (method != null)
                    method.Invoke(value, new object[] { pa });

                if (!pa.IsBrowsable)
                    continue;
                // Insert after every property of a lower or equal order, so equal orders keep the
                // class's own order.
                int at = orders.Count;
                while (at > 0 && orders[at - 1] > pa.Order) at--;
                orders.Insert(at, pa.Order);
                shown.Insert(at, TypeDescriptor.CreateProperty(pd.ComponentType, pd,
                    new DisplayNameAttribute(pa.DisplayName), new CategoryAttribute(pa.Category)));
            }
            return new PropertyDescriptorCollection(shown.ToArray(), true);
        }
    }
}
