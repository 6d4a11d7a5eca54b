/*
 * Describes how a list control on a form is filled: which component, which domain and persistence
 * types, which persistence method and with what parameters. The grid reveals this chain step by
 * step, because each provider method hides the next property until the previous one is set: domain
 * object at order 0, persistence object at 1, method at 2, parameters at 3. Both reading and
 * writing PersistanceObject refill the static Targets list that MethodDefinition picks from. A
 * changed MethodDefinition is written into CommandDescriptor and split against the persistence
 * type, and FormListControl turns a chosen name into the actual component.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using TierDeveloper.Windows.Forms.Designer;
using TierDeveloper.Windows.Forms.Base.Designer;

namespace TierDeveloper.Windows.Forms.Utility
{
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class ListControlItem
	{
		private System.Type _domainObject;
        private System.Type _persistanceObject;
		private string _controlName = null;
        private System.ComponentModel.Component _listControl;
        private string _methodDefinition;
        private DescritporCollection<ParameterDescriptor> _primaryMethodParams;
		private CommandDescriptor _commandDescriptor;
		private FormManager _formMgr;

		public ListControlItem()
		{

		}

		public ListControlItem(Component listControl, Type domainObject, Type persistenceObject, string method)
		{
			// CommandDescriptor is still null in this constructor, so MethodDefinition only stores
			// the method here.
			this.Control = listControl;
			this.DomainObject = domainObject;
			this.PersistanceObject = persistenceObject;
			this.MethodDefinition = method;
		}

		[Editor(typeof(ClassTypeEditor),(typeof (UITypeEditor))),
		 Category("Data"),
		 DefaultValue(null),
		 TypeConverter(typeof(TierDeveloper.Windows.Forms.Designer.ClassTypeConverter)),
		 Description("Select the Domain Object"),
		PropertyAttributesProvider("ShowDomainObject")]
		public System.Type DomainObject
		{
			get {return _domainObject;}
			set {_domainObject = value;}
		}
		
		[Editor(typeof(ClassTypeEditor),(typeof (UITypeEditor))),
		 Category("Data"),
		 DefaultValue(null),
		 TypeConverter(typeof(TierDeveloper.Windows.Forms.Designer.ClassTypeConverter)),
		 Description("Select the Domain Object"),
		PropertyAttributesProvider("ShowPersistenceObject")]
        public System.Type PersistanceObject
		{
			get
			{
				// The static Targets list is shared by all instances, so it is refilled for this
				// item whenever its type is read.
				if (_persistanceObject != null)
					Targets.TargetList = Common.GetMethods(this._persistanceObject);
				return _persistanceObject;
			}
            // A null type is stored but leaves Targets.TargetList as it was, so the previous
            // item's methods stay listed.
            set 
            { 
                _persistanceObject = value; 
                if (_persistanceObject != null)
                    Targets.TargetList = Common.GetMethods(this._persistanceObject);
            }
		}

		[
		Category("Data"),
		Editor(typeof(ListItemTypeEditor), typeof(UITypeEditor)),
		DefaultValue(""),
		Description("Specify method Parameters"),
		PropertyAttributesProvider("ShowParameters")]
		public DescritporCollection<ParameterDescriptor> PrimaryMethodParameters
		{
			get {return _primaryMethodParams;}
			set {_primaryMethodParams = value;}
		}

		[
		DesignerSerializationVisibility ( DesignerSerializationVisibility.Content ),
		Category("Data"),
		TypeConverter(typeof(Targets)),
		DefaultValue(""),
		Description("Select a target from the list"),
		PropertyAttributesProvider("ShowPersistenceMethod")
		]
        public string MethodDefinition
		{
			get {return _methodDefinition;}
			set {
				_methodDefinition = value;
				if (_methodDefinition != null && this.CommandDescriptor != null)
				{
					// Only a changed, non-null definition is pushed and split against
					// PersistanceObject; skipped while CommandDescriptor is not set.
					if (_methodDefinition != this.CommandDescriptor.PrimaryMethodDefinition)
					{
						this.CommandDescriptor.PrimaryMethodDefinition = _methodDefinition;
						Common.SplitMethodDefinition(this.PersistanceObject,this.CommandDescriptor,false);
					}
				}		
			}
		}

		[
		Category("Target"),
		TypeConverter(typeof(ControlTargets)),
		DefaultValue(""),
		Description("Select a target from the list"),
		DesignerSerializationVisibility ( DesignerSerializationVisibility.Hidden )
		]
		public string FormListControl
		{
			get {return _controlName;}
			set {
				_controlName = value;
				if (_controlName != null)
				{
					// FormControl must be set before a non-null name is assigned. The component
					// found replaces Control, while a null name leaves Control as it was.
					this.Control = Common.GetFormControl( FormControl.ParentControl, _controlName);
				}
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public Component Control
		{
			get {return _listControl;}
			set {_listControl = value;}
		}
		
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public CommandDescriptor CommandDescriptor
		{
			get {return _commandDescriptor;}
			set {_commandDescriptor = value;}
		}
		
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FormManager FormControl
		{
			get{return _formMgr;}
			set{_formMgr = value;}
		}
		

		/// <summary>
		/// Makes two passes over the parent's container. The first counts components whose exact
		/// type is ListFormManager, so subclasses do not match; the second fills in their site
		/// names after a leading "CreateNew" entry. Example: five components including two
		/// ListFormManagers give a three-element array, "CreateNew" followed by the two names.
		/// </summary>
		public string[] GetDataGridControls(Control pParentControl)
		{
			// Control.Container is null for an unsited control, so pParentControl must sit in a
			// container.
			System.ComponentModel.ComponentCollection components = pParentControl.Container.Components;
			int numberOfComponents = components.Count;
			int numberOfDataGrids = 0;
			for (int i = 0; i<numberOfComponents; i++)
			{
				// An exception from a component is swallowed, and that component is simply not
				// counted.
				try
				{
					System.ComponentModel.Component component = (System.ComponentModel.Component) components[i];
					if (component.GetType() == typeof(ListFormManager))
					{
						numberOfDataGrids++;
					}
				}
				catch
				{
				}
			}
			// One extra slot holds the fixed first entry.
			string[] myDataGrids = new string[numberOfDataGrids+1];
			numberOfDataGrids=0;
			myDataGrids[numberOfDataGrids++] = "CreateNew";

			for (int i = 0; i < numberOfComponents; i++)
			{
				try
				{
					System.ComponentModel.Component component = (System.ComponentModel.Component) components[i];
					if (component.GetType() == typeof(ListFormManager))
					{
						myDataGrids[numberOfDataGrids++] = component.Site.Name;
					}
				}
				catch
				{
				}
			}
			return myDataGrids;
		}
		
		/// <summary>
		/// Always labels the domain object first; it is the only step here that is never hidden.
		/// </summary>
		public  void ShowDomainObject(PropertyAttributes attributes)
		{
			attributes.DisplayName = "Domain Object";
            attributes.Order = 0;
        }

		public  void ShowParameters(PropertyAttributes attributes)
		{
			// Only null hides the parameters; an empty method string still shows them.
			if (this.MethodDefinition != null)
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

		public  void ShowPersistenceObject(PropertyAttributes attributes)
		{
			if (this.DomainObject != null)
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
		
		public  void ShowPersistenceMethod(PropertyAttributes attributes)
		{
			// Reading PersistanceObject here also refills Targets.TargetList, so the method list
			// matches this item each time the grid evaluates the property.
			if (this.PersistanceObject != null)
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
	}
}
