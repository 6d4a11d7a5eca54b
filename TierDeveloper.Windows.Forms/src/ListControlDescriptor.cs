/*
 * Stores a component, a domain object type and a form manager as plain settable properties, with a
 * type converter attached for design-time use; nothing is checked or derived, so any value, null
 * included, is kept as given.
 */
using System;
using System.ComponentModel;
using TierDeveloper.Windows.Forms.Designer;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// The list (a ListFormManager) a search command fills, and the domain object type the search
    /// criteria are read into.
    /// </summary>
    [TypeConverter(typeof(ListControlDescriptorTypeConverter))]
    public class ListControlDescriptor
    {
        private Component _control;
        private Type _domainObject;
        private FormManager _formControl;

        public ListControlDescriptor()
        {
        }

        /// <summary>
        /// FormControl stays null here and must be assigned separately.
        /// </summary>
        public ListControlDescriptor(Component pControl, Type pDomainObject)
        {
            _control = pControl;
            _domainObject = pDomainObject;
        }

        public Component Control
        {
            get { return _control; }
            set { _control = value; }
        }

        public Type DomainObject
        {
            get { return _domainObject; }
            set { _domainObject = value; }
        }

        /// <summary>
        /// Hidden from the property grid and never written into designer-generated code, so it has
        /// to be set at run time.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FormManager FormControl
        {
            get { return _formControl; }
            set { _formControl = value; }
        }
    }
}
