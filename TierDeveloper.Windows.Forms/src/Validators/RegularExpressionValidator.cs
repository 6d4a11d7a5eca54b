/*
 * Checks the text of the control named by ControlToValidate against the regular expression held in
 * ValidationExpression, which the property grid edits through RegularExpressionTypeEditor.
 * EvaluateIsValid overrides BaseValidator to give the verdict.
 */
namespace TierDeveloper.Windows.Forms.Validators {
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Text.RegularExpressions;
    using TierDeveloper.Windows.Forms.Utility;

    [ToolboxBitmap(typeof(RegularExpressionValidator), "Images.regularexpressvaidator.bmp"), ToolboxItem(false)]
    public class RegularExpressionValidator : BaseValidator {
        private string validationExpression = null;
        private System.ComponentModel.IContainer components;

        public RegularExpressionValidator() {
            InitializeComponent();
        }

        public RegularExpressionValidator(System.ComponentModel.IContainer container) {
            // Once added to the container, this validator is disposed along with it.
            container.Add(this);
            InitializeComponent();
        }

        [System.ComponentModel.Editor(typeof(RegularExpressionTypeEditor), typeof(System.Drawing.Design.UITypeEditor)), Description("Provide Validation Expression for Regular Expression Validator")]
        public string ValidationExpression {
            get {
                return this.validationExpression;
            }
            set {
                this.validationExpression = value;
            }
        }

        protected override bool EvaluateIsValid() {
            // Empty or whitespace-only text counts as valid, and the expression is not evaluated.
            if (((Control)this.ControlToValidate).Text.Trim() == "") {
                return true;
            }
            if (this.validationExpression == null) {
                return true;
            }
            Regex r = new Regex(this.validationExpression);
            // IsMatch succeeds on a match anywhere in the untrimmed text, so an unanchored pattern
            // such as \d+ accepts "ab1"; use ^ and $ to require the whole value.
            return r.IsMatch(((Control)this.ControlToValidate).Text);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
    }
}
