/*
 * Checks what the designer writes back. RoundTrip asks a descriptor's TypeConverter for an
 * InstanceDescriptor and invokes it, rebuilding the object the way the designer's code would, so
 * each test compares the rebuilt copy with the original. The last test fills in the
 * ParameterConfiguration dialog's grid as a user would, confirms it through its OK handler, and
 * checks that the descriptor objects it was given were updated in place rather than replaced.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Windows.Forms;
using Sample.Business;
using TierDeveloper.Windows.Forms;
using TierDeveloper.Windows.Forms.Dialogs;
using Xunit;

namespace TierDeveloper.Tests.WindowsFormsDesign
{
    /// <summary>What the designer writes back: descriptors rebuilt from their InstanceDescriptors, parameters set in the dialog.</summary>
    [Collection("WindowsFormsDesign")]
    public class RuleTests
    {
        internal static T RoundTrip<T>(T value)
        {
            // TypeConverter.ConvertTo throws NotSupportedException when the converter cannot
            // produce an InstanceDescriptor, so a descriptor without designer support fails here.
            InstanceDescriptor id = (InstanceDescriptor)TypeDescriptor.GetConverter(value).ConvertTo(value, typeof(InstanceDescriptor));
            // Invoke calls the recorded constructor with the recorded arguments; controls are
            // passed as the same objects, which the Assert.Same checks depend on.
            return (T)id.Invoke();
        }

        [Fact]
        public void EachParameterSourceIsRebuiltByItsOwnConstructor()
        {
            TextBox box = new TextBox();
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            // One parameter for each kind of source: domain object, text box, grid column, literal
            // value and function, and each must be rebuilt by its own constructor.
            ParameterDescriptor[] parameters =
            {
                new ParameterDescriptor(typeof(Customer)),
                new ParameterDescriptor(typeof(int), box),
                new ParameterDescriptor(typeof(int), column),
                new ParameterDescriptor(typeof(int), "7"),
                new ParameterDescriptor(typeof(string), "GetName", ParameterType.eFromFunction),
            };
            foreach (ParameterDescriptor p in parameters)
            {
                ParameterDescriptor copy = RoundTrip(p);
                Assert.Equal(p.ParameterType, copy.ParameterType);
                Assert.Equal(p.DataType, copy.DataType);
                Assert.Same(p.Control, copy.Control);
                // Assert.Same also passes when both sides are null, so parameters without a
                // control or grid column still pass these checks.
                Assert.Same(p.GridCellControl, copy.GridCellControl);
                Assert.Equal(p.ParameterValue, copy.ParameterValue);
            }
        }

        [Fact]
        public void ASearchIntoAListIsRebuiltWithItsListMethodAndDependents()
        {
            SearchFormManager search = new SearchFormManager();
            ListFormManager list = new ListFormManager();
            Button find = new Button(), clear = new Button();
            // The clearing command takes a method name and no persistence type, and the search
            // command lists it as a dependent.
            SearchCommandDescriptor clearing = new SearchCommandDescriptor(clear, "ResetFormMethod", search, new ParameterDescriptor[0], new SearchCommandDescriptor[0]);
            SearchCommandDescriptor searching = new SearchCommandDescriptor(find, search, typeof(CustomerPersistence), "TDBindingList<Customer> Search(String)",
                new[] { new ParameterDescriptor(typeof(string), "A") }, new[] { clearing }, new ListControlDescriptor(list, typeof(Customer)));

            // The ListControlDescriptor given to the constructor must make the copy target the
            // list control, keeping the same list instance and domain type.
            SearchCommandDescriptor copy = RoundTrip(searching);
            Assert.Equal(eTargetType.ListControl, copy.TargetType);
            Assert.Same(list, copy.ListControlDescriptor.Control);
            Assert.Equal(typeof(Customer), copy.ListControlDescriptor.DomainObject);
            Assert.Equal(searching.PrimaryMethodDefinition, copy.PrimaryMethodDefinition);
            Assert.Equal("A", copy.ParameterDescriptors[0].ParameterValue);
            // Dependent commands are referenced, not rebuilt, so the copy holds the original
            // clearing object.
            Assert.Same(clearing, copy.DependentCommandDescriptors[0]);
            // A command built from a method name alone round-trips as ClearForm.
            Assert.Equal(eTargetType.ClearForm, RoundTrip(clearing).TargetType);
        }

        [Fact]
        public void ParameterConfigurationWritesTheRowsIntoTheDescriptorsItWasGiven()
        {
            using (Form form = new Form())
            {
                // The dialog looks controls up on the form by name, so "CustomerIdTextBox" in the
                // grid must match this Name.
                TextBox id = new TextBox { Name = "CustomerIdTextBox" };
                form.Controls.Add(id);
                DescritporCollection<ParameterDescriptor> parameters = new DescritporCollection<ParameterDescriptor>
                {
                    new ParameterDescriptor(typeof(Customer)),
                    new ParameterDescriptor(typeof(int), "0"),
                };
                // Keeps the original object so the test can show the dialog updated it rather than
                // replacing it.
                ParameterDescriptor second = parameters[1];
                using (ParameterConfiguration dialog = new ParameterConfiguration(form))
                {
                    dialog.SelectedObject = typeof(Customer);
                    dialog.MethodDefinition = " CountByCategory(Customer, Int32)";
                    dialog.ParameterDescriptors = parameters;
                    // Show rather than ShowDialog, so the test keeps running while the dialog is
                    // open.
                    dialog.Show();
                    DataGridView grid = (DataGridView)dialog.Controls["dgParameters"];
                    // The domain-object parameter is shown in the grid as the source "Domain
                    // Object".
                    Assert.Equal("Domain Object", grid.Rows[0].Cells["colSource"].Value);
                    // The source is set before the value, in the same order a user picks them in
                    // the grid.
                    grid.Rows[1].Cells["colSource"].Value = "Control";
                    grid.Rows[1].Cells["colValue"].Value = "CustomerIdTextBox";
                    // The private OK handler is invoked directly, with a null sender, to apply the
                    // grid rows without clicking a button.
                    typeof(ParameterConfiguration).GetMethod("btnOk_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }
                Assert.Equal(2, parameters.Count);
                Assert.Same(second, parameters[1]);
                // The second parameter now takes its value from the text box but keeps its int
                // type, and the first is still a domain object.
                Assert.Equal(ParameterType.eFromControl, second.ParameterType);
                Assert.Same(id, second.Control);
                Assert.Equal(typeof(int), second.DataType);
                Assert.Equal(ParameterType.eDomainObject, parameters[0].ParameterType);
            }
        }
    }
}
