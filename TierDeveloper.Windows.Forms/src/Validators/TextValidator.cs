/*
 * Scans the validated control's untrimmed text and fails on the first digit found; empty text, or
 * text with no digit, passes.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms.Validators
{
    /// <summary>
    /// Accepts text without digits (names, descriptions); an empty value is accepted.
    /// </summary>
    [ToolboxItem(false)]
    public class TextValidator : BaseValidator
    {
        public TextValidator()
        {
        }

        public TextValidator(IContainer container)
        {
            container.Add(this);
        }

        protected override bool EvaluateIsValid()
        {
            foreach (char c in ((Control)ControlToValidate).Text)
            {
                // char.IsDigit counts decimal digits of any script, not just 0 to 9.
                if (char.IsDigit(c))
                    return false;
            }
            return true;
        }
    }
}
