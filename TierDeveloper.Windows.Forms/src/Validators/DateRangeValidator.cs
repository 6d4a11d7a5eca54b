/*
 * Checks the validated control against an inclusive date range. A DateTimePicker is judged by its
 * Value, and any other control by parsing its trimmed Text, where empty text passes without a
 * range check.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms.Validators
{
    /// <summary>
    /// Accepts an empty value or a date from MinimumValue to MaximumValue, both included.
    /// </summary>
    [ToolboxItem(false)]
    public class DateRangeValidator : BaseValidator
    {
        /// <summary>
        /// The defaults are the widest DateTime values, so a bound left unset never rejects a date.
        /// </summary>
        private DateTime _minimumValue = DateTime.MinValue;
        private DateTime _maximumValue = DateTime.MaxValue;

        public DateRangeValidator()
        {
        }

        public DateRangeValidator(IContainer container)
        {
            container.Add(this);
        }

        public DateTime MinimumValue
        {
            get { return _minimumValue; }
            set { _minimumValue = value; }
        }

        public DateTime MaximumValue
        {
            get { return _maximumValue; }
            set { _maximumValue = value; }
        }

        protected override bool EvaluateIsValid()
        {
            // A DateTimePicker's Value is a non-nullable DateTime, so the empty-text rule never
            // applies to it; other controls are read as text.
            Control control = (Control)ControlToValidate;
            if (control is DateTimePicker)
                return ((DateTimePicker)control).Value >= _minimumValue && ((DateTimePicker)control).Value <= _maximumValue;
            string text = control.Text.Trim();
            DateTime date;
            if (text == "")
                return true;
            return DateTime.TryParse(text, out date) && date >= _minimumValue && date <= _maximumValue;
        }
    }
}
