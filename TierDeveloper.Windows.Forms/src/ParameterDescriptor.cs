using System;
using System.ComponentModel;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Designer;
using System.ComponentModel.Design.Serialization;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    ///     Describes a parameter whose value comes from a domain object, a control,
    ///     a grid column or a hard coded value.
    /// </summary>
    [TypeConverterAttribute(typeof(ParameterDescriptorTypeConverter))]
    public class ParameterDescriptor : IDisposable
    {
        #region Fields
        /// <summary>
        /// Only the field that matches ParameterType is meant to be filled in. Each typed
        /// constructor sets that field together with its ParameterType.
        /// </summary>
        private object _value;
        private Type _dataType;
        private ParameterType _type;
        private System.ComponentModel.Component _control;
        private DataGridViewColumn _gridCellControl;
        #endregion

        #region Constructor
        /// <summary>
        ///     Creates a new instance of the <see cref="ParameterDescriptor"/> class.
        /// </summary>
        public ParameterDescriptor()
        {
        }
        /// <summary>
        /// Creates a new instance of teh class to be used as a domain object parameter.
        /// </summary>
        /// <param name="pDataType">The<see cref="Type"/> of the parameter</param>
        public ParameterDescriptor(Type pDataType)
        {
            this.DataType = pDataType;
            // A domain-object parameter carries only its data type. No value, control or column is
            // stored.
            this.ParameterType = ParameterType.eDomainObject;
        }
        /// <summary>
        /// Creates a new instance of teh class to be used as a control/node text parameter.
        /// </summary>
        /// <param name="pControl">The<see cref="Control"/> ToString() method will return the value the parameters.</param>
        public ParameterDescriptor(Type pDataType, System.ComponentModel.Component pControl)
        {
            this.DataType = pDataType;
            // The control is stored as a Component, so non-Control components are accepted as
            // well.
            this.ParameterType = ParameterType.eFromControl;
            this.Control = pControl;
        }
        /// <summary>
        /// Creates a new instance of teh class to be used as a controlparameter.
        /// </summary>
        /// <param name="pDataType">The<see cref="Type"/> of the parameter</param>
        /// <param name="sValue">The value of the hard coded parameter</param>
        public ParameterDescriptor(Type pDataType, string sValue)
        {
            this.DataType = pDataType;
            // The hard-coded value is stored as the string given, without conversion to pDataType.
            this.ParameterValue = sValue;
            this.ParameterType = ParameterType.eHardCoded;
        }
        /// <summary>
        /// Creates a new instance of teh class to be used as a controlparameter.
        /// </summary>
        /// <param name="pDataType">The<see cref="Type"/> of the parameter</param>
        /// <param name="sValue">The value of the hard coded parameter</param>
        /// <param name="pType">The<see cref="ParameterType"/> of the parameter</param>
        public ParameterDescriptor(Type pDataType, string sValue, ParameterType pType)
        {
            this.DataType = pDataType;
            this.ParameterValue = sValue;
            // Unlike the two-argument overload, this lets the caller label a string value with any
            // ParameterType.
            this.ParameterType = pType;
        }
        /// <summary>
        /// Creates a new instance of teh class to be used as a control/node text parameter.
        /// </summary>
        /// <param name="pControl">The<see cref="Control"/> ToString() method will return the value the parameters.</param>
        public ParameterDescriptor(Type pDataType, DataGridViewColumn pControl)
        {
            this.DataType = pDataType;
            this.ParameterType = ParameterType.eListControl;
            this.GridCellControl = pControl;
        }
        #endregion
        #region Methods
        /// <summary>
        /// There is nothing to release. The call only suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
        public override string ToString()
        {
            // Fields that are null are left out. ParameterType is always included, so the result
            // begins with "; " when there is no value.
            string retVal = "";
            if (this._value != null)
            {
                retVal += "ParameterValue = " + this._value.ToString();
            }
            retVal += "; ParameterType = " + this._type.ToString();
            if (this._dataType != null)
            {
                retVal += "; ParameterDataType = " + this._dataType.ToString();
            }
            if (this._control != null)
            {
                retVal += "; Control = " + this._control.ToString();
            }
            if (this._gridCellControl != null)
            {
                // The grid column is shown by its Name, not by its ToString.
                retVal += "; GridCellControl = " + this._gridCellControl.Name;
            }

            return retVal;
        }
        #endregion
        #region Properties
        public ParameterType ParameterType
        {
            get { return this._type; }
            set { this._type = value; }
        }
        public Type DataType
        {
            get { return this._dataType; }
            set { this._dataType = value; }
        }
        public System.ComponentModel.Component Control
        {
            get { return this._control; }
            set { this._control = value; }
        }
        public object ParameterValue
        {
            get { return this._value; }
            set { this._value = value; }
        }
        public DataGridViewColumn GridCellControl
        {
            get { return this._gridCellControl; }
            set { this._gridCellControl = value; }
        }
        #endregion
    }
}
