/*
 * An ASP.NET control that binds one domain object to the page controls named by its
 * FieldDescriptors, and keeps that object in session between requests. The DataSource setter
 * stores the object under the control's ID plus "DS", writes it into the controls and sets
 * IsLoaded in view state. The getter takes the session object, or a new one, copies the controls'
 * current values into it and stores it back. ReadForm and PopulateForm copy values by reflection
 * over property names. InvalidateCommandControls enables Delete buttons only while an object is
 * loaded.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using System.Reflection;
using System.Data;
using System.Collections.Generic;
using TierDeveloper.Web.Utility;
using TierDeveloper.Web.UI.WebControls.Designer;

namespace TierDeveloper.Web.UI.WebControls
{
	/// <summary>
	/// This control is used when editing tabular data (i.e. consisting of fields represented by multiple controls.)
	/// </summary> 
	[PersistChildren(false)]
	[DefaultProperty("FieldDescriptors")]
	[ParseChildren(true)]
	[Category("TierDeveloper Web Controls")]
	[ToolboxData("<{0}:EditFormManager runat=server></{0}:EditFormManager>")]
	[Designer(typeof(EditFormManagerDesigner))]
	[AspNetHostingPermission(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal), 
	AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
	public class EditFormManager : FormManager
	{
		#region Propertes

		/// <summary>
		/// A cache of the last object set or read; the session entry is what survives between
		/// requests.
		/// </summary>
		private object _dataSource;
		/// <summary>
		/// Gets or sets a DataSource object containing the data displauyed on the form.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DataSource
		{
			get
			{
					// Each read first replaces the cache with the session entry and then reads the
					// controls into it. So after a user edits a TextBox, the returned object
					// already holds the new text.
					_dataSource = Page.Session[this.ID+"DS"];
				
				// With no session entry a new domain object is created, which needs a public
				// parameterless constructor.
				if(_dataSource == null && DomainObjectType != null)
					_dataSource = Activator.CreateInstance(DomainObjectType);
				ReadForm(_dataSource);
				
					Page.Session[this.ID+"DS"] = _dataSource;
				
				return _dataSource;
			}
			set
			{
				// Null removes the session entry and leaves IsLoaded false, which disables the
				// Delete buttons.
				if(value!=null)
					Page.Session[this.ID+"DS"] = value;
				else
					Page.Session.Remove(this.ID+"DS");
				this._dataSource = value;
				PopulateForm();
				IsLoaded = _dataSource==null?false:true;
				InvalidateCommandControls();
			}
		}

		protected bool pageLoaded = false;
		public bool IsLoaded
		{
			// View state holds null until the flag is first set; the cast then throws and the
			// catch returns false.
			get
			{
				try{return (bool)ViewState["pageLoaded"];}
				catch{return false;}
			}
			set{this.ViewState["pageLoaded"] = value;}
		}
		#endregion Propertes

		#region Methods
		/// <summary>
		/// Walks backwards so that removing a descriptor does not shift the ones still to visit.
		/// Fields whose control is gone are dropped, and the rest record their control's actual
		/// type.
		/// </summary>
		protected override void ValidateControls()
		{
			int i = this.FieldDescriptors.Count -1;
			while(i>=0)
			{
				FieldDescriptor fD = FieldDescriptors[i];
				Control ctrl = GetControl(fD.ControlName);
				if(ctrl == null)
					FieldDescriptors.Remove(fD);
				else
					fD.ControlType = ctrl.GetType();
				--i;
			}
			base.ValidateControls ();
			i = this.CommandDescriptors.Count-1;
			while(i>=0)
			{
				EditCommandDescriptor cmd = (EditCommandDescriptor)CommandDescriptors[i];
				Control ctrl = GetControl(cmd.ControlName);
					// Delete buttons are enabled only while an object is loaded.
					if(ctrl!=null)
						if(cmd.OperationType == EOperation.Delete)
							((Button)ctrl).Enabled = IsLoaded;
				--i;
			}
			InvalidateCommandControls();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

		}
		
		protected override void PopulateDataSource(object objDataSource)
		{
			DataSource = objDataSource;
		}

		/// <summary>
		/// Clears the form, then copies each field's same-named property from the cached object
		/// into its control. It reads _dataSource rather than the getter, so the controls are not
		/// read back first. A missing property or control is skipped by the inner catch.
		/// </summary>
		internal void PopulateForm()
		{
			try
			{
				Common.ClearForm(this);
				object obj = _dataSource;
				System.Collections.IEnumerator ie   = this.FieldDescriptors.GetEnumerator();
				Type mytype = this.DomainObjectType;
				while(ie.MoveNext())
				{
					FieldDescriptor fD = (FieldDescriptor)ie.Current;
					PropertyInfo pi = mytype.GetProperty(fD.Field);
					try
					{

						Control ctrl = this.GetControl(fD.ControlName);
						
						object objInfo = pi.GetValue(obj, null);
						Common.PopulateFormControl(ctrl, objInfo);
					}
					catch{}
				}
			}
			catch(Exception ex)
			{
				OnExceptionOccured(ex, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Reads the form object. 
		/// </summary>
		internal void ReadForm(object objInfo)
		{
				if(objInfo == null && DomainObjectType != null)
					objInfo = Activator.CreateInstance(DomainObjectType);
				System.Collections.IEnumerator ie   = this.FieldDescriptors.GetEnumerator();
				Type type = DomainObjectType;
				while(ie.MoveNext())
				{
					FieldDescriptor fD = (FieldDescriptor)ie.Current;
					PropertyInfo pi = type.GetProperty(fD.Field);
					try
					{
						object objValue = null;
						Control ctrl = GetControl(fD.ControlName);
						// A null result means no usable value and leaves the property unchanged;
						// errors from the setter are ignored.
						objValue = Common.ReadFormControl(ctrl, pi.PropertyType);
						try
						{
							if(objValue!=null)
							{
									pi.SetValue(objInfo, objValue, null);
							}
						}
						catch{}
					}
					catch(Exception ex)
					{
						OnExceptionOccured(ex, EventArgs.Empty);
					}
				}
				// A loaded object gets IsNew false and Dirty true, so the domain type must have
				// both properties.
				if(IsLoaded)
				{
					PropertyInfo pi = type.GetProperty("IsNew");
                    pi.SetValue(objInfo, false, null);

                    pi = type.GetProperty("Dirty");
                    pi.SetValue(objInfo, true, null);
				}
		}

		/// <summary>
		/// Walks commands backwards. Only commands with at least one non-hard-coded parameter are
		/// changed, and with policy injection on, an EditPermission check that returns true leaves
		/// the control untouched.
		/// </summary>
		internal void SetAccessability(bool enabled)
		{
			bool UsesPolicy = Common.UsesPolicyInjection();
			int i=CommandDescriptors.Count-1;
			while(i>=0)
			{
				EditCommandDescriptor cdS = (EditCommandDescriptor)CommandDescriptors[i];
				Control ctrl = GetControl(cdS.ControlName);
				bool isPermitted = false;
				if(UsesPolicy)
				{
					if(enabled)
					{
						string EditPermission = ((WebControl)ctrl).Attributes["EditPermission"];
						if(EditPermission!=null)
						{
							isPermitted = Common.IsControlSecured(isPermitted, EditPermission);
						}
					}
				}
				if(!isPermitted && Common.ParameterizedLink(cdS))
				{
					if(ctrl!=null && cdS.TargetType == eTargetType.PersistenceMethod || cdS.OperationType == EOperation.Delete)
						Common.SetPropertyOfControl(ctrl, "Enabled", enabled);
				}
				--i;
			}
		}
		/// <summary>
		/// Sets a property by name, converting the value to the property's type first; an unknown
		/// property name is ignored.
		/// </summary>
		internal static void SetPropertyOfControl(object component, string propertyName, object value)
		{
            Type type = component.GetType();

            PropertyInfo pi;

            pi = type.GetProperty(propertyName);
            if (pi == null)
            {
                return;
            }

            PropertyInfo piType = type.GetProperty(propertyName);
            Type t = null;
            if (piType != null)
                t = piType.PropertyType;
            if(t==null)
            {
                object retVal = Common.GetPropertyOfControl(component, propertyName);
                if(retVal != null)
                    t = retVal.GetType();
            }

            // No conversion is done when the property is declared as object.
            if (t != typeof(object) && t != typeof(Object))
            {
                value = Common.ChangeType(value, t);
            }

            pi.SetValue(component, value, null);

        }
		/// <summary>
		/// True when at least one parameter is not hard-coded; an empty list gives false.
		/// </summary>
		public static bool ParameterizedLink(CommandDescriptor cDs)
		{
			foreach(ParameterDescriptor pDs in cDs.ParameterDescriptors)
			{
				if(pDs.Type != ParameterType.eHardCoded)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Only Delete commands are changed: each is enabled while an object is loaded, and
		/// disabled when the policy check on its EditPermission attribute returns true.
		/// </summary>
		internal void InvalidateCommandControls()
		{
			bool UsesPolicy = Common.UsesPolicyInjection();
			int i=CommandDescriptors.Count-1;
			while(i>=0)
			{
				EditCommandDescriptor cdS = (EditCommandDescriptor)CommandDescriptors[i];
				Control ctrl = GetControl(cdS.ControlName);
				if(ctrl != null && cdS.OperationType == EOperation.Delete)
				{
					bool isPermitted = false;
					if(UsesPolicy)
					{
						string EditPermission = ((WebControl)ctrl).Attributes["EditPermission"];
						if(EditPermission!=null)
						{
							isPermitted = Common.IsControlSecured(isPermitted, EditPermission);
						}
					}
					Common.SetPropertyOfControl(ctrl, "Enabled", IsLoaded && !isPermitted);
				}
				--i;
			}
		}
		#endregion Methods

	}
}
