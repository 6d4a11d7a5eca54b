/*
 * Search-form variant that fills bound controls from a domain object and reads them back into one,
 * but holds the data source only in a field for the current request. ValidateControls prunes
 * descriptors whose controls are missing and also checks each command that targets a list control,
 * dropping its list item when the referenced ListFormManager or its grid cannot be found.
 * MethodOutput is a plain holder that other code can set and read.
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
    [
    ToolboxData("<{0}:SearchFormManager runat=server></{0}:SearchFormManager>"),
    DefaultProperty("FieldDescriptors"),
    PersistChildren(false),
    ParseChildren(true),
    Designer(typeof(SearchFormManagerDesigner)),
    AspNetHostingPermission(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal),
    AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal),
    Category("TierDeveloper Web Controls")
    ]
    public class SearchFormManager : FormManager
    {
        private Object _dataSource;
        private Object _methodOutput;

        /// <summary>
        /// Write-only: assigning repopulates at once, and the value is not kept across postbacks.
        /// </summary>
        public Object DataSource 
        {
            set 
            {
                _dataSource = value;
                PopulateForm();
            }
        }

        /// <summary>
        /// Hidden from the designer and serialization; the field is its only storage.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public Object MethodOutput
        {
            get
            {
                return _methodOutput;
            }
            set
            {
                _methodOutput = value;
            }
        }

        /// <summary>
        /// Check for existence of controls added from the back end. 
        /// </summary>
        protected override void ValidateControls()
        {
            //validate fielddescrpitors
            int i = FieldDescriptors.Count - 1;
            // Reverse order keeps the indices still to be visited stable while descriptors are
            // removed.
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
                    fd.ControlType = cntrl.GetType();
                }

            }

            //validate command descriptors
            i = CommandDescriptors.Count - 1;
            // Every command entry is cast to SearchCommandDescriptor, so this form expects only
            // that descriptor type.
            for (int j = i; j >= 0; j--)
            {
                SearchCommandDescriptor cmndDesc = (SearchCommandDescriptor)CommandDescriptors[j];
                if (cmndDesc.TargetType == eTargetType.ListControl)
                {
                    // When the list form or its grid cannot be found, the list item is cleared.
                    ListFormManager frm = (ListFormManager)GetControl(cmndDesc.ListControlItem.FormListControlID);
                    // The grid is found by the list form's TargetGrid ID inside that list form.
                    GridView dg = frm == null ? null : (GridView)frm.GetControl(frm.TargetGrid);

                    if (dg == null)
                    {
                        // The command stays in the list but without a list target.
                        cmndDesc.ListControlItem = null;
                    }
                }
            }

            // Base validation runs on the pruned lists.
            base.ValidateControls();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Routes the base data hook through DataSource, so the form is repopulated from the new
        /// object.
        /// </summary>
        protected override void PopulateDataSource(object objDataSource)
        {
            DataSource = objDataSource;
        }

        internal void PopulateForm()
        {
            try
            {
                // Clearing first means a null data source leaves the controls empty.
                Common.ClearForm(this);

                object oSource = _dataSource;

                if (oSource == null)
                {
                    return;
                }

                IEnumerator customFieldEnum = FieldDescriptors.GetEnumerator();

                // Property names are resolved on DomainObjectType, so the source must expose them
                // under the same names.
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
                     
                        // A missing property or control makes this throw; the rethrow stops the
                        // loop, leaving later fields cleared.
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
                // Failures reach the form's exception event instead of the page.
                OnExceptionOccured(ex, EventArgs.Empty);
            }

        }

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

                    // Converts the control's value to the property's type before writing it into
                    // objInfo.
                    objFieldValue = Common.ReadFormControl(cntrlFld, piCustField.PropertyType);

                    piCustField.SetValue(objInfo, objFieldValue, null);
                }
                catch (Exception ex)
                {
                    // Reported per field; the loop moves on to the next descriptor.
                    OnExceptionOccured(ex, EventArgs.Empty);
                }
            }
        }

    }
}
