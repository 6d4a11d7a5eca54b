/*
 * Edits a control-naming pattern in one text box, which ConventionalName reads and writes
 * directly. The caller assigns the pattern before showing and reads it back after an OK result.
 * Each edit refreshes a preview label, and OK refuses a pattern that lacks {0}.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Utility;

namespace TierDeveloper.Windows.Forms.Dialogs
{
    /// <summary>
    /// Edits the pattern new control names are built from: {0} stands for the field and {1} for
    /// the control's type name, e.g. "{0}{1}" names the text box of field Name "NameTextBox".
    /// </summary>
    public class NamingConvention : BaseForm
    {
        private Label lblPattern;
        private TextBox txtPattern;
        private Label lblExample;
        private Button btnOk;
        private Button btnCancel;

        public NamingConvention()
            : base(@"FormManager\NamingConvention")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblPattern = new Label();
            this.txtPattern = new TextBox();
            this.lblExample = new Label();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblPattern.Location = new Point(12, 12);
            this.lblPattern.Name = "lblPattern";
            this.lblPattern.Size = new Size(330, 17);
            this.lblPattern.Text = "Control name ({0} = field, {1} = control type):";
            this.txtPattern.Location = new Point(12, 32);
            this.txtPattern.Name = "txtPattern";
            this.txtPattern.Size = new Size(330, 20);
            this.txtPattern.TextChanged += new EventHandler(this.txtPattern_TextChanged);
            this.lblExample.Location = new Point(12, 60);
            this.lblExample.Name = "lblExample";
            this.lblExample.Size = new Size(330, 17);
            this.btnOk.Location = new Point(186, 88);
            this.btnOk.Name = "btnOk";
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(267, 88);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";

            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(354, 123);
            this.Controls.AddRange(new Control[] { this.lblPattern, this.txtPattern, this.lblExample, this.btnOk, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NamingConvention";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Naming Convention";
            this.HelpButtonClicked += new CancelEventHandler(this.OnHelpClicked);
            this.ResumeLayout(false);
        }

        public string ConventionalName
        {
            get { return txtPattern.Text; }
            // Assigning a value different from the current text raises TextChanged, so the preview
            // fills in before the dialog shows.
            set { txtPattern.Text = value; }
        }

        private void txtPattern_TextChanged(object sender, EventArgs e)
        {
            // Spaces are dropped only in the preview; the stored pattern keeps them. For example,
            // "{0} {1}" previews as "NameTextBox".
            lblExample.Text = "Example: " + txtPattern.Text.Replace("{0}", "Name").Replace("{1}", "TextBox").Replace(" ", "");
        }

        /// <summary>The pattern must name the field, or every control of a type would clash.</summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Only {0} is required; {1} and any other text are optional.
            if (txtPattern.Text.IndexOf("{0}") < 0)
            {
                MessageBox.Show(this, "The name must contain {0}, the field.", "Naming Convention");
                return;
            }
            // btnOk carries no DialogResult, so OK is set explicitly; after the refusal above the
            // dialog stays open.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnHelpClicked(object sender, CancelEventArgs e)
        {
            ShowHelp("NamingConventionDialog");
        }
    }
}
