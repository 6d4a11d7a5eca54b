/*
 * Tests the example's Windows Forms edit form by handing scenario methods to ExampleApp.Run. Each
 * scenario gets the main form, drives controls through Driver and returns a string for the test to
 * check. Opening the New menu item shows CustomerEditForm as a child of the main form, and the
 * scenario works on that. Results are checked against the database through _app.Customers.
 */
using System.Windows.Forms;
using Sample.Business;
using Xunit;

namespace TierDeveloper.Tests.WindowsForms
{
    /// <summary>Job 7: the edit form (EditFormManager) of the example.</summary>
    [Collection("WindowsForms")]
    public class EditFormTests
    {
        private readonly ExampleApp _app;

        public EditFormTests(ExampleApp app)
        {
            _app = app;
        }

        [Fact]
        public void SaveInsertsANewCustomerAndUpdatesItOnceSaved()
        {
            // The scenario returns the id label's text, which identifies the saved row.
            int id = int.Parse(_app.Run(EditScenarios.NewCustomerSavedTwice));

            Customer saved = _app.Customers.Get(id);
            Assert.Equal("Ada Lovelace", saved.Name);
            Assert.Equal("ada@example.org", saved.Email);
            Assert.Equal(12.5m, saved.Balance);
            Assert.Equal(2, saved.CategoryId);
            Assert.True(saved.Active);
            // The scenario picked lstPictures index 1 before saving, and a photo is expected on
            // the row.
            Assert.NotNull(saved.Photo);
            // Exactly one "Ada" row, so the second save updated the row instead of inserting
            // another.
            Assert.Single(_app.Customers.Search("Ada"));
        }

        [Fact]
        public void ValidatorsKeepTheFocusOnBadInput()
        {
            // Each entry is the focused control's name, then its validator's IsValid: every box
            // keeps the focus and fails its check.
            Assert.Equal("txtName:False txtEmail:False txtBalance:False", _app.Run(EditScenarios.BadInput));
        }
    }

    static class EditScenarios
    {
        public static string NewCustomerSavedTwice(Form main)
        {
            Driver.Field<ToolStripMenuItem>(main, "mnuNew").PerformClick();
            Form edit = Driver.Child(main, "CustomerEditForm");
            Driver.Enter(edit, "txtName", "Ada");
            Driver.Enter(edit, "txtEmail", "ada@example.org");
            Driver.Enter(edit, "txtBalance", "12.5");
            // The category is entered as the value 2, not text, and CategoryId 2 is expected.
            Driver.Enter(edit, "cboCategory", 2);
            Driver.Field<ListBox>(edit, "lstPictures").SelectedIndex = 1;
            // The first save inserts and fills lblIdValue; the save after the rename must update
            // that same customer.
            Driver.Field<Button>(edit, "btnSave").PerformClick();
            Driver.Enter(edit, "txtName", "Ada Lovelace");
            Driver.Field<Button>(edit, "btnSave").PerformClick();
            return Driver.Field<Label>(edit, "lblIdValue").Text;
        }

        /// <summary>Each bad value: is the focus still in the box, and what does its validator say.</summary>
        public static string BadInput(Form main)
        {
            Driver.Field<ToolStripMenuItem>(main, "mnuNew").PerformClick();
            Form edit = Driver.Child(main, "CustomerEditForm");
            string result = "";
            // Each triple is a box, a bad value for it, and the name of the validator field that
            // checks it.
            foreach (string[] input in new[] { new[] { "txtName", " ", "requiredFieldValidator1" },
                new[] { "txtEmail", "ada-at-example", "regularExpressionValidator1" }, new[] { "txtBalance", "-3", "numericRangeValidator1" } })
            {
                Driver.Enter(edit, input[0], input[1]);
                // After a bad entry the focused control should still be the box itself.
                result += (result == "" ? "" : " ") + edit.ActiveControl.Name + ":" + Driver.Property(Driver.Field<object>(edit, input[2]), "IsValid");
                // Replaces the bad value ("Ada" for the name, empty text for the others) before
                // SelectNextControl moves the focus on to the next entry.
                Driver.Field<TextBox>(edit, input[0]).Text = input[0] == "txtName" ? "Ada" : "";
                edit.SelectNextControl(edit.ActiveControl, true, true, true, true);
            }
            return result;
        }
    }
}
