/*
 * Gives a property grid a modal dialog for editing a command's method parameters. It reads the
 * form manager, the command and the operation from the item being edited. It then loads either the
 * secondary or the primary target and its parameter descriptors into a ParameterConfiguration
 * dialog and shows the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms;
using TierDeveloper.Windows.Forms.Dialogs;
using TierDeveloper.Windows.Forms.Utility;

namespace TierDeveloper.Windows.Forms.Base.Designer
{
    internal class ParameterTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Throws an InvalidCastException unless the grid is editing a
            // TargetItemForEditControl.
            TargetItemForEditControl instance = (TargetItemForEditControl)context.Instance;
            FormManager formControl = instance.FormControl;
            CommandDescriptor commandDescriptor = instance.CommandDescriptor;
            string displayName = context.PropertyDescriptor.DisplayName;
            // This is a case-sensitive, culture-aware comparison. The secondary branch runs only
            // when the property's display name matches exactly and the operation is Save.
            bool flag = string.Compare(displayName, "Update Method Parameters") == 0 && instance.Operation == EOperation.Save;
            using (ParameterConfiguration parameterConfiguration = new ParameterConfiguration(formControl.ParentControl))
            {
                parameterConfiguration.BindingManager = formControl;
                parameterConfiguration.SelectedObject = formControl.DomainObject;
                parameterConfiguration.SelectedCommand = commandDescriptor.ControlName;
                if (flag)
                {
                    // This cast requires the command to be an EditCommandDescriptor.
                    parameterConfiguration.SelectedTarget = ((EditCommandDescriptor)commandDescriptor).SecondaryTarget;
                    parameterConfiguration.MethodDefinition = instance.SecondaryMethod;
                    parameterConfiguration.ParameterDescriptors = ((EditCommandDescriptor)commandDescriptor).SecondaryMethodParameterDescriptors;
                }
                else
                {
                    parameterConfiguration.SelectedTarget = commandDescriptor.PrimaryTarget;
                    // A persistence-method target takes its definition from the instance, while
                    // any other target type uses PrimaryTarget itself.
                    if (commandDescriptor.TargetType == eTargetType.PersistenceMethod)
                        parameterConfiguration.MethodDefinition = instance.PrimaryMethod;
                    else
                        parameterConfiguration.MethodDefinition = commandDescriptor.PrimaryTarget;
                    parameterConfiguration.ParameterDescriptors = commandDescriptor.ParameterDescriptors;
                }
                // dialogResult is not read, and the using block disposes the dialog.
                DialogResult dialogResult = parameterConfiguration.ShowDialog();
            }
            // Always returns the incoming value unchanged.
            return value;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // No preview is painted beside the value.
            return false;
        }
    }
}
