using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using System.Globalization;


namespace TierDeveloper.Windows.Forms.Designer
{
    /// <summary>
    /// Turns a ControlInitializationDescriptor into an InstanceDescriptor for a constructor call
    /// that takes a Control and a ParameterDescriptor array.
    /// </summary>
    public class ControlInitializationDescriptorTypeConverter : TypeConverter
    {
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
            // Only this one exact constructor shape is tried. If it is not found, conversion falls
            // back to the base converter.
            if (destinationType == typeof(InstanceDescriptor) && value is ControlInitializationDescriptor)
            {
                ControlInitializationDescriptor descriptor = (ControlInitializationDescriptor)value;
                // These types must stay in step with the public constructor of
                // ControlInitializationDescriptor, which takes a Control and a ParameterDescriptor
                // array.
                Type[] ctor = this.GetConstructorParameterTypes();

                object[] ctorParams = this.GetConstructorParameterValues(descriptor);

                ConstructorInfo info = this.ControlInitializationDescriptorType.GetConstructor(ctor);

                if (info != null)
                {
                    return new InstanceDescriptor(info, ctorParams, true);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        /// <summary>
        ///   Returns the parameter types for the constructor of <see cref="P:System.ComponentModel.Design.Serialization.InstanceDescriptor.MemberInfo"/>.
        /// </summary>
        /// <returns>
        ///   The parameter types to identify this constructore.
        /// </returns>
        /// <remarks>
        ///   This method is used whem this class converts to a <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor"/>.
        /// </remarks>
        protected Type[] GetConstructorParameterTypes()
        {
            Type[] ctorCally = new Type[2];
            ctorCally[0] = typeof(System.Windows.Forms.Control);
            ctorCally[1] = typeof(ParameterDescriptor[]);
            return ctorCally;

        }
        /// <summary>
        ///   Returns the parameter values for the constructor of 
        ///   <see cref="P:System.ComponentModel.Design.Serialization.InstanceDescriptor.MemberInfo"/>.
        /// </summary>
        /// <param name="initDescriptor">
        ///     The <see cref="T:TierDeveloper.Windows.Forms.ControlInitializationDescriptor"/> for the source descriptor.
        /// </param>
        /// <returns>
        ///   The parameter values to convert this class to a <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor"/>.
        /// </returns>
        /// <remarks>
        ///   This method is used whem this class converts to a <see cref="T:System.ComponentModel.Design.Serialization.InstanceDescriptor"/>.
        /// </remarks>
        protected object[] GetConstructorParameterValues(ControlInitializationDescriptor initDescriptor)
        {
            // The collection is flattened to an array because the constructor expects
            // ParameterDescriptor[]. If ParameterDescriptors is null, this line throws; that
            // happens on an instance made with the parameterless constructor whose collection was
            // never assigned.
            ParameterDescriptor[] p = new ParameterDescriptor[initDescriptor.ParameterDescriptors.Count];
            initDescriptor.ParameterDescriptors.CopyTo(p);

            object[] ctorCally2 = new object[2];
            // Command holds the control field, so it fills the Control slot of the constructor.
            ctorCally2[0] = initDescriptor.Command;
             ctorCally2[1] = p;
            return ctorCally2;
        }

        /// <summary>
        ///   Gets the <see cref="P:System.ComponentModel.Design.Serialization.InstanceDescriptor.MemberInfo"/> 
        ///   to use to identify the constructor to return values for..
        /// </summary>
        /// <value>
        ///   The <see cref="T:System.Type"/> for the class containing the constructor
        ///   (<see cref="T:TierDeveloper.Windows.Forms.ControlInitializationDescriptor"/>).
        /// </value>
        public Type ControlInitializationDescriptorType
        {
            get
            {
                return typeof(ControlInitializationDescriptor);
            }
        }
    }
}
