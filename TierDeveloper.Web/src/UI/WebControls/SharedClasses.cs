using System;

// The classes both UI parts use are written once in 005 (TierDeveloper.Windows.Forms); these
// one-line subclasses give them the names 004's callers use.
namespace TierDeveloper.Web.UI.WebControls
{
    public class DescritporCollection<T> : TierDeveloper.Windows.Forms.DescritporCollection<T> { }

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
