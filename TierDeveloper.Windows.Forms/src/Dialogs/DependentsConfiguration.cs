/*
 * Lets the user pick the dependents of one command from the commands held by any form manager in
 * the same container. Load builds the candidate list and the check boxes together, and OK reads
 * them back by index, so the two must stay aligned. The caller sets DependentCommandDescriptors
 * before showing the dialog and reads it after OK; Cancel leaves it untouched.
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
    /// Chooses the commands a command clicks after it has run (its dependents): every other
    /// command of the same kind that a form manager on the form holds. OK writes the checked ones,
    /// in list order, into the DependentCommandDescriptors collection it was given.
    /// </summary>
    public class DependentsConfiguration : BaseForm
    {
        private Control _parentControl;
        /// <summary>
        /// Candidates must be instances of this type; instances of subclasses count as well.
        /// </summary>
        private Type _commandType;
        private CommandDescriptor _command;
        /// <summary>
        /// OK clears and refills this collection in place, so a collection supplied through the
        /// property receives the new selection.
        /// </summary>
        internal DescritporCollection<CommandDescriptor> _dependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
        /// <summary>
        /// Index i holds the command shown as list item i.
        /// </summary>
        private List<CommandDescriptor> _candidates = new List<CommandDescriptor>();

        private Label lblTitle;
        private CheckedListBox lstCommands;
        private Button btnOk;
        private Button btnCancel;

        public DependentsConfiguration(Control parentControl, Type commandType, CommandDescriptor command)
            : base(@"FormManager\DependentsConfiguration")
        {
            _parentControl = parentControl;
            _commandType = commandType;
            _command = command;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lstCommands = new CheckedListBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblTitle.Location = new Point(12, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(330, 30);
            this.lstCommands.CheckOnClick = true;
            this.lstCommands.Location = new Point(12, 42);
            this.lstCommands.Name = "lstCommands";
            this.lstCommands.Size = new Size(330, 184);
            this.btnOk.Location = new Point(186, 236);
            this.btnOk.Name = "btnOk";
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(267, 236);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";

            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(354, 271);
            this.Controls.AddRange(new Control[] { this.lblTitle, this.lstCommands, this.btnOk, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DependentsConfiguration";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Dependent Commands";
            this.HelpButtonClicked += new CancelEventHandler(this.OnHelpClicked);
            this.Load += new EventHandler(this.DependentsConfiguration_Load);
            this.ResumeLayout(false);
        }

        public DescritporCollection<CommandDescriptor> DependentCommandDescriptors
        {
            get { return _dependentCommandDescriptors; }
            set { _dependentCommandDescriptors = value; }
        }

        private void DependentsConfiguration_Load(object sender, EventArgs e)
        {
            // If the property was set to null, an empty collection takes its place, and OK then
            // writes into a collection the caller does not hold.
            if (_dependentCommandDescriptors == null)
                _dependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
            // A null command leaves the name blank.
            lblTitle.Text = "Commands clicked after '" + (_command == null ? "" : _command.ControlName) + "' has run:";

            // Both lists are cleared together so that a repeated Load keeps their indices aligned.
            _candidates.Clear();
            lstCommands.Items.Clear();
            foreach (CommandDescriptor cd in CommandsOnForm())
            {
                // Skips the command itself, commands marked deleted, and commands of another type.
                if (cd == _command || cd.MarkDeleted || !_commandType.IsInstanceOfType(cd))
                    continue;
                _candidates.Add(cd);
                // A box starts checked when its command is already in the dependents collection,
                // so reopening the dialog shows the saved choice.
                lstCommands.Items.Add(cd.ControlName + "  (" + cd.DisplayName + ")", _dependentCommandDescriptors.Contains(cd));
            }
        }

        /// <summary>The commands of every form manager in the designer's container.</summary>
        private IEnumerable<CommandDescriptor> CommandsOnForm()
        {
            List<CommandDescriptor> commands = new List<CommandDescriptor>();
            // The control's own Container is tried first, then its site's container; with neither,
            // the list holds only the command itself.
            IContainer container = _parentControl == null ? null : _parentControl.Container;
            if (container == null && _parentControl != null && _parentControl.Site != null)
                container = _parentControl.Site.Container;
            if (container != null)
            {
                foreach (IComponent component in container.Components)
                {
                    FormManager manager = component as FormManager;
                    // Commands are gathered from every manager in the container, not only from the
                    // one that owns the command.
                    if (manager != null && manager.CommandDescriptors != null)
                        commands.AddRange(manager.CommandDescriptors);
                }
            }
            // Adds the command when no manager in the container holds it.
            if (_command != null && !commands.Contains(_command))
                commands.Add(_command);
            return commands;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Example: with candidates A, B and C, and B and C checked, the collection ends up as
            // B, C; an earlier dependent that is now unchecked is dropped.
            _dependentCommandDescriptors.Clear();
            for (int i = 0; i < _candidates.Count; i++)
            {
                if (lstCommands.GetItemChecked(i))
                    _dependentCommandDescriptors.Add(_candidates[i]);
            }
            // The OK button has no DialogResult of its own, so it is set here; the Cancel button's
            // is set in InitializeComponent, and it closes the dialog without writing anything.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnHelpClicked(object sender, CancelEventArgs e)
        {
            ShowHelp("DependentDialog");
        }
    }
}
