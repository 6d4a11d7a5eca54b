/*
 * Describes form-manager commands and shows Crystal reports built from persistence classes.
 * CommandDescriptor holds a command's target type, target, method, parameter descriptors and
 * dependent commands. SetCommandAction finds the command's Button or LinkButton and attaches the
 * subclass's Command_Click. On a first load whose query string has Method, ReportFormManager
 * resolves PersistenceObject and finds the public method matching the name and parameter types. It
 * invokes that method with the prm0, prm1 ... values and pushes the result through DataSource to
 * the page's CrystalReportSource. Failures on that path go to OnExceptionOccured, which rethrows
 * them when no handler is stored.
 */
using System;
using System.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using TierDeveloper.Web.Utility;

namespace TierDeveloper.Web.UI.WebControls
{
    /// <summary>
    /// Lets the property grid expand a descriptor, and makes markup child elements set properties
    /// such as ParameterDescriptors instead of becoming controls.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ParseChildren(true)]
    public abstract class CommandDescriptor
    {
        private string _targetFormPersistenceAssembly;
        #region Protected Members
        protected string _name;
        protected eTargetType _targetType;
        protected string _target;
        protected string _targetMethod;
        protected string _methodDefinition;
        protected DescritporCollection<ParameterDescriptor> _parameterDescriptors;
        protected DescritporCollection<CommandDescriptor> _dependentCommandDescriptors;
        protected string _controlName;
        protected Type _controlType;
        protected bool _markAdded;
        protected bool _markDeleted;
        protected string _autoPopulate;
        /// <summary>
        /// The form manager that owns the command; set by the constructor, by FormControl or by
        /// SetCommandAction.
        /// </summary>
        protected FormManager _editControl;
        protected string _targetFormPersistanceObj;
        #endregion
        /// <summary>
        /// Click handler each subclass supplies; SetCommandAction attaches it to the command's
        /// control.
        /// </summary>
        internal abstract void Command_Click(object sender, EventArgs e);

        public CommandDescriptor()
        {            
        }


        public CommandDescriptor(FormManager editControl)
        {
            _editControl = editControl;
        }

        /// <summary>
        /// Hidden from the grid and not serialized, so the owner has to be set again at run time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FormManager FormControl
        {
            get { return this._editControl; }
            set { this._editControl = value; }
        }
        #region Overloaded Constructors
        /// <summary>
        /// Starts the command with no target type; the try covers only that property set.
        /// </summary>
        public CommandDescriptor(Control pControl)
        {
            try
            {
                this.TargetType = eTargetType.None;
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Looks the control up by ControlName through the manager's GetControl. A control whose
        /// type is exactly LinkButton gets its Click wired; anything else is cast to Button. A
        /// missing control, a control of another type, or a LinkButton subclass ends in the catch,
        /// which only writes a trace error and leaves the command unwired. Calling this twice for
        /// one control attaches Command_Click twice.
        /// </summary>
        public void SetCommandAction(FormManager editControl)
        {
            try
            {
                _editControl = editControl;
                Control ctrl = editControl.GetControl(ControlName);
                if (ctrl.GetType() == typeof(LinkButton))
                    ((LinkButton)ctrl).Click += new System.EventHandler(Command_Click);
                else
                    ((Button)ctrl).Click += new System.EventHandler(Command_Click);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Command control '" + ControlName + "' could not be wired: " + ex.Message);
            }
        }
        #region Properties

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public eTargetType TargetType
        {
            get { return _targetType; }
            set { _targetType = value; }
        }

        public string PrimaryTarget
        {
            get { return _target; }
            set { _target = value; }
        }

        public string TargetMethod
        {
            get { return _targetMethod; }
            set { _targetMethod = value; }
        }

        public string PrimaryMethodDefinition
        {
            get { return _methodDefinition; }
            set { _methodDefinition = value; }
        }

        public string TargetFormPersistence
        {
            get { return _targetFormPersistanceObj; }
            set { _targetFormPersistanceObj = value; }
        }

        /// <summary>
        /// An empty string is the default, so the designer leaves the attribute out of markup when
        /// the value is empty.
        /// </summary>
        [DefaultValue("")]
        public string TargetFormPersistenceAssembly
        {
            get { return _targetFormPersistenceAssembly; }
            set { _targetFormPersistenceAssembly = value; }
        }

        public string ControlName
        {
            get { return _controlName; }
            set { _controlName = value; }
        }
        /// <summary>
        /// Kept as text, with the string "False" as its default, and hidden from the grid.
        /// </summary>
        [Category("Data")]
        [Localizable(true)]
        [Browsable(false), Bindable(false), DefaultValue("False")]
        public string AutoPopulate
        {
            get { return _autoPopulate; }
            set { this._autoPopulate = value; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DescritporCollection<ParameterDescriptor> ParameterDescriptors
        {
            // Created on first read, so the getter never returns null. With no setter, parsed
            // markup adds items to this collection, and designer serialization writes the
            // collection's contents.
            get
            {
                if (_parameterDescriptors == null)
                {
                    _parameterDescriptors = new DescritporCollection<ParameterDescriptor>();
                }
                return _parameterDescriptors;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(false)]
        public DescritporCollection<CommandDescriptor> DependentCommandDescriptors
        {
            get
            {
                // Created lazily in the same way. The DependentsConfiguration dialog fills it with
                // descriptors whose ControlName names a command on another form manager.
                if (this._dependentCommandDescriptors == null)
                {
                    _dependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
                }
                return _dependentCommandDescriptors;
            }
        }

        /// <summary>
        /// Run-time flags that are hidden from the grid and never written to markup.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MarkAdded
        {
            get { return _markAdded; }
            set { _markAdded = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool MarkDeleted
        {
            get { return _markDeleted; }
            set { _markDeleted = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Type ControlType
        {
            get { return _controlType; }
            set { _controlType = value; }
        }


        #endregion
    }
    [ToolboxData("<{0}:ReportFormManager runat=\"server\" AutoDataBind=\"true\"></{0}:ReportFormManager>")]
    [ToolboxItem(true)]
    public class ReportFormManager : CrystalDecisions.Web.CrystalReportViewer
    {
        /// <summary>
        /// The class whose method builds the report data; set from the query string on first load.
        /// </summary>
        Type _persistenceObject;
        /// <summary>
        /// Distinct objects used as keys into the control's Events list, one per event.
        /// </summary>
        protected Object _CommandExecuting = new Object();
        protected Object _CommandExecuted = new object();
        protected Object _ExceptionOccured = new object();

        public delegate void CommandExecutingDel(object sender, EventArgs e);
        public delegate void CommandExecutedDel(object sender, EventArgs e);
        public delegate void ExceptionOccuredDel(object sender, EventArgs e);

        public ReportFormManager()
        {

        }
        public Type PersistenceObject
        {
            get { return _persistenceObject; }
            set { _persistenceObject = value; }
        }
        public object DataSource
        {
            set
            {
                // A value with a public ToDataSet method is first converted by calling that method
                // with false. A null value, or one without that method, is passed on unchanged.
                System.Reflection.MethodInfo MI = value == null ? null : value.GetType().GetMethod("ToDataSet");
                if (MI != null)
                {
                    value = MI.Invoke(value, new object[] { false });
                }
                // The report source is found on the page by ReportSourceID and must be a
                // CrystalReportSource. The data goes to its ReportDocument before the viewer is
                // bound again.
                CrystalDecisions.Web.CrystalReportSource crs = (CrystalDecisions.Web.CrystalReportSource)this.Page.FindControl(this.ReportSourceID);
                crs.ReportDocument.SetDataSource(value);
                DataBind();
            }
        }
        //Processing Persistance Object COnfiguration
        protected override void OnLoad(EventArgs e)
        {
            // Only the first request reads the query string; postbacks go straight to the base
            // OnLoad.
            if (!this.Parent.Page.IsPostBack)
            {
                // Check report invoke configuration
                if (this.Page.Request.QueryString["Method"] != null)
                {
                    // BuildManager.GetType with false returns null instead of throwing when the
                    // name is not found.
                    PersistenceObject = System.Web.Compilation.BuildManager.GetType(this.Page.Request.QueryString["PersistenceObject"], false);
                    // Only a persistence class, marked [DataObject], is created and called; any
                    // other type is treated as one that was not found.
                    if (PersistenceObject != null && !PersistenceObject.IsDefined(typeof(DataObjectAttribute), false))
                        PersistenceObject = null;
                    // Called even when the type is null; CompareMethod then fails inside its try
                    // and reports the error through OnExceptionOccured.
                    CompareMethod();
                }
            }
            base.OnLoad(e);
        }
        // Compare Method name are Parameter Count
        private void CompareMethod()
        {
            try
            {
                // TrimStart with an empty array trims leading white space.
                string strMethod = this.Page.Request.QueryString["Method"].TrimStart(new char[] { });
                strMethod = Common.ParseQueryString(strMethod);
                // For "GetOrders(Int32, Nullable<DateTime>)" the parameter text becomes "Int32,
                // Nullable<DateTime>" and the name becomes "GetOrders". Splitting on commas then
                // gives "Int32" and " Nullable<DateTime>". Text with no "(" makes Substring throw,
                // which ends in the catch.
                string strParameters = strMethod.Substring(strMethod.IndexOf("("), strMethod.Length - strMethod.IndexOf("("));
                strParameters = strParameters.Trim(new char[] { '(' });
                strParameters = strParameters.Trim(new char[] { ')' });
                strParameters = strParameters.Trim();

                strMethod = strMethod.Substring(0, strMethod.IndexOf("("));
                string[] parameters = strParameters.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // Overloads are told apart first by parameter count and then by each parameter
                // type in order. The first method that matches is invoked and the loop stops; if
                // no method matches, DataSource is never set.
                System.Reflection.MethodInfo[] MethodInfos = PersistenceObject.GetMethods();
                foreach (System.Reflection.MethodInfo MI in MethodInfos)
                {
                    if (MI.IsPublic && MI.Name == strMethod)
                    {
                        if (MI.GetParameters().Length == parameters.Length)
                        {
                            System.Reflection.ParameterInfo[] pInfos = MI.GetParameters();
                            int j = 0;
                            bool match = true;
                            foreach (System.Reflection.ParameterInfo pInfo in pInfos)
                            {
                                // A nullable parameter matches text written as Nullable<T>. For
                                // "Nullable<DateTime>" (18 characters), Substring(9, 8) gives
                                // "DateTime", which is compared with the underlying type's short
                                // Name.
                                if (pInfo.ParameterType.IsGenericType && pInfo.ParameterType.GetGenericTypeDefinition() == typeof(Nullable<>) && parameters[j].Trim().StartsWith("Nullable"))
                                {
                                    //split expected method parameter Nullable<DateTime>
                                    string str = parameters[j].Trim();
                                    string nullableValue = str.Substring(9, str.Length - 10);
                                    string QueryStringNullableValue = Nullable.GetUnderlyingType(pInfo.ParameterType).Name;
                                    if (QueryStringNullableValue == nullableValue)
                                    {
                                        j++;
                                        continue;
                                    }
                                    else
                                    {
                                        match = false;
                                        break;
                                    }
                                }

                                // Every other parameter must equal exactly the type
                                // Common.GetParamType gives for its text. A nullable parameter
                                // whose text does not start with "Nullable" is also checked here.
                                Type type = Common.GetParamType(parameters[j]);
                                if (pInfo.ParameterType != type)
                                {
                                    match = false;
                                    break;
                                }

                                j++;
                            }
                            //Invoke Method
                            if (match)
                            {
                                // Arguments come from prm0, prm1 ... in parameter order; i and x
                                // advance together.
                                object[] argumentVals;
                                argumentVals = new object[pInfos.Length];
                                object prmVals = new object();
                                int i = 0;
                                for (int x = 0; x < pInfos.Length; x++)
                                {
                                    System.Reflection.ParameterInfo pInfo = pInfos[x];
                                    prmVals = this.Page.Request.QueryString["prm" + i];
                                    Type targetType;

                                    // A nullable parameter's value is converted to the underlying
                                    // type, which reflection then accepts for the Nullable
                                    // parameter.
                                    if (pInfo.ParameterType.IsGenericType && pInfo.ParameterType.GetGenericTypeDefinition() == typeof(Nullable<>))
                                    {
                                        targetType = Nullable.GetUnderlyingType(pInfo.ParameterType);
                                    }
                                    else
                                    {
                                        targetType = pInfo.ParameterType;
                                    }
                                    //Hanlding Nullable types
                                    argumentVals[i++] = Common.ChangeType(Common.ResolveParameter(prmVals.ToString()), targetType);
                                }
                                // Common.CreateInstance supplies the target object; Invoke ignores
                                // the target for a static method.
                                object invocationTarget = Common.CreateInstance(PersistenceObject);
                                object returnResult = MI.Invoke(invocationTarget, argumentVals);
                                // A result with a ToDataSet method is turned into its data set
                                // here; a null result makes GetType throw, which ends in the
                                // catch.
                                System.Reflection.MethodInfo FillMethod = returnResult.GetType().GetMethod("ToDataSet");
                                if (FillMethod != null)
                                {
                                    returnResult = FillMethod.Invoke(returnResult, new object[] { false });
                                }
                                // The setter hands the result to the page's report source and
                                // binds the viewer.
                                DataSource = returnResult;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The caught exception itself is passed as the sender.
                OnExceptionOccured(ex, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handlers are looked up in Events by the key object; nothing happens when none is stored.
        /// </summary>
        public virtual void OnCommandExecuting(object sender, EventArgs e)
        {
            CommandExecutingDel CommandExecuting = (CommandExecutingDel)Events[_CommandExecuting];
            if (CommandExecuting != null)
            {
                CommandExecuting(sender, e);
            }
        }
        public virtual void OnCommandExecuted(object sender, EventArgs e)
        {
            CommandExecutedDel CommandExecuted = (CommandExecutedDel)Events[_CommandExecuted];
            if (CommandExecuted != null)
            {
                CommandExecuted(sender, e);
            }
        }
        /// <summary>
        /// With no handler stored, the exception passed as sender is thrown again, so sender must
        /// then be an Exception or the cast throws instead.
        /// </summary>
        public virtual void OnExceptionOccured(object sender, EventArgs e)
        {
            ExceptionOccuredDel ExceptionOccured = (ExceptionOccuredDel)Events[_ExceptionOccured];
            if (ExceptionOccured != null)
            {
                ExceptionOccured(sender, e);
            }
            else
            {
                throw (Exception)sender;
            }
        }

    }
    public class ReportFormManagerDesigner : CrystalDecisions.Web.Design.ReportViewerDesigner
    {
        /// <summary>
        /// Returns a new collection holding the base viewer designer's verbs.
        /// </summary>
        public override System.ComponentModel.Design.DesignerVerbCollection Verbs
        {
            get
            {
                System.ComponentModel.Design.DesignerVerbCollection dvc = new System.ComponentModel.Design.DesignerVerbCollection();
                System.ComponentModel.Design.DesignerActionListCollection temp = base.ActionLists;
                dvc.AddRange(base.Verbs);

                return dvc;
            }
        }
        /// <summary>
        /// Design-time markup is whatever the base Crystal viewer designer renders.
        /// </summary>
        public override string GetDesignTimeHtml()
        {
            return base.GetDesignTimeHtml();
        }

    }
}
