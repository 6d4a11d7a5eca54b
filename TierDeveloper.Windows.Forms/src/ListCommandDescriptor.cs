/*
 * Ties a control on a list form to one action and runs that action when the control is clicked.
 * The action is either resetting the form, opening another form, or calling a method on the
 * persistence object. The constructors store the control and manager, choose the target type, hand
 * the control to SetCommandAction and fill the parameter and dependent-command collections.
 * Command_Click raises OnCommandExecuting, dispatches on TargetType and raises OnCommandExecuted.
 * It then clicks each dependent command's button in turn. Any exception is passed to the manager's
 * OnExceptionOccured instead of being thrown.
 */
using System;
using TierDeveloper.Windows.Forms.Designer;
using System.ComponentModel;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// The property grid and designer convert this type through ListCommandDescriptorTypeConverter.
    /// </summary>
    [TypeConverterAttribute(typeof(ListCommandDescriptorTypeConverter))]
    public class ListCommandDescriptor : CommandDescriptor
    {
        /// <summary>
        /// List form manager that supplies the data source, grid, parent form and events used by
        /// Command_Click; it is exposed read-only through BindingMgr.
        /// </summary>
        ListFormManager _bindingMgr;

        /// <summary>
        /// Builds a persistence-method command with dependent commands. Any failure is rethrown as
        /// a new Exception whose message is prefixed "CommandDescriptor : "; only the original
        /// message is kept.
        /// </summary>
        public ListCommandDescriptor(System.ComponentModel.Component pControl, ListFormManager pMgr, string pMethod, ParameterDescriptor[] pParameters, CommandDescriptor[] pDependentCommands)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.PersistenceMethod;
                this.PrimaryMethodDefinition = pMethod;
                SetCommandAction(pControl);
                this.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependentCommands);
            } catch (Exception ex) {
                throw new Exception("CommandDescriptor : " + ex.Message);
            }
        }

        /// <summary>
        /// Builds a form-opening command that also names a method. TargetMethod and
        /// PrimaryMethodDefinition get the same string and AutoPopulate is turned on, which makes
        /// Command_Click pass a "Method" entry to the opened form.
        /// </summary>
        public ListCommandDescriptor(System.ComponentModel.Component pControl, string pTargetForm, ListFormManager pMgr, ParameterDescriptor[] pParameters, CommandDescriptor[] pDependentCommands, string TargetMethod, Type TargetPersisType)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.Form;
                this.PrimaryTarget = pTargetForm;
                this.TargetMethod = TargetMethod;
                this.PrimaryMethodDefinition = TargetMethod;
                this.AutoPopulate = true;
                this.TargetFormPersistence = TargetPersisType;
                SetCommandAction(pControl);
                this.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependentCommands);
            } catch (Exception ex) {
                throw new Exception("CommandDescriptor : " + ex.Message);
            }

        }

        public ListCommandDescriptor( System.ComponentModel.Component pControl, string pTargetForm, ListFormManager pMgr, ParameterDescriptor[] pParameters, CommandDescriptor[] pDependentCommands)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                // The literal "ResetFormMethod" selects ClearForm and leaves PrimaryTarget unset;
                // any other string is taken as the type name of the form to open.
                if (pTargetForm == "ResetFormMethod")
                {
                    _targetType = eTargetType.ClearForm;
                }
                else
                {
                    _targetType = eTargetType.Form;
                    this.PrimaryTarget = pTargetForm;
                }
                SetCommandAction(pControl);
                this.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependentCommands);
            } catch (Exception ex) {
                throw new Exception("CommandDescriptor : " + ex.Message);
            }
        }

        public ListCommandDescriptor(System.ComponentModel.Component pControl, ListFormManager pMgr, string pMethod, ParameterDescriptor[] pParameters)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.PersistenceMethod;
                this.PrimaryMethodDefinition = pMethod;
                SetCommandAction(pControl);
                this.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                // Without dependents the collection is empty rather than null, so the dependent
                // loop in Command_Click just does nothing.
                this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
            } catch (Exception ex) {
                throw new Exception("CommandDescriptor : " + ex.Message);
            }
        }

        public ListCommandDescriptor(System.ComponentModel.Component pControl, string pTargetForm, ListFormManager pMgr, ParameterDescriptor[] pParameters)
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
                    this.PrimaryTarget = pTargetForm;
                }
                SetCommandAction(pControl);
                this.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
            } catch (Exception ex) {
                throw new Exception("CommandDescriptor : " + ex.Message);
            }

        }

        /// <summary>
        /// Sets only the manager and empty collections; the control, target type and method are
        /// left for the caller to assign.
        /// </summary>
        public ListCommandDescriptor(ListFormManager pBindingMgr)
        {
            this._bindingMgr = pBindingMgr;
            this.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>();
            this.DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
        }
        
        
        
        public ListCommandDescriptor(System.ComponentModel.Component pControl)
        {
            try
            {
                this._control = pControl;
                // TargetType None is not matched by either special case in Command_Click, so it is
                // dispatched to the persistence-method branch.
                this._targetType = eTargetType.None;
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
                _parameterDescriptors = new DescritporCollection<ParameterDescriptor>();

            } catch (Exception ex) {
                throw new Exception("CommandDescriptor : " + ex.Message);
            }
        }

        public ListCommandDescriptor()
        {
            try
            {
                this._targetType = eTargetType.None;
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
                _parameterDescriptors = new DescritporCollection<ParameterDescriptor>();
            } catch (Exception ex) {
                throw new Exception("CommandDescriptor : " + ex.Message);
            }
        }

        protected override void Command_Click(object sender, EventArgs e)
        {
            try
            {
                BindingMgr.OnCommandExecuting(sender, e);
                // Clearing replaces DataSource with a new instance of the domain object; the false
                // argument means it is created without remoting.
                if (this.TargetType == eTargetType.ClearForm)
                {
                    this.BindingMgr.DataSource =
                        Utility.Common.CreateInstance(BindingMgr.DomainObject, false, BindingMgr.RemotingConfigFilePath);
                }

                else if (this.TargetType == eTargetType.Form)
                {
                    // Form.ToString yields the form's full type name followed by ", Text: " and
                    // its caption. Cutting at the first comma leaves the type name, for example
                    // "App.OrderList, Text: Orders" gives "App.OrderList". That type is then
                    // looked up in the entry assembly.
                    System.Reflection.Assembly m_objAssm = System.Reflection.Assembly.GetEntryAssembly();
                    System.Windows.Forms.Form ControlForm = this.BindingMgr.GetParentForm();
                    string sStrName = ControlForm.ToString();
                    sStrName = sStrName.Substring(0, sStrName.IndexOf(","));
                    Type type = m_objAssm.GetType(sStrName);
                    // Keys are "prm0", "prm1" and so on, in descriptor order. i advances for every
                    // descriptor, so the keys have no gaps.
                    System.Collections.Hashtable Params = new System.Collections.Hashtable();
                    int i = 0;
                    foreach (ParameterDescriptor desc in this.ParameterDescriptors)
                    {
                        // The checks run in this order: form function, grid cell, hard-coded
                        // value, then control text. A function parameter names a public
                        // parameterless method of the form; it is invoked on the form and its
                        // result is cast to string.
                        if (desc.ParameterType == ParameterType.eFromFunction)
                        {
                            System.Reflection.MethodInfo m_Method = type.GetMethod(desc.ParameterValue.ToString());
                            string text = (string)m_Method.Invoke(ControlForm, null);
                            Params.Add("prm" + i, text);
                        }
                        else if (desc.GridCellControl != null)
                        {
                            // Reads the column named after the grid cell control from the row of
                            // the grid's current cell, so a current cell must exist.
                            Params.Add("prm" + i, BindingMgr.TargetGrid.CurrentCell.OwningRow.Cells[desc.GridCellControl.Name].Value);
                        }
                        else if (desc.ParameterType == ParameterType.eHardCoded)
                        {
                            object objParameter = Utility.Common.ResolveParameter(desc);
                            Params.Add("prm" + i, objParameter.ToString());
                        }
                        else
                        {
                            Params.Add("prm" + i, Utility.Common.ReadFromControl(desc.Control, typeof(string)));
			            }
                        i++;
                    }

                    // The "Method" value is the part of PrimaryMethodDefinition after the first
                    // space at or past index 2, trimmed. For example, "void GetAll(int id)" has a
                    // space at 4 and gives "GetAll(int id)". A definition without such a space
                    // makes Substring throw, and the catch below reports it.
                    if (this.TargetMethod != null && this.TargetMethod != "")
                    {
                        Params.Add("Method", this.PrimaryMethodDefinition.Substring(this.PrimaryMethodDefinition.IndexOf(" ", 2),
                            this.PrimaryMethodDefinition.Length - this.PrimaryMethodDefinition.IndexOf(" ", 2)).TrimStart());
                    }

                    System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
                    // PrimaryTarget must be a full type name found in the entry assembly. The
                    // parameters reach the new form only if its type has a public HashTable
                    // property; otherwise they are silently dropped.
                    Type classType = assembly.GetType(this.PrimaryTarget);
                    object obj = Utility.Common.CreateInstance(classType, false, BindingMgr.RemotingConfigFilePath);
                    System.Reflection.PropertyInfo pInfo = classType.GetProperty("HashTable");
                    if (pInfo != null) {
                        pInfo.SetValue(obj, Params, null);
                    }

                    System.Windows.Forms.Form pForm = ControlForm.MdiParent;
                    // The new form takes the current form's bounds, so it opens in the same place
                    // and size.
                    System.Drawing.Rectangle Frm1Pos = ControlForm.Bounds;

                    ((System.Windows.Forms.Form)obj).Bounds = Frm1Pos;
                    // Inside an MDI parent the existing MDI children are cleared and the new form
                    // is shown non-modally; otherwise it is shown as a modal dialog.
                    if (pForm != null)
                    {
                        ClearMdiChildren(pForm);
                        ((System.Windows.Forms.Form)obj).MdiParent = pForm;
                        ((System.Windows.Forms.Form)obj).Show();
                    }
                    else
                    {
                        ((System.Windows.Forms.Form)obj).ShowDialog();
                        ((System.Windows.Forms.Form)obj).Dispose();
                    }
                }
                else
                {
                    // Persistence-method branch: collects one argument per descriptor, creates the
                    // persistence object and calls the named method on it.
                    Type type = BindingMgr.PersistenceObject;

                    // Each descriptor keeps its own array slot; a descriptor that supplies no
                    // value leaves its slot null and shifts nothing.
                    object[] objValue = new object[ParameterDescriptors.Count];
                    int i = 0;
                    foreach (ParameterDescriptor desc in this.ParameterDescriptors)
                    {
                        // i is reset to slot + 1 after each descriptor, whether or not a value was
                        // written. For descriptors [TextBox, Label, hard-coded], objValue becomes
                        // [v0, null, v2], because a Label is neither TextBox nor ComboBox.
                        int slot = i;
                        if (desc.ParameterType == ParameterType.eFromControl)
                        {
                            System.Windows.Forms.Control ctrlObj = (System.Windows.Forms.Control)desc.Control;
                            if (ctrlObj != null)
                            {
                                // The type comparisons are exact, so controls derived from TextBox
                                // or ComboBox write nothing. A ComboBox gives its SelectedValue
                                // rather than its text.
                                if (ctrlObj.GetType() == typeof(System.Windows.Forms.TextBox))
                                {
                                    objValue[i++] = Utility.Common.ChangeType(((System.Windows.Forms.Control)desc.Control).Text, desc.DataType);
                                }
                                 else if (ctrlObj.GetType() == typeof(System.Windows.Forms.ComboBox))
                                {
                                    object objValue1 = ((System.Windows.Forms.ComboBox)desc.Control).SelectedValue;
                                    objValue[i++] = Utility.Common.ChangeType(objValue1, desc.DataType);
                                }
                            }
                        }
                        else if (desc.ParameterType == ParameterType.eHardCoded)
                        {
                            object objParameter = Utility.Common.ResolveParameter(desc);
                            objValue[i++] = Utility.Common.ChangeType(objParameter, desc.DataType);
                        }

                        else if (desc.ParameterType == ParameterType.eCollectionObject)
                        {
                            // The whole bound list is passed as a single argument.
                            objValue[i++] = BindingMgr.BindingSource.List;
                        }
                        else if (desc.ParameterType == ParameterType.eFromFunction)
                        {
                            System.Reflection.Assembly m_objAssm = System.Reflection.Assembly.GetEntryAssembly();
                            System.Windows.Forms.Form ControlForm = this.BindingMgr.GetParentForm();
                            string sStrName = ControlForm.ToString();
                            sStrName = sStrName.Substring(0, sStrName.IndexOf(","));
                            Type formType = m_objAssm.GetType(sStrName);
                            System.Reflection.MethodInfo objMethInfo = formType.GetMethod(desc.ParameterValue.ToString());
                            // If the form has no such method, the slot stays null.
                            if (objMethInfo != null)
                            {
                                object m_objReturnValue = Utility.Common.ChangeType(objMethInfo.Invoke(ControlForm, null), desc.DataType);
                                objValue[i++] = m_objReturnValue;
                            }
                        }
                        else if (desc.GridCellControl != null)
                        {
                            object obj = BindingMgr.TargetGrid.CurrentCell.OwningRow.Cells[desc.GridCellControl.Name].Value;
                            objValue[i++] = obj;
                        }
                        else
                        {
                            objValue[i++] = Utility.Common.ReadFromControl(desc.Control, desc.DataType);
                        }
                        i = slot + 1;
                    }

                    // A blank method name stops the command here, before any persistence object is
                    // created.
                    string methName = Utility.Common.GetMethodName(this.PrimaryMethodDefinition);
                    if (methName.Trim() == "")
                    {
                        throw new Exception("Target method not found in persistence object");
                    }

                    // Unlike the form branch, this instance may be remote, depending on the
                    // manager's UseRemoting.
                    object objClassInstance = Utility.Common.CreateInstance(type, BindingMgr.UseRemoting, BindingMgr.RemotingConfigFilePath);

                    System.Reflection.MethodInfo method = Utility.Common.GetMethod(type, methName, objValue);

                    if (method == null)
                    {
                        throw new Exception("Target method not found in persistence object");
                    }
                    else if (method.ReturnType.Name == "void" || method.ReturnType.Name == "Void")
                    {
                        method.Invoke(objClassInstance, objValue);
                    }
                    else
                    {
                        object returnValue = type.InvokeMember(methName, System.Reflection.BindingFlags.InvokeMethod, null, objClassInstance, objValue);
                        BindingMgr.DataSource = returnValue;
                    }
                }

                // Reached only when the action succeeded; on an exception, neither this event nor
                // the dependent commands run.
                BindingMgr.OnCommandExecuted(sender, e);

                if (DependentCommandDescriptors != null)
                {
                    // Each dependent is cast to ListCommandDescriptor and its control to Button;
                    // any other type makes the cast throw, which the catch below reports.
                    // Button.PerformClick does nothing unless the button can be selected, so a
                    // hidden button is shown just long enough to click it, then hidden again.
                    foreach (CommandDescriptor objDescInTSC in DependentCommandDescriptors)
                    {
                        ListCommandDescriptor exeCommandDesc = (ListCommandDescriptor)objDescInTSC;
                        if (!((System.Windows.Forms.Button)exeCommandDesc.Control).Visible)
                        {
                            ((System.Windows.Forms.Button)exeCommandDesc.Control).Visible = true;
                            ((System.Windows.Forms.Button)exeCommandDesc.Control).PerformClick();
                            ((System.Windows.Forms.Button)exeCommandDesc.Control).Visible = false;
                        }
                        else
                        {
                            ((System.Windows.Forms.Button)exeCommandDesc.Control).PerformClick();
                        }

                    }
                }

            }

            catch (Exception ex)
            {
                // Errors are handed to the manager rather than thrown back to the click handler's
                // caller.
                BindingMgr.OnExceptionOccured(ex, e);
            }
        }

        public ListFormManager BindingMgr
        {
            get
            {
                return this._bindingMgr;
            }
        }
    }
}
