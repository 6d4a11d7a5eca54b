/*
 * Holds the designer settings of an edit command on a form: an operation, a primary and a
 * secondary persistence method, a parameter collection for each, the owning FormManager and a
 * CommandDescriptor. Operation drives every provider method here. It picks the labels (Load,
 * Insert, Update or Delete, or a plain "Method" for Custom), and for Save it turns the primary
 * method into the insert method and adds a secondary update method. Setting either method writes
 * it into CommandDescriptor and splits it against FormControl.PersistenceObject, so FormControl
 * and CommandDescriptor must be assigned before a method is chosen. The secondary method also
 * needs CommandDescriptor to be an EditCommandDescriptor.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Base.Designer;
using TierDeveloper.Windows.Forms.Designer;

namespace TierDeveloper.Windows.Forms.Utility
{
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class TargetItemForEditControl
	{
		private DescritporCollection<ParameterDescriptor> _primaryMethodParams;
		private DescritporCollection<ParameterDescriptor> _secondaryMethodParams;
		private string _primaryMethod;
		private string _secondaryMethod;
		private EOperation _operation;
		private FormManager _formMgr;
		private CommandDescriptor _commandDescriptor;

		public TargetItemForEditControl()
		{

		}

		#region TargetItemForEditControl Properties
		[Browsable(true),
			Category("Behavior"),
			DefaultValue(typeof(EOperation), "Custom"),
			Description("Select a behavior of this command")]
		public EOperation Operation
		{
			get{return _operation;}
			set{_operation = value;}
		}

		/// <summary>
		/// list of available methods
		/// </summary>
		[Browsable(true),
		TypeConverter(typeof(Targets)),
		PropertyAttributesProvider("BeforeLoadingPrimaryMethod"),
		DefaultValue(""),
		Category("Methods"),
		Description("Select a target from the list")]
		public string PrimaryMethod
		{
			get{return _primaryMethod;}
			set{
				_primaryMethod = value;
				if (_primaryMethod != null)
				{
					// The split runs only on a changed definition. It is called with false here
					// and with true for the secondary method.
					if (_primaryMethod != this.CommandDescriptor.PrimaryMethodDefinition)
					{
						this.CommandDescriptor.PrimaryMethodDefinition = _primaryMethod;
						// Parameters are split against the FormManager's persistence type, not a
						// type held on this item.
						Common.SplitMethodDefinition(this.FormControl.PersistenceObject,this.CommandDescriptor,false);
					}
				}
			}
		}
		
		/// <summary>
		/// list of available methods
		/// </summary>
		[Browsable(true),
		TypeConverter(typeof(Targets)),
		PropertyAttributesProvider("BeforeLoadingSecondaryMethod"),
		DefaultValue(""),
		Category("Methods"),
		Description("Select a target from the list")]
		public string SecondaryMethod
		{
			get{return _secondaryMethod;}
			set{
				_secondaryMethod = value;
				if (_secondaryMethod != null)
				{
					// The cast requires an EditCommandDescriptor; a null value only clears the
					// field and skips the cast.
					if (_secondaryMethod != ((EditCommandDescriptor) this.CommandDescriptor).SecondaryMethodDefinition)
					{
						((EditCommandDescriptor) this.CommandDescriptor).SecondaryMethodDefinition = _secondaryMethod;
						Common.SplitMethodDefinition(this.FormControl.PersistenceObject,this.CommandDescriptor,true);
					}
				}		
			}
		}

		[
		PropertyAttributesProvider("ShowPrimaryMethodParameters"),
		Editor(typeof(ParameterTypeEditor), typeof(UITypeEditor)),
		Category("Methods"),
		Description("Specify method Parameters"),
		DefaultValue("")]
		public DescritporCollection<ParameterDescriptor> PrimaryMethodParameters
		{
			get {return _primaryMethodParams;}
			set {_primaryMethodParams = value;}
		}

		[
		PropertyAttributesProvider("ShowSecondaryMethodParameters"),
		Editor(typeof(ParameterTypeEditor), typeof(UITypeEditor)),
		Category("Methods"),
		Description("Specify method Parameters"),
		DefaultValue("")]
		public DescritporCollection<ParameterDescriptor> SecondaryMethodParameters
		{
			get {return _secondaryMethodParams;}
			set {_secondaryMethodParams = value;}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public FormManager FormControl
		{
			get{return _formMgr;}
			set{_formMgr = value;}
		}
		
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public CommandDescriptor CommandDescriptor
		{
			get{return _commandDescriptor;}
			set{_commandDescriptor = value;}
		}
		#endregion

		#region TargetItemForEditControl Methods
		public void ShowSecondaryMethodParameters(PropertyAttributes attributes)
		{
			// Empty and null both hide the secondary parameters. Otherwise they show only for
			// Save, labelled as update parameters to match the "Update Method" label of
			// SecondaryMethod.
			if (SecondaryMethod == null || SecondaryMethod == "")
			{
				attributes.IsBrowsable = false;
			}
			else
			{
				if (_operation == EOperation.Save)
				{
					if (SecondaryMethod != null)
					{
						attributes.DisplayName = "Update Method Parameters";
						attributes.IsBrowsable = true;
					}
					else
					{
						attributes.IsBrowsable = false;
					}
				}
				else
				{
					attributes.IsBrowsable = false;	
				}
			}
		}

		public void ShowPrimaryMethodParameters(PropertyAttributes attributes)
		{
			// Hidden for a null or empty method. Save is handled first as "Insert Method
			// Parameters", and each other operation takes its own label. Example: Delete with
			// PrimaryMethod set shows "Delete Method Parameters".
			if (PrimaryMethod == null || PrimaryMethod == "")
			{
				attributes.IsBrowsable = false;
			}
			else
			{
				if (PrimaryMethod != null && _operation == EOperation.Save)
				{
					attributes.DisplayName = "Insert Method Parameters";
					attributes.IsBrowsable = true;
				}
				else
				{
					if (PrimaryMethod != null)
					{
						if (_operation == EOperation.Load)
						{
							attributes.DisplayName = "Load Method Parameters";
						}
						else if (_operation == EOperation.Insert)
						{
							attributes.DisplayName = "Insert Method Parameters";
						}
						else if (_operation == EOperation.Update)
						{
							attributes.DisplayName = "Update Method Parameters";
						}
						else if (_operation == EOperation.Delete)
						{
							attributes.DisplayName = "Delete Method Parameters";
						}
						else if (_operation == EOperation.Save)
						{
							attributes.DisplayName = "Insert Method Parameters";
						}
						else if (_operation == EOperation.Custom)
						{
							attributes.DisplayName = "Method Parameters";
						}
						// An operation value outside the listed ones keeps whatever DisplayName it
						// had but is still shown.
						attributes.IsBrowsable = true;
					}
					else
					{
						attributes.IsBrowsable = false;
					}
				}
			}
		}

		/// <summary>
		/// Labels the primary method by operation; Save uses it for inserts, paired with the
		/// secondary update method. A value outside these six leaves the attributes untouched.
		/// </summary>
		public void BeforeLoadingPrimaryMethod(PropertyAttributes attributes)
		{
			if (_operation == EOperation.Load)
			{
				attributes.DisplayName = "Load Method";
				attributes.IsBrowsable = true;
			}
			else if (_operation == EOperation.Insert)
			{
				attributes.DisplayName = "Insert Method";
				attributes.IsBrowsable = true;
			}
			else if (_operation == EOperation.Update)
			{
				attributes.DisplayName = "Update Method";
				attributes.IsBrowsable = true;
			}
			else if (_operation == EOperation.Delete)
			{
				attributes.DisplayName = "Delete Method";
				attributes.IsBrowsable = true;
			}
			else if (_operation == EOperation.Save)
			{
				attributes.DisplayName = "Insert Method";
				attributes.IsBrowsable = true;
			}
			else if (_operation == EOperation.Custom)
			{
				attributes.DisplayName = "Method";
				attributes.IsBrowsable = true;																 
			}	
		}

		/// <summary>
		/// A secondary method exists only for Save, where it carries the update; every other
		/// operation hides it.
		/// </summary>
		public void BeforeLoadingSecondaryMethod(PropertyAttributes attributes)
		{
			if (_operation == EOperation.Save)
			{
				attributes.DisplayName = "Update Method";
				attributes.IsBrowsable = true;
			}
			else
			{
				attributes.IsBrowsable = false;
			}
		}
		#endregion
	}
}
