using System;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE.StandIn;
using TemplateWizard;
using TierDeveloper.TemplateManager;
using Xunit;

namespace TierDeveloper.Tests.TemplateManager
{
    public class WizardTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "WizardTests-" + Guid.NewGuid().ToString("N"));
        private readonly StandInDte _dte = new StandInDte();

        public WizardTests()
        {
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
                HostSetup.UseRegistryFolder(Path.Combine(Path.GetTempPath(), "TierDeveloper.Tests.registry"));
            HostSetup.SeedInstallDir(HostSetup.TemplatesFolder);
            // The wizard writes into this folder and Dispose deletes it, so it must exist from the
            // start.
            Directory.CreateDirectory(_folder);
        }

        public void Dispose() => Directory.Delete(_folder, true);

        private wizardResult AddItem(string itemName, params object[] customParams)
        {
            StandInProject project = new StandInProject(_dte, _folder, "Demo.Orders");
            // The context follows the add-item layout: the vsWizardAddItem kind first, then the
            // values the wizard reads, including the project's item collection, the target folder
            // and the new item's name.
            object[] context = { Constants.vsWizardAddItem, "Orders", project.ProjectItems, _folder, itemName, _folder, false };
            // The result starts as failure, so a success returned by AddItem proves Execute set
            // it.
            wizardResult result = wizardResult.wizardResultFailure;
            new Wizard().Execute(_dte, IntPtr.Zero, ref context, ref customParams, ref result);
            _dte.ExecuteCommand("File.SaveAll", "");
            return result;
        }

        private string Text(string name) => File.ReadAllText(Path.Combine(_folder, name));

        [Fact]
        public void AddsFormDesignerAndResourcesFromTheVszWithDirectivesReplaced()
        {
            string vsz = Path.Combine(HostSetup.TemplatesFolder, @"VSZ files/CSharp/Project Items/TierDeveloper Template Manager/Form.vsz");
            // Takes every Param= line of the shipped .vsz, drops the six-character "Param=" prefix
            // and the surrounding quotes, and passes the rest as custom parameters, the same
            // values the IDE would pass. For example, Param="TEMPLATE_FILE=x" becomes
            // TEMPLATE_FILE=x.
            object[] param = File.ReadAllLines(vsz).Where(l => l.StartsWith("Param=")).Select(l => (object)l.Substring(6).Trim('"')).ToArray();

            Assert.Equal(wizardResult.wizardResultSuccess, AddItem("CustomerForm.cs", param));

            Assert.Contains("namespace Demo.Orders", Text("CustomerForm.cs"));
            Assert.Contains("public partial class CustomerForm : Form", Text("CustomerForm.cs"));
            Assert.StartsWith("// CustomerForm.cs: added to Orders on ", Text("CustomerForm.cs"));
            Assert.Contains("this.Text = \"CustomerForm\";", Text("CustomerForm.Designer.cs"));
            // No "<%=" may survive in either generated file; every directive must have been
            // replaced.
            Assert.DoesNotContain("<%=", Text("CustomerForm.cs") + Text("CustomerForm.Designer.cs"));
            Assert.Contains("<resheader", Text("CustomerForm.resx"));
        }

        [Fact]
        public void VisualBasicItemNamesItsDesignerAndResourcesWithVb()
        {
            // The parameters use backslash paths behind the installdir directive, and the item
            // name ends in .vb.
            AddItem("Order.vb", @"TEMPLATE_FILE=<%= installdir %>\VB\Form.vb", @"TEMPLATE_DESIGNER_FILE=<%= installdir %>\VB\Form.Designer.vb", @"TEMPLATE_RES_FILE=<%= installdir %>\Form.resx");

            // Ordinal order puts "Order.Designer.vb" ('D') before "Order.resx" ('r') before
            // "Order.vb" ('v'). The list also proves that nothing else was written.
            Assert.Equal(new[] { "Order.Designer.vb", "Order.resx", "Order.vb" }, Directory.GetFiles(_folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Contains("Partial Class Order", Text("Order.Designer.vb"));
        }

        [Fact]
        public void UnknownDirectiveBecomesAMarker()
        {
            string template = Path.Combine(_folder, "template.txt");
            // The template lives outside the install dir. classname is not a known variable, while
            // filenamebase is the item name without its extension.
            File.WriteAllText(template, "class <%= classname %> { } // <%= filenamebase %>");

            Assert.Equal(wizardResult.wizardResultSuccess, AddItem("Item.cs", "TEMPLATE_FILE=" + template));

            // "Item.cs" gives filenamebase "Item", and the unknown classname is replaced by a
            // bracketed marker instead of failing.
            Assert.Equal("class [Unknown standard variable: classname] { } // Item", Text("Item.cs"));
        }

        [Fact]
        public void ParameterWithoutKeyThrows()
        {
            // Assert.Throws needs the exact type, so the wizard must throw a plain Exception when
            // the parameter has no "=".
            Exception e = Assert.Throws<Exception>(() => AddItem("Item.cs", "TEMPLATE_FILE"));
            Assert.StartsWith("Bad parameter format", e.Message);
        }

        [Fact]
        public void ProjectWizardFails()
        {
            // A new-project context is used here instead of add-item, and the result starts as
            // success so the failure seen afterwards can only come from Execute.
            object[] context = { Constants.vsWizardNewProject, "Orders", _folder, _folder, false, "Orders", false };
            object[] customParams = new object[0];
            wizardResult result = wizardResult.wizardResultSuccess;

            new Wizard().Execute(_dte, IntPtr.Zero, ref context, ref customParams, ref result);

            Assert.Equal(wizardResult.wizardResultFailure, result);
        }
    }
}
