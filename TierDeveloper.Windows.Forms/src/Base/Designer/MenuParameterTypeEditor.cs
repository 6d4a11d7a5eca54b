using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Dialogs;
using TierDeveloper.Windows.Forms.Utility;

namespace TierDeveloper.Windows.Forms.Base.Designer
{
    /// <summary>
    /// Editor for a menu command's parameters: opens the parameter configuration dialog on the
    /// command descriptor of the MenuTargetItem being edited. The dialog changes the descriptor's
    /// ParameterDescriptors collection itself, so the value is handed back unchanged.
    /// </summary>
    class MenuParameterTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            MenuTargetItem item = (MenuTargetItem)context.Instance;
            MenuManager menuMgr = item.FormControl;
            CommandDescriptor cmdDescriptor = item.CommandDescriptor;

            using (ParameterConfiguration pc = new ParameterConfiguration(menuMgr == null ? null : menuMgr.ParentForm))
            {
                if (item.AutoPopulate)
                    pc.MethodDefinition = item.TargetMethod;
                pc.SelectedTarget = item.TargetName;
                if (cmdDescriptor != null)
                {
                    pc.SelectedCommand = cmdDescriptor.ControlName;
                    pc.ParameterDescriptors = cmdDescriptor.ParameterDescriptors;
                }
                pc.ShowDialog();
            }
            return value;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
