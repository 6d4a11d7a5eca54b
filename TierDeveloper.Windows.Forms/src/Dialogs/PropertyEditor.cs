/*
 * Shows one object in a property grid within a fixed-size dialog, with a caption chosen from the
 * object's runtime type. The constructor builds the controls, classifies the object for the
 * caption, and then gives the same reference to the grid, which edits it in place. OK and Cancel
 * only set DialogResult, so Cancel does not undo edits already made in the grid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Utility;
using TierDeveloper.Windows.Forms.Validators;

namespace TierDeveloper.Windows.Forms.Dialogs
{
    /// <summary>
    /// Shows one object (a validator, a list control item, a bulk control item or a command's
    /// target item) in a property grid. The grid edits the object itself; callers read it back
    /// when the dialog returns OK.
    /// </summary>
    public class PropertyEditor : BaseForm
    {
        private object _selectedObject;
        private PropertyGrid pgProperties;
        private Button btnOk;
        private Button btnCancel;

        public PropertyEditor(object selectedObject)
            : base(@"FormManager\PropertyEditor")
        {
            _selectedObject = selectedObject;
            InitializeComponent();
            this.Text = Caption(EditorType(selectedObject));
            this.pgProperties.SelectedObject = selectedObject;
        }

        private void InitializeComponent()
        {
            this.pgProperties = new PropertyGrid();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.pgProperties.Location = new Point(12, 12);
            this.pgProperties.Name = "pgProperties";
            this.pgProperties.Size = new Size(330, 300);
            this.pgProperties.ToolbarVisible = false;
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(186, 322);
            this.btnOk.Name = "btnOk";
            this.btnOk.Text = "OK";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(267, 322);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";

            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(354, 357);
            this.Controls.AddRange(new Control[] { this.pgProperties, this.btnOk, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropertyEditor";
            this.StartPosition = FormStartPosition.CenterParent;
            this.HelpButtonClicked += new CancelEventHandler(this.OnHelpClicked);
            this.ResumeLayout(false);
        }

        public object SelectedObject
        {
            get { return _selectedObject; }
        }

        /// <summary>
        /// The checks run in order, so an object that matches more than one type gets the first
        /// match. Anything else, including null, falls through to TargetForm.
        /// </summary>
        private static PropertyEditorType EditorType(object o)
        {
            if (o is BaseValidator)
                return PropertyEditorType.Validator;
            if (o is ListControlItem)
                return PropertyEditorType.ListControl;
            if (o is BulkControlItem)
                return PropertyEditorType.BulkControl;
            return PropertyEditorType.TargetForm;
        }

        private static string Caption(PropertyEditorType type)
        {
            switch (type)
            {
                case PropertyEditorType.Validator: return "Validator Properties";
                case PropertyEditorType.ListControl: return "List Control Properties";
                case PropertyEditorType.BulkControl: return "Bulk Control Properties";
                // Also covers any enum value without its own case.
                default: return "Target Properties";
            }
        }

        private void OnHelpClicked(object sender, CancelEventArgs e)
        {
            ShowHelp("PropertyEditorDialog");
        }
    }
}
