/*
 * Runs commands for navigation components that a MenuManager hosts. The main case is opening a
 * form as the only MDI child of the hosting form. Constructors set a ListControl or Form target
 * and wire the component's Click event. On a click with a Form target, Command_Click first creates
 * the target form. It then gives the form its parameters through a public HashTable property,
 * closes the current MDI children and fits the new form into the MDI client area. Last, it
 * disables the LinkLabel that opened it and shows the form modelessly. Other target types do
 * nothing on a click. ArgumentExceptions are ignored, and any other error is shown in a message
 * box.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using TierDeveloper.Windows.Forms.Utility;
using TierDeveloper.Windows.Forms.Designer;
using System.Drawing;


namespace TierDeveloper.Windows.Forms
{
    [TypeConverter(typeof(MenuCommandDescriptorTypeConverter))]
    public class MenuCommandDescriptor : CommandDescriptor
    {
        /// <summary>
        /// The container passed to the Form-target constructors.
        /// </summary>
        private Control _container;
        private MenuManager _bindingMgr;
        /// <summary>
        /// The list-control entry for ListControl targets. The designer serializes it as content.
        /// </summary>
        private ListControlItem _listItem;

   
        /// <summary>
        /// Builds a ListControl command. Command_Click has no branch for this target type, so a
        /// click does nothing beyond the wiring.
        /// </summary>
        public MenuCommandDescriptor(System.ComponentModel.Component pControl, string pTargetForm, MenuManager pMgr, ParameterDescriptor[] pParameters, MenuCommandDescriptor[] pDependentCommands, eTargetType pTargetType, ListControlItem pListItem)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.ListControl;
                _listItem = pListItem;
                PrimaryTarget = pTargetForm;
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
        /// Builds a Form command with AutoPopulate false, so the target form gets no "Method"
        /// entry.
        /// </summary>
        public MenuCommandDescriptor(System.ComponentModel.Component pControl, System.Windows.Forms.Control pContainer, string pTargetForm, MenuManager pMgr, ParameterDescriptor[] pParameters, MenuCommandDescriptor[] pDependents)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.Form;
                _container = pContainer;
                PrimaryTarget = pTargetForm;
                AutoPopulate = false;
                //parameters
                this.SetCommandAction(pControl);
                ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependents);
            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        /// <summary>
        /// Builds a Form command that also passes a method signature. AutoPopulate is true and the
        /// persistence type is set, so the click adds the "Method" entry.
        /// </summary>
        public MenuCommandDescriptor(System.ComponentModel.Component pControl, System.Windows.Forms.Control pContainer, string pTargetForm, MenuManager pMgr, ParameterDescriptor[] pParameters, MenuCommandDescriptor[] pDependents, string methodDefinition, System.Type persistanceObj)
        {
            try
            {
                _control = pControl;
                _bindingMgr = pMgr;
                _targetType = eTargetType.Form;
                _container = pContainer;
                AutoPopulate = true;
                TargetFormPersistence = persistanceObj;
                PrimaryMethodDefinition = methodDefinition;
                PrimaryTarget = pTargetForm;
                //parameters
                this.SetCommandAction(pControl);
                ParameterDescriptors = new DescritporCollection<ParameterDescriptor>(pParameters);
                DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>(pDependents);
            }
            catch (Exception e)
            {
                throw new Exception("CommandDescriptor : " + e.Message);
            }
        }

        /// <summary>
        /// Binds the command to a manager only. No component is wired, and _targetType keeps its
        /// default value.
        /// </summary>
        public MenuCommandDescriptor(MenuManager pBindingMgr)
        {
            _bindingMgr = pBindingMgr;
            ParameterDescriptors = new DescritporCollection<ParameterDescriptor>();
            DependentCommandDescriptors = new DescritporCollection<CommandDescriptor>();
        }

        /// <summary>
        /// Stores the component with a None target and does not wire its Click event.
        /// </summary>
        public MenuCommandDescriptor(System.ComponentModel.Component pControl)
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
        /// Sets a None target with empty collections and no component or manager.
        /// </summary>
        public MenuCommandDescriptor()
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
      
        protected override void Command_Click(object sender, EventArgs e)
        {
            try
            {
                if (TargetType == eTargetType.Form)
                {
                    Assembly a = Assembly.GetEntryAssembly();
                    // The hosting form is used as the MDI parent below. It should be an MDI
                    // container.
                    Form bindingForm = this.BindingMgr.GetHostingForm();
                    string FormName = bindingForm.ToString();
                    FormName = FormName.Substring(0, FormName.IndexOf(","));
                    Type BindingFormClass = a.GetType(FormName);
                    Assembly targetAssembly = Assembly.GetEntryAssembly();
                    Type targetType = targetAssembly.GetType(PrimaryTarget);
                    object targetFormInstance = Common.CreateInstance(targetType);
                    Hashtable hashTable = new Hashtable();
                    // Keys use the position of the descriptor. A descriptor that is not function,
                    // control or hard-coded adds nothing, but the counter still advances. For
                    // example, [control, other, hard-coded] yields prm0 and prm2.
                    if (ParameterDescriptors.Count > 0)
                    {
                        int i = 0;
                        foreach (ParameterDescriptor pd in ParameterDescriptors)
                        {
                            if (pd.ParameterType == ParameterType.eFromFunction)
                            {
                                MethodInfo prmMethod = BindingFormClass.GetMethod(pd.ParameterValue.ToString());
                                string parameterValue = (string)prmMethod.Invoke(bindingForm, null);
                                hashTable.Add("prm" + i, parameterValue);
                            }
                            else if (pd.ParameterType == ParameterType.eFromControl)
                            {
                                hashTable.Add("prm" + i, Common.ReadFromControl(pd.Control, typeof(string)));
                            }
                            else if (pd.ParameterType == ParameterType.eHardCoded)
                            {
                                // Unlike the edit command, hard-coded values are resolved with
                                // access to the menu manager.
                                object parameterValue = Common.ResolveParameter(pd, this.BindingMgr);
                                hashTable.Add("prm" + i, parameterValue);
                            }
                            i++;
                        }
                    }
                    // A null PrimaryMethodDefinition passes the empty-string test. Substring then
                    // throws a NullReferenceException, which is shown in a message box.
                    if (this.AutoPopulate && TargetFormPersistence != null && PrimaryMethodDefinition != "")
                    {
                        //save the method sigmature

                        hashTable.Add("Method", PrimaryMethodDefinition.Substring(PrimaryMethodDefinition.IndexOf(" ", 2), PrimaryMethodDefinition.Length - PrimaryMethodDefinition.IndexOf(" ", 2)).TrimStart());
                    }
                    // Fill the hast table

                    PropertyInfo pInfo = targetType.GetProperty("HashTable");
                    if (pInfo != null)
                    {
                        pInfo.SetValue(targetFormInstance, hashTable, null);
                    }
                    // Re-enables every link before this command's own link is disabled again
                    // below.
                    this.BindingMgr.EnableAllLinks();
                    ClearMdiChildren(bindingForm);
                    // The new form fills the client area of the MdiClient. If the hosting form has
                    // no MdiClient, its bounds stay Rectangle.Empty.
                    Rectangle rc = Rectangle.Empty;
                    foreach (Control ctl in bindingForm.Controls)
                    {
                        if (ctl is MdiClient)
                        {
                            rc = ctl.ClientRectangle;
                        }
                    }
                    
                    ((Form)targetFormInstance).Bounds = rc;
                    ((Form)targetFormInstance).MdiParent = bindingForm;
                    this.BindingMgr.EnableAllLinks();
                    // A LinkLabel is disabled when PrimaryTarget, the full type name used with
                    // GetType, names the new form's type.
                    // The exact type check also excludes LinkLabel subclasses.
                    if (this.Control.GetType() == typeof(LinkLabel))
                    {
                        if (this.PrimaryTarget == ((Form)targetFormInstance).GetType().FullName)
                            ((LinkLabel)Control).Enabled=false;
                    }
                    
                    ((Form)targetFormInstance).Show();
                }
            }
            catch (ArgumentException)
            {
            }
            catch (Exception ex)
            {
                // Reflection's Invoke wraps errors from the invoked method in an outer exception.
                // Showing the inner message reports the method's own error.
                if (ex.InnerException != null)
                {
                    MessageBox.Show(ex.InnerException.Message);
                }
                else
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Set only by constructors. Command_Click uses it for the hosting form, for parameter
        /// resolution and to re-enable links.
        /// </summary>
        public MenuManager BindingMgr
        {
            get
            {
                return _bindingMgr;
            }
        }
        [Browsable(false)]
        public Control Container
        {
            get { return _container; }
            set { _container = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListControlItem ListControlItem
        {
            get { return _listItem; }
            set { _listItem = value; }
        }

    }
}
