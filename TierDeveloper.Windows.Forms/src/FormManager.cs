/*
 * Base for a designer component that loads records into a form at runtime and binds lookup lists.
 * EndInit hooks ParentForm_Load onto the hosting form's Load event and fills list-bound drop-downs
 * right away. On load, the form's "HashTable" property is read by reflection. If it has a "Method"
 * entry, CompareMethod finds and calls a matching persistence method and hands the result to
 * PopulateDataSource. Otherwise Initialize copies the "prmN" values into the parameter controls
 * and clicks the initialization command. Command and error notifications go through handlers
 * stored in the component's Events list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Permissions;
using TierDeveloper.Windows.Forms.Utility;

using TierDeveloper.Windows.Forms.Validators;
using TierDeveloper.Windows.Forms.Designer;
using System.Security.Principal;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// Subclasses supply the abstract steps. On form load the base calls InitializeBindingSource,
    /// then SetAccessability(false), then the data path, and always LoadDefaults last; each fetched
    /// result is passed to PopulateDataSource.
    /// </summary>
    [Serializable]
    [ToolboxItem(true), Category("IxteVik WinControls"), Designer(typeof(FormManagerDesigner))]
    public abstract class FormManager : System.ComponentModel.Component, System.ComponentModel.ISupportInitialize
    {
        #region Prooperties

        /// <summary>
        /// Passed, together with _bUseRemoting, to Common.CreateInstance whenever a persistence
        /// object is created, both in CompareMethod and in PopulateValidators.
        /// </summary>
        protected string _remotingConfig = string.Empty;
        /// <summary>
        /// Composite format string with two placeholders; the default places the two arguments side
        /// by side with nothing between them.
        /// </summary>
        private string _namingConvention = "{0}{1}";

        #endregion Properties

        #region delegates

        // delegates
        public delegate void CommandExecutedDel(object sender, EventArgs e);

        public delegate void CommandExecutingDel(object sender, EventArgs e);

        public delegate void ExceptionOccuredDel(object sender, EventArgs e);

        #endregion delegates

        #region Property

        private Type _domainObject;

        [DefaultValue(null), Description("Select the Domain Object"), TypeConverter(typeof(TierDeveloper.Windows.Forms.Designer.ClassTypeConverter))]
        public Type DomainObject
        {
            get { return _domainObject; }
            set { _domainObject = value; }
        }

        /// <summary>
        /// The type whose public methods CompareMethod searches. It must be set whenever the form
        /// passes a "Method" entry; otherwise GetMethods fails and the error is reported through
        /// OnExceptionOccured.
        /// </summary>
        private Type _persistenceObject;

        [DefaultValue(null), Description("Select the Persistence Object"), TypeConverter(typeof(TierDeveloper.Windows.Forms.Designer.ClassTypeConverter))]
        public Type PersistenceObject
        {
            get { return _persistenceObject; }
            set { _persistenceObject = value; }
        }

        /// <summary>
        /// Created in InitializeComponent and null until then. Content serialization makes the
        /// designer generate code that adds items to this existing collection instead of assigning
        /// a new one, which is why there is no setter.
        /// </summary>
        protected DescritporCollection<FieldDescriptor> _fieldDescriptors;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DescritporCollection<FieldDescriptor> FieldDescriptors
        {
            get { return _fieldDescriptors; }
        }

        /// <summary>
        /// Entries whose Control is null are removed by ValidateControls when BeginInit runs.
        /// </summary>
        protected DescritporCollection<CommandDescriptor> _commandDescriptors;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DescritporCollection<CommandDescriptor> CommandDescriptors
        {
            get { return _commandDescriptors; }
        }

        /// <summary>
        /// ParameterDescriptors[i] receives the hashtable value stored under "prm" + i, and Command
        /// is the button or link label clicked to run the load.
        /// </summary>
        private ControlInitializationDescriptor _initializationDescriptor;
        [DefaultValue(null), Browsable(false)]
        public ControlInitializationDescriptor InitializationDescriptor
        {
            get { return _initializationDescriptor; }
            set { _initializationDescriptor = value; }
        }

        /// <summary>
        /// Read only by InvalidateFormManagers, where a Form here takes precedence over
        /// GetParentForm.
        /// </summary>
        private Control _parentControl;
        [EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Control ParentControl
        {
            get { return _parentControl; }
            set { _parentControl = value; }
        }

        /// <summary>
        /// Exposes the protected DesignMode flag of Component to outside callers.
        /// </summary>
        public bool Mode
        {
            get { return DesignMode; }
        }

        /// <summary>
        /// Static, so it is shared by every manager in the process. Each InitializeComponent call
        /// overwrites it, and Dispose reads it, so the most recently initialized manager decides
        /// for all.
        /// </summary>
        protected static bool _bDesingMode;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static bool DesignTime
        {
            get { return _bDesingMode; }
            set { _bDesingMode = value; }
        }

        /// <summary>
        /// Key under which CommandExecuting handlers are stored in Events; OnCommandExecuting reads
        /// with the same key, so both must refer to the same object.
        /// </summary>
        protected object _CommandExecuting = new object();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event CommandExecutingDel CommandExecuting
        {
            add { Events.AddHandler(_CommandExecuting, value); }
            remove { Events.RemoveHandler(_CommandExecuting, value); }
        }

        protected object _CommandExecuted = new object();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event CommandExecutedDel CommandExecuted
        {
            add { Events.AddHandler(_CommandExecuted, value); }
            remove { Events.RemoveHandler(_CommandExecuted, value); }
        }

        /// <summary>
        /// Key for ExceptionOccured handlers. When none are attached, OnExceptionOccured shows a
        /// message box instead.
        /// </summary>
        protected object _exceptionOccured = new object();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event ExceptionOccuredDel ExceptionOccured
        {
            add { Events.AddHandler(_exceptionOccured, value); }
            remove { Events.RemoveHandler(_exceptionOccured, value); }
        }

        protected bool _bUseRemoting;

        private Form _parentForm;

        protected eExecution _status;

        public eExecution Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public string NamingConvention
        {
            get { return _namingConvention; }
            set { _namingConvention = value; }
        }

        public string RemotingConfigFilePath
        {
            get { return _remotingConfig; }
            set { _remotingConfig = value; }
        }

        public bool UseRemoting
        {
            get { return _bUseRemoting; }
            set { _bUseRemoting = value; }
        }

        /// <summary>
        /// Set explicitly. Initialize and the load and validator paths use GetParentForm, which
        /// falls back to GetHostingForm.
        /// </summary>
        public Form ParentForm
        {
            get { return _parentForm; }
            set { _parentForm = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// executed by forms loads
        /// </summary>
        protected abstract void LoadDefaults();

        /// <summary>
        /// represent logic to fill data in UI
        /// </summary>
        /// <param name="objDataSource"></param>
        protected abstract void PopulateDataSource(object objDataSource);

        /// <summary>
        /// containing logic to enable / disable UI controls
        /// </summary>
        /// <param name="enabled"></param>
        public abstract void SetAccessability(bool enabled);

        /// <summary>
        /// abstract method for initialization of binding sources
        /// </summary>
        protected abstract void InitializeBindingSource();

        /// <summary>
        /// abstract method for implementation of getting hosting form
        /// </summary>
        /// <returns>parent form of hosting controls</returns>
        protected abstract Form GetHostingForm();

        /// <summary>
        /// The control a command is bound to, or the tool strip that holds it when the command is a
        /// tool strip item, so the hosting form can be found from either; null for any other
        /// component.
        /// </summary>
        protected static Control GetCommandHost(Component command)
        {
            if (command is ToolStripItem)
                return ((ToolStripItem)command).Owner;
            return command as Control;
        }

        /// <summary>
        /// Implementation of Form Manager initialization
        /// </summary>
        public void Initialize()
        {
            // Any failure here, including a missing HashTable property or a null command, is shown
            // in a message box rather than raised through OnExceptionOccured.
            try
            {
                if (!DesignMode && InitializationDescriptor != null)//process itself only in runtime mode
                {

                    Assembly _asm = Assembly.GetEntryAssembly();


                    // With no parameter descriptors, no values are copied and the command is
                    // clicked straight away.
                    if (InitializationDescriptor.ParameterDescriptors.Count > 0)
                    {
                        Control ctrl = new Control();
                        ctrl = GetParentForm();
                        // Form.ToString returns the type's full name followed by ", Text: " and
                        // the caption, e.g. "App.CustomerForm, Text: Customers" becomes
                        // "App.CustomerForm". A caption-less string without a comma makes
                        // Substring throw.
                        string TypeName = ctrl.ToString();
                        TypeName = TypeName.Substring(0, TypeName.IndexOf(','));
                        // Only the entry assembly is searched, so a form type defined in another
                        // assembly yields null and the property lookup below fails.
                        Type mytype = _asm.GetType(TypeName);
                        Hashtable _HashTable = new Hashtable();
                        PropertyInfo pInfo;
                        // The hosting form must expose a public instance property named
                        // "HashTable" of type Hashtable; this is how callers pass the method name
                        // and parameters.
                        pInfo = mytype.GetProperty("HashTable");
                        _HashTable = (Hashtable)pInfo.GetValue(ctrl, null);

                        for (int i = 0; i < InitializationDescriptor.ParameterDescriptors.Count; i++)
                        {
                            // A missing key leaves that control's current text unchanged.
                            if (_HashTable["prm" + i.ToString()] != null)
                            {
                                // A hidden control is shown for the assignment and hidden again,
                                // so its visibility after the call matches what it was before.
                                if (!((Control)InitializationDescriptor.ParameterDescriptors[i].Control).Visible)
                                {

                                    ((Control)InitializationDescriptor.ParameterDescriptors[i].Control).Visible = true;
                                    ((Control)InitializationDescriptor.ParameterDescriptors[i].Control).Text = _HashTable["prm" + i.ToString()].ToString();
                                    ((Control)InitializationDescriptor.ParameterDescriptors[i].Control).Visible = false;
                                }
                                else
                                {

                                    ((Control)InitializationDescriptor.ParameterDescriptors[i].Control).Text = _HashTable["prm" + i.ToString()].ToString();
                                }
                            }
                        }
                    }






                    // Runs after the parameter controls hold their values, so the clicked command
                    // sees them.
                    ExecuteInitializationCommand();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Method executed after form has been loaded
        /// makes click on command button, if it was specified as command descriptor
        /// </summary>
        private void ExecuteInitializationCommand()
        {
            // The comparison uses the exact type, so classes derived from Button or LinkLabel fall
            // through and nothing is clicked.
            if (InitializationDescriptor.Command.GetType() == typeof(System.Windows.Forms.Button))
            {
                // Button.PerformClick raises Click only when the control can be selected, so a
                // hidden button is shown for the click and hidden again afterwards.
                if (!((System.Windows.Forms.Button)(InitializationDescriptor.Command)).Visible)
                {
                    ((System.Windows.Forms.Button)(InitializationDescriptor.Command)).Visible = true;
                    ((System.Windows.Forms.Button)(InitializationDescriptor.Command)).PerformClick();
                    ((System.Windows.Forms.Button)(InitializationDescriptor.Command)).Visible = false;
                }
                else
                {
                    ((System.Windows.Forms.Button)(InitializationDescriptor.Command)).PerformClick();
                }
            }
            else
            {
                // LinkLabel is clicked through its IButtonControl implementation; a hidden label
                // is shown for the click and hidden again afterwards.
                if (InitializationDescriptor.Command.GetType() == typeof(System.Windows.Forms.LinkLabel))
                {
                    {
                        if (!((System.Windows.Forms.LinkLabel)(InitializationDescriptor.Command)).Visible)
                        {
                            ((System.Windows.Forms.LinkLabel)(InitializationDescriptor.Command)).Visible = true;
                            ((System.Windows.Forms.IButtonControl)(InitializationDescriptor.Command)).PerformClick();
                            ((System.Windows.Forms.LinkLabel)(InitializationDescriptor.Command)).Visible = false;
                        }
                        else
                            ((System.Windows.Forms.IButtonControl)(InitializationDescriptor.Command)).PerformClick();
                    }
                }
            }
        }

        /// <summary>
        /// Raises the CommandExecuting event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnCommandExecuting(object sender, EventArgs e)
        {
            // The indexer returns null when no handler was added under this key, hence the check.
            CommandExecutingDel temp = (CommandExecutingDel)Events[_CommandExecuting];
            if (temp != null)
                temp(sender, e);
        }

        /// <summary>
        /// Raises the CommandExecuted event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnCommandExecuted(object sender, EventArgs e)
        {
            CommandExecutedDel temp = (CommandExecutedDel)Events[_CommandExecuted];
            if (temp != null)
                temp(sender, e);
        }

        /// <summary>
        /// Implementation of event for displaying exceptions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnExceptionOccured(object sender, EventArgs e)
        {
            // Without a subscriber, the fallback shows the inner exception's message when there is
            // one, since reflection wraps errors thrown inside an invoked method.
            ExceptionOccuredDel temp = (ExceptionOccuredDel)Events[_exceptionOccured];
            if (temp != null)
                temp(sender, e);

            else
            {
                // Callers must pass the exception itself as sender; any other sender makes this
                // cast throw.
                Exception _ex = (Exception)sender;
                if (_ex.InnerException != null)
                    MessageBox.Show(_ex.InnerException.Message);
                else

                    MessageBox.Show(_ex.Message);
            }
        }

        /// <summary>
        /// Reads a signature string from the form's hashtable, finds a public method on
        /// PersistenceObject with the same name, parameter count and parameter types, converts the
        /// "prmN" values to those types, invokes it on a new persistence instance, and passes the
        /// result to PopulateDataSource. Every failure goes to OnExceptionOccured.
        /// </summary>
        private void CompareMethod()
        {
            try
            {
                Assembly _asm = Assembly.GetEntryAssembly();
                Control ctrl = new Control();
                ctrl = GetParentForm();
                string TypeName = ctrl.ToString();
                TypeName = TypeName.Substring(0, TypeName.IndexOf(','));
                Type mytype = _asm.GetType(TypeName);
                Hashtable _HashTable = new Hashtable();
                PropertyInfo pInfo;
                pInfo = mytype.GetProperty("HashTable");
                _HashTable = (Hashtable)pInfo.GetValue(ctrl, null);

                // The string is expected to look like "GetByDate(Int32, Nullable<DateTime>)": a
                // name, then parameter type names in parentheses. Without "(" the Substring calls
                // throw.
                string sMethod = _HashTable["Method"].ToString();
                sMethod = sMethod.TrimStart();

                // Trace for "GetByDate(Int32, Nullable<DateTime>)": the text from the first "(" is
                // trimmed of outer parentheses and spaces to "Int32, Nullable<DateTime>", and
                // sMethod becomes "GetByDate".
                string sparams = sMethod.Substring(sMethod.IndexOf("("), sMethod.Length - sMethod.IndexOf("("));
                sparams = sparams.Trim(new char[] { '(' });
                sparams = sparams.Trim(new char[] { ')' });
                sparams = sparams.Trim();
                sMethod = sMethod.Substring(0, sMethod.IndexOf("("));

                string[] sParamsArr;

                // RemoveEmptyEntries makes "()" give zero entries, which matches parameterless
                // methods. Entries keep their leading spaces and are trimmed where used.
                sParamsArr = sparams.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                MethodInfo[] m = PersistenceObject.GetMethods();

                foreach (MethodInfo p in m)
                {
                    // Overloads are filtered by name and count first; the loop below then checks
                    // each parameter type in order.
                    if ((p.IsPublic) && (p.Name == sMethod) && (p.GetParameters().Length == sParamsArr.Length))
                    {
                        ParameterInfo[] _prms = p.GetParameters();
                        int iPos = 0;
                        bool bOk = true;

                        foreach (ParameterInfo pi in _prms)
                        {
                            // A Nullable parameter written as "Nullable..." is matched by the
                            // simple name of its underlying type. A Nullable parameter written
                            // without that prefix goes through GetParamType instead.
                            if (pi.ParameterType.IsGenericType && pi.ParameterType.GetGenericTypeDefinition() == typeof(Nullable<>) && sParamsArr[iPos].Trim().StartsWith("Nullable"))
                            {
                                string sNullablePart = sParamsArr[iPos].Trim();
                                string sParamUnderlyingType;
                                // Drops the first nine characters and the last one, e.g.
                                // "Nullable<Int32>" gives "Int32", compared with the underlying
                                // type's Name.
                                sParamUnderlyingType = sNullablePart.Substring(9, sNullablePart.Length - 10);
                                string sRealUnderlyingType = Nullable.GetUnderlyingType(pi.ParameterType).Name;

                                if (sRealUnderlyingType == sParamUnderlyingType)
                                {
                                    iPos++;
                                    continue;
                                }
                                else
                                {
                                    bOk = false; 
             
                                    break;
                                }


                            }
                            else
                            {

                                // Requires exact type equality between the resolved name and the
                                // declared parameter type.
                                var _type = Common.GetParamType(sParamsArr[iPos].Trim());

                                if (pi.ParameterType != _type)
                                {
                                    bOk = false;
                                    break;
                                }
                                iPos++;
                            }

                        }

                        // Only the first overload whose every parameter matched is called; if none
                        // match, nothing is fetched and no error is raised.
                        if (bOk)
                        {
                            object oParam = new object();
                            object[] vals = new object[_prms.Length];
                            int iHashTableParameterPos = 0;

                            for (int i = 0; i < _prms.Length; i++)
                            {
                                ParameterInfo pi = _prms[i];
                                // The position advances in both branches, so it always equals i. A
                                // missing "prm" + i leaves vals[i] null, which reflection turns
                                // into the default value for a value-type parameter.
                                if (_HashTable["prm" + iHashTableParameterPos.ToString()] != null)
                                {
                                    oParam = _HashTable["prm" + iHashTableParameterPos.ToString()].ToString();
                                    Type _dataType = pi.ParameterType;
                                    if (pi.ParameterType.IsGenericType && pi.ParameterType.GetGenericTypeDefinition() == typeof(Nullable<>))
                                        _dataType = Nullable.GetUnderlyingType(pi.ParameterType);


                                    // Values are converted from their string form; nullable
                                    // parameters are converted to their underlying type, which
                                    // reflection accepts for the nullable slot.
                                    vals[iHashTableParameterPos++] = Common.ChangeType(oParam, _dataType);
                                }
                                else
                                    iHashTableParameterPos++;
                            }

                            // A new persistence instance is created for every load, local or
                            // remote depending on UseRemoting.
                            object myW = Common.CreateInstance(PersistenceObject, _bUseRemoting, RemotingConfigFilePath);
                            PopulateDataSource(p.Invoke(myW, vals));

                            break;

                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // The exception is passed as sender, which is what OnExceptionOccured's fallback
                // expects.
                OnExceptionOccured(ex, EventArgs.Empty);
            }
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Must run before the descriptor collections are used. It also records this instance's
        /// design mode into the shared static flag.
        /// </summary>
        protected void InitializeComponent()
        {
            _fieldDescriptors = new DescritporCollection<FieldDescriptor>();
            _commandDescriptors = new DescritporCollection<CommandDescriptor>();
            _bDesingMode = DesignMode;
        }

        /// <summary>
        /// Runs once the hosting form has loaded; it is attached by EndInit only at runtime.
        /// </summary>
        protected void ParentForm_Load(object sender, EventArgs e)
        {
            // Outside the try, so a failure here escapes the handler and LoadDefaults is skipped.
            InitializeBindingSource();
            try
            {
                // Controls are disabled before any data is fetched.
                SetAccessability(false);
                Assembly _asm = Assembly.GetEntryAssembly();
                Control ctrl = new Control();
                ctrl = GetParentForm();
                string TypeName = ctrl.ToString();
                TypeName = TypeName.Substring(0, TypeName.IndexOf(','));
                Type mytype = _asm.GetType(TypeName);
                Hashtable _HashTable = new Hashtable();
                PropertyInfo pInfo;
                pInfo = mytype.GetProperty("HashTable");
                if (pInfo != null)
                    _HashTable = (Hashtable)pInfo.GetValue(ctrl, null);

                string methodToCall = null;

                // A null or empty hashtable, or a form without the property, means no parameters
                // were passed, so the form's own initialization command is used instead.
                if (_HashTable != null && _HashTable.Count > 0)
                {
                    try
                    {

                        if (_HashTable["Method"] != null) methodToCall = _HashTable["Method"].ToString();

                        // With no "Method" entry, the parameter controls are filled and the
                        // command is clicked; otherwise the persistence method is called directly.
                        if (methodToCall == null) Initialize();

                        else
                            CompareMethod();

                    }
                    catch
                    {
                        // Any exception while choosing the path falls back to the direct method
                        // call.
                        CompareMethod();
                    }
                }

                else
                    if (InitializationDescriptor.Command != null && InitializationDescriptor.ParameterDescriptors.Count == 0)
                {
                    // Clicked only when a command is set and it needs no parameter controls. A
                    // null InitializationDescriptor makes the check throw, and the catch below
                    // reports it.
                    ExecuteInitializationCommand();
                }

            }
            catch (Exception ex)
            {
                OnExceptionOccured(ex, EventArgs.Empty);
            }
            finally
            {
                // Always runs, whether loading succeeded, failed or found nothing to do.
                LoadDefaults();
            }
        }

        /// <summary>
        /// Prefers the explicitly set ParentForm and otherwise asks the subclass; it can return
        /// null.
        /// </summary>
        public Form GetParentForm()
        {
            Form parentForm = this.ParentForm;

            if (parentForm == null)
                parentForm = GetHostingForm();

            return parentForm;
        }

        /// <summary>
        /// If ComboBox control type specified for filling drop down with items
        /// </summary>
        public void PopulateValidators()
        {
            // For each field whose validator is exactly ListValidator, calls the validator's
            // parameterless persistence method, takes the ArrayList from the result's "Items"
            // property, removes entries with a null value or display property, and binds the list
            // to a ComboBox or, failing that, a grid combo column.
            foreach (FieldDescriptor _FD in FieldDescriptors)
            {
                if (_FD.Validator != null && _FD.Validator.GetType() == typeof(ListValidator))
                {
                    Type _listObject = ((ListValidator)_FD.Validator).DomainObject;
                    // A missing type on one validator skips only that descriptor; later
                    // descriptors are still populated.
                    if (_listObject == null) continue;

                    Type _persistence = ((ListValidator)_FD.Validator).PersistenceObject;
                    if (_persistence == null) continue;

                    object _persistenceObject = Common.CreateInstance(_persistence, _bUseRemoting, RemotingConfigFilePath);
                    // The method named by the validator is invoked with no arguments on a new
                    // persistence instance.
                    object _listContainer = _persistence.InvokeMember(((ListValidator)_FD.Validator).Method, BindingFlags.InvokeMethod, null, _persistenceObject, null);
                    Type _containerType = _listContainer.GetType();
                    // The returned container must have an "Items" property whose value is an
                    // ArrayList; the cast fails otherwise.
                    PropertyInfo _resultset = _containerType.GetProperty("Items");
                    ArrayList _result = (ArrayList)_resultset.GetValue(_listContainer, null);

                    Control _ctrl = (Control)_FD.Control;
                    ListValidator val = (ListValidator)_FD.Validator;



                    // Only an exact ComboBox is filtered and bound here; any other control,
                    // including a null one, goes to the grid column branch.
                    if ((_ctrl != null) && (_ctrl.GetType() == typeof(ComboBox)))
                    {
                        try
                        {

                            // After a removal, i is decremented so the item that moved into slot i
                            // is checked next. E.g. with [A, B(null value), C], B is removed at
                            // i=1, i becomes 0 then 1, and C is checked.
                            for (int i = 0; i < _result.Count; i++)
                            {
                                bool bFoundValue = false;

                                object obj = _result[i];
                                Type _type = obj.GetType();
                                PropertyInfo _propertyInfoValue = _type.GetProperty(val.Value);
                                PropertyInfo _propertyInfoDisplay = _type.GetProperty(val.Display);

                                if (_propertyInfoValue != null)
                                {

                                    object _valResultValue = _propertyInfoValue.GetValue(obj, null);
                                    if (_valResultValue == null)
                                    {
                                        _result.RemoveAt(i);
                                        i--;
                                        bFoundValue = true;
                                    }

                                }

                                // Skipped when the item was already removed for a null value, so
                                // an item is never removed twice.
                                if (_propertyInfoDisplay != null && !bFoundValue)
                                {

                                    object _valResultDisplay = _propertyInfoDisplay.GetValue(obj, null);
                                    if (_valResultDisplay == null)
                                    {
                                        _result.RemoveAt(i);
                                        i--;
                                    }
                                }
                            }

                            ((ComboBox)_ctrl).DataSource = _result;
                            ((ComboBox)_ctrl).DisplayMember = val.Display;
                            ((ComboBox)_ctrl).ValueMember = val.Value;
                        }
                        catch (Exception ex)
                        {
                            // The error is shown and then rethrown, so it also leaves EndInit.
                            MessageBox.Show(ex.Message);
                            throw;
                        }


                    }
                    else
                    {
                        // Expects the descriptor's grid column to be a DataGridViewComboBoxColumn;
                        // a different column type makes the cast throw, which is shown and
                        // rethrown.
                        DataGridViewColumn dgvColumn = _FD.GridCellControl;
                        try
                        {
                            ((DataGridViewComboBoxColumn)dgvColumn).DataSource = _result;
                            ((DataGridViewComboBoxColumn)dgvColumn).DisplayMember = val.Display;
                            ((DataGridViewComboBoxColumn)dgvColumn).ValueMember = val.Value;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In design mode, first strips descriptors referring to this manager from the other
        /// managers on the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_bDesingMode && disposing) // the finalizer must not touch the other managers
                InvalidateFormManagers();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Compares each descriptor's Control with this instance by reference, not by name, and
        /// returns the first match or null.
        /// </summary>
        private FieldDescriptor GetDescriptorByControlName(FormManager formManager)
        {

            foreach (FieldDescriptor _fd in formManager.FieldDescriptors)
            {
                if (_fd.Control == this)
                    return _fd;
            }

            return null;
        }

        /// <summary>
        /// Finds the hosting form's components and, for every other manager of the three concrete
        /// kinds, removes the field descriptor that points at this manager.
        /// </summary>
        private void InvalidateFormManagers()
        {
            Form _hostingForm;

            if (ParentControl is Form)
                _hostingForm = (Form)ParentControl;
            else
                _hostingForm = GetParentForm();

            if (_hostingForm == null)
            {
                return;
            }

            // The count is read once; removals only affect the other managers' descriptor lists,
            // not this component collection.
            ComponentCollection _components = _hostingForm.Container.Components;
            int count = _components.Count;

            for (int i = 0; i < count; i++)
            {
                if (_components[i] is Component)
                {
                    Component _component = (Component)_components[i];
                    if (this != _component)
                    {
                        // Exact type checks, so classes derived from these three managers are not
                        // visited.
                        if (_component.GetType() == typeof(ReadOnlyFormManager) || _component.GetType() == typeof(EditFormManager) || _component.GetType() == typeof(ListFormManager))
                        {
                            FormManager _formManager = (FormManager)_component;
                            FieldDescriptor _fd = this.GetDescriptorByControlName(_formManager);
                            if (_fd != null)
                                _formManager._fieldDescriptors.Remove(_fd);
                        }
                    }
                }
            }
        }

        #region ISupportInitialize_Members

        /// <summary>
        /// Runs before the designer-generated property assignments finish, dropping descriptors
        /// whose control no longer exists.
        /// </summary>
        public virtual void BeginInit()
        {
            ValidateControls();
        }

        /// <summary>
        /// At runtime, hooks the load handler and fills drop-downs once all properties have been
        /// assigned.
        /// </summary>
        public virtual void EndInit()
        {
            if (!DesignMode)
            {
                Form parentForm = this.GetParentForm();
                // When no form is found, the load path is never hooked, but the validators are
                // still populated below.
                if (parentForm != null)
                    parentForm.Load += new EventHandler(ParentForm_Load);

                PopulateValidators();
            }
        }

        /// <summary>
        /// Walks both collections from the end so that removing an entry does not shift the indices
        /// still to be visited; e.g. with three entries, removing index 2 leaves indices 1 and 0 in
        /// place.
        /// </summary>
        public void ValidateControls()
        {
            int iCount = this.CommandDescriptors.Count - 1;
            for (int i = iCount; i >= 0; i--)
            {
                CommandDescriptor _cd = this.CommandDescriptors[i];
                if (_cd.Control == null)
                {
                    this.CommandDescriptors.Remove(_cd);
                }
            }

            iCount = this.FieldDescriptors.Count - 1;
            for (int i = iCount; i >= 0; i--)
            {
                FieldDescriptor _fd = this.FieldDescriptors[i];
                if (_fd.Control == null)
                {
                    this.FieldDescriptors.Remove(_fd);
                }
            }
        }
        #endregion
        #endregion Overriden Methods
    }
}
