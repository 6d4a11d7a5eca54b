/*
 * Gives a bulk control item's property a modal editor that opens the parameter configuration
 * dialog, preloaded from the item's command descriptor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Utility;
using TierDeveloper.Windows.Forms.Dialogs;

namespace TierDeveloper.Windows.Forms.Base.Designer
{
	internal class BulkItemTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Assumes the instance being edited is a BulkControlItem; any other instance fails
			// this cast.
			BulkControlItem control = (BulkControlItem)context.Instance;
			FormManager dsManager = control.FormControl;

			CommandDescriptor cmdDescriptor = control.CommandDescriptor;

			using (ParameterConfiguration  dialog = new ParameterConfiguration(dsManager.ParentControl))
			{
				dialog.BindingManager = dsManager;

				dialog.SelectedCommand = cmdDescriptor.ControlName;
				dialog.SelectedTarget = cmdDescriptor.PrimaryTarget;
				cmdDescriptor.PrimaryMethodDefinition = cmdDescriptor.PrimaryMethodDefinition;
				// Persistence-method commands take their method definition from the item itself;
				// all other commands use the command's primary target.
				if (cmdDescriptor.TargetType == eTargetType.PersistenceMethod) 
				{
					dialog.MethodDefinition = control.MethodDefinition;
				} 
				else 
				{
					dialog.MethodDefinition = cmdDescriptor.PrimaryTarget;
				}
				dialog.ParameterDescriptors = cmdDescriptor.ParameterDescriptors;

				DialogResult ret = dialog.ShowDialog();

			}
			// The incoming value is returned unchanged whatever the dialog result, so the property
			// itself is never replaced.
			return value;
		}

		/// <summary>
		/// Returning false means no preview is painted beside the value in the property grid.
		/// </summary>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
