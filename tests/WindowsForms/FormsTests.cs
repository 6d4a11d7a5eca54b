/*
 * Each test seeds customers through the shared ExampleApp fixture, runs the example application
 * with one scenario from FormScenarios, and checks either the text the scenario returns or the
 * message-box texts the driver recorded in Messages. Scenarios run inside the example's own
 * application domain on its UI thread. They reach menu items, buttons and grids through their
 * designer field names and flatten what they read into space-separated text, because Run hands
 * back only the scenario's string. The collection shares one server and database with
 * ListFormTests, so customers from earlier tests stay, and counts are checked against the database
 * rather than fixed totals.
 */
using System.Windows.Forms;
using Xunit;

namespace TierDeveloper.Tests.WindowsForms
{
    /// <summary>
    /// Job 9: the menu (MenuManager), the read-only and search forms, the BindingSourceEx, the report
    /// and authorization, as the example joins them.
    /// </summary>
    [Collection("WindowsForms")]
    public class FormsTests
    {
        private readonly ExampleApp _app;

        /// <summary>
        /// xUnit passes the single ExampleApp of the WindowsForms collection, created before the
        /// collection's first test and disposed after its last.
        /// </summary>
        public FormsTests(ExampleApp app)
        {
            _app = app;
        }

        [Fact]
        public void ReadOnlyFormShowsTheCustomerWhoseNumberIsTyped()
        {
            int id = _app.AddCustomer("Hopper", 42m, 2).CustomerId;
            // The id reaches the scenario as its argument, read there through Driver.Argument; the
            // expected text is name, generated email, balance as the label shows it, then the
            // active check box.
            Assert.Equal("Hopper hopper@example.org 42.0000 True", _app.Run(FormScenarios.ShowCustomer, id.ToString()));
        }

        [Fact]
        public void SearchFillsItsListWithTheMatchingCustomers()
        {
            _app.AddCustomer("Zelda");
            _app.AddCustomer("Zeno");
            _app.AddCustomer("Ozzy");
            // Ozzy has no "Ze" and must be left out; the exact text also requires that no other
            // test in the collection adds a name containing "Ze".
            Assert.Equal("Zelda Zeno", _app.Run(FormScenarios.SearchZe));
        }

        [Fact]
        public void MenuCommandPassesItsHardCodedCategoryToANullableParameter()
        {
            _app.AddCustomer("Retailer", 1m, 1);
            _app.AddCustomer("Wholesaler", 1m, 2);
            // The scenario returns the names in grid column 1 joined by single spaces, so
            // splitting on a space recovers one entry per row.
            string[] shown = _app.Run(FormScenarios.RetailList).Split(' ');
            Assert.Contains("Retailer", shown);
            Assert.DoesNotContain("Wholesaler", shown);
            // AddCustomer defaults to category 1 and the database is shared, so the expected row
            // count is read from the database, not fixed at one.
            Assert.Equal(_app.Customers.GetByCategory(1).Count, shown.Length);
        }

        [Fact]
        public void BindingSourceExLooksTheCategoriesUpAndTheReportShowsTheCustomers()
        {
            // The category names come from the sample tables the fixture created; the report's row
            // count must equal every customer stored when this test runs.
            Assert.Equal("Retail Wholesale|" + _app.Customers.Count(), _app.Run(FormScenarios.CategoriesAndReport));
        }

        [Fact]
        public void AReportWhoseMethodCannotRunSaysWhy()
        {
            // The scenario hands the report the text "Retail" where its method takes a nullable
            // number; the failure appears as a message box that the driver's timer closes and
            // records, and only the word "format" is required in that record.
            _app.Run(FormScenarios.ReportOfACategoryGivenByName);
            Assert.Contains("format", _app.Messages);
        }

        [Fact]
        public void DetailsCommandIsEnabledOnlyForTheRoleItsRuleNames()
        {
            _app.AddCustomer("Lovelace");
            // Lovelace guarantees the list has a row 0 for the scenario to click; each Run uses a
            // new application domain, and manager: true adds "--manager" to the example's
            // arguments.
            Assert.Equal("False", _app.Run(FormScenarios.DetailsEnabled));
            Assert.Equal("True", _app.Run(FormScenarios.DetailsEnabled, manager: true));
        }
    }

    /// <summary>
    /// The scenarios must be static: Install finds them again in the example's domain from the
    /// declaring type's name and the method name, with static binding flags.
    /// </summary>
    static class FormScenarios
    {
        /// <summary>
        /// Joins the values of the column in every grid row with single spaces, so rows "Zelda" and
        /// "Zeno" give "Zelda Zeno"; an empty grid gives "" and a null cell adds nothing.
        /// </summary>
        static string Cells(DataGridView grid, int column)
        {
            string text = "";
            foreach (DataGridViewRow row in grid.Rows)
                text += (text == "" ? "" : " ") + row.Cells[column].Value;
            return text;
        }

        public static string ShowCustomer(Form main)
        {
            Driver.Field<ToolStripMenuItem>(main, "mnuView").PerformClick();
            Form view = Driver.Child(main, "CustomerViewForm");
            // Enter tabs out of the box so binding and validation run before Show is clicked.
            Driver.Enter(view, "txtId", Driver.Argument);
            Driver.Field<Button>(view, "btnShow").PerformClick();
            return Driver.Field<Label>(view, "lblNameValue").Text + " " + Driver.Field<Label>(view, "lblEmailValue").Text + " "
                + Driver.Field<Label>(view, "lblBalanceValue").Text + " " + Driver.Field<CheckBox>(view, "chkActive").Checked;
        }

        public static string SearchZe(Form main)
        {
            Driver.Field<ToolStripMenuItem>(main, "mnuSearch").PerformClick();
            Form search = Driver.Child(main, "CustomerSearchForm");
            Driver.Enter(search, "txtName", "Ze");
            Driver.Field<Button>(search, "btnSearch").PerformClick();
            return Cells(Driver.Field<DataGridView>(search, "dgResults"), 1);
        }

        public static string RetailList(Form main)
        {
            Driver.Field<ToolStripMenuItem>(main, "mnuRetail").PerformClick();
            return Cells(Driver.Field<DataGridView>(Driver.Child(main, "CustomerListForm"), "dgCustomers"), 1);
        }

        public static string CategoriesAndReport(Form main)
        {
            // The category grid is read first and the report opened second; both stay open as MDI
            // children of the main form.
            Driver.Field<ToolStripMenuItem>(main, "mnuCategories").PerformClick();
            string categories = Cells(Driver.Field<DataGridView>(Driver.Child(main, "CategoryForm"), "dgCategories"), 1);
            Driver.Field<ToolStripMenuItem>(main, "mnuReport").PerformClick();
            // The report grid belongs to the form's report manager component and is read by
            // property name, so the scenario names no type from the example's assemblies.
            DataGridView report = (DataGridView)Driver.Property(Driver.Field<object>(Driver.Child(main, "CustomerReportForm"), "reportFormManager1"), "ReportGrid");
            return categories + "|" + report.Rows.Count;
        }

        /// <summary>The report opened as the menu opens it, for a category named where its number is taken.</summary>
        public static string ReportOfACategoryGivenByName(Form main)
        {
            // The form is created by reflection and fed a HashTable directly, instead of through a
            // menu item, so that a text value can be given where a number is expected.
            Form report = (Form)System.Activator.CreateInstance(System.Type.GetType("WindowsFormsExample.CustomerReportForm, WindowsFormsExample"));
            System.Collections.Hashtable table = new System.Collections.Hashtable();
            table["Method"] = "GetByCategory(Nullable<Int32>)";
            table["prm0"] = "Retail";
            table["PersistenceObject"] = System.Type.GetType("Sample.Business.CustomerPersistence, Sample.Business");
            report.GetType().GetProperty("HashTable").SetValue(report, table, null);
            report.MdiParent = main;
            report.Show();
            // Nothing is returned; the test checks only the messages the driver recorded while the
            // report opened.
            return "";
        }

        public static string DetailsEnabled(Form main)
        {
            Driver.Field<ToolStripMenuItem>(main, "mnuList").PerformClick();
            Form list = Driver.Child(main, "CustomerListForm");
            Driver.ClickCell(Driver.Field<DataGridView>(list, "dgCustomers"), 0, 1);
            Driver.Field<Button>(list, "btnEdit").PerformClick();
            // Enabled is returned as "True" or "False", which the test compares for a plain user
            // and for the Manager role.
            return Driver.Field<Button>(Driver.Child(main, "CustomerEditForm"), "btnDetails").Enabled.ToString();
        }
    }
}
