/*
 * Shows a modal dialog for editing a pattern string. Picking an entry in the list copies its
 * pattern into the text box, and OK accepts the text only when a Regex can be built from it. The
 * edited text is returned on OK; on Cancel, or any other close, the incoming value is returned.
 * The dialog is shown through the designer's editor service when the provider offers one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TierDeveloper.Windows.Forms.Validators
{
    /// <summary>
    /// Editor of a RegularExpressionValidator's ValidationExpression: a modal dialog offering
    /// common expressions, or one typed in; an expression that does not parse is refused.
    /// </summary>
    public class RegularExpressionTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Each row pairs the name shown in the list (column 0) with its pattern (column 1), so a
        /// list index is also a row index.
        /// </summary>
        private static readonly string[,] Standard =
        {
            { "Internet e-mail address", @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" },
            { "Internet URL", @"http(s)?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?" },
            { "U.S. phone number", @"((\(\d{3}\) ?)|(\d{3}-))?\d{3}-\d{4}" },
            { "U.S. ZIP code", @"\d{5}(-\d{4})?" },
            { "Whole number", @"^-?\d+$" },
            { "Decimal number", @"^-?\d+(\.\d+)?$" },
        };

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (Form dialog = new Form())
            {
                ListBox lstStandard = new ListBox();
                TextBox txtExpression = new TextBox();
                Button btnOk = new Button();
                Button btnCancel = new Button();
                dialog.Text = "Regular Expression Editor";
                dialog.Name = "RegularExpressionEditor";
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.MaximizeBox = dialog.MinimizeBox = false;
                dialog.ShowInTaskbar = false;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ClientSize = new Size(354, 215);
                lstStandard.Name = "lstStandard";
                lstStandard.SetBounds(12, 12, 330, 110);
                // GetLength(0) counts the rows, six here, and only the names go into the list.
                for (int i = 0; i < Standard.GetLength(0); i++)
                    lstStandard.Items.Add(Standard[i, 0]);
                lstStandard.SelectedIndexChanged += delegate
                {
                    // Clearing the selection gives index -1, which leaves the typed text as it is.
                    if (lstStandard.SelectedIndex >= 0)
                        txtExpression.Text = Standard[lstStandard.SelectedIndex, 1];
                };
                txtExpression.Name = "txtExpression";
                txtExpression.SetBounds(12, 132, 330, 20);
                // A value that is not a string shows no text.
                txtExpression.Text = value as string;
                btnOk.Name = "btnOk";
                btnOk.Text = "OK";
                btnOk.SetBounds(186, 175, 75, 23);
                btnOk.Click += delegate
                {
                    try
                    {
                        // The Regex is built only to test the pattern; an empty pattern parses and
                        // is accepted.
                        new Regex(txtExpression.Text);
                        dialog.DialogResult = DialogResult.OK;
                    }
                    catch (ArgumentException ex)
                    {
                        // On a parse error DialogResult stays unset, so the dialog remains open
                        // with the text ready for correction.
                        MessageBox.Show(dialog, ex.Message, dialog.Text);
                    }
                };
                btnCancel.Name = "btnCancel";
                btnCancel.Text = "Cancel";
                btnCancel.DialogResult = DialogResult.Cancel;
                btnCancel.SetBounds(267, 175, 75, 23);
                dialog.Controls.AddRange(new Control[] { lstStandard, txtExpression, btnOk, btnCancel });
                // Enter runs the same check as OK, and Escape cancels.
                dialog.AcceptButton = btnOk;
                dialog.CancelButton = btnCancel;

                IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                // The editor service shows the dialog under the designer. Without a provider or
                // that service, the form is shown on its own.
                DialogResult result = service != null ? service.ShowDialog(dialog) : dialog.ShowDialog();
                if (result == DialogResult.OK)
                    return txtExpression.Text;
            }
            return value;
        }
    }
}
