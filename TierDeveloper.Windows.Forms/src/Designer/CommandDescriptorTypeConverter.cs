/*
 * Lets the form designer write command and parameter descriptors as constructor calls. For a
 * command descriptor, ConvertTo asks the subclass for a list of constructor parameter types,
 * chosen by TargetType and AutoPopulate. It looks up a public constructor with exactly those types
 * on the descriptor's own runtime type, then asks the subclass for the argument values. The list,
 * read-only, search and menu converters differ in the form manager type, the dependent-command
 * array type and which target types they handle. The type list and the value list must match in
 * count and order for every case. ParameterDescriptorTypeConverter follows the same pattern, but
 * chooses its constructor by the parameter's source.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Utility;

namespace TierDeveloper.Windows.Forms.Designer
{
    #region CommandDescriptorTypeConverter

    /// <summary>
    /// Turns a command descriptor into an InstanceDescriptor, so the form designer writes the
    /// constructor call that rebuilds it. Each descriptor kind names the constructor for a target
    /// type (GetConstructorParameterTypes) and the values passed to it, in the same order
    /// (GetConstructorParameterValues). With no matching constructor the base converter answers.
    /// </summary>
    public abstract class CommandDescriptorTypeConverter : TypeConverter
    {
        /// <summary>
        /// ConvertTo passes the descriptor's AutoPopulate flag as bIncludeMethod and always passes
        /// EOperation.Load. None of the overrides here read operationType.
        /// </summary>
        protected abstract Type[] GetConstructorParameterTypes(eTargetType tType, bool bIncludeMethod, EOperation operationType);

        /// <summary>
        /// Returning null makes ConvertTo fall back to the base converter, even when a constructor
        /// was found, because it requires both the constructor and the values.
        /// </summary>
        protected virtual object[] GetConstructorParameterValues(CommandDescriptor cmdDescriptor)
        {
            return null;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // The designer's code serializer asks for an InstanceDescriptor, and this answer lets
            // it use ConvertTo for that.
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The 'as' cast sends values that are not command descriptors, and all other
            // destination types, to the base converter.
            CommandDescriptor cDesc = value as CommandDescriptor;
            if (cDesc != null && destinationType == typeof(InstanceDescriptor))
            {
                // The same two values, TargetType and AutoPopulate, also drive
                // GetConstructorParameterValues, which keeps the chosen constructor and the
                // argument count in step.
                Type[] constuctorParamTypes = this.GetConstructorParameterTypes(cDesc.TargetType, cDesc.AutoPopulate, EOperation.Load);
                object[] constructorParam = this.GetConstructorParameterValues(cDesc);
                // The constructor is looked up on the concrete descriptor type, not on
                // CommandDescriptor. GetConstructor finds only public constructors whose
                // parameters match the list exactly and in order, and returns null otherwise.
                // Example: a ListCommandDescriptor with TargetType Form and AutoPopulate false
                // needs a public constructor taking five parameters: Component, String,
                // ListFormManager, ParameterDescriptor[] and CommandDescriptor[].
                ConstructorInfo cInfo = value.GetType().GetConstructor(constuctorParamTypes);

                // Passing true marks the constructor call as a complete description of the
                // instance.
                if (cInfo != null && constructorParam != null)
                    return new InstanceDescriptor(cInfo, constructorParam, true);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>The parameters as an array, for the constructor call.</summary>
        protected static ParameterDescriptor[] ToArray(DescritporCollection<ParameterDescriptor> parameters)
        {
            // A null collection becomes an empty array, so the constructor argument is never null.
            return parameters == null ? new ParameterDescriptor[0] : parameters.ToArray();
        }

        /// <summary>The dependent commands as an array of the descriptor kind T.</summary>
        protected static T[] ToArray<T>(DescritporCollection<CommandDescriptor> dependents) where T : CommandDescriptor
        {
            // The array is sized from Count, so the copy fills it exactly. A null collection gives
            // a zero-length array.
            T[] arr = new T[dependents == null ? 0 : dependents.Count];
            if (dependents != null)
                dependents.CopyTo(arr);
            return arr;
        }
    }

    #endregion CommandDescriptorTypeConverter

    #region ListCommandDescriptorTypeConverter

    /// <summary>
    /// Constructors here take a ListFormManager and a plain CommandDescriptor[] of dependents.
    /// </summary>
    public class ListCommandDescriptorTypeConverter : CommandDescriptorTypeConverter
    {
        protected override Type[] GetConstructorParameterTypes(eTargetType tType, bool bIncludeMethod, EOperation operationType)
        {
            switch (tType)
            {
                // Form uses five parameters, or seven when AutoPopulate adds the method definition
                // string and the persistence Type.
                case eTargetType.Form:
                    if (bIncludeMethod)
                        return new Type[] { typeof(Component), typeof(String), typeof(ListFormManager), typeof(ParameterDescriptor[]),
                                            typeof(CommandDescriptor[]), typeof(String), typeof(Type) };
                    return new Type[] { typeof(Component), typeof(String), typeof(ListFormManager), typeof(ParameterDescriptor[]),
                                        typeof(CommandDescriptor[]) };
                // PersistenceMethod puts the manager before the string, unlike Form and ClearForm.
                // That order selects a different constructor.
                case eTargetType.PersistenceMethod:
                    return new Type[] { typeof(Component), typeof(ListFormManager), typeof(String), typeof(ParameterDescriptor[]),
                                        typeof(CommandDescriptor[]) };
                case eTargetType.ClearForm:
                    return new Type[] { typeof(Component), typeof(String), typeof(ListFormManager), typeof(ParameterDescriptor[]),
                                        typeof(CommandDescriptor[]) };
                // Any other target type is rebuilt from the control alone.
                default:
                    return new Type[] { typeof(Component) };
            }
        }

        protected override object[] GetConstructorParameterValues(CommandDescriptor cmdDescriptor)
        {
            ListCommandDescriptor lDesc = (ListCommandDescriptor)cmdDescriptor;
            // Both arrays are built before the switch, even for cases that do not pass them.
            ParameterDescriptor[] prmDescr = ToArray(lDesc.ParameterDescriptors);
            CommandDescriptor[] arrDepCmdDesr = ToArray<CommandDescriptor>(lDesc.DependentCommandDescriptors);
            // Each case must list its values in the same order as the matching case in
            // GetConstructorParameterTypes. Otherwise InstanceDescriptor receives arguments that
            // do not fit the chosen constructor.
            switch (lDesc.TargetType)
            {
                case eTargetType.Form:
                    // This reads the same AutoPopulate flag that ConvertTo passed as
                    // bIncludeMethod. So seven values always go with the seven-type constructor,
                    // and five with the five-type one.
                    if (lDesc.AutoPopulate)
                        return new object[] { lDesc.Control, lDesc.PrimaryTarget, lDesc.BindingMgr, prmDescr, arrDepCmdDesr,
                                              lDesc.PrimaryMethodDefinition, lDesc.TargetFormPersistence };
                    return new object[] { lDesc.Control, lDesc.PrimaryTarget, lDesc.BindingMgr, prmDescr, arrDepCmdDesr };
                case eTargetType.PersistenceMethod:
                    return new object[] { lDesc.Control, lDesc.BindingMgr, lDesc.PrimaryMethodDefinition, prmDescr, arrDepCmdDesr };
                case eTargetType.ClearForm:
                    // ClearForm passes the literal "ResetFormMethod" in the string slot where Form
                    // passes PrimaryTarget.
                    return new object[] { lDesc.Control, "ResetFormMethod", lDesc.BindingMgr, prmDescr, arrDepCmdDesr };
                default:
                    return new object[] { lDesc.Control };
            }
        }
    }

    #endregion ListCommandDescriptorTypeConverter

    #region ReadOnlyCommandDescriptorTypeConverter

    /// <summary>
    /// Same shapes as the list converter, but with ReadOnlyFormManager and
    /// ReadOnlyCommandDescriptor[] as the dependent array type.
    /// </summary>
    public class ReadOnlyCommandDescriptorTypeConverter : CommandDescriptorTypeConverter
    {
        protected override Type[] GetConstructorParameterTypes(eTargetType tType, bool bIncludeMethod, EOperation operationType)
        {
            switch (tType)
            {
                case eTargetType.Form:
                    if (bIncludeMethod)
                        return new Type[] { typeof(Component), typeof(String), typeof(ReadOnlyFormManager), typeof(ParameterDescriptor[]),
                                            typeof(ReadOnlyCommandDescriptor[]), typeof(String), typeof(Type) };
                    return new Type[] { typeof(Component), typeof(String), typeof(ReadOnlyFormManager), typeof(ParameterDescriptor[]),
                                        typeof(ReadOnlyCommandDescriptor[]) };
                case eTargetType.PersistenceMethod:
                    return new Type[] { typeof(Component), typeof(ReadOnlyFormManager), typeof(String), typeof(ParameterDescriptor[]),
                                        typeof(ReadOnlyCommandDescriptor[]) };
                case eTargetType.ClearForm:
                    return new Type[] { typeof(Component), typeof(String), typeof(ReadOnlyFormManager), typeof(ParameterDescriptor[]),
                                        typeof(ReadOnlyCommandDescriptor[]) };
                default:
                    return new Type[] { typeof(Component) };
            }
        }

        protected override object[] GetConstructorParameterValues(CommandDescriptor cmdDescriptor)
        {
            ReadOnlyCommandDescriptor rDesc = (ReadOnlyCommandDescriptor)cmdDescriptor;
            ParameterDescriptor[] prmDescr = ToArray(rDesc.ParameterDescriptors);
            // ToArray<ReadOnlyCommandDescriptor> creates an array whose type matches the
            // ReadOnlyCommandDescriptor[] constructor parameter.
            ReadOnlyCommandDescriptor[] arrDepCmdDesr = ToArray<ReadOnlyCommandDescriptor>(rDesc.DependentCommandDescriptors);
            switch (rDesc.TargetType)
            {
                case eTargetType.Form:
                    if (rDesc.AutoPopulate)
                        return new object[] { rDesc.Control, rDesc.PrimaryTarget, rDesc.BindingMgr, prmDescr, arrDepCmdDesr,
                                              rDesc.PrimaryMethodDefinition, rDesc.TargetFormPersistence };
                    return new object[] { rDesc.Control, rDesc.PrimaryTarget, rDesc.BindingMgr, prmDescr, arrDepCmdDesr };
                case eTargetType.PersistenceMethod:
                    return new object[] { rDesc.Control, rDesc.BindingMgr, rDesc.PrimaryMethodDefinition, prmDescr, arrDepCmdDesr };
                case eTargetType.ClearForm:
                    return new object[] { rDesc.Control, "ResetFormMethod", rDesc.BindingMgr, prmDescr, arrDepCmdDesr };
                default:
                    return new object[] { rDesc.Control };
            }
        }
    }

    #endregion ReadOnlyCommandDescriptorTypeConverter

    #region SearchCommandDescriptorTypeConverter

    /// <summary>
    /// Adds a ListControl case. Its PersistenceMethod and ListControl constructors also carry the
    /// persistence Type.
    /// </summary>
    public class SearchCommandDescriptorTypeConverter : CommandDescriptorTypeConverter
    {
        protected override Type[] GetConstructorParameterTypes(eTargetType tType, bool bIncludeMethod, EOperation operationType)
        {
            switch (tType)
            {
                case eTargetType.Form:
                    if (bIncludeMethod)
                        return new Type[] { typeof(Component), typeof(String), typeof(SearchFormManager), typeof(ParameterDescriptor[]),
                                            typeof(SearchCommandDescriptor[]), typeof(String), typeof(Type) };
                    return new Type[] { typeof(Component), typeof(String), typeof(SearchFormManager), typeof(ParameterDescriptor[]),
                                        typeof(SearchCommandDescriptor[]) };
                case eTargetType.PersistenceMethod:
                    // PersistenceMethod uses six parameters, with the Type placed between the
                    // manager and the method string.
                    return new Type[] { typeof(Component), typeof(SearchFormManager), typeof(Type), typeof(String),
                                        typeof(ParameterDescriptor[]), typeof(SearchCommandDescriptor[]) };
                // ListControl uses the same six parameters plus a ListControlDescriptor at the
                // end.
                case eTargetType.ListControl:
                    return new Type[] { typeof(Component), typeof(SearchFormManager), typeof(Type), typeof(String),
                                        typeof(ParameterDescriptor[]), typeof(SearchCommandDescriptor[]), typeof(ListControlDescriptor) };
                case eTargetType.ClearForm:
                    return new Type[] { typeof(Component), typeof(String), typeof(SearchFormManager), typeof(ParameterDescriptor[]),
                                        typeof(SearchCommandDescriptor[]) };
                default:
                    return new Type[] { typeof(Component) };
            }
        }

        protected override object[] GetConstructorParameterValues(CommandDescriptor cmdDescriptor)
        {
            SearchCommandDescriptor sDesc = (SearchCommandDescriptor)cmdDescriptor;
            ParameterDescriptor[] prmDescr = ToArray(sDesc.ParameterDescriptors);
            SearchCommandDescriptor[] arrDepCmdDesr = ToArray<SearchCommandDescriptor>(sDesc.DependentCommandDescriptors);
            switch (sDesc.TargetType)
            {
                case eTargetType.Form:
                    if (sDesc.AutoPopulate)
                        return new object[] { sDesc.Control, sDesc.PrimaryTarget, sDesc.BindingMgr, prmDescr, arrDepCmdDesr,
                                              sDesc.PrimaryMethodDefinition, sDesc.TargetFormPersistence };
                    return new object[] { sDesc.Control, sDesc.PrimaryTarget, sDesc.BindingMgr, prmDescr, arrDepCmdDesr };
                case eTargetType.PersistenceMethod:
                    // TargetFormPersistence sits between BindingMgr and PrimaryMethodDefinition,
                    // matching the type order for this case.
                    return new object[] { sDesc.Control, sDesc.BindingMgr, sDesc.TargetFormPersistence, sDesc.PrimaryMethodDefinition,
                                          prmDescr, arrDepCmdDesr };
                case eTargetType.ListControl:
                    return new object[] { sDesc.Control, sDesc.BindingMgr, sDesc.TargetFormPersistence, sDesc.PrimaryMethodDefinition,
                                          prmDescr, arrDepCmdDesr, sDesc.ListControlDescriptor };
                case eTargetType.ClearForm:
                    return new object[] { sDesc.Control, "ResetFormMethod", sDesc.BindingMgr, prmDescr, arrDepCmdDesr };
                default:
                    return new object[] { sDesc.Control };
            }
        }
    }

    #endregion SearchCommandDescriptorTypeConverter

    #region MenuCommandDescriptorTypeConverter

    /// <summary>
    /// Handles only Form and ListControl. PersistenceMethod and ClearForm fall to the control-only
    /// default.
    /// </summary>
    public class MenuCommandDescriptorTypeConverter : CommandDescriptorTypeConverter
    {
        protected override Type[] GetConstructorParameterTypes(eTargetType tType, bool bIncludeMethod, EOperation operationType)
        {
            switch (tType)
            {
                // The Form constructors take an extra Control right after the Component. It is
                // filled from the descriptor's Container.
                case eTargetType.Form:
                    if (bIncludeMethod)
                        return new Type[] { typeof(Component), typeof(Control), typeof(String), typeof(MenuManager), typeof(ParameterDescriptor[]),
                                            typeof(MenuCommandDescriptor[]), typeof(String), typeof(Type) };
                    return new Type[] { typeof(Component), typeof(Control), typeof(String), typeof(MenuManager), typeof(ParameterDescriptor[]),
                                        typeof(MenuCommandDescriptor[]) };
                case eTargetType.ListControl:
                    // The ListControl constructor also receives the target type as an eTargetType
                    // value, followed by a ListControlItem.
                    return new Type[] { typeof(Component), typeof(String), typeof(MenuManager), typeof(ParameterDescriptor[]),
                                        typeof(MenuCommandDescriptor[]), typeof(eTargetType), typeof(ListControlItem) };
                default:
                    return new Type[] { typeof(Component) };
            }
        }

        protected override object[] GetConstructorParameterValues(CommandDescriptor cmdDescriptor)
        {
            MenuCommandDescriptor mDesc = (MenuCommandDescriptor)cmdDescriptor;
            ParameterDescriptor[] prmDescr = ToArray(mDesc.ParameterDescriptors);
            MenuCommandDescriptor[] arrDepCmdDesr = ToArray<MenuCommandDescriptor>(mDesc.DependentCommandDescriptors);
            switch (mDesc.TargetType)
            {
                case eTargetType.Form:
                    if (mDesc.AutoPopulate)
                        return new object[] { mDesc.Control, mDesc.Container, mDesc.PrimaryTarget, mDesc.BindingMgr, prmDescr, arrDepCmdDesr,
                                              mDesc.PrimaryMethodDefinition, mDesc.TargetFormPersistence };
                    return new object[] { mDesc.Control, mDesc.Container, mDesc.PrimaryTarget, mDesc.BindingMgr, prmDescr, arrDepCmdDesr };
                case eTargetType.ListControl:
                    // In this case mDesc.TargetType is always ListControl, so that is the value
                    // written into the eTargetType slot.
                    return new object[] { mDesc.Control, mDesc.PrimaryTarget, mDesc.BindingMgr, prmDescr, arrDepCmdDesr,
                                          mDesc.TargetType, mDesc.ListControlItem };
                default:
                    return new object[] { mDesc.Control };
            }
        }
    }

    #endregion MenuCommandDescriptorTypeConverter

    #region ParameterDescriptorTypeConverter

    /// <summary>
    /// Turns a ParameterDescriptor into the constructor call for its parameter source: data type
    /// alone for a domain object, with the control, with the grid column, with the hard-coded
    /// value, or with value and ParameterType for the other sources.
    /// </summary>
    public class ParameterDescriptorTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ParameterDescriptor pDesc = value as ParameterDescriptor;
            if (pDesc != null && destinationType == typeof(InstanceDescriptor))
            {
                // The constructor is always looked up on ParameterDescriptor itself, not on
                // value.GetType(). A subclass instance is therefore written as a
                // ParameterDescriptor constructor call.
                ConstructorInfo cInfo = typeof(ParameterDescriptor).GetConstructor(this.GetConstructorParameterTypes(pDesc.ParameterType));
                // GetConstructorParameterValues always returns an array, so only the constructor
                // lookup can fail here.
                if (cInfo != null)
                    return new InstanceDescriptor(cInfo, this.GetConstructorParameterValues(pDesc), true);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        protected Type[] GetConstructorParameterTypes(ParameterType pType)
        {
            // The parameter types for each source must match the values built for the same source
            // in GetConstructorParameterValues.
            switch (pType)
            {
                case ParameterType.eDomainObject:
                    return new Type[] { typeof(Type) };
                case ParameterType.eFromControl:
                    return new Type[] { typeof(Type), typeof(Component) };
                case ParameterType.eListControl:
                    return new Type[] { typeof(Type), typeof(DataGridViewColumn) };
                case ParameterType.eHardCoded:
                    return new Type[] { typeof(Type), typeof(String) };
                default:
                    // Every source not named above shares one three-parameter constructor. The
                    // ParameterType argument tells it which source it is.
                    return new Type[] { typeof(Type), typeof(String), typeof(ParameterType) };
            }
        }

        protected object[] GetConstructorParameterValues(ParameterDescriptor pDesc)
        {
            // Invariant culture makes the written text independent of the designer's locale. For
            // example, a double 1.5 becomes "1.5" and not "1,5". A null value stays null. The
            // string is built for every case but used only by the hard-coded case and the default
            // case.
            string sValue = pDesc.ParameterValue == null ? null : Convert.ToString(pDesc.ParameterValue, CultureInfo.InvariantCulture);
            switch (pDesc.ParameterType)
            {
                case ParameterType.eDomainObject:
                    // A domain-object parameter is rebuilt from its data type alone. Its value is
                    // not written.
                    return new object[] { pDesc.DataType };
                case ParameterType.eFromControl:
                    return new object[] { pDesc.DataType, pDesc.Control };
                case ParameterType.eListControl:
                    return new object[] { pDesc.DataType, pDesc.GridCellControl };
                case ParameterType.eHardCoded:
                    // A hard-coded value is always written as text, so 42 reaches the constructor
                    // as "42".
                    return new object[] { pDesc.DataType, sValue };
                default:
                    return new object[] { pDesc.DataType, sValue, pDesc.ParameterType };
            }
        }
    }

    #endregion ParameterDescriptorTypeConverter
}
