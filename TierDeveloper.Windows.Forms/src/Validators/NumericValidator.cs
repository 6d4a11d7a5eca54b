using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms.Validators
{
    [
        ToolboxItem(false),
        System.Drawing.ToolboxBitmap(typeof(NumericValidator), "Images.numericvaidator.bmp")
    ]
    public class NumericValidator : BaseValidator
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        
        }


        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        public NumericValidator()
        {
            //
        	// Required for Windows.Forms Class Composition Designer support
        	//
            InitializeComponent();
        }
        public NumericValidator(System.ComponentModel.IContainer container)
        {
            // Adding itself to the container ties this validator's disposal to the container's.
            container.Add(this);
            //
        	// Required for Windows.Forms Class Composition Designer support
        	//
            InitializeComponent();
        }
        protected override bool EvaluateIsValid()
        {
            try
            {
                // Any text containing a period is rejected before parsing, so "3.0" is invalid
                // even though it would parse as a number.
                if (((Control)ControlToValidate).Text.IndexOf(".") != -1) return false;
                // The parsed value is unused; the call only matters because it throws on empty or
                // unparsable text.
                double retVal = double.Parse(((Control)ControlToValidate).Text);
                return true;
            } 
            catch
            {
                // Every exception from the check, including a parse failure, is reported as
                // invalid rather than propagated.
                return false;
            }
        }
    }
}
