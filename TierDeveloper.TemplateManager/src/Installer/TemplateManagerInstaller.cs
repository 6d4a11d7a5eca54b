/*
 * Runs during setup to copy the add-in's item templates into the Visual Studio template folders.
 * The standard install stages only pass through to the base class; the work happens in
 * OnAfterInstall. For each Visual Studio version, GetPaths reads the C# and VB item-template
 * folders from the registry into two fields. CopyFilesForVStudio then reads the add-in's install
 * directory and copies its template folders across with CopyAllFiles. Each call to GetPaths
 * overwrites the two fields, so they always hold the paths for the version being processed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Configuration.Install;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;

namespace TierDeveloper.TemplateManager.Installer
{
    /// <summary>
    /// Custom installer class run at installation time.
    /// </summary>
    [RunInstaller(true)]
    public class TemplateManagerInstaller : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components = null;

        private string _sCSProjItemPath;
        private string _sVBProjItemPath;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        public TemplateManagerInstaller()
        {
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
        }

        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
        }

        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
        }

        /// <summary>
        /// The key must exist. OpenSubKey returns null for a missing key, so GetValue throws and
        /// no paths are set for that version.
        /// </summary>
        private void GetPaths(string sVisualStudioVersion)
        {
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\" + sVisualStudioVersion + @"\Projects\{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}"))
                _sCSProjItemPath = (string)rk.GetValue("ItemTemplatesDir");

            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\" + sVisualStudioVersion + @"\Projects\{F184B08F-C81C-45F6-A57F-5ABD9991F28F}"))
                _sVBProjItemPath = (string)rk.GetValue("ItemTemplatesDir");
        }


        /// <summary>
        /// Copies only the files directly inside sSourceDir; subfolders are not copied. An existing
        /// destination file is overwritten only if the user answers Yes.
        /// </summary>
        private void CopyAllFiles(string sSourceDir, string sDestDir)
        {
            // check if the destination directory exists
            if (!Directory.Exists(sDestDir))
            {
                Directory.CreateDirectory(sDestDir);
            }

            foreach (string sFile in Directory.GetFiles(sSourceDir))
            {
                string destFullName = Path.Combine(sDestDir, Path.GetFileName(sFile));

                if (File.Exists(destFullName) == true)
                {
                    DialogResult result = MessageBox.Show("The file\n\n" + destFullName +
                                                          "\n\nalready exists. Overwrite?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (result == DialogResult.No)
                        continue;
                }

                File.Copy(sFile, destFullName, true);
            }
        }

        protected override void OnAfterInstall(IDictionary savedState)
        {
            base.OnAfterInstall(savedState);

            // Versions are processed in order. An exception while handling "8.0" stops the "9.0"
            // copy as well.
            CopyFilesForVStudio("8.0");
            CopyFilesForVStudio("9.0");
        }

        private void CopyFilesForVStudio(string p)
        {
            GetPaths(p);

            // If either language has no template folder, nothing is copied for this version.
            if (string.IsNullOrEmpty(_sCSProjItemPath))
                return;

            if (string.IsNullOrEmpty(_sVBProjItemPath))
                return;

            string installDir;
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Alachisoft\" + TMConstants.RegistryKey))
                installDir = (string)rk.GetValue("InstallDir");

            // Shows the resolved C# template path and install directory to the user before any
            // files are copied.
            MessageBox.Show("C# path: " + _sCSProjItemPath + "\nInstall dir: " + installDir);

            string source; string dest;

            source = Path.Combine(installDir, @"VSZ files\CSharp\Project Items\TierDeveloper Template Manager");
            dest = Path.Combine(_sCSProjItemPath, "TierDeveloper Template Manager");

            CopyAllFiles(source, dest);

            source = Path.Combine(installDir, @"VSZ files\VB\Project Items\Norvilin Template Manager");
            dest = Path.Combine(_sVBProjItemPath, "TierDeveloper Template Manager");

            CopyAllFiles(source, dest);           
        }
    }
}
