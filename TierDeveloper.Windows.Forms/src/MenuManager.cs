using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// Component on an MDI parent form holding the menu commands (MenuCommandDescriptor) that
    /// open child forms. It gives the commands their hosting form and the user name that
    /// replaces "$user" in hard-coded parameters.
    /// </summary>
    [ToolboxItem(true), Category("IxteVik WinControls")]
    [Editor("TierDeveloper.Windows.Forms.Designer.MenuInitializationEditor, TierDeveloper.Windows.Forms", typeof(ComponentEditor))]
    public class MenuManager : Component
    {
        private DescritporCollection<MenuCommandDescriptor> _commandDescriptors = new DescritporCollection<MenuCommandDescriptor>();
        private Form _parentForm;
        private string _loggedInUser;

        public MenuManager()
        {
        }

        public MenuManager(IContainer container)
        {
            container.Add(this);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DescritporCollection<MenuCommandDescriptor> CommandDescriptors
        {
            get { return _commandDescriptors; }
        }

        /// <summary>
        /// The MDI parent form; when not set, it is found from the command controls.
        /// </summary>
        public Form ParentForm
        {
            get { return _parentForm; }
            set { _parentForm = value; }
        }

        /// <summary>
        /// Defaults to the name of the current thread principal, else the Windows user name.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LoggedInUser
        {
            get
            {
                if (!string.IsNullOrEmpty(_loggedInUser))
                    return _loggedInUser;
                if (Thread.CurrentPrincipal != null && !string.IsNullOrEmpty(Thread.CurrentPrincipal.Identity.Name))
                    return Thread.CurrentPrincipal.Identity.Name;
                return Environment.UserName;
            }
            set { _loggedInUser = value; }
        }

        public Form GetHostingForm()
        {
            if (_parentForm != null)
                return _parentForm;
            foreach (MenuCommandDescriptor command in _commandDescriptors)
            {
                Control control = command.Control as Control;
                ToolStripItem item = command.Control as ToolStripItem;
                while (item != null && item.Owner == null && item.OwnerItem != null)
                    item = item.OwnerItem;
                while (item != null && item.Owner is ToolStripDropDown && ((ToolStripDropDown)item.Owner).OwnerItem != null)
                    item = ((ToolStripDropDown)item.Owner).OwnerItem;
                if (item != null)
                    control = item.Owner;
                if (control != null && control.FindForm() != null)
                    return control.FindForm();
            }
            return null;
        }

        /// <summary>
        /// Enables every link label command again (a link is disabled while its form is open).
        /// </summary>
        public void EnableAllLinks()
        {
            foreach (MenuCommandDescriptor command in _commandDescriptors)
            {
                if (command.Control is LinkLabel)
                    ((LinkLabel)command.Control).Enabled = true;
            }
        }
    }
}
