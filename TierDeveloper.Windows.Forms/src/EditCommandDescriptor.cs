/*
 * Runs commands for an edit form that is bound through an EditFormManager. Constructors choose one
 * of three target kinds: reset the form, open another form, or call a persistence method. Every
 * constructor that receives a component also wires its Click event. On a click, Command_Click
 * raises OnCommandExecuting and then runs the branch for TargetType. It then raises
 * OnCommandExecuted, clicks each dependent command's button, sets Status to Success and refreshes
 * the command controls, in that order. Any exception stops the sequence and goes to
 * OnExceptionOccured. The branches share state through the manager's DataSource and IsLoaded.
 * IsLoaded decides which method a later Save calls.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using TierDeveloper.Windows.Forms.Utility;
using TierDeveloper.Windows.Forms.Designer;

namespace TierDeveloper.Windows.Forms
{
    [TypeConverter(typeof(EditCommandDescriptorTypeConverter))]
    public class EditCommandDescriptor : CommandDescriptor
    {
        /// <summary>
        /// The edit form manager. It provides the data source, domain type, persistence type and
        /// the events this command raises. It is set only by constructors.
        /// </summary>
        private EditFormManager _bindingMgr;
        private EOperation _operation;
        private string _secondaryTarget;
        private string _secondaryMethodDefintion;
        /// <summary>
        /// Arguments for the secondary method. These are set only by the eight-argument
        /// constructor, and the getter creates them on first read.
        /// </summary>
        protected DescritporCollection<ParameterDescriptor> _secondaryMehtodParameters;

        /// <summary>
        /// Builds a persistence-method command. If any step fails, the error is rethrown as a plain
        /// Exception whose message is prefixed with "CommandDescriptor : ".
        /// </summary>
        public EditCommandDescriptor(System.ComponentModel.Component pControl, EditFormManager pMgr, string primaryMethod, string secondaryMethod, EOperation operation, ParameterDescriptor[] pParameters, EditCommandDescriptor[] pDependentCommands)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.PersistenceMethod;
                PrimaryMethodDefinition = primaryMethod;
                // The secondary definition is used only by a Save that runs while the manager's
                // IsLoaded is true.
                SecondaryMethodDefinition = secondaryMethod;
                OperationType = operation;
                //parameters
                this.SetCommandAction(pControl);
                ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependentCommands);

            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        /// <summary>
        /// The same as the previous constructor, but it also stores a separate parameter list for
        /// the secondary method.
        /// </summary>
        public EditCommandDescriptor(System.ComponentModel.Component pControl, EditFormManager pMgr, string primaryMethod, string secondaryMethod, EOperation operation, ParameterDescriptor[] pPrimParameters, ParameterDescriptor[] pSecParameters, EditCommandDescriptor[] pDependentCommands)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.PersistenceMethod;
                PrimaryMethodDefinition = primaryMethod;
                SecondaryMethodDefinition = secondaryMethod;
                OperationType = operation;
                //parameters
                this.SetCommandAction(pControl);
                ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pPrimParameters);
                SecondaryMethodParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pSecParameters);
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependentCommands);

            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        /// <summary>
        /// Builds a form-opening command. The literal "ResetFormMethod" selects a reset of the
        /// bound form; any other string is taken as the type name of a form in the entry assembly.
        /// </summary>
        public EditCommandDescriptor(System.ComponentModel.Component pControl, string pTargetForm, EditFormManager pMgr, ParameterDescriptor[] pParameters, EditCommandDescriptor[] pDependentCommands)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                if (pTargetForm == "ResetFormMethod")
                {
                    _targetType = eTargetType.ClearForm;
                }
                else
                {
                    _targetType = eTargetType.Form;
                    PrimaryTarget = pTargetForm;
                }

                //parameters
                this.SetCommandAction(pControl);
                ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependentCommands);

            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        /// <summary>
        /// Builds a form-opening command that also hands a method signature to the target form. The
        /// signature is stored both as PrimaryMethodDefinition and as TargetMethod. The Form branch
        /// of Command_Click reads TargetMethod.
        /// </summary>
        public EditCommandDescriptor(System.ComponentModel.Component pControl, string pTargetForm, EditFormManager pMgr, ParameterDescriptor[] pParameters, EditCommandDescriptor[] pDependentCommands, string TargetMethod, System.Type TargetPersisType)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.Form;
                PrimaryTarget = pTargetForm;
                PrimaryMethodDefinition = TargetMethod;
                this.TargetMethod = TargetMethod;
                TargetFormPersistence = TargetPersisType;
                AutoPopulate = true;
                //parameters
                this.SetCommandAction(pControl);
                ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependentCommands);

            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        /// <summary>
        /// The same as the first constructor, but it starts with an empty list of dependent
        /// commands.
        /// </summary>
        public EditCommandDescriptor(System.ComponentModel.Component pControl, EditFormManager pMgr, string primaryMethod, string secondaryMethod, EOperation operation, ParameterDescriptor[] pParameters)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.PersistenceMethod;
                PrimaryMethodDefinition = primaryMethod;
                SecondaryMethodDefinition = secondaryMethod;
                OperationType = operation;
                //parameters
                this.SetCommandAction(pControl);
                ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();

            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        /// <summary>
        /// The same as the other form-opening constructor, but it starts with an empty list of
        /// dependent commands.
        /// </summary>
        public EditCommandDescriptor(System.ComponentModel.Component pControl, string pTargetForm, EditFormManager pMgr, ParameterDescriptor[] pParameters)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                if (pTargetForm == "ResetFormMethod")
                {
                    _targetType = eTargetType.ClearForm;
                }
                else
                {
                    _targetType = eTargetType.Form;
                    PrimaryTarget = pTargetForm;
                }
               
                //parameters
                this.SetCommandAction(pControl);
                ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();

            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        /// <summary>
        /// Builds an empty command for a manager. No component is wired, and _targetType keeps its
        /// default value.
        /// </summary>
        public EditCommandDescriptor(EditFormManager pBindingMgr)
        {
            _bindingMgr = pBindingMgr;
            ParameterDescriptors = new DescritporCollection<ParameterDescriptor>();
            DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
        }
        

        /// <summary>
        /// Stores the component without wiring its Click event. BindingMgr stays null.
        /// </summary>
        public EditCommandDescriptor(System.ComponentModel.Component pControl)
        {
            try
            {
                _control = pControl;
                _targetType = eTargetType.None;
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
                _parameterDescriptors = new DescritporCollection<ParameterDescriptor>();
            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        /// <summary>
        /// Sets the target to None with empty collections. No component or manager is attached.
        /// </summary>
        public EditCommandDescriptor()
        {
            try
            {
                _targetType = eTargetType.None;
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
                _parameterDescriptors = new DescritporCollection<ParameterDescriptor>();
            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        /// <summary>
        /// The order of events is fixed: OnCommandExecuting fires before any work.
        /// OnCommandExecuted and the dependent clicks happen only when the branch finishes without
        /// throwing.
        /// </summary>
        protected override void Command_Click(object sender, EventArgs e)
        {
            try
            {
                BindingMgr.OnCommandExecuting(sender, e);
                if (TargetType == eTargetType.ClearForm)
                {

                    // A plain BindingSource gets a new blank row. Any other data source is
                    // replaced by a new instance of the DomainObject type.
                    Type dataSourceType = BindingMgr.DataSource.GetType();
                    if (dataSourceType == typeof(BindingSource))
                    {
                        BindingMgr.BindingSource.AddNew();
                    }
                    else
                    {
                        BindingMgr.DataSource = Activator.CreateInstance(BindingMgr.DomainObject);
                    }
                    // Clearing IsLoaded makes the next Save call the primary method definition.
                    BindingMgr.IsLoaded = false;
                    BindingMgr.SetAccessability(false);
                }
                else if (TargetType == eTargetType.Form)
                {
                    Assembly a = Assembly.GetEntryAssembly();
                    Form bindingForm = this.BindingMgr.GetParentForm();
                    // Parses the class name from Form.ToString. The string must contain a comma,
                    // or an ArgumentException is thrown and then reported.
                    string FormName = bindingForm.ToString();
                    // For a ToString value such as "App.OrderForm, Text: Orders", this leaves
                    // "App.OrderForm". That name is then resolved in the entry assembly.
                    FormName = FormName.Substring(0, FormName.IndexOf(","));
                    Type BindingFormClass = a.GetType(FormName);
                    Hashtable hashTable = new Hashtable();
                    int i = 0;
                    // Keys run prm0, prm1 and so on, in the order of the descriptors. Every
                    // descriptor adds exactly one entry.
                    foreach (ParameterDescriptor pd in ParameterDescriptors)
                    {
                        if (pd.ParameterType == ParameterType.eFromFunction)
                        {
                            // This looks up a public method of the bound form's class by the
                            // stored name and calls it with no arguments. A missing method gives a
                            // null MethodInfo, and a non-string result fails the cast. Both are
                            // reported through OnExceptionOccured.
                            MethodInfo prmMethod = BindingFormClass.GetMethod(pd.ParameterValue.ToString());
                            string parameterValue = (string)prmMethod.Invoke(bindingForm, null);
                            hashTable.Add("prm" + i, parameterValue);
                        }
                        else if (pd.ParameterType == ParameterType.eHardCoded)
                        {
                            object parameterValue = Common.ResolveParameter(pd);

                            hashTable.Add("prm" + i, parameterValue);
                        }
                        else
                        {
                            // Any descriptor kind other than function or hard-coded is read from
                            // its control as a string.
                            hashTable.Add("prm" + i, Common.ReadFromControl(pd.Control, typeof(string)));
                        }
                        i++;
                    }
                    // The entry keeps the leading space. For "public Order Load(int id)",
                    // IndexOf(" ", 2) finds index 6, and the entry becomes " Order Load(int id)".
                    // A signature with no space there makes IndexOf return -1, and Substring then
                    // throws an ArgumentException.
                    if (TargetMethod != null && TargetMethod != "")
                    {
                        //save the method sigmature
                        hashTable.Add("Method", TargetMethod.Substring(TargetMethod.IndexOf(" ", 2), TargetMethod.Length - TargetMethod.IndexOf(" ", 2)));
                    }

                    Assembly targetAssembly = Assembly.GetEntryAssembly();
                    Type targetType = targetAssembly.GetType(PrimaryTarget);
                    object targetFormInstance = Common.CreateInstance(targetType, false, BindingMgr.RemotingConfigFilePath);


                    // Fill the hast table

                    PropertyInfo pInfo = targetType.GetProperty("HashTable");
                    if (pInfo != null)
                    {
                        pInfo.SetValue(targetFormInstance, hashTable, null);
                    }
                    Form myMdiForm = bindingForm.MdiParent;
                    // The bounds are read before ClearMdiChildren runs. ClearMdiChildren also
                    // closes bindingForm itself when it is an MDI child.
                    Rectangle rc = bindingForm.Bounds;
                    // As an MDI child, the new form replaces every open child at the same position
                    // and is shown modelessly. Outside MDI it is shown modally and disposed once
                    // it closes.
                    if (myMdiForm != null)
                    {
                        ClearMdiChildren(myMdiForm);
                        ((Form)targetFormInstance).Bounds = rc;
                        ((Form)targetFormInstance).MdiParent = myMdiForm;
                        ((Form)targetFormInstance).Show();
                    }
                    else
                    {
                        ((Form)targetFormInstance).Bounds = bindingForm.Bounds;
                        ((Form)targetFormInstance).ShowDialog();
                        ((Form)targetFormInstance).Dispose();
                    }
                }
                else
                {

                    object domainObj = this.BindingMgr.DomainObject;
                    Type persistObj = this.BindingMgr.PersistenceObject;
                    Type[] types = new Type[ParameterDescriptors.Count];
                    object[] objDynamicParameters = new object[ParameterDescriptors.Count];
                    // The type of the data source is read once, before the call. The branches
                    // below compare it with BindingSource exactly, so subclasses of BindingSource
                    // take the other path.
                    Type dataSourceType = BindingMgr.DataSource.GetType();

                    int i = 0;
                    foreach (ParameterDescriptor pd in ParameterDescriptors)
                    {
                        // Domain and collection parameters both receive the current row of a
                        // BindingSource, or else the whole data source.
                        if (pd.ParameterType == ParameterType.eDomainObject || pd.ParameterType == ParameterType.eCollectionObject)
                        {
                            if (dataSourceType == typeof(BindingSource))
                            {
                                objDynamicParameters[i] = this.BindingMgr.BindingSource.Current;
                            }
                            else
                            {
                                objDynamicParameters[i] = this.BindingMgr.DataSource;
                            }
                        }
                        else if (pd.ParameterType == ParameterType.eHardCoded)
                        {
                            object parameterValue = Common.ResolveParameter(pd);
                            // The resolved value is converted to the declared DataType, so that
                            // the method lookup below sees correctly typed arguments.
                            objDynamicParameters[i] = Common.ChangeType(parameterValue, pd.DataType);

                        }
                        else if (pd.ParameterType == ParameterType.eFromFunction)
                        {
                            // The bound form's class is resolved again for each function
                            // parameter, in the same way as in the Form branch.
                            Assembly a = Assembly.GetEntryAssembly();
                            Form bindingForm = this.BindingMgr.GetParentForm();
                            string FormName = bindingForm.ToString();
                            FormName = FormName.Substring(0, FormName.IndexOf(","));
                            Type BindingFormClass = a.GetType(FormName);
                            MethodInfo prmMethod = BindingFormClass.GetMethod(pd.ParameterValue.ToString());
                            // If the function is missing, the slot stays null.
                            if (prmMethod != null)
                            {
                                object parameterValue = Common.ChangeType(prmMethod.Invoke(bindingForm, null), pd.DataType);
                                objDynamicParameters[i] = parameterValue;
                            }
                        }
                        else
                        {
                            // Every remaining descriptor kind is read from its control as the
                            // declared DataType.
                            objDynamicParameters[i] = Common.ReadFromControl(pd.Control, pd.DataType);
                        }
                        // A null value from a control or a function leaves its type slot null.
                        types[i] = objDynamicParameters[i] != null ? objDynamicParameters[i].GetType() : null;
                        i++;
                    }
                    // The UseRemoting setting of the manager decides how Common.CreateInstance
                    // builds the persistence object.
                    object remotePersistObj = Common.CreateInstance(persistObj, BindingMgr.UseRemoting, BindingMgr.RemotingConfigFilePath);
                    string methodName = "";
                    // Save depends on earlier state. After Load, Insert, Update or Save has set
                    // IsLoaded, Save calls the secondary definition. After Delete or ClearForm, or
                    // before the first load, it calls the primary definition.
                    if (this.OperationType == EOperation.Save)
                    {
                        if (this.BindingMgr.IsLoaded == false)
                            methodName = Common.GetMethodName(PrimaryMethodDefinition);
                        else
                            methodName = Common.GetMethodName(SecondaryMethodDefinition);
                    }
                    else
                    {
                        methodName = Common.GetMethodName(PrimaryMethodDefinition);
                    }
                    // The method is looked up by name and by the runtime argument values. If it is
                    // not found, the exception thrown here goes to OnExceptionOccured.
                    MethodInfo mInfo = Common.GetMethod(persistObj, methodName, objDynamicParameters);
                    if (mInfo == null)
                        throw new Exception("Target method not found in persistence object");

                    // For a void method, the first argument is taken as the result. Adding it to a
                    // BindingSource appends a row unless it is already in the list, and otherwise
                    // it becomes the data source. This
                    // needs at least one parameter, or the index throws.
                    if (mInfo.ReturnType.Name == "void" || mInfo.ReturnType.Name == "Void")
                    {
                        mInfo.Invoke(remotePersistObj, objDynamicParameters);
                        if (dataSourceType == typeof(BindingSource))
                        {
                            if (objDynamicParameters[0] != null && !this.BindingMgr.BindingSource.Contains(objDynamicParameters[0]))
                                this.BindingMgr.BindingSource.Add(objDynamicParameters[0]);
                        }
                        else
                        {
                            this.BindingMgr.DataSource = objDynamicParameters[0];
                        }
                    }
                    else
                    {
                        // Non-void methods are called again by name through InvokeMember. The
                        // result replaces DataSource even when the data source was a
                        // BindingSource.
                        object result = persistObj.InvokeMember(methodName, BindingFlags.InvokeMethod, null, remotePersistObj, objDynamicParameters);
                        this.BindingMgr.DataSource = result;
                    }
                    // Load, Insert, Update and Save mark the form as loaded and enable its
                    // controls through SetAccessability. Delete reverses both.
                    if (OperationType == EOperation.Load || OperationType == EOperation.Insert || OperationType == EOperation.Update
                        || OperationType == EOperation.Save)
                    {
                        this.BindingMgr.IsLoaded = true;
                        this.BindingMgr.SetAccessability(true);
                    }
                    else if (OperationType == EOperation.Delete)
                    {
                        this.BindingMgr.IsLoaded = false;
                        this.BindingMgr.SetAccessability(false);
                        // This reads the data source as it stands after the call, which the void
                        // path may have replaced. A BindingSource is kept. Any other source is
                        // replaced by a new blank domain object.
                        Type dataSource = BindingMgr.DataSource.GetType();
                        if (dataSource != typeof(BindingSource))
                        {
                            this.BindingMgr.DataSource = Activator.CreateInstance(BindingMgr.DomainObject);
                        }
                    }
                }
                this.BindingMgr.OnCommandExecuted(sender, e);

                if (this.DependentCommandDescriptors != null)
                {
                    // Each dependent must be an EditCommandDescriptor whose Control is a Button.
                    // Any other type fails the cast, which skips the Success status. Each
                    // PerformClick runs the dependent's Command_Click synchronously, before the
                    // next dependent.
                    foreach (CommandDescriptor dependent in this.DependentCommandDescriptors)
                    {
                        EditCommandDescriptor dependentEcd = (EditCommandDescriptor)dependent;
                        // if control is not visible
                        if (!((Button)dependentEcd.Control).Visible)
                        {
                            ((Button)dependentEcd.Control).Visible = true;
                            ((Button)dependentEcd.Control).PerformClick();
                            ((Button)dependentEcd.Control).Visible = false;
                        }
                        else
                        {
                            ((Button)dependentEcd.Control).PerformClick();
                        }
                    }
                }
                // Status is set to Success only when the branch and all dependents have finished
                // without an exception.
                BindingMgr.Status = eExecution.Success;
                this.BindingMgr.InvalidateCommandControls();
            }
            catch (ArgumentException ex)
            {
                this.BindingMgr.OnExceptionOccured(ex, e);
            }
            catch (Exception ex)
            {
               this.BindingMgr.OnExceptionOccured(ex, e);
            }
        }

        public EditFormManager BindingMgr
        {
            get
            {
                return _bindingMgr;
            }
        }
        public string SecondaryMethodDefinition
        {
            get
            {
                return _secondaryMethodDefintion;
            }
            set
            {
                _secondaryMethodDefintion = value;
            }
        }

        public string SecondaryTarget
        {
            get
            {
                return _secondaryTarget;
            }
            set
            {
                _secondaryTarget = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        public DescritporCollection<ParameterDescriptor> SecondaryMethodParameterDescriptors
        {
            get
            {
                // The getter never returns null. A null assigned through the setter is replaced
                // with an empty collection on the next read.
                if (_secondaryMehtodParameters == null)
                {
                    _secondaryMehtodParameters = new DescritporCollection<ParameterDescriptor>();
                }
                return _secondaryMehtodParameters;
            }
            set
            {
                _secondaryMehtodParameters = value;
            }
        }
        public EOperation OperationType
        {
            get
            {
                return _operation;
            }
            set
            {
                _operation = value;
            }
        }
    }
}
