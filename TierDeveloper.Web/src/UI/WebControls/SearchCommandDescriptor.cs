/*
 * Handles a click on a search form command by taking one of four routes chosen by TargetType:
 * clearing the form, redirecting to another page with collected values in the query string,
 * binding a persistence method's result to a list form, or storing that result as MethodOutput.
 * Values are gathered from ParameterDescriptors in order, from hard-coded text, public methods on
 * the page, form controls or, on the list route, a domain object filled from the form.
 * OnCommandExecuting is raised before the route runs and OnCommandExecuted after it, and then
 * dependent command descriptors are run. Any exception is handed to OnExceptionOccured.
 * FormControl must be a SearchFormManager, since SearchControl casts it.
 */
using System;
using System.Web.UI;
using System.Drawing.Design;
using System.Web.UI.WebControls;
using System.Reflection;
using TierDeveloper.Web.Utility;
using System.Collections;
using System.Collections.Generic;
using  System.ComponentModel;
namespace TierDeveloper.Web.UI.WebControls
{
    #region SearchCommandDescriptor 
    /// <summary>
    /// ParseChildren(true) makes inner markup elements set properties, so ListControlItem and
    /// PersistenceItem can be written as nested tags in the page.
    /// </summary>
    [ParseChildren(true)]
    [TypeConverter(typeof (ExpandableObjectConverter))]
    public class SearchCommandDescriptor : CommandDescriptor
    {
        public SearchCommandDescriptor()
        { 
            
        }
        /// <summary>
        /// Starts on the redirect route. A failure is rethrown as a plain Exception whose message
        /// is prefixed with "CommandDescriptor : ".
        /// </summary>
        public SearchCommandDescriptor(Control pControl)
        {
            try
            {
                this.TargetType = eTargetType.None;
            }
            catch (Exception ex)
            {
                throw new Exception("CommandDescriptor : " + ex.Message);
            }
        }
            
        #region Public Methods
           /// <summary>
           /// Each route builds an object array sized to the descriptor count and fills it in
           /// descriptor order. An index counts the filled positions. The rules for which
           /// descriptors advance the index differ between routes.
           /// </summary>
           internal override  void Command_Click(object sender, EventArgs e)
        {
            try
            {
                // Raised before every route, including ClearForm.
                SearchControl.OnCommandExecuting(sender, e);
                // check the target type
                if (this.TargetType == eTargetType.ClearForm )
                {
                    Common.ClearForm (SearchControl );
                }
                else if (this.TargetType == eTargetType.None ) // its a normal form posting
                {
                   
                       // The target page is PrimaryTarget plus ".aspx", so "Orders" becomes
                       // "Orders.aspx".
                       string queryString = PrimaryTarget;
                       queryString += ".aspx";
                       // On this route a control that is none of the six handled types advances no
                       // slot, so later values move up one position and get lower prmN numbers. A
                       // missing page method still keeps its slot.
                       object[] prms = new object[ParameterDescriptors.Count];
                       int index =0;
                       Type formType = FormControl.Parent.Page.GetType();
                        foreach (ParameterDescriptor pd in ParameterDescriptors)
                        {
                            if (pd.Type == ParameterType.eFromFunction)
                            {
                                // Looks up a public method on the page by name. If no such method
                                // exists, its slot stays null and later parameters keep their places.
                                MethodInfo method = formType.GetMethod(pd.Value);
                                if (method != null)
                                {
                                    // The method is invoked with no arguments, so it must be
                                    // parameterless. Its result is cast to string, and any other
                                    // return type throws into the outer catch.
                                    prms[index] = (string)method.Invoke(FormControl.Parent.Page, null);
                                }
                                index++;
                             }
                            else if (pd.Type == ParameterType.eHardCoded)
                            {
                                prms[index] = Common.ChangeType(pd.Value, Common.GetParamType(pd.DataType));
                                index++;
                            }
                            else
                            {
                                Control ctrl = FormControl.GetControl(pd.ControlName);
                                // Subclasses of these controls are matched too.
                                if (ctrl is TextBox)
                                {
                                    prms[index] = Common.ChangeType(((TextBox)ctrl).Text, Common.GetParamType(pd.DataType));
                                    index++;
                                }
                                else if (ctrl is Label)
                                {
                                    prms[index] = Common.ChangeType(((Label)ctrl).Text, Common.GetParamType(pd.DataType));
                                    index++;
                                }
                                else if (ctrl is CheckBox)
                                {
                                    prms[index] = Common.ChangeType(((CheckBox)ctrl).Checked, Common.GetParamType(pd.DataType));
                                    index++;
                                }
                                else if (ctrl is DropDownList)
                                {
                                    prms[index] = Common.ChangeType(((DropDownList)ctrl).SelectedValue, Common.GetParamType(pd.DataType));
                                    index++;
                                }
                                else if (ctrl is Calendar)
                                {
                                    // Calendar and TDDateTimePicker values are passed as short
                                    // date strings without ChangeType, so the descriptor's
                                    // DataType is not applied to them.
                                    prms[index] = ((Calendar)ctrl).SelectedDate.ToShortDateString();
                                    index++;
                                }
                                else if (ctrl is TDDateTimePicker)
                                {
                                    prms[index] = ((TDDateTimePicker)ctrl).SelectedDate.ToShortDateString();
                                    index++;
                                }
                            }
                        }
                        // if we are going to auto populate , then append the method (persistence) and object name (wrapper) to the query string
                     bool queryStringHasParams=false;
                     // Only the exact string "True" turns this on.
                     if (this.AutoPopulate == "True")
                        {
                            
                          // Takes PrimaryMethodDefinition from the first space found at or after
                          // index 2, trims it and removes all spaces. For "Collection FindByName
                          // (string name)", the space at index 10 gives
                          // "?Method=FindByName(stringname)". With no such space, IndexOf returns
                          // -1 and Substring throws into the outer catch.
                          string method = "?Method=" + this.PrimaryMethodDefinition.Substring(this.PrimaryMethodDefinition.IndexOf(" ",2  ), this.PrimaryMethodDefinition.Length - this.PrimaryMethodDefinition.IndexOf(" ",2)).TrimStart();
                          method = method.Replace(" ", "");
                          queryString += method;
                          string formPersistenceObject ="&PersistenceObject=" + this.TargetFormPersistence ;
                          queryString += formPersistenceObject ;                         
                          queryString = Common.FormatQueryString(queryString);
                          // Marks that the query string already holds a "?", so the first
                          // parameter is joined with "&".
                          queryStringHasParams=true;

                        }
                        // append the list of parameters to the query string
                        for (int i = 0; i < index ; i++)
                        {
                            // Without AutoPopulate and with the values 5 and "a b", the result is
                            // "Orders.aspx?prm0=5&prm1=a+b".
                            if (!queryStringHasParams && i == 0)
                            {
                                queryString += "?";
                            }
                            else
                            {
                                queryString += "&";
                            }
                            if (prms[i] == null)
                            {
                                // A null value adds only the separator with no name.
                            }
                            else if (prms[i].GetType() == typeof(System.DateTime)) // check for date type and display short date
                            {
                                // DateTime values are written as culture-dependent short dates and
                                // are not URL-encoded. Every other value goes through UrlEncode.
                                queryString += "prm" + i + "=" + ((DateTime)prms[i]).ToShortDateString();
                            }
                            else
                            {
                                queryString += "prm" + i + "=" + System.Web.HttpUtility.UrlEncode(prms[i].ToString());
                            }
                        }
                        try
                        {
                         // With endResponse set to false, the response is not ended, so
                         // OnCommandExecuted and the dependent commands still run after the
                         // redirect is issued.
                         FormControl.Parent.Page.Response.Redirect(queryString,false );
                        }
                        catch (Exception ex)
                        {
                            // A redirect failure is reported here, and processing then continues
                            // to OnCommandExecuted.
                            SearchControl.OnExceptionOccured(ex, e);

                        }
                }
                else if(this.TargetType == eTargetType.ListControl)
                {
                   Type wrapperClass = this.ListControlItem.DomainObjectType;
                   Type persistenceClass=    this.ListControlItem.PersistenceObjectType;
                    object[] prms = new object[ParameterDescriptors.Count];
                    int index=0;
                    IEnumerator<ParameterDescriptor> params1 = ParameterDescriptors.GetEnumerator();
                    Type formType = FormControl.Parent.Page.GetType();
                    while(params1.MoveNext())
                    {
                        ParameterDescriptor pd = (ParameterDescriptor) params1.Current;
                        
                        // A new domain object is created with its parameterless constructor and
                        // filled from the form's fields by ReadForm. The object itself becomes the
                        // parameter.
                        if (pd.Type == ParameterType.eFormPostBack)
                        {
                            object wrapperInstance = Activator.CreateInstance(this.ListControlItem.DomainObjectType);
                            ((SearchFormManager)FormControl).ReadForm(wrapperInstance);
                            prms[index] = wrapperInstance;
                            index++;
                         }
                        else if (pd.Type == ParameterType.eFromFunction)
                        {
                            MethodInfo method = formType.GetMethod(pd.Value);
                            if (method != null)
                            {
                                prms [index]  = (string)method.Invoke(FormControl.Parent.Page, null);
                             }
                            index++;
                        }
                      
                        else if (pd.Type == ParameterType.eHardCoded)
                        {
                            prms[index] = Common.ChangeType(pd.Value, Common.GetParamType(pd.DataType));
                            index++;
                        }

                        else
                        {
                            Control c = FormControl.GetControl(pd.ControlName);
                            if (c is TextBox)
                            {
                                prms[index] = Common.ChangeType(((TextBox)c).Text, Common.GetParamType(pd.DataType));
                            }
                            else if (c is Label)
                            {
                                prms[index] = Common.ChangeType(((Label)c).Text, Common.GetParamType(pd.DataType));
                            }
                            else if (c is CheckBox)
                            {
                                prms[index] = Common.ChangeType(((CheckBox)c).Checked, Common.GetParamType(pd.DataType));
                            }
                            else if (c is DropDownList)
                            {
                                prms[index] = Common.ChangeType(((DropDownList)c).SelectedValue, Common.GetParamType(pd.DataType));
                            }
                            // Here the index advances for every control descriptor, even when the
                            // control is none of the four handled types. The slot then stays null
                            // and later values keep their positions. Calendar and TDDateTimePicker
                            // are not read on this route.
                            index++;
                        }
                    }
                   object wrapperInstance2 = Common.CreateInstance(persistenceClass);
                   string method2 = Common.GetMethodName(this.PrimaryMethodDefinition);
                   // The method is picked by name and the collected values. The slot of a
                   // descriptor whose control is missing is passed as null.
                   MethodInfo m = Common.GetMethod(persistenceClass, method2, prms); 
                    // The method runs on a fresh persistence object. Its return value becomes the
                    // DataSource of the ListFormManager found under SearchControl by
                    // FormListControlID.
                    object result = m.Invoke(wrapperInstance2, prms);
                    ((ListFormManager)SearchControl.GetControl(this.ListControlItem.FormListControlID)).DataSource = result;      
                
                }
                else if (this.TargetType == eTargetType.PersistenceMethod)
                {
              
                   
                    Type persistenceClass = this.PersistenceItem.PersistenceObjectType;
                    object[] prms = new object[ParameterDescriptors.Count];
                    int index = 0;
                    IEnumerator<ParameterDescriptor> params1 = ParameterDescriptors.GetEnumerator();
                    Type formType = FormControl.Parent.Page.GetType();
                    
                    while (params1.MoveNext()) // collect the parameters from the list
                    {
                        ParameterDescriptor pd = (ParameterDescriptor)params1.Current;
                        // This route has no eFormPostBack case, so such a descriptor falls to the
                        // control branch and is looked up by its ControlName.
                        if (pd.Type == ParameterType.eHardCoded)
                        {
                            prms[index] = Common.ChangeType(pd.Value, Common.GetParamType(pd.DataType));
                            index++;
                        }
                        else if (pd.Type == ParameterType.eFromFunction)
                        {
                            MethodInfo method = formType.GetMethod(pd.Value);
                            if (method != null)
                            {
                               
                                prms[index] = (string)method.Invoke(FormControl.Parent.Page, null);
                            }
                            index++;
                        }
                       
                        else
                        {
                            // Failures while reading a control are swallowed here, so that
                            // descriptor simply adds no value, keeps its place, and the method
                            // runs with the rest.
                            try {
                                Control c = FormControl.GetControl(pd.ControlName);
                                if (c is TextBox)
                                {
                                    prms[index] = Common.ChangeType(((TextBox)c).Text, Common.GetParamType(pd.DataType));
                                }
                                else if (c is Label)
                                {
                                    prms[index] = Common.ChangeType(((Label)c).Text, Common.GetParamType(pd.DataType));
                                }
                                else if (c is CheckBox)
                                {
                                    prms[index] = Common.ChangeType(((CheckBox)c).Checked, Common.GetParamType(pd.DataType));
                                }
                                else if (c is DropDownList)
                                {
                                    prms[index] = Common.ChangeType(((DropDownList)c).SelectedValue, Common.GetParamType(pd.DataType));
                                }
                            }
                            catch
                            {
                            }
                            index++;
                        }
                    }               
                    object wrapperInstance = Common.CreateInstance(persistenceClass);
                    string method2 = Common.GetMethodName(this.PrimaryMethodDefinition);
                    MethodInfo m = Common.GetMethod(persistenceClass, method2, prms);
                    // The result is kept on the search control so that handlers of
                    // OnCommandExecuted can read it.
                    SearchControl.MethodOutput =  m.Invoke(wrapperInstance, prms);
                }
                // An exception on any route, other than a redirect failure, skips this event and
                // the dependent commands.
                SearchControl.OnCommandExecuted(sender, e);
                // Each dependent is cast to SearchCommandDescriptor, and any other kind throws
                // into the outer catch. One whose ControlName matches this descriptor's is
                // skipped, which stops it from calling itself directly. The descriptor actually
                // run is looked up again by ControlName under SearchControl.Parent. It receives
                // the control found there as sender and EventArgs.Empty.
                if (this.DependentCommandDescriptors!=null )
                {
                    foreach (CommandDescriptor command in this.DependentCommandDescriptors)
                    {
                        if (((SearchCommandDescriptor )command).ControlName  != this.ControlName)
                        {
                            CommandDescriptor cmd = Common.GetCommandDescriptor(((SearchCommandDescriptor )command).ControlName, SearchControl.Parent);
                            if (cmd != null)
                            {
                                cmd.Command_Click(Common.GetControl(SearchControl.Parent , ((SearchCommandDescriptor )command).ControlName), EventArgs.Empty);
                            }
                        }
                    }
                }
            }
            catch( Exception ex)
            {
               // This catch also covers the dependent commands, so the first failure stops the
               // remaining dependents.
               SearchControl.OnExceptionOccured(ex, e);
            }
           
        }
        #endregion
        #region properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public  SearchFormManager SearchControl
        {
            // Throws InvalidCastException if FormControl is not a SearchFormManager.
            get { return (SearchFormManager)FormControl; }
        }
        /// <summary>
        /// Used only by the ListControl route. It supplies the domain and persistence types and the
        /// FormListControlID of the list to bind, and it is written as an inner tag in markup.
        /// </summary>
        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(  DesignerSerializationVisibility.Content)]
        public ListControlItem ListControlItem
        {
            get
            {
                return _listItem;
            }
            set
            {
                _listItem = value;
            }
        }
        /// <summary>
        /// Used only by the PersistenceMethod route, which takes its PersistenceObjectType from it.
        /// </summary>
        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BulkControlItem PersistenceItem
        {
            get
            {
                return _persistenceItem;
            }
            set
            {
                _persistenceItem = value;
            }
        }
        #endregion
        #region private variables
        ListControlItem _listItem;
        BulkControlItem _persistenceItem;
        #endregion 

    }
    #endregion
}
