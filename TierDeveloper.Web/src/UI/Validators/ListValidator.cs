/*
 * A designer-facing validator that stores the names of a domain type and a persistence type,
 * resolves them to Type objects through BuildManager, and exposes the chosen lookup method,
 * display member and value member as plain strings. Setting DomainObject or PersistenceObject
 * resolves the type at once and publishes its members or its list-validator methods to the shared
 * ControlTargets and Targets lists, which are the type converters named on DisplayMember, Value
 * and Method. The resolved types are cached in fields that those two setters reset. Server-side
 * evaluation always succeeds.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Web;
using System.Web.Caching;
using System.Web.Compilation;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using TierDeveloper.Web.UI.WebControls.Designer;
using TierDeveloper.Web.Utility;

namespace TierDeveloper.Web.UI.Validators
{
    /// <summary>
    /// Hidden from the toolbox, with ErrorMessage as the property the designer selects by default.
    /// </summary>
    [
    ToolboxData("<{0}:ListValidator runat=server></{0}:ListValidator>"),
    DefaultProperty("ErrorMessage"),
    ToolboxItem(false)
    ]
    public class ListValidator : BaseValidator            
    {
        /// <summary>
        /// Cached results of resolving DomainObject and PersistenceObject; each is reset to null by
        /// the matching setter and filled lazily by the type property.
        /// </summary>
        protected Type _domainObjectType;
        protected Type _persistenceObjectType;
        protected string _domainObject;
        protected string _domainAssembly;
        protected string _persistenceObject;
        protected string _persistenceAssembly;
        protected string _method;
        protected string _display;
        protected string _value;
        protected bool _isValid;
        protected bool _cancelFocus;
        private Control _mgrControl;
        
        private System.Windows.Forms.ErrorProvider errorProvider = new System.Windows.Forms.ErrorProvider();

        /// <summary>
        /// Always reports valid, so this validator never makes the page invalid through its own
        /// evaluation.
        /// </summary>
        protected override bool EvaluateIsValid()
        {
            return true;
        }

        /// <summary>
        /// FindControl searches this validator's naming container, so ControlToValidate must be an
        /// ID within that same container; an ID that is not found gives null.
        /// </summary>
        public Control GetControlToValidate()
        {
            return FindControl(ControlToValidate);
        }

        [
        DefaultValue(""),
        Category("Data"),
        Bindable(false),
        Localizable(true),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public string DomainAssembly
        {
            get
            {
                // With a null or empty DomainObject the field is left untouched, and the last
                // computed name is returned.
                if ((DomainObject != null) && (DomainObject != string.Empty))
                {
                    // Recomputed on each read from DomainObjectType; null when the type name does
                    // not resolve.
                    _domainAssembly = (DomainObjectType != null) ? DomainObjectType.Assembly.GetName().Name : null;
                }

                return _domainAssembly;
            }
        }

        [
        DefaultValue(""),
        Category("Data"),
        Bindable(false),
        Localizable(true),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public string PersistenceAssembly
        {
            get
            {
                // Unlike DomainAssembly, this resolves the type again on every read instead of
                // going through the cached PersistenceObjectType.
                if ((PersistenceObject != null) && (PersistenceObject != string.Empty))
                {
                    // GetType is told not to throw, so an unresolved type name yields a null
                    // assembly name.
                    Type persistenceType = BuildManager.GetType(PersistenceObject, false);
                    _persistenceAssembly = (persistenceType != null) ? persistenceType.Assembly.GetName().Name : null;
                }

                return _persistenceAssembly;
            }
        }

        [
        Category("Data"),
        Description("Select the Domain Object"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public Type DomainObjectType
        {
            get
            {
                // The type is resolved once and cached until DomainObject is changed.
                if (_domainObjectType == null)
                {
                    // A null result is not stored, so an unresolved name is looked up again on
                    // each read.
                    _domainObjectType = BuildManager.GetType(DomainObject, false);
                }

                return _domainObjectType;
            }
        }

        [
        Category("Data"),
        Description("Select the Persistence Object"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public Type PersistenceObjectType
        {
            get
            {
                if (_persistenceObjectType == null)
                {
                    _persistenceObjectType = (BuildManager.GetType(PersistenceObject, false));
                }

                return _persistenceObjectType;
            }
        }

        [
        Category("Look Up Values"),
        Description("Select the Domain Object"),
        DefaultValue(""),
        Editor(typeof(ListValidatorTypeEditor), typeof(UITypeEditor))
        ]
        public string DomainObject
        {
            get
            {
                return _domainObject;
            }
            set
            {
                _domainObject = value;
                // The cache must be cleared before the check below reads DomainObjectType;
                // otherwise the type of the previous name would be returned.
                _domainObjectType = null;
                // Example: a name that BuildManager cannot resolve fails the last test, so the
                // member list is set to null rather than keeping the previous type's members.
                if ((value != string.Empty) && (value != null) && (DomainObjectType != null))
                {
                    // The list goes to ControlTargets, the converter named on DisplayMember and
                    // Value, so those properties are tied to the newly chosen domain type.
                    TierDeveloper.Web.Utility.ControlTargets.ControlList = TierDeveloper.Web.Utility.Common.GetMembers(DomainObjectType);
                }
                else
                {
                    TierDeveloper.Web.Utility.ControlTargets.ControlList = null;
                }
            }
        }

        [
        Category("Look Up Values"),
        Description("Select the Persistence Object"),
        DefaultValue(""),
        Editor(typeof(ListValidatorTypeEditor), typeof(UITypeEditor))
        ]
        public string PersistenceObject
        {
            get
            {
                return _persistenceObject;
            }
            set
            {
                _persistenceObject = value;
                // Same order as in DomainObject: the cached type is cleared first so
                // PersistenceObjectType resolves the new name.
                _persistenceObjectType = null;
                if ((value != string.Empty) && (value != null) && (PersistenceObjectType != null))
                {
                    // Fills Targets, the converter named on Method, with the persistence type's
                    // methods as selected by GetListValidatorMethods.
                    TierDeveloper.Web.Utility.Targets.TargetList = TierDeveloper.Web.Utility.Common.GetListValidatorMethods(PersistenceObjectType);
                }
                else
                {
                    TierDeveloper.Web.Utility.Targets.TargetList = null;
                }

            }
        }


        /// <summary>
        /// Its converter is Targets, whose list the PersistenceObject setter fills.
        /// </summary>
        [      
        Category("Data"),
        Description("Select a target from the list"),
        DefaultValue(""),
        TypeConverter(typeof(TierDeveloper.Web.Utility.Targets))     
        ]
        public string Method
        {
            get
            {
                return _method;
            }
            set
            {
                _method = value;
            }
        }

        /// <summary>
        /// Its converter is ControlTargets, whose list the DomainObject setter fills from the
        /// domain type's members.
        /// </summary>
        [
        Category("Data"),
        Description("Select a target from the list"),
        DefaultValue(""),
        TypeConverter(typeof(TierDeveloper.Web.Utility.ControlTargets))
        ]
        public string DisplayMember
        {
            get
            {
                return _display;
            }
            set
            {
                _display = value;

            }
        }

        /// <summary>
        /// Shares the ControlTargets converter with DisplayMember.
        /// </summary>
        [      
        Category("Data"),
        Description("Select a target from the list"),
        DefaultValue(""),
        TypeConverter(typeof(TierDeveloper.Web.Utility.ControlTargets))
        ]
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;

            }
        }

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public bool CancelFocusChangeWhenInvalid
        {
            get
            {
                return _cancelFocus;
            }
            set
            {
                _cancelFocus = value;
            }
        }

        /// <summary>
        /// Kept out of the designer grid and out of markup serialization, so it can only be
        /// assigned in code.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public Control ControlMgr
        {
            get
            {
                return _mgrControl;
            }
            set
            {
                _mgrControl = value;
            }
        }
    }
}
