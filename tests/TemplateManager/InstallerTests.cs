/*
 * Tests the template manager installer's after-install step. The constructor points the registry
 * at a temp folder, unless MONO_REGISTRY_PATH is already set, and seeds the install dir with the
 * templates. Each test registers C# and Visual Basic item-template folders for versions 8.0 and
 * 9.0 under its own temp folder and runs the step through Run. It then checks which folders
 * received the Form wizard files. Dispose deletes the temp folder.
 */
using System;
using System.Collections;
using System.IO;
using TemplateWizard;
using TierDeveloper.TemplateManager.Installer;
using Xunit;

namespace TierDeveloper.Tests.TemplateManager
{
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the GUID gives every test its own folder,
        /// and Dispose removes it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "InstallerTests-" + Guid.NewGuid().ToString("N"));

        /// <summary>Runs the after-install step as installutil does.</summary>
        private class Run : TemplateManagerInstaller
        {
            public void AfterInstall()
            {
                // OnAfterInstall is protected, which is why this subclass exists.
                // HostSetup.AnswerMessageBoxes answers the message boxes with its output going to
                // TextWriter.Null, and the using ends that once the step returns.
                using (HostSetup.AnswerMessageBoxes(TextWriter.Null))
                    OnAfterInstall(new Hashtable());
            }
        }

        public InstallerTests()
        {
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
                HostSetup.UseRegistryFolder(Path.Combine(Path.GetTempPath(), "TierDeveloper.Tests.registry"));
            HostSetup.SeedInstallDir(HostSetup.TemplatesFolder);
        }

        public void Dispose() => Directory.Delete(_folder, true);

        private string Dir(string version, string language) => Path.Combine(_folder, version, language);

        /// <summary>
        /// The copy counts as done when Form.vsz sits in the "TierDeveloper Template Manager"
        /// subfolder of that version's language folder.
        /// </summary>
        private bool Copied(string version, string language) => File.Exists(Path.Combine(Dir(version, language), "TierDeveloper Template Manager", "Form.vsz"));

        [Fact]
        public void CopiesItemTemplatesIntoTheFoldersTheRegistryNames()
        {
            HostSetup.SeedItemTemplatesDirs("8.0", Dir("8.0", "cs"), Dir("8.0", "vb"));
            HostSetup.SeedItemTemplatesDirs("9.0", Dir("9.0", "cs"), Dir("9.0", "vb"));

            new Run().AfterInstall();

            Assert.True(Copied("8.0", "cs") && Copied("8.0", "vb") && Copied("9.0", "cs") && Copied("9.0", "vb"));
            // Besides the .vsz, the .vsdir file must also arrive, checked here in the last folder
            // registered.
            Assert.True(File.Exists(Path.Combine(Dir("9.0", "vb"), "TierDeveloper Template Manager", "Form.vsdir")));
        }

        [Fact]
        public void VersionWithoutVisualBasicFolderIsSkipped()
        {
            HostSetup.SeedItemTemplatesDirs("8.0", Dir("8.0", "cs"), Dir("8.0", "vb"));
            // Version 9.0 gets an empty Visual Basic folder, so the installer must skip the whole
            // version, C# included. Version 8.0 must still be copied.
            HostSetup.SeedItemTemplatesDirs("9.0", Dir("9.0", "cs"), "");

            new Run().AfterInstall();

            Assert.True(Copied("8.0", "cs"));
            Assert.False(Directory.Exists(Dir("9.0", "cs")));
        }
    }
}
