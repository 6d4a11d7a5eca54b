/*
 * Static helpers shared by the forms designer and runtime. They parse relative dates such as
 * "today + 2 days" and resolve command parameter values. They walk a control tree to find, name,
 * place and list sited controls. They use reflection to list a type's public methods as
 * "ReturnType Name(ParamTypes)" strings, and to turn one such string back into parameter
 * descriptors. SplitMethodDefinition stores the parsed method name as the command's target and
 * then calls CreateParameters, which reads that target back. CreateInstance can load a remoting
 * configuration once per process before building objects, directly or through Policy Injection.
 */
namespace TierDeveloper.Windows.Forms.Utility {
    using System;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Collections;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.Remoting;
    using System.Configuration;

    /// <summary>
    /// No member needs an instance; AllMethods and bConfigured are the only state, and each is
    /// shared by every caller in the process.
    /// </summary>
    public class Common {
        /// <summary>
        /// Layout offsets in pixels. A new label sits at x=20 and its paired control 80 further
        /// right, at x=100. Buttons start at x=100 and step 100 apart. Stacking begins at y=30 with
        /// a 5-pixel gap between rows.
        /// </summary>
        const int HORIZONTAL_START = 20;
        const int COMMAND_HORIZONTAL_START = 100;
        const int VERTICAL_START = 30;
        const int LABEL_CONTROL_DISTANT = 80;
        const int COMMAND_COMMAND_DISTANCE = 100;
        const int VERTICAL_DISTANCE = 5;

        /// <summary>
        /// Holds the array last returned by GetMethods(Type) or GetGenericCollectionMethods; each
        /// call to either replaces it, so it reflects only the most recently listed type.
        /// </summary>
        public static string[] AllMethods;
        /// <summary>
        /// Set once a well-known client type matching the requested type is found, or once a
        /// remoting configuration file has been loaded. Nothing in this class clears it, so it
        /// gates those steps for the rest of the process, whatever type or path later calls pass.
        /// </summary>
        private static bool bConfigured = false;

        /// <summary>
        /// Accepts "today", "today" followed by a signed offset, any text Convert.ToDateTime can
        /// parse, or an empty string. Input is lowercased and trimmed first, so "Today + 2 Days"
        /// becomes "today + 2 days". The text after the first five characters goes to GetAllValues,
        /// which yields Operator "+", TimeVal "Days" and Number "2", and the result is
        /// DateTime.Today.AddDays(2). A null argument throws at ToLower.
        /// </summary>
        public static DateTime GetDateTimeFromString(string val)
        {
            val = val.ToLower().Trim();
            if (val.StartsWith("today"))
            {
                if (val == "today")
                    return DateTime.Today;
                try
                {
                    // Any failure while reading the parts lands in the catch below and yields
                    // today. For "today 3 days" there is no sign, so the table has no Operator
                    // key, the indexer returns null, ToString throws, and the result is plain
                    // today.
                    Hashtable ht = GetAllValues(val.Substring(5));
                    string timeOp = ht["TimeVal"].ToString();
                    // The case labels are the capitalized values GetAllValues writes, so they
                    // match even though the input was lowercased.
                    switch (timeOp)
                    {
                        case "Days":
                            // Sign and digits are joined before converting, so "-" and "10" give
                            // -10. Days may be fractional: "+1.5 days" adds a day and a half,
                            // parsed with the current culture. Months and years go through
                            // Convert.ToInt32, so "+1.5 months" throws FormatException and falls
                            // back to today.
                            double days = Convert.ToDouble(ht["Operator"].ToString()
                                            + ht["Number"].ToString());
                            return DateTime.Today.AddDays(days);
                        case "Months":
                            int month = Convert.ToInt32(ht["Operator"].ToString()
                                            + ht["Number"].ToString());
                            return DateTime.Today.AddMonths(month);
                        case "Years":
                            int year = Convert.ToInt32(ht["Operator"].ToString()
                                             + ht["Number"].ToString());
                            return DateTime.Today.AddYears(year);
                        default:
                            return DateTime.Today;
                    }
                }
                catch
                {
                    return DateTime.Today;
                }
            }
            else
                if (val != "")
                    return Convert.ToDateTime(val);
                else
                    return new DateTime(1753, 1, 1);
        }

        /// <summary>
        /// Splits an offset into a table with up to three keys. Operator is "+" or "-" and is added
        /// only when the first character is a sign. TimeVal is "Days", "Months" or "Years", and
        /// "Days" when no unit word is found. Number is the trimmed text between the first
        /// character and the unit. Trace: "- 2 months" gives Operator "-", remainder "2 months",
        /// six characters dropped, Number "2". An empty or blank string throws at Substring(0, 1).
        /// </summary>
        public static Hashtable GetAllValues(string val)
        {
            val = val.Trim();
            Hashtable retVal = new Hashtable(3);
            string chr = "";
            int minus = 0;
            // The first character is dropped from the remainder whether or not it is a sign, so "3
            // days" leaves "days" and Number "".
            chr = val.Substring(0, 1);
            if (chr == "+" | chr == "-")
                retVal.Add("Operator", chr);
            string days = val.Substring(1).Trim();
            // Each unit is tested in both plural and singular forms because "days" does not end
            // with "day". minus records how many characters the matched word occupies so it can be
            // cut off below.
            if (days.EndsWith("days")
                | days.EndsWith("day"))
            {
                retVal.Add("TimeVal", "Days");
                if (days.EndsWith("days"))
                    minus = 4;
                else
                    minus = 3;
            }
            else if (days.EndsWith("months")
                | days.EndsWith("month"))
            {
                retVal.Add("TimeVal", "Months");
                if (days.EndsWith("months"))
                    minus = 6;
                else
                    minus = 5;
            }
            else if (days.EndsWith("years")
                | days.EndsWith("year"))
            {
                retVal.Add("TimeVal", "Years");
                if (days.EndsWith("years"))
                    minus = 5;
                else
                    minus = 4;
            }
            else
                retVal.Add("TimeVal", "Days");
            // With no unit word minus stays 0, so the whole remainder becomes the number: "+5"
            // gives Days and "5". The suffix test above ensures the remainder is at least minus
            // characters long, so this Substring stays in range.
            days = days.Substring(0, days.Length - minus);
            days = days.Trim();
            retVal.Add("Number", days);
            return retVal;
        }

        /// <summary>
        /// Only the exact spellings "$user" and "$User" are replaced by the menu manager's
        /// logged-in user. Otherwise a DateTime parameter whose stored text starts with "today", in
        /// any case, becomes a date through GetDateTimeFromString. Every other value comes back as
        /// stored. A null ParameterValue throws at ToString.
        /// </summary>
        public static object ResolveParameter(ParameterDescriptor pDs, MenuManager menuManager)
        {
            object val = pDs.ParameterValue;
            if (val.ToString() == "$user" || val.ToString() == "$User")
                val = menuManager.LoggedInUser;
            else if (pDs.DataType == typeof(System.DateTime)
                       && val.ToString().ToLower().StartsWith("today"))
                val = GetDateTimeFromString(val.ToString());
            return val;
        }

        /// <summary>
        /// Same as the overload above but without the user placeholder, so "$user" comes back here
        /// as literal text.
        /// </summary>
        public static object ResolveParameter(ParameterDescriptor pDs)
        {
            object val = pDs.ParameterValue;
            if (pDs.DataType == typeof(System.DateTime)
                       && val.ToString().ToLower().StartsWith("today"))
                val = GetDateTimeFromString(val.ToString());
            return val;
        }

        /// <summary>
        /// Type.GetMethod(name) returns the single public method of that name, or null, and throws
        /// AmbiguousMatchException when the name is overloaded. Only in that case are args used to
        /// pick an overload, and null is returned if none fits. args must then be non-null because
        /// its Length is read.
        /// </summary>
        public static MethodInfo GetMethod(Type type, string methodName, object[] args)
        {
            try
            {
                return type.GetMethod(methodName);
            }
            catch (AmbiguousMatchException)
            {
                // Overloaded: pick the public method whose parameter types match the arguments.

                MethodInfo[] methodInfos = type.GetMethods();
                // Candidates come in the order Type.GetMethods returns them, and each must have
                // exactly as many parameters as there are arguments.
                foreach (MethodInfo mi in methodInfos)
                {
                    if (mi.IsPublic && mi.Name == methodName &&
                        mi.GetParameters().Length == args.Length)
                    {
                        int ctr = 0;
                        bool bmatch = true;
                        // Stripping "&" lets a by-ref parameter, whose type name is for example
                        // "Int32&", match a boxed Int32 argument whose type name is "Int32".
                        foreach (ParameterInfo pi in mi.GetParameters())
                        {
                            // The match uses simple type names only, so types with the same name
                            // in different namespaces count as equal. A null argument matches any
                            // parameter.
                            if (args[ctr] == null || pi.ParameterType.Name.Replace("&", string.Empty)
                                    == args[ctr].GetType().Name.Replace("&", string.Empty))
                                ctr++;
                            else
                            {
                                bmatch = false;
                                break;
                            }
                        }
                        // The first overload whose every parameter passes is returned; later
                        // overloads are not examined.
                        if (bmatch)
                            return mi;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Tries "System." plus the name first, so "Int32" or "DateTime" resolve to the core types.
        /// That lookup is case-sensitive, so lowercase "string" falls through to the switch. Any
        /// other name goes to Type.GetType as written, which yields null when the type cannot be
        /// found.
        /// </summary>
        public static Type GetParamType(string paramType)
        {
            if (Type.GetType("System." + paramType) != null)
                return Type.GetType("System." + paramType);
            else
            {
                switch (paramType)
                {
                    case "Int32":
                        return typeof(Int32);
                    case "string":
                        return typeof(string);
                    case "String":
                        return typeof(string);
                    case "Boolean":
                        return typeof(Boolean);
                }
            }
            return Type.GetType(paramType);
        }

        /// <summary>
        /// Lists only the direct children of the parent, sited or not, with no recursion.
        /// </summary>
        public static List<Component> GetAllControls(Control pParent)
        {
            List<Component> listAll = new List<Component>();
            foreach (Component c in pParent.Controls)
            {
                listAll.Add(c);
            }
            return listAll;
        }

        /// <summary>
        /// Walks the control tree depth first, each parent before its children. A control is
        /// collected only when it has a Site, but its children are searched either way, so sited
        /// controls inside an unsited panel are still found. The positioning, naming and
        /// combo-filling helpers below all build on this list.
        /// </summary>
        public static List<Component> GetFormControls(Control pParent)
        {
            List<Component> listAll = new List<Component>();
            foreach (Component c in pParent.Controls)
            {
                if (c.Site != null)
                    listAll.Add(c);
                if (((Control)c).Controls.Count > 0)
                    listAll.AddRange(GetFormControls((Control)c));
            }
            return listAll;
        }

        /// <summary>
        /// Converts the control's Text to Int32, String or Boolean; for any other type the result
        /// is a bare new object(). Conversion errors propagate: empty text to Int32 throws
        /// FormatException, and Boolean accepts only "True" or "False", in any case.
        /// </summary>
        public static object GetParamValue(Control paramControl, Type paramType)
        {
            object paramVal = new object();
            switch (paramType.ToString())
            {
                case "System.Int32":
                    paramVal = Convert.ToInt32(paramControl.Text);
                    break;
                case "System.String":
                    paramVal = Convert.ToString(paramControl.Text);
                    break;
                case "System.Boolean":
                    paramVal = Convert.ToBoolean(paramControl.Text);
                    break;
            }

            return paramVal;
        }

        /// <summary>
        /// Copies the grid's columns into a new list, in column collection order.
        /// </summary>
        public static List<DataGridViewColumn> GetGridControls(DataGridView pParent)
        {
            List<DataGridViewColumn> listAll = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn c in pParent.Columns)
            {
                listAll.Add(c);
            }
            return listAll;
        }

        /// <summary>
        /// This will get at the Bottom of the parent control the positions for a new label and control
        /// </summary>
        /// <param name="pParent"></param>
        public static void GetControlPosition(Control pParent, out Point lPoint, out Point cPoint)
        {
            // Example: if the lowest sited control ends at y=120, the label goes to (20, 125) and
            // its control to (100, 125). On a parent with nothing below y=30, they go to (20, 35).
            int maxVPosition = GetMaxVerticalPosition(pParent);
            lPoint = new Point(HORIZONTAL_START, maxVPosition + VERTICAL_DISTANCE);
            cPoint = new Point(HORIZONTAL_START + LABEL_CONTROL_DISTANT,
                                maxVPosition + VERTICAL_DISTANCE);
        }

        /// <summary>
        /// This will get at the Bottom of the parent control to add a new Command button
        /// </summary>
        /// <param name="pParent"></param>
        public static void GetCommandPosition(Control pParent, out Point cPoint)
        {
            cPoint = GetMaxCommandPosition(pParent);
        }
        /// <summary>
        /// Returns the lowest bottom edge among the controls, or 30 if none is lower.
        /// </summary>
        private static int GetMaxVerticalPosition(Control pParent)
        {
            // Only sited controls are counted, because the list comes from GetFormControls; a
            // control's bottom edge is Location.Y plus Height.
            List<Component> listAll = GetFormControls(pParent);
            int tempPos = VERTICAL_START;
            foreach (Component c in listAll)
            {
                Point p = ((Control)c).Location;
                if (p.Y + ((Control)c).Height > tempPos)
                    tempPos = ((Control)c).Location.Y + ((Control)c).Height;
            }
            return tempPos;
        }

        /// <summary>
        /// Scans the sited controls in tree order, keeping a running X and Y. A control whose top
        /// is at or below the current Y moves Y to that top. If it is a Button whose left is at or
        /// right of the current X, X moves 100 past it; any other control pushes Y below itself by
        /// its height plus 5. Trace: a TextBox at (20, 40), height 20, sets Y to 65. A Button at
        /// (100, 65) then keeps Y and sets X to 200, so the next button lands at (200, 65). The
        /// result depends on enumeration order.
        /// </summary>
        private static Point GetMaxCommandPosition(Control pParent)
        {
            List<Component> listAll = GetFormControls(pParent);
            int tempPosX = COMMAND_HORIZONTAL_START;
            int tempPosY = VERTICAL_START;
            foreach (Component c in listAll)
            {
                Point p = ((Control)c).Location;
                if (p.Y >= tempPosY)
                {
                    tempPosY = ((Control)c).Location.Y;
                    if (((Control)c).GetType() == typeof(Button))
                    {
                        Point p1 = ((Control)c).Location;
                        if (p1.X >= tempPosX)
                            tempPosX = ((Control)c).Location.X + COMMAND_COMMAND_DISTANCE;
                    }
                    else
                        tempPosY += ((Control)c).Height + VERTICAL_DISTANCE;
                }
            }
            return new Point(tempPosX, tempPosY);
        }

        /// <summary>
        /// This will check if a component already exists with a specified name
        /// </summary>
        /// <param name="pParentControl"></param>
        /// <param name="pControlName"></param>
        /// <returns></returns>
        public static bool GetUniqueControlName(Control pParentControl, string pControlName)
        {
            // Returns true when a sited control in the tree already has the name, so true means
            // the name is taken. The comparison is exact and case-sensitive. Site is non-null here
            // because GetFormControls returns only sited controls.
            List<Component> listAll = GetFormControls(pParentControl);
            foreach (Component c in listAll)
            {
                if (c.Site.Name == pControlName)
                    return true;
            }
            return false;

        }

        /// <summary>
        /// This will fill a combobox with all component names 
        /// specified inside a Form.
        /// </summary>
        /// <param name="pCbc"></param>
        /// <param name="pParentControl"></param>
        /// <param name="bControl"></param>
        public static void ComboBoxFillControls(DataGridViewComboBoxColumn pCbc, Control pParentControl, bool bControl)
        {
            // With bControl true the column receives the names of Buttons and LinkLabels; with
            // false it receives every other sited control. Types are compared exactly, so a class
            // derived from Button lands in the second list. Items are appended, so calling twice
            // lists each name twice.
            try
            {
                List<Component> listAll = GetFormControls(pParentControl);
                if (bControl)
                {
                    foreach (Component c in listAll)
                    {
                        if (((Control)c).GetType() == typeof(LinkLabel) ||
                             ((Control)c).GetType() == typeof(Button))
                        {
                            pCbc.Items.Add(((Control)c).Name.ToString());
                        }
                    }
                }
                else
                {
                    foreach (Component c in listAll)
                    {
                        if (((Control)c).GetType() != typeof(LinkLabel) &&
                            ((Control)c).GetType() != typeof(Button))
                        {
                            // These two types are listed by their site name rather than by
                            // Control.Name.
                            if (c.GetType() == typeof(EditFormManager)
                                || c.GetType() == typeof(TDPictureBox))
                                pCbc.Items.Add(c.Site.Name);
                            else
                                pCbc.Items.Add(((Control)c).Name.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box instead of being thrown, and any items added
                // before the failure stay in the column.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Get a control from a container specified by name
        /// </summary>
        /// <param name="pParentControl">The container</param>
        /// <param name="szControlName">Name to look for</param>
        /// <returns></returns>
        public static Component GetFormControl(Control pParentControl, string szControlName)
        {
            try
            {
                // Searches the whole child tree by Name first (searchAllChildren is true) and
                // returns the first hit. Only if no control matches does it look among the
                // components of the parent's Container. Any exception along the way, such as a
                // parent with no Container, turns into null.
                Control[] controlArray = pParentControl.Controls.Find(szControlName, true);
                if (controlArray.Length > 0)
                    return controlArray[0];
                IComponent icomp = pParentControl.Container.Components[szControlName];
                if (icomp != null)
                    return (Component)icomp;
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive column Name; null when no column matches, and
        /// errors are shown in a message box before null is returned.
        /// </summary>
        public static DataGridViewColumn GetGridControl(DataGridView pParentControl, string szControlName)
        {
            try
            {
                List<DataGridViewColumn> listAll = GetGridControls(pParentControl);
                foreach (DataGridViewColumn c in listAll)
                {
                    if (c.Name == szControlName)
                        return c;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// This method fill the given combobox(the parameter of the method) with the all dropdown list.
        /// </summary>
        /// <param name="pDgCell">This is the parameter for the method of which we 
        ///                     are filling the respected combo box called DgCell.</param>
        ///<param name="pParentControl">It is the control from whicn we are picking the items
        ///                         into the combobox DgCell<param>
        private static void FillCommands(DataGridViewComboBoxCell pDgCell, Control pParentControl)
        {
            // Adds the names of sited Buttons and LinkLabels, in tree order, to the given cell's
            // items. Errors are shown in a message box, and the items added so far remain.
            try
            {
                List<Component> listAll = GetFormControls(pParentControl);
                foreach (Component c in listAll)
                {
                    if (((Control)c).GetType() == typeof(LinkLabel) ||
                         ((Control)c).GetType() == typeof(Button))
                    {
                        pDgCell.Items.Add(((Control)c).Name.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// This is public static method which will combine all method to fill the respected combobox cell with propper list.
        /// </summary>
        /// <param name="pParentControl">It is the Control containing the combo box cell and datagridview.</param>
        /// <param name="pControlType">It is just a parameter for describing the overall Cell we are 
        ///                          going to fillup and passed as parameter in respected filling method.</param>
        /// <returns>DataGridViewComboBoxCell
        /// we are passing the casted distinct combo box to be filled with desired items.</returns>
        public static DataGridViewComboBoxCell FillComboCell(Control pParentControl, string pControlType)
        {
            // Each call builds a new cell and fills it from one or more exact control types picked
            // by the key. Keys are case-sensitive ("linkLabel" starts lowercase), and an unknown
            // key gives an empty cell. "Command" runs two passes, so all buttons are listed before
            // all link labels. "All" covers six data-entry types but no buttons, link labels or
            // form managers.
            DataGridViewComboBoxCell comboCell = new DataGridViewComboBoxCell();

            switch (pControlType)
            {
                case "TextBox":
                    FillControls(comboCell, typeof(TextBox), pParentControl);
                    break;
                case "Label":
                    FillControls(comboCell, typeof(Label), pParentControl);
                    break;
                case "ComboBox":
                    FillControls(comboCell, typeof(ComboBox), pParentControl);
                    break;
                case "Bool":
                    FillControls(comboCell, typeof(CheckBox), pParentControl);
                    break;
                case "Command":
                    FillControls(comboCell, typeof(Button), pParentControl);
                    FillControls(comboCell, typeof(LinkLabel), pParentControl);
                    break;
                case "Binary":
                    FillControls(comboCell, typeof(PictureBox), pParentControl);
                    break;
                case "DateTime":
                    FillControls(comboCell, typeof(DateTimePicker), pParentControl);
                    break;
                case "Button":
                    FillControls(comboCell, typeof(Button), pParentControl);
                    break;
                case "linkLabel":
                    FillControls(comboCell, typeof(LinkLabel), pParentControl);
                    break;
                case "EditFormManager":
                    FillControls(comboCell, typeof(EditFormManager), pParentControl);
                    break;
                case "ListFormManager":
                    FillControls(comboCell, typeof(ListFormManager), pParentControl);
                    break;
                case "ReadOnlyFormManager":
                    FillControls(comboCell, typeof(ReadOnlyFormManager), pParentControl);
                    break;
                case "All":
                    FillControls(comboCell, typeof(TextBox), pParentControl);
                    FillControls(comboCell, typeof(Label), pParentControl);
                    FillControls(comboCell, typeof(ComboBox), pParentControl);
                    FillControls(comboCell, typeof(PictureBox), pParentControl);
                    FillControls(comboCell, typeof(DateTimePicker), pParentControl);
                    FillControls(comboCell, typeof(CheckBox), pParentControl);
                    break;

            }
            return comboCell;
        }

        /// <summary>
        /// This is overloaded method which requires Controltype input.
        /// </summary>
        /// <param name="pDGCell">It is the target combo cell that we are supposed to filll up.</param>
        /// <param name="pControlType">It is the skill to specific type of controls to be picked and filled up in combo box.</param>
        /// <param name="pParentControl">It is the control which is going to search for the type of controls.</param>
        private static void FillControls(DataGridViewComboBoxCell pDGCell, Type pControlType, Control pParentControl)
        {
            // Adds the Name of every sited control whose runtime type equals pControlType exactly,
            // so derived types are skipped. Errors go to a message box.
            try
            {
                List<Component> listAll = GetFormControls(pParentControl);
                foreach (Component c in listAll)
                {
                    if (((Control)c).GetType() == pControlType)
                    {
                        pDGCell.Items.Add(((Control)c).Name.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// With bControl true only Panel, MenuStrip and ToolStrip names are added, compared by
        /// exact type; with false every sited control's Name is added. Errors go to a message box
        /// and leave the items added so far.
        /// </summary>
        public static void ComboBoxFillContainerControls(DataGridViewComboBoxColumn pCbc, Control pParentControl, bool bControl)
        {
            try
            {
                List<Component> listAll = GetFormControls(pParentControl);
                if (bControl)
                {
                    foreach (Component c in listAll)
                    {
                        if (((Control)c).GetType() == typeof(Panel) ||
                             ((Control)c).GetType() == typeof(MenuStrip) ||
                             ((Control)c).GetType() == typeof(ToolStrip))
                        {
                            pCbc.Items.Add(((Control)c).Name.ToString());
                        }
                    }
                }
                else
                {
                    foreach (Component c in listAll)
                    {
                        pCbc.Items.Add(((Control)c).Name.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Unlike GetCommandPosition, which moves along a row, this puts each new button at the
        /// left margin below everything else. With the lowest bottom edge at 200, the point is (20,
        /// 205).
        /// </summary>
        public static void GetVerticalCommandPosition(Control pParent, out Point cPoint)
        {
            int maxVPosition = GetMaxVerticalPosition(pParent);
            cPoint = new Point(HORIZONTAL_START, maxVPosition + VERTICAL_DISTANCE);
        }

        /// <summary>
        /// Parses a definition of the form "ReturnType Name(Type1, Type2)", as the GetMethods
        /// helpers produce. Trace: "void Save(Int32, String&amp;)" gives target "Save" and
        /// parameter names "Int32" and " String". CreateParameters then looks for a public Save
        /// with those parameter types. bSecMethod true requires cmd to be an EditCommandDescriptor.
        /// A definition without "(" throws ArgumentOutOfRangeException at the first Substring.
        /// </summary>
        public static void SplitMethodDefinition(Type type, CommandDescriptor cmd, bool bSecMethod)
        {
            string temp;
            if (bSecMethod)
                temp = ((EditCommandDescriptor)cmd).SecondaryMethodDefinition;
            else
                temp = cmd.PrimaryMethodDefinition;
            string target = temp.Substring(0, temp.IndexOf("("));
            target = target.Trim();
            // Nothing before the parenthesis, as in "()", means no method: the chosen collection
            // is emptied and parsing stops.
            if (target == "")
            {
                if (bSecMethod)
                    ((EditCommandDescriptor)cmd).SecondaryMethodParameterDescriptors.Clear();
                else
                    cmd.ParameterDescriptors.Clear();
                return;
            }
            string[] targetArray;
            targetArray = target.Split(new char[] { ' ' },
                StringSplitOptions.RemoveEmptyEntries);
            // Only a two-token prefix sets the target. A single token such as "Save(Int32)" leaves
            // the previously stored target in place, and CreateParameters searches by that stored
            // target, not by the token.
            if (targetArray.Length == 2)
            {
                target = targetArray.GetValue(1).ToString();
                if (bSecMethod)
                    ((EditCommandDescriptor)cmd).SecondaryTarget = target;
                else
                    cmd.PrimaryTarget = target;
            }

            string Parameter = temp.Substring(temp.IndexOf("("));
            // Trim strips every leading and trailing parenthesis; "()" becomes "", which splits
            // into zero names and so matches a parameterless method.
            Parameter = Parameter.Trim(new char[] { '(', ')' });
            // By-ref markers are removed here because CreateParameters also strips "&" from the
            // reflected names before comparing.
            Parameter = Parameter.Replace("&", "");
            // Cleared before CreateParameters so the collection holds only descriptors for the
            // newly parsed signature.
            if (bSecMethod)
                ((EditCommandDescriptor)cmd).SecondaryMethodParameterDescriptors.Clear();
            else
                cmd.ParameterDescriptors.Clear();
            CreateParameters(cmd, Parameter.Split(new char[] { ',' },
                StringSplitOptions.RemoveEmptyEntries), type, bSecMethod);
        }

        /// <summary>
        /// Overload for edit commands. Parsing the secondary side rebuilds the secondary parameter
        /// descriptors against SecondaryTarget, and leaves the primary ones untouched.
        /// </summary>
        public static void SplitMethodDefinition(Type type, EditCommandDescriptor cmd, bool getPrimary)
        {
            // The flag's sense is the reverse of bSecMethod in the other overload: true means
            // primary. A call whose argument is statically typed EditCommandDescriptor binds to
            // this overload, so the flag must be read this way. A definition without "(" throws at
            // the first Substring.
            string temp = "";
            if (getPrimary)
                temp = cmd.PrimaryMethodDefinition;
            else
                temp = cmd.SecondaryMethodDefinition;
            string target = temp.Substring(0, temp.IndexOf("("));
            target = target.Trim();
            if (target == "")
            {
                if (getPrimary)
                    cmd.ParameterDescriptors.Clear();
                else
                    cmd.SecondaryMethodParameterDescriptors.Clear();
                return;
            }
            string[] targetArray;
            targetArray = target.Split(new char[] { ' ' },
                StringSplitOptions.RemoveEmptyEntries);
            if (targetArray.Length == 2)
            {
                target = targetArray.GetValue(1).ToString();
                if (getPrimary)
                    cmd.PrimaryTarget = target;
                else
                    cmd.SecondaryTarget = target;
            }

            string Parameter = temp.Substring(temp.IndexOf("("));
            Parameter = Parameter.Trim(new char[] { '(', ')' });
            Parameter = Parameter.Replace("&", "");
            if (getPrimary)
                cmd.ParameterDescriptors.Clear();
            else
                cmd.SecondaryMethodParameterDescriptors.Clear();
            // The flag is inverted back, so CreateParameters uses SecondaryTarget and the
            // secondary collection when getPrimary is false.
            CreateParameters(cmd, Parameter.Split(new char[] { ',' },
                StringSplitOptions.RemoveEmptyEntries), type, !getPrimary);
        }

        /// <summary>
        /// Finds the public method named PrimaryTarget, or SecondaryTarget for the secondary side,
        /// whose parameter type names match the list in order, and adds one descriptor per
        /// parameter. The secondary flag also chooses which collection receives them. On a partial
        /// match that collection is cleared and the next overload is tried. If none matches, the
        /// parameters built so far stay in place.
        /// </summary>
        public static void CreateParameters
            (CommandDescriptor cmd, string[] parameters, Type typ, bool bSecMethod)
        {
            // Reflected names are compared against the trimmed input. Ordinary types use
            // ParameterType.Name and generic ones use GetGenericTypeName's short form, with "&"
            // removed in both. For Find(Int32 id, ref String name) the compared names are "Int32"
            // and "String", and a Nullable<Int32> parameter compares as "Nullable<Int32>".
            MethodInfo[] MethodArray = typ.GetMethods();
            foreach (MethodInfo method in MethodArray)
            {
                if (method.IsPublic)
                {
                    if (method.Name != (bSecMethod ? ((EditCommandDescriptor)cmd).SecondaryTarget : cmd.PrimaryTarget))
                        continue;
                    // Overloads with a different number of parameters are skipped before any
                    // descriptor is built.
                    if (method.GetParameters().Length != parameters.Length)
                        continue;

                    ParameterInfo[] paraInfoArray = method.GetParameters();
                    int paraInfoCtr = 0;
                    bool bFound = true;
                    foreach (ParameterInfo paraInfo in paraInfoArray)
                    {
                        string strParameter;
                        strParameter = paraInfo.ParameterType.Name;
                        if (paraInfo.ParameterType.IsGenericType)
                            strParameter = GetGenericTypeName(paraInfo.ParameterType, false);
                        if (strParameter.Replace("&", "") !=
                                parameters.GetValue(paraInfoCtr).ToString().Trim())
                        {
                            parameters.GetValue(paraInfoCtr).ToString();
                            // On a name mismatch the whole chosen collection is cleared, which
                            // removes the descriptors this overload had already added.
                            bFound = false;
                            if (bSecMethod)
                                ((EditCommandDescriptor)cmd).SecondaryMethodParameterDescriptors.Clear();
                            else
                                cmd.ParameterDescriptors.Clear();
                            break;
                        }
                        ParameterDescriptor pDs = new ParameterDescriptor();
                        Type pType = paraInfo.ParameterType;
                        // The descriptor's DataType is unwrapped: Nullable<T> becomes T, and a
                        // by-ref type becomes its element type, so "ref Int32" is recorded as
                        // Int32.
                        if (pType.IsGenericType
                            && pType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        {
                            pType = Nullable.GetUnderlyingType(pType);
                        }
                        else if (paraInfo.ParameterType.IsByRef)
                        {
                            pType = paraInfo.ParameterType.GetElementType();
                        }
                        else
                            pType = paraInfo.ParameterType;
                        pDs.DataType = pType;
                        // String, DateTime and byte[] become hard-coded values starting as "".
                        // Types IsSupportedType rejects, such as a domain class, an enum or Guid,
                        // become domain-object parameters with no value set. The remaining
                        // supported types are hard-coded, starting at "0" for Decimal, Int16,
                        // Int32 and Int64, and at "" for others such as Boolean or Double.
                        if (pType == typeof(String) ||
                            pType == typeof(System.DateTime) ||
                            pType == typeof(byte[]))
                        {
                            pDs.ParameterType = ParameterType.eHardCoded;
                            pDs.ParameterValue = "";
                        }
                        else if (!IsSupportedType(pType))
                            pDs.ParameterType = ParameterType.eDomainObject;
                        else
                        {
                            pDs.ParameterType = ParameterType.eHardCoded;
                            if (pType == typeof(System.Decimal) ||
                                pType == typeof(int) ||
                                pType == typeof(Int16) ||
                                pType == typeof(Int32) ||
                                pType == typeof(Int64))
                                pDs.ParameterValue = "0";
                            else
                                pDs.ParameterValue = "";
                        }
                        // Each matched parameter adds its descriptor to the primary or secondary
                        // collection, in parameter order.
                        if (bSecMethod)
                            ((EditCommandDescriptor)cmd).
                                SecondaryMethodParameterDescriptors.Add(pDs);
                        else
                            cmd.ParameterDescriptors.Add(pDs);
                        paraInfoCtr++;
                    }
                    // The first overload whose every parameter matched ends the search, leaving
                    // exactly its descriptors in the collection.
                    if (bFound)
                        return;
                }
            }
        }


        /// <summary>
        /// True as soon as one primary parameter descriptor is not hard-coded, for example a
        /// domain-object parameter. An empty collection, or one with only hard-coded values, gives
        /// false. The secondary collection is not examined.
        /// </summary>
        public static bool ParameterizedLink(CommandDescriptor cDs)
        {
            foreach (ParameterDescriptor pd in cDs.ParameterDescriptors)
            {
                if (pd.ParameterType != ParameterType.eHardCoded)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the method-name part of a definition: "void Save(Int32)" gives "Save", and a
        /// one-token prefix such as "Save(Int32)" is returned as is. A prefix of three or more
        /// tokens comes back whole, so "public void Save(Int32)" gives "public void Save". null or
        /// blank gives "", and text without "(" throws ArgumentOutOfRangeException.
        /// </summary>
        public static string GetMethodName(string methodDefintion)
        {
            if (methodDefintion == null)
                return "";
            if (methodDefintion.Trim() == "")
                return "";
            string target = methodDefintion.Substring(0, methodDefintion.IndexOf("("));
            target = target.Trim();
            string[] targetArray;
            targetArray = target.Split(new char[] { ' ' },
                StringSplitOptions.RemoveEmptyEntries);
            if (targetArray.Length == 2) 
                target = targetArray.GetValue(1).ToString();
            return target;
        }


        /// <summary>
        /// Lists each public method, inherited ones included, with at least one parameter whose
        /// type, unwrapped from by-ref, equals searchType. Entries use raw type names, so a by-ref
        /// parameter shows as "Int32&amp;" and a generic one keeps its backtick, as in "List`1".
        /// The text starts with a space and is joined with "; ", so each entry after the split
        /// begins with a space: " void A(Customer)". With no match the result is a one-element
        /// array holding " ", since RemoveEmptyEntries keeps non-empty blanks.
        /// </summary>
        public static string[] GetMethods(Type typPersit, Type searchType)
        {
            string strMethods = " ";
            bool firstMethod = true;
            MethodInfo[] methodArray = typPersit.GetMethods();
            int MethodCount = methodArray.GetLength(0);

            foreach (MethodInfo method in methodArray)
            {
                if (method.IsPublic)
                {
                    string strReturn = method.ReturnType.Name == "Void" ? "void" : method.ReturnType.Name;
                    string strParameter = "";
                    ParameterInfo[] paraInfoArray = method.GetParameters();
                    int paraInfoCtr = 0;
                    bool bisSearchType = false;
                    foreach (ParameterInfo paraInfo in paraInfoArray)
                    {
                        Type pType = paraInfo.ParameterType;
                        if (pType.IsByRef)
                            pType = pType.GetElementType();
                        if (paraInfoCtr != 0)
                            strParameter += ", ";

                        if (pType == searchType)
                            bisSearchType = true;
                        strParameter += paraInfo.ParameterType.Name;

                        paraInfoCtr++;
                    }
                    if (bisSearchType)
                    {
                        if (!firstMethod)
                            strMethods += "; ";
                        firstMethod = false;
                        strMethods = strMethods + strReturn + " "
                                    + method.Name + "(" + strParameter + ")";
                    }
                }
            }
            return strMethods.Split(new char[] { ';' },
                               StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Returns the command to a state with no method chosen. The primary definition, target,
        /// target method and parameters are cleared, auto-populate is turned off and target
        /// persistence is set to null. Edit commands also lose their secondary definition, target
        /// and parameters; search commands lose their list control descriptor.
        /// </summary>
        public static void ResetCommandProperties(CommandDescriptor cDs)
        {
            cDs.AutoPopulate = false;
            cDs.TargetMethod = "";
            cDs.ParameterDescriptors.Clear();
            cDs.TargetFormPersistence = null;
            cDs.PrimaryMethodDefinition = "";
            cDs.PrimaryTarget = "";
            if (cDs is EditCommandDescriptor)
            {
                EditCommandDescriptor cDsEdit = (EditCommandDescriptor)cDs;
                cDsEdit.SecondaryMethodDefinition = "";
                cDsEdit.SecondaryTarget = "";
                cDsEdit.SecondaryMethodParameterDescriptors.Clear();
            }
            else if (cDs is SearchCommandDescriptor)
            {
                SearchCommandDescriptor cDsSrch = (SearchCommandDescriptor)cDs;
                cDsSrch.ListControlDescriptor = null;
            }
        }

        /// <summary>
        /// Returns a new array one element longer, with newItem at the end; the input array is not
        /// modified, and a null input throws at the ArrayList constructor.
        /// </summary>
        static string[] AddStringToArray(string[] arr, string newItem)
        {
            ArrayList array = new ArrayList(arr);
            array.Add(newItem);
            string[] newArray = (string[])array.ToArray(typeof(string));
            return newArray;
        }

        /// <summary>
        /// Lists public methods in the same " ReturnType Name(...)" format as GetMethods. It keeps
        /// only those that neither return nor take a TDBindingList, and whose non-generic
        /// parameters all pass IsSupportedType. Other generic parameters, such as
        /// Nullable&lt;Int32&gt;, are allowed and shown through GetGenericTypeName. Other generic
        /// return types keep the raw name, such as "List`1". Parameterless inherited methods such
        /// as ToString, and property getters, qualify too. The result is not stored in AllMethods.
        /// </summary>
        public static string[] GetCustomMethods(Type typPersit)
        {
            string strMethods = " ";
            bool firstMethod = true;
            MethodInfo[] methodArray = typPersit.GetMethods();
            int MethodCount = methodArray.GetLength(0);

            foreach (MethodInfo method in methodArray)
            {
                if (method.IsPublic)
                {
                    Type returnType = method.ReturnParameter.ParameterType;
                    string strReturn;
                    if (returnType.Name == "Void")
                        strReturn = "void";
                    else if (IsGenericBindingList(returnType))
                        strReturn = GetGenericTypeName(returnType, false);
                    else
                        strReturn = returnType.Name;
                    string strParameter = "";
                    bool hasGenericParameterType = false;
                    // An unsupported parameter adds only its separator to the text; the flag then
                    // drops the whole method below.
                    bool hasUnsupportedParameters = false;
                    ParameterInfo[] paraInfoArray = method.GetParameters();
                    int paraInfoCtr = 0;
                    foreach (ParameterInfo paraInfo in paraInfoArray)
                    {
                        if (paraInfoCtr != 0)
                            strParameter += ", ";
                        if (paraInfo.ParameterType.IsGenericType)
                        {
                            if (IsGenericBindingList(paraInfo.ParameterType))
                                hasGenericParameterType = true;
                            strParameter += GetGenericTypeName(paraInfo.ParameterType, false);
                        }
                        else if (IsSupportedType(paraInfo.ParameterType))
                            strParameter += paraInfo.ParameterType.Name;
                        else
                            hasUnsupportedParameters = true;
                        paraInfoCtr++;
                    }
                    if (!IsGenericBindingList(returnType) && !hasGenericParameterType
                        && !hasUnsupportedParameters)
                    {
                        if (!firstMethod)
                            strMethods += "; ";
                        else
                            firstMethod = false;
                        strMethods = strMethods + strReturn + " "
                        + method.Name + "(" + strParameter + ")";
                    }
                }
            }
            return strMethods.Split(new char[] { ';' },
                               StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Accepts the primitive types plus decimal, string, DateTime and byte[]. Nullable types
        /// are not unwrapped here, so int? returns false unless the caller unwraps it first; enums
        /// and Guid also return false.
        /// </summary>
        static internal bool IsSupportedType(Type propType)
        {
            if (propType.IsPrimitive)
                return true; // handles int, double and so on
            if ((propType == typeof(decimal)) ||
                    (propType == typeof(string)) ||
                    (propType == typeof(DateTime)) ||
                    (propType == typeof(System.Byte[])))
                    return true;
            return false;
        }

        /// <summary>
        /// Lists every public method with no filtering, formatting generic return and parameter
        /// types through GetGenericTypeName. A method returning List&lt;Customer&gt; appears as "
        /// List&lt;Customer&gt; Load(Int32)". The array is also stored in AllMethods, replacing the
        /// previous one.
        /// </summary>
        public static string[] GetMethods(Type typPersit)
        {
            string strMethods = " ";
            bool firstMethod = true;
            MethodInfo[] methodArray = typPersit.GetMethods();
            int MethodCount = methodArray.GetLength(0);

            foreach (MethodInfo method in methodArray)
            {
                if (method.IsPublic)
                {
                    Type returnType = method.ReturnParameter.ParameterType;
                    string strReturn;
                    if (returnType.Name == "Void")
                        strReturn = "void";
                    else if (returnType.IsGenericType)
                        strReturn = GetGenericTypeName(returnType, false);
                    else
                        strReturn = returnType.Name;
                    string strParameter = "";
                    ParameterInfo[] paraInfoArray = method.GetParameters();
                    int paraInfoCtr = 0;
                    foreach (ParameterInfo paraInfo in paraInfoArray)
                    {
                        if (paraInfoCtr != 0)
                            strParameter += ", ";
                        if (paraInfo.ParameterType.IsGenericType)
                            strParameter += GetGenericTypeName(paraInfo.ParameterType, false);
                        else
                            strParameter += paraInfo.ParameterType.Name;
                        paraInfoCtr++;
                    }
                    if (!firstMethod)
                        strMethods += "; ";
                    firstMethod = false;
                    strMethods = strMethods + strReturn + " "
                        + method.Name + "(" + strParameter + ")";
                }
            }
            AllMethods = strMethods.Split(new char[] { ';' },
                               StringSplitOptions.RemoveEmptyEntries);
            return AllMethods;
        }

        /// <summary>
        /// Keeps only public methods that return or take a TDBindingList, the reverse of
        /// GetCustomMethods. With includeReturnTypes false the return part is empty, so entries
        /// start with two spaces, as in "  Load(Int32)". Binding-list parameters appear as
        /// "TDBindingList&lt;Customer&gt;" and nullable ones as "Int32?". Other generic parameters
        /// add only their separator, and plain types use their raw Name. The array replaces
        /// AllMethods.
        /// </summary>
        public static string[] GetGenericCollectionMethods(Type typPersit, bool includeReturnTypes)
        {
            string strMethods = " ";
            bool firstMethod = true;
            MethodInfo[] methodArray = typPersit.GetMethods();
            int MethodCount = methodArray.GetLength(0);

            foreach (MethodInfo method in methodArray)
            {
                if (method.IsPublic)
                {
                    Type returnType = method.ReturnParameter.ParameterType;
                    string strReturn = "";
                    if (includeReturnTypes)
                    {
                        if (returnType.Name == "Void")
                            strReturn = "void";
                        else if (returnType.IsGenericType)
                            strReturn = GetGenericTypeName(returnType, false);
                        else
                            strReturn = returnType.Name;
                    }
                    string strParameter = "";
                    bool hasGenericParameterType = false;
                    ParameterInfo[] paraInfoArray = method.GetParameters();
                    int paraInfoCtr = 0;
                    foreach (ParameterInfo paraInfo in paraInfoArray)
                    {
                        if (paraInfoCtr != 0)
                            strParameter += ", ";
                        if (paraInfo.ParameterType.IsGenericType)
                        {
                            if (IsGenericBindingList(paraInfo.ParameterType))
                            {
                                hasGenericParameterType = true;
                                strParameter += GetGenericTypeName(paraInfo.ParameterType, false);
                            }
                            else
                                if (paraInfo.ParameterType.IsGenericType
                                    && paraInfo.ParameterType.GetGenericTypeDefinition() == typeof(Nullable<>))
                                    strParameter += Nullable.GetUnderlyingType(paraInfo.ParameterType).Name + "?";
                        }
                        else
                            strParameter += paraInfo.ParameterType.Name;
                        paraInfoCtr++;
                    }
                    if (IsGenericBindingList(returnType) || hasGenericParameterType)
                    {
                        if (!firstMethod)
                            strMethods += "; ";
                        firstMethod = false;
                        strMethods = strMethods + strReturn + " "
                        + method.Name + "(" + strParameter + ")";
                    }
                }
            }
            AllMethods = strMethods.Split(new char[] { ';' },
                               StringSplitOptions.RemoveEmptyEntries);
            return AllMethods;
        }

        /// <summary>
        /// Matches by the generic definition's simple name only, so any generic type named
        /// TDBindingList`1 counts, closed or open, in any namespace. A non-generic class deriving
        /// from a TDBindingList returns false.
        /// </summary>
        public static bool IsGenericBindingList(Type genType)
        {
            if (!genType.IsGenericType)
                return false;
            string baseTypeName = genType.GetGenericTypeDefinition().Name;
            if (baseTypeName == "TDBindingList`1")
                return true;
            return false;
        }

        /// <summary>
        /// Finds, in the entry assembly, the first type named Settings whose direct base type is
        /// named ApplicationSettingsBase. It reads that type's static Default instance and returns
        /// its UsePolicyInjectionBlock property. A missing type, instance or property, or a null
        /// value, gives false; a non-bool value throws InvalidCastException. The scan repeats on
        /// every call because nothing is cached. If GetEntryAssembly returns null, GetTypes throws
        /// NullReferenceException.
        /// </summary>
        internal static bool UsesPolicyInjection()
        {
            Assembly assem = Assembly.GetEntryAssembly();
            Type[] types = assem.GetTypes();
            Type tSettings = null;
            foreach (Type t in types)
            {
                if (t.Name == "Settings"
                    && t.BaseType.Name == "ApplicationSettingsBase")
                {
                    tSettings = t;
                    break;
                }
            }
            if (tSettings != null)
            {
                PropertyInfo pDefault = tSettings.GetProperty("Default");
                if (pDefault != null)
                {
                    object oDefault = pDefault.GetValue(null, null);
                    if (oDefault != null)
                    {
                        //check if it has a boolean property UsePolicyInjectionBlock
                        PropertyInfo propInfo = oDefault.GetType().GetProperty("UsePolicyInjectionBlock");
                        if (propInfo != null)
                        {
                            object oUsePolicyInjectionBlock = propInfo.GetValue(oDefault, null);
                            if (oUsePolicyInjectionBlock != null)
                            {
                                return (bool)oUsePolicyInjectionBlock;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only types carrying DataObjectAttribute directly (inherit is false) are considered for
        /// Policy Injection, and only when UsesPolicyInjection returns true. Otherwise, and when no
        /// suitable Create is found, the type is built by Activator.CreateInstance, which needs a
        /// public parameterless constructor.
        /// </summary>
        private static object CreateInstanceUsingPolicyInjectionIfAsked(Type InstanceType)
        {
            //check whether the type has attribute DataObject
            object[] attribs = InstanceType.GetCustomAttributes(typeof(DataObjectAttribute), false);
            if (attribs.Length < 1)
                return Activator.CreateInstance(InstanceType);

            if (UsesPolicyInjection())
            {
                Type t = typeof(Microsoft.Practices.EnterpriseLibrary.PolicyInjection.PolicyInjection);
                MethodInfo method = null;
                MethodInfo[] methodInfoArray = t.GetMethods(BindingFlags.Public | BindingFlags.Static);
                // Takes the first public static Create with exactly one parameter, in reflection
                // order; it is closed over InstanceType below.
                foreach (MethodInfo minfo in methodInfoArray)
                {
                    if (minfo.Name == "Create")
                    {
                        ParameterInfo[] parameters = minfo.GetParameters();
                        if (parameters.Length == 1)
                        {
                            method = minfo;
                            break;
                        }
                    }
                }

                if (method != null)
                {
                    Type[] genericMethodParameters = new Type[1];
                    genericMethodParameters[0] = InstanceType;
                    MethodInfo generic = method.MakeGenericMethod(genericMethodParameters);
                    // The argument array holds one null element, so the Create call's single
                    // parameter receives null.
                    return generic.Invoke(null, new Object[1]);
                }
            }
            return Activator.CreateInstance(InstanceType);
        }

        /// <summary>
        /// Reads a public property by name through reflection. null comes back both when the
        /// property does not exist and when its value is null, so callers cannot tell the two
        /// apart. Type.GetProperty throws AmbiguousMatchException when more than one public
        /// property has the name.
        /// </summary>
        internal static object GetPropertyOfControl(object component, string p)
        {
            Type typSource = component.GetType();
            PropertyInfo pInfo = typSource.GetProperty(p);
            if (pInfo == null)
                return null;
            object result = pInfo.GetValue(component, null);
            return result;
        }

        /// <summary>
        /// Looks up an indexed property by name and by the runtime types of the index values. For
        /// the default indexer p is "Item", and { 0 } selects an indexer taking Int32. A null
        /// element in parameters throws at GetType.
        /// </summary>
        internal static object GetPropertyOfControl(object component, string p, object[] parameters)
        {
            Type typSource = component.GetType();
            Type[] paramTypesArray = new Type[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                paramTypesArray[i] = parameters[i].GetType();
            PropertyInfo pInfo = typSource.GetProperty(p, paramTypesArray);
            if (pInfo == null)
                return null;
            object result = pInfo.GetValue(component, parameters);
            return result;
        }

        /// <summary>
        /// Does nothing when no public property has the name. SetValue throws ArgumentException
        /// when the value's type does not fit or the property has no setter.
        /// </summary>
        internal static void SetPropertyOfControl(object component, string propertyName, object value)
        {
            Type typSource = component.GetType();
            PropertyInfo pInfo = typSource.GetProperty(propertyName);
            if (pInfo == null)
                return;
            pInfo.SetValue(component, value, null);
        }

        /// <summary>
        /// Renders a type name in a C#-like short form. List&lt;Customer&gt; gives
        /// "List&lt;Customer&gt;", Dictionary&lt;String, Int32&gt; gives
        /// "Dictionary&lt;String,Int32&gt;" with no space, and an open List&lt;&gt; gives
        /// "List&lt;T&gt;". Type arguments use their plain Name, so List&lt;List&lt;Int32&gt;&gt;
        /// gives "List&lt;List`1&gt;". A non-generic type returns its Name. With returnFullTypeName
        /// the outer namespace is prefixed, as in
        /// "System.Collections.Generic.List&lt;Customer&gt;".
        /// </summary>
        public static string GetGenericTypeName(Type genericType, bool returnFullTypeName)
        {
            int index = genericType.Name.IndexOf("`");
            if (index == -1)
            {
                if (returnFullTypeName)
                    return genericType.Namespace + "." + genericType.Name;
                return genericType.Name;
            }
            string basicTypeName = genericType.Name.Substring(0, index);
            string returnString = basicTypeName;
            Type[] genericArguments = genericType.GetGenericArguments();
            string genericString = "<";
            bool first = true;
            foreach (Type type in genericArguments)
            {
                if (first)
                {
                    genericString += type.Name;
                    first = false;
                }
                else
                    genericString += "," + type.Name;
            }
            genericString += ">";
            returnString += genericString;
            if (returnFullTypeName)
                return genericType.Namespace + "." + returnString;
            return returnString;
        }

        /// <summary>
        /// Returns the names of public parameterless methods that return a TDBindingList, or null
        /// for a null type. A ";" is added before every public method after the first, matching or
        /// not, and the split removes the empty pieces. Trace: methods A, B, C, D where B and D
        /// qualify give ";B;;D", which splits to "B" and "D". No match gives an empty array.
        /// </summary>
        public static string[] GetListValidatorMethods(Type typPersit)
        {
            string strMethods = "";
            bool firstMethod = true;
            if (typPersit == null)
                return null;
            MethodInfo[] methodArray = typPersit.GetMethods();
            int MethodCount = methodArray.GetLength(0);

            foreach (MethodInfo method in methodArray)
            {
                if (method.IsPublic)
                {
                    if (!firstMethod)
                        strMethods += ";";
                    firstMethod = false;
                    Type t = method.ReturnParameter.ParameterType;
                    if (IsGenericBindingList(method.ReturnParameter.ParameterType))
                        if (method.GetParameters().Length == 0)
                            strMethods += method.Name;
                }
            }
            return strMethods.Split(new char[] { ';' },
                               StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Returns the names of public properties, static ones included, whose type, unwrapped from
        /// Nullable, passes IsSupportedType; IsDirty, New and Item are skipped. A null type gives
        /// null, and no qualifying property gives an empty array. Order follows Type.GetProperties,
        /// which is not guaranteed to match declaration order.
        /// </summary>
        public static string[] GetMembers(Type typDomain)
        {
            string strMethods = "";
            bool firstMethod = true;
            if (typDomain == null)
                return null;
            PropertyInfo[] propInfoArray = typDomain.GetProperties();
            foreach (PropertyInfo propInfo in propInfoArray)
            {
                if (propInfo.PropertyType.IsPublic)
                {
                    Type propType = propInfo.PropertyType;
                    if (propType.IsGenericType
                        && propType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        propType = Nullable.GetUnderlyingType(propInfo.PropertyType);
                    }

                    if (IsSupportedType(propType))
                    {
                        if (propInfo.Name == "IsDirty" || propInfo.Name == "New"
                            || propInfo.Name == "Item")
                            continue;
                        if (!firstMethod)
                            strMethods += ";";
                        firstMethod = false;
                        strMethods += propInfo.Name;
                    }
                }
            }
            return strMethods.Split(new char[] { ';' },
                               StringSplitOptions.RemoveEmptyEntries);
        }


        /// <summary>
        /// Builds a control name from the manager's NamingConvention, where {0} is the field and
        /// {1} is the control type name. A counter is appended until the container has no component
        /// with that name, for example "CustomerTextBox", then "CustomerTextBox1". Spaces are
        /// removed before the uniqueness check.
        /// </summary>
        internal static string NameOfControl(string p, Type type, FormManager bindingManager)
        {
            string ncStr = bindingManager.NamingConvention.Replace(" ", "");
            ncStr = ncStr.Replace("{0}", p);
            ncStr = ncStr.Replace("{1}", type.Name);
            int i = 1;
            // The manager's ParentControl must be a Form with a non-null Container; otherwise the
            // cast or the lookup below throws.
            Form parent = (Form)bindingManager.ParentControl;
            IComponent comp = parent.Container.Components[ncStr];
            while (comp != null)
            {
                ncStr = bindingManager.NamingConvention.Replace(" ", "");
                ncStr = ncStr.Replace("{0}", p);
                ncStr = ncStr.Replace("{1}", type.Name);
                // The counter starts at 1. Each failed lookup rebuilds the name from the
                // convention and appends the next number, so suffixes do not accumulate:
                // "CustomerTextBox1" then "CustomerTextBox2", not "CustomerTextBox12".
                ncStr += i.ToString();
                i++;
                comp = parent.Container.Components[ncStr];
            }
            // This last pass removes spaces that came in through p, after the lookups have already
            // run.
            ncStr = ncStr.Replace(" ", "");
            return ncStr;
        }

        /// <summary>
        /// When configPath is non-empty and bUseRemoting is true, and bConfigured is not yet set,
        /// the registered well-known client types are searched for InstanceType. If it is not among
        /// them, the file at configPath is loaded with RemotingConfiguration.Configure. The runtime
        /// then hands out proxies for types that file registers as well-known client types. Because
        /// bConfigured is one flag for all types, later calls with another type or path skip both
        /// steps. Exceptions from either step or from creation reach the caller.
        /// </summary>
        internal static object CreateInstance(Type InstanceType, bool bUseRemoting, string configPath)
        {
            try
            {
                if (configPath != string.Empty)
                {
                    if (bUseRemoting)
                    {
                        if (!Common.bConfigured)
                        {
                            WellKnownClientTypeEntry[] wellKnownTypeEntries = RemotingConfiguration.GetRegisteredWellKnownClientTypes();
                            IEnumerator enumerator = wellKnownTypeEntries.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                WellKnownClientTypeEntry wellKnownEntry = (WellKnownClientTypeEntry)enumerator.Current;
                                Type t = wellKnownEntry.ObjectType;
                                if (t == InstanceType)
                                {
                                    Common.bConfigured = true;
                                    break;
                                }
                            }
                        }

                        if (!Common.bConfigured)
                        {
                            RemotingConfiguration.Configure(configPath, false);
                            Common.bConfigured = true;
                        }
                    }
                }
                return CreateInstanceUsingPolicyInjectionIfAsked(InstanceType);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Skips the remoting step and goes straight to the Policy Injection check and the
        /// Activator fallback.
        /// </summary>
        internal static object CreateInstance(Type InstanceType)
        {
            return Common.CreateInstance(InstanceType, false, string.Empty);

        }

        /// <summary>
        /// p counts only descriptors not marked deleted, starting at 0. Trace over [A alive, B
        /// deleted, C alive]: p=0 returns A; p=1 passes B, whose counter is still 0, and returns C.
        /// An index past the last live descriptor returns null.
        /// </summary>
        internal static CommandDescriptor GetComandDescriptorAtIndex(int p, DescritporCollection<CommandDescriptor> descritporCollection)
        {
            int aliveFieldDescritors = -1;
            foreach (CommandDescriptor fDescriptor in descritporCollection)
            {
                if (fDescriptor.MarkDeleted == false)
                {
                    aliveFieldDescritors++;
                }
                if (aliveFieldDescritors == p)
                    return fDescriptor;
            }
            return null;
        }

        /// <summary>
        /// Same position lookup over menu command descriptors, returned through the base
        /// CommandDescriptor type.
        /// </summary>
        internal static CommandDescriptor GetComandDescriptorAtIndex(int p, DescritporCollection<MenuCommandDescriptor> descritporCollection)
        {
            int aliveFieldDescritors = -1;
            foreach (CommandDescriptor fDescriptor in descritporCollection)
            {
                if (fDescriptor.MarkDeleted == false)
                {
                    aliveFieldDescritors++;
                }
                if (aliveFieldDescritors == p)
                    return fDescriptor;
            }
            return null;
        }

        /// <summary>
        /// Counts descriptors not marked deleted; an empty collection gives 0.
        /// </summary>
        internal static int EnabledFieldDescriptorsCount(DescritporCollection<FieldDescriptor> descritporCollection)
        {
            int aliveFieldDescritors = 0;
            foreach (FieldDescriptor fDescriptor in descritporCollection)
            {
                if (fDescriptor.MarkDeleted == false)
                {
                    aliveFieldDescritors++;
                }
            }
            return aliveFieldDescritors;
        }

        /// <summary>
        /// Same live count for command descriptors.
        /// </summary>
        internal static int EnabledCommandDescriptorsCount(DescritporCollection<CommandDescriptor> descritporCollection)
        {
            int aliveFieldDescritors = 0;
            foreach (CommandDescriptor cDescriptor in descritporCollection)
            {
                if (cDescriptor.MarkDeleted == false)
                {
                    aliveFieldDescritors++;
                }
            }
            return aliveFieldDescritors;
        }

        /// <summary>
        /// Succeeds only when the live descriptor at position fieldIndex also has the given
        /// DisplayName; the comparison is on DisplayName, not Field. With live fields [Name, Age],
        /// ("Age", 1) returns Age, while ("Age", 0) returns null.
        /// </summary>
        internal static FieldDescriptor GetFieldDescriptorByFieldName
            (DescritporCollection<FieldDescriptor> descritporCollection, string value, int fieldIndex)
        {
            int aliveCtr = -1;
            foreach (FieldDescriptor fDescriptor in descritporCollection)
            {
                if (fDescriptor.MarkDeleted == false)
                {
                    aliveCtr++;
                    if (fDescriptor.DisplayName == value
                        && aliveCtr == fieldIndex)
                        return fDescriptor;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by reference to the bound control; deleted descriptors are skipped even if they
        /// still point at it.
        /// </summary>
        internal static FieldDescriptor GetFieldDescriptorByControl
            (DescritporCollection<FieldDescriptor> descritporCollection, Control ctrl)
        {
            foreach (FieldDescriptor fDescriptor in descritporCollection)
            {
                if (fDescriptor.MarkDeleted == false
                    && fDescriptor.Control == ctrl)
                    return fDescriptor;
            }
            return null;
        }

        /// <summary>
        /// Returns the first live descriptor whose Field equals value exactly. This overload
        /// compares Field, while the indexed overload compares DisplayName.
        /// </summary>
        internal static FieldDescriptor GetFieldDescriptorByFieldName(
            DescritporCollection<FieldDescriptor> descritporCollection, string value)
        {
            foreach (FieldDescriptor fDescriptor in descritporCollection)
            {
                if (fDescriptor.MarkDeleted == false
                    && fDescriptor.Field == value)
                    return fDescriptor;
            }
            return null;
        }

        /// <summary>
        /// Converts with Convert.ChangeType and falls back to parsing a Guid; any other failed
        /// cast, such as null to a value type, gives null. Only InvalidCastException is caught, so
        /// bad text such as "abc" to Int32 raises a FormatException to the caller.
        /// </summary>
        internal static object ChangeType(object oValue, Type targetType)
        {
            try
            {
                // Convert.ChangeType uses the current culture. Its FormatException or
                // OverflowException, for example "300" to Byte, passes through uncaught.
                object returnVal = Convert.ChangeType(oValue, targetType);
                return returnVal;
            }
            catch (InvalidCastException)
            {
                try
                {
                    // Guid text is parsed by the Guid constructor. If that throws, including for a
                    // null value, the inner catch is reached and, with Guid as the target, the
                    // method returns null.
                    if (targetType == typeof(Guid))
                        return new Guid(oValue.ToString());
                }
                catch
                {
                    switch (targetType.Name)
                    {
                        case "Int32":
                        case "Int16":
                        case "Int64":
                            return 0;
                        case "Decimal":
                            return new decimal(0);
                    }
                }
                return null;
            }

        }

        internal static object ReadFromControl(System.ComponentModel.Component control, Type propType)
        {
            // A null control gives null before any type check.
            if (control == null)
                return null;
            Type ctrlType = control.GetType();
            object val = null;
            // Dispatches on the control's runtime type name, so only those exact class names are
            // read; any other type, including a subclass with another name, gives null. The
            // "DropDownList" case reads SelectedValue through a ComboBox cast. Date pickers return
            // only the date part of Value.
            switch (ctrlType.Name)
            {
                case "TextBox":
                    val = ((TextBox)control).Text;
                    break;
                case "CheckBox":
                    val = ((CheckBox)control).Checked;
                    break;
                case "DateTimePicker":
                case "TDDateTimePicker":
                    val = ((DateTimePicker)control).Value.Date;
                    break;
                case "RadioButton":
                    val = ((RadioButton)control).Checked;
                    break;
                case "DropDownList":
                    val = ((ComboBox)control).SelectedValue;
                    break;
                case "Label":
                    val = ((Label)control).Text;
                    break;
                default:
                    return null;
            }
            try
            {
                // For a Nullable<T> target the underlying T is used for conversion; for a string
                // target, empty text becomes null. Any failure in the conversion is caught and
                // gives null. So "42" to Int32 yields 42, but "abc" to Int32, or "" to int?,
                // yields null.
                if (propType.IsGenericType
                    && propType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    propType = Nullable.GetUnderlyingType(propType);
                else if (propType == typeof(string) || propType == typeof(System.String))
                    val = string.IsNullOrEmpty((string)val) ? null : val;
                val = ChangeType(val, propType);
            }
            catch
            {
                val = null;
            }
            return val;
        }

    }
}
