using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using TierDeveloper.Windows.Forms.Validators;


namespace TierDeveloper.Windows.Forms.Designer
{
    /// <summary>
    /// Turns a FieldDescriptor into an InstanceDescriptor so that the form designer can write a
    /// constructor call for it into generated code. Conversion from other types is left entirely to
    /// the base converter.
    /// </summary>
    public class FieldDescriptorTypeConverter : TypeConverter
    {
        /// <summary>
        ///   Indicates whether the do not filter nodes property can be converted from the specified type
        ///   to an instance of this class.
        /// </summary>
        /// <param name="context">
        ///   A <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that indicates the context
        ///   in which the do not filter nodes property is being converted.
        /// </param>
        /// <param name="sourceType">
        ///   The <see cref="T:System.Type"/> from which to convert.
        /// </param>
        /// <returns>
        ///   <see langword="true"/> if the do not filter nodes property can be converted from the specified type;
        ///   otherwise, <see langword="false"/>.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">
        ///   The do not filter nodes property is <see langword="null"/> (Nothing in Visual Basic).
        /// </exception>
        /// <remarks>
        ///   This method overrides <see cref="M:System.ComponentModel.TypeConverter.CanConvertFrom(System.ComponentModel.ITypeDescriptorContext,System.Type)"/>.
        /// </remarks>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }
        /// <summary>
        ///   Converts from the specified type to an instance of this class.
        /// </summary>
        /// <param name="context">
        ///   A <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that indicates the context
        ///   in which the do not filter nodes property is being converted.
        /// </param>
        /// <param name="culture">
        ///   The current <see cref="T:System.GLobalization.CultureInfo"/> used to circumstantiate this property.
        /// </param>
        /// <param name="value">
        ///   The object to convert.
        /// </param>
        /// <returns>
        ///   The <see cref="T:System.Object"/> that represents the converted value.
        /// </returns>
        /// <exception cref="T:System.NotSupportedException">
        /// The conversion could not be completed.
        /// </exception>
        /// <remarks>
        ///   This method overrides <see cref="M:System.ComponentModel.TypeConverter.ConvertFrom(System.ComponentModel.ITypeDescriptorContext,System.Globalization.CultureInfo,System.Object)"/>.
        /// </remarks>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }


        /// <summary>
        ///   Indicates whether the do not filter nodes property can be converted to the specified type.
        /// </summary>
        /// <param name="context">
        ///   A <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that indicates the context
        ///   in which the do not filter nodes property is being converted.
        /// </param>
        /// <param name="sourceType">
        ///   The <see cref="T:System.Type"/> to consider for conversion.
        /// </param>
        /// <returns>
        ///   <see langword="true"/> if the do not filter nodes property can be converted to the specified type;
        ///   otherwise, <see langword="false"/>.
        /// </returns>
        /// <remarks>
        ///   This method overrides <see cref="M:System.ComponentModel.TypeConverter.CanConvertTo(System.ComponentModel.ITypeDescriptorContext,System.Type)"/>.
        /// </remarks>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Claiming InstanceDescriptor support is what makes code serialization ask this
            // converter for a constructor call.
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        /// <summary>
        ///   Converts the specified value to the specified type.
        /// </summary>
        /// <param name="context">
        ///   A <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that indicates the context
        ///   in which the do not filter nodes property is being converted.
        /// </param>
        /// <param name="culture">
        ///   The current <see cref="T:System.GLobalization.CultureInfo"/> used to circumstantiate this property.
        /// </param>
        /// <param name="value">
        ///   The <see cref="T:System.Object"/> to convert.
        /// </param>
        /// <param name="destinationType">
        ///   The <see cref="T:System.Type"/> to convert the object to.
        /// </param>
        /// <returns>
        ///   The <see cref="T:System.Object"/> that represents the converted value.
        /// </returns>
        /// <remarks>
        ///   This method overrides <see cref="M:System.ComponentModel.TypeConverter.ConvertTo(System.ComponentModel.ITypeDescriptorContext,System.Globalization.CultureInfo,System.Object,System.Type)"/>.
        /// </remarks>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Any other value or target type falls through to the base converter. That path is
            // also taken when no matching constructor is found.
            if (destinationType == typeof(InstanceDescriptor) && value is FieldDescriptor)
            {
                FieldDescriptor descriptor = (FieldDescriptor)value;
                // The two flags choose the constructor overload. The grid column flag takes
                // precedence over the validator flag when the parameter types are built.
                bool validate = descriptor.Validator != null ? true : false;
                bool call = descriptor.GridCellControl != null ? true : false;

                // The types built here and the values built below must agree in count and order.
                // Otherwise the InstanceDescriptor would describe a call that does not match the
                // chosen constructor.
                Type[] ctor = this.GetConstructorParameterTypes(call, validate);

                object[] ctorParams = this.GetConstructorParameterValues(descriptor);

                // GetConstructor returns null when FieldDescriptor has no public constructor with
                // exactly these parameter types. In that case no InstanceDescriptor is produced.
                ConstructorInfo info = this.FieldDescriptorType.GetConstructor(ctor);

                if (info != null)
                {
                    // Passing true marks the constructor call as a complete description of the
                    // object, so no extra property assignments are expected to be serialized.
                    return new InstanceDescriptor(info, ctorParams, true);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        /// <summary>
        ///   Returns the parameter types for the constructor of <see cref="P:System.ComponentModel.Design.Serialization.InstanceDescriptor.MemberInfo"/>.
        /// </summary>
        /// <param name="includeConverter">
        ///   <see langword="true"/> to inlcude a <see cref="T:TierDeveloper.Windows.Forms.Validators.BaseValidator"/> otherwise <see langword="false"/>.
        /// </param>
        /// <returns>
        ///   The parameter types to identify this constructore.
        /// </returns>
        /// <remarks>
        ///   This method is used whem this class converts to a <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor"/>.
        /// </remarks>
        protected Type[] GetConstructorParameterTypes(bool callGridControl, bool includeConverter)
        {
            // With a grid column, the column-based overload with three parameters (column, string,
            // validator) is always chosen, whether or not a validator is set.
            if (callGridControl)
            {
                Type[] ctorCall = new Type[3];
                ctorCall[0] = typeof(System.Windows.Forms.DataGridViewColumn);
                ctorCall[1] = typeof(string);
                ctorCall[2] = typeof(BaseValidator);
                return ctorCall;
            }
            else 
            {
                // For a control without a validator, the two-parameter overload (control, string)
                // is used. With a validator, the validator is appended as a third parameter.
                if (includeConverter)
                {
                    Type[] ctorcall = new Type[3];
                    ctorcall[0] = typeof(System.Windows.Forms.Control);
                    ctorcall[1] = typeof(string);
                    ctorcall[2] = typeof(BaseValidator);
                    return ctorcall;
                }
                Type[] ctorCally = new Type[2];
                ctorCally[0] = typeof(System.Windows.Forms.Control);
                ctorCally[1] = typeof(string);
                return ctorCally;
            }

        }
        /// <summary>
        ///   Returns the parameter values for the constructor of 
        ///   <see cref="P:System.ComponentModel.Design.Serialization.InstanceDescriptor.MemberInfo"/>.
        /// </summary>
        /// <param name="descriptor">
        ///     The <see cref="T:TierDeveloper.Windows.Forms.FieldDescriptor"/> for the source descriptor.
        /// </param>
        /// <returns>
        ///   The parameter values to convert this class to a <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor"/>.
        /// </returns>
        /// <remarks>
        ///   This method is used whem this class converts to a <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor"/>.
        /// </remarks>
        protected object[] GetConstructorParameterValues(FieldDescriptor descriptor)
        {
            // The branch order here follows GetConstructorParameterTypes: grid column first, then
            // control. Each slot lines up with the type at the same index.
            if (descriptor.Validator != null)
            {
                if (descriptor.GridCellControl != null)
                {
                    object[] ctorCall = new object[3];
                    ctorCall[0] = descriptor.GridCellControl;
                    ctorCall[1] = descriptor.Field;
                    ctorCall[2] = descriptor.Validator;
                    return ctorCall;
                }

                object[] ctorCally = new object[3];
                ctorCally[0] = descriptor.Control;
                ctorCally[1] = descriptor.Field;
                ctorCally[2] = descriptor.Validator;
                return ctorCally;
            }

            if (descriptor.GridCellControl != null)
            {
                // This array has three slots but the validator slot is never set, so it stays
                // null. That matches the three-parameter column overload chosen when no validator
                // exists.
                object[] ctorCall = new object[3];
                ctorCall[0] = descriptor.GridCellControl;
                ctorCall[1] = descriptor.Field;
                return ctorCall;

            }
            // This is the case with neither a validator nor a grid column. It maps onto the
            // (Control, string) overload.
            object[] ctorCally2 = new object[2];
            ctorCally2[0] = descriptor.Control;
            ctorCally2[1] = descriptor.Field;
            return ctorCally2;

        }
        /// <summary>
        ///   Gets the <see cref="P:System.ComponentModel.Design.Serialization.InstanceDescriptor.MemberInfo"/> 
        ///   to use to identify the constructor to return values for..
        /// </summary>
        /// <value>
        ///   The <see cref="T:System.Type"/> for the class containing the constructor
        ///   (<see cref="T:TierDeveloper.Windows.Forms.FieldDescriptor"/>).
        /// </value>
        public Type FieldDescriptorType
        {
            get
            {
                return typeof(FieldDescriptor);
            }
        }
    }
}
