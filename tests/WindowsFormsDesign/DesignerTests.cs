/*
 * Each test opens a WinFormsDesignHost that writes its log to TextWriter.Null, adds components by
 * name as the toolbox would, and runs their verbs or property editors, with the dialogs answered
 * by the host's timer. The assertions then read the descriptors the components hold and the
 * controls the designer put on the host's form. The collection turns off parallel runs, so only
 * one designer session and its dialogs run at a time. Disposing the host ends each session before
 * the next test.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DesignerHost;
using Sample.Business;
using TierDeveloper.Windows.Forms;
using TierDeveloper.Windows.Forms.Validators;
using Xunit;

namespace TierDeveloper.Tests.WindowsFormsDesign
{
    /// <summary>
    /// The design-time jobs through the designer host of examples/DesignerHost: a Form on Mono's
    /// DesignSurface, the components created as the toolbox does, their verbs and editors run with
    /// the dialogs answered by its timer.
    /// </summary>
    [Collection("WindowsFormsDesign")]
    public class DesignerTests
    {
        [Fact]
        public void ConfigureBindingPutsTheEditFormsControlsValidatorsAndCommandsOnTheForm()
        {
            using (WinFormsDesignHost designer = new WinFormsDesignHost(TextWriter.Null))
            {
                EditFormManager edit = designer.Add<EditFormManager>("editFormManager1");
                // Configure Binding fills in the persistence type, the field descriptors and the
                // commands, and adds the matching controls to the form.
                designer.Verb(edit, "Configure Binding");

                Assert.Equal(typeof(CustomerPersistence), edit.PersistenceObject);
                // There is one descriptor per field, in this order, so index 1 is Name and index 4
                // is BirthDate.
                Assert.Equal(new[] { "CustomerId", "Name", "Email", "Balance", "BirthDate" }, edit.FieldDescriptors.Select(f => f.Field));
                FieldDescriptor name = edit.FieldDescriptors[1];
                // Controls are named after the field with a TextBox or Label suffix, and the label
                // text is the field name followed by " :".
                Assert.Same(designer.Form.Controls["NameTextBox"], name.Control);
                Assert.Equal("Name :", designer.Form.Controls["NameLabel"].Text);
                Assert.IsType<RequiredFieldValidator>(name.Validator);
                // The code the designer writes rebuilds the descriptor, which ties validator and control.
                Assert.Same(name.Control, RuleTests.RoundTrip(name).Validator.ControlToValidate);
                Assert.IsType<DateRangeValidator>(edit.FieldDescriptors[4].Validator);

                EditCommandDescriptor save = (EditCommandDescriptor)edit.CommandDescriptors[0];
                Assert.Equal(EOperation.Save, save.OperationType);
                // Save runs "void Update(Customer)", passes the domain object as its only
                // parameter, and has the second command as its single dependent.
                Assert.Equal("void Update(Customer)", save.SecondaryMethodDefinition);
                Assert.Equal(ParameterType.eDomainObject, save.ParameterDescriptors.Single().ParameterType);
                Assert.Same(edit.CommandDescriptors[1], save.DependentCommandDescriptors.Single());
                Assert.Equal("Save", ((Button)save.Control).Text);

                // The Initialization verb ties initialization to the save button and feeds its
                // only parameter from the first field's control, CustomerId.
                designer.Verb(edit, "Initialization");
                Assert.Same(save.Control, edit.InitializationDescriptor.Command);
                Assert.Same(edit.FieldDescriptors[0].Control, edit.InitializationDescriptor.ParameterDescriptors.Single().Control);
            }
        }

        [Fact]
        public void ConfiguringASearchFormAgainChangesItsCommandsInsteadOfAddingMore()
        {
            using (WinFormsDesignHost designer = new WinFormsDesignHost(TextWriter.Null))
            {
                // The list manager is added first so the first Configure Binding can point the
                // search at it, which the non-null ListControlDescriptor shows.
                designer.Add<ListFormManager>("listFormManager1");
                SearchFormManager search = designer.Add<SearchFormManager>("searchFormManager1");
                designer.Verb(search, "Configure Binding");
                Assert.NotNull(((SearchCommandDescriptor)search.CommandDescriptors[0]).ListControlDescriptor);
                // After configuring again there are still two commands, the search no longer
                // targets the list, and no SearchButton1 or ClearButton1 is on the form.
                designer.Verb(search, "Configure Binding");

                Assert.Equal(2, search.CommandDescriptors.Count);
                Assert.Equal(eTargetType.PersistenceMethod, search.CommandDescriptors[0].TargetType);
                Assert.Null(((SearchCommandDescriptor)search.CommandDescriptors[0]).ListControlDescriptor);
                Assert.Equal(eTargetType.ClearForm, search.CommandDescriptors[1].TargetType);
                Assert.Null(designer.Form.Controls["SearchButton1"]);
                Assert.Null(designer.Form.Controls["ClearButton1"]);
                Assert.Equal("Name", search.FieldDescriptors.Single().Field);
            }
        }

        [Fact]
        public void TypeEditorsPickClassesAndParametersAndAddReferences()
        {
            using (WinFormsDesignHost designer = new WinFormsDesignHost(TextWriter.Null))
            {
                BindingSourceEx source = designer.Add<BindingSourceEx>("bindingSourceEx1");
                // EditProperty returns the value the property's editor picked.
                Assert.Equal(typeof(Customer), designer.EditProperty(source, "DomainObject"));
                Assert.Equal(typeof(CustomerPersistence), designer.EditProperty(source, "PersistenceObject"));

                EditFormManager edit = designer.Add<EditFormManager>("editFormManager1");
                edit.DomainObject = typeof(Customer);
                edit.PersistenceObject = typeof(CustomerPersistence);
                // The target item is put together by hand, as the edit-control dialog would, so
                // the parameter editor can be run on its own.
                EditCommandDescriptor insert = new EditCommandDescriptor(edit);
                insert.TargetType = eTargetType.PersistenceMethod;
                TierDeveloper.Windows.Forms.Utility.TargetItemForEditControl target = new TierDeveloper.Windows.Forms.Utility.TargetItemForEditControl();
                target.FormControl = edit;
                target.CommandDescriptor = insert;
                target.PrimaryMethod = "void Insert(Customer)";
                target.PrimaryMethodParameters = insert.ParameterDescriptors;
                // Editing PrimaryMethodParameters writes into insert.ParameterDescriptors, the
                // same collection the target item was given.
                designer.EditProperty(target, "PrimaryMethodParameters");
                Assert.Equal(typeof(Customer), insert.ParameterDescriptors.Single().DataType);
                Assert.Equal(ParameterType.eDomainObject, insert.ParameterDescriptors.Single().ParameterType);

                // After AddReference, the container holds a component named listFormManager2 whose
                // domain object is Category.
                designer.AddReference();
                Assert.Equal(typeof(Category), ((ListFormManager)designer.Host.Container.Components["listFormManager2"]).DomainObject);
            }
        }
    }

    /// <summary>
    /// DisableParallelization keeps this collection from running alongside any other test
    /// collection.
    /// </summary>
    [CollectionDefinition("WindowsFormsDesign", DisableParallelization = true)]
    public class WindowsFormsDesignCollection { }
}
