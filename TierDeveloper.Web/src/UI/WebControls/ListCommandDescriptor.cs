/*
 * A command that belongs to a ListFormManager. Command_Click raises CommandExecuting, does the
 * work chosen by TargetType, and raises CommandExecuted. It then runs each dependent command
 * again, looking up its descriptor and control on the list's parent. For method calls, the
 * arguments are built in ParameterDescriptors order: list-column parameters are read from the
 * grid's selected row through SelectedCell, and the others are read by the descriptor itself. Any
 * failure, including one thrown inside the invoked persistence method, ends up in the list's
 * OnExceptionOccured.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using TierDeveloper.Web.Utility;

namespace TierDeveloper.Web.UI.WebControls
{
    /// <summary>
    /// Command of a ListFormManager. Url (Form) redirects to the target page with the query
    /// string the list builds (Method and prmN, list-column values from the selected row);
    /// ClearForm empties the grid; otherwise the persistence method runs and its result, when it
    /// returns one, becomes the grid's data source.
    /// </summary>
    [ParseChildren(true)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ListCommandDescriptor : CommandDescriptor
    {
        public ListCommandDescriptor()
        {
        }

        public ListCommandDescriptor(Control pControl)
        {
            // Only TargetType is set here, and the control argument is not kept.
            this.TargetType = eTargetType.None;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ListFormManager ListControl
        {
            // The cast requires this descriptor's FormControl to be a ListFormManager.
            get { return (ListFormManager)FormControl; }
        }

        internal override void Command_Click(object sender, EventArgs e)
        {
            ListFormManager list = ListControl;
            try
            {
                list.OnCommandExecuting(sender, e);
                if (TargetType == eTargetType.ClearForm)
                    list.DataSource = null;
                else if (TargetType == eTargetType.Url)
                    list.Page.Response.Redirect(list.CreateQueryString(this), false);
                else
                {
                    object[] args = new object[ParameterDescriptors.Count];
                    for (int i = 0; i < args.Length; i++)
                    {
                        ParameterDescriptor pd = ParameterDescriptors[i];
                        // Grid text is converted to the type named by DataType. For example, a
                        // cell reading "42" with DataType Int32 becomes the integer 42.
                        args[i] = pd.Type == ParameterType.eListControl
                            ? Common.ChangeType(SelectedCell(list, pd.ControlName), Common.GetParamType(pd.DataType))
                            : pd.ReadValue(list);
                    }
                    Type persistence = list.PersistenceObjectType;
                    // The method is found by the name taken from PrimaryMethodDefinition together
                    // with the argument values. A null result is raised as MissingMethodException.
                    MethodInfo mi = Common.GetMethod(persistence, Common.GetMethodName(PrimaryMethodDefinition), args);
                    if (mi == null)
                        throw new MissingMethodException(persistence.FullName, PrimaryMethodDefinition);
                    object result = mi.Invoke(Common.CreateInstance(persistence), args);
                    // A void method leaves the current grid data unchanged.
                    if (mi.ReturnType != typeof(void))
                        list.DataSource = result;
                }
                list.OnCommandExecuted(sender, e);

                foreach (CommandDescriptor dependent in DependentCommandDescriptors)
                {
                    // A dependent entry with this command's own ControlName is skipped, so the
                    // command does not trigger itself.
                    if (dependent.ControlName == ControlName)
                        continue;
                    CommandDescriptor cmd = Common.GetCommandDescriptor(dependent.ControlName, list.Parent);
                    if (cmd != null)
                        cmd.Command_Click(Common.GetControl(list.Parent, dependent.ControlName), EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                // Reflection wraps exceptions thrown by the invoked method in
                // TargetInvocationException, so the inner exception is reported instead.
                if (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                list.OnExceptionOccured(ex, e);
            }
        }

        /// <summary>Text of the selected row's cell in the bound column whose DataField is field.</summary>
        private static string SelectedCell(ListFormManager list, string field)
        {
            GridView grid = (GridView)list.GetControl(list.TargetGrid);
            DataControlField column = list.GetControl(grid, field);
            // With no row selected, or with no BoundField whose DataField matches, the call
            // throws. That exception reaches OnExceptionOccured through Command_Click.
            if (grid.SelectedRow == null || column == null)
                throw new InvalidOperationException("No row selected in " + grid.ID);
            foreach (TableCell cell in grid.SelectedRow.Cells)
            {
                DataControlFieldCell fieldCell = cell as DataControlFieldCell;
                // Cells are matched to the column by reference through ContainingField, so the
                // column's position in the row does not matter.
                if (fieldCell != null && fieldCell.ContainingField == column)
                    return fieldCell.Text;
            }
            // Null is returned when no cell in the selected row belongs to the column.
            return null;
        }
    }
}
