/*
 * Acts as a modal type picker for target-form properties. It opens ObjectSelection on the
 * persistent-object page only for a property displayed as "Persistence Object", and on the
 * domain-object page for every other property. The dialog is loaded with the project's referenced
 * assemblies. OK returns the selection; otherwise the original value is kept.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using TierDeveloper.Windows.Forms.Dialogs;

namespace TierDeveloper.Windows.Forms.Utility
{
    class TargetFormTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            string displayName = context.PropertyDescriptor.DisplayName;

            // This is the reverse of ClassTypeEditor's test: everything except the exact,
            // case-sensitive name "Persistence Object" opens the domain-object page.
            bool isGetFormTypeWindow = !(string.Compare(displayName, "Persistence Object") == 0);

            // No current value is passed to the dialog, so nothing is preselected.
            using (ObjectSelection form = new ObjectSelection(isGetFormTypeWindow ? PageType.DomainObjectPage : PageType.PersistentObjectPage))
            {
                form.Assemblies = DTEManager.GetReferencedAssemblies(provider);	//Get ProjectAssemblies  
                DialogResult dr = form.ShowDialog();

                if (dr == DialogResult.OK)
                {
                    return form.SelectedObject;
                }
            }

            return value;
        }


        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return false;
        }


    }
}
