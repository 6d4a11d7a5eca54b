/*
 * Pairs one data field name with the screen element that shows it, either a form component or a
 * grid column, and optionally a validator that checks it. The display name starts out equal to the
 * field name and can be changed later. MarkAdded and MarkDeleted are plain flags that are stored
 * here and not acted on. ControlName and ControlType are kept separately from the control
 * reference itself. Dispose only suppresses finalization, since the class holds nothing that needs
 * releasing.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms;
using TierDeveloper.Windows.Forms.Designer;
using TierDeveloper.Windows.Forms.Validators;

namespace TierDeveloper.Windows.Forms
{
    [Serializable]
    [TypeConverter(typeof(FieldDescriptorTypeConverter))]
    public class FieldDescriptor : IDisposable
    {
        private string _displayName;
        private string _field;
        private Component _control;
        private DataGridViewColumn _gridCellControl;
        private bool _markDeleted;
        private bool _bMarkAdded;
        private string _controlName;
        private Type _controlType;
        private BaseValidator _validator;

        public FieldDescriptor(Component pControl, string pField)
        {
            // The grid column stays null here; a descriptor built this way refers to a component
            // only.
            this._control = pControl;
            this._field = pField;
            this._displayName = pField;
        }

        public FieldDescriptor(DataGridViewColumn pControl, string pField)
        {
            // The component stays null here, so Control returns null for descriptors bound to a
            // grid column.
            this._gridCellControl = pControl;
            this._field = pField;
            this._displayName = pField;
        }

        public FieldDescriptor(DataGridViewColumn pControl, string pField, BaseValidator pValidator)
        {
            this._gridCellControl = pControl;
            this._field = pField;
            this._displayName = pField;
            // Unlike the component overload, this does not set ControlToValidate, so the validator
            // is not linked to the column.
            this._validator = pValidator;
        }

        public FieldDescriptor(Component pControl, string pField, BaseValidator pValidator)
        {
            this._control = pControl;
            this._field = pField;
            this._displayName = pField;
            this._validator = pValidator;
            // The validator is pointed at the component it checks. A null pValidator throws a
            // NullReferenceException on this line.
            this._validator.ControlToValidate = this._control;
        }

        /// <summary>
        /// Leaves every field null or false, so Field and DisplayName must be set through their
        /// properties.
        /// </summary>
        public FieldDescriptor()
        {
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        public string DisplayName
        {
            get
            {
                return this._displayName;
            }
            set
            {
                this._displayName = value;
            }
        }

        public bool MarkDeleted
        {
            get
            {
                return this._markDeleted;
            }
            set
            {
                this._markDeleted = value;
            }
        }

        public bool MarkAdded
        {
            get
            {
                return this._bMarkAdded;
            }
            set
            {
                this._bMarkAdded = value;
            }
        }

        public string Field
        {
            get
            {
                return this._field;
            }
            set
            {
                this._field = value;
            }
        }

        public Component Control
        {
            get
            {
                return this._control;
            }
            set
            {
                this._control = value;
            }
        }

        public DataGridViewColumn GridCellControl
        {
            get
            {
                return this._gridCellControl;
            }
            set
            {
                this._gridCellControl = value;
            }
        }

        /// <summary>
        /// Content visibility makes the designer serialize the contents of this property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string ControlName
        {
            get
            {
                return this._controlName;
            }
            set
            {
                this._controlName = value;
            }
        }

        public Type ControlType
        {
            get
            {
                return this._controlType;
            }
            set
            {
                this._controlType = value;
            }
        }

        public BaseValidator Validator
        {
            get
            {
                return this._validator;
            }
            // Unlike the validating constructor, this setter does not set ControlToValidate on the
            // new validator.
            set
            {
                this._validator = value;
            }
        }
    }
}
