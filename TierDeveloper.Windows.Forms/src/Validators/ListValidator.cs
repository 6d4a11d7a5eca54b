/*
 * Holds design-time lookup settings for a list, grouped under Look Up Values: a domain type with
 * display and value member names, and a persistence type with the method to call. Setting
 * DomainObject fills the shared ControlTargets.ControlList that the Display and Value dropdowns
 * offer. Setting PersistenceObject fills Targets.TargetList for the Method dropdown, so each type
 * must be chosen before the names that depend on it. EvaluateIsValid always reports valid.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using TierDeveloper.Windows.Forms.Utility;

namespace TierDeveloper.Windows.Forms.Validators
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    [ToolboxBitmap(typeof(ListValidator), "Images.listvaidator.bmp")]
    [ToolboxItem(false)]
    public class ListValidator : BaseValidator
    {
        #region Some Declarations
        protected Type _domainObject;
        protected Type _persistenceObject;
        protected String _method;
        protected string _display;
        protected string _value;
        private System.ComponentModel.IContainer components;
        #endregion Some Declarations


        #region constructors
       
        /// <summary>
        /// Clears both shared lists so a new validator starts with empty dropdowns rather than
        /// choices left by another component; the container constructor adds itself to the
        /// container and does not clear them.
        /// </summary>
        public ListValidator()
        {
            InitializeComponent();
            ControlTargets.ControlList = null;
            Targets.TargetList = null;
        }

        public ListValidator(System.ComponentModel.IContainer container): base()
        {
            container.Add(this);
            InitializeComponent();

        }

        #endregion constructors

        #region private duties
        /// <summary>
        /// Returns true for any input, so this validator never fails validation.
        /// </summary>
        protected override bool EvaluateIsValid()
        {
           return true;          
        }
        #endregion private duties

        #region properties
        [
            Description("Select the Domain Object"),
            Editor(typeof(ClassTypeEditor), typeof(UITypeEditor)),
            PropertyOrder(0),
            Category("Look Up Values")
        ]
        public Type DomainObject
        {
            get { return _domainObject; }
            // Repopulates the member list on every assignment, including null; Display and Value
            // keep their old strings even when those are not members of the new type.
            set 
            { 
                _domainObject = value;
                ControlTargets.ControlList = Common.GetMembers(_domainObject);
            }
        }

        [
            Description("Select the Display Value"),
            TypeConverter(typeof(ControlTargets)),
            PropertyOrder(1),
            Category("Look Up Values")
        ]
        public string Display
        {
            get { return _display; }
            set { _display = value; }
        }

        [
            Description("Select the Actual Value"),
            TypeConverter(typeof(ControlTargets)),
            PropertyOrder(2),
            Category("Look Up Values")
        ]
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        [
            Description("Select the Persistence Object"),
            Editor(typeof(ClassTypeEditor), typeof(UITypeEditor)),
            PropertyOrder(3),
            Category("Look Up Values")
        ]
        public Type PersistenceObject
        {
            get { return _persistenceObject; }
            // Repopulates the method list with the list-validator methods of the new type; Method
            // keeps its previous string.
            set 
            { 
                _persistenceObject = value;
                Targets.TargetList = Common.GetListValidatorMethods(_persistenceObject);
            }
        }

        [
           Description("Select the Persistence Method"),
            TypeConverter(typeof(Targets)),
            PropertyOrder(4),
            Category("Look Up Values")
        ] 
        public string Method
        {
            get { return _method; }
            set { _method = value; }
        }
        #endregion properties

        #region Dispose
        /// <summary>
        /// Disposes the container created in InitializeComponent before the base cleanup runs; when
        /// disposing is false, only the base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion Dispose

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
