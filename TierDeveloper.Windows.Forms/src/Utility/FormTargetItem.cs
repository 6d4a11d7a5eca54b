/*
 * Holds the designer settings for one command that targets a form: a form name, a persistence
 * object type, a method chosen from that type, its parameters, and the CommandDescriptor and
 * FormManager it works with. AutoPopulate drives the property grid through the provider methods
 * named in each PropertyAttributesProvider attribute. With AutoPopulate on, Persistence Object,
 * Method Name and Method Parameters appear in turn at orders 1 to 3, each once the previous value
 * is set, after the form at 0. Setting PersistenceObjectType refills the static ControlTargets
 * list that TargetMethod picks from, and setting TargetMethod writes the choice into
 * CommandDescriptor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Base.Designer;
using TierDeveloper.Windows.Forms.Designer;


namespace  TierDeveloper.Windows.Forms.Utility
{
	
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class FormTargetItem
	{
		#region Constructor
		public FormTargetItem()
		{
		}
		#endregion

		#region FormTargetItem Methods
		public void TargetNameMethod(PropertyAttributes attributes)
		{
			attributes.DisplayName = "Form";
			attributes.Order = 0;
		}
		
		/// <summary>
		/// With AutoPopulate off, the parameters move to the Target category at order 1, directly
		/// under the form name, and are always shown; with it on, they appear only once
		/// TargetMethod is non-null.
		/// </summary>
		public  void ShowParameters(PropertyAttributes attributes)
		{
			if (_autoPopulate == true)
			{
				if (TargetMethod != null)
				{
					attributes.DisplayName = "Method Parameters";
					attributes.Category = "Data";
					attributes.IsBrowsable = true;
					attributes.Order = 3;
				}
				else
				{
					attributes.IsBrowsable = false;
				}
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
		/// Hidden unless AutoPopulate is on, so a command set up by hand never offers a persistence
		/// type.
		/// </summary>
		public  void BeforeLoadingPrObj(PropertyAttributes attributes)
		{
			if (_autoPopulate == true)
			{
				attributes.DisplayName = "Persistence Object";
				attributes.IsBrowsable = true;
				attributes.Order = 1;
			}
			else
			{
				attributes.IsBrowsable = false;	
			}

		}			
		
		public  void BeforeLoadingPrMethod(PropertyAttributes attributes)
		{
			// Both conditions are needed: the method list is built from PersistenceObjectType, so
			// without a type there is nothing to choose.
			if (_autoPopulate == true && this.PersistenceObjectType != null)
			{
				attributes.DisplayName = "Method Name";
				attributes.IsBrowsable = true;
				attributes.Order = 2;
			}
			else
			{
				attributes.IsBrowsable = false;	
			}
		}
		
		#endregion

		#region FormTargetItem Properties

		[TypeConverter(typeof(Targets)),
		Category("Target"),
		DefaultValue(""),
		Description("Select a target from the list"),
		PropertyAttributesProvider("TargetNameMethod")]
		public string TargetName
		{
			get {return _targetName;}
			set{_targetName = value;}
		}

		[TypeConverter(typeof(ControlTargets)),
		Category("Data"),
		DefaultValue(""),
		Description("Select a target from the list"),
		PropertyAttributesProvider("BeforeLoadingPrMethod")]
		public string TargetMethod
		{
			get {return _targetMethod;}
			set
			{
				_targetMethod = value;
				// A null value only clears the field; a non-null method needs CommandDescriptor to
				// be assigned already.
				if (_targetMethod != null)
				{
					// The split runs only on a change, so assigning the same method again does not
					// rebuild the descriptor.
					if (_targetMethod != this.CommandDescriptor.PrimaryMethodDefinition)
					{
						this.CommandDescriptor.PrimaryMethodDefinition = _targetMethod;
						Common.SplitMethodDefinition(this.PersistenceObjectType,this.CommandDescriptor,false);
					}
				}		
			}
		}

		[ 
		Category("Data"),
		Browsable(true),  
		DesignerSerializationVisibility (DesignerSerializationVisibility.Content),
		TypeConverter(typeof(TierDeveloper.Windows.Forms.Designer.ClassTypeConverter)),
		Editor(typeof(TargetFormTypeEditor),(typeof (UITypeEditor))),
		PropertyAttributesProvider("BeforeLoadingPrObj")]
		public System.Type PersistenceObjectType
		{
			get {return _persistenceObjectType;}
			set 
			{ 
				_persistenceObjectType = value; 
				// This runs for null too, and ControlList is static, so the last type set on any
				// item decides the methods offered for TargetMethod.
				ControlTargets.ControlList = Common.GetMethods(this._persistenceObjectType);
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FormManager FormControl
		{
			get{return _formMgr;}
			set{_formMgr = value;}
		}

		[Browsable(true),
		DefaultValue(false),
		Description("Select a behavior of this command"),
		Category("Behavior")]
		public bool AutoPopulate
		{
			get{return _autoPopulate;}
			set{_autoPopulate = value;}
		}

		[
		PropertyAttributesProvider("ShowParameters"),
		Editor(typeof(FormParameterTypeEditor), typeof(UITypeEditor)),
		Category("Methods"),
		DefaultValue(""),
		Description("Specify method Parameters"),
		Browsable(true)]		
		public DescritporCollection<ParameterDescriptor> ParameterDescriptors
		{
			get {return _params;}
			set {_params = value;}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public CommandDescriptor CommandDescriptor
		{
			get {return _commandDescriptor;}
			set {_commandDescriptor = value;}
		}
		#endregion

		#region FormTargetItem Fields
		private System.Type _persistenceObjectType;
		private string _targetMethod;
		private string _targetName;
		private FormManager _formMgr;
		private DescritporCollection<ParameterDescriptor> _params;
		private bool _autoPopulate;
		private CommandDescriptor _commandDescriptor;
		#endregion
	}
}
