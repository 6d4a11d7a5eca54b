using System;

// The classes both UI parts use are written once in 005 (TierDeveloper.Windows.Forms); these
// one-line subclasses give them the names 004's callers use.
namespace TierDeveloper.Web.UI.WebControls
{
    public class DescritporCollection<T> : TierDeveloper.Windows.Forms.DescritporCollection<T>
    {
        /// <summary>Removes the first descriptor whose ControlName is controlName (the list dialog's call).</summary>
        public bool Remove(string controlName)
        {
            System.Reflection.PropertyInfo name = typeof(T).GetProperty("ControlName");
            int index = name == null ? -1 : FindIndex(d => (string)name.GetValue(d, null) == controlName);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }
    }

    public class PropertyAttributes : TierDeveloper.Windows.Forms.PropertyAttributes { }

    public class PropertiesDeluxeTypeConverter : TierDeveloper.Windows.Forms.PropertiesDeluxeTypeConverter { }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyAttributesProviderAttribute : TierDeveloper.Windows.Forms.PropertyAttributesProviderAttribute
    {
        public PropertyAttributesProviderAttribute(string name) : base(name) { }
    }
}

namespace TierDeveloper.Web.Utility
{
    public class Targets : TierDeveloper.Windows.Forms.Utility.Targets { }

    public class ControlTargets : TierDeveloper.Windows.Forms.Utility.ControlTargets { }
}
