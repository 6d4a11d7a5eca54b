/*
 * Parses the trimmed text of the validated control as a double and checks it against an inclusive
 * range. With Type set to Integer, the text must first parse as a long, so a value like 12.5 fails
 * before any range check.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms.Validators
{
    /// <summary>
    /// Accepts an empty value or a number of the given Type from MinimumValue to MaximumValue,
    /// both included.
    /// </summary>
    [ToolboxItem(false)]
    public class NumericRangeValidator : BaseValidator
    {
        /// <summary>
        /// The defaults span all doubles, so with no bounds set any parsable number passes.
        /// </summary>
        private double _minimumValue = double.MinValue;
        private double _maximumValue = double.MaxValue;
        private ValidationDataType _type = ValidationDataType.Double;

        public NumericRangeValidator()
        {
        }

        public NumericRangeValidator(IContainer container)
        {
            container.Add(this);
        }

        public double MinimumValue
        {
            get { return _minimumValue; }
            set { _minimumValue = value; }
        }

        public double MaximumValue
        {
            get { return _maximumValue; }
            set { _maximumValue = value; }
        }

        public ValidationDataType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        protected override bool EvaluateIsValid()
        {
            string text = ((Control)ControlToValidate).Text.Trim();
            if (text == "")
                return true;
            double value;
            long whole;
            // The long parse only gates the format, and the range check still uses the double. An
            // Integer text beyond the long range, such as a twenty-digit number, fails here.
            if (_type == ValidationDataType.Integer && !long.TryParse(text, out whole))
                return false;
            return double.TryParse(text, out value) && value >= _minimumValue && value <= _maximumValue;
        }
    }
}
