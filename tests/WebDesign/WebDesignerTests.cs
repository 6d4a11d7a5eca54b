/*
 * Runs the web design-time jobs through WebDesignHost. It adds form managers and commands to a
 * page, runs designer actions by name, and opens type editors whose dialogs the host answers.
 * EditProperty returns the value the editor produced, and the tests also check what it wrote into
 * the edited object. Each test builds its own host writing to TextWriter.Null and disposes it. The
 * collection attribute keeps these tests from running at the same time as the other classes in
 * "WindowsFormsDesign".
 */
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using DesignerHost;
using Sample.Business;
using TierDeveloper.Web.UI.WebControls;
using TierDeveloper.Web.UI.WebControls.Designer;
using TierDeveloper.Web.Utility;
using Xunit;

namespace TierDeveloper.Tests.WebDesign
{
    /// <summary>
    /// The web design-time jobs through the designer host of examples/DesignerHost (WebDesigners.cs):
    /// form managers on a page, actions and type editors run with the dialogs answered by its timer.
    /// Mono cannot construct the web designers, so "Configure Binding" does not run here (README).
    /// </summary>
    [Collection("WindowsFormsDesign")]
    public class WebDesignerTests
    {
        [Fact]
        public void InitializingWritesTheChosenCommandAndItsParametersIntoTheInitializationDescriptor()
        {
            using (WebDesignHost web = new WebDesignHost(TextWriter.Null))
            {
                ListFormManager list = web.Add<ListFormManager>("listFormManager1");
                web.AddCommand(list, "cmdLoad");
                // "Initializing" runs after cmdLoad is added, so the chosen command and its
                // parameters are written into the initialization descriptor.
                web.Action(list, "Initializing");

                Assert.Equal("cmdLoad", list.InitializationDescriptor.CommandName);
                // Single throws unless exactly one parameter was written, and it must be Int32.
                Assert.Equal("Int32", list.InitializationDescriptor.ParameterDescriptors.Cast<ParameterDescriptor>().Single().DataType);
            }
        }

        [Fact]
        public void ClassEditorsPickADomainOrPersistenceClassByTheProperty()
        {
            using (WebDesignHost web = new WebDesignHost(TextWriter.Null))
            {
                ListControlItem item = new ListControlItem();
                Assert.Equal(typeof(Customer), web.EditProperty(item, "DomainObjectType"));
                // The editor both returns the picked type and assigns it to the property.
                Assert.Equal(typeof(Customer), item.DomainObjectType);
                Assert.Equal(typeof(CustomerPersistence), web.EditProperty(new FormTargetItem(), "PersistenceObjectType"));
            }
        }

        [Fact]
        public void TheBulkItemsParameterEditorWritesTheSourceBackIntoTheCommand()
        {
            using (WebDesignHost web = new WebDesignHost(TextWriter.Null))
            {
                SearchFormManager search = web.Add<SearchFormManager>("searchFormManager1");
                BulkControlItem bulk = new BulkControlItem();
                // The bulk item is tied to the search manager and to the command whose parameters
                // the editor rewrites.
                bulk.FormControl = search;
                bulk.CommandDescriptor = web.AddCommand(search, "cmdDelete");
                web.EditProperty(bulk, "PrimaryMethodParameters");

                // The edit must write the parameter source back into the command itself: a value
                // taken from the control txtCustomerId.
                ParameterDescriptor p = bulk.CommandDescriptor.ParameterDescriptors[0];
                Assert.Equal(ParameterType.eFromControl, p.Type);
                Assert.Equal("txtCustomerId", p.ControlName);
            }
        }

        [Fact]
        public void AParameterEditorForAPageTargetAddsTheRowsTheUserAdds()
        {
            using (WebDesignHost web = new WebDesignHost(TextWriter.Null))
            {
                FormTargetItem target = new FormTargetItem();
                target.FormControl = web.Add<ReadOnlyFormManager>("readOnlyFormManager1");
                target.TargetName = "CustomerView.aspx";
                // The collection starts empty, so the single row afterwards is the one the dialog
                // added.
                target.ParameterDescriptors = new DescritporCollection<ParameterDescriptor>();
                web.EditProperty(target, "ParameterDescriptors");

                ParameterDescriptor p = target.ParameterDescriptors.Single();
                Assert.Equal(new[] { "String", "txtCustomerId" }, new[] { p.DataType, p.ControlName });
                Assert.Equal(ParameterType.eFromControl, p.Type);
            }
        }

        [Fact]
        public void TheHatchStyleEditorReturnsTheStylePickedInItsDropDown()
        {
            using (WebDesignHost web = new WebDesignHost(TextWriter.Null))
                Assert.Equal(HatchStyle.ForwardDiagonal, web.EditProperty(new WebDesignHost.HatchHolder(), "Style"));
        }
    }
}
