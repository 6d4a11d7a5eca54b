/*
 * Holds the objects that a design-time property grid edits for commands bound to web controls:
 * which persistence-object method a command calls and that method's parameter descriptors. Each
 * class marks its properties with PropertyAttributesProvider, naming a method of the same class
 * that sets DisplayName, IsBrowsable and sometimes Order or Category from current state, such as
 * Operation, AutoPopulate or whether a method is chosen. Setting a method name copies it into the
 * shared CommandDescriptor and calls Common.SplitMethodDefinition with a persistence type, so
 * CommandDescriptor, and FormControl where it supplies that type, must be assigned before a method
 * is set. ControlItem and ListItem are small wrappers whose ToString gives list display text.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Web;
using System.Web.UI.WebControls;
using TierDeveloper.Web.UI.WebControls;
using WebControls = TierDeveloper.Web.UI.WebControls;

namespace TierDeveloper.Web.Utility
{
    /// <summary>
    /// Wraps a Windows Forms Control so a list shows the control's Name; a null control makes
    /// ToString throw NullReferenceException.
    /// </summary>
    internal class ControlItem
    {
        Control mControl;
        public ControlItem(Control pControl)
        {
            mControl = pControl;
        }

        public override string ToString()
        {
            return mControl.Name;
        }
		
        public Control Control
        {
            get{ return mControl; }
        }
	}
	
	/// <summary>
	/// Edit-command target with up to two methods: under Save the primary method is shown as the
	/// insert method and the secondary as the update method; other operations use only the primary.
	/// </summary>
	[TypeConverter(typeof(WebControls.PropertiesDeluxeTypeConverter))]
	public class TargetItemForEditControl
	{
		private WebControls.DescritporCollection<WebControls.ParameterDescriptor> _primaryMethodParams;
		private WebControls.DescritporCollection<WebControls.ParameterDescriptor> _secondaryMethodParams;
		private string _primaryMethod;
		private string _secondaryMethod;
		/// <summary>
		/// Drives every label and visibility choice in the callbacks below; changing it changes
		/// which properties the grid shows.
		/// </summary>
		private WebControls.EOperation _operation;
		private WebControls.FormManager _formMgr;
		private WebControls.CommandDescriptor _commandDescriptor;

		public TargetItemForEditControl()
		{
		}

		
		#region Exposing properties


		/// <summary>
		/// the data access operation for handling a view (read, insert, update, delete)
		/// </summary>
		[DefaultValue(typeof(WebControls.EOperation), "Custom")]
        [Browsable(true)]
        [Category("Behavior"), Description("Select a behavior of this command")]
        public TierDeveloper.Web.UI.WebControls.EOperation Operation
		{
			get{ return _operation; }
			set{ _operation = value; }
		}

		/// <summary>
		///  Method that gets invoked everytime when the edit command has been clicked
		/// </summary>
        [PropertyAttributesProvider("BeforeLoadingPrimaryMethod")]
        [DefaultValue(""), Browsable(true)]
        [Category("Data"), Description("Select a target from the list")]
        [TypeConverter(typeof(Targets))]
        public string PrimaryMethod
		{
			get{ return _primaryMethod; }
			set
			{ 
				_primaryMethod = value;
				// Skipping the update when the value already equals the descriptor's definition
				// avoids re-splitting unchanged input; a null value is stored in the field but
				// leaves the descriptor's definition as it was. A non-null value reads
				// CommandDescriptor, so it must be assigned first.
				if(_primaryMethod != null && _primaryMethod != this.CommandDescriptor.PrimaryMethodDefinition)
				{
					this.CommandDescriptor.PrimaryMethodDefinition = _primaryMethod;
					// Passes false here, while the secondary setter passes true for the same
					// descriptor; FormControl must be set because its PersistenceObjectType is
					// read.
					Common.SplitMethodDefinition(this.FormControl.PersistenceObjectType, this.CommandDescriptor, false);
				}
			}
		}

		/// <summary>
		///  Method that gets invoked everytime when the update command has been clicked
		/// </summary>
		[Category("Data"), DefaultValue("")]
        [Browsable(true)]
        [PropertyAttributesProvider("BeforeLoadingSecondaryMethod")]
        [Description("Select a target from the list"), TypeConverter(typeof(Targets))]
        public string SecondaryMethod
		{
			get{ return _secondaryMethod; }
			set
			{ 
				_secondaryMethod = value;				
				// CommandDescriptor must be an EditCommandDescriptor here, or the cast throws
				// InvalidCastException once a non-null value is assigned.
				if(_secondaryMethod != null && _secondaryMethod != ((WebControls.EditCommandDescriptor)this.CommandDescriptor).SecondaryMethodDefinition)
				{
					((WebControls.EditCommandDescriptor)this.CommandDescriptor).SecondaryMethodDefinition = _secondaryMethod;
					Common.SplitMethodDefinition(this.FormControl.PersistenceObjectType, this.CommandDescriptor, true);
				}
			}
		}

		/// <summary>
		/// the parameter descriptors
		/// </summary>
		[Editor(typeof(Base.Designer.ParameterTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyAttributesProvider("ShowPrimaryMethodParameters")]
        [DefaultValue("")]
        [Category("Data"), Description("Specify method Parameters")]
        public TierDeveloper.Web.UI.WebControls.DescritporCollection<TierDeveloper.Web.UI.WebControls.ParameterDescriptor> PrimaryMethodParameters
		{
			get{ return _primaryMethodParams; }
			set{ _primaryMethodParams = value; }
		}
		
		/// <summary>
		/// the parameter descriptors
		/// </summary>
		[Editor(typeof(Base.Designer.ParameterTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyAttributesProvider("ShowSecondaryMethodParameters")]
        [DefaultValue("")]
        [Category("Data"), Description("Specify method Parameters")]
        public TierDeveloper.Web.UI.WebControls.DescritporCollection<TierDeveloper.Web.UI.WebControls.ParameterDescriptor> SecondaryMethodParameters
		{
			get{ return _secondaryMethodParams; }
			set{ _secondaryMethodParams = value; }
		}

		
		/// <summary>
		/// Hidden from the grid and from designer serialization; the method setters read its
		/// PersistenceObjectType.
		/// </summary>
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TierDeveloper.Web.UI.WebControls.FormManager FormControl
		{
			get{ return _formMgr; }
			set{ _formMgr = value; }
		}

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TierDeveloper.Web.UI.WebControls.CommandDescriptor CommandDescriptor
		{
			get{ return _commandDescriptor; }
			set{ _commandDescriptor = value; }
		}

		#endregion


		#region On/Offer of items


		/// <summary>
		/// Secondary parameters appear only under Save and only once a secondary method is chosen;
		/// for example Operation Save with SecondaryMethod null hides them, and Operation Update
		/// hides them whatever SecondaryMethod holds.
		/// </summary>
		public void ShowSecondaryMethodParameters(WebControls.PropertyAttributes attributes)
		{
			if(_operation == WebControls.EOperation.Save)
			{
				if(this.SecondaryMethod != null)
				{
					attributes.DisplayName = "Update Method Parameters";
					attributes.IsBrowsable = true;
				}
				else
					attributes.IsBrowsable = false;				
			}
			else
			{
				attributes.IsBrowsable = false;
			}
		}

		/// <summary>
		/// Hidden until a primary method is chosen. Example: Operation Read with PrimaryMethod set
		/// gives "Load Method Parameters"; Operation Save gives "Insert Method Parameters",
		/// matching the label of the primary method under Save. A value not listed in the switch
		/// keeps the existing DisplayName but still becomes browsable.
		/// </summary>
		public void ShowPrimaryMethodParameters(WebControls.PropertyAttributes attributes)
		{
			if(this.PrimaryMethod != null)
			{
				if(_operation != WebControls.EOperation.Save)
				{
					switch(this._operation)
					{
						case WebControls.EOperation.Read:
							attributes.DisplayName = "Load Method Parameters";
							break;
						case WebControls.EOperation.Insert:
							attributes.DisplayName = "Insert Method Parameters";
							break;
						case WebControls.EOperation.Update:
							attributes.DisplayName = "Update Method Parameters";
							break;
						case WebControls.EOperation.Delete:
							attributes.DisplayName = "Delete Method Parameters";
							break;
						case WebControls.EOperation.Custom:
							attributes.DisplayName = "Method Parameters";
							break;
					}
				}
				else
				{
					attributes.DisplayName = "Insert Method Parameters";
				}
				attributes.IsBrowsable = true;
			}
			else
			{
				attributes.IsBrowsable = false;
			}
		}

		/// <summary>
		/// Every listed operation makes the primary method visible and only the label differs; Save
		/// reuses "Insert Method" because its secondary method carries the update. An operation
		/// outside these six leaves the attributes untouched.
		/// </summary>
		public void BeforeLoadingPrimaryMethod(WebControls.PropertyAttributes attributes)
		{
			switch(_operation)
			{
				case WebControls.EOperation.Read:
					attributes.DisplayName = "Load Method";
					attributes.IsBrowsable = true;
					break;
				case WebControls.EOperation.Insert:
					attributes.DisplayName = "Insert Method";
					attributes.IsBrowsable = true;
					break;
				case WebControls.EOperation.Update:
					attributes.DisplayName = "Update Method";
					attributes.IsBrowsable = true;
					break;
				case WebControls.EOperation.Delete:
					attributes.DisplayName = "Delete Method";
					attributes.IsBrowsable = true;
					break;
				case WebControls.EOperation.Save:
					attributes.DisplayName = "Insert Method";
					attributes.IsBrowsable = true;
					break;
				case WebControls.EOperation.Custom:
					attributes.DisplayName = "Method";
					attributes.IsBrowsable = true;
					break;
			}
		}		

		/// <summary>
		/// The secondary method is offered only for Save, where it is labelled as the update
		/// method.
		/// </summary>
		public void BeforeLoadingSecondaryMethod(WebControls.PropertyAttributes attributes)
		{
			if(_operation == WebControls.EOperation.Save)
			{
				attributes.DisplayName = "Update Method";
				attributes.IsBrowsable = true;
			}
			else
				attributes.IsBrowsable = false;
		}

		#endregion

	}

	/// <summary>
	/// Single-method target for list controls, with fixed labels and ListParameterTypeEditor for
	/// its parameters.
	/// </summary>
	[TypeConverter(typeof(WebControls.PropertiesDeluxeTypeConverter))]
	public class TargetItemForListControl
	{
		private WebControls.DescritporCollection<WebControls.ParameterDescriptor> _primaryMethodParams;
		private string _primaryMethod;
		private WebControls.FormManager _formMgr;
		private WebControls.CommandDescriptor _commandDescriptor;

		public TargetItemForListControl()
		{
		}
		
		#region Exposing properties

		/// <summary>
		///  Method that gets invoked everytime when the Delete command has been clicked
		/// </summary>
        [PropertyAttributesProvider("BeforeLoadingPrimaryMethod")]
        [DefaultValue(""), Browsable(true)]
        [Category("Data"), Description("Select a target from the list")]
        [TypeConverter(typeof(Targets))]
        public string PrimaryMethod
		{
			get{ return _primaryMethod; }
			set
			{ 
				_primaryMethod = value;
				// Same guard as the edit target: unchanged or null values skip the split, and a
				// non-null value needs CommandDescriptor assigned, plus FormControl when the split
				// runs.
				if(_primaryMethod != null && _primaryMethod != this.CommandDescriptor.PrimaryMethodDefinition)
				{
					this.CommandDescriptor.PrimaryMethodDefinition = _primaryMethod;
					Common.SplitMethodDefinition(this.FormControl.PersistenceObjectType, this.CommandDescriptor, false);
				}
			}
		}

		/// <summary>
		/// the parameter descriptors
		/// </summary>
        [PropertyAttributesProvider("ShowPrimaryMethodParameters")]
        [Editor(typeof(Base.Designer.ListParameterTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue("")]
        [Category("Data"), Description("Specify method Parameters")]
        public TierDeveloper.Web.UI.WebControls.DescritporCollection<TierDeveloper.Web.UI.WebControls.ParameterDescriptor> PrimaryMethodParameters
		{
			get{ return _primaryMethodParams; }
			set{ _primaryMethodParams = value; }
		}

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TierDeveloper.Web.UI.WebControls.FormManager FormControl
		{
			get{ return _formMgr; }
			set{ _formMgr = value; }
		}

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TierDeveloper.Web.UI.WebControls.CommandDescriptor CommandDescriptor
		{
			get{ return _commandDescriptor; }
			set{ _commandDescriptor = value; }
		}


		#endregion


		#region On/Offer of items


		/// <summary>
		/// Parameters stay hidden until a method is chosen.
		/// </summary>
		public void ShowPrimaryMethodParameters(WebControls.PropertyAttributes attributes)
		{
			if(this.PrimaryMethod != null)
			{
				attributes.DisplayName = "Method Parameters";
				attributes.IsBrowsable = true;
			}
			else
				attributes.IsBrowsable = false;
		}

		/// <summary>
		/// The method is always visible under the fixed label "Method".
		/// </summary>
		public void BeforeLoadingPrimaryMethod(WebControls.PropertyAttributes attributes)
		{
			attributes.DisplayName = "Method";
			attributes.IsBrowsable = true;
		}

		#endregion
		
	}

	/// <summary>
	/// Single-method target for read-only controls; it matches the list target except that its
	/// parameters use ReadOnlyParameterTypeEditor.
	/// </summary>
	[TypeConverter(typeof(WebControls.PropertiesDeluxeTypeConverter))]
	public class TargetItemForReadOnlyControl
	{
		private WebControls.DescritporCollection<WebControls.ParameterDescriptor> _primaryMethodParams;
		private string _primaryMethod;
		private WebControls.FormManager _formMgr;
		private WebControls.CommandDescriptor _commandDescriptor;

		public TargetItemForReadOnlyControl()
		{
		}
		
		#region Exposing properties

		/// <summary>
		///  Method that gets invoked every time when the edit command has been clicked
		/// </summary>
        [PropertyAttributesProvider("BeforeLoadingPrimaryMethod")]
        [DefaultValue(""), Browsable(true)]
        [Category("Data"), Description("Select a target from the list")]
        [TypeConverter(typeof(Targets))]
        public string PrimaryMethod
		{
			get{ return _primaryMethod; }
			set
			{ 
				_primaryMethod = value;
				// A non-null value that differs from the descriptor's definition is copied into it
				// and split using FormControl's persistence type; null or unchanged values do
				// nothing more.
				if(_primaryMethod != null && _primaryMethod != this.CommandDescriptor.PrimaryMethodDefinition)
				{
					this.CommandDescriptor.PrimaryMethodDefinition = _primaryMethod;
					Common.SplitMethodDefinition(this.FormControl.PersistenceObjectType, this.CommandDescriptor, false);
				}
			}
		}

		/// <summary>
		/// the parameter descriptors
		/// </summary>
		[Editor(typeof(Base.Designer.ReadOnlyParameterTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyAttributesProvider("ShowPrimaryMethodParameters")]
        [DefaultValue("")]
        [Category("Data"), Description("Specify method Parameters")]
        public TierDeveloper.Web.UI.WebControls.DescritporCollection<TierDeveloper.Web.UI.WebControls.ParameterDescriptor> PrimaryMethodParameters
		{
			get{ return _primaryMethodParams; }
			set{ _primaryMethodParams = value; }
		}

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TierDeveloper.Web.UI.WebControls.FormManager FormControl
		{
			get{ return _formMgr; }
			set{ _formMgr = value; }
		}

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TierDeveloper.Web.UI.WebControls.CommandDescriptor CommandDescriptor
		{
			get{ return _commandDescriptor; }
			set{ _commandDescriptor = value; }
		}


		#endregion


		#region On/Offer of items


		/// <summary>
		/// Hidden while PrimaryMethod is null.
		/// </summary>
		public void ShowPrimaryMethodParameters(WebControls.PropertyAttributes attributes)
		{
			if(this.PrimaryMethod != null)
			{
				attributes.DisplayName = "Method Parameters";
				attributes.IsBrowsable = true;
			}
			else
				attributes.IsBrowsable = false;
		}

		public void BeforeLoadingPrimaryMethod(WebControls.PropertyAttributes attributes)
		{
			attributes.DisplayName = "Method";
			attributes.IsBrowsable = true;
		}

		#endregion
		
	}

	/// <summary>
	/// Form target that keeps its own persistence type instead of reading FormControl's;
	/// AutoPopulate decides whether the persistence object, method and method parameters are
	/// offered at all.
	/// </summary>
	[TypeConverter(typeof(WebControls.PropertiesDeluxeTypeConverter))]
	public class FormTargetItem
	{
		/// <summary>
		/// Cache resolved from PersistenceObject on first read; the string fields below are what
		/// survive serialization, since this property is hidden from it.
		/// </summary>
		private Type _persistenceObjectType;
		private string _persistenceObject;
		private string _persistenceAssembly;
		private string _targetMethod;
		private string _targetName;
		private WebControls.FormManager _formMgr;
		private WebControls.DescritporCollection<WebControls.ParameterDescriptor> _params;
		private bool _autoPopulate;
		private WebControls.CommandDescriptor _commandDescriptor;

		public FormTargetItem()
		{
		}
		
		#region Exposing properties
		[TypeConverter(typeof(Targets))]
        [PropertyAttributesProvider("TargetNameMethod")]
        [DefaultValue("")]
        [Category("Target"), Description("Select a target from the list")]
		public string TargetName
		{
			get{ return _targetName; }
			set{ _targetName = value; }
		}

		/// <summary>
		///  Method that gets invoked everytime when the LoadNewRecord command has been clicked
		/// </summary>
        [TypeConverter(typeof(ControlTargets))]
        [PropertyAttributesProvider("BeforeLoadingPrMethod")]
        [DefaultValue(""), Category("Data"), Description("Select a target from the list")]
		public string TargetMethod
		{
			get{ return _targetMethod; }
			set
			{ 
				_targetMethod = value;
				// Unlike the other targets, the split uses this item's own PersistenceObjectType,
				// which must resolve for the method to be parsed against it.
				if(_targetMethod != null && _targetMethod != this.CommandDescriptor.PrimaryMethodDefinition)
				{
                    // set the primary method property in the command descriptor
					this.CommandDescriptor.PrimaryMethodDefinition = _targetMethod;
                    // split the method definition into its units (object type, assembly, parameters)
                    Common.SplitMethodDefinition(this.PersistenceObjectType, this.CommandDescriptor, false);
				}
			}
		}

		[Category("Data")]
		[Bindable(false)]
		[Localizable(true)]
		[Browsable(false)]
		[DefaultValue("")]
		public string PersistenceObject
		{
			get {return this._persistenceObject;}
			set {this._persistenceObject = value;}
		}

		[Category("Data")]
		[Bindable(false)]
		[Localizable(true)]
		[Browsable(false)]
		[DefaultValue("")]
		public string PersistenceAssembly
		{
			get {return this._persistenceAssembly;}
			set {this._persistenceAssembly = value;}
		}

		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Editor(typeof(UI.WebControls.Designer.TargetItemTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(true)]
        [PropertyAttributesProvider("BeforeLoadingPrObj")]
        public Type PersistenceObjectType
		{
			// Resolves lazily: while the cache is null each read tries again to load the type by
			// its full name, so a name that cannot be resolved costs a lookup on every read and
			// yields null.
			get
			{
				try
				{
					if(this._persistenceObjectType == null)
					{
                        // throwOnError is true, so a failed lookup arrives as an exception and is
                        // swallowed by the empty catch, leaving the cache null.
                        this._persistenceObjectType = System.Web.Compilation.BuildManager.GetType(this.PersistenceObject, true);
					}
				}
				catch{}
				return this._persistenceObjectType;
			}
			// Setting a type keeps PersistenceObject and PersistenceAssembly in step so the choice
			// can be rebuilt from strings; assigning null clears the cache but leaves both names
			// and the method list as they were.
			set
			{
				this._persistenceObjectType = value;
				if(this._persistenceObjectType != null)
				{
					this.PersistenceObject = this._persistenceObjectType.FullName;
					this.PersistenceAssembly = this._persistenceObjectType.Assembly.GetName().Name;
					// TargetMethod uses ControlTargets as its TypeConverter, and ControlList is
					// reached through the type name, so this refresh replaces the method choices
					// seen by every FormTargetItem, not only this one.
					ControlTargets.ControlList = Common.GetMethods(_persistenceObjectType);
				}
			}
		}
		
		/// <summary>
		/// holds a reference to the FormManager control bound to this target
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public WebControls.FormManager FormControl
		{
			get{ return _formMgr; }
			set{ _formMgr = value; }
		}
		
		/// <summary>
		/// indicates whether assoicated DataManged object properties should be populated once a record is loaded
		/// </summary>
		[Category("Behavior"), DefaultValue(false)]
		[Browsable(true)]
        [Description("Select a behavior of this command")]
		public bool AutoPopulate
		{
			get{ return _autoPopulate; }
			set{ _autoPopulate = value; }
		}
		
		/// <summary>
		/// the parameter descriptors
		/// </summary>
		[Editor(typeof(Base.Designer.FormParameterTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyAttributesProvider("ShowParameters")]
        [DefaultValue("")]
		[Category("Data"), Description("Specify method Parameters")]
        [Browsable(true)]
        public TierDeveloper.Web.UI.WebControls.DescritporCollection<TierDeveloper.Web.UI.WebControls.ParameterDescriptor> ParameterDescriptors
		{
			get{ return _params; }
			set{ _params = value; }
		}
		
		
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TierDeveloper.Web.UI.WebControls.CommandDescriptor CommandDescriptor
		{
			get{ return _commandDescriptor; }
			set{ _commandDescriptor = value; }
		}

		#endregion


		#region On/Offer of items
		
		/// <summary>
		/// Order 0 keeps the form selector first in the grid.
		/// </summary>
		public void TargetNameMethod(WebControls.PropertyAttributes attributes)
		{
			attributes.DisplayName = "Form";
			attributes.Order = 0;
		}

		/// <summary>
		/// With AutoPopulate on, the grid runs Form 0, Persistence Object 1, Method Name 2, then
		/// Method Parameters 3 under Data, and the parameters stay hidden until TargetMethod is
		/// set. With AutoPopulate off, the same collection is shown as "Parameters" under Target at
		/// order 1, directly after Form.
		/// </summary>
		public void ShowParameters(WebControls.PropertyAttributes attributes)
		{
			if(_autoPopulate)
			{
				if(this.TargetMethod != null)
				{
					attributes.DisplayName = "Method Parameters";
					attributes.Category = "Data";
					attributes.IsBrowsable = true;
					attributes.Order = 3;
				}
				else
					attributes.IsBrowsable = false;
			}
			else
			{
				attributes.DisplayName = "Parameters";
				attributes.Category = "Target";
				attributes.Order = 1;
				attributes.IsBrowsable = true;
			}
		}

		/// <summary>
		/// The persistence object is only offered when AutoPopulate is on.
		/// </summary>
		public void BeforeLoadingPrObj(WebControls.PropertyAttributes attributes)
		{
			if(_autoPopulate)
			{
				attributes.DisplayName = "Persistence Object";
				attributes.IsBrowsable = true;
				attributes.Order = 1;
			}
			else
				attributes.IsBrowsable = false;
		}

		/// <summary>
		/// Reading PersistenceObjectType here may trigger the type lookup, so the method field
		/// appears only when AutoPopulate is on and the stored name resolves to a type.
		/// </summary>
		public void BeforeLoadingPrMethod(WebControls.PropertyAttributes attributes)
		{
			if(_autoPopulate && this.PersistenceObjectType != null)
			{
				attributes.DisplayName = "Method Name";
				attributes.IsBrowsable = true;
				attributes.Order = 2;
			}
			else
				attributes.IsBrowsable = false;
		}

		#endregion
		
	}

	/// <summary>
	/// Pairs display text with a value for list controls. Declared in this namespace, it takes
	/// precedence here over the ListItem imported from System.Web.UI.WebControls.
	/// </summary>
	internal class ListItem
	{
		private string _display;
		private string _value;

		public ListItem(string display, string value)
		{
			_display = display;
			_value = value;
		}

		public string Value
		{
			get{ return _value; }
		}

		/// <summary>
		/// Returns the display text, not Value, so lists that render items through ToString show
		/// the readable label.
		/// </summary>
		public override string ToString()
		{
			return _display;
		}
	}

}
