/*
 * Binds a button to one search-form action: clearing the form, opening another form with a table
 * of parameters, calling a persistence method and binding its result to a list control, or calling
 * a persistence method and keeping its return value on the manager. Each constructor picks the
 * action (the target type) from the arguments it is given and stores the SearchFormManager.
 * Command_Click dispatches on that type and gathers each argument from a control, a hard-coded
 * value or a method on the parent form. The work runs between the manager's OnCommandExecuting and
 * OnCommandExecuted calls, and any exception goes to OnExceptionOccured instead. After a
 * successful run, the dependent commands run in collection order by clicking their buttons.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using TierDeveloper.Windows.Forms.Designer;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// A search command bound to a button, with a target type that decides what Command_Click does.
    /// The SearchFormManager passed to the constructor supplies the form access, the remoting
    /// settings and the execution events.
    /// </summary>
    [TypeConverter(typeof(SearchCommandDescriptorTypeConverter))]
	public class SearchCommandDescriptor : CommandDescriptor
    {
        #region Declarations

	    /// <summary>
        /// The SearchCommandDescriptor object is connected to one or multiple Button control(s) . These are the button(s) that 
        /// execute the method called. If the frm this button is on needs to be generated upon execution of the method the
        /// Form to be generated goes in as <see>PrimaryTarget</see>.
        /// If this is a new Form to be created and is connected to an Existing Form, control or a bindingSource then there is no
        /// need to define the Form in <see>Target</see>. 
        /// </summary>

        private SearchFormManager _bindingMgr;
        /// <summary>
        /// Describes the list control that receives a ListControl command's result; it is set only
        /// through the list constructor or the ListControlDescriptor property.
        /// </summary>
        private ListControlDescriptor _listItem;
        #endregion Declarations

	    #region Constructors
        /// <summary>
        /// This constructor is used for setting the properties of the descriptor.
        /// </summary>
        public SearchCommandDescriptor(Component pControl, String pTargetForm, SearchFormManager pMgr,
                              ParameterDescriptor[] pParameters, SearchCommandDescriptor[] pDependentCommands,String TargetMethod,Type TargetPersisType)
        {
           // Form target with AutoPopulate on, so Command_Click also passes the method definition
           // and persistence type to the opened form.
           try
           {
            _control = pControl;
            _bindingMgr = pMgr;
            _targetType = eTargetType.Form;
            this.PrimaryTarget = pTargetForm;
            this.PrimaryMethodDefinition = TargetMethod;
            this.TargetMethod = TargetMethod;
            this.TargetFormPersistence = TargetPersisType;
            AutoPopulate = true;
            SetCommandAction(pControl);
            ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
            DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependentCommands);
           }
           catch(Exception ex)
           {
            // Any failure is rethrown as a plain Exception with only the message kept behind the
            // "CommandDescriptor : " prefix; the original exception is not attached.
            throw new Exception("CommandDescriptor : " +ex.Message);
           }
        }

        /// <summary         /// This constructor is used for setting the properties of the descriptor.
        /// </summary>
        public SearchCommandDescriptor(Component pControl, SearchFormManager pMgr, Type targetFormPersistence, string pMethodDefinition,
                              ParameterDescriptor[] pDescriptor, SearchCommandDescriptor[] pDependents)
        {
            // PersistenceMethod target: Command_Click calls the method and stores its return value
            // in BindingMgr.MethodOutput.
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.PersistenceMethod;
                PrimaryMethodDefinition = pMethodDefinition;
                TargetFormPersistence = targetFormPersistence;
                ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pDescriptor);
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependents);
                SetCommandAction(pControl);
            }
            catch (Exception ex)
            {
                throw new Exception("CommandDescriptor : " + ex.Message);
            }
        }

        /// <summary>
        /// ListControl target: the method's result becomes the DataSource of the described list
        /// control. A null pListItem fails on the FormControl assignment and is rethrown with the
        /// prefix.
        /// </summary>
        public SearchCommandDescriptor(Component pControl, SearchFormManager pMgr, Type targetPersistence, string pMethodDefinition,
                             ParameterDescriptor[] pDescriptor, SearchCommandDescriptor[] pDependentCommands, ListControlDescriptor pListItem)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.ListControl;
                this._listItem = pListItem;
                this.ListControlDescriptor.FormControl = pMgr;
                TargetFormPersistence = targetPersistence;
                PrimaryMethodDefinition = pMethodDefinition;
                ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pDescriptor);
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependentCommands);
                SetCommandAction(pControl);
            }
            catch (Exception ex)
            {
                throw new Exception("CommandDescriptor : " + ex.Message);
            }
        }

	    /// <summary>
	    /// This constructor is used for setting the properties of the descriptor.
	    /// </summary>
        public SearchCommandDescriptor(Component pControl, String pTargetForm, SearchFormManager pMgr,
                              ParameterDescriptor[] pParameters, SearchCommandDescriptor[] pDependents)
	    {
            // Form target with AutoPopulate off, so only the prm entries reach the opened form.
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                // The literal "ResetFormMethod" acts as a marker for a clear command, and
                // PrimaryTarget is then left unset.
                if (pTargetForm == "ResetFormMethod")
                {
                    _targetType = eTargetType.ClearForm;
                }
                else
                {
                    _targetType = eTargetType.Form;
                    this.PrimaryTarget = pTargetForm;
                }
                 
                this.AutoPopulate = false;
                SetCommandAction(pControl);
                ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependents);
            }
            catch(Exception ex)
            {
                throw new Exception("CommandDescriptor : " +ex.Message);
            }
	    }

	    /// <summary>
	    /// This constructor is used to set up the parameters.
	    /// </summary>
        public SearchCommandDescriptor(SearchFormManager pBindingMgr)
	    {
		    // No control is given, so SetCommandAction is not called here.
		    this._bindingMgr = pBindingMgr;
		    this.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>();
		    this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
	    }

	    /// <summary>
	    /// This constructor is used when the bindinmanager doen not know about the
	    /// form controls of the formbeing built using binding manager.
	    /// </summary>
        public SearchCommandDescriptor(Component pControl)
	    {
		    try
            {
                // No manager is given, so BindingMgr stays null with this constructor and with the
                // parameterless one; the property has no setter.
                _control = pControl;
                _targetType = eTargetType.None;
    		    DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
                _parameterDescriptors = new DescritporCollection<ParameterDescriptor>();
            }
            catch(Exception ex)
            {
                throw new Exception("CommandDescriptor : " +ex.Message);
            }
	    }

        /// <summary>
        /// Parameterless form with an empty target type and empty collections.
        /// </summary>
        public SearchCommandDescriptor()
        {
            try
            {
                _targetType = eTargetType.None;
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
                _parameterDescriptors = new DescritporCollection<ParameterDescriptor>();
            }
            catch (Exception ex)
            {
                throw new Exception("CommandDescriptor : " + ex.Message);
            }
        }
	    #endregion Constructors

	    #region Properties
        /// <summary>
        /// Read-only; only the constructors that take a SearchFormManager set it.
        /// </summary>
        public SearchFormManager BindingMgr
	    {
		    get{return _bindingMgr;}
	    }

        /// <summary>
        /// Read by the ListControl branch of Command_Click for the domain type and the target list.
        /// </summary>
        public ListControlDescriptor ListControlDescriptor
        {
            get { return _listItem; }
            set { _listItem = value; }
        }
	    #endregion Properties

        #region Methods

        /// <summary>
        /// Runs the configured action when the bound control is clicked. Only the branch that
        /// matches TargetType runs, and None runs no action but still raises the events and the
        /// dependents.
        /// </summary>
        protected override void Command_Click(object sender, EventArgs e)
        {
            
            try
            {
                BindingMgr.OnCommandExecuting(sender, e);
                if (TargetType == eTargetType.ClearForm)
                {
                    BindingMgr.ClearForm();
                }
                else if (TargetType == eTargetType.Form)
                {
                    // The parent form's type is looked up in the entry assembly, so the parent
                    // form must be defined there.
                    Assembly oAssemblyMain = Assembly.GetEntryAssembly();
                    Form frmParent = BindingMgr.GetParentForm();

                    string strParentFormName = frmParent.ToString();
                    // Form.ToString gives the type's full name followed by ", Text: " and the
                    // caption, so cutting at the first comma leaves the type name:
                    // "App.CustomerForm, Text: Customers" becomes "App.CustomerForm".
                    strParentFormName = strParentFormName.Substring(0, strParentFormName.IndexOf(','));

                    Type objParentFormType = oAssemblyMain.GetType(strParentFormName);

                    // Keys follow parameter order: prm0, prm1 and so on. nCounter advances once
                    // for every descriptor, whatever its kind.
                    Hashtable ht_ParamList = new Hashtable();
                    int nCounter = 0;

                    foreach (ParameterDescriptor prmDescr in this.ParameterDescriptors)
                    {
                        // The parameter value names a public method on the parent form, which is
                        // invoked with no arguments on the parent instance, and its result is
                        // converted to DataType. When no such method exists, GetMethod returns
                        // null and Invoke fails into the outer catch.
                        if (prmDescr.ParameterType == ParameterType.eFromFunction)
                        {
                            MethodInfo[] Methods =objParentFormType.GetMethods();
                            foreach(MethodInfo method in Methods)
                            {
                                if(method.Name == prmDescr.ParameterValue.ToString())
                                {
                                    break;
                                }
                            }
                            MethodInfo mi = objParentFormType.GetMethod(prmDescr.ParameterValue.ToString());

                            object objOutput = mi.Invoke(frmParent, null);
                            object obj=Utility.Common.ChangeType(objOutput, prmDescr.DataType);

                            ht_ParamList.Add("prm" + nCounter, obj);
                                                                                                                                                                                                                
                        }
                        else if (prmDescr.ParameterType == ParameterType.eHardCoded)
                        {
                            object obj = Utility.Common.ResolveParameter(prmDescr);
                            // Unlike the other two kinds, a hard-coded value is stored as its
                            // string form and not converted to DataType.
                            ht_ParamList.Add("prm" + nCounter, obj.ToString() );
                        }
                        else
                        {
                            ht_ParamList.Add("prm" + nCounter, Utility.Common.ReadFromControl(prmDescr.Control, prmDescr.DataType));
                        }

                        ++nCounter;
                    }

                    // Only the first constructor turns AutoPopulate on and sets TargetMethod, so
                    // only commands built that way add these two keys.
                    if (AutoPopulate && (TargetMethod != null && TargetMethod != ""))
                    {
						// Drops the first word of the definition, from the first space at or after
						// index 2. For example, "DataSet Search(string name)" has its first space
						// at index 7, which leaves "Search(string name)". With no such space,
						// IndexOf returns -1 and Substring throws.
						ht_ParamList.Add("Method", (PrimaryMethodDefinition.Substring(PrimaryMethodDefinition.IndexOf(" ",2), (PrimaryMethodDefinition.Length - PrimaryMethodDefinition.IndexOf(" ",2)))).TrimStart());
                        ht_ParamList.Add("PersistenceObject", TargetFormPersistence);
                    }

                    Assembly oAssemblyTarget = Assembly.GetEntryAssembly();
                    // PrimaryTarget must be a full type name of a form defined in the entry
                    // assembly.
                    Type objTargetFormType = oAssemblyTarget.GetType(PrimaryTarget);
                    object objTargetForm = Utility.Common.CreateInstance(objTargetFormType, false, BindingMgr.RemotingConfigFilePath);

                    // The table is handed over only when the target form has a public HashTable
                    // property; otherwise the collected values are not passed.
                    PropertyInfo piHashTable = objTargetFormType.GetProperty("HashTable");
                    if (piHashTable != null)
                    {
                        piHashTable.SetValue(objTargetForm, ht_ParamList, null);
                    }

                    // Inside an MDI application the new form takes the parent's bounds and is
                    // shown as a modeless MDI child after ClearMdiChildren has run on the MDI
                    // parent. Outside one it is shown modally and disposed once closed.
                    if (frmParent.MdiParent != null)
                    {
                        PropertyInfo piMdiParent = objTargetFormType.GetProperty("MdiParent");
                        Form frmTarget = (Form)objTargetForm;
                        if (piMdiParent != null)
                        {
                            Form frmMdiParent = frmParent.MdiParent;
                            Rectangle rctBounds = frmParent.Bounds;
                            ClearMdiChildren(frmMdiParent);
                            frmTarget.Bounds = rctBounds;
                            frmTarget.MdiParent = frmMdiParent;
                        }
                        frmTarget.Show();
                    }
                    else
                    {
                        ((Form)objTargetForm).ShowDialog();
                        ((Form)objTargetForm).Dispose();
                    }
                }
                else if (TargetType == eTargetType.ListControl)
                {
                    object objDomain = this.ListControlDescriptor.DomainObject;
                    Type objPersistence=this.TargetFormPersistence;

                    // Arguments are positional, so descriptor order must match the method's
                    // parameter order.
                    object[] args = new object[this.ParameterDescriptors.Count];

                    int nParmCounter = 0;

                    foreach (ParameterDescriptor prmDescr in this.ParameterDescriptors)
                    {
                        // A new domain object is created and filled from the form's fields by
                        // ReadForm, which skips DateTime and byte[] properties and ListFormManager
                        // controls.
                        if (prmDescr.ParameterType == ParameterType.eDomainObject)
                        {
                            object strM = Utility.Common.CreateInstance(this.ListControlDescriptor.DomainObject, false, this.BindingMgr.RemotingConfigFilePath);
                            BindingMgr.ReadForm(strM);
                            args[nParmCounter++] = strM;
                        }
                        else if (prmDescr.ParameterType == ParameterType.eHardCoded)
                        {
                           object objOutput= Utility.Common.ResolveParameter(prmDescr);
                           args[nParmCounter++] = TierDeveloper.Windows.Forms.Utility.Common.ChangeType(objOutput,prmDescr.DataType);
                        }
                        else
                        {
                           // Other parameter kinds read the control's Text, which requires the
                           // descriptor's control to be a Control.
                           args[nParmCounter++] = TierDeveloper.Windows.Forms.Utility.Common.ChangeType(((Control)prmDescr.Control).Text.ToString(), prmDescr.DataType);
                        }

                    }

                    string methodname=TierDeveloper.Windows.Forms.Utility.Common.GetMethodName(this.PrimaryMethodDefinition);
                    // The persistence object is created locally or through remoting, according to
                    // the manager's UseRemoting and config path.
                    object objInterface = TierDeveloper.Windows.Forms.Utility.Common.CreateInstance(objPersistence, this.BindingMgr.UseRemoting, this.BindingMgr.RemotingConfigFilePath);
                    // Late-bound call by method name; overload resolution uses the runtime types
                    // of args.
                    object objGetList = objPersistence.InvokeMember(methodname, BindingFlags.InvokeMethod, null, objInterface, args);
                    ((ListFormManager)this.ListControlDescriptor.Control).DataSource = objGetList;
                    
                }
                else if (TargetType == eTargetType.PersistenceMethod)
                {

                    Type t = this.TargetFormPersistence;

                    object[] args = new object[this.ParameterDescriptors.Count];

                    int nParmCounter = 0;

                    foreach (ParameterDescriptor prmDescr in this.ParameterDescriptors)
                    {
                        if (prmDescr.ParameterType  == ParameterType.eHardCoded)
                        {
                            // The stored ParameterValue is converted directly here, without going
                            // through ResolveParameter as in the other two branches.
                            args[nParmCounter++] = TierDeveloper.Windows.Forms.Utility.Common.ChangeType(prmDescr.ParameterValue, prmDescr.DataType);
                        }
                        else if (prmDescr.ParameterType == ParameterType.eFromFunction)
                        {
                            Assembly oAssemblyMain = Assembly.GetEntryAssembly();
                            Form frmParent = BindingMgr.GetParentForm();
                            string strParentFormName = frmParent.ToString();
                            strParentFormName = strParentFormName.Substring(0, strParentFormName.IndexOf(','));
                            Type objParentFormType = oAssemblyMain.GetType(strParentFormName);

                            MethodInfo mi = objParentFormType.GetMethod(prmDescr.ParameterValue.ToString());

                            // When the named parent-form method is missing, its argument slot
                            // stays null and the counter still advances, so the later arguments
                            // keep their positions.
                            if (mi != null)
                            {
                                object objOutput = mi.Invoke(frmParent, null);

                                object obj = TierDeveloper.Windows.Forms.Utility.Common.ChangeType(objOutput, prmDescr.DataType);
                                args[nParmCounter++] = obj;
                            }
                            else
                            {
                                nParmCounter++;
                            }
                        }
                        else
                        {
                            try
                            {
                                // The index expression is evaluated before the value, so a failed
                                // read still advances the counter and leaves that argument null.
                                args[nParmCounter++] = TierDeveloper.Windows.Forms.Utility.Common.ReadFromControl(prmDescr.Control, prmDescr.DataType);
                            }
                            catch
                            {
                            }
                        }
                    }

                    string methodname = TierDeveloper.Windows.Forms.Utility.Common.GetMethodName(this.PrimaryMethodDefinition);
                    object objInterface = TierDeveloper.Windows.Forms.Utility.Common.CreateInstance(t, this.BindingMgr.UseRemoting, this.BindingMgr.RemotingConfigFilePath);
                   
                    object return_val = t.InvokeMember(methodname, BindingFlags.InvokeMethod, null, objInterface, args);
                    // Stores the return value on the manager, where other code can read it through
                    // MethodOutput.
                    this.BindingMgr.MethodOutput = return_val;
                    
                }
                // Reached only when the action did not throw; on an exception the catch reports it
                // and no dependents run.
                BindingMgr.OnCommandExecuted(sender, e);
                // Execute dependent command descriptor, if there are any
                if (this.DependentCommandDescriptors != null)
                {
                    foreach (CommandDescriptor cmdDescr in this.DependentCommandDescriptors)
                    {
                        // A dependent that is not a SearchCommandDescriptor fails this cast and is
                        // reported through OnExceptionOccured.
                        SearchCommandDescriptor eCmdDecr = (SearchCommandDescriptor) cmdDescr; 
                        
                        // PerformClick raises Click only when the button can be selected, which
                        // requires it to be visible. A hidden dependent button is therefore shown
                        // for the call and hidden again.
                        if (!((Button)eCmdDecr.Control).Visible)
                        {
                            ((Button)eCmdDecr.Control).Visible = true;
                            ((Button)eCmdDecr.Control).PerformClick();
                            ((Button)eCmdDecr.Control).Visible = false;
                        }
                        else
                        {
                            ((Button)eCmdDecr.Control).PerformClick();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The manager decides how the error surfaces; nothing is rethrown from here.
                BindingMgr.OnExceptionOccured(ex, e);
            }

        }
        #endregion Methods
	}
}
