using System.ComponentModel;
using System.Web.UI;

namespace TierDeveloper.Web.UI.WebControls
{
    /// <summary>
    /// What a form manager runs on its first load without "?Method=": the command bound to the
    /// control CommandName, after the controls of ParameterDescriptors are filled from prm0, prm1 ...
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ParseChildren(true)]
    public class ControlInitializationDescriptor
    {
        private string _commandName;
        private DescritporCollection<ParameterDescriptor> _parameterDescriptors;

        [DefaultValue("")]
        public string CommandName
        {
            get { return _commandName; }
            set { _commandName = value; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DescritporCollection<ParameterDescriptor> ParameterDescriptors
        {
            get
            {
                if (_parameterDescriptors == null)
                    _parameterDescriptors = new DescritporCollection<ParameterDescriptor>();
                return _parameterDescriptors;
            }
        }
    }
}
