/*
 * Provides design-time support for web controls: a smart-tag action list for TDDateTimePicker, a
 * FieldDescriptor that pairs an object field with a page control and its validator, and a
 * collection editor for lists of those descriptors. The action list reads the control's properties
 * directly but writes them through property descriptors.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Web.UI.WebControls;

namespace TierDeveloper.Web.UI.WebControls
{
	public class TDDateTimePickerActions : DesignerActionList
	{
		private TDDateTimePicker ctl;

		/// <summary>
		/// Each property item's name must match a public property of this class, because the
		/// smart-tag panel binds to it by that name.
		/// </summary>
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			DesignerActionItemCollection items = new DesignerActionItemCollection();
			items.Add(new DesignerActionHeaderItem("Properties"));
			items.Add(new DesignerActionPropertyItem("DayNameFormat", "Day Name Format", "Properties"));
			items.Add(new DesignerActionPropertyItem("SelectedDate", "Selected Date", "Properties"));
			items.Add(new DesignerActionPropertyItem("DisplayLongDate", "Display Long Date Format", "Properties"));

			return items;
		}

		public DayNameFormat DayNameFormat
		{
			get
			{
				return ctl.DayNameFormat;
			}
			set
			{
				// Writing through the PropertyDescriptor instead of assigning ctl.DayNameFormat
				// lets the designer's change notifications fire for the control.
				PropertyDescriptor prop = GetProperty("DayNameFormat");
				prop.SetValue(ctl, value);
			}
		}

		public DateTime SelectedDate
		{
			get
			{
				return ctl.SelectedDate;
			}
			set
			{
				PropertyDescriptor prop = GetProperty("SelectedDate");
				prop.SetValue(ctl, value);
			}
		}

		public bool DisplayLongDate
		{
			get
			{
				return ctl.DisplayLongDate;
			}
			set
			{
				PropertyDescriptor prop = GetProperty("DisplayLongDate");
				prop.SetValue(ctl, value);
			}
		}

		public TDDateTimePickerActions(TDDateTimePicker ctlCal)
			: base(ctlCal)
		{
			ctl = ctlCal;
		}

		public void LaunchWebSite()
		{
			string addr = "http://www.datepicker.example";
			try
			{
				System.Diagnostics.Process.Start(addr);
			}
			catch
			{
				//don't do anything if we could not load the website
			}
		}

		/// <summary>
		/// Flips the current Expanded value, so true becomes false; GetProperty throws if the
		/// control exposes no Expanded property.
		/// </summary>
		public void ToggleExpanded()
		{

			PropertyDescriptor prop = GetProperty("Expanded");
			prop.SetValue(ctl, !ctl.Expanded);
		}

		public void SelectJan1()
		{
			PropertyDescriptor prop = GetProperty("SelectedDate");
			// Builds text of the form Jan 1 followed by the current year and parses it with the
			// current culture's rules.
			prop.SetValue(ctl, DateTime.Parse("Jan 1 " + DateTime.Now.Year.ToString()));

		}

		/// <summary>
		/// Looks the name up among the control's TypeDescriptor properties and throws
		/// ArgumentException instead of returning null, so a misspelled name fails at the call
		/// site.
		/// </summary>
		private PropertyDescriptor GetProperty(string propertyName)
		{
			PropertyDescriptor prop =
				TypeDescriptor.GetProperties(ctl)[propertyName];
			if (prop != null) return prop;
			throw new ArgumentException("Invalid property", propertyName);
		}

	}

	/// <summary>
	/// ExpandableObjectConverter lets a descriptor be expanded in the property grid so its members
	/// can be edited in place.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FieldDescriptor
	{
		private string _property;
		private string _control;
		private bool _markAdded;
		private bool _markDeleted;
		private Type _controlType;
		private string _validatorName;
		private BaseValidator _validator;
		private string _cellHeaderText;

		public FieldDescriptor()
		{
		}

		[Description("Name of Field")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Category("Standard")]
		public string Field
		{
			get
			{
				return _property;
			}
			set
			{
				_property = value;
			}
		}

		[Description("Name of Control")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Category("Standard")]
		public string ControlName
		{
			get
			{
				return _control;
			}
			set
			{
				_control = value;
			}
		}

		/// <summary>
		/// Not browsable and never serialized, so these members hold only state that code sets
		/// while the designer is running.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string CellHeaderText
		{
			get
			{
				return _cellHeaderText;
			}
			set
			{
				_cellHeaderText = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool MarkAdded
		{
			get
			{
				return _markAdded;
			}
			set
			{
				_markAdded = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool MarkDeleted
		{
			get
			{
				return _markDeleted;
			}
			set
			{
				_markDeleted = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Type ControlType
		{
			get
			{
				return _controlType;
			}
			set
			{
				_controlType = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BaseValidator Validator
		{
			get
			{
				return _validator;
			}
			set
			{
				_validator = value;
			}
		}

		/// <summary>
		/// Visible and serialized, unlike the Validator object it names.
		/// </summary>
		[NotifyParentProperty(true)]
		public string ValidatorName
		{
			get
			{
				return _validatorName;
			}
			set
			{
				_validatorName = value;
			}
		}
	}

	/// <summary>
	/// CreateCollectionItemType makes the Add button create FieldDescriptor items, and
	/// CanSelectMultipleInstances returning false allows only one item to be selected at a time in
	/// the editor's list.
	/// </summary>
	public class FieldDescriptorCollectionEditor : CollectionEditor
	{
		public FieldDescriptorCollectionEditor(Type type)
			: base(type)
		{

		}

		protected override bool CanSelectMultipleInstances()
		{
			return false;
		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(FieldDescriptor);
		}
	}

}
