/*
 * An abstract base for web controls that tie page controls to a persistence type named by
 * PersistenceObject and a domain type named by DomainObject, both resolved through BuildManager.
 * On load it drops command descriptors that have no page control, wires each remaining command to
 * this manager, and decides whether to populate. On the first request, or once after a cache
 * reload flag, it fills list-validator drop-downs. It then either calls the persistence method
 * named in the Method query string and passes the result to the subclass's PopulateDataSource, or
 * runs the initialization command with prm0, prm1 and later query values. Errors on these paths go
 * to OnExceptionOccured.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Web.UI.Design;
using System.Web;
using System.Web.Compilation;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;
using TierDeveloper.Web.Utility;
using TierDeveloper.Web.UI.WebControls.Designer;

namespace TierDeveloper.Web.UI.WebControls
{
	/// <summary>
	/// Base class that handles common control operations.
	/// </summary>
	[PersistChildren(false)]
	[Category("IxteVik WebControls")]
	[DefaultProperty("FieldDescriptors")]
	[ParseChildren(true)]
	[ToolboxData("<{0}:FormManager runat=server></{0}:FormManager>")]
	[Designer(typeof(FormManagerDesigner))]
	[AspNetHostingPermission(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal),
	AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
	public abstract class FormManager : Control
	{

		#region Delegates and Events
		/// <summary>
		/// These objects are keys into the control's Events list. Each instance creates its own
		/// keys, so handlers are stored per control.
		/// </summary>
		protected object _CommandExecuting = new object();
		protected object _CommandExecuted = new object();
		protected object _ExceptionOccured = new object();
		public delegate void CommandExecutingDel(object sender, EventArgs e);
		public delegate void CommandExecutedDel(object sender, EventArgs e);
		public delegate void ExceptionOccuredDel(object sender, EventArgs e);

		public event CommandExecutingDel CommandExecuting
		{
			add
			{
				Events.AddHandler(this._CommandExecuting, value);
			}
			remove
			{
				Events.RemoveHandler(_CommandExecuting, value);
			}
		}
		public event CommandExecutedDel CommandExecuted
		{
			add
			{
				Events.AddHandler(this._CommandExecuted, value);
			}
			remove
			{
				Events.RemoveHandler(_CommandExecuted, value);
			}
		}
		public event ExceptionOccuredDel ExceptionOccured
		{
			add
			{
				Events.AddHandler(this._ExceptionOccured, value);
			}
			remove
			{
				Events.RemoveHandler(_ExceptionOccured, value);
			}
		}

		/// <summary>
		/// Raises the <see cref="CommandExecuting"/> event.
		/// </summary>
		public virtual void OnCommandExecuting(object sender, EventArgs e)
		{
			// Events returns null when no handler was added for the key, so the null check skips
			// raising.
			CommandExecutingDel d = (CommandExecutingDel)Events[this._CommandExecuting];
			if(d!=null)
				d(sender, e);
		}

		/// <summary>
		/// Raises the <see cref="CommandExecuted"/> event.
		/// </summary>
		public virtual void OnCommandExecuted(object sender, EventArgs e)
		{
			CommandExecutedDel d = (CommandExecutedDel)Events[this._CommandExecuted];
			if(d!=null)
				d(sender, e);
		}
		/// <summary>
		/// Raises the <see cref="ExceptionOccured"/> event.
		/// </summary>
		public virtual void OnExceptionOccured(object sender, EventArgs e)
		{
			// Every caller in this class passes the caught exception as sender and EventArgs.Empty
			// as e.
			ExceptionOccuredDel d = (ExceptionOccuredDel)Events[this._ExceptionOccured];
			if(d!=null)
				d(sender, e);
			else
			{
				// When no ExceptionOccured handler is attached, the exception passed as sender is
				// thrown again, so the catch blocks that route here stop hiding errors.
				throw (Exception)sender;
			}
		}
		#endregion Delegates and Events

		#region Accessors
		protected abstract void PopulateDataSource(object objDataSource);

		/// <summary>
		/// This field is set only by the DomainObjectType getter. DomainAssembly therefore stays
		/// null until that getter has run at least once.
		/// </summary>
		private Type _domainObjectType=null;
		private Type _persistenceObjectType = null;

		private string _persistenceAssembly = null;
		private string _domainAssembly = null;
		/// <summary>
		/// Assembly name of the business information component.
		/// </summary>
		[Category("Data"),
		Bindable(false),
		Browsable(false),
		DefaultValue(""),
		Localizable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DomainAssembly
		{
			get
			{
				// The assembly name is computed once and cached. Later changes to DomainObject do
				// not update it.
				if(_domainAssembly == string.Empty || _domainAssembly == null)
					if(_domainObjectType != null)
						_domainAssembly = _domainObjectType.Assembly.GetName().Name;
				return _domainAssembly;
			}
		}
		/// <summary>
		/// Persistence Object string. To be set by user
		/// </summary>
		[Category("Data"),
		Bindable(false),
		DefaultValue(""),
		Localizable(true)]
		public string PersistenceObject
		{
			get
			{
				return _persistenceObject;
			}
			set
			{
				_persistenceObject = value;
			}
		}

		/// <summary>
		/// Persistence Object Type.
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Type PersistenceObjectType
		{
			get
			{
				try
				{
					// The type is resolved again on every get. With no PersistenceObject set, the
					// getter returns whatever type was resolved last, or null.
					if(PersistenceObject != null && PersistenceObject != string.Empty)
					{
						// With throwOnError set to true, an unknown type name throws instead of
						// returning null. The catch sends that exception to OnExceptionOccured,
						// and the previous value is kept.
						_persistenceObjectType = BuildManager.GetType(PersistenceObject,true);
					}
				}
				catch (Exception e)
				{
					OnExceptionOccured(e, EventArgs.Empty);
				}
				return _persistenceObjectType;
			}
		}

		/// <summary>
		/// Assembly name of the presistence API component.
		/// </summary>
		[Category("Data"),
		Bindable(false),
		Browsable(false),
		DefaultValue(""),
		Localizable(true)]
		public string PersistenceAssembly
		{
			get
			{
				// Reading PersistenceObjectType here refreshes _persistenceObjectType before its
				// assembly name is taken.
				if(PersistenceObjectType != null)
					_persistenceAssembly = _persistenceObjectType.Assembly.GetName().Name;
				return _persistenceAssembly;
			}
		}
		private string _persistenceObject=null;
		private string _domainObject = null;
		/// <summary>
		/// The default format joins its two arguments with nothing between them.
		/// </summary>
		private string _namingConvention = "{0}{1}";
		/// <summary>
		/// Type name of the business information component.
		/// </summary>

		[Category("Data"),
		Bindable(false),
		DefaultValue(""),
		Localizable(true)]
		public string DomainObject
		{
			get
			{
				return _domainObject;
			}
			set
			{
				_domainObject = value;
			}
		}
		public string NamingConvention
		{
			get
			{
				return _namingConvention;
			}
			set
			{
				_namingConvention = value;
			}
		}

		private EnumMasterControl _masterControl;
		public EnumMasterControl MasterControl
		{
			get
			{
				return _masterControl;
			}
			set
			{
				_masterControl = value;
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Type DomainObjectType
		{
			get
			{
				try
				{
					// Unlike PersistenceObjectType, this resolves DomainObject without checking it
					// for null or empty. Any failure goes to OnExceptionOccured, and the last
					// resolved type is returned.
					_domainObjectType = BuildManager.GetType(DomainObject,true);
				}
				catch (Exception e)
				{
					OnExceptionOccured(e, EventArgs.Empty);
				}
				return _domainObjectType;
			}
		}

		/// <summary>
		/// Collection of field descriptors.
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty)]
		public DescritporCollection<FieldDescriptor> FieldDescriptors
		{
			get
			{
				// The collection is created on first access, so callers never see null.
				if(_fieldDescriptors == null)
					_fieldDescriptors = new DescritporCollection<FieldDescriptor>();
				return _fieldDescriptors;
			}
		}
		protected DescritporCollection<FieldDescriptor> _fieldDescriptors = null;

		/// <summary>
		/// Collection of command descriptors.
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty)]
		public DescritporCollection<CommandDescriptor> CommandDescriptors
		{
			get
			{
				if(_commandDescriptors == null)
					_commandDescriptors = new DescritporCollection<CommandDescriptor>();
				return _commandDescriptors;
			}
		}
		protected DescritporCollection<CommandDescriptor> _commandDescriptors = null;

		/// <summary>
		/// Collection of command descriptors.
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty)]
		public DescritporCollection<CommandDescriptor> DependentCommandDescriptors
		{
			get
			{
				if (_dependentCommandDescriptors == null)
					_dependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
				return _dependentCommandDescriptors;
			}
		}
		protected DescritporCollection<CommandDescriptor> _dependentCommandDescriptors = null;

		private ControlInitializationDescriptor _initialization=null;
		[Browsable(false),
		PersistenceMode(PersistenceMode.InnerProperty),
		DefaultValue(null)]
		public ControlInitializationDescriptor InitializationDescriptor
		{
			get
			{
				return _initialization;
			}
			set
			{
				_initialization = value;
			}
		}

		string _persistenceObjName;
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string PersistenceObjectName
		{
			get
			{
				if(PersistenceObject!=null)
					_persistenceObjName = PersistenceObject.Substring(PersistenceObject.LastIndexOf('.')+1, PersistenceObject.Length - (PersistenceObject.LastIndexOf('.')+1));
				return _persistenceObjName;
			}
			set
			{
				_persistenceObjName = value;
			}
		}
		#endregion Accessors

		#region Enumerations
		public enum EnumMasterControl
		{
			True,
			False
		}
		#endregion Enumerations

		#region Methods

		/// <summary>
		/// Gets the control specified. Use only the control name without UniqueID
		/// </summary>
		public Control GetControl(string id)
		{
			// Common.ParentID is assigned this control's ID before the parent's form controls are
			// collected. The ID comparison is exact, and the first match wins.
			Common.ParentID = this.ID;
			List<Control> FormControls = Common.GetFormControls(this.Parent);
			foreach(Control c in FormControls)
			{
				if(c.ID == id)
					return c;
			}
			return null;
		}
		/// <summary>
		/// Occurs when the server control is loaded into the Page object.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Pruning happens first, so only commands with an existing control are wired and later
			// run.
			ValidateControls();
			foreach (CommandDescriptor cD in this.CommandDescriptors)
			{
				cD.SetCommandAction(this);
			}
				bool ReloadForm = false;
				// The allowReload entry is read once and then removed, so it forces only the next
				// load to repopulate.
				if(this.Parent.Page.Cache["allowReload"] != null)
				{
					ReloadForm = (bool)this.Parent.Page.Cache["allowReload"];
					this.Parent.Page.Cache.Remove("allowReload");
				}
				// On a normal postback nothing is repopulated, and the controls keep their posted
				// state.
				if(!this.Parent.Page.IsPostBack || ReloadForm == true)
				{
					this.PopulateValidators();
					// A Method query value takes precedence over the initialization descriptor.
					// The two paths never both run on one load.
					if(this.Page.Request.QueryString["Method"]!=null)
					{
						CompareMethod();
					}
					else
						Initialize();
				}
				// The base OnLoad runs last, so Load handlers on this control see the populated
				// controls.
				base.OnLoad(e);
		}
		/// <summary>
		/// Makes sure that there is a one to one relationship between control and control descriptors
		/// </summary>
		protected virtual void ValidateControls()
		{
			// The loop walks backwards because descriptors are removed from the same collection
			// while it runs.
			int i = this.CommandDescriptors.Count -1;
			while(i>=0)
			{
				CommandDescriptor cD = CommandDescriptors[i];
				Control ctrl = GetControl(cD.ControlName);
				if(ctrl == null)
					CommandDescriptors.Remove(cD);
				--i;
			}
		}

		private void PopulateValidators()
		{
				foreach(FieldDescriptor fD in this.FieldDescriptors)
				{
					// A validator name that no longer matches a page control is cleared, so later
					// passes treat the field as having no validator.
					if(fD.ValidatorName != null)
					{
						Control valCtrl = GetControl(fD.ValidatorName);
						if(valCtrl==null)
							fD.ValidatorName = null;
						else
						{
						Control ctrl = GetControl(fD.ControlName);
							// Only controls whose exact type is ListValidator fill a list. The
							// target control named by the field must then be a DropDownList, or
							// the cast throws out of OnLoad.
							if(valCtrl.GetType() == typeof(TierDeveloper.Web.UI.Validators.ListValidator))
							{
								Type dObjType = ((TierDeveloper.Web.UI.Validators.ListValidator)valCtrl).DomainObjectType;
								Type pObjType = ((TierDeveloper.Web.UI.Validators.ListValidator)valCtrl).PersistenceObjectType;
								// A list validator without a persistence type is skipped, and its
								// drop-down is left unbound.
								if(pObjType == null) continue;
								object persObj = Common.CreateInstance(pObjType);

								object dObj = Activator.CreateInstance(pObjType);
								// The validator's Method is called with no arguments on a new
								// persistence instance. Its result must expose an Items property
								// that holds an ArrayList, which becomes the drop-down's items.
								object domainObj = pObjType.InvokeMember(((TierDeveloper.Web.UI.Validators.ListValidator)valCtrl).Method, BindingFlags.InvokeMethod, null,persObj,null);
								Type doType = domainObj.GetType();
								PropertyInfo pInfo = doType.GetProperty("Items");
								ArrayList myAL = (ArrayList)pInfo.GetValue(domainObj, null);
								((DropDownList)ctrl).DataSource = myAL;
								((DropDownList)ctrl).DataTextField = ((TierDeveloper.Web.UI.Validators.ListValidator)valCtrl).DisplayMember;
								((DropDownList)ctrl).DataValueField = ((TierDeveloper.Web.UI.Validators.ListValidator)valCtrl).Value;
								((DropDownList)ctrl).DataBind();
							}
						}
					}
				}
		}

		internal void InitializeAllFormManagers()
		{
			List<Control> loControlPanel = new List<Control>();
			// GetAllControls gathers every control on the page, so this re-initializes each
			// FormManager, including this one.
			Common.GetAllControls(this.Page, ref loControlPanel);
			foreach(Control c in loControlPanel)
			{
				if(c is FormManager)
					((FormManager)c).Initialize();
			}
		}

		internal void Initialize()
		{
			if(InitializationDescriptor!=null)
			{
			try
			{
				// Nothing runs unless the initialization command's control exists on the page.
				Control cmdCtrl = GetControl(InitializationDescriptor.CommandName);
				if(cmdCtrl != null)
				{
					string url = Page.Request.Url.ToString();

					int i = 0;
					bool prmMissing = false;

					object oValue = new object();

					if(Page.Request.QueryString.Count>0)
					{
						IEnumerator ie = InitializationDescriptor.ParameterDescriptors.GetEnumerator();
						while(ie.MoveNext())
						{
							ParameterDescriptor pDc = (ParameterDescriptor)ie.Current;
							Control ctrl = GetControl(pDc.ControlName);
							// Query values are matched by position. The descriptor at index i
							// reads prm followed by i, for example prm0 for the first.
							oValue = Page.Request.QueryString["prm"+i];
							i++;
							if(oValue == null)
							{
								// A missing value is only recorded, and i still advances, so later
								// parameters keep their own prmN numbers. It blocks only commands
								// that take parameters from running.
								prmMissing = true;
								continue;
							}
							// The control type must match exactly. Any type other than
							// DropDownList, Label or TDDateTimePicker is assumed to be a TextBox.
							if(ctrl.GetType() == typeof(DropDownList))
								((DropDownList)ctrl).SelectedValue = oValue.ToString();
							else if(ctrl.GetType() == typeof(Label))
								((Label)ctrl).Text = oValue.ToString();
							else if(ctrl.GetType() == typeof(TDDateTimePicker))
								((TDDateTimePicker)ctrl).SelectedDate = Convert.ToDateTime(oValue);
							else
								((TextBox)ctrl).Text = oValue.ToString();
						}
					}
					IEnumerator it = CommandDescriptors.GetEnumerator();
					while(it.MoveNext())
					{
						CommandDescriptor cDs = (CommandDescriptor)it.Current;
						if(cDs.ControlName == cmdCtrl.ID)
						{
							// A command with parameters runs only when the query string has values
							// and none were missing. A command without parameters always runs.
							if((cDs.ParameterDescriptors.Count>0 && Page.Request.QueryString.Count>0 && !prmMissing) ||
								cDs.ParameterDescriptors.Count==0)
							{
								cDs.Command_Click(GetControl(cDs.ControlName), null);
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				OnExceptionOccured(e, EventArgs.Empty);
			}
			}
		}

		private void CompareMethod()
		{
			try
			{
				// TrimStart with an empty character array trims leading white space.
				string methodString = Page.Request.QueryString["Method"].TrimStart(new char[]{});
				methodString = Common.ParseQueryString(methodString);
				// For example, "GetById(Int32, String)" gives the parameter text "Int32, String"
				// and the method name "GetById". A value without '(' makes Substring throw, and
				// that exception goes to OnExceptionOccured.
				string parameterString = methodString.Substring(methodString.IndexOf('('), methodString.Length - methodString.IndexOf('('));
				parameterString = parameterString.Trim(new char[]{'('});
				parameterString = parameterString.Trim(new char[]{')'});
				parameterString = parameterString.Trim();
				methodString = methodString.Substring(0, methodString.IndexOf('('));

				// Empty entries are removed, so "()" gives zero parameters and matches only
				// parameterless overloads.
				string[] parameterArray = parameterString.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
 
				MethodInfo[] perObjMethos = this.PersistenceObjectType.GetMethods();
				foreach(MethodInfo perObjMeth in perObjMethos)
				{
					if(perObjMeth.IsPublic)
					{
						if(perObjMeth.Name == methodString)
						{
							// Overloads are compared first by name and then by parameter count.
							// The first one whose parameter types all match is the one called.
							if(perObjMeth.GetParameters().Length == parameterArray.Length)
							{
								ParameterInfo[] perObjMethAceptorParams = perObjMeth.GetParameters();
								int i = 0;
								bool AreMatched = true;
								foreach(ParameterInfo parm in perObjMethAceptorParams)
								{
									// Nullable parameters are matched by the name of their
									// underlying type when the entry starts with Nullable.
									if(parm.ParameterType.IsGenericType &&
										parm.ParameterType.GetGenericTypeDefinition() == typeof(System.Nullable<>) &&
										parameterArray[i].Trim().StartsWith("Nullable"))
									{
										string strNullable = parameterArray[i].Trim();
										// This skips the eight letters of Nullable plus one
										// delimiter and drops the last character, so a
										// 15-character entry such as Nullable<Int32> yields
										// "Int32" (start 9, length 5).
										string strType = strNullable.Substring(9, strNullable.Length-10);
										if(Nullable.GetUnderlyingType(parm.ParameterType).Name == strType)
										{
											i++;
											continue;
										}
										AreMatched = false;
										break;
									}
									// Non-nullable parameters must equal exactly the type that
									// Common.GetParamType gives for the entry.
									Type t = Common.GetParamType(parameterArray[i]);
									if(parm.ParameterType != t)
									{
										AreMatched = false;
										break;
									}
									i++;
								}
								if(AreMatched)
								{
									object qsList = new object();
									object [] parmList = new object[perObjMethAceptorParams.Length];
									int j = 0;
									foreach(ParameterInfo parm in perObjMethAceptorParams)
									{
										// Argument values come from prm0, prm1 and later in
										// parameter order. A missing prm value is null, and its
										// ToString call throws into the catch.
										qsList = Page.Request.QueryString["prm"+j];
										Type t;
										if(parm.ParameterType.IsGenericType &&
										parm.ParameterType.GetGenericTypeDefinition() == typeof(System.Nullable<>))
										{
											// Values are converted to the underlying type of a
											// Nullable parameter, which the call then boxes into
											// the nullable argument.
											t = Nullable.GetUnderlyingType(parm.ParameterType);
										}
										else
										{
											t = parm.ParameterType;
										}
										parmList[j++] = Common.ChangeType(Common.ResolveParameter(qsList.ToString()), t);
									}
									// A fresh persistence instance is created for each call, and
									// the method's return value is handed to the subclass.
									object dObj = Common.CreateInstance(PersistenceObjectType);
									PopulateDataSource(perObjMeth.Invoke(dObj, parmList));
									// Stops after the first matching overload, so at most one
									// method is invoked.
									break;
								}
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				OnExceptionOccured(e, EventArgs.Empty);
			}
		}
		#endregion Methods
	}
}
