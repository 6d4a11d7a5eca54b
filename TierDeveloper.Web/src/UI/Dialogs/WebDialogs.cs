/*
 * Small modal Windows Forms dialogs that edit a web form manager's settings at design time.
 * DesignDialog builds the shared frame: it docks the body control its subclass passes in above an
 * OK/Cancel panel. Each subclass then takes that body back as Controls[0] and fills it from the
 * objects it was given. NamingConvention is read back through Convention. The other dialogs change
 * descriptors only in Apply, which they hook to the OK button's Click, so Cancel leaves parameter,
 * dependent and initialization descriptors unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TierDeveloper.Web.Utility;
using TierDeveloper.Web.UI.WebControls;
using Control = System.Web.UI.Control;

namespace TierDeveloper.Web.UI.Dialogs
{
    /// <summary>
    /// Common frame of the small design-time dialogs: a body control filling the form above an
    /// OK / Cancel pair.
    /// </summary>
    public class DesignDialog : Form
    {
        /// <summary>
        /// Protected so subclasses can hook Apply to OK and reach the button panel through
        /// OkButton.Parent.
        /// </summary>
        protected readonly Button OkButton = new Button();
        protected readonly Button CloseButton = new Button();

        protected DesignDialog(string title, System.Windows.Forms.Control body, Size size)
        {
            Text = title;
            ClientSize = size;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = MaximizeBox = false;
            Panel buttons = new Panel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 36;
            OkButton.Text = "OK";
            // Setting DialogResult makes each button close the modal form after its Click handlers
            // run, so Apply on OK finishes before ShowDialog returns.
            OkButton.DialogResult = DialogResult.OK;
            // Buttons are placed from the right edge: in the 320-wide dialogs OK lands at x=150
            // and Cancel at x=235.
            OkButton.Location = new Point(size.Width - 170, 6);
            CloseButton.Text = "Cancel";
            CloseButton.DialogResult = DialogResult.Cancel;
            CloseButton.Location = new Point(size.Width - 85, 6);
            buttons.Controls.Add(OkButton);
            buttons.Controls.Add(CloseButton);
            body.Dock = DockStyle.Fill;
            // The body is added first so subclasses find it at Controls[0]. Docking lays out the
            // later-added bottom panel first, which leaves the Fill body the space above it.
            Controls.Add(body);
            Controls.Add(buttons);
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = OkButton;
            CancelButton = CloseButton;
        }
    }

    /// <summary>
    /// The pattern a form manager names new controls by: {0} is the property, {1} the control type.
    /// </summary>
    public class NamingConvention : DesignDialog
    {
        public NamingConvention(string convention)
            : base("Naming Convention", new ComboBox(), new Size(320, 70))
        {
            // This is the combo box handed to the base constructor, found again at index 0.
            ComboBox box = (ComboBox)Controls[0];
            box.Items.AddRange(new object[] { "{0}{1}", "{1}{0}", "{0}" });
            // A null or empty convention starts on "{0}{1}". Any other text is shown as given,
            // even when it is not one of the three choices.
            box.Text = string.IsNullOrEmpty(convention) ? "{0}{1}" : convention;
        }

        public string Convention
        {
            // Reads the combo's text, so a pattern typed by hand is returned as well as a picked
            // one.
            get { return Controls[0].Text; }
        }
    }

    /// <summary>
    /// Where each parameter of a command's target gets its value. One row per parameter
    /// descriptor; a target without a method signature (a page) takes any number of parameters, so
    /// rows can then be added and removed. OK writes the rows back into ParameterDescriptors in place.
    /// </summary>
    public class ParameterConfiguration : DesignDialog
    {
        private readonly FormManager _formManager;
        /// <summary>
        /// Shared with the caller; Apply edits it in place.
        /// </summary>
        private DescritporCollection<ParameterDescriptor> _parameters;
        private readonly DataGridView _grid;
        private readonly Button _addButton = new Button();
        private readonly Button _removeButton = new Button();
        private Type _selectedObject;
        private string _selectedCommand;
        private string _selectedTarget;
        private string _methodDefinition;

        public ParameterConfiguration(FormManager formManager)
            : base("Parameters", new DataGridView(), new Size(480, 260))
        {
            _formManager = formManager;
            // The grid has three columns: the parameter's data type, its source as a ParameterType
            // name, and either a control name or a literal value.
            _grid = (DataGridView)Controls[0];
            _grid.AllowUserToAddRows = false;
            _grid.Columns.Add("DataType", "Type");
            _grid.Columns[0].ReadOnly = true;
            DataGridViewComboBoxColumn source = new DataGridViewComboBoxColumn();
            source.HeaderText = "Source";
            // The source column offers the enum's names so Apply can turn each cell back with
            // Enum.Parse.
            source.Items.AddRange(Enum.GetNames(typeof(ParameterType)));
            _grid.Columns.Add(source);
            _grid.Columns.Add("Value", "Control / Value");
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _addButton.Name = "btnAdd";
            _addButton.Text = "Add";
            _addButton.Location = new Point(6, 6);
            // A new row is a String parameter with a hard-coded empty value.
            _addButton.Click += delegate { _grid.Rows.Add("String", ParameterType.eHardCoded.ToString(), ""); };
            _removeButton.Text = "Remove";
            _removeButton.Location = new Point(91, 6);
            _removeButton.Click += delegate
            {
                if (_grid.CurrentRow != null)
                    _grid.Rows.Remove(_grid.CurrentRow);
            };
            // OkButton.Parent is the bottom button panel, so Add and Remove sit on its left side
            // next to OK and Cancel.
            OkButton.Parent.Controls.Add(_addButton);
            OkButton.Parent.Controls.Add(_removeButton);
            OkButton.Click += delegate { Apply(); };
        }

        public Type SelectedObject
        {
            get { return _selectedObject; }
            set { _selectedObject = value; }
        }

        public string SelectedCommand
        {
            get { return _selectedCommand; }
            set { _selectedCommand = value; }
        }

        public string SelectedTarget
        {
            get { return _selectedTarget; }
            set { _selectedTarget = value; }
        }

        public string MethodDefinition
        {
            get { return _methodDefinition; }
            set { _methodDefinition = value; }
        }

        public DescritporCollection<ParameterDescriptor> ParameterDescriptors
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        /// <summary>A target named without a signature (a page) takes any parameters.</summary>
        private bool FreeParameters
        {
            // For example, "Default.aspx" is free, while "GetById(Int32)" limits the parameters to
            // the stored rows.
            get { return MethodDefinition == null || MethodDefinition.IndexOf('(') < 0; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The title names the first of method, target or command that was set.
            Text = "Parameters of " + (MethodDefinition ?? SelectedTarget ?? SelectedCommand);
            // Data types and the number of rows can be edited only for free-parameter targets; a
            // method signature fixes both.
            _grid.Columns[0].ReadOnly = !FreeParameters;
            _addButton.Enabled = _removeButton.Enabled = FreeParameters;
            _grid.Rows.Clear();
            if (_parameters == null)
                return;
            foreach (ParameterDescriptor p in _parameters)
            {
                // Control-sourced parameters show their ControlName in the value column, and the
                // others show Value; Apply splits the column back the same way.
                string value = p.Type == ParameterType.eFromControl || p.Type == ParameterType.eListControl ? p.ControlName : p.Value;
                _grid.Rows.Add(p.DataType, p.Type.ToString(), value);
            }
        }

        /// <summary>Reads the rows back into the descriptors.</summary>
        public void Apply()
        {
            if (_parameters == null)
                return;
            for (int i = 0; i < _grid.Rows.Count; i++)
            {
                // Rows match descriptors by position. A row past the end appends a new descriptor,
                // and removing a middle row shifts the later rows onto earlier descriptors.
                if (i == _parameters.Count)
                    _parameters.Add(new ParameterDescriptor());
                ParameterDescriptor p = _parameters[i];
                p.DataType = (string)_grid.Rows[i].Cells[0].Value;
                p.Type = (ParameterType)Enum.Parse(typeof(ParameterType), (string)_grid.Rows[i].Cells[1].Value);
                // An empty value cell is stored as an empty string.
                string value = (string)_grid.Rows[i].Cells[2].Value ?? "";
                if (p.Type == ParameterType.eFromControl || p.Type == ParameterType.eListControl)
                    p.ControlName = value;
                else
                    p.Value = value;
            }
            // Descriptors past the last row are dropped: with 3 descriptors and 2 rows,
            // RemoveRange(2, 1) removes the third.
            if (_parameters.Count > _grid.Rows.Count)
                _parameters.RemoveRange(_grid.Rows.Count, _parameters.Count - _grid.Rows.Count);
        }
    }

    /// <summary>
    /// The commands of the other form managers on the page that run after this command: checked
    /// ones become dependents of the given descriptor type holding their ControlName.
    /// </summary>
    public class DependentsConfiguration : DesignDialog
    {
        private readonly CommandDescriptor _command;
        private readonly Type _descriptorType;
        private readonly CheckedListBox _list;

        public DependentsConfiguration(FormManager formManager, Type descriptorType, CommandDescriptor command)
            : base("Dependent Commands", new CheckedListBox(), new Size(320, 260))
        {
            _command = command;
            _descriptorType = descriptorType;
            _list = (CheckedListBox)Controls[0];
            _list.CheckOnClick = true;
            // Other form managers are searched for under the manager's parent, or under the
            // manager itself when it has no parent.
            Control page = formManager.Parent ?? formManager;
            foreach (Control control in Common.GetFormControls(page))
            {
                FormManager other = control as FormManager;
                // The manager's own commands are left out of the list.
                if (other == null || other == formManager)
                    continue;
                foreach (CommandDescriptor cd in other.CommandDescriptors)
                {
                    if (string.IsNullOrEmpty(cd.ControlName))
                        continue;
                    bool isDependent = false;
                    // A command starts checked when an existing dependent has the same
                    // ControlName.
                    foreach (CommandDescriptor d in command.DependentCommandDescriptors)
                        isDependent |= d.ControlName == cd.ControlName;
                    // Items are plain ControlName strings, which Apply reads back.
                    _list.Items.Add(cd.ControlName, isDependent);
                }
            }
            OkButton.Click += delegate { Apply(); };
        }

        public CheckedListBox Commands
        {
            get { return _list; }
        }

        public void Apply()
        {
            // Dependents are rebuilt from the checked names, so only ControlName carries over and
            // any other settings of earlier dependents are lost.
            _command.DependentCommandDescriptors.Clear();
            foreach (string name in _list.CheckedItems)
            {
                // The descriptor type needs a public parameterless constructor and must derive
                // from CommandDescriptor; otherwise creation or the cast throws.
                CommandDescriptor dependent = (CommandDescriptor)Activator.CreateInstance(_descriptorType);
                dependent.ControlName = name;
                _command.DependentCommandDescriptors.Add(dependent);
            }
        }
    }

    /// <summary>
    /// The command a form manager runs on its first load and the parameters it is given: fills the
    /// manager's InitializationDescriptor.
    /// </summary>
    public class Initialization : DesignDialog
    {
        private readonly FormManager _formManager;
        private readonly ComboBox _commands;

        public Initialization(FormManager formManager)
            : base("Initialization", new ComboBox(), new Size(320, 70))
        {
            _formManager = formManager;
            _commands = (ComboBox)Controls[0];
            _commands.DropDownStyle = ComboBoxStyle.DropDownList;
            // The empty first item stands for no initialization command.
            _commands.Items.Add("");
            foreach (CommandDescriptor cd in formManager.CommandDescriptors)
                if (!string.IsNullOrEmpty(cd.ControlName))
                    _commands.Items.Add(cd.ControlName);
            string current = formManager.InitializationDescriptor == null ? null : formManager.InitializationDescriptor.CommandName;
            // A stored command name that is no longer among the commands falls back to the empty
            // item.
            _commands.SelectedItem = _commands.Items.Contains(current ?? "") ? current ?? "" : "";
            OkButton.Click += delegate { Apply(); };
        }

        public ComboBox Commands
        {
            get { return _commands; }
        }

        /// <summary>
        /// Sets the command and copies its parameter descriptors, which the page fills from prm0,
        /// prm1 ... on the first load.
        /// </summary>
        public void Apply()
        {
            // The initialization descriptor is created the first time it is needed.
            if (_formManager.InitializationDescriptor == null)
                _formManager.InitializationDescriptor = new ControlInitializationDescriptor();
            ControlInitializationDescriptor init = _formManager.InitializationDescriptor;
            // The command name is empty when the blank item is chosen.
            init.CommandName = (string)_commands.SelectedItem;
            init.ParameterDescriptors.Clear();
            // The old parameters were cleared above; the parameters of each command whose
            // ControlName equals the chosen name are copied in.
            foreach (CommandDescriptor cd in _formManager.CommandDescriptors)
            {
                if (cd.ControlName != init.CommandName)
                    continue;
                foreach (ParameterDescriptor p in cd.ParameterDescriptors)
                {
                    // Copies go into new objects with the four fields set, so later edits to the
                    // command's parameters leave the initialization's own list unchanged.
                    ParameterDescriptor copy = new ParameterDescriptor();
                    copy.Type = p.Type;
                    copy.Value = p.Value;
                    copy.ControlName = p.ControlName;
                    copy.DataType = p.DataType;
                    init.ParameterDescriptors.Add(copy);
                }
            }
        }
    }
}
