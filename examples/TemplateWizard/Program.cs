/*
 * Plays Visual Studio's part for the template manager, in a new folder of the run (a temp folder
 * unless one is given) whose registry/ subfolder is Mono's registry for the run:
 *   TemplateWizard.exe [folder]          the user adds "CustomerForm.cs" from the installed C# item
 *                                        Form.vsz to a project: the .vsz is read, the add-item context
 *                                        and custom parameters are built and the Wizard's Execute is
 *                                        called; then the open documents are saved and the files shown.
 *   TemplateWizard.exe install [folder]  Mono's installutil.exe installs the template manager, with a
 *                                        Visual Studio 8.0 and 9.0 in the registry; message boxes are
 *                                        answered as a user would (run it under xvfb-run, with MONO_IOMAP=all).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE.StandIn;
using TierDeveloper.TemplateManager;

namespace TemplateWizard
{
    static class Program
    {
        static int Main(string[] args)
        {
            bool install = args.Length > 0 && args[0] == "install";
            string run = args.Length > (install ? 1 : 0) ? Path.GetFullPath(args[args.Length - 1])
                : Path.Combine(Path.GetTempPath(), "TemplateWizard-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            HostSetup.UseRegistryFolder(Path.Combine(run, "registry"));
            HostSetup.SeedInstallDir(HostSetup.TemplatesFolder);
            Console.WriteLine("Run folder: " + run);
            return install ? Install(run) : AddItem(run);
        }

        static int AddItem(string run)
        {
            string vszFolder = Path.Combine(HostSetup.TemplatesFolder, "VSZ files", "CSharp", "Project Items", "TierDeveloper Template Manager");
            string clsid = null;
            List<object> param = new List<object>();
            foreach (string line in File.ReadAllLines(Path.Combine(vszFolder, "Form.vsz")))
            {
                if (line.StartsWith("Wizard="))
                    clsid = line.Substring("Wizard=".Length).Trim();
                else if (line.StartsWith("Param="))
                    param.Add(line.Substring("Param=".Length).Trim().Trim('"'));
            }

            // COM would create the wizard from the CLSID the .vsz names.
            Type type = typeof(Wizard).Assembly.GetTypes().First(t => t.GUID == new Guid(clsid));
            IDTWizard wizard = (IDTWizard)Activator.CreateInstance(type);

            string folder = Path.Combine(run, "project");
            Directory.CreateDirectory(folder);
            StandInDte dte = new StandInDte();
            StandInProject project = new StandInProject(dte, folder, "Demo.Orders");

            object[] contextParams = { Constants.vsWizardAddItem, "Orders", project.ProjectItems, folder, "CustomerForm.cs", vszFolder, false };
            object[] customParams = param.ToArray();
            wizardResult result = wizardResult.wizardResultFailure;
            wizard.Execute(dte, IntPtr.Zero, ref contextParams, ref customParams, ref result);
            Console.WriteLine("Execute: " + result);

            // The user saves the documents the wizard left open.
            dte.ExecuteCommand("File.SaveAll", "");
            ShowFiles(folder, true);
            return result == wizardResult.wizardResultSuccess ? 0 : 1;
        }

        static int Install(string run)
        {
            foreach (string version in new[] { "8.0", "9.0" })
            {
                string vs = Path.Combine(run, "VS " + version);
                HostSetup.SeedItemTemplatesDirs(version, Path.Combine(vs, "CSharpProjectItems"), Path.Combine(vs, "VBProjectItems"));
            }

            // installutil reads an argument starting with "/" as a switch, so it is given the
            // assembly's name in its own folder.
            string installUtil = Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "installutil.exe");
            string assembly = typeof(Wizard).Assembly.Location;
            Directory.SetCurrentDirectory(Path.GetDirectoryName(assembly));
            int exit;
            using (HostSetup.AnswerMessageBoxes(Console.Out))
            {
                exit = AppDomain.CurrentDomain.ExecuteAssembly(installUtil, new[] { Path.GetFileName(assembly) });
            }
            Console.WriteLine("installutil: exit code " + exit);
            ShowFiles(run, false);
            return exit;
        }

        static void ShowFiles(string folder, bool withText)
        {
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Where(f => !f.Contains("registry")).OrderBy(f => f))
            {
                Console.WriteLine("--- " + file);
                if (withText && file.EndsWith(".cs"))
                    Console.WriteLine(File.ReadAllText(file).TrimEnd());
            }
        }
    }
}
