/*
 * What a Visual Studio machine holds for the template manager, made in a folder of the run: Mono's
 * registry (MONO_REGISTRY_PATH, never the machine's own) seeded with the values the Wizard and the
 * installer read, and a user who answers message boxes. Used by the example and by the tests.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TemplateWizard
{
    public static class HostSetup
    {
        /// <summary>The template manager's templates and .vsz files: the InstallDir it is given.</summary>
        public static string TemplatesFolder
        {
            get
            {
                // build/bin/<project>/ is three folders below the root of the tree.
                string bin = Path.GetDirectoryName(typeof(HostSetup).Assembly.Location);
                return Path.GetFullPath(Path.Combine(bin, "..", "..", "..", "TierDeveloper.TemplateManager", "Templates"));
            }
        }

        /// <summary>Must come before the process first touches the registry.</summary>
        public static void UseRegistryFolder(string folder)
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", folder);
        }

        public static void SeedInstallDir(string installDir)
        {
            Seed(@"SOFTWARE\Alachisoft\TierDeveloper .Net 6.1", "InstallDir", installDir);
        }

        /// <summary>The item-template folders of one Visual Studio version, for C# and VB projects.</summary>
        public static void SeedItemTemplatesDirs(string version, string csharpDir, string vbDir)
        {
            string projects = @"SOFTWARE\Microsoft\VisualStudio\" + version + @"\Projects\";
            Seed(projects + "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", "ItemTemplatesDir", csharpDir);
            Seed(projects + "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", "ItemTemplatesDir", vbDir);
        }

        private static void Seed(string key, string name, string value)
        {
            using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(key))
            {
                rk.SetValue(name, value);
                rk.Flush();
            }
        }

        /// <summary>
        /// Answers each message box shown on this thread as a user would: presses its default
        /// button (OK, or Yes when asked to overwrite) and says so on the log. Dispose to stop.
        /// </summary>
        public static IDisposable AnswerMessageBoxes(TextWriter log)
        {
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.GetType().Name != "MessageBoxForm" || !form.Visible || form.InvokeRequired)
                        continue;
                    // Mono's message box draws its text itself and keeps it in a field.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Button button = (Button)form.AcceptButton ?? FirstButton(form);
                    log.WriteLine("[message box \"" + form.Text + "\": " + (text == null ? "" : text.GetValue(form)) + "]");
                    log.WriteLine("[pressed " + button.Text.Replace("&", "") + "]");
                    button.PerformClick();
                    break;
                }
            };
            timer.Start();
            return timer;
        }

        private static Button FirstButton(Form form)
        {
            foreach (Control c in form.Controls)
                if (c is Button)
                    return (Button)c;
            return null;
        }
    }
}
