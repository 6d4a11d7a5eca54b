/*
 * Reports the validated control as valid only when its text holds something other than white
 * space; Trim makes a value of spaces alone count as empty.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms.Validators
{
    /// <summary>
    /// Rejects an empty or blank value.
    /// </summary>
    [ToolboxItem(false)]
    public class RequiredFieldValidator : BaseValidator
    {
        public RequiredFieldValidator()
        {
        }

        public RequiredFieldValidator(IContainer container)
        {
            container.Add(this);
        }

        protected override bool EvaluateIsValid()
        {
            return ((Control)ControlToValidate).Text.Trim() != "";
        }
    }
}
