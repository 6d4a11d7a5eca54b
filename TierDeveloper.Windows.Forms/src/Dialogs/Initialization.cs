/*
 * Fills two pickers from the manager's parent control and, on OK, writes the picks back as the
 * manager's initialization descriptor. Load walks Common.GetFormControls once. Buttons and link
 * labels go to the command combo, and value-holding controls go to the check list. Each control is
 * also appended to a private list, so item positions map straight back to control objects. OK
 * reads those lists by index, checks that values have a command, and either replaces or clears the
 * descriptor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Utility;

namespace TierDeveloper.Windows.Forms.Dialogs
{
    /// <summary>
    /// Sets what a form manager does when its form opens: the controls that receive the values
    /// the opening form passes ("prm0", "prm1", ... of its HashTable, in list order) and the
    /// button or link label then clicked. OK stores them as the manager's InitializationDescriptor;
    /// with neither chosen the descriptor is removed.
    /// </summary>
    public class Initialization : BaseForm
    {
        /// <summary>
        /// This entry always sits at combo index 0, so combo index k &gt; 0 maps to _commands[k -
        /// 1].
        /// </summary>
        private const string NoCommand = "(none)";
        private FormManager _manager;
        private List<Control> _commands = new List<Control>();
        /// <summary>
        /// Kept parallel to lstParameters: check-list item i is _valueControls[i], because both are
        /// appended in the same step.
        /// </summary>
        private List<Control> _valueControls = new List<Control>();

        private Label lblCommand;
        private ComboBox cmbCommand;
        private Label lblParameters;
        private CheckedListBox lstParameters;
        private Button btnOk;
        private Button btnCancel;

        public Initialization(FormManager manager)
            : base(@"FormManager\Initialization")
        {
            _manager = manager;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblCommand = new Label();
            this.cmbCommand = new ComboBox();
            this.lblParameters = new Label();
            this.lstParameters = new CheckedListBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblParameters.Location = new Point(12, 9);
            this.lblParameters.Name = "lblParameters";
            this.lblParameters.Size = new Size(330, 17);
            this.lblParameters.Text = "Controls receiving the parameters (prm0, prm1, ...):";
            this.lstParameters.CheckOnClick = true;
            this.lstParameters.Location = new Point(12, 29);
            this.lstParameters.Name = "lstParameters";
            this.lstParameters.Size = new Size(330, 154);
            this.lblCommand.Location = new Point(12, 192);
            this.lblCommand.Name = "lblCommand";
            this.lblCommand.Size = new Size(330, 17);
            this.lblCommand.Text = "Command clicked when the form opens:";
            this.cmbCommand.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCommand.Location = new Point(12, 212);
            this.cmbCommand.Name = "cmbCommand";
            this.cmbCommand.Size = new Size(330, 21);
            this.btnOk.Location = new Point(186, 246);
            this.btnOk.Name = "btnOk";
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(267, 246);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";

            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(354, 281);
            this.Controls.AddRange(new Control[] { this.lblParameters, this.lstParameters, this.lblCommand, this.cmbCommand, this.btnOk, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Initialization";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Initialization";
            this.HelpButtonClicked += new CancelEventHandler(this.OnHelpClicked);
            this.Load += new EventHandler(this.Initialization_Load);
            this.ResumeLayout(false);
        }

        private void Initialization_Load(object sender, EventArgs e)
        {
            ControlInitializationDescriptor current = _manager.InitializationDescriptor;
            Control parent = _manager.ParentControl;

            cmbCommand.Items.Add(NoCommand);
            // With no parent control, the method returns after this, so "(none)" is the only
            // choice and OK clears the descriptor.
            cmbCommand.SelectedIndex = 0;
            if (parent == null)
                return;
            foreach (Component c in Common.GetFormControls(parent))
            {
                Control control = c as Control;
                if (control == null)
                    continue;
                // Controls of any other kind, such as panels, appear in neither list.
                if (control is Button || control is LinkLabel)
                {
                    _commands.Add(control);
                    cmbCommand.Items.Add(control.Name);
                    // The match is by reference. For example, the third command found makes
                    // Items.Count 4, so index 3 is selected, which maps back to _commands[2].
                    if (current != null && current.Command == control)
                        cmbCommand.SelectedIndex = cmbCommand.Items.Count - 1;
                }
                else if (control is TextBoxBase || control is ListControl || control is Label || control is DateTimePicker || control is CheckBox)
                {
                    _valueControls.Add(control);
                    // A control counts as used if any saved parameter refers to it, so it opens
                    // already checked.
                    bool used = false;
                    if (current != null && current.ParameterDescriptors != null)
                        foreach (ParameterDescriptor pd in current.ParameterDescriptors)
                            used |= pd.Control == control;
                    lstParameters.Items.Add(control.Name, used);
                }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            List<ParameterDescriptor> parameters = new List<ParameterDescriptor>();
            for (int i = 0; i < _valueControls.Count; i++)
            {
                if (lstParameters.GetItemChecked(i))
                    parameters.Add(new ParameterDescriptor(typeof(string), _valueControls[i]));
            }
            // For example, SelectedIndex 2 gives _commands[1], and SelectedIndex 0 ("(none)")
            // gives null.
            Control command = cmbCommand.SelectedIndex > 0 ? _commands[cmbCommand.SelectedIndex - 1] : null;

            // At run time the command is clicked after the values are filled in, so values need one.
            if (command == null && parameters.Count > 0)
            {
                MessageBox.Show(this, "Choose the command that uses these values.", "Initialization");
                return;
            }
            // Reached with no command only when nothing is checked, so the descriptor is removed.
            if (command == null)
                _manager.InitializationDescriptor = null;
            else
                _manager.InitializationDescriptor = new ControlInitializationDescriptor(command, parameters.ToArray());

            // btnOk has no DialogResult of its own, so OK is set here; the validation return above
            // leaves the dialog open.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnHelpClicked(object sender, CancelEventArgs e)
        {
            ShowHelp("InitializationDialog");
        }
    }
}
