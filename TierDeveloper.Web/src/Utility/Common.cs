/*
 * Static helpers shared by the web form manager controls and their designers. At run time they
 * turn parameter text such as "$user" or "today+3days" into values, move values between controls
 * and object properties through ChangeType, and look up command descriptors in a control tree. At
 * design time they place new controls by reading the CSS top and left of existing controls, build
 * unique IDs, and attach validators. They also describe a type's public methods as "Return
 * Name(P1, P2)" strings, which SplitMethodDefinition parses back into parameter descriptors
 * through CreateParameters. Most tree searches go through GetFormControls, so the static ParentID
 * it honours affects them all.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Reflection;
using TierDeveloper.Web.UI.WebControls;
using TierDeveloper.Web.UI.WebControls.Designer;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.IO;
using System.Collections;
using System.Configuration.Assemblies;
using TierDeveloper.Web.UI.Validators;
using Microsoft.Practices.EnterpriseLibrary.Security;
using Microsoft.Practices.EnterpriseLibrary.PolicyInjection;
using Point = System.Drawing.Point;
using DTEManager = TierDeveloper.Windows.Forms.Utility.DTEManager;

namespace TierDeveloper.Web.Utility
{
    /// <summary>
    /// Every member is static except MakeNullableType, which can only be called on an instance.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Pixel offsets used for placement. Labels start at left 20, and their inputs sit 80 px
        /// further right. A new row goes 25 px below the lowest existing control, and a new command
        /// goes 20 px right of the rightmost command.
        /// </summary>
        private const int HORIZONTAL_START = 20;
        private const int VERTICAL_START = 10;
        private const int LABEL_CONTROL_DISTANT = 80;
        private const int COMMAND_COMMAND_DISTANCE = 20;
        private const int VERTICAL_DISTANCE = 25;
        /// <summary>
        /// CSS property names and the position value written into, and read back from, each
        /// control's Style collection.
        /// </summary>
        private const string POSITION = "position";
        private const string LEFT = "left";
        private const string TOP = "top";
        private const string ZINDEX = "z-index";
        private const string ABSOLUTE = "absolute";

        /// <summary>
        /// ID of a control that GetFormControls leaves out together with its whole subtree. Because
        /// it is static, one setting is seen by every caller in the application domain until it is
        /// set again; null or empty turns the exclusion off.
        /// </summary>
        private static string _parentID = string.Empty;

        public static string ParentID
        {
            get
            {
                return Common._parentID;
            }
            set
            {
                Common._parentID = value;
            }
        }

        /// <summary>
        /// Input is lowercased and trimmed first, so "TODAY + 2 Days" works. Bare "today" gives
        /// today's date. Other non-empty text goes to Convert.ToDateTime, which throws on text it
        /// cannot parse, and empty text gives DateTime.MinValue. Any failure while reading an
        /// offset falls back to today.
        /// </summary>
        public static DateTime GetDateTimeFromString(string val)
        {
            val = val.ToLower().Trim();

            #region ""
            // Example: "today-2months" leaves "-2months" for GetAllValues, which yields Operator
            // "-", Number "2" and TimeVal "Months". That gives AddMonths(-2).
            if (val.StartsWith("today"))
            {
                if (val == "today")
                    return System.DateTime.Today;

                try
                {
                    // Substring(5) removes the five letters of "today", so only the offset text is
                    // parsed.
                    Hashtable values = GetAllValues(val.Substring(5));

                    // GetAllValues sets TimeVal on every path, so this lookup always finds a
                    // value. Operator is only present when the offset starts with + or -, and its
                    // absence makes the ToString calls below throw, which lands in the catch and
                    // returns today.
                    string TimeVal = values["TimeVal"].ToString();

                    if (TimeVal == "Days")
                    {
                        // The sign and number are joined before conversion, so "+" and "3" become
                        // 3 and "-" and "3" become -3. Days are converted as double, so
                        // "today+1.5days" adds a day and a half.
                        double days = Convert.ToDouble(values["Operator"].ToString() + values["Number"].ToString());
                        return System.DateTime.Today.AddDays(days);
                    }
                    else if (TimeVal == "Months")
                    {
                        // Months and years must be whole numbers. An offset such as "+1.5months"
                        // makes Convert.ToInt32 throw, and the catch returns today.
                        int months = Convert.ToInt32(values["Operator"].ToString() + values["Number"].ToString());
                        return System.DateTime.Today.AddMonths(months);
                    }
                    else if (TimeVal == "Years")
                    {
                        int years = Convert.ToInt32(values["Operator"].ToString() + values["Number"].ToString());
                        return System.DateTime.Today.AddYears(years);
                    }
                    return System.DateTime.Today;
                }
                catch
                {
                    return System.DateTime.Today;
                }
            }
            else
                if (val != "")
                    return Convert.ToDateTime(val);
                else
                    return new System.DateTime();
            #endregion
        }

        /// <summary>
        /// Splits an offset such as "+3 days" into Operator, Number and TimeVal entries. The first
        /// character is always dropped from the rest of the text, whether or not it was + or -. So
        /// "3days" loses its "3", gets no Operator and leaves an empty Number. Empty or all-space
        /// input makes Substring(0, 1) throw.
        /// </summary>
        public static Hashtable GetAllValues(string val)
        {
            val = val.Trim();
            Hashtable returnVal = new Hashtable(3);

            string ch = "";

            #region ""
            // Only a leading "+" or "-" is recorded as the operator. The Hashtable then holds two
            // or three entries.
            ch = val.Substring(0, 1);
            if (ch == "+" | ch == "-")
                returnVal.Add("Operator", ch);

            int readBack = 0;

            // Example: "-2 months" leaves "2 months" here.
            ch = val.Substring(1).Trim();
            // The plural suffix is tested first. readBack is set to the length of the suffix
            // found, so exactly that many characters are cut from the end.
            if (ch.EndsWith("days") | ch.EndsWith("day"))
            {
                returnVal.Add("TimeVal", "Days");
                if (ch.EndsWith("days"))
                    readBack = 4;
                else
                    readBack = 3;
            }
            else if (ch.EndsWith("months") | ch.EndsWith("month"))
            {
                returnVal.Add("TimeVal", "Months");

                if (ch.EndsWith("months"))
                    readBack = 6;
                else
                    readBack = 5;
            }
            else if (ch.EndsWith("years") | ch.EndsWith("year"))
            {
                returnVal.Add("TimeVal", "Years");

                if (ch.EndsWith("years"))
                    readBack = 5;
                else
                    readBack = 4;
            }
            else
                returnVal.Add("TimeVal", "Days");

            // Continuing the example, "2 months" with readBack 6 leaves "2 ", which is trimmed to
            // "2". The Number is kept as text and is only converted by the caller.
            ch = ch.Substring(0, ch.Length - readBack);
            ch = ch.Trim();

            returnVal.Add("Number", ch);
            #endregion

            return returnVal;
        }

        /// <summary>
        /// Returns the descriptor's value with two substitutions. Any casing of "$user" is replaced
        /// by the current web request's user name, which needs an HttpContext. A value starting
        /// with "today" is evaluated to a date, but only when DataType is the text "DateTime". Any
        /// other value comes back unchanged. Value must not be null, because ToString is called on
        /// it.
        /// </summary>
        public static object ResolveParameter(ParameterDescriptor pDs)
        {
            object ret = pDs.Value;
            if (ret.ToString().ToLower() == "$user")
            {
                ret = System.Web.HttpContext.Current.User.Identity.Name;
            }
            else if (typeof(DateTime).Name.Equals(pDs.DataType) && (ret.ToString().ToLower().StartsWith("today")))
            {
                ret = GetDateTimeFromString(ret.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Same substitutions as the descriptor overload, but with no data type to check. Any text
        /// starting with "today" is evaluated, so "todays note" passes through
        /// GetDateTimeFromString and comes back as today's date.
        /// </summary>
        public static object ResolveParameter(string szParameter)
        {
            object ret = szParameter;
            if (ret.ToString().ToLower() == "$user")
            {
                ret = System.Web.HttpContext.Current.User.Identity.Name;
            }
            else if (ret.ToString().ToLower().StartsWith("today"))
            {
                ret = GetDateTimeFromString(ret.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Flattens the descendants of pParent depth-first, each parent before its children, and
        /// leaves pParent itself out. The control whose ID matches ParentID is skipped: the
        /// continue also bypasses the recursion below, so its whole subtree is skipped. The match
        /// is case-sensitive.
        /// </summary>
        public static List<Control> GetFormControls(Control pParent)
        {
            List<Control> col = new List<Control>();
            foreach (Control ctrl in pParent.Controls)
            {
                try
                {
                    if (ParentID != null && ParentID != string.Empty &&
                        string.Compare(ctrl.ID, ParentID) == 0)
                        continue;

                    col.Add(ctrl);
                }
                catch { }
                // Children are visited after their parent is added, which gives the parent-first
                // order that GetControl and GetCommandDescriptor rely on when they return the
                // first match.
                if (ctrl.Controls.Count > 0)
                {
                    col.AddRange(GetFormControls(ctrl));
                }
            }
            return col;
        }

        /// <summary>
        /// This method is used to reset the view properties of ommand property bag
        /// </summary>
        /// <param name="cDs">Command Descriptor whose view properties are to be rest</param>
        public static void ResetCommandProperties(CommandDescriptor cDs)
        {
            // Clears everything that SplitMethodDefinition and CreateParameters derive from a
            // method definition, so a command can be bound again from scratch. AutoPopulate is
            // stored as text, not as a bool.
            cDs.AutoPopulate = "false";
            cDs.TargetMethod = "";
            cDs.ParameterDescriptors.Clear();
            cDs.TargetFormPersistence = null;
            cDs.PrimaryMethodDefinition = "";
            cDs.PrimaryTarget = "";

            /// set the SecondaryMethodDefintion for Edit Command Descriptor
            if (cDs is EditCommandDescriptor)
            {
                EditCommandDescriptor eCmdw = (EditCommandDescriptor)cDs;
                eCmdw.SecondaryMethodDefinition = "";
                eCmdw.SecondaryTarget = "";
                eCmdw.SecondaryMethodParameterDescriptors.Clear();
            }
            else if (cDs is SearchCommandDescriptor)
            { /// clear the ListControlItem of Search Command Descriptor
                SearchCommandDescriptor sCmdw = (SearchCommandDescriptor)cDs;
                sCmdw.ListControlItem = null;
            }
        }

        /// <summary>
        /// Types without a DataObjectAttribute declared directly on them, not inherited, are built
        /// with Activator's public parameterless constructor. Tagged types go through the Policy
        /// Injection block when the appSettings switch is on. In every other case, including when
        /// no suitable Create overload is found, Activator is used as well.
        /// </summary>
        internal static object CreateInstance(Type typeToCreate)
        {
            object[] attributes = typeToCreate.GetCustomAttributes(typeof(DataObjectAttribute), false);
            if (attributes.Length < 1)
                return Activator.CreateInstance(typeToCreate);

            #region PolicyFactory or PolicyInjection
            if (UsesPolicyInjection())
            {
                Type policyFactoryType = typeof(PolicyInjection);
                MethodInfo create = null;
                // Picks the first public static Create overload that takes exactly one parameter.
                // MakeGenericMethod then needs it to be generic with one type parameter, or it
                // throws.
                foreach (MethodInfo mi in policyFactoryType.GetMethods(BindingFlags.Static | BindingFlags.Public))
                {
                    if (mi.Name == "Create")
                    {
                        ParameterInfo[] parms = mi.GetParameters();
                        if (parms.Length == 1)
                        {
                            create = mi;
                            break;
                        }
                    }
                }

                if (create != null)
                {
                    Type[] theTypeArray = new Type[1] { typeToCreate };
                    MethodInfo genericMethod = create.MakeGenericMethod(theTypeArray);
                    // The single argument passed to Create is a null element.
                    object[] args = new object[1];
                    return genericMethod.Invoke(null, args);
                }
            }
            #endregion

            return Activator.CreateInstance(typeToCreate);
        }

        /// <summary>
        /// Type.GetMethod by name alone returns the only public method of that name, or null. Only
        /// when overloads make it ambiguous are candidates compared with args. Both the parameter
        /// count and each short type name must equal the argument's runtime type name, with "&amp;"
        /// removed so ref and out parameters match. Example: with Save(Order) and Save(Order,
        /// Int32), the args {order, 5} select the second. A null argument throws on GetType. A
        /// derived-class argument does not match a base-class parameter.
        /// </summary>
        public static MethodInfo GetMethod(Type type, string methodName, object[] args)
        {
            try
            {
                return type.GetMethod(methodName);
            }
            catch (AmbiguousMatchException)
            {
                foreach (MethodInfo info in type.GetMethods())
                {
                    if (info.IsPublic && info.Name == methodName)
                    {
                        if (info.GetParameters().Length == args.Length)
                        {
                            int i = 0;
                            bool success = true;
                            foreach (ParameterInfo pi in info.GetParameters())
                            {
                                if (pi.ParameterType.Name.Replace("&", string.Empty) == args[i].GetType().Name.Replace("&", string.Empty))
                                {
                                    i++;
                                }
                                else
                                {
                                    success = false;
                                    break;
                                }
                            }
                            if (success)
                                return info;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Puts a new label and its input on a fresh row 25 px below the lowest control found.
        /// Example: if the lowest top is 60, the label gets left 20px and top 85px, and the input
        /// gets left 100px and top 85px. Nothing is written when cStyle is null, but lStyle must
        /// not be null otherwise.
        /// </summary>
        public static void GetControlPosition(Control pParent, CssStyleCollection lStyle, CssStyleCollection cStyle)
        {
            if (cStyle == null)
                return;

            int verticalPosition = GetMaxVerticalPosition(pParent);

            Point labelPosition = new Point(HORIZONTAL_START, (verticalPosition + VERTICAL_DISTANCE));
            Point controlPosition = new Point(HORIZONTAL_START + LABEL_CONTROL_DISTANT, (verticalPosition + VERTICAL_DISTANCE));

            cStyle.Add(POSITION, ABSOLUTE);
            cStyle.Add(LEFT, controlPosition.X.ToString() + "px");
            cStyle.Add(TOP, controlPosition.Y.ToString() + "px");
            cStyle.Add(ZINDEX, "100");

            lStyle.Add(POSITION, ABSOLUTE);
            lStyle.Add(LEFT, labelPosition.X.ToString() + "px");
            lStyle.Add(TOP, labelPosition.Y.ToString() + "px");
            lStyle.Add(ZINDEX, "100");
        }

        /// <summary>
        /// Places a command 20 px right of the rightmost command and on the row
        /// GetMaxCommandPosition reports. On an empty form that point is (20, 10), which gives left
        /// 40px and top 10px.
        /// </summary>
        public static void GetCommandPosition(Control pParent, CssStyleCollection cStyle)
        {
            Point max = GetMaxCommandPosition(pParent);
            Point controlPosition = new Point(max.X + COMMAND_COMMAND_DISTANCE, max.Y);
            cStyle.Add(POSITION, ABSOLUTE);
            cStyle.Add(LEFT, controlPosition.X.ToString() + "px");
            cStyle.Add(TOP, controlPosition.Y.ToString() + "px");
            cStyle.Add(ZINDEX, "100");
        }

        /// <summary>
        /// Starts at 10 and keeps the largest top among controls of the listed exact types.
        /// Subclasses do not match the == test. Trim('p', 'x') strips the unit, so "120px" becomes
        /// 120. Controls with no top, or a value that is not a whole number such as "12.5px", throw
        /// inside the try and are skipped.
        /// </summary>
        private static int GetMaxVerticalPosition(Control pParent)
        {
            List<Control> ctrls = GetFormControls(pParent);
            int max = VERTICAL_START;
            foreach (Control ctrl in ctrls)
            {
                try
                {
                    if (ctrl.GetType() == typeof(TextBox))
                    {
                        CssStyleCollection cStyle = ((TextBox)ctrl).Style;
                        string topstr = cStyle[TOP].Trim('p', 'x');
                        int top = Convert.ToInt32(topstr);
                        if (top >= max)
                        {
                            max = top;
                        }
                    }
                    else if (ctrl.GetType() == typeof(CheckBox))
                    {
                        CssStyleCollection cStyle = ((CheckBox)ctrl).Style;
                        string topstr = cStyle[TOP].Trim('p', 'x');
                        int top = Convert.ToInt32(topstr);
                        if (top >= max)
                        {
                            max = top;
                        }
                    }
                    else if (ctrl.GetType() == typeof(Calendar))
                    {
                        CssStyleCollection cStyle = ((Calendar)ctrl).Style;
                        string topstr = cStyle[TOP].Trim('p', 'x');
                        int top = Convert.ToInt32(topstr);
                        if (top >= max)
                        {
                            // A calendar also reserves 200 px for its height. Because later
                            // controls must reach the new max, a calendar at top 100 sets max to
                            // 300, and a text box at 250 is then ignored.
                            max = top + 200;
                        }
                    }
                    else if (ctrl.GetType() == typeof(Image))
                    {
                        CssStyleCollection cStyle = ((Image)ctrl).Style;
                        string topstr = cStyle[TOP].Trim('p', 'x');
                        int top = Convert.ToInt32(topstr);
                        if (top >= max)
                        {
                            max = top;
                        }
                    }
                    else if (ctrl.GetType() == typeof(DropDownList))
                    {
                        CssStyleCollection cStyle = ((DropDownList)ctrl).Style;
                        string topstr = cStyle[TOP].Trim('p', 'x');
                        int top = Convert.ToInt32(topstr);
                        if (top >= max)
                        {
                            max = top;
                        }
                    }
                    else if (ctrl.GetType() == typeof(Label))
                    {
                        CssStyleCollection cStyle = ((Label)ctrl).Style;
                        string topstr = cStyle[TOP].Trim('p', 'x');
                        int top = Convert.ToInt32(topstr);
                        if (top >= max)
                        {
                            max = top;
                        }
                    }
                    else if(ctrl.GetType() == typeof(GridView))
                    {
                        CssStyleCollection cStyle = ((GridView)ctrl).Style;
                        string topstr = cStyle[TOP].Trim('p', 'x');
                        int top = Convert.ToInt32(topstr);
                        if (top >= max)
                        {
                            // A grid reserves 160 px below its top in the same way.
                            max = top + 160;
                        }
                    }
                }
                catch { }
            }
            return max;
        }

        /// <summary>
        /// Returns true when some descendant already uses this ID, which is the case the naming
        /// loops retry on. The comparison is case-sensitive, and the subtree excluded by ParentID
        /// is not searched.
        /// </summary>
        public static bool GetUniqueControlID(Control pParentControl, string pControlName)
        {
            List<Control> ctrls = GetFormControls(pParentControl);
            foreach (Control ctrl in ctrls)
            {
                if (ctrl.ID == pControlName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the next command slot. Text boxes, labels and drop-down lists move maxTop one row
        /// below them (top + 25), and a calendar moves it to top + 200. Buttons and link buttons
        /// set maxTop to their own top and set maxLeft to left plus width. Only buttons affect the
        /// horizontal extent.
        /// </summary>
        private static Point GetMaxCommandPosition(Control pParent)
        {
            List<Control> ctrls = GetFormControls(pParent);
            int maxLeft = HORIZONTAL_START;
            int maxTop = VERTICAL_START;
            
            foreach (Control ctrl in ctrls)
            {
                if (ctrl.GetType() == typeof(TextBox))
                {
                    try
                    {
                        CssStyleCollection cStyle = ((TextBox)ctrl).Style;
                        string topstr = cStyle[TOP].Trim('p', 'x');
                        int top = Convert.ToInt32(topstr);
                        if (top >= maxTop)
                        {
                            maxTop = top + VERTICAL_DISTANCE;
                        }
                    }
                    catch { }
                }

                if (ctrl.GetType() == typeof(Label))
                {
                    try
                    {
                        CssStyleCollection cStyle = ((Label)ctrl).Style;
                        string topstr = cStyle[TOP].Trim('p', 'x');
                        int top = Convert.ToInt32(topstr);
                        if (top >= maxTop)
                        {
                            maxTop = top + VERTICAL_DISTANCE;
                        }
                    }
                    catch { }
                }

                if (ctrl.GetType() == typeof(DropDownList))
                {
                    try
                    {
                        CssStyleCollection cStyle = ((DropDownList)ctrl).Style;
                        string topstr = cStyle[TOP].Trim('p', 'x');
                        int top = Convert.ToInt32(topstr);
                        if (top >= maxTop)
                        {
                            maxTop = top + VERTICAL_DISTANCE;
                        }
                    }
                    catch { }
                    continue;
                }
                // Unlike the other branches, the calendar parse is not wrapped in a try, so a
                // calendar without a numeric top makes this method throw.
                if (ctrl.GetType() == typeof(Calendar))
                {
                    CssStyleCollection cStyle = ((Calendar)ctrl).Style;
                    string topstr = cStyle[TOP].Trim('p', 'x');
                    int top = Convert.ToInt32(topstr);
                    if (top >= maxTop)
                    {
                        maxTop = top + 200;
                    }
                }
                // Example: a text box at top 150 raises maxTop to 175. A button at left 20, top
                // 200 and width 100 then sets maxTop to 200 and maxLeft to 120, so
                // GetCommandPosition puts the next command at left 140px and top 200px.
                if (ctrl.GetType() == typeof(Button))
                {
                    try
                    {
                        CssStyleCollection cStyle = ((Button)ctrl).Style;
                        string topstr = cStyle[TOP].Trim('p', 'x');
                        int top = Convert.ToInt32(topstr);
                        if (top >= maxTop)
                        {
                            maxTop = top;
                        }

                        string leftstr = cStyle[LEFT].Trim('p', 'x');
                        int left = Convert.ToInt32(leftstr);
                        // Width is read from the Unit value and converted to a whole number.
                        // Buttons made by CreateCommand have a width of 100.
                        int width = Convert.ToInt32(((Button)ctrl).Width.Value);
                        if (left >= maxLeft)
                        {
                            maxLeft = left + width;
                        }
                    }
                    catch { }
                }

                if (ctrl.GetType() == typeof(LinkButton))
                {
                    try
                    {
                        CssStyleCollection cStyle = ((LinkButton)ctrl).Style;
                        string topstr = cStyle[TOP].Trim('p', 'x');
                        int top = Convert.ToInt32(topstr);
                        if (top >= maxTop)
                        {
                            maxTop = top;
                        }

                        string leftstr = cStyle[LEFT].Trim('p', 'x');
                        int left = Convert.ToInt32(leftstr);
                        int width = Convert.ToInt32(((LinkButton)ctrl).Width.Value);
                        if (left >= maxLeft)
                        {
                            maxLeft = left + width;
                        }
                    }
                    catch { }
                }
            }
            return new Point(maxLeft, maxTop);
        }

        /// <summary>
        /// Looks up "System." plus the name, which resolves exact-case framework names such as
        /// "Int32", "String" or "Byte[]". The switch is reached only when that lookup fails. Of its
        /// names, only the lower-case aliases can get there: "float" maps to Double and "char" to
        /// Char. Any other name gives null.
        /// </summary>
        public static Type GetParamType(string paramType)
        {
            if (Type.GetType("System." + paramType) != null)
            {
                return Type.GetType("System." + paramType);
            }
            else
            {
                switch (paramType.ToString())
                {
                    case "Int32":
                        return typeof(Int32);
                    case "String":
                        return typeof(String);
                    case "Boolean":
                        return typeof(Boolean);
                    case "Byte[]":
                        return typeof(Byte[]);
                    case "DateTime":
                        return typeof(DateTime);
                    case "Double":
                        return typeof(Double);
                    case "Decimal":
                        return typeof(Decimal);
                    case "float":
                        return typeof(double);
                    case "char":
                        return typeof(char);
                    default:
                        return null;
                }
            }

        }

        /// <summary>
        /// Returns the text before the first comma, which drops the assembly part of an
        /// assembly-qualified name. For example, "Acme.Order, Acme" gives "Acme.Order". Text with
        /// no comma is returned unchanged, and null throws.
        /// </summary>
        internal static string GetTypeName(string tmpdomain)
        {
            if (tmpdomain.IndexOf(',') != -1)
            {
                return tmpdomain.Substring(0, tmpdomain.IndexOf(','));
            }
            else
            {
                return tmpdomain;
            }
        }

        /// <summary>
        /// Parses a definition in the form produced by the GetMethods helpers, for example "void
        /// Save(Order, Int32)". With bSecMethod true the secondary definition, target and list of
        /// an EditCommandDescriptor are used, and the cast throws for other descriptors. A
        /// definition without "(" makes Substring throw.
        /// </summary>
        public static void SplitMethodDefinition(Type type, CommandDescriptor cmd, bool bSecMethod)
        {
            string methodDef;
            if (bSecMethod)
            {
                methodDef = ((EditCommandDescriptor)cmd).SecondaryMethodDefinition;
            }
            else
            {
                methodDef = cmd.PrimaryMethodDefinition;
            }
            string target = methodDef.Substring(0, (methodDef.IndexOf("(")));
            target = target.Trim();
            string[] strAray = target.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // The target is updated only when the part before "(" has exactly two words, the
            // return type and the name. "Save(Order)" leaves the previous target in place, and
            // CreateParameters then matches against that.
            if (strAray.Length == 2)
            {
                target = "" + strAray.GetValue(1);
                if (bSecMethod)
                {
                    ((EditCommandDescriptor)cmd).SecondaryTarget = target;
                }
                else
                {
                    cmd.PrimaryTarget = target;
                }
            }

            // Trim removes only the outer parentheses, and "&" is dropped to match the names
            // CreateParameters compares. "(Order, Int32)" becomes "Order" and " Int32"; the
            // leading space is trimmed during matching.
            string parameters = methodDef.Substring(methodDef.IndexOf("("));
            parameters = parameters.Trim(new char[] { '(', ')' });
            parameters = parameters.Replace("&", "");

            if (bSecMethod)
            {
                ((EditCommandDescriptor)cmd).SecondaryMethodParameterDescriptors.Clear();
            }
            else
            {
                // Cleared before rebuilding, so if no overload matches the list ends up empty
                // rather than keeping the old descriptors.
                cmd.ParameterDescriptors.Clear();
            }

            CreateParameters(cmd, parameters.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), type, bSecMethod);
        }

        /// <summary>
        /// This overload is chosen whenever the argument is typed as EditCommandDescriptor. Its
        /// flag has the opposite sense to the other overload: true here means the primary
        /// definition. It is turned around when passed on to CreateParameters.
        /// </summary>
        public static void SplitMethodDefinition(Type type, EditCommandDescriptor cmd, bool getPrimary)
        {
            string methodDef = "";
            if (getPrimary)
            {
                methodDef = cmd.PrimaryMethodDefinition;
            }
            else
            {
                methodDef = cmd.SecondaryMethodDefinition;
            }
            string target = methodDef.Substring(0, (methodDef.IndexOf("(")));
            target = target.Trim();
            string[] strAray = target.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (strAray.Length == 2)
            {
                target = "" + strAray.GetValue(1);
                if (getPrimary)
                {
                    cmd.PrimaryTarget = target;
                }
                else
                {
                    cmd.SecondaryTarget = target;
                }
            }

            string parameters = methodDef.Substring(methodDef.IndexOf("("));
            parameters = parameters.Trim(new char[] { '(', ')' });
            parameters = parameters.Replace("&", "");

            // The descriptors of the parsed definition are rebuilt into its own list.
            if (getPrimary)
            {
                cmd.ParameterDescriptors.Clear();
            }
            else
            {
                cmd.SecondaryMethodParameterDescriptors.Clear();
            }

            // CreateParameters reads the target set above, so the target must be assigned before
            // this call.
            CreateParameters(cmd, parameters.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), type, !getPrimary);
        }

        /// <summary>
        /// Reads the "UsePolicyInjectionBlock" appSettings entry. Only a value of "true" in any
        /// casing turns injection on; a missing entry or any other value leaves it off.
        /// </summary>
        internal static bool UsesPolicyInjection()
        {
            if (System.Configuration.ConfigurationManager.AppSettings["UsePolicyInjectionBlock"] == null)
                return false;

            if (System.Configuration.ConfigurationManager.AppSettings["UsePolicyInjectionBlock"].ToString().ToLower() == "true")
                return true;

            return false;
        }

        /// <summary>
        /// Looks for a public method, inherited ones included, whose name equals the current target
        /// and whose parameter count equals parameters.Length. Each parameter's short type name is
        /// compared, in order, with the trimmed parsed name. Generic types are written as
        /// GetGenericTypeName gives them, such as "Nullable&lt;Int32&gt;", and ref markers are
        /// ignored. The first overload that matches fully stops the search.
        /// </summary>
        public static void CreateParameters(CommandDescriptor cmd, string[] parameters, Type typ, bool bSecMethod)
        {
            MethodInfo[] info = typ.GetMethods();

            foreach (MethodInfo method in info)
            {
                if (method.IsPublic)
                {
                    // Overloads are matched against the target of the list being filled.
                    if (method.Name == (bSecMethod ? ((EditCommandDescriptor)cmd).SecondaryTarget : cmd.PrimaryTarget))
                    {
                        if (method.GetParameters().Length == parameters.Length)
                        {
                            ParameterInfo[] pInfo = method.GetParameters();

                            int counter = 0;
                            bool bSuccess = true;
                            foreach (ParameterInfo pi in pInfo)
                            {
                                // A generic parameter's Name is "Nullable`1" style, so it is
                                // rewritten as "Nullable<Int32>" to match the text that
                                // GetMethods(Type) produces.
                                string pName = pi.ParameterType.Name;
                                if (pi.ParameterType.IsGenericType)
                                {
                                    pName = GetGenericTypeName(pi.ParameterType, false);
                                }

                                if (pName.Replace("&", "") == parameters.GetValue(counter).ToString().Trim())
                                {
                                    ParameterDescriptor p = new ParameterDescriptor();

                                    // The descriptor records the plain type. Nullable<Int32>
                                    // becomes Int32 and a ref Int32 becomes Int32, so the DataType
                                    // never carries "Nullable" or "&".
                                    Type localType = pi.ParameterType;
                                    if (localType.IsGenericType && localType.GetGenericTypeDefinition() == typeof(Nullable<>))
                                        localType = Nullable.GetUnderlyingType(localType);
                                    else if (pi.ParameterType.IsByRef)
                                        localType = pi.ParameterType.GetElementType();
                                    else
                                        localType = pi.ParameterType;

                                    p.DataType = localType.Name;
                                    // Example: "Int32 Count(String, Int32)" gives a String
                                    // descriptor that is hard-coded with value "" and an Int32
                                    // descriptor that is hard-coded with value "0".
                                    if (localType == typeof(string) || localType == typeof(DateTime) || localType == typeof(byte[]))
                                    {
                                        p.Type = ParameterType.eHardCoded;
                                        p.Value = "";
                                    }
                                    else if (!IsSupportedType(localType))
                                    {
                                        // Any type outside IsSupportedType, such as a domain
                                        // class, becomes a domain-object parameter with no default
                                        // value.
                                        p.Type = ParameterType.eDomainObject;
                                    }
                                    else
                                    {
                                        p.Type = ParameterType.eHardCoded;
                                        // Only decimal, int, short and long get "0". Other
                                        // primitives, such as bool, double or byte, start with an
                                        // empty value.
                                        if (localType == typeof(decimal) || localType == typeof(int) || localType == typeof(short) || localType == typeof(Int32) || localType == typeof(long))
                                            p.Value = "0";
                                        else
                                            p.Value = "";
                                    }

                                    if (bSecMethod)
                                    {
                                        ((EditCommandDescriptor)cmd).SecondaryMethodParameterDescriptors.Add(p);
                                    }
                                    else
                                    {
                                        cmd.ParameterDescriptors.Add(p);
                                    }

                                    counter++;
                                }
                                else
                                {
                                    parameters.GetValue(counter).ToString();
                                    bSuccess = false;
                                    // On a mismatch the list being filled is cleared and the next
                                    // overload with the same name and count is tried.
                                    if (bSecMethod)
                                        ((EditCommandDescriptor)cmd).SecondaryMethodParameterDescriptors.Clear();
                                    else
                                        cmd.ParameterDescriptors.Clear();
                                    break;
                                }
                            }
                            if (bSuccess)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts the CLR primitive types plus Decimal, String, DateTime and Byte[]. Enums, Guid,
        /// Nullable wrappers and by-ref types all return false, which is why GetCustomMethods
        /// leaves out methods with ref parameters.
        /// </summary>
        internal static bool IsSupportedType(Type propType)
        {
            if (propType.IsPrimitive)
            {
                return true;
            }
            else if (propType == typeof(Decimal) || propType == typeof(String) || propType == typeof(DateTime) || propType == typeof(Byte[]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Swaps angle brackets for square brackets, so "TDBindingList&lt;Order&gt;" becomes
        /// "TDBindingList[Order]". ParseQueryString reverses the swap. Text that already held
        /// square brackets comes back from the reverse with angle brackets instead.
        /// </summary>
        public static string FormatQueryString(string queryString)
        {
            queryString = queryString.Replace((char)'<', (char)'[');
            queryString = queryString.Replace((char)'>', (char)']');
            return queryString;
        }

        public static string ParseQueryString(string queryString)
        {
            queryString = queryString.Replace((char)'[', (char)'<');
            queryString = queryString.Replace((char)']', (char)'>');
            return queryString;
        }

        /// <summary>
        /// Extracts the method name the same way SplitMethodDefinition does, but stores nothing.
        /// Empty or blank text gives "", and text without "(" throws. If the part before "(" is not
        /// exactly two words it is returned whole: "Save(Order)" gives "Save", and "public void
        /// Save(x)" gives "public void Save".
        /// </summary>
        public static string GetMethodName(string methodDefintion)
        {
            if (methodDefintion.Trim() == "")
            {
                return "";
            }
            string target = methodDefintion.Substring(0, (methodDefintion.IndexOf("(")));
            target = target.Trim();
            string[] strAray = target.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (strAray.Length == 2)
            {
                target = "" + strAray.GetValue(1);
            }
            return target;
        }

        /// <summary>
        /// Lists public methods, inherited ones included, that take searchType directly or by ref.
        /// Each is written as "ReturnName Name(P1, P2)" with reflection's short names, so generics
        /// appear in the "List`1" form. Entries are joined with "; " after a leading space, then
        /// split on ';'. Every entry therefore starts with a space, which the parsers trim.
        /// </summary>
        public static string[] GetMethods(Type typPersit, Type searchType)
        {
            string methodList = " ";
            bool IsFirst = true;
            MethodInfo[] info = typPersit.GetMethods();
            int no = info.GetLength(0);
            try
            {
                foreach (MethodInfo method in info)
                {
                    if (method.IsPublic)
                    {
                        string returnval = method.ReturnType.Name;
                        if (returnval == "Void")
                            returnval = "void";
                        string retvals = "";

                        ParameterInfo[] pinfo = method.GetParameters();
                        int counter = 0;
                        bool hasSearch = false;

                        foreach (ParameterInfo pi in pinfo)
                        {
                            if (counter != 0) retvals += ", ";

                            if (pi.ParameterType == searchType || pi.ParameterType == searchType.MakeByRefType())
                                hasSearch = true;

                            retvals += pi.ParameterType.Name;
                            counter++;
                        }
                        if (hasSearch)
                        {
                            if (!IsFirst)
                                methodList = methodList + ("; ");
                            IsFirst = false;
                            methodList += returnval + (" ") + method.Name + ("(") + retvals + (")");
                        }
                    }
                }
            }
            finally
            {
            }
            // With no match the text is just " ". A single space is not an empty entry, so the
            // result is a one-element array holding " ", not an empty array.
            return methodList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Lists public methods whose return type or any parameter is a TDBindingList. Their
        /// generic types are written through GetGenericTypeName, as in " TDBindingList&lt;Order&gt;
        /// GetAll()". A ref binding-list parameter is not generic in reflection's view, so it does
        /// not count. As in the other overload, each entry has a leading space and no match gives
        /// one " " entry.
        /// </summary>
        public static string[] GetMethods(Type typPersit)
        {
            string methodList = " ";
            bool IsFirst = true;
            MethodInfo[] info = typPersit.GetMethods();
            int no = info.GetLength(0);
            try
            {
                foreach (MethodInfo method in info)
                {
                    if (method.IsPublic)
                    {
                        Type tmptyp = method.ReturnParameter.ParameterType;
                        string returnval = "";
                        if (tmptyp.Name == "Void")
                            returnval = "void";
                        else if (tmptyp.IsGenericType)
                            returnval = GetGenericTypeName(tmptyp, false);
                        else
                            returnval = tmptyp.Name;
                        
                        string retvals = "";
                        bool hasList = false;
                        ParameterInfo[] pinfo = method.GetParameters();
                        int counter = 0;
                        foreach (ParameterInfo pi in pinfo)
                        {
                            if (counter != 0) retvals += ", ";
                            if (pi.ParameterType.IsGenericType)
                            {
                                if (IsGenericBindingList(pi.ParameterType))
                                {
                                    hasList = true;
                                    retvals += GetGenericTypeName(pi.ParameterType, false); 
                                }
                                else
                                {
                                    retvals += GetGenericTypeName(pi.ParameterType, false); 
                                }
                            }
                            else
                            {
                                retvals += pi.ParameterType.Name;
                            }
                            counter++;
                        }
                        if (IsGenericBindingList(method.ReturnParameter.ParameterType)||hasList)
                        {
                            if (!IsFirst)
                                methodList = methodList + ("; ");
                            IsFirst = false;
                            methodList += returnval + (" ") + method.Name + ("(") + retvals + (")");
                        }
                    }
                }
            }
            finally
            {
            }
            return methodList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Lists the public methods the other lists leave out. A method is kept only if it neither
        /// returns nor takes a TDBindingList and every non-generic parameter passes
        /// IsSupportedType. Domain-object and ref parameters exclude a method, while inherited
        /// members such as ToString, GetHashCode and GetType stay in. A rejected parameter adds no
        /// text, but that does not matter because the whole method is then dropped.
        /// </summary>
        public static string[] GetCustomMethods(Type typPersit)
        {
            string methodList = " ";
            bool IsFirst = true;
            MethodInfo[] info = typPersit.GetMethods();
            int no = info.GetLength(0);
            try
            {
                foreach (MethodInfo method in info)
                {
                    if (method.IsPublic)
                    {
                        Type tmptyp = method.ReturnParameter.ParameterType;
                        string returnval = "";
                        if (tmptyp.Name == "Void")
                            returnval = "void";
                        else if (IsGenericBindingList(tmptyp))
                            returnval = GetGenericTypeName(tmptyp, false);
                        else
                            returnval = tmptyp.Name;
                        
                        string retvals = "";
                        bool hasList = false;
                        bool methodParamI = false;
                        ParameterInfo[] pinfo = method.GetParameters();
                        int counter = 0;
                        foreach (ParameterInfo pi in pinfo)
                        {
                            if (counter != 0) retvals += ", ";
                            if (pi.ParameterType.IsGenericType)
                            {
                                if (IsGenericBindingList(pi.ParameterType))
                                {
                                    hasList = true;
                                    retvals += GetGenericTypeName(pi.ParameterType, false);
                                }
                                else
                                {
                                    retvals += GetGenericTypeName(pi.ParameterType, false);
                                }
                            }
                            else if (IsSupportedType(pi.ParameterType))
                            {
                                retvals += pi.ParameterType.Name;
                            }
                            else
                            {
                                methodParamI = true;
                            }

                            counter++;
                        }
                        if (!IsGenericBindingList(method.ReturnParameter.ParameterType) && !hasList && !methodParamI)
                        {
                            if (!IsFirst)
                                methodList = methodList + ("; ");
                            else
                                IsFirst = false;
                            methodList += returnval + (" ") + method.Name + ("(") + retvals + (")");
                        }
                    }
                }
            }
            finally
            {
            }
            return methodList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Matches on the generic definition's name "TDBindingList`1" only, so a type of that name
        /// in any namespace counts, whether open or closed. Non-generic types return false.
        /// </summary>
        public static bool IsGenericBindingList(Type genType)
        {
            if (!genType.IsGenericType)
                return false;

            string genDef = genType.GetGenericTypeDefinition().Name;
            if (genDef == "TDBindingList`1")
                return true;

            return false;
        }

        /// <summary>
        /// Lists every public method with no filter. The list includes inherited object members and
        /// property accessors such as get_Name, because Type.GetMethods returns them. Return types
        /// use the "&lt;...&gt;" form only for binding lists, while generic parameters always use
        /// it.
        /// </summary>
        public static string[] GetAllMethods(Type typPersit)
        {
            string methodList = " ";
            bool IsFirst = true;
            MethodInfo[] info = typPersit.GetMethods();
            int no = info.GetLength(0);
            try
            {
                foreach (MethodInfo method in info)
                {
                    if (method.IsPublic)
                    {
                        Type tmptyp = method.ReturnParameter.ParameterType;
                        string returnval = "";
                        if (tmptyp.Name == "Void")
                            returnval = "void";
                        else if (IsGenericBindingList(tmptyp))
                            returnval = GetGenericTypeName(tmptyp, false);
                        else
                            returnval = tmptyp.Name;
                        
                        string retvals = "";

                        ParameterInfo[] pinfo = method.GetParameters();
                        int counter = 0;
                        foreach (ParameterInfo pi in pinfo)
                        {
                            if (counter != 0) retvals += ", ";
                            if (pi.ParameterType.IsGenericType)
                                retvals += GetGenericTypeName(pi.ParameterType, false);
                            else
                                retvals += pi.ParameterType.Name;

                            counter++;
                        }
                        if (!IsFirst)
                            methodList = methodList + ("; ");
                        IsFirst = false;
                        methodList += returnval + (" ") + method.Name + ("(") + retvals + (")");
                    }
                }
            }
            finally
            {
            }
            return methodList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Turns a backtick name into C#-like text. Dictionary&lt;String, Int32&gt; becomes
        /// "Dictionary&lt;String,Int32&gt;", with no space after the comma, and the namespace is
        /// prefixed when returnFullTypeName is true. Type arguments are written with their own
        /// short Name, so List&lt;Nullable&lt;Int32&gt;&gt; gives "List&lt;Nullable`1&gt;". A type
        /// whose name has no backtick is returned as Name or Namespace.Name.
        /// </summary>
        public static string GetGenericTypeName(Type genericType, bool returnFullTypeName)
        {
            int nameStart = genericType.Name.IndexOf("`");
            if (nameStart == -1) // Non-generic type
            {
                if (!returnFullTypeName)
                    return genericType.Name;
                else
                    return genericType.Namespace + "." + genericType.Name;
            }

            string tmpGenericName = genericType.Name.Substring(0, nameStart);

            string genericName = tmpGenericName;
            Type[] genericTypeParms = genericType.GetGenericArguments();
            string typeParmsNames = "<";
            bool first = true;
            foreach (Type genericTypeParm in genericTypeParms)
            {
                if (first)
                {
                    typeParmsNames += genericTypeParm.Name;
                    first = false;
                }
                else
                {
                    typeParmsNames += "," + genericTypeParm.Name;
                }
            }
            typeParmsNames += ">";
            genericName += typeParmsNames;

            if (!returnFullTypeName)
                return genericName;
            else
                return genericType.Namespace + "." + genericName;
        }

        /// <summary>
        /// Returns the names of public methods that take no parameters and return a TDBindingList.
        /// A separator is added for every public method after the first, whether it matched or not.
        /// The resulting runs of ";;" are removed by RemoveEmptyEntries, so an empty result here is
        /// an empty array.
        /// </summary>
        public static string[] GetListValidatorMethods(Type typPersit)
        {
            string methodList = "";
            bool IsFirst = true;
            MethodInfo[] info = typPersit.GetMethods();
            int no = info.GetLength(0);
            try
            {
                foreach (MethodInfo method in info)
                {
                    if (method.IsPublic)
                    {
                        if (!IsFirst)
                            methodList = methodList + (";");
                        IsFirst = false;

                        string returnval = method.ReturnParameter.ParameterType.Name;

                        if (IsGenericBindingList(method.ReturnParameter.ParameterType) && method.GetParameters().Length == 0)
                            methodList += "" + method.Name;
                    }
                }
            }
            finally
            {
            }
            return methodList.Split(new char[] {  ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Returns public property names, inherited ones included, except IsDirty, New and the Item
        /// indexer. The order is whatever GetMembers returns, which reflection does not guarantee.
        /// </summary>
        public static string[] GetMembers(Type typDomain)
        {
            string methodList = "";
            bool IsFirst = true;
            MemberInfo[] info = typDomain.GetMembers();
            foreach (MemberInfo method in info)
            {

                if (method.MemberType == MemberTypes.Property)
                {
                    if (method.Name != "IsDirty" && method.Name != "New" && method.Name != "Item")
                    {
                        if (!IsFirst)
                            methodList = methodList + (";");
                        IsFirst = false;
                        methodList += "" + method.Name;
                    }
                }
            }
            return methodList.Split(new char[] {  ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Unlike GetFormControls, this ignores ParentID and appends every descendant, parent
        /// before children, to the caller's list. A list that is passed in again keeps its earlier
        /// contents.
        /// </summary>
        public static void GetAllControls(Control parentControl, ref List<Control> controls)
        {
            foreach (Control ctrl in parentControl.Controls)
            {
                // add each control to the list

                controls.Add(ctrl);

                // if this control itself has controls 
                // call itself (recursion) to get *its* controls
                if (ctrl.HasControls())
                    GetAllControls(ctrl, ref controls);

            }

        }

        /// <summary>
        /// Fills {0} with the property name and {1} with the control type's short name, then
        /// removes all spaces. With "{1}{0}", "First Name" and TextBox the result is
        /// "TextBoxFirstName". If that ID is taken under pParent, "TextBoxFirstName1", then
        /// "TextBoxFirstName2" and so on are tried. Each try walks the whole tree. Other brace text
        /// is left as it is, because Replace is used rather than Format.
        /// </summary>
        public static string NameOfControl(string szPropertyName, Type pControlType, string namingConvention, Control pParent)
        {
            string name = namingConvention;
            name = name.Replace("{0}", szPropertyName);
            name = name.Replace("{1}", pControlType.Name);
            int count = 1;
            string result = name.Replace(" ", "");
            while (Common.GetUniqueControlID(pParent, result))
            {
                result = name.Replace(" ", "") + count.ToString();
                count++;
            }
            return result;
        }

        /// <summary>
        /// Builds a Button when ControlType is exactly Button and a LinkButton otherwise. The
        /// control is positioned after the existing commands of formMgr.Parent and given a width of
        /// 100 px, which GetMaxCommandPosition reads back as its width. The caption is the
        /// descriptor's Name. No ID is assigned, and any exception gives null.
        /// </summary>
        public static Control CreateCommand(CommandDescriptor cDesc, FormManager formMgr)
        {
            Control cmd = null;
            try
            {
                if (cDesc.ControlType == typeof(Button))
                {
                    cmd = new Button();
                    CssStyleCollection cStyle = ((Button)cmd).Style;
                    Common.GetCommandPosition(formMgr.Parent, cStyle);
                    ((Button)cmd).Width = new Unit(100);
                }
                else
                {
                    cmd = new LinkButton();
                    CssStyleCollection cStyle = ((LinkButton)cmd).Style;
                    Common.GetCommandPosition(formMgr.Parent, cStyle);
                    ((LinkButton)cmd).Width = new Unit(100);
                }
                ((IButtonControl)cmd).Text = cDesc.Name;
                cDesc.MarkAdded = false;
            }
            catch
            {
                return null;
            }
            return cmd;
        }

        /// <summary>
        /// True as soon as one parameter is bound to a list control. An empty collection gives
        /// false.
        /// </summary>
        internal static bool ContainListColumnParameter(DescritporCollection<ParameterDescriptor> descritporCollection)
        {
            foreach (ParameterDescriptor pDescriptor in descritporCollection)
            {
                if (pDescriptor.Type == ParameterType.eListControl)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Tells the designer that every field control, every command control and, for a list form
        /// manager, its target grid have changed. The null member and values mark each whole
        /// component as changed. Nothing happens when the manager is not sited. The transaction is
        /// committed in finally, so a failing notification still closes it.
        /// </summary>
        internal static void RefreshControls(FormManager formManager)
        {
            IServiceProvider provider = formManager.Site;
            IComponentChangeService changeService = null;
            DesignerTransaction ts = null;

            try
            {
                if(provider != null)
                {
                    IDesignerHost host = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
                    ts = host.CreateTransaction();

                    changeService = (IComponentChangeService)provider.GetService(typeof(IComponentChangeService));
                
                }

                if (changeService != null)
                {
                    foreach (FieldDescriptor FDScr in formManager.FieldDescriptors)
                    {
                        changeService.OnComponentChanged(formManager.GetControl(FDScr.ControlName), null, null, null);
                    }

                    // Update the property bag information 
                    foreach (CommandDescriptor fcd in formManager.CommandDescriptors)
                    {
                        changeService.OnComponentChanged(formManager.GetControl(fcd.ControlName), null, null, null);
                    }

                    if (formManager.GetType() == typeof(ListFormManager))
                    {
                        // Update the property bag information 
                        changeService.OnComponentChanged(formManager.GetControl( ((ListFormManager)formManager).TargetGrid), null, null, null);
                    }

                }
            }
            finally
            {
                if (ts != null)
                {
                    ts.Commit();
                }
            }

        }

        /// <summary>
        /// Resets each field's control by exact type. Text is emptied, the drop-down goes to index
        /// 0, the check box is unchecked, and the date picker is set to today. Nested list managers
        /// are unbound and disabled, and nested edit and read-only managers are cleared
        /// recursively. Every field's control must exist, because GetType is called on it. Types
        /// not listed keep their values.
        /// </summary>
        internal static void ClearForm(FormManager formManager)
        {
            foreach (FieldDescriptor fd in formManager.FieldDescriptors)
            {
                if (formManager.GetControl(fd.ControlName).GetType() == typeof(TextBox))
                {
                    ((TextBox)formManager.GetControl(fd.ControlName)).Text = "";
                }
                else if (formManager.GetControl(fd.ControlName).GetType() == typeof(Label))
                {
                    ((Label)formManager.GetControl(fd.ControlName)).Text = "";
                }
                else if (formManager.GetControl(fd.ControlName).GetType() == typeof(DropDownList))
                {
                    ((DropDownList)formManager.GetControl(fd.ControlName)).SelectedIndex = 0;
                }
                else if (formManager.GetControl(fd.ControlName).GetType() == typeof(CheckBox))
                {
                    ((CheckBox)formManager.GetControl(fd.ControlName)).Checked = false;
                }
                else if (formManager.GetControl(fd.ControlName).GetType() == typeof(ListFormManager))
                {
                    ((ListFormManager)formManager.GetControl(fd.ControlName)).DataSource = null;
                    ((ListFormManager)formManager.GetControl(fd.ControlName)).DataBind();
                    ((ListFormManager)formManager.GetControl(fd.ControlName)).SetAccessability(false);
                }
                else if (formManager.GetControl(fd.ControlName).GetType() == typeof(EditFormManager))
                {
                    ClearForm((EditFormManager)formManager.GetControl(fd.ControlName));
                }
                else if (formManager.GetControl(fd.ControlName).GetType() == typeof(ReadOnlyFormManager))
                {
                    ClearForm((ReadOnlyFormManager)formManager.GetControl(fd.ControlName));
                }
                else if (formManager.GetControl(fd.ControlName).GetType() == typeof(TDPictureBox))
                {
                    // Errors while disposing the picture, such as when no bitmap is set, are
                    // swallowed so clearing goes on.
                    try
                    {
                        ((TDPictureBox)formManager.GetControl(fd.ControlName)).Bitmap.Dispose();
                    }
                    catch { }
                }
                else if (formManager.GetControl(fd.ControlName).GetType() == typeof(TDDateTimePicker))
                {
                    ((TDDateTimePicker)formManager.GetControl(fd.ControlName)).SelectedDate = System.DateTime.Today;
                }
            }
        }

        /// <summary>
        /// True when any parameter takes its value from somewhere other than a hard-coded value. An
        /// empty list gives false.
        /// </summary>
        public static bool ParameterizedLink(CommandDescriptor cDs)
        {
            foreach (ParameterDescriptor pd in cDs.ParameterDescriptors)
            {
                if (pd.Type != ParameterType.eHardCoded)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sets a public property by name and does nothing if there is none. Unless the property is
        /// typed object, the value is first converted with ChangeType. So "12" becomes 12 for an
        /// Int32 property, and "" becomes 0.
        /// </summary>
        internal static void SetPropertyOfControl(object component, string propertyName, object value)
        {
            Type propInfo = component.GetType();
            PropertyInfo pInfo = propInfo.GetProperty(propertyName);
            if (pInfo == null) return;// property not exist

            PropertyInfo ctrlPropertyInfo = propInfo.GetProperty(propertyName);
            Type localType = null;
            if (ctrlPropertyInfo != null)
            {
                localType = ctrlPropertyInfo.PropertyType;
            }
            if (localType == null)
            {
                object localObj = GetPropertyOfControl(component, propertyName);
                if (localObj != null)
                    localType = localObj.GetType();
            }
            if (localType != typeof(object) && localType != typeof(Object))
            {
                value = Common.ChangeType(value, localType);
            }
            pInfo.SetValue(component, value, null);
        }

        /// <summary>
        /// Returns the public property's value, or null when the property is missing. A property
        /// whose value is null gives the same result.
        /// </summary>
        internal static object GetPropertyOfControl(object component, string p)
        {
            Type propInfo = component.GetType();
            PropertyInfo pInfo = propInfo.GetProperty(p);
            if (pInfo == null) return null;
            return pInfo.GetValue(component, null);
        }

        /// <summary>
        /// Finds an indexed property whose index types equal the runtime types of the arguments,
        /// such as Item[String] for {"Name"}, and reads it with those arguments. A null argument
        /// throws on GetType.
        /// </summary>
        internal static object GetPropertyOfControl(object component, string p, object[] parameters)
        {
            Type propInfo = component.GetType();
            Type[] paramTypes = new Type[parameters.Length];

            for (int i = 0; i < parameters.Length; i++)
            {
                paramTypes[i] = parameters[i].GetType();
            }

            PropertyInfo pInfo = propInfo.GetProperty(p, paramTypes);
            if (pInfo == null) return null;
            return pInfo.GetValue(component, parameters);
        }

        /// <summary>
        /// Splits attributeValue on commas and asks the default Enterprise Library authorization
        /// provider whether the thread's current principal passes each rule. The first failed rule
        /// makes the result true. If every rule passes, the incoming taggedWithAttribute is
        /// returned unchanged. Rule names are not trimmed, so "A, B" checks " B".
        /// </summary>
        internal static bool IsControlSecured(bool taggedWithAttribute, string attributeValue)
        {
            #region Role Based Security
            IAuthorizationProvider authzProvider = AuthorizationFactory.GetAuthorizationProvider();
            System.Security.Principal.IPrincipal caller = System.Threading.Thread.CurrentPrincipal;
            string[] attributes = attributeValue.Split(",".ToCharArray());
            if (attributes != null)
            {
                foreach (string attribute in attributes)
                {
                    System.Type t = authzProvider.GetType();
                    MethodInfo mi = t.GetMethod("Authorize");

                    bool isAuthorized = authzProvider.Authorize(caller, attribute);

                    if (!isAuthorized)
                    {
                        taggedWithAttribute = true;
                        break;
                    }
                }
            }
            #endregion

            return taggedWithAttribute;
        }

        /// <summary>
        /// Reads the control's value by type name alone. Text, Checked, SelectedDate, SelectedValue
        /// or an edit manager's DataSource is read, and any other control gives null. The value is
        /// then converted to propType. For example, "42" becomes 42 for Int32, and "" becomes 0 for
        /// Int32, null for Nullable&lt;Int32&gt;, and null for String. Any failed conversion also
        /// gives null.
        /// </summary>
        internal static object ReadFormControl(Control control, Type propType)
        {
            if (control == null) return null;
            Type myType = control.GetType();

            object stringValue = null;
            switch (myType.Name)
            {
                case "TextBox":
                    stringValue = ((TextBox)control).Text;
                    break;

                case "CheckBox":
                    stringValue = ((CheckBox)control).Checked;
                    break;

                case "TDDateTimePicker":
                    stringValue = ((TDDateTimePicker)control).SelectedDate;
                    break;

                case "RadioButton":
                    stringValue = ((RadioButton)control).Checked;
                    break;

                case "DropDownList":
                    stringValue = ((DropDownList)control).SelectedValue;
                    break;

                case "Calendar":
                    stringValue = ((Calendar)control).SelectedDate;
                    break;

                case "Label":
                    stringValue = ((Label)control).Text;
                    break;

                case "EditFormManager":
                    stringValue = ((EditFormManager)control).DataSource;
                    break;

                default:
                    return null;
            }

            try
            {
                #region CHANGE TYPE OF VALUE
                if (propType.IsGenericType && propType.GetGenericTypeDefinition() == typeof(Nullable<>)) // For nullable types
                {
                    Type t = Nullable.GetUnderlyingType(propType);
                }
                else if (propType == typeof(string) || propType == typeof(String))
                {
                    // Empty text is stored as null. A non-string value, such as a check box's
                    // bool, fails this cast and the catch returns null.
                    stringValue = string.IsNullOrEmpty((string)stringValue) ? null : stringValue;
                }
                stringValue = ChangeType(stringValue, propType);
                #endregion
            }
            catch
            {
                return null;
            }

            return stringValue;
        }
        
        /// <summary>
        /// Writes the value into the control, picked by type name. Dates also set the visible date
        /// so the month shown contains them. A null control does nothing. A null value does nothing
        /// except on a picture box, where it disposes the current bitmap.
        /// </summary>
        internal static void PopulateFormControl(Control control, object propertyValue)
        {
            if (control == null) return;
            Type myType = control.GetType();
            if (control == null || propertyValue == null)
            {
                if (myType.Name != "TDPictureBox")
                {
                    return;
                }
            }
            byte[] bytes;
            switch (myType.Name)
            {
                case "TextBox":
                    ((TextBox)control).Text = propertyValue.ToString();
                    break;
                case "CheckBox":
                    ((CheckBox)control).Checked = Convert.ToBoolean(propertyValue);
                    break;
                case "TDDateTimePicker":
                    ((TDDateTimePicker)control).SelectedDate = Convert.ToDateTime(propertyValue);
                    ((TDDateTimePicker)control).VisibleDate = Convert.ToDateTime(propertyValue);
                    break;
                case "RadioButton":
                    ((RadioButton)control).Checked = Convert.ToBoolean(propertyValue);
                    break;
                case "DropDownList":
                    ((DropDownList)control).SelectedValue = Convert.ToString(propertyValue);
                    break;
                case "Calendar":
                    ((Calendar)control).VisibleDate = Convert.ToDateTime(propertyValue);
                    ((Calendar)control).SelectedDate = Convert.ToDateTime(propertyValue);
                    break;
                case "Label":
                    ((Label)control).Text = Convert.ToString(propertyValue);
                    break;
                case "ListFormManager":
                    ((ListFormManager)control).DataSource = propertyValue;
                    break;
                case "EditFormManager":
                    ((EditFormManager)control).DataSource = propertyValue;
                    break;
                case "ReadOnlyFormManager":
                    ((ReadOnlyFormManager)control).DataSource = propertyValue;
                    break;
                case "TDPictureBox":
                    bytes = null;
                    // The value must be a byte array. Any other type makes this cast throw.
                    bytes = (byte[])propertyValue;

                    if (bytes == null)
                    {
                        ((TDPictureBox)control).Bitmap.Dispose();
                        break;
                    }
                    // The stream is not disposed, because GDI+ needs the stream behind an image to
                    // stay open while the image is in use.
                    System.IO.MemoryStream serial = null;
                    serial = new System.IO.MemoryStream();

                    int index = 0;
                    try
                    {
                        serial.Write(bytes, index, bytes.Length - index);
                        serial.Position = 0;
                        ((TDPictureBox)control).Bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(serial);
                    }
                    catch
                    {
                        try
                        {
                            // The second attempt skips the first 78 bytes of the array and decodes
                            // the rest. If that also fails, the current bitmap is disposed.
                            index = 78;
                            serial.SetLength(0);
                            serial.Write(bytes, index, bytes.Length - index);
                            serial.Position = 0;
                            ((TDPictureBox)control).Bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(serial);
                        }
                        catch
                        {
                            ((TDPictureBox)control).Bitmap.Dispose();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps 13 exact, case-sensitive control names to their types. Any other name, including
        /// RadioButton, gives null.
        /// </summary>
        internal static Type GetControlType(string szName)
        {
            string controlType = szName;
            switch (controlType)
            {
                case "CheckBox":
                    return typeof(CheckBox);
                case "TextBox":
                    return typeof(TextBox);
                case "DropDownList":
                    return typeof(DropDownList);
                case "Label":
                    return typeof(Label);
                case "Calendar":
                    return typeof(Calendar);
                case "TDDateTimePicker":
                    return typeof(TDDateTimePicker);
                case "TDPictureBox":
                    return typeof(TDPictureBox);
                case "Image":
                    return typeof(Image);
                case "LinkButton":
                    return typeof(LinkButton);
                case "Button":
                    return typeof(Button);
                case "ListFormManager":
                    return typeof(ListFormManager);
                case "ReadOnlyFormManager":
                    return typeof(ReadOnlyFormManager);
                case "EditFormManager":
                    return typeof(EditFormManager);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the first descendant, in parent-first order, whose ID matches case-sensitively.
        /// The subtree excluded by ParentID is not searched, and no match gives null.
        /// </summary>
        internal static Control GetControl(Control ParentControl, string id)
        {
            var ctrls = Common.GetFormControls(ParentControl);
            foreach (Control ctrl in ctrls)
            {
                if (ctrl.ID == id)
                {
                    return ctrl;
                }
            }
            return null;
        }

        /// <summary>
        /// Rejects the form manager itself, matched by ID, and any nested list, edit or read-only
        /// form manager, matched by exact type. Every other control, including a search form
        /// manager, counts as an input.
        /// </summary>
        internal static bool IsValidInputControl(Control tmpControl, FormManager formManager)
        {
            if (tmpControl.ID != formManager.ID &&
                tmpControl.GetType() != typeof(ListFormManager) &&
                tmpControl.GetType() != typeof(EditFormManager) &&
                tmpControl.GetType() != typeof(ReadOnlyFormManager))
                return true;

            return false;
        }

        internal static string AddControlToDesigner(string prefix, string field, Type type, Control control, 
            FormManager editFormManager, FormManagerDesigner editFormManagerDesigner)
        {
            // NameOfControl checks uniqueness only inside editFormManager's subtree. AddControl
            // can still reject an ID that is used elsewhere in the designer's container, which the
            // loop handles.
            control.ID = Common.NameOfControl(prefix + field, type, editFormManager.NamingConvention, editFormManager);

            bool added = false;
            string index = "1";
            // AddControl may still reject the ID. Each retry appends another "1" to the field
            // part, so the inputs become field+"1", field+"11", and so on. Only a rejection of an
            // ID already in the designer's container is retried; any other error is thrown on.
            while (added == false)
            {
                try
                {
                    editFormManagerDesigner.AddControl(control);
                    added = true;
                }
                catch
                {
                    IDesignerHost host = editFormManagerDesigner.GetDesignerHost();
                    // "throw;" rethrows the original exception from AddControl with its stack
                    // intact.
                    if (host == null || host.Container.Components[control.ID] == null)
                        throw;
                    control.ID = Common.NameOfControl(prefix + field + index, type, editFormManager.NamingConvention, editFormManager);
                    index += "1";
                }
            }
            return control.ID;
        }

        /// <summary>
        /// Searches the list, read-only, edit and search form managers below formManager, matched
        /// by exact type, for a command whose ControlName equals p. The first in tree order wins.
        /// The returned descriptor is changed: an unset FormControl is pointed at its owning
        /// manager. No match gives null.
        /// </summary>
        internal static CommandDescriptor GetCommandDescriptor(string p, Control formManager)
        {
            var ctrls = Common.GetFormControls(formManager);
            foreach (Control ctrl in ctrls)
            {
                if (ctrl.GetType() == typeof(ListFormManager))
                {
                    var listFormManager = (ListFormManager)ctrl;
                    var CommandDescriptors = listFormManager.CommandDescriptors;

                    foreach (CommandDescriptor cmdDesc in CommandDescriptors)
                    {
                        if (cmdDesc.ControlName == p)
                        {
                            if (cmdDesc.FormControl == null)
                                cmdDesc.FormControl = listFormManager;
                            return cmdDesc;
                        }
                    }
                }
                else if (ctrl.GetType() == typeof(ReadOnlyFormManager))
                {
                    var readOnlyFormManager = (ReadOnlyFormManager)ctrl;
                    var commandDescriptors = readOnlyFormManager.CommandDescriptors;

                    foreach (CommandDescriptor cmdDesc in commandDescriptors)
                    {
                        if (cmdDesc.ControlName == p)
                        {
                            if (cmdDesc.FormControl == null)
                                cmdDesc.FormControl = readOnlyFormManager;
                            return cmdDesc;
                        }
                    }
                }
                else if (ctrl.GetType() == typeof(EditFormManager))
                {
                    var editFormManager = (EditFormManager)ctrl;
                    var commandDescriptors = editFormManager.CommandDescriptors;

                    foreach (CommandDescriptor cmdDesc in commandDescriptors)
                    {
                        if (cmdDesc.ControlName == p)
                        {
                            if (cmdDesc.FormControl == null)
                                cmdDesc.FormControl = editFormManager;
                            return cmdDesc;
                        }
                    }
                }
                else if (ctrl.GetType() == typeof(SearchFormManager))
                {
                    var searchFormManager = (SearchFormManager)ctrl;
                    var commandDescriptors = searchFormManager.CommandDescriptors;

                    foreach (CommandDescriptor cmdDesc in commandDescriptors)
                    {
                        if (cmdDesc.ControlName == p)
                        {
                            if (cmdDesc.FormControl == null)
                                cmdDesc.FormControl = searchFormManager;
                            return cmdDesc;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetCommandDescriptor, but it only reports whether a match exists and
        /// leaves FormControl untouched.
        /// </summary>
        internal static bool IsMappedCommand(Control control, string p)
        {
            var ctrls = Common.GetFormControls(control);
            foreach (Control ctrl in ctrls)
            {
                if (ctrl.GetType() == typeof(ListFormManager))
                {
                    var listFormManager = (ListFormManager)ctrl;
                    var commandDescriptors = listFormManager.CommandDescriptors;

                    foreach (CommandDescriptor cmdDesc in commandDescriptors)
                    {
                        if (cmdDesc.ControlName == p)
                        {
                            return true;
                        }
                    }
                }
                else if (ctrl.GetType() == typeof(ReadOnlyFormManager))
                {
                    var readOnlyFormManager = (ReadOnlyFormManager)ctrl;
                    var commandDescriptors = readOnlyFormManager.CommandDescriptors;

                    foreach (CommandDescriptor cmdDesc in commandDescriptors)
                    {
                        if (cmdDesc.ControlName == p)
                        {
                            return true;
                        }
                    }
                }
                else if (ctrl.GetType() == typeof(EditFormManager))
                {
                    var editFormManager = (EditFormManager)ctrl;
                    var commandDescriptors = editFormManager.CommandDescriptors;

                    foreach (CommandDescriptor cmdDesc in commandDescriptors)
                    {
                        if (cmdDesc.ControlName == p)
                        {
                            return true;
                        }
                    }
                }
                else if (ctrl.GetType() == typeof(SearchFormManager))
                {
                    var searchFormManager = (SearchFormManager)ctrl;
                    var commandDescriptors = searchFormManager.CommandDescriptors;

                    foreach (CommandDescriptor cmdDesc in commandDescriptors)
                    {
                        if (cmdDesc.ControlName == p)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves the type name through the project's referenced assemblies, which the
        /// design-time type discovery service provides, and returns the simple assembly name. An
        /// unknown type gives null. Any exception is shown in a Windows Forms message box and also
        /// gives null.
        /// </summary>
        internal static string GetAssemblyFromType(string _domainObject, ITypeDiscoveryService iService)
        {
            try
            {
                var refAssem = DTEManager.GetReferencedAssemblies(iService);
                Type tmptyp = DTEManager.GetTypeFromAssemblies(refAssem, _domainObject, true);
                if (tmptyp != null)
                    return tmptyp.Assembly.GetName().Name;
                return null;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Removes the field's existing validator control, if found, and clears its Validator.
        /// ValidatorName keeps the old name until a new validator or "None" replaces it, so an
        /// unknown pValidatorName leaves it stale. Each new validator is positioned absolutely with
        /// no left or top. It is named from the field and validator type, unique under the
        /// manager's parent, and pointed at the field's control when that exists. It is then added
        /// through the designer.
        /// </summary>
        internal static void SetValidator(FieldDescriptor pFieldDS, string pValidatorName, FormManager pFormManager, FormManagerDesigner pFormDesigner)
        {
            string ValidatorName;
            if (pFieldDS.ValidatorName != null)
            {
                try
                {
                    var control = pFormManager.GetControl(pFieldDS.ValidatorName);
                    if (control != null)
                    {
                        pFormDesigner.RemoveControl(control);
                    }
                    pFieldDS.Validator = null;
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            }
            switch (pValidatorName)
            {
                case "RangeValidator":
                    {
                        RangeValidator tmpVal = new RangeValidator();
                        CssStyleCollection cStyle = tmpVal.Style;
                        cStyle.Add(POSITION, ABSOLUTE);
                        cStyle.Add(ZINDEX, "100");
                        ((RangeValidator)tmpVal).Type = ValidationDataType.Integer;

                        ValidatorName = Common.NameOfControl(pFieldDS.Field, typeof(RangeValidator), pFormManager.NamingConvention, pFormManager.Parent);
                        pFieldDS.ValidatorName = tmpVal.ID = ValidatorName;
                        pFieldDS.Validator = tmpVal;
                        tmpVal.ErrorMessage = "RangeValidator.";
                        var cntrl = pFormManager.GetControl(pFieldDS.ControlName);
                        if (cntrl != null)
                        {
                            Type tmptyp = typeof(RangeValidator);
                            PropertyInfo pInfo = tmptyp.GetProperty("ControlToValidate");
                            pInfo.SetValue(tmpVal, cntrl.ID, null);
                        }
                        pFormDesigner.AddControl(tmpVal);
                    }
                    break;
                case "RegularExpressionValidator":
                    {
                        RegularExpressionValidator tmpVal = new RegularExpressionValidator();
                        CssStyleCollection cStyle = tmpVal.Style;
                        cStyle.Add(POSITION, ABSOLUTE);
                        cStyle.Add(ZINDEX, "100");
                        ValidatorName = Common.NameOfControl(pFieldDS.Field, typeof(RegularExpressionValidator), pFormManager.NamingConvention, pFormManager.Parent);
                        pFieldDS.ValidatorName =  tmpVal.ID = ValidatorName;
                        pFieldDS.Validator = tmpVal;
                        tmpVal.ErrorMessage = "Invalid regular expression.";
                        var cntrl = pFormManager.GetControl(pFieldDS.ControlName);
                        if (cntrl != null)
                        {
                            Type tmptyp = typeof(RegularExpressionValidator);
                            PropertyInfo pInfo = tmptyp.GetProperty("ControlToValidate");
                            pInfo.SetValue(tmpVal, cntrl.ID, null);
                        }
                        pFormDesigner.AddControl(tmpVal);
                    }
                    break;
                case "RequiredFieldValidator":
                    {
                        RequiredFieldValidator tmpVal = new RequiredFieldValidator();
                        tmpVal.ErrorMessage = "Text Validator.";
                        CssStyleCollection cStyle = tmpVal.Style;
                        cStyle.Add(POSITION, ABSOLUTE);
                        cStyle.Add(ZINDEX, "100");
                        ValidatorName = Common.NameOfControl(pFieldDS.Field, typeof(RequiredFieldValidator), pFormManager.NamingConvention, pFormManager.Parent);
                        pFieldDS.ValidatorName = tmpVal.ID = ValidatorName;
                        pFieldDS.Validator = tmpVal;
                        tmpVal.ErrorMessage = "Require field.";
                        var cntrl = pFormManager.GetControl(pFieldDS.ControlName);
                        if (cntrl != null)
                        {
                            Type tmptyp = typeof(RequiredFieldValidator);
                            PropertyInfo pInfo = tmptyp.GetProperty("ControlToValidate");
                            pInfo.SetValue(tmpVal, cntrl.ID, null);
                        }
                        pFormDesigner.AddControl(tmpVal);
                    }
                    break;
                case "CompareValidator":
                    {
                        CompareValidator tmpVal = new CompareValidator();
                        tmpVal.ErrorMessage = "Compare Validator.";
                        CssStyleCollection cStyle = tmpVal.Style;
                        cStyle.Add(POSITION, ABSOLUTE);
                        cStyle.Add(ZINDEX, "100");

                        ((CompareValidator)tmpVal).Type = ValidationDataType.String;
                        ValidatorName = Common.NameOfControl(pFieldDS.Field, typeof(CompareValidator), pFormManager.NamingConvention, pFormManager.Parent);

                        pFieldDS.ValidatorName = tmpVal.ID = ValidatorName;
                        pFieldDS.Validator = tmpVal;
                        var cntrl = pFormManager.GetControl(pFieldDS.ControlName);
                        if (cntrl != null)
                        {

                            Type tmptyp = typeof(CompareValidator);
                            PropertyInfo pInfo = tmptyp.GetProperty("ControlToValidate");
                            pInfo.SetValue(tmpVal, cntrl.ID, null);
                        }
                        pFormDesigner.AddControl(tmpVal);
                    }
                    break;
                case "ListValidator":
                    {
                        ListValidator tmpVal = new ListValidator();
                        CssStyleCollection cStyle = tmpVal.Style;
                        cStyle.Add(POSITION, ABSOLUTE);
                        cStyle.Add(ZINDEX, "100");

                        ((ListValidator)tmpVal).ControlMgr = pFormManager;
                        ValidatorName = Common.NameOfControl(pFieldDS.Field, typeof(ListValidator), pFormManager.NamingConvention, pFormManager.Parent);

                        pFieldDS.ValidatorName = tmpVal.ID = ValidatorName;
                        pFieldDS.Validator = tmpVal;
                        tmpVal.ErrorMessage = "Invalid list.";
                        var cntrl = pFormManager.GetControl(pFieldDS.ControlName);
                        if (cntrl != null)
                        {
                            Type tmptyp = typeof(ListValidator);
                            PropertyInfo pInfo = tmptyp.GetProperty("ControlToValidate");
                            pInfo.SetValue(tmpVal, cntrl.ID, null);
                        }
                        pFormDesigner.AddControl(tmpVal);
                    }
                    break;
                // "None" clears both the validator object and its name. Validator names not listed
                // change nothing further.
                case "None":
                    pFieldDS.Validator = null;
                    pFieldDS.ValidatorName = null;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the p-th descriptor, counting from zero, among those not marked deleted. With
        /// [A, B deleted, C], p = 1 returns C. A p out of range gives null.
        /// </summary>
        internal static CommandDescriptor GetCommandDescritor(int p, DescritporCollection<CommandDescriptor> descritporCollection)
        {
            int counter = -1;
            foreach (CommandDescriptor cd in descritporCollection)
            {
                if (cd.MarkDeleted == false)
                {
                    counter++;
                    if (p == counter)
                    {
                        return cd;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The counter counts every live descriptor, including those filtered out by name. So
        /// fieldIndex is a position among all live descriptors, and value only checks the one at
        /// that position. With [Id, Name, Age], "Name" with index 1 returns Name, but "Name" with
        /// index 0 returns null. An empty value turns the name check off.
        /// </summary>
        internal static FieldDescriptor GetFieldDescriptorByDisplayName(DescritporCollection<FieldDescriptor> descritporCollection, string value, int fieldIndex)
        {
            int counter = -1;
            foreach (FieldDescriptor fd in descritporCollection)
            {
                if (fd.MarkDeleted == false)
                {
                    counter++;
                    if (value != "" && fd.Field.ToString() != value)
                        continue;

                    if (counter == fieldIndex)
                    {
                        return fd;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first descriptor whose Field text equals value, case-sensitively.
        /// Descriptors marked deleted are included.
        /// </summary>
        internal static FieldDescriptor GetFieldDescriptorByDisplayName(DescritporCollection<FieldDescriptor> descritporCollection, string value)
        {
            foreach (FieldDescriptor fd in descritporCollection)
            {
                if (fd.Field.ToString() == value)
                {
                    return fd;
                }
            }
            return null;
        }

        /// <summary>
        /// Int32 becomes Nullable&lt;Int32&gt;. For String and other reference types, or a type
        /// that is already nullable, MakeGenericType throws and the type is returned as it is. Null
        /// gives null.
        /// </summary>
        internal Type MakeNullableType(Type typ)
        {
            if (typ != null)
            {
                Type tmpGeneric = typeof(Nullable<>);
                try
                {
                    return tmpGeneric.MakeGenericType(typ);
                }
                catch (Exception)
                {
                    return typ;
                }
            }
            else
                return typ;
        }

        /// <summary>
        /// Converts with Convert.ChangeType, with extra rules. Null or "" becomes 0 for Int32. A
        /// Nullable target gives null for null or "" and otherwise converts to the underlying type,
        /// so "5" gives 5 for Nullable&lt;Int32&gt;. A Guid is built from the string. Any other
        /// InvalidCastException, or a bad Guid, gives null. A FormatException, such as "abc" to
        /// Int32 or "" to Int16, is not caught.
        /// </summary>
        internal static object ChangeType(object value, Type conversionType)
        {
            if (conversionType == null) 
                throw new ArgumentNullException("conversionType is null");

            if (value == null || value.ToString() == string.Empty)
            {
                if (conversionType == typeof(int))
                    return 0;
            }

            if (conversionType.IsGenericType &&
                conversionType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                if (value == null || value.ToString() == string.Empty) 
                    return null;

                NullableConverter nullableConverter = new NullableConverter(conversionType);
                conversionType = nullableConverter.UnderlyingType;
            }

            try
            {
                return Convert.ChangeType(value, conversionType);
            }
            catch(InvalidCastException)
            {
                try
                {
                    // Try GUID
                    if (conversionType == typeof(Guid))
                    {
                        return new Guid(value.ToString());
                    }
                }
                catch
                {
                    switch (conversionType.Name)
                    {
                        case "Int32":
                        case "Int16":
                        case "Int64":
                            return 0;
                        case "Decimal":
                            return new Decimal(0);
                    }
                }
            }

            return null;
        }
    }
}
