/*
 * Lets a property grid edit a command's method parameters through a modal ParameterConfiguration
 * dialog built from the edited target item. EditValue picks either the secondary update method or
 * the primary target, fills the dialog, shows it and disposes it. It then returns the incoming
 * value unchanged, whatever the dialog result.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TierDeveloper.Web.Utility;
using TierDeveloper.Web.UI.Dialogs;
using TierDeveloper.Web.UI.WebControls;

namespace TierDeveloper.Web.Base.Designer
{
    public class ParameterTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid show an ellipsis button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The direct cast requires the edited object to be a TargetItemForEditControl. Any
            // other instance throws InvalidCastException.
            TargetItemForEditControl ti = (TargetItemForEditControl)context.Instance;
            FormManager formcontrol = ti.FormControl;
            CommandDescriptor cmdDescriptor = ti.CommandDescriptor;
            string propertyName = context.PropertyDescriptor.DisplayName;
            // The secondary path needs both an exact, case-sensitive display-name match and the
            // Save operation. Any other combination uses the primary target.
            bool UpdateSecondaryMethod = (string.Compare(propertyName, "Update Method Parameters") == 0 && ti.Operation == EOperation.Save);


            using (ParameterConfiguration dlg = new ParameterConfiguration(formcontrol))
            {
                dlg.SelectedObject = formcontrol.DomainObjectType;
                dlg.SelectedCommand = cmdDescriptor.ControlName;
                if (UpdateSecondaryMethod)
                {
                    dlg.SelectedTarget = ((EditCommandDescriptor)cmdDescriptor).SecondaryTarget;
                    dlg.MethodDefinition = ti.SecondaryMethod;
                    dlg.ParameterDescriptors = ((EditCommandDescriptor)cmdDescriptor).SecondaryMethodParameterDescriptors;
                }
                else
                {
                    dlg.SelectedTarget = cmdDescriptor.PrimaryTarget;
                    if (cmdDescriptor.TargetType == eTargetType.PersistenceMethod)
                    {
                        dlg.MethodDefinition = ti.PrimaryMethod;
                    }
                    else
                    {
                        // For non-persistence targets, the primary target itself serves as the
                        // method definition.
                        dlg.MethodDefinition = cmdDescriptor.PrimaryTarget;
                    }
                    dlg.ParameterDescriptors = cmdDescriptor.ParameterDescriptors;
                }
                DialogResult res = dlg.ShowDialog();
            }
            // The original value is returned even after OK, so the grid records no value change.
            return value;
        }
        

        /// <summary>
        /// Returning false keeps the grid from drawing a value thumbnail.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
