/*
 * Shows the properties of a domain object in the form's bound controls and copies control values
 * back into a domain object, with the shown object stored in the session under the control ID plus
 * "DS". Each FieldDescriptor pairs a property name on DomainObjectType with a control name, and
 * ValidateControls drops descriptors whose control cannot be found. ReadOnlyCommandDescriptor
 * handles command clicks: it clears the form, redirects to a page with parameters in the query
 * string, or builds arguments, invokes a persistence method by reflection and shows the first
 * argument as the new data source. After an action it runs the dependent commands, and exceptions
 * go to OnExceptionOccured.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using TierDeveloper.Web.UI.WebControls.Designer;
using TierDeveloper.Web.Utility;

namespace TierDeveloper.Web.UI.WebControls
{
    /// <summary>
    /// Read-only form whose data source is kept in the user's session so it survives postbacks.
    /// </summary>
    [
    ToolboxData("<{0}:ReadOnlyFormManager runat=server></{0}:ReadOnlyFormManager>"),
    DefaultProperty("FieldDescriptors"),
    PersistChildren(false),
    ParseChildren(true),
    Designer(typeof(ReadOnlyFormManagerDesigner)),
    AspNetHostingPermission(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal),
    AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal),
    Category("TierDeveloper Web Controls")
    ]
    public class ReadOnlyFormManager : FormManager
    {
        private Object _dataSource;

        public Object DataSource 
        {
            get
            {
                // The getter always reloads from the session and overwrites the field, so the stored
                // value wins over one that was only set directly.
                _dataSource = Page.Session[ID + "DS"];
                return _dataSource;  
            }
            set 
            {
                // A null assignment clears the form and removes the stored entry.
                if (value != null)
                {
                    // The entry is kept in the user's session, keyed by control ID.
                    Page.Session[ID+"DS"] = value;
                }
                else
                {
                    Page.Session.Remove(ID+"DS");
                }


                // PopulateForm reads this field, not the getter, so the form shows the value just
                // assigned.
                _dataSource = value;
                PopulateForm();
            }
        }

        /// <summary>
        /// Check for existence of controls added from the back end. 
        /// </summary>
        protected override void ValidateControls()
        {
            //validate fielddescrpitors
            int i = FieldDescriptors.Count - 1;
            // Walks backwards so removing a descriptor does not shift the indices still to be
            // visited; with three descriptors, removing index 2 leaves 0 and 1 where they were.
            for (int j = i; j >= 0; j--)
            {
                FieldDescriptor fd = FieldDescriptors[j];

                Control cntrl = new Control();
                
                cntrl = GetControl(fd.ControlName);
                
                if (cntrl == null)
                {
                    FieldDescriptors.Remove(fd);
                }
                else
                {
                    // Records the found control's runtime type on the descriptor.
                    fd.ControlType = cntrl.GetType();
                }

            }

            // Runs after pruning, so the base class sees only descriptors whose controls exist.
            base.ValidateControls();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Routes the base class's data hook through the DataSource setter, so the value is stored
        /// in the session and the form is repopulated.
        /// </summary>
        protected override void PopulateDataSource(object objDataSource)
        {
            DataSource = objDataSource;
        }

        internal void PopulateForm()
        {
            try
            {
                // Clearing first means a null source leaves every bound control empty.
                Common.ClearForm(this);

                object oSource = _dataSource;

                if (oSource == null)
                {
                    return;
                }

                IEnumerator customFieldEnum = FieldDescriptors.GetEnumerator();

                // Properties are looked up on DomainObjectType, not on the source's runtime type,
                // so the source must expose the same property names.
                Type oSourceType = DomainObjectType;

                while (customFieldEnum.MoveNext())
                {
                    FieldDescriptor fd = (FieldDescriptor)customFieldEnum.Current;

                    //look for custom field
                    PropertyInfo piCustField = oSourceType.GetProperty(fd.Field);

                    //if null then just bail
                    try
                    {
                        //find the control
                        Control cntrlFld = GetControl(fd.ControlName);

                        //set the control value with the custom field field
                        object objFieldValue = piCustField.GetValue(oSource, null);
                     
                        // A property name missing on the type leaves piCustField null, so GetValue
                        // throws; the rethrow ends the loop and the remaining fields stay cleared.
                        Common.PopulateFormControl(cntrlFld, objFieldValue);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures, including type and property lookups, are raised through the form's
                // exception event instead of propagating to the page.
                OnExceptionOccured(ex, EventArgs.Empty);
            }

            
        }

        /// <summary>
        /// Reverse of PopulateForm: each control's value is converted by ReadFormControl to the
        /// property's type and written into objInfo.
        /// </summary>
        internal void ReadForm(Object objInfo)
        {
            
            IEnumerator customFieldEnum = FieldDescriptors.GetEnumerator();

            Type oSourceType = DomainObjectType;

            while (customFieldEnum.MoveNext())
            {
                FieldDescriptor fd = (FieldDescriptor)customFieldEnum.Current;

                //look for custom field
                
                PropertyInfo piCustField = oSourceType.GetProperty(fd.Field);

                //if null then just bail
                try
                {
                //set the control value with the custom field field
                    Object objFieldValue;
                    
                    //find the control by id
                    Control cntrlFld = GetControl(fd.ControlName);

                    objFieldValue = Common.ReadFormControl(cntrlFld, piCustField.PropertyType);
                    
                    piCustField.SetValue(objInfo, objFieldValue, null);
                }
                catch(Exception ex)
                {
                    // Errors are reported per field and the loop goes on, so one bad control does
                    // not stop the other properties from being filled.
                    OnExceptionOccured(ex, EventArgs.Empty);
                }
            }
        }

    }

    [ParseChildren(true),
    TypeConverter(typeof(ExpandableObjectConverter))]
    public class ReadOnlyCommandDescriptor : CommandDescriptor
    {
        public ReadOnlyCommandDescriptor()
        {
        }

        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public ReadOnlyFormManager ReadOnlyControl
        {
            get
            {
                // FormControl must be a ReadOnlyFormManager for this cast to succeed.
                return (ReadOnlyFormManager)FormControl;
            }
        }

        public ReadOnlyCommandDescriptor(Control pControl)
        {
            try
            {
                // A descriptor built this way has no target until TargetType is assigned.
                this.TargetType = eTargetType.None;
            }
            catch (Exception ex)
            {
                throw new Exception("CommandDescriptor : " + ex.Message);
            }
        }

        internal override void Command_Click(Object sender, EventArgs e)
        {
            try
            {

                // Raised before any action, so handlers see the form as it was before clearing,
                // redirecting or invoking.
                ReadOnlyControl.OnCommandExecuting(sender, e);

                if (TargetType == eTargetType.ClearForm)
                {
                    Common.ClearForm(ReadOnlyControl);
                }
                else if (TargetType == eTargetType.Url)
                {
                    // Example: PrimaryTarget "Orders" gives "Orders.aspx", relative to the current
                    // request.
                    string url = PrimaryTarget + ".aspx";
                    object[] oParams = new object[ParameterDescriptors.Count];
                    
                    int i = 0;

                    IEnumerator paramDescEnum = ParameterDescriptors.GetEnumerator();

                    while (paramDescEnum.MoveNext())
                    {
                        ParameterDescriptor pd = (ParameterDescriptor)paramDescEnum.Current;

                        if (pd.Type == ParameterType.eHardCoded)
                        {
                            // Hard-coded values are resolved and then converted to the declared
                            // parameter type.
                            object objValue = Common.ResolveParameter(pd);

                            oParams[i++] = Common.ChangeType(objValue, Common.GetParamType(pd.DataType));
                        }
                        else
                        {
                            Control cntrl = FormControl.GetControl(pd.ControlName);

                            // Subclasses of these controls are matched too; unmatched controls
                            // add nothing and i does not advance.
                            if (cntrl is TextBox)
                            {
                                oParams[i++] = Common.ChangeType(((TextBox)cntrl).Text, Common.GetParamType(pd.DataType));
                            }
                            else if (cntrl is Label)
                            {
                                oParams[i++] = Common.ChangeType(((Label)cntrl).Text, Common.GetParamType(pd.DataType));
                            }
                            else if (cntrl is CheckBox)
                            {
                                oParams[i++] = Common.ChangeType(((CheckBox)cntrl).Checked, Common.GetParamType(pd.DataType));
                            }
                            else if (cntrl is DropDownList)
                            {
                                oParams[i++] = Common.ChangeType(((DropDownList)cntrl).SelectedValue, Common.GetParamType(pd.DataType));
                            }
                            else if (cntrl is Calendar)
                            {
                                // Dates from calendars are passed as short date strings without
                                // ChangeType, so they reach the query string as text.
                                oParams[i++] = ((Calendar)cntrl).SelectedDate.ToShortDateString();
                            }
                            else if (cntrl is TDDateTimePicker)
                            {
                                oParams[i++] = ((TDDateTimePicker)cntrl).SelectedDate.ToShortDateString();
                            }
                            
                        }
                    }

                    bool autoPopulate = false;

                    // Only the exact string "True" turns on the Method entry.
                    if (AutoPopulate == "True")
                    {
                        // Keeps the definition from the first space at or after index 2 onward,
                        // trimmed; "void Load(int id)" gives "Load(int id)", and FormatQueryString
                        // is then applied to the whole URL.
                        url = url + "?Method=" + this.PrimaryMethodDefinition.Substring(PrimaryMethodDefinition.IndexOf(" ", 2), PrimaryMethodDefinition.Length - PrimaryMethodDefinition.IndexOf(" ", 2)).TrimStart(null);
                        url = Common.FormatQueryString(url);
                        autoPopulate = true;
                    }

                    // Only the i filled slots are written, named prm0, prm1 and so on by position;
                    // values 5 and "a b" without Method give "Orders.aspx?prm0=5&prm1=a+b".
                    for(int j = 0; j < i; j ++)
                    {

                        // The first parameter opens the query string with "?" unless the Method
                        // entry already did.
                        if ((autoPopulate == false) && (j == 0))
                        {
                            url = url + "?";
                        }
                        else
                        {
                            url = url + "&";
                        }

                        if (oParams[j].GetType() == typeof(DateTime))
                        {
                            url = url + "prm" + j + "=" + ((DateTime)oParams[j]).ToShortDateString();
                        }
                        else
                        {
                            // UrlEncode escapes the value, turning spaces into "+".
                            url = url + "prm" + j + "=" + HttpUtility.UrlEncode(oParams[j].ToString());
                        }
                    }
                    // Passing false does not end the response, so OnCommandExecuted and the
                    // dependent commands below still run after the redirect is set.
                    FormControl.Parent.Page.Response.Redirect(url, false);
                }
               
               else
                {
                    //instantiate the DomainObject
                    Type oDomainObject = ReadOnlyControl.DomainObjectType;
                    Type oPersistenceObject = ReadOnlyControl.PersistenceObjectType;
                    
                    object[] oParams = new object[ParameterDescriptors.Count];
                    int i = 0;
                        
                    IEnumerator paramDescEnum = ParameterDescriptors.GetEnumerator();
                    Type ParentPageType = FormControl.Parent.Page.GetType();
                    
                    while (paramDescEnum.MoveNext())
                    {
                        ParameterDescriptor pd = (ParameterDescriptor)paramDescEnum.Current;
                        if (pd.Type == ParameterType.eCurrentObject)
                        {
                            // A new domain object, made with its parameterless constructor, is
                            // filled from the form's controls and passed as this argument.
                            object oSrc = Activator.CreateInstance(oDomainObject);
                            ReadOnlyControl.ReadForm(oSrc);
                            oParams[i++] = oSrc;
                        }
                        else if (pd.Type == ParameterType.eHardCoded)
                        {
                            object objValue = Common.ResolveParameter(pd);

                            oParams[i++] = Common.ChangeType(objValue, Common.GetParamType(pd.DataType));
                        }
                        else if (pd.Type == ParameterType.eFromFunction)
                        {
                            // Looks up a public method by name on the page's runtime type and
                            // calls it on the page with no arguments.
                            MethodInfo oMI = ParentPageType.GetMethod(pd.Value);

                            // A missing page method passes null in its position, so the ones
                            // after it keep their places.
                            if (oMI != null)
                            {
                                object oVal = oMI.Invoke(FormControl.Parent.Page, null);
                                oParams[i++] = Common.ChangeType(oVal, Common.GetParamType(pd.DataType));
                            }
                            else
                            {
                                oParams[i++] = null;
                            }
                        }
                        else 
                        {
                            Control cntrl = FormControl.GetControl(pd.ControlName);

                            // In this branch only these four control kinds supply a value; any
                            // other control fills no slot and i does not advance.
                            if (cntrl is TextBox)
                            {
                                oParams[i++] = Common.ChangeType(((TextBox)cntrl).Text, Common.GetParamType(pd.DataType));
                            }
                            else if (cntrl is Label)
                            {
                                oParams[i++] = Common.ChangeType(((Label)cntrl).Text, Common.GetParamType(pd.DataType));
                            }
                            else if (cntrl is CheckBox)
                            {
                                oParams[i++] = Common.ChangeType(((CheckBox)cntrl).Checked, Common.GetParamType(pd.DataType));
                            }
                            else if (cntrl is DropDownList)
                            {
                                oParams[i++] = Common.ChangeType(((DropDownList)cntrl).SelectedValue, Common.GetParamType(pd.DataType));
                            }
                        }
                    }

                    //Do the Action
                    object oExec = Common.CreateInstance(oPersistenceObject);
                    // The method is chosen by its name and by the built arguments.
                    string methodName = Common.GetMethodName(PrimaryMethodDefinition);
                    
                    MethodInfo mi = Common.GetMethod(oPersistenceObject, methodName, oParams);
                        
                    mi.Invoke(oExec, oParams);

                    // After the call, the object in the first slot becomes the data source, so a
                    // method that fills its first argument has that result shown; with no
                    // parameter descriptors this index throws and the catch below reports it.
                    ReadOnlyControl.DataSource = (object)oParams[0];
                }

                // Raised only when the action above finished without throwing.
                ReadOnlyControl.OnCommandExecuted(sender, e);

                if (DependentCommandDescriptors != null)
                {
                    foreach (CommandDescriptor cmndDesc in DependentCommandDescriptors)
                    {
                        // Skips a dependent entry that names this descriptor's own control, so a
                        // command does not run itself again directly.
                        if (((ReadOnlyCommandDescriptor)cmndDesc).ControlName != ControlName)
                        {
                            // The live descriptor is found by control name under the form's parent
                            // and clicked with that control as sender, so it raises its own
                            // executing and executed events.
                            CommandDescriptor cmdDesc = TierDeveloper.Web.Utility.Common.GetCommandDescriptor(((ReadOnlyCommandDescriptor)cmndDesc).ControlName, ReadOnlyControl.Parent);

                            if (cmdDesc != null)
                            {
                                cmdDesc.Command_Click(TierDeveloper.Web.Utility.Common.GetControl(ReadOnlyControl.Parent, ((ReadOnlyCommandDescriptor)cmndDesc).ControlName), EventArgs.Empty);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure here, including one from a dependent command, is reported through
                // the form with the original event args.
                ReadOnlyControl.OnExceptionOccured(ex, e);
            }
        }
    }
}
