/*
 * Runs a list form that binds a GridView, named by TargetGrid, to a list kept in session state. It
 * switches command buttons on and off according to the row selected in that grid. Each request,
 * OnLoad hooks the grid's select, sort and page events. Sorting and paging re-read the stored
 * DataSource and rebind the grid. CreateQueryString builds a navigation URL from a command's
 * parameters, which can come from fixed values, text boxes or cells of the selected row.
 * PopulateForm and ReadForm use reflection to copy values between the properties of a domain
 * object and the controls listed in FieldDescriptors.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.ComponentModel;
using System.Collections;
using System.Reflection;
using System.Data;
using TierDeveloper.Web.Utility;
using System.Security.Permissions;
using System.Web;

namespace TierDeveloper.Web.UI.WebControls
{
    [ToolboxData("<{0}:ListFormManager runat=server></{0}:ListFormManager>")]
    [ParseChildren(true), PersistChildren(false)]
    [DefaultProperty("FieldDescriptors")]
    [Designer(typeof(TierDeveloper.Web.UI.WebControls.Designer.ListFormManagerDesigner))]
    [Category("TierDeveloper Web Controls")]
    [AspNetHostingPermission(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal), AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    public class ListFormManager : FormManager
    {
        #region Fields

        private string _targetGrid;

        #endregion  // Fields

        #region Properties

        /// <summary>
        /// ID of the GridView that this manager drives. Every grid lookup resolves it through the
        /// inherited GetControl(string), so it must name a GridView reachable from that lookup.
        /// </summary>
        public string TargetGrid
        {
            get { return _targetGrid; }
            set { _targetGrid = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public object DataSource
        {
            // The data source is kept in session state under the page path and the control ID plus
            // "DS", so each session and page has its own entry.
            get { return Page.Session[Page.Request.Path + ID + "DS"]; }
            set
            {
                // Assigning null rebinds the grid and removes the previously stored list, so
                // DataSource then returns null.
                if (value != null)
                    Page.Session[Page.Request.Path + ID + "DS"] = value;
                else
                    Page.Session.Remove(Page.Request.Path + ID + "DS");
                GridView gv = (GridView)GetControl(TargetGrid);
                gv.AutoGenerateColumns = false;
                gv.DataSource = value;
                gv.DataBind();
                gv.SelectedIndex = -1;
            }
        }

        private string GridViewSortDirection
        {
            // Kept in ViewState so the last sort direction survives postbacks. It reads "ASC"
            // until a direction has been stored.
            get { if (ViewState["SortDirection"] == null) return "ASC"; else return ViewState["SortDirection"] as string; }
            set { ViewState["SortDirection"] = value; }
        }

        /// <summary>
        /// Flips the stored direction and returns the new value, so sort directions alternate
        /// between clicks. The first call sees the default "ASC", stores "DESC" and returns it, so
        /// the first sort is descending. Any other stored value is returned unchanged.
        /// </summary>
        private string GetSortDirection()
        {
            switch (GridViewSortDirection)
            {
                case "ASC":
                    GridViewSortDirection = "DESC";
                    break;
                case "DESC":
                    GridViewSortDirection = "ASC";
                    break;
            }
            return GridViewSortDirection;
        }

        #endregion  // Properties

        #region Overridables

        protected override void ValidateControls()
        {
            // The loop runs backwards because descriptors are removed from FieldDescriptors inside
            // it. A forward loop would skip the entry after each one it removes.
            int count = this.FieldDescriptors.Count - 1;
            GridView gv = (GridView)GetControl(_targetGrid);
            for (int i = count; i >= 0; i--)
            {
                FieldDescriptor fd = ((FieldDescriptor)FieldDescriptors[i]);
                DataControlField dcf = GetControl(gv, fd.ControlName);
                // A field descriptor with no matching BoundField column in the grid is dropped
                // before the base validation runs.
                if (dcf == null)
                    FieldDescriptors.Remove(fd);
            }
            base.ValidateControls();
        }

        /// <summary>
        /// Returns the first column whose exact type is BoundField and whose DataField equals id,
        /// or null if none does. Types derived from BoundField fail the exact-type test and are
        /// never matched.
        /// </summary>
        public DataControlField GetControl(GridView gridView, string id)
        {
            for (int i = 0; i < gridView.Columns.Count; i++)
            {
                DataControlField dcf;
                dcf = gridView.Columns[i];
                    if (dcf.GetType() == (typeof(BoundField)))
                    {
                        if (((BoundField)dcf).DataField == id )
                            return dcf;
                    }
            }
            return null;	
        }

        #endregion  // Overridables

        #region Events Implementation

        protected override void OnLoad(EventArgs e)
        {
            GridView gridView;

            gridView = (GridView)GetControl(_targetGrid);
            if (gridView == null) return;
                    
            // Event handlers are not kept between requests, so they are attached again on every
            // load.
            gridView.SelectedIndexChanged += new EventHandler(TargetGrid_SelectedIndexChanged);
            gridView.Sorting += new GridViewSortEventHandler(TargetGrid_Sorting);
            gridView.PageIndexChanging += new GridViewPageEventHandler(TargetGrid_PageIndexChanging);
            // Commands that take a parameter from a list column start out disabled.
            // TargetGrid_SelectedIndexChanged enables them once a row is selected. Only controls
            // whose exact type is LinkButton or Button are changed.
            foreach (CommandDescriptor lcd in this.CommandDescriptors)
            {
                if (Common.ContainListColumnParameter(lcd.ParameterDescriptors))
                {
                    if (GetControl(lcd.ControlName).GetType() == typeof(LinkButton))
                    {
                        LinkButton lb = (LinkButton)(GetControl(lcd.ControlName));
                        lb.Enabled = false;
                    }
                    else if (GetControl(lcd.ControlName).GetType() == typeof(Button))
                    {
                        Button lb = (Button)(GetControl(lcd.ControlName));
                        lb.Enabled = false;
                    }
                }
            }
            base.OnLoad(e);
        }

        protected void TargetGrid_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With a selected row, the commands that take a row parameter are enabled. Without
            // one, the same commands are disabled.
            if (((GridView)GetControl(_targetGrid)).SelectedRow != null)
            {
                foreach (CommandDescriptor lcd in this.CommandDescriptors)
                {
                    if ((lcd.ParameterDescriptors.Count > 0) && Common.ContainListColumnParameter(lcd.ParameterDescriptors))
                    {
                        if (GetControl(lcd.ControlName).GetType() == typeof(LinkButton))
                        {
                            LinkButton lb = (LinkButton)(GetControl(lcd.ControlName));
                            lb.Enabled = true;
                        }
                        else if (GetControl(lcd.ControlName).GetType() == typeof(Button))
                        {
                            Button lb = (Button)(GetControl(lcd.ControlName));
                            lb.Enabled = true;
                        }
                    }
                }
            }
            else
            {
                foreach (CommandDescriptor lcd in this.CommandDescriptors)
                {
                    if ((lcd.ParameterDescriptors.Count > 0) && Common.ContainListColumnParameter(lcd.ParameterDescriptors) && lcd.ParameterDescriptors.Count > 0)
                    {
                        if (GetControl(lcd.ControlName).GetType() == typeof(LinkButton))
                        {
                            LinkButton lb = (LinkButton)(GetControl(lcd.ControlName));
                            lb.Enabled = false;
                        }
                        else if (GetControl(lcd.ControlName).GetType() == typeof(Button))
                        {
                            Button lb = (Button)(GetControl(lcd.ControlName));
                            lb.Enabled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true at the first parameter of type eListControl. If the command has no
        /// parameters, it returns false.
        /// </summary>
        private bool TakesParamFromListControl(CommandDescriptor cd)
        {
            IEnumerator lpd = cd.ParameterDescriptors.GetEnumerator();
            while (lpd.MoveNext())
            {
                ParameterDescriptor pd = ((ParameterDescriptor)lpd.Current);
                if (pd.Type == ParameterType.eListControl)
                    return true ;
            }
            return false;
        }

        internal string CreateQueryString(CommandDescriptor cd)
        {
            string navTarget = cd.PrimaryTarget + ".aspx";
            // prms is sized to the parameter count, but paramIndex counts only the slots actually
            // filled. A list-control parameter with no matching column or cell adds nothing, so
            // the later parameters take lower prm numbers.
            object[] prms = new object[cd.ParameterDescriptors.Count];
            int paramIndex = 0;
            IEnumerator lpd = cd.ParameterDescriptors.GetEnumerator();
            while (lpd.MoveNext())
            {
                ParameterDescriptor pd = ((ParameterDescriptor)lpd.Current);
                if (pd.Type == ParameterType.eHardCoded)
                {
                    object parameter = Common.ResolveParameter(pd);
                    prms[paramIndex++] = Common.ChangeType( parameter , Common.GetParamType(pd.DataType) );
                }
                else if (pd.Type == ParameterType.eListControl)
                {
                    GridView GridView = ((GridView)GetControl(TargetGrid));
                    // Finds the grid column bound to the parameter's field. The value is then read
                    // from the selected row's cell whose ContainingField is that column, and the
                    // loop stops at the first match.
                    BoundField contDcf = ((BoundField)GetControl(GridView, pd.ControlName));
                    if (contDcf != null)
                    {
                        foreach (TableCell cell in GridView.SelectedRow.Cells)
                        {
                            DataControlFieldCell dcf;
                            dcf = (DataControlFieldCell)cell;
                           if (dcf.ContainingField == contDcf)
                            {
                                if (pd.DataType == "DateTime")
                                {
                                    // The cell text is parsed as a date and stored back as a short
                                    // date string, so the final loop sees a string, not a
                                    // DateTime.
                                    prms[paramIndex++] = Convert.ToDateTime(dcf.Text).ToShortDateString();
                                    break;
                                }
                                else
                                {
                                    prms[paramIndex++] = dcf.Text;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                    prms[paramIndex++] = Common.ChangeType(((TextBox)GetControl(pd.ControlName)).Text, Common.GetParamType(pd.DataType));
            }

            bool bMethSig = false;            
            if (cd.AutoPopulate == "True")
            {
                // The method name is taken from the first space at index 2 or later. For "Foo
                // Bar(x)", the space at index 3 gives " Bar(x)", and TrimStart with an empty array
                // strips the leading whitespace, which leaves "Bar(x)".
                int spaceIndex = cd.PrimaryMethodDefinition.IndexOf(" ", 2);
                string strClassMeth = cd.PrimaryMethodDefinition.Substring(spaceIndex, cd.PrimaryMethodDefinition.Length - spaceIndex).TrimStart(new char[] { });
                navTarget = navTarget + "?Method=" + strClassMeth;
                navTarget = Common.FormatQueryString(navTarget);
                // Once "?Method=" is in the URL, every parameter must be joined with "&".
                bMethSig = true;
            }
            
            // Parameters are numbered by their position among the filled slots. With two values 5
            // and "a b" and no auto-populate, a primary target of "Edit" gives
            // "Edit.aspx?prm0=5&prm1=a+b", since UrlEncode turns the space into "+".
            for (int i = 0; i < paramIndex; i++)
            {
                if (!bMethSig && (i == 0))
                    navTarget = navTarget + "?";
                else
                    navTarget = navTarget + "&";
                
                // DateTime values, which can come from the hard-coded branch, are written in short
                // date form before encoding.
                if (prms[i].GetType() == typeof(System.DateTime))
                    navTarget = navTarget + "prm" + i + "=" + HttpUtility.UrlEncode(((DateTime)prms[i]).ToShortDateString());
                else
                    navTarget = navTarget + "prm" + i + "=" + HttpUtility.UrlEncode(prms[i].ToString());
            }
            return navTarget;
        }


        protected void TargetGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Paging and sorting need the stored list, so without it the grid event does nothing.
            if (DataSource == null)
                return;
            // Paging rebinds from the list stored in session and clears the selection, because the
            // selected index would point to a different item on the new page.
            GridView grid = (GridView)sender;
            grid.DataSource = DataSource;
            grid.PageIndex = e.NewPageIndex;
            grid.SelectedIndex = -1;
            grid.DataBind();
        }

        protected void TargetGrid_Sorting(object sender, GridViewSortEventArgs e)
        {
            if (DataSource == null)
                return;
            // The data source's Sort method is found by reflection with the arguments (sort
            // expression, direction) and invoked on the stored object. The list is therefore
            // sorted in place and then rebound. The grid's page index is left as it was.
            Type t = DataSource.GetType();
            object[] lparams = { e.SortExpression, GetSortDirection() };
            MethodInfo m = Common.GetMethod(t, "Sort", lparams);
            m.Invoke(this.DataSource, lparams);
            GridView grid = (GridView)sender;
            grid.DataSource = DataSource;
            grid.SelectedIndex = -1;
            grid.DataBind();

        }

        protected override void PopulateDataSource(object objDataSource)
        {
            // Goes through the DataSource setter, so the object is both stored in session and
            // bound to the grid.
            this.DataSource = objDataSource;
        }


        #endregion // Events Implementation
        
        #region Methods

        internal void PopulateGrid()
        {
            
            try
            {

                GridView gv = (GridView)GetControl(_targetGrid);
                if (DataSource == null)
                    return;
                Type dsType = DataSource.GetType();
                // Only generic data sources are handled. Their first generic argument is taken as
                // the element type whose properties supply the column values.
                if (!dsType.IsGenericType) return;
                Type[] typeArgs = dsType.GetGenericArguments();
                Type genType = typeArgs[0];
                DataTable dataTab = new DataTable();
                IEnumerator lfd = FieldDescriptors.GetEnumerator();
                while (lfd.MoveNext())
                {
                    FieldDescriptor fd = ((FieldDescriptor)lfd.Current);
                    PropertyInfo propInfo = genType.GetProperty(fd.Field);
                    DataColumn col = new DataColumn(fd.Field);
                    // One DataTable column is created per field descriptor, named by its Field.
                    dataTab.Columns.Add(col);

                }
                // The parameterless GetEnumerator is found and called by reflection to walk the
                // list.
                MethodInfo m = dsType.GetMethod("GetEnumerator", new Type[] {});
                IEnumerator objects = (IEnumerator)m.Invoke(this.DataSource, null);
                int dataRow = 0;
                while (objects.MoveNext())
                {
                    object obj = objects.Current;
                    DataRow column = dataTab.NewRow();
                    // The descriptor enumerator is reset and reused for each row, so the columns
                    // are filled in descriptor order.
                    lfd.Reset();
                    while (lfd.MoveNext())
                    {
                        FieldDescriptor fd = ((FieldDescriptor)lfd.Current);
                        PropertyInfo propInfo = genType.GetProperty(fd.Field);
                        column[fd.Field] = propInfo.GetValue(obj,null);

                    }
                    dataTab.Rows.Add(column);
                    dataRow++;
                }
                // The grid is bound to the built table, while the session still holds the original
                // list.
                gv.DataSource = dataTab;
                gv.DataBind();
            }
            catch (Exception exp)
            {
                // Errors are passed to OnExceptionOccured instead of being rethrown.
                this.OnExceptionOccured(exp, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies each descriptor's property from objInfo into its control. DropDownList, CheckBox
        /// and Image controls are skipped. A Calendar gets the date as both its visible and
        /// selected date. A Label gets text. Any other control is cast to TextBox. Convert.ToString
        /// turns a null property value into an empty string.
        /// </summary>
        internal void PopulateForm(object objInfo)
        {
            try
            {
                IEnumerator lfd = FieldDescriptors.GetEnumerator();
                Type targetType = this.DomainObjectType;
                while (lfd.MoveNext())
                {
                    FieldDescriptor fd = ((FieldDescriptor)lfd.Current);
                    PropertyInfo propInfo = targetType.GetProperty(fd.Field);
                    Control cTarget = GetControl(fd.ControlName);
                    if (cTarget.GetType() == typeof(DropDownList)) { continue; }
                    else if (cTarget.GetType() == typeof(Calendar))
                    {
                        ((Calendar)cTarget).VisibleDate = (DateTime)(propInfo.GetValue(objInfo, null));
                        ((Calendar)cTarget).SelectedDate = ((DateTime)(propInfo.GetValue(objInfo, null))).Date; }
                    else if (cTarget.GetType() == typeof(CheckBox)) { continue; }
                    else
                        if (cTarget.GetType() == typeof(System.Web.UI.WebControls.Image)) { continue; }
                    else
                        if (cTarget.GetType() == typeof(Label))
                        ((Label)cTarget).Text = Convert.ToString(propInfo.GetValue(objInfo, null));
                        else
                         ((TextBox)cTarget).Text = Convert.ToString(propInfo.GetValue(objInfo, null));

                }

            }
            catch (Exception exp)
            {
                this.OnExceptionOccured(exp, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies control values back into objInfo by the property's type. An int is read from a
        /// TextBox, a DateTime from a Calendar's SelectedDate, and any other type except byte[] as
        /// TextBox text. This method has no try/catch, so conversion errors reach the caller.
        /// </summary>
        internal void ReadForm(object objInfo)
        {
            IEnumerator lfd = FieldDescriptors.GetEnumerator();
            Type targetType = this.DomainObjectType;
            while (lfd.MoveNext())
            {
                FieldDescriptor fd = ((FieldDescriptor)lfd.Current);
                PropertyInfo propInfo = targetType.GetProperty(fd.Field);
                object toset;
                // Int properties are filled through Convert.ToInt32, so any text in the int
                // range is accepted.
                if (propInfo.PropertyType == typeof(int))
                {   toset = Convert.ToInt32(((TextBox)GetControl(fd.ControlName)).Text);   }
                else if (propInfo.PropertyType == typeof(DateTime))
                {   toset = Convert.ToDateTime(((Calendar)GetControl(fd.ControlName)).SelectedDate);   }
                else if (propInfo.PropertyType == typeof(byte[]))
                {   // in case we have imagefild, it is bytearray... set it as it is.
                    continue;   }
                
                else
                {   toset = ((TextBox)GetControl(fd.ControlName)).Text;   }
                propInfo.SetValue(objInfo, toset, null);

            }
        }

        internal void SetAccessability(bool enabled)
        {
            // set accessibility for controls on the enclosing WebPage that are dependent on the selected grid row
            foreach (CommandDescriptor lcd in this.CommandDescriptors)
            {
                if (Common.ContainListColumnParameter(lcd.ParameterDescriptors))
                {
                    // Controls are looked up in the parent's children here, while the second loop
                    // uses the inherited GetControl.
                    Control contButton = this.Parent.FindControl(lcd.ControlName);
                    if (contButton != null)
                        Common.SetPropertyOfControl(contButton, "Enabled", enabled);
                }
            }

            bool policyinj = Common.UsesPolicyInjection();
            // Every command descriptor is cast to ListCommandDescriptor, so the collection is
            // expected to hold only that type.
            for (int index = this.CommandDescriptors.Count - 1; index >= 0; index--)
            {
                ListCommandDescriptor lcd = (ListCommandDescriptor)this.CommandDescriptors[index];
                Control contButton = GetControl(lcd.ControlName);
                bool blocked = false;

                // The permission check runs only when policy injection is in use and controls are
                // being enabled. Disabling never consults the EditPermission attribute.
                if (policyinj)
                {
                    // do access control here
                    if (enabled)
                    {
                      string permission = ((WebControl)contButton).Attributes["EditPermission"];
                    if (permission != null)
                        blocked = Common.IsControlSecured(blocked, permission);
                    }
                }
                // A blocked control is left untouched. Otherwise only parameterized commands whose
                // target type is Url have their Enabled property set.
                if (blocked == false)
                {
                    if (Common.ParameterizedLink(lcd) && contButton != null)
                         if (lcd.TargetType == eTargetType.Url) 
                        Common.SetPropertyOfControl(contButton, "Enabled", enabled);     
                }
            }

        }

        #endregion  // Methods
    }
}
