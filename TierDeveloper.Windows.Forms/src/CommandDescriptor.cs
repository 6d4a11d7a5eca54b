/*
 * Describes one command that a WinForms component runs when clicked. It stores the command's
 * target kind, the name of the target type, method signature strings, the ordered parameter
 * descriptors and the dependent commands. Subclass constructors fill these fields and then call
 * SetCommandAction, which subscribes the subclass's Command_Click override to the component's
 * Click event. When the user clicks, Command_Click reads the stored state and chooses a branch by
 * TargetType. ClearMdiChildren is a shared helper that subclasses call before they show a new MDI
 * child form.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace TierDeveloper.Windows.Forms
{
    public abstract class CommandDescriptor : IDisposable
    {
        protected string _displayName;
        /// <summary>
        /// The component whose Click event runs this command. Subclass constructors assign this
        /// field directly, before they pass the component to SetCommandAction.
        /// </summary>
        protected System.ComponentModel.Component _control;      
        /// <summary>
        /// Selects the branch that a subclass's Command_Click takes. Constructors write this field
        /// directly instead of going through TargetType.
        /// </summary>
        protected eTargetType _targetType;
        /// <summary>
        /// Holds the full type name of the form to open, exposed as PrimaryTarget. It is looked up
        /// with Assembly.GetType on the entry assembly when the command runs.
        /// </summary>
        protected string _target;
        protected string _targetMethod;
        /// <summary>
        /// Holds a method signature string, exposed as PrimaryMethodDefinition. Subclasses take the
        /// method name from it, or the text after its first space at or beyond index 2.
        /// </summary>
        protected string _methodDefinition;
        /// <summary>
        /// The order matters: subclasses map the descriptor at position i to argument i, or to the
        /// hashtable key "prm" + i.
        /// </summary>
        protected DescritporCollection<ParameterDescriptor> _parameterDescriptors;
        /// <summary>
        /// Commands to run after this one. EditCommandDescriptor runs them by clicking their
        /// buttons once its own work has succeeded.
        /// </summary>
        protected DescritporCollection<CommandDescriptor> _dependentCommandDescriptors;
        protected bool _bMarkAdded;
        protected bool _markDeleted;
        protected string _controlName;
        protected System.Type _controlType;
        protected System.Type _targetFormPersistence;
        protected bool isRowOperation;
        protected bool _autoPopulate;

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        public string TargetMethod
        {
            get
            {
                return _targetMethod;
            }
            set
            {
                _targetMethod = value;
            }
        }
        public System.Type TargetFormPersistence
        {
            get
            {
                return _targetFormPersistence;
            }
            set
            {
                _targetFormPersistence = value;
            }
        }
        public System.ComponentModel.Component Control
        {
            get
            {
                return _control;
            }
            set {
                _control = value;
            }
        }
        public eTargetType TargetType
        {
            get
            {
                return _targetType;
            }
            set
            {
                _targetType = value;
            }
        }
        public string PrimaryTarget
        {
            get
            {
                return _target;
            }
            set
            {
                _target = value;
            }
        }
        public string PrimaryMethodDefinition
        {
            get
            {
                return _methodDefinition;
            }
            set
            {
                _methodDefinition = value;
            }
        }
        public string ControlName
        {
            get
            {
                return _controlName;
            }
            set
            {
                _controlName = value;
            }
        }
        public System.Type ControlType
        {
            get
            {
                return _controlType;
            }
            set
            {
                _controlType = value;
            }
        }
        public bool MarkDeleted
        {
            get
            {
                return _markDeleted;
            }
            set
            {
                _markDeleted = value;
            }
        }
        public bool MarkAdded
        {
            get
            {
                return _bMarkAdded;
            }
            set
            {
                _bMarkAdded = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DescritporCollection<ParameterDescriptor> ParameterDescriptors
        {
            get
            {
                return _parameterDescriptors;
            }
            set {
                _parameterDescriptors = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DescritporCollection<CommandDescriptor> DependentCommandDescriptors
        {
            get
            {
                return _dependentCommandDescriptors;
            }
            set
            {
                _dependentCommandDescriptors = value;
            }
        }
        /// <summary>
        /// The getter is computed from TargetType alone, so it is true only for Form targets.
        /// </summary>
        public bool IsRowOperation
        {
            get
            {
                return (TargetType == eTargetType.Form);
            }
            set
            {
                isRowOperation = value;
            }
        }
        public bool AutoPopulate
        {
            get
            {
                return _autoPopulate;
            }
            set
            {
                _autoPopulate = value;
            }
        }


        protected CommandDescriptor()
        {
        }

        /// <summary>
        /// SetCommandAction subscribes this handler to the component's Click event. Each subclass
        /// runs its whole command here and reports its own errors.
        /// </summary>
        protected abstract void Command_Click(object sender, EventArgs e);

        /// <summary>
        /// Only suppresses finalization. The Click subscription and the stored references stay as
        /// they are.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Any ToolStripItem, including subclasses, is wired through its own Click event. Any other
        /// Component that is not a Control fails the Control cast, and the
        /// failure is reported in a message box rather than thrown. A null pControl also ends in
        /// the message box.
        /// </summary>
        protected void SetCommandAction(System.ComponentModel.Component pControl)
        {
            try
            {
                if (pControl is ToolStripMenuItem)
                {
                    ((ToolStripMenuItem)pControl).Click += new EventHandler(Command_Click);
                }
                
                else if (pControl is ToolStripItem)
                {
                    ((ToolStripItem)pControl).Click += new EventHandler(Command_Click);
                }
                else
                {
                    ((Control)pControl).Click += new EventHandler(Command_Click);
                }
                
                
            }
            catch (Exception e)
            {
                MessageBox.Show("Unable to set Commands" + e.Message);
            }
        }
        /// <summary>
        /// Closes every MDI child of parentForm, so that the form shown next is the only child.
        /// </summary>
        protected void ClearMdiChildren(Form parentForm)
        {
            // MdiChildren returns an array, so closing forms inside the loop does not change the
            // sequence being enumerated.
            Form[] childForms = parentForm.MdiChildren;
            foreach (Form childForm in childForms)
            {
                childForm.Close();
            }
        }
    }
}
