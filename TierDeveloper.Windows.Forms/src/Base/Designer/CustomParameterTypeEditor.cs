/*
 * Opens a modal parameter-configuration dialog from a property grid for a list-control target
 * item, filling it from that item's form manager and command descriptor. EditValue always returns
 * the value it was given.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using TierDeveloper.Windows.Forms.Dialogs;
using TierDeveloper.Windows.Forms.Utility;

namespace TierDeveloper.Windows.Forms.Base.Designer
{
    internal class CustomParameterTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal style makes the property grid show an ellipsis button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {

            // context.Instance is cast without a check, so a property owned by anything other than
            // a TargetItemForListControl throws InvalidCastException.
            TargetItemForListControl tprmDescrs = (TargetItemForListControl)context.Instance;
            FormManager bindingMgr = tprmDescrs.FormControl;
            CommandDescriptor cmdDesr = tprmDescrs.CommandDescriptor;
            
            using (ParameterConfiguration cdFrm = new ParameterConfiguration(bindingMgr.ParentControl))
            {
                cdFrm.BindingManager = bindingMgr;
                cdFrm.SelectedObject = bindingMgr.DomainObject;
                cdFrm.SelectedCommand = cmdDesr.ControlName;
                cdFrm.SelectedTarget = cmdDesr.PrimaryTarget;

                // Leading whitespace is stripped from the stored primary method definition before
                // the dialog opens; a null definition would throw here.
                cmdDesr.PrimaryMethodDefinition = cmdDesr.PrimaryMethodDefinition.TrimStart();
                // Persistence-method targets take their method definition from the target item;
                // every other target type uses the primary target.
                if (cmdDesr.TargetType == eTargetType.PersistenceMethod)
                {
                    cdFrm.MethodDefinition =  tprmDescrs.PrimaryMethod;
                }
                else
                {
                    cdFrm.MethodDefinition = cmdDesr.PrimaryTarget;
                }
                cdFrm.ParameterDescriptors = cmdDesr.ParameterDescriptors;
                DialogResult result = cdFrm.ShowDialog();
            }
            return value;
        }

        /// <summary>
        /// Returning false means the grid draws no small value preview beside the property.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
