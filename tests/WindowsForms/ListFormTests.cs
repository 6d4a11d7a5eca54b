/*
 * One test follows the list form's row commands: the scenario opens the list from the menu, clicks
 * the last row, opens the edit form, records the HashTable that form received, and deletes the
 * customer. The row count is taken from the database just before Run, because the collection's
 * database is shared.
 */
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace TierDeveloper.Tests.WindowsForms
{
    /// <summary>Job 8: the list form (ListFormManager) and the forms its row commands open.</summary>
    [Collection("WindowsForms")]
    public class ListFormTests
    {
        private readonly ExampleApp _app;

        public ListFormTests(ExampleApp app)
        {
            _app = app;
        }

        [Fact]
        public void ListShowsTheCustomersAndEditOpensTheClickedRowWhoseDeleteRemovesIt()
        {
            int id = _app.AddCustomer("Grace", 7m).CustomerId;
            int rows = _app.Customers.Count();

            // The scenario's three parts, separated by '|', are the grid's row count, the edit
            // form's method and first parameter, and the name shown.
            string[] result = _app.Run(ListScenarios.EditAndDeleteLastRow).Split('|');

            Assert.Equal(rows.ToString(), result[0]);
            // The edit form receives the "Get(Int32)" method with Grace's id, so the test assumes
            // the grid puts the customer added last in its last row.
            Assert.Equal("Get(Int32) " + id, result[1]);
            Assert.Equal("Grace", result[2]);
            Assert.Equal(rows - 1, _app.Customers.Count());
            Assert.Empty(_app.Customers.Search("Grace"));
        }
    }

    static class ListScenarios
    {
        public static string EditAndDeleteLastRow(Form main)
        {
            Driver.Field<ToolStripMenuItem>(main, "mnuList").PerformClick();
            Form list = Driver.Child(main, "CustomerListForm");
            DataGridView grid = Driver.Field<DataGridView>(list, "dgCustomers");
            int rows = grid.Rows.Count;
            // Clicking the cell sets the current row before btnEdit reads it; column 1 is the one
            // the other scenarios read names from.
            Driver.ClickCell(grid, rows - 1, 1);
            Driver.Field<Button>(list, "btnEdit").PerformClick();
            Form edit = Driver.Child(main, "CustomerEditForm");
            Hashtable table = (Hashtable)edit.GetType().GetProperty("HashTable").GetValue(edit, null);
            string name = Driver.Field<TextBox>(edit, "txtName").Text;
            Driver.Field<Button>(edit, "btnDelete").PerformClick();
            // '|' separates the parts because the method text itself contains a space.
            return rows + "|" + table["Method"] + " " + table["prm0"] + "|" + name;
        }
    }
}
