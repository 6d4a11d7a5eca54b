/*
 * Opens a parameter configuration dialog, as a modal property-grid editor, for the form target
 * item being edited. EditValue casts the grid's instance to FormTargetItem and copies several
 * values from it into the dialog: its form manager, the domain object, the target method when
 * AutoPopulate is set, the target name, and the command's control name and parameter descriptors.
 * It then shows the dialog and returns the incoming value unchanged, so this editor never replaces
 * the property value itself.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using TierDeveloper.Windows.Forms.Dialogs;
using System.ComponentModel;

namespace TierDeveloper.Windows.Forms.Base.Designer
{
    class FormParameterTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }


        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            TierDeveloper.Windows.Forms.Utility.FormTargetItem ttcm = (TierDeveloper.Windows.Forms.Utility.FormTargetItem)context.Instance;

            FormManager BindingMgr = ttcm.FormControl;
            CommandDescriptor objCommandDescriptor= ttcm.CommandDescriptor;
            using (ParameterConfiguration pc = new TierDeveloper.Windows.Forms.Dialogs.ParameterConfiguration(BindingMgr.ParentControl))
            {
                pc.BindingManager = BindingMgr;
                // The type check is exact, so a subclass of SearchFormManager still passes its
                // domain object to the dialog; only a plain SearchFormManager skips it.
                if (BindingMgr.GetType() != typeof(SearchFormManager))
                {
                    pc.SelectedObject = BindingMgr.DomainObject;
                }
                if (ttcm.AutoPopulate)
                {
                    pc.MethodDefinition = ttcm.TargetMethod;
                }
                pc.SelectedTarget = ttcm.TargetName;
                // With no command descriptor, the dialog gets no selected command and no parameter
                // list.
                if (objCommandDescriptor != null)
                {
                    pc.SelectedCommand = objCommandDescriptor.ControlName;
                    pc.ParameterDescriptors = objCommandDescriptor.ParameterDescriptors;
                }
                pc.ShowDialog();
               
            }

            // The dialog result is ignored; the same value comes back whether the dialog was
            // accepted or cancelled.
            return value;


        }


        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return false;
        }


    }
}
