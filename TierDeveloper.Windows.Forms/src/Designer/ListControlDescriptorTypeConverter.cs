/*
 * Lets the designer serializer write a ListControlDescriptor as a constructor call. CanConvertTo
 * advertises InstanceDescriptor, and ConvertTo looks up the descriptor's constructor taking a
 * Component and a Type, passing the descriptor's Control and DomainObject as its arguments. Every
 * other conversion falls through to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;

namespace TierDeveloper.Windows.Forms.Designer
{
    public class ListControlDescriptorTypeConverter : TypeConverter
    {
        #region Conversion Methods
        
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Supporting InstanceDescriptor is what lets generated designer code recreate the
            // value with a new expression.
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Only a ListControlDescriptor value is handled here; other values go to the base
            // conversion.
            if (destinationType == typeof(InstanceDescriptor) && value is ListControlDescriptor)
            {
                ListControlDescriptor cDesc = (ListControlDescriptor)value;
                Type[] constuctorParamTypes = this.GetConstructorParameterTypes();
                object[] constructorParam = this.GetConstructorParameterValues(cDesc);
                // If no public constructor matches the exact (Component, Type) signature, cInfo is
                // null and the base conversion runs instead.
                ConstructorInfo cInfo = this.ListControlDescriptorType.GetConstructor(constuctorParamTypes);

                if (cInfo != null)
                    return new InstanceDescriptor(cInfo, constructorParam, true);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion Conversion Methods

        #region Private Methods
        /// <summary>
        /// The order must match GetConstructorParameterValues: Component first, then Type.
        /// </summary>
        protected Type[] GetConstructorParameterTypes()
        {
                    return new Type[] { typeof(Component),
					                    typeof(Type) };
        }

        /// <summary>
        /// Values are positional: Control fills the Component parameter and DomainObject fills the
        /// Type parameter.
        /// </summary>
        protected object[] GetConstructorParameterValues(ListControlDescriptor listControl)
        {
                    return new object[] { listControl.Control,
					                      listControl.DomainObject};
        }
        #endregion Private Methods

        #region Properties
        public Type ListControlDescriptorType
        {
            get
            {
                     return typeof(ListControlDescriptor);
            }
        }
        #endregion
    }
}
