using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms.Validators
{
    /// <summary>
    /// Base of the validator components a FieldDescriptor carries. At run time it checks its
    /// control when the control loses focus (Validating): an invalid value keeps the focus in the
    /// control and shows ErrorMessage next to it through an ErrorProvider.
    /// </summary>
    [ToolboxItem(false)]
    public abstract class BaseValidator : Component
    {
        private Component _controlToValidate;
        private string _errorMessage = string.Empty;
        private bool _isValid = true;
        private ErrorProvider _errorProvider;

        [Description("Message shown when the value is not valid")]
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        [Description("The control whose value is validated")]
        public Component ControlToValidate
        {
            get { return _controlToValidate; }
            set
            {
                if (_controlToValidate is Control)
                {
                    ((Control)_controlToValidate).Validating -= new CancelEventHandler(Control_Validating);
                    ((Control)_controlToValidate).Enter -= new EventHandler(Control_Enter);
                }
                _controlToValidate = value;
                if (_controlToValidate is Control && !DesignMode)
                {
                    ((Control)_controlToValidate).Validating += new CancelEventHandler(Control_Validating);
                    ((Control)_controlToValidate).Enter += new EventHandler(Control_Enter);
                }
            }
        }

        [Browsable(false)]
        public bool IsValid
        {
            get { return _isValid; }
        }

        /// <summary>
        /// Checks the control's current value, showing or clearing the error message.
        /// </summary>
        public bool Validate()
        {
            Control control = _controlToValidate as Control;
            _isValid = control == null || EvaluateIsValid();
            if (control != null)
            {
                if (_errorProvider == null)
                    _errorProvider = new ErrorProvider();
                _errorProvider.SetError(control, _isValid ? string.Empty : _errorMessage);
            }
            return _isValid;
        }

        protected abstract bool EvaluateIsValid();

        /// <summary>
        /// Moves the check after the handlers added since (the control's data bindings, bound when
        /// the form loads): Mono's binding handler sets Cancel from its own result, which would
        /// undo a rejection made before it.
        /// </summary>
        private void Control_Enter(object sender, EventArgs e)
        {
            ((Control)sender).Validating -= new CancelEventHandler(Control_Validating);
            ((Control)sender).Validating += new CancelEventHandler(Control_Validating);
        }

        private void Control_Validating(object sender, CancelEventArgs e)
        {
            if (!Validate())
                e.Cancel = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _errorProvider != null)
                _errorProvider.Dispose();
            base.Dispose(disposing);
        }
    }
}
