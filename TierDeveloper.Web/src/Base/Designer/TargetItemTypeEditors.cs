/*
 * Property-grid editors for the web form designer. Each CommandParameterTypeEditor subclass casts
 * the grid's selected item, takes its form manager, command and method text, and opens
 * ParameterConfiguration on that command's own parameter collection. The dialog writes into that
 * collection when OK is clicked, so these editors hand back the property value they were given.
 * TargetItemTypeEditor instead opens ObjectSelection to pick a class and returns the chosen Type
 * on OK. ListValidatorTypeEditor turns that choice into the class's full name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using TierDeveloper.Web.Utility;
using TierDeveloper.Web.UI.Dialogs;
using TierDeveloper.Web.UI.WebControls;
using DTEManager = TierDeveloper.Windows.Forms.Utility.DTEManager;

namespace TierDeveloper.Web.Base.Designer
{
    /// <summary>
    /// Parameters of a list or read-only form's command method, as ParameterTypeEditor does for the
    /// edit form's items.
    /// </summary>
    public abstract class CommandParameterTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Modal makes the property grid show an ellipsis button that calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// The four item editors below share this method; each one chooses which method text to
        /// pass.
        /// </summary>
        protected static object Edit(FormManager formControl, CommandDescriptor command, string method, object value)
        {
            using (ParameterConfiguration dlg = new ParameterConfiguration(formControl))
            {
                dlg.SelectedObject = formControl.DomainObjectType;
                dlg.SelectedCommand = command.ControlName;
                dlg.SelectedTarget = command.PrimaryTarget;
                // A persistence-method target gets the caller's method text. Any other target type
                // gets the target name, which ParameterConfiguration treats as a free-parameter
                // target unless the name contains '('.
                dlg.MethodDefinition = command.TargetType == eTargetType.PersistenceMethod ? method : command.PrimaryTarget;
                // The dialog gets the command's own collection rather than a copy, so edits made
                // on OK land directly in the command.
                dlg.ParameterDescriptors = command.ParameterDescriptors;
                dlg.ShowDialog();
            }
            // The ShowDialog result is not needed: Cancel never runs the dialog's Apply, and in
            // both cases the grid keeps the value that was passed in.
            return value;
        }
    }

    public class ListParameterTypeEditor : CommandParameterTypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The editor must be attached to a property of a TargetItemForListControl; the cast
            // throws for any other instance.
            TargetItemForListControl ti = (TargetItemForListControl)context.Instance;
            return Edit(ti.FormControl, ti.CommandDescriptor, ti.PrimaryMethod, value);
        }
    }

    public class ReadOnlyParameterTypeEditor : CommandParameterTypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            TargetItemForReadOnlyControl ti = (TargetItemForReadOnlyControl)context.Instance;
            return Edit(ti.FormControl, ti.CommandDescriptor, ti.PrimaryMethod, value);
        }
    }

    /// <summary>Parameters of a search's list item and of its bulk (persistence) item, named by string in ListItem.cs.</summary>
    public class ListItemTypeEditor : CommandParameterTypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Passes the item's MethodDefinition, where the two editors above pass a
            // PrimaryMethod.
            ListControlItem ti = (ListControlItem)context.Instance;
            return Edit(ti.FormControl, ti.CommandDescriptor, ti.MethodDefinition, value);
        }
    }

    public class BulkItemTypeEditor : CommandParameterTypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            BulkControlItem ti = (BulkControlItem)context.Instance;
            return Edit(ti.FormControl, ti.CommandDescriptor, ti.MethodDefinition, value);
        }
    }

    /// <summary>Parameters given to a target form (query string prmN) or its load method.</summary>
    public class FormParameterTypeEditor : CommandParameterTypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            FormTargetItem ti = (FormTargetItem)context.Instance;
            using (ParameterConfiguration dlg = new ParameterConfiguration(ti.FormControl))
            {
                // For a search form manager SelectedObject stays null, so the dialog gets no
                // domain class.
                if (!(ti.FormControl is SearchFormManager))
                    dlg.SelectedObject = ti.FormControl.DomainObjectType;
                // Without AutoPopulate, MethodDefinition stays null. That makes every parameter
                // free, so rows can be added and removed for the prmN query-string values.
                if (ti.AutoPopulate)
                    dlg.MethodDefinition = ti.TargetMethod;
                dlg.SelectedTarget = ti.TargetName;
                // A target item may have no command; SelectedCommand then stays null.
                if (ti.CommandDescriptor != null)
                    dlg.SelectedCommand = ti.CommandDescriptor.ControlName;
                dlg.ParameterDescriptors = ti.ParameterDescriptors;
                dlg.ShowDialog();
            }
            return value;
        }
    }
}

namespace TierDeveloper.Web.UI.WebControls.Designer
{
    /// <summary>The persistence (or, for a Domain* property, domain) class, chosen in ObjectSelection.</summary>
    public class TargetItemTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A property named like "DomainObjectType" opens the domain page. Any other name, or a
            // missing context or property descriptor, opens the persistence page.
            bool domain = context != null && context.PropertyDescriptor != null && context.PropertyDescriptor.Name.StartsWith("Domain");
            using (ObjectSelection dlg = new ObjectSelection(domain ? PageType.DomainObjectPage : PageType.PersistentObjectPage))
            {
                dlg.SelectedObject = value as Type;
                // With no provider, a null discovery service is handed to GetReferencedAssemblies.
                ITypeDiscoveryService discovery = provider == null ? null : (ITypeDiscoveryService)provider.GetService(typeof(ITypeDiscoveryService));
                dlg.Assemblies = DTEManager.GetReferencedAssemblies(discovery);
                // Only OK replaces the value; Cancel or closing the dialog returns the value that
                // was passed in.
                if (dlg.ShowDialog() == DialogResult.OK)
                    return dlg.SelectedObject;
            }
            return value;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }

    /// <summary>The class editors ListItem.cs names by string.</summary>
    public class TargetListTypeEditor : TargetItemTypeEditor { }

    public class PersistenceItemTypeEditor : TargetItemTypeEditor { }

    /// <summary>ListValidator keeps the chosen class by its full name.</summary>
    public class ListValidatorTypeEditor : TargetItemTypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Null is passed as the starting value because the stored value is a name string, not
            // a Type. On Cancel the base hands back that null, and the old name is kept.
            Type chosen = base.EditValue(context, provider, null) as Type;
            return chosen == null ? value : chosen.FullName;
        }
    }
}
