/*
 * Property-grid editor for a list control item that opens a modal ParameterConfiguration dialog
 * preloaded from the item's FormManager and CommandDescriptor. EditValue always hands back the
 * incoming value unchanged.
 */
namespace TierDeveloper.Windows.Forms.Base.Designer
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Windows.Forms.Design.Behavior;
	using TierDeveloper.Windows.Forms.Dialogs;
	using TierDeveloper.Windows.Forms.Utility;

	internal class ListItemTypeEditor : UITypeEditor
	{
		/// <summary>Gets the edit style.</summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal style makes the grid show an ellipsis button that calls EditValue.
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>Edits the value.</summary>
		/// <param name="context">The context.</param>
		/// <param name="provider">The provider.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// context.Instance must be a ListControlItem whose CommandDescriptor is a
			// CommandDescriptor; any other instance makes these casts throw.
			ListControlItem item = (ListControlItem)context.Instance;
			FormManager fm = item.FormControl;
			CommandDescriptor cd = (CommandDescriptor)item.CommandDescriptor;
			// The dialog is built from the form manager's parent control and disposed by the using
			// block once it closes.
			using (ParameterConfiguration configuration = new ParameterConfiguration(fm.ParentControl))
			{
				configuration.BindingManager = fm;
				configuration.SelectedObject = item.DomainObject;
				configuration.SelectedCommand = cd.ControlName;
				configuration.SelectedTarget = cd.PrimaryTarget;
				cd.PrimaryMethodDefinition = cd.PrimaryMethodDefinition;
				// Persistence-method commands take their method definition from the item; every
				// other target type uses the command's primary target.
				if (cd.TargetType == eTargetType.PersistenceMethod)
				{
					configuration.MethodDefinition = item.MethodDefinition;
				}
				else
				{
					configuration.MethodDefinition = cd.PrimaryTarget;
				}
				configuration.ParameterDescriptors = cd.ParameterDescriptors;
				DialogResult result = configuration.ShowDialog();
			}

			return value;//value returned will not contain any of our postchanges
		}

		/// <summary>Determines whether [got paint value supported] [the specified context].</summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			// No thumbnail is painted beside the value in the grid.
			return false;
		}
	}//class ListItemTypeEditor
}//namespace
