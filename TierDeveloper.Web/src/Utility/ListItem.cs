/*
 * Describes a data source for the property grid by naming a domain type, a persistence type and a
 * method on it. Each type is kept both as a string name, which is serialized, and as a cached
 * Type, which is not. A type is resolved lazily from its name, and once cached, its FullName takes
 * the place of the string. Reading the persistence type refreshes the shared static
 * Targets.TargetList, which fills the method drop-down. So the list always reflects the last item
 * that was read. The Show methods, named in PropertyAttributesProviderAttribute, set order and
 * visibility so that each row appears only once the row before it has a value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Reflection;
using System.Web.Compilation;
using TierDeveloper;



namespace TierDeveloper.Web.Utility
{
    [TypeConverter(typeof(TierDeveloper.Web.UI.WebControls.PropertiesDeluxeTypeConverter))]
    public class ListControlItem
    {
        public ListControlItem()
        {
        }
        /// <summary>
        /// Cached resolved types. They stay null until a name resolves or a Type is assigned, and
        /// only the names persist.
        /// </summary>
        Type _domainObjectType = null;
        Type _persistenceObjectType = null;
        [Browsable(false),
        Bindable(false),
        Category("Data"),
        DefaultValue(""),
        Localizable(true)]
        public string DomainObject
        {
            get
            {
                // Once a type is cached, its FullName overrides any string set earlier. For
                // example, after setting the name to "X" while type A.B is cached, the getter
                // still returns "A.B".
                if (_domainObjectType != null)
                {
                    _domainObject = _domainObjectType.FullName;
                }
                return _domainObject;
            }
            set
            {
                _domainObject = value;
            }
        }

        [Browsable(false),
        Bindable(false),
        Category("Data"),
        DefaultValue(""),
        Localizable(true)]
        public string PersistenceObject
        {
            get
            {
                if (_persistenceObjectType != null)
                {
                    _persistenceObject = _persistenceObjectType.FullName;
                }
                return _persistenceObject;
            }
            set
            {
                _persistenceObject = value;
            }
        }

        [Browsable(true),
        Category("Data"),
        TierDeveloper.Web.UI.WebControls.PropertyAttributesProviderAttribute("ShowDomainObject"),
        Editor(typeof(TierDeveloper.Web.UI.WebControls.Designer.TargetListTypeEditor), typeof(UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type DomainObjectType
        {
            get
            {
                // Resolves from the DomainObject string on first read. GetType is called with
                // throwOnError true and any exception is swallowed, so an unresolvable name leaves
                // the property null and the lookup is retried on every later read.
                if (_domainObjectType == null)
                {
                    try
                    {
                        _domainObjectType = BuildManager.GetType(this.DomainObject, true);
                    }
                    catch { }
                }
                return _domainObjectType;
            }
            set
            {
                _domainObjectType = value;
            }
        }

        [Browsable(true),
        Category("Data"),
        TierDeveloper.Web.UI.WebControls.PropertyAttributesProviderAttribute("ShowPersistenceObject"),
        Editor(typeof(TierDeveloper.Web.UI.WebControls.Designer.TargetListTypeEditor), typeof(UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type PersistenceObjectType
        {
            get
            {
                if (_persistenceObjectType == null)
                {
                    try
                    {
                        _persistenceObjectType = BuildManager.GetType(this.PersistenceObject, true);
                        // Only runs if GetType succeeded. If GetMethods throws, the type stays
                        // cached but the target list is left as it was.
                        Targets.TargetList = Common.GetMethods(_persistenceObjectType);
                    }
                    catch { }
                }
                else
                {
                    // Runs on every read, including the reads made by ShowPersistenceMethod and
                    // SplitMethodDefinition, so the static list is rebuilt from this item's type
                    // each time.
                    Targets.TargetList = Common.GetMethods(_persistenceObjectType);
                }
                return _persistenceObjectType;
            }
            set
            {
                _persistenceObjectType = value;
                // Assigning null still calls GetMethods with null, and the result goes into the
                // shared list.
                Targets.TargetList = Common.GetMethods(_persistenceObjectType);
            }
        }

        [Browsable(false),
        Bindable(false),
        Category("Data"),
        DefaultValue(""),
        Localizable(true)]
        public string DomainAssembly
        {
            get
            {
                if (_domainObjectType != null)
                {
                    // This getter has no setter, so the value is always derived from the cached
                    // domain type's simple assembly name. It stays null until a type is cached.
                    _domainAssembly = this.DomainObjectType.Assembly.GetName().Name;
                }
                return _domainAssembly;
            }
        }

        [Browsable(false),
        Bindable(false),
        Category("Data"),
        DefaultValue(""),
        Localizable(true)]
        public string PersistenceAssembly
        {
            get
            {
                if (_persistenceObjectType != null)
                {
                    // Same derivation as the persistence name: a cached type overrides any
                    // assigned assembly string.
                    _persistenceAssembly = _persistenceObjectType.Assembly.GetName().Name;
                }
                return _persistenceAssembly;
            }
            set
            {
                _persistenceAssembly = value;
            }
        }

        [Category("Data"),
        DefaultValue(""),
        TypeConverter(typeof(Targets)),
        Description("Select a target from the list"),
        TierDeveloper.Web.UI.WebControls.PropertyAttributesProviderAttribute("ShowPersistenceMethod"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string MethodDefinition
        {
            get
            {
                return _methodDefinition;
            }
            set
            {
                _methodDefinition = value;
                // Null clears the stored string but leaves the command descriptor unchanged.
                if (_methodDefinition != null)
                {
                    // CommandDescriptor must be assigned before a non-null definition is set, or
                    // this dereference fails. Setting the same definition again skips the split.
                    if (_methodDefinition != CommandDescriptor.PrimaryMethodDefinition)
                    {
                        this.CommandDescriptor.PrimaryMethodDefinition = _methodDefinition;
                        // Copies the chosen definition into the descriptor and lets
                        // SplitMethodDefinition process it against the persistence type. That read
                        // of PersistenceObjectType also refreshes Targets.TargetList.
                        Common.SplitMethodDefinition(PersistenceObjectType, this.CommandDescriptor, false);
                    }
                }
            }
        }

        [Category("Data"),
        DefaultValue(""),
        Description("Specify method Parameters"),
        TierDeveloper.Web.UI.WebControls.PropertyAttributesProviderAttribute("ShowParameters"),
        Editor(typeof(TierDeveloper.Web.Base.Designer.ListItemTypeEditor), typeof(UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TierDeveloper.Web.UI.WebControls.DescritporCollection<TierDeveloper.Web.UI.WebControls.ParameterDescriptor> PrimaryMethodParameters
        {
            get
            {
                return _primaryMethodParams;
            }
            set
            {
                _primaryMethodParams = value;
            }
        }

        [Category("Target"),
        DefaultValue(""),
        TypeConverter(typeof(ControlTargets)),
        Description("Select a target from the list")]
        public string FormListControlID
        {
            get
            {
                // Holds the chosen control ID. Its choices come from the ControlTargets converter.
                return _listControl;
            }
            set
            {
                _listControl = value;
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TierDeveloper.Web.UI.WebControls.FormManager FormControl
        {
            get
            {
                return _formMgr;
            }
            set
            {
                _formMgr = value;
            }

        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TierDeveloper.Web.UI.WebControls.CommandDescriptor CommandDescriptor
        {
            get
            {
                return _commandDescriptor;
            }
            set
            {
                _commandDescriptor = value;
            }
        }

        public string[] GetDataGridControls()
        {
            // Requires FormControl and its Parent to be set, otherwise this throws.
            System.Web.UI.ControlCollection oControls = FormControl.Parent.Controls;
            // The array holds CreateNew followed by the matching IDs only. With 3 siblings of
            // which 1 is a ListFormManager the result is CreateNew, that ID.
            System.Collections.Generic.List<string> gettables = new System.Collections.Generic.List<string>();
            gettables.Add("CreateNew");
            foreach (System.Web.UI.Control oControl in oControls)
            {
                // This is an exact type match, so controls derived from ListFormManager are not
                // listed.
                if (oControl.GetType() == typeof(TierDeveloper.Web.UI.WebControls.ListFormManager))
                {
                    gettables.Add(oControl.ID);
                }
            }
            return gettables.ToArray();
        }

        public void ShowDomainObject(TierDeveloper.Web.UI.WebControls.PropertyAttributes attributes)
        {
            // Order 0 puts the domain row first. This row is always shown, and it heads the chain
            // that unlocks the rows after it.
            attributes.DisplayName = "Domain Object";
            attributes.Order = 0;
        }

        public void ShowParameters(TierDeveloper.Web.UI.WebControls.PropertyAttributes attributes)
        {
            // The parameters row, order 3, stays hidden until a method definition has been chosen.
            if (this.MethodDefinition == null)
                attributes.IsBrowsable = false;
            else
            {
                attributes.DisplayName = "Method Parameters";
                attributes.Category = "Data";
                attributes.IsBrowsable = true;
                attributes.Order = 3;
            }

        }

        public void ShowPersistenceObject(TierDeveloper.Web.UI.WebControls.PropertyAttributes attributes)
        {
            // Reading DomainObjectType here may trigger a name lookup. The persistence row, order
            // 1, appears only when the domain type resolves.
            if (this.DomainObjectType != null)
            {
                attributes.DisplayName = "Persistence Object";
                attributes.IsBrowsable = true;
                attributes.Order = 1;
            }
            else
                attributes.IsBrowsable = false;
        }

        public void ShowPersistenceMethod(TierDeveloper.Web.UI.WebControls.PropertyAttributes attributes)
        {
            // Reading the property also rebuilds Targets.TargetList, so showing this row refreshes
            // the method choices for this item.
            if (this.PersistenceObjectType != null)
            {
                attributes.DisplayName = "Method Name";
                attributes.IsBrowsable = true;
                attributes.Order = 2;
            }
            else
                attributes.IsBrowsable = false;
        }
        /// <summary>
        /// The string backing fields are the serialized state. The two object-name fields are
        /// overwritten from the cached types when those are read.
        /// </summary>
        string _domainObject;
        string _persistenceObject;
        string _domainAssembly;
        string _persistenceAssembly;
        string _methodDefinition;
        string _listControl;
        TierDeveloper.Web.UI.WebControls.DescritporCollection<TierDeveloper.Web.UI.WebControls.ParameterDescriptor> _primaryMethodParams;
        TierDeveloper.Web.UI.WebControls.FormManager _formMgr;
        TierDeveloper.Web.UI.WebControls.CommandDescriptor _commandDescriptor;
    }

    /// <summary>
    /// Same pattern as ListControlItem, but without a domain type. Its method choices come from
    /// Common.GetCustomMethods instead of GetMethods.
    /// </summary>
    [TypeConverter(typeof(TierDeveloper.Web.UI.WebControls.PropertiesDeluxeTypeConverter))]
    public class BulkControlItem
    {
        public BulkControlItem()
        {
        }

        /// <summary>
        /// Cached persistence type. It is resolved lazily from PersistenceObject and never
        /// serialized.
        /// </summary>
        Type _persistenceObjectType = null;

        [Browsable(false),
        Bindable(false),
        Category("Data"),
        DefaultValue(""),
        Localizable(true)]
        public string PersistenceObject
        {
            get
            {
                if (_persistenceObjectType != null)
                {
                    // A cached type's FullName takes the place of any assigned string, as in
                    // ListControlItem.
                    _persistenceObject = _persistenceObjectType.FullName;
                }
                return _persistenceObject;
            }
            set
            {
                _persistenceObject = value;
            }
        }


        [Browsable(true),
        Category("Data"),
        TierDeveloper.Web.UI.WebControls.PropertyAttributesProviderAttribute("ShowPersistenceObject"),
        Editor(typeof(TierDeveloper.Web.UI.WebControls.Designer.PersistenceItemTypeEditor), typeof(UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type PersistenceObjectType
        {
            get
            {
                if (_persistenceObjectType == null)
                {
                    try
                    {
                        // Failures are swallowed, leaving null so the lookup is retried on the
                        // next read.
                        _persistenceObjectType = BuildManager.GetType(this.PersistenceObject, true);
                        Targets.TargetList = Common.GetCustomMethods(_persistenceObjectType);
                    }
                    catch { }
                }
                else
                {
                    // Every read overwrites the shared Targets.TargetList with this item's custom
                    // methods.
                    Targets.TargetList = Common.GetCustomMethods(_persistenceObjectType);
                }
                return _persistenceObjectType;
            }
            set
            {
                _persistenceObjectType = value;
                // The setter also refreshes the list, even when it is given null.
                Targets.TargetList = Common.GetCustomMethods(_persistenceObjectType);
            }
        }

        [Browsable(false),
        Bindable(false),
        Category("Data"),
        DefaultValue(""),
        Localizable(true)]
        public string PersistenceAssembly
        {
            get
            {
                if (_persistenceObjectType != null)
                {
                    // Goes through the setter instead of the field. The result is the same: the
                    // cached type's simple assembly name replaces the stored value.
                    this.PersistenceAssembly = _persistenceObjectType.Assembly.GetName().Name;
                }
                return _persistenceAssembly;
            }
            set
            {
                _persistenceAssembly = value;
            }
        }

        [Category("Data"),
        DefaultValue(""),
        TypeConverter(typeof(Targets)),
        Description("Select a target from the list"),
        TierDeveloper.Web.UI.WebControls.PropertyAttributesProviderAttribute("ShowPersistenceMethod"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string MethodDefinition
        {
            get
            {
                return _methodDefinition;
            }
            set
            {
                _methodDefinition = value;
                if (_methodDefinition != null)
                {
                    // CommandDescriptor must be set before a non-null definition is assigned. An
                    // unchanged definition skips the split.
                    if (_methodDefinition != CommandDescriptor.PrimaryMethodDefinition)
                    {
                        this.CommandDescriptor.PrimaryMethodDefinition = _methodDefinition;
                        // Pushes the definition into the descriptor and lets SplitMethodDefinition
                        // process it against the persistence type. That read also refreshes the
                        // target list.
                        Common.SplitMethodDefinition(PersistenceObjectType, this.CommandDescriptor, false);
                    }
                }
            }
        }

        [Category("Data"),
        DefaultValue(""),
        Description("Specify method Parameters"),
        TierDeveloper.Web.UI.WebControls.PropertyAttributesProviderAttribute("ShowParameters"),
        Editor(typeof(TierDeveloper.Web.Base.Designer.BulkItemTypeEditor), typeof(UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TierDeveloper.Web.UI.WebControls.DescritporCollection<TierDeveloper.Web.UI.WebControls.ParameterDescriptor> PrimaryMethodParameters
        {
            get
            {
                return _primaryMethodParams;
            }
            set
            {
                _primaryMethodParams = value;
            }
        }
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TierDeveloper.Web.UI.WebControls.FormManager FormControl
        {
            get
            {
                return _formMgr;
            }
            set
            {
                _formMgr = value;
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TierDeveloper.Web.UI.WebControls.CommandDescriptor CommandDescriptor
        {
            get
            {
                return _commandDescriptor;
            }
            set
            {
                _commandDescriptor = value;
            }
        }

        public void ShowParameters(TierDeveloper.Web.UI.WebControls.PropertyAttributes attributes)
        {
            // The parameters row, order 3, appears only after a method definition is set.
            if (this.MethodDefinition == null)
                attributes.IsBrowsable = false;
            else
            {
                attributes.DisplayName = "Method Parameters";
                attributes.Category = "Data";
                attributes.IsBrowsable = true;
                attributes.Order = 3;
            }
        }

        public void ShowPersistenceObject(TierDeveloper.Web.UI.WebControls.PropertyAttributes attributes)
        {
            // Unlike ListControlItem, this row is always visible, because no domain object has to
            // be chosen first.
            attributes.DisplayName = "Persistence Object";
            attributes.IsBrowsable = true;
            attributes.Order = 1;
        }

        public void ShowPersistenceMethod(TierDeveloper.Web.UI.WebControls.PropertyAttributes attributes)
        {
            // The method row depends only on the persistence type resolving. Reading it here also
            // reloads the shared target list.
            if (this.PersistenceObjectType != null)
            {
                attributes.DisplayName = "Method Name";
                attributes.IsBrowsable = true;
                attributes.Order = 2;
            }
            else
                attributes.IsBrowsable = false;
        }

        /// <summary>
        /// The string fields are the persisted state. _persistenceObject and _persistenceAssembly
        /// are refreshed from the cached type whenever it is read.
        /// </summary>
        string _persistenceObject;
        string _persistenceAssembly;
        string _methodDefinition;
        TierDeveloper.Web.UI.WebControls.DescritporCollection<TierDeveloper.Web.UI.WebControls.ParameterDescriptor> _primaryMethodParams;
        TierDeveloper.Web.UI.WebControls.FormManager _formMgr;
        TierDeveloper.Web.UI.WebControls.CommandDescriptor _commandDescriptor;
    }
}
