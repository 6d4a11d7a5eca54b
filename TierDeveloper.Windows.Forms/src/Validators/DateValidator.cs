using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms.Validators
{
    /// <summary>
    /// Accepts an empty value or one that reads as a date.
    /// </summary>
    [ToolboxItem(false)]
    public class DateValidator : BaseValidator
    {
        public DateValidator()
        {
        }

        public DateValidator(IContainer container)
        {
            container.Add(this);
        }

        protected override bool EvaluateIsValid()
        {
            string text = ((Control)ControlToValidate).Text.Trim();
            DateTime date;
            return text == "" || DateTime.TryParse(text, out date);
        }
    }
}
