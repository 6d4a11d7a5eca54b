using System;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.Design;

namespace TierDeveloper.Web.UI.WebControls.Designer
{
    /// <summary>
    /// Base designer of the form managers: puts the controls the configuration creates on the page
    /// next to the form manager and takes them off again.
    /// </summary>
    public class FormManagerDesigner : ControlDesigner
    {
        protected DesignerActionListCollection _actionLists;

        public void AddControl(Control control)
        {
            if (RootDesigner == null)
                throw new InvalidOperationException("The form manager is not on a page designer.");
            RootDesigner.AddControlToDocument(control, (Control)Component, ControlLocation.After);
        }

        public void RemoveControl(Control control)
        {
            if (RootDesigner != null)
                RootDesigner.RemoveControlFromDocument(control);
        }

        public IDesignerHost GetDesignerHost()
        {
            return (IDesignerHost)GetService(typeof(IDesignerHost));
        }
    }
}
