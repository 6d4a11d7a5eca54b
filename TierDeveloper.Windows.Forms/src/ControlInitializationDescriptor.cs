/*
 * Holds one Windows Forms control together with a collection of parameter descriptors used to
 * initialize it. The type converter named in the attribute turns an instance into an
 * InstanceDescriptor for the two-argument constructor. It passes Command as the control and the
 * collection copied into an array, so designer-generated code rebuilds the object through that
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Designer;
using System.ComponentModel.Design.Serialization;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    ///     Describes a control together with the parameters used to initialize it.
    /// </summary>
    [TypeConverterAttribute(typeof(ControlInitializationDescriptorTypeConverter))]
    public class ControlInitializationDescriptor : IDisposable
    {
        #region Fields
        private System.Windows.Forms.Control _control;
        private DescritporCollection<ParameterDescriptor> _parameters;
        #endregion

        #region Constructor
        /// <summary>
        /// Keep this signature in step with the converter, which looks the constructor up by the
        /// types Control and ParameterDescriptor[].
        /// </summary>
        public ControlInitializationDescriptor(System.Windows.Forms.Control pControl,
                                                ParameterDescriptor[] pParameters)
        {
            this._control = pControl;
            this._parameters = new DescritporCollection<ParameterDescriptor>(pParameters);
        }

        /// <summary>
        ///     Creates a new instance of the <see cref="ControlInitializationDescriptor"/> class.
        /// </summary>
        public ControlInitializationDescriptor()
        {
        }
        #endregion
        #region Methods
        /// <summary>
        /// Only suppresses finalization; neither the control nor the parameters are released here.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
        #endregion
        #region Properties
        public DescritporCollection<ParameterDescriptor> ParameterDescriptors
        {
            get
            {
                return this._parameters;
            }
            set
            {
                this._parameters = value;
            }
        }
        public System.Windows.Forms.Control Command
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
        #endregion
    }
}
