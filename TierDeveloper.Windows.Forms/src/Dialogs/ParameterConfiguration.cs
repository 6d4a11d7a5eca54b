/*
 * Edits a command's parameter descriptors as grid rows and copies them back only when every row
 * resolves. The caller sets the target, command, method definition, domain object, binding manager
 * and descriptor collection before showing the dialog. Load turns each descriptor into a row
 * through AddRow and ValueText. OK runs every row through ReadRow, which resolves type names, form
 * controls and grid columns against the parent control. Because descriptors change only after all
 * rows pass, Cancel or a failed row leaves the collection untouched.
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
    /// Says where each parameter of a command's target gets its value: the domain object, the
    /// bound collection, a control on the form, a grid column, a function of the form, or a
    /// hard-coded value. One row per parameter descriptor; a target without a method signature (a
    /// form) takes any number of parameters, so rows can then be added and removed. OK writes the
    /// rows back into the ParameterDescriptors collection it was given, in place.
    /// </summary>
    public class ParameterConfiguration : BaseForm
    {
        /// <summary>
        /// SourceNames and SourceTypes are parallel arrays: AddRow maps a type to its name, and
        /// ReadRow maps a name back to its type, so both must keep the same order and length. For
        /// example, eListControl at index 3 displays as "Grid Column".
        /// </summary>
        private static readonly string[] SourceNames = { "Domain Object", "Collection Object", "Control", "Grid Column", "Function", "Hard Coded" };
        private static readonly ParameterType[] SourceTypes = { ParameterType.eDomainObject, ParameterType.eCollectionObject, ParameterType.eFromControl,
                                                                ParameterType.eListControl, ParameterType.eFromFunction, ParameterType.eHardCoded };

        private Control _parentControl;
        private FormManager _bindingManager;
        private Type _selectedObject;
        private string _selectedTarget;
        private string _selectedCommand;
        private string _methodDefinition;
        /// <summary>
        /// Starts non-null, but the setter may store null, which Load then replaces with an empty
        /// collection.
        /// </summary>
        internal DescritporCollection<ParameterDescriptor> _parameterDescriptors = new DescritporCollection<ParameterDescriptor>();

        private Label lblCommand;
        private Label lblMethod;
        private DataGridView dgParameters;
        private DataGridViewTextBoxColumn colNo;
        private DataGridViewTextBoxColumn colType;
        private DataGridViewComboBoxColumn colSource;
        private DataGridViewTextBoxColumn colValue;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnOk;
        private Button btnCancel;

        public ParameterConfiguration(Control parentControl)
            : base(@"FormManager\ParameterConfiguration")
        {
            // The form that ReadRow and FindGridColumn search by name; when it is null, every
            // Control and Grid Column row fails.
            _parentControl = parentControl;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblCommand = new Label();
            this.lblMethod = new Label();
            this.dgParameters = new DataGridView();
            this.colNo = new DataGridViewTextBoxColumn();
            this.colType = new DataGridViewTextBoxColumn();
            this.colSource = new DataGridViewComboBoxColumn();
            this.colValue = new DataGridViewTextBoxColumn();
            this.btnAdd = new Button();
            this.btnRemove = new Button();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            ((ISupportInitialize)this.dgParameters).BeginInit();
            this.SuspendLayout();

            this.lblCommand.Location = new Point(12, 9);
            this.lblCommand.Name = "lblCommand";
            this.lblCommand.Size = new Size(460, 17);
            this.lblMethod.Location = new Point(12, 28);
            this.lblMethod.Name = "lblMethod";
            this.lblMethod.Size = new Size(460, 17);

            this.colNo.HeaderText = "#";
            this.colNo.Name = "colNo";
            this.colNo.ReadOnly = true;
            this.colNo.Width = 30;
            this.colType.HeaderText = "Data Type";
            this.colType.Name = "colType";
            this.colType.Width = 100;
            this.colSource.HeaderText = "Value From";
            this.colSource.Name = "colSource";
            this.colSource.Items.AddRange(SourceNames);
            this.colSource.Width = 120;
            this.colValue.HeaderText = "Control / Column / Function / Value";
            this.colValue.Name = "colValue";
            this.colValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dgParameters.AllowUserToAddRows = false;
            this.dgParameters.AllowUserToDeleteRows = false;
            this.dgParameters.Columns.AddRange(new DataGridViewColumn[] { this.colNo, this.colType, this.colSource, this.colValue });
            this.dgParameters.Location = new Point(12, 50);
            this.dgParameters.Name = "dgParameters";
            this.dgParameters.RowHeadersVisible = false;
            this.dgParameters.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgParameters.Size = new Size(460, 180);

            this.btnAdd.Location = new Point(12, 240);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Text = "&Add";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnRemove.Location = new Point(93, 240);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Text = "&Remove";
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            this.btnOk.Location = new Point(316, 240);
            this.btnOk.Name = "btnOk";
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(397, 240);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";

            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(484, 275);
            this.Controls.AddRange(new Control[] { this.lblCommand, this.lblMethod, this.dgParameters, this.btnAdd, this.btnRemove, this.btnOk, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ParameterConfiguration";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Parameters";
            this.HelpButtonClicked += new CancelEventHandler(this.OnHelpClicked);
            this.Load += new EventHandler(this.ParameterConfiguration_Load);
            ((ISupportInitialize)this.dgParameters).EndInit();
            this.ResumeLayout(false);
        }

        #region Accessors

        public FormManager BindingManager
        {
            get { return _bindingManager; }
            set { _bindingManager = value; }
        }

        /// <summary>The domain object whose instance a "Domain Object" parameter passes.</summary>
        public Type SelectedObject
        {
            get { return _selectedObject; }
            set { _selectedObject = value; }
        }

        public string SelectedTarget
        {
            get { return _selectedTarget; }
            set { _selectedTarget = value; }
        }

        public string SelectedCommand
        {
            get { return _selectedCommand; }
            set { _selectedCommand = value; }
        }

        /// <summary>The target method's signature, or the target form's name.</summary>
        public string MethodDefinition
        {
            get { return _methodDefinition; }
            set { _methodDefinition = value; }
        }

        public DescritporCollection<ParameterDescriptor> ParameterDescriptors
        {
            get { return _parameterDescriptors; }
            set { _parameterDescriptors = value; }
        }

        #endregion

        /// <summary>A target named without a signature (a form) takes any parameters.</summary>
        private bool FreeParameters
        {
            // For example, "Save(Customer c)" contains '(' and so has fixed parameters, while
            // "CustomerForm" or null allows free parameters.
            get { return _methodDefinition == null || _methodDefinition.IndexOf('(') < 0; }
        }

        private void ParameterConfiguration_Load(object sender, EventArgs e)
        {
            if (_parameterDescriptors == null)
                _parameterDescriptors = new DescritporCollection<ParameterDescriptor>();
            lblCommand.Text = "Command: " + _selectedCommand + "    Target: " + _selectedTarget;
            lblMethod.Text = (FreeParameters ? "Form: " : "Method: ") + (_methodDefinition ?? "").Trim();
            // With a fixed signature the type cell is read-only and rows cannot be added or
            // removed, so row i always stays descriptor i.
            colType.ReadOnly = !FreeParameters;
            btnAdd.Enabled = btnRemove.Enabled = FreeParameters;

            // Rows follow the collection's order, which is also their prm number.
            dgParameters.Rows.Clear();
            foreach (ParameterDescriptor pd in _parameterDescriptors)
                AddRow(pd.DataType, pd.ParameterType, ValueText(pd));
        }

        private void AddRow(Type dataType, ParameterType parameterType, string value)
        {
            // Rows.Add returns the new row's index, so the label prm{i} equals its position.
            int i = dgParameters.Rows.Add();
            DataGridViewRow row = dgParameters.Rows[i];
            row.Cells[colNo.Index].Value = "prm" + i;
            // A descriptor without a data type shows as "String".
            row.Cells[colType.Index].Value = dataType == null ? "String" : dataType.Name;
            row.Cells[colSource.Index].Value = SourceNames[Array.IndexOf(SourceTypes, parameterType)];
            row.Cells[colValue.Index].Value = value;
        }

        private static string ValueText(ParameterDescriptor pd)
        {
            switch (pd.ParameterType)
            {
                case ParameterType.eFromControl:
                    // For a sited component the site name is shown; otherwise the control's own
                    // Name is used.
                    return pd.Control == null ? "" : pd.Control.Site != null ? pd.Control.Site.Name : ((Control)pd.Control).Name;
                case ParameterType.eListControl:
                    return pd.GridCellControl == null ? "" : pd.GridCellControl.Name;
                default:
                    // Every other source shows ParameterValue as text, or "" when it is null.
                    return pd.ParameterValue == null ? "" : pd.ParameterValue.ToString();
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // New rows default to a string with a hard-coded empty value; ReadRow accepts an empty
            // hard-coded value.
            AddRow(typeof(string), ParameterType.eHardCoded, "");
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (dgParameters.SelectedRows.Count == 0)
                return;
            // Only the first selected row is removed.
            dgParameters.Rows.Remove(dgParameters.SelectedRows[0]);
            // Renumbers so the labels stay consecutive. For example, removing prm1 of three rows
            // turns the old prm2 into prm1.
            for (int i = 0; i < dgParameters.Rows.Count; i++)
                dgParameters.Rows[i].Cells[colNo.Index].Value = "prm" + i;
        }

        /// <summary>
        /// Builds a descriptor from each row; a row whose control, column, type or value cannot
        /// be resolved is reported and the dialog stays open.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Commits a cell that is still being edited, so its typed value is read below.
            dgParameters.EndEdit();
            List<ParameterDescriptor> result = new List<ParameterDescriptor>();
            // The first failing row ends the handler before any descriptor is touched.
            foreach (DataGridViewRow row in dgParameters.Rows)
            {
                string error;
                ParameterDescriptor pd = ReadRow(row, out error);
                if (pd == null)
                {
                    MessageBox.Show(this, row.Cells[colNo.Index].Value + ": " + error, "Parameters");
                    return;
                }
                result.Add(pd);
            }

            // Existing descriptor objects are updated in place, extra rows are appended, and
            // surplus descriptors are trimmed. For example, 3 descriptors and 2 rows update the
            // first two and remove the third.
            for (int i = 0; i < result.Count; i++)
            {
                if (i < _parameterDescriptors.Count)
                {
                    ParameterDescriptor pd = _parameterDescriptors[i];
                    pd.DataType = result[i].DataType;
                    pd.ParameterType = result[i].ParameterType;
                    pd.Control = result[i].Control;
                    pd.GridCellControl = result[i].GridCellControl;
                    pd.ParameterValue = result[i].ParameterValue;
                }
                else
                    _parameterDescriptors.Add(result[i]);
            }
            if (_parameterDescriptors.Count > result.Count)
                _parameterDescriptors.RemoveRange(result.Count, _parameterDescriptors.Count - result.Count);

            // btnOk has no DialogResult, so OK is set here; every earlier return keeps the dialog
            // open.
            DialogResult = DialogResult.OK;
            Close();
        }

        private ParameterDescriptor ReadRow(DataGridViewRow row, out string error)
        {
            error = null;
            string typeName = Convert.ToString(row.Cells[colType.Index].Value);
            // Resolves the type name shown in the cell, such as "String"; an unknown name yields
            // null.
            Type dataType = Common.GetParamType(typeName);
            int index = row.Index;
            // Under a fixed signature, the declared type of the original descriptor overrides the
            // cell text.
            if (!FreeParameters && index < _parameterDescriptors.Count && _parameterDescriptors[index].DataType != null)
                dataType = _parameterDescriptors[index].DataType;
            if (dataType == null)
            {
                error = "unknown data type '" + typeName + "'";
                return null;
            }
            // The result is -1 when the cell is empty or its text is not one of SourceNames.
            int source = Array.IndexOf(SourceNames, Convert.ToString(row.Cells[colSource.Index].Value));
            if (source < 0)
            {
                error = "choose where the value comes from";
                return null;
            }
            // Convert.ToString turns an empty cell into "", so Trim never sees null.
            string value = Convert.ToString(row.Cells[colValue.Index].Value).Trim();

            ParameterDescriptor pd = new ParameterDescriptor();
            pd.DataType = dataType;
            pd.ParameterType = SourceTypes[source];
            switch (pd.ParameterType)
            {
                case ParameterType.eFromControl:
                    // The lookup is by name among the parent form's controls.
                    pd.Control = _parentControl == null ? null : Common.GetFormControl(_parentControl, value);
                    if (pd.Control == null)
                        error = "no control named '" + value + "' on the form";
                    break;
                case ParameterType.eListControl:
                    pd.GridCellControl = FindGridColumn(value);
                    if (pd.GridCellControl == null)
                        error = "no grid column named '" + value + "' on the form";
                    break;
                case ParameterType.eFromFunction:
                    pd.ParameterValue = value;
                    if (value.Length == 0)
                        error = "name the function of the form that returns the value";
                    break;
                case ParameterType.eHardCoded:
                    pd.ParameterValue = value;
                    // Only primitive types are trial-converted, with the invariant culture. For
                    // example, "1.5" fails for Int32, while string, decimal and DateTime values
                    // are not checked. The stored value stays the raw string.
                    if (value.Length > 0 && dataType.IsPrimitive)
                    {
                        try { Convert.ChangeType(value, dataType, System.Globalization.CultureInfo.InvariantCulture); }
                        catch (Exception) { error = "'" + value + "' is not a " + dataType.Name; }
                    }
                    break;
                case ParameterType.eDomainObject:
                    // Passes when either the selected object or the manager's domain object is
                    // set.
                    if (_selectedObject == null && (_bindingManager == null || _bindingManager.DomainObject == null))
                        error = "there is no domain object to pass";
                    break;
            }
            // A Collection Object row has no case above, so it is accepted with only its type and
            // source checked.
            return error == null ? pd : null;
        }

        private DataGridViewColumn FindGridColumn(string name)
        {
            if (_parentControl == null)
                return null;
            // The first grid, in GetFormControls order, whose columns include this name wins;
            // Columns.Contains compares the name against each column's Name.
            foreach (Component c in Common.GetFormControls(_parentControl))
            {
                DataGridView grid = c as DataGridView;
                if (grid != null && grid.Columns.Contains(name))
                    return grid.Columns[name];
            }
            return null;
        }

        private void OnHelpClicked(object sender, CancelEventArgs e)
        {
            ShowHelp("ParametersDialog");
        }
    }
}
