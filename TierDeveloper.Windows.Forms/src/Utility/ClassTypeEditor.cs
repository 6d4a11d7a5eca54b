/*
 * Acts as a modal type picker for the property grid. When the property's display name is
 * "DomainObject" or "Domain Object", it opens the domain-object page of ObjectSelection; otherwise
 * it opens the persistent-object page. The current Type is preselected, and the dialog lists the
 * assemblies that DTEManager reports for the project. OK returns the selected object; any other
 * result keeps the original value.
 */
using System.Windows.Forms;
using System.Drawing.Design;
using TierDeveloper.Windows.Forms.Dialogs;
using System.ComponentModel;
using System;

namespace TierDeveloper.Windows.Forms.Utility
{
    class ClassTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            string displayName = context.PropertyDescriptor.DisplayName;

            // string.Compare is case-sensitive here, so "domain object" would open the
            // persistent-object page.
            bool isGetFormTypeWindow = (string.Compare(displayName, "DomainObject") == 0) || (string.Compare(displayName, "Domain Object") == 0);

            // The current value is cast to Type: a null value passes through as no selection, and
            // a value of any other type throws InvalidCastException.
            using (ObjectSelection form = new ObjectSelection(isGetFormTypeWindow ? PageType.DomainObjectPage : PageType.PersistentObjectPage, (Type)value))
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
