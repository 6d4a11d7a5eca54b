// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using EnvDTE;
    using EnvDTE80;
    using TierDeveloper.Windows.Forms.Utility;

    /// <summary>
    /// Keeps the assemblies the object-selection pages know about and adds references to the
    /// project being designed. Project references go through Visual Studio's DTE; without one
    /// (no Visual Studio in this process) only the manager's own list changes.
    /// </summary>
    public static class elRefManager
    {
        private static readonly List<Assembly> _references = new List<Assembly>();

        /// <summary>The Visual Studio automation object of this process, or null.</summary>
        public static DTE2 GetDTE()
        {
            return DTEManager.GetDTE();
        }

        /// <summary>
        /// The assembly at the path, loaded once and remembered; null when it does not load.
        /// </summary>
        public static Assembly GetReference(string location)
        {
            if (string.IsNullOrEmpty(location))
                return null;
            string fullPath = Path.GetFullPath(location);
            foreach (Assembly known in _references)
            {
                if (string.Equals(known.Location, fullPath, StringComparison.OrdinalIgnoreCase))
                    return known;
            }
            try
            {
                Assembly assembly = Assembly.LoadFrom(fullPath);
                if (!_references.Contains(assembly))
                    _references.Add(assembly);
                return assembly;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Adds each file (an assembly path, or a project name from the solution) as a reference
        /// of the project (the active one when null) and to the known list. Returns the number
        /// that could not be added, or -1 when the project could not be reached at all.
        /// </summary>
        public static int CheckReferences(Project project, string[] files)
        {
            VSLangProj.VSProject vsProject = null;
            DTE2 dte = null;
            try
            {
                dte = GetDTE();
                if (project == null && dte != null && dte.ActiveWindow != null)
                    project = dte.ActiveWindow.Project;
                if (project != null)
                    vsProject = project.Object as VSLangProj.VSProject;
            }
            catch
            {
                return -1;
            }

            int failed = 0;
            foreach (string file in files)
            {
                if (string.IsNullOrEmpty(file))
                    continue;
                try
                {
                    if (File.Exists(file))
                    {
                        if (GetReference(file) == null)
                        {
                            failed++;
                            continue;
                        }
                        if (vsProject != null)
                            vsProject.References.Add(file);
                    }
                    else if (vsProject != null && dte != null)
                    {
                        Project referenced = null;
                        foreach (Project p in dte.Solution.Projects)
                        {
                            if (p.Name == file)
                                referenced = p;
                        }
                        if (referenced == null)
                            failed++;
                        else
                            vsProject.References.AddProject(referenced);
                    }
                    else
                        failed++;
                }
                catch
                {
                    failed++;
                }
            }
            return failed;
        }

        /// <summary>
        /// The project's references (through the DTE when there is one) together with every
        /// assembly the manager knows.
        /// </summary>
        public static List<Assembly> GetReferences()
        {
            List<Assembly> all = new List<Assembly>();
            try
            {
                if (GetDTE() != null)
                    all.AddRange(DTEManager.GetReferencedAssemblies());
            }
            catch
            {
            }
            foreach (Assembly known in _references)
            {
                if (!all.Contains(known))
                    all.Add(known);
            }
            return all;
        }
    }
}
