/*
 * Describes one command on a read-only data form and runs it when its control is clicked, reading
 * parameters from controls, hard-coded values or parameterless methods on the parent form.
 * Constructors choose the kind: a persistence method name gives PersistenceMethod, a target form
 * name gives Form, and the control-only and parameterless ones give None. On click the
 * ReadOnlyFormManager's executing event fires, then one of three branches runs: ClearForm swaps in
 * a fresh domain object, Form opens another form from the entry assembly with the collected
 * values, and any other kind calls a method on a new persistence object and binds the result. The
 * executed event follows, then dependent commands are clicked and the manager's status is set to
 * Success; any exception goes to the manager instead.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

using System.Windows.Forms;
using System.Drawing;

using TierDeveloper.Windows.Forms.Utility;
using TierDeveloper.Windows.Forms.Designer;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// The type converter lets designers and property grids present and convert this descriptor.
    /// </summary>
    [TypeConverter(typeof(ReadOnlyCommandDescriptorTypeConverter))]
    public class ReadOnlyCommandDescriptor : CommandDescriptor
    {
        #region Member Variables
        /// <summary>
        /// Manager whose data source, domain and persistence types, remoting settings and events
        /// every click uses; it stays null for the control-only and parameterless constructors, and
        /// BindingMgr returns it unchanged.
        /// </summary>
        private ReadOnlyFormManager _bindingMgr;
        #endregion

        #region Constructors
        public ReadOnlyCommandDescriptor(System.ComponentModel.Component pControl,
                                 ReadOnlyFormManager pMgr,
                                 string pMethod,
                                 ParameterDescriptor[] pParameters,
                                 ReadOnlyCommandDescriptor[] pDependentCommands)
        {
            // Constructors wrap failures in a new Exception that carries only the original message
            // behind a "CommandDescriptor : " prefix.
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.PersistenceMethod;
                // The full method definition is kept; Command_Click later extracts the name from
                // it with Common.GetMethodName.
                PrimaryMethodDefinition = pMethod;

                SetCommandAction(pControl);
                this.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependentCommands);
            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        public ReadOnlyCommandDescriptor(System.ComponentModel.Component pControl,
                                 string pTargetForm,                                 
                                 ReadOnlyFormManager pMgr,
                                 ParameterDescriptor[] pParameters,
                                 ReadOnlyCommandDescriptor[] pDependentCommands,
                                 string TargetMethod,
                                 Type TargetPersisType)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.Form;
                PrimaryTarget = pTargetForm;
                PrimaryMethodDefinition = TargetMethod;
                // This form constructor also keeps the target method and the persistence type the
                // opened form should use; a non-empty TargetMethod is what makes Command_Click
                // pass a "Method" entry to that form.
                AutoPopulate = true;
                this.TargetMethod = TargetMethod;
                TargetFormPersistence = TargetPersisType;

                SetCommandAction(pControl);
                this.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependentCommands);
            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        public ReadOnlyCommandDescriptor(System.ComponentModel.Component pControl,
                                 string pTargetForm,
                                 ReadOnlyFormManager pMgr,                                  
                                 ParameterDescriptor[] pParameters,
                                 ReadOnlyCommandDescriptor[] pDependentCommands)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.Form;
                PrimaryTarget = pTargetForm;

                SetCommandAction(pControl);

                this.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependentCommands);
            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        public ReadOnlyCommandDescriptor(System.ComponentModel.Component pControl,
                                 ReadOnlyFormManager pMgr,
                                 string pMethod,
                                 ParameterDescriptor[] pParameters)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.PersistenceMethod;
                PrimaryMethodDefinition = pMethod;
                SetCommandAction(pControl);
                this.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                // Without dependents an empty collection is still created, so the dependent loop
                // in Command_Click simply does nothing.
                this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        public ReadOnlyCommandDescriptor(System.ComponentModel.Component pControl,
                                 string pTargetForm,
                                 ReadOnlyFormManager pMgr,
                                 ParameterDescriptor[] pParameters)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.Form;
                PrimaryTarget = pTargetForm;                

                SetCommandAction(pControl);

                this.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        public ReadOnlyCommandDescriptor(ReadOnlyFormManager pBindingMgr)
        {
            // Only the manager and empty collections are set; no control is attached,
            // SetCommandAction is not called and the target type is left at its default.
            _bindingMgr = pBindingMgr;
            this.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>();
            this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TierDeveloper.Windows.Forms.ReadOnlyCommandDescriptor"/> class.
        /// </summary>
        /// <param name="pControl">The p control.</param>
        public ReadOnlyCommandDescriptor(System.ComponentModel.Component pControl)
        {
            try
            {
                _control = pControl;
                _targetType = eTargetType.None;
                this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
                _parameterDescriptors = new DescritporCollection<ParameterDescriptor>();
            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TierDeveloper.Windows.Forms.ReadOnlyCommandDescriptor"/> class.
        /// </summary>
        public ReadOnlyCommandDescriptor()
        {
            try
            {
                _targetType = eTargetType.None;
                this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
                _parameterDescriptors = new DescritporCollection<ParameterDescriptor>();
            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }
        #endregion

        #region Action Handlers

        protected override void Command_Click(object sender, EventArgs e)
        {
            try
            {
                // Listeners hear OnCommandExecuting before any work; if a branch throws,
                // OnCommandExecuted is skipped and OnExceptionOccured runs instead.
                BindingMgr.OnCommandExecuting(sender, e);
                if (TargetType == eTargetType.ClearForm)
                {
                    Type T = BindingMgr.DataSource.GetType();
                    // A new instance of the domain type replaces the bound object, so that type
                    // needs a public parameterless constructor for Activator.CreateInstance.
                    BindingMgr.DataSource = Activator.CreateInstance(BindingMgr.DomainObject);
                    BindingMgr.SetAccessability(false);
                }                
                else if (TargetType == eTargetType.Form)
                {
                    Assembly CurrentClassAssembly = Assembly.GetEntryAssembly();
                    Form parentForm = BindingMgr.GetParentForm();
                    // Form.ToString returns the type's full name followed by ", Text: " and the
                    // caption, so cutting at the first comma yields the type name, e.g.
                    // "App.OrderForm, Text: Orders" gives "App.OrderForm", which is then looked up
                    // in the entry assembly.
                    string FormType = parentForm.ToString();

                    FormType = FormType.Substring(0, FormType.IndexOf(","));
                    Type type = CurrentClassAssembly.GetType(FormType);

                    // Values go to the target form as strings keyed by position: the first
                    // parameter is "prm0", the second "prm1", and so on.
                    Hashtable T = new Hashtable();

                    int i = 0;
                    foreach (ParameterDescriptor p in this.ParameterDescriptors)
                    {
                        if (p.ParameterType == ParameterType.eFromFunction)
                        {
                            // eFromFunction names a public parameterless method of the parent form
                            // whose return value is cast to string.
                            MethodInfo m = type.GetMethod(p.ParameterValue.ToString());
                            string s = (string)m.Invoke(parentForm, null);
                            T.Add("prm" + i, s);
                        }                       
                        else if (p.ParameterType == ParameterType.eHardCoded)
                        {
                            object value = Common.ResolveParameter(p);
                            T.Add("prm" + i, value.ToString());
                        }
                        else
                            T.Add("prm" + i, Common.ReadFromControl(p.Control, typeof(String)));

                        i += 1;
                    }
                    
                    // When TargetMethod is set, the name stored under "Method" is what follows the
                    // first space at index 2 or later in PrimaryMethodDefinition; for "void
                    // Load(int)" that space is at 4, so "Load(int)" is stored.
                    if (this.TargetMethod != null && this.TargetMethod != "")
                        T.Add("Method", this.PrimaryMethodDefinition.Substring(this.PrimaryMethodDefinition.IndexOf(" ", 2), this.PrimaryMethodDefinition.Length - this.PrimaryMethodDefinition.IndexOf(" ", 2)).TrimStart());

                    Assembly CustomerAssem = Assembly.GetEntryAssembly();
                    Type x = CustomerAssem.GetType(this.PrimaryTarget);
                    // The target form is created with remoting switched off but with the manager's
                    // remoting config path; its "HashTable" property, if it has one, receives the
                    // collected values.
                    object o = Common.CreateInstance(x, false, BindingMgr.RemotingConfigFilePath);
                    PropertyInfo p5 = x.GetProperty("HashTable");

                    if (p5 != null)
                        p5.SetValue(o, T, null);
                    
                    Form CurrentMdi = parentForm.MdiParent;
                    Rectangle FormSize = parentForm.Bounds;

                    // The new form takes the parent's bounds.
                    ((Form)o).Bounds = FormSize;

                    // Inside an MDI parent the existing MDI children are cleared and the form is
                    // shown modelessly; without one, ShowDialog blocks until it closes.
                    if (CurrentMdi != null)
                    {
                        ClearMdiChildren(CurrentMdi);
                        ((Form)o).MdiParent = CurrentMdi;
                        ((Form)o).Show();
                    }
                    else
                    {
                        ((Form)o).ShowDialog();
                        ((Form)o).Dispose();
                    }
                }
                else
                {
                    // Every other target type builds an argument array for the persistence method
                    // in descriptor order.
                    Type domainObjectType = BindingMgr.DomainObject;
                    Type persistenceObjectType = BindingMgr.PersistenceObject;
                    // One slot a parameter, so the call matches the method's parameter count.
                    object[] parameters = new object[ParameterDescriptors.Count];

                    int parameterCount = 0;

                    foreach (ParameterDescriptor pd in ParameterDescriptors)
                    {
                        if (pd.ParameterType == ParameterType.eDomainObject)
                        {
                            // eDomainObject passes the currently bound data source itself.
                            parameters[parameterCount] = BindingMgr.DataSource;
                            parameterCount++;
                        }

                        else if (pd.ParameterType == ParameterType.eHardCoded)
                        {
                            Common.ResolveParameter(pd);
                            // Hard-coded values are converted to the parameter's declared
                            // DataType.
                            parameters[parameterCount] = Common.ChangeType(pd.ParameterValue, pd.DataType);
                            parameterCount++;
                        }

                        else if (pd.ParameterType == ParameterType.eFromFunction)
                        {
                            Assembly CurrentClassAssembly = Assembly.GetEntryAssembly();
                            Form parentForm = BindingMgr.GetParentForm();

                            string FormType = parentForm.ToString();
                            FormType = FormType.Substring(0, FormType.IndexOf(","));
                            Type type = CurrentClassAssembly.GetType(FormType);

                            MethodInfo m = type.GetMethod(pd.ParameterValue.ToString());

                            // If the parent form has no method of that name the slot stays null,
                            // but the counter still advances so later arguments keep their
                            // positions.
                            if (m != null)
                            {
                                object o = Common.ChangeType(m.Invoke(parentForm, null), pd.DataType);
                                parameters[parameterCount] = o;
                            }
                            parameterCount++;
                        }

                        else 
                        {
                            parameters[parameterCount] = Common.ReadFromControl(pd.Control, pd.DataType);
                            parameterCount++;
                        }

                    }

                    string persistenceMethodName = Common.GetMethodName(this.PrimaryMethodDefinition);

                    // An empty or blank name stops here, before the persistence object is created.
                    if (persistenceMethodName.Trim() == "")
                        throw new Exception("Target method not found in persistence object");

                    object persistenceInstance = null;

                    // Unlike the Form branch, the persistence object honours the manager's
                    // UseRemoting setting.
                    persistenceInstance = Common.CreateInstance(persistenceObjectType, BindingMgr.UseRemoting, BindingMgr.RemotingConfigFilePath);

                    persistenceObjectType.InvokeMember(persistenceMethodName,
                       BindingFlags.InvokeMethod, null, persistenceInstance, parameters);

                    // After the call the first argument becomes the new data source, e.g. a domain
                    // object passed first and filled by the method; with no parameters this index
                    // fails and the exception reaches OnExceptionOccured.
                    BindingMgr.DataSource = parameters[0];
                    BindingMgr.SetAccessability(true);
                }

                BindingMgr.OnCommandExecuted(sender, e);

                // Dependents are clicked here, once, after the executed event; each must be a
                // ReadOnlyCommandDescriptor backed by a Button.
                if (this.DependentCommandDescriptors != null)
                {
                    foreach (CommandDescriptor command in this.DependentCommandDescriptors)
                    {
                        ReadOnlyCommandDescriptor dependentCommand = (ReadOnlyCommandDescriptor)command;

                        // Button.PerformClick raises Click only when the button can be selected,
                        // so a hidden dependent is shown just for the click and hidden again.
                        if (((Button)dependentCommand.Control).Visible == false)
                        {
                            ((Button)dependentCommand.Control).Visible = true;
                            ((Button)dependentCommand.Control).PerformClick();
                            ((Button)dependentCommand.Control).Visible = false;
                        }
                        else
                        {
                            ((Button)dependentCommand.Control).PerformClick();
                        }
                    }
                }

                // Success is set only after every dependent click has returned; an exception
                // anywhere above skips it.
                BindingMgr.Status = eExecution.Success;
            }
            catch (Exception ex)
            {
                // Failures are handed to the manager along with the original event args rather
                // than rethrown to the click event.
                BindingMgr.OnExceptionOccured(ex, e);
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Read-only; the manager can only be set through a constructor.
        /// </summary>
        public ReadOnlyFormManager BindingMgr
        {
            get { return _bindingMgr; }
        }
        #endregion
    }
}
