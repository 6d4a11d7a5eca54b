using System;
using System.ComponentModel;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using TierDeveloper.Web.Utility;

namespace TierDeveloper.Web.UI.WebControls
{
    /// <summary>
    /// One argument of a command's method: where its value comes from (Type), the control, page
    /// function or fixed text that gives it (ControlName / Value) and the CLR type name it is
    /// converted to (DataType, e.g. "Int32").
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ParameterDescriptor
    {
        private ParameterType _type = ParameterType.eHardCoded;
        private string _value = "";
        private string _controlName;
        private string _dataType;

        [NotifyParentProperty(true), DefaultValue(ParameterType.eHardCoded)]
        public ParameterType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>Fixed text ("$user" and "today+N days" are resolved) or the page function name.</summary>
        [NotifyParentProperty(true), DefaultValue("")]
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>Control ID, or for eListControl the DataField of the grid column.</summary>
        [NotifyParentProperty(true), DefaultValue("")]
        public string ControlName
        {
            get { return _controlName; }
            set { _controlName = value; }
        }

        [NotifyParentProperty(true), DefaultValue("")]
        public string DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        /// <summary>
        /// The value of a hard-coded, page-function or control parameter on this request, converted
        /// to DataType. Object and list-column parameters are read by the command that owns them.
        /// </summary>
        internal object ReadValue(FormManager form)
        {
            Type target = Common.GetParamType(DataType);
            if (Type == ParameterType.eHardCoded)
                return Common.ChangeType(Common.ResolveParameter(this), target);
            if (Type == ParameterType.eFromFunction)
            {
                MethodInfo mi = form.Page.GetType().GetMethod(Value);
                if (mi == null)
                    throw new MissingMethodException(form.Page.GetType().Name, Value);
                return Common.ChangeType(mi.Invoke(form.Page, null), target);
            }
            Control ctrl = form.GetControl(ControlName);
            if (ctrl == null)
                throw new ArgumentException("No control named " + ControlName);
            return Common.ReadFormControl(ctrl, target);
        }
    }
}
