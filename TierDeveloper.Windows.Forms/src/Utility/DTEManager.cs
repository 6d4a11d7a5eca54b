using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using EnvDTE;
using EnvDTE80;
using System.Collections;
using System.Reflection;
using VSLangProj;
using System.ComponentModel.Design;
using System.CodeDom;


namespace TierDeveloper.Windows.Forms.Utility
{
    public static class DTEManager
    {
        [DllImport("ole32.dll")]
        public static extern int GetRunningObjectTable(int reserved,
            out System.Runtime.InteropServices.ComTypes.IRunningObjectTable prot);
        [DllImport("ole32.dll")]
        public static extern int CreateBindCtx(int reserved,
            out System.Runtime.InteropServices.ComTypes.IBindCtx ppbc);

        public static string[] GetForms()
        {
            string fileName = "";


            DTE2 myDTE;

            try
            {
                myDTE = GetDTE();
            }
            catch (Exception ex)
            {
                throw new Exception("Fail to get DTE object:" + ex.Message);
            }

            if (myDTE == null)
                throw new Exception("Fail to get DTE object");



            // SelectedItems is one-based, so this is the first selected item in Solution Explorer;
            // if it is neither a project nor a project item, project stays null.
            SelectedItem selectedItem = (SelectedItem)myDTE.SelectedItems.Item(1);
            EnvDTE.Project project = null;

            // check what we selected and get the corresponding project object from it.
            if (selectedItem.Project != null)
            {
                project = selectedItem.Project;
            }
            else if (selectedItem.ProjectItem != null)
            {
                project = selectedItem.ProjectItem.ContainingProject;
            }




            if (project == null)
            {
                throw new Exception("DTE could not find the project that builds the current assembly");
            }

            // Items with child items, other than pages, are treated as folders and scanned
            // recursively, and only items ending in ".aspx" are listed.
            foreach (EnvDTE.ProjectItem projectItem in project.ProjectItems)
            {
                if (projectItem.ProjectItems != null && !projectItem.Name.EndsWith(".aspx"))
                {
                    ScanProjectDir(ref fileName, projectItem, "");
                }
                else
                {
                    if (projectItem.Name.EndsWith(".aspx"))
                    {
                        if (fileName != "")
                            fileName += ", ";

                        // Strips the five characters of ".aspx", so "Orders.aspx" at the project
                        // root becomes "~\Orders".
                        fileName += @"~\" + projectItem.Name.Substring(0, projectItem.Name.Length - 5);
                    }


                } // end else

            } // end foreach


            // send the list of all the forms back...
            return fileName.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);

        }
        static void ScanProjectDir(ref string strMethods, EnvDTE.ProjectItem pProjItem, string pPath)
        {


            // The first folder level starts the path with "~\", and deeper levels append with a
            // backslash, e.g. "~\Admin\Users" for a page in a folder named Users inside Admin.
            if (pPath != "")
                pPath += '\\' + pProjItem.Name;
            else
                pPath += @"~\" + pProjItem.Name;



            foreach (EnvDTE.ProjectItem projectItem in pProjItem.ProjectItems)
            {

                if (projectItem.ProjectItems != null && !projectItem.Name.EndsWith(".aspx"))
                {
                    ScanProjectDir(ref strMethods, projectItem, pPath);
                }
                else
                {
                    if (projectItem.Name.EndsWith(".aspx"))
                    {
                        // The list is kept as one comma-separated string shared with GetForms
                        // through the ref parameter, so the separator is added only after the
                        // first entry.
                        if (strMethods != "")
                            strMethods = strMethods + ", ";

                        strMethods = strMethods +
                            pPath + '\\' + projectItem.Name.Substring(0, projectItem.Name.Length - 5);

                    }


                } // end else


            } // end foreach


        } // end ScanDir...

        /// <summary>
        /// Returns a list of the Assemblies that this Project depends on.
        /// </summary>
        /// <returns>List conataining all the Assemblies that this DLL/process depends on.</returns>
        public static List<Assembly> GetReferencedAssemblies()
        {
            try
            {
                List<Assembly> _referencedAssemblies = new List<Assembly>();

                DTE2 myDTE;

                try
                {
                    myDTE = GetDTE();
                }
                catch (Exception ex)
                {
                    throw new Exception("Fail to get DTE object:" + ex.Message);
                }

                SelectedItem selectedItem = (SelectedItem)myDTE.SelectedItems.Item(1);
                EnvDTE.Project project = selectedItem.Project;

                // check what we selected and get the corresponding project object from it.
                if (selectedItem.Project != null)
                {
                    project = selectedItem.Project;
                }
                else if (selectedItem.ProjectItem != null)
                {
                    project = selectedItem.ProjectItem.ContainingProject;
                }

                if (project == null)
                {
                    throw new Exception("DTE could not find the project that builds the current assembly");
                }

                // Assumes the project exposes a VSProject2 automation object; other project kinds
                // make this cast throw, and the outer catch rethrows only the message.
                VSLangProj80.VSProject2 prjt = ((VSLangProj80.VSProject2)project.Object);
                VSLangProj.References refs = prjt.References;

                foreach (VSLangProj80.Reference3 reference in refs)
                {
                    Assembly assem;
                    try
                    {
                        // Loading by name is tried first; if that fails, the raw bytes are read
                        // from the reference path, which loads the assembly without a path binding
                        // context.
                        assem = Assembly.Load(reference.Name);
                    }
                    catch
                    {
                        try
                        {
                            byte[] data = null;
                            using (System.IO.FileStream fs = System.IO.File.OpenRead(reference.Path))
                            {
                                data = new byte[fs.Length];
                                fs.Read(data, 0, data.Length);
                            }
                            assem = Assembly.Load(data);
                        }
                        catch
                        {
                            // A reference that cannot be loaded either way is skipped rather than
                            // failing the whole list.
                            assem = null;
                        }

                    }
                    if (assem != null)
                    {
                        _referencedAssemblies.Add(assem);
                    }
                    
                }

                return _referencedAssemblies;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns an assembly's reference and gac'ed dependencies as indicated by the type discovery service. 
        /// </summary>
        /// <returns>List of Assemblies that this page has dependences on.</returns>
        /// <param name="iService">The Type Discovery service to get all the types for this scope</param>
        public static List<Assembly> GetReferencedAssemblies(System.ComponentModel.Design.ITypeDiscoveryService iService)
        {
            List<Assembly> assemblies = new List<Assembly>();
            if (iService != null)
            {
                try
                {
                    //we use a type, that would surely be included by default! Fetch all the exposed types
                    //from the referenced assemblies...
                    ICollection types = iService.GetTypes(typeof(object), true);
                    if (types != null)
                    {
                        foreach (Type t in types)
                        {
                            // Enums and interfaces are skipped, and each assembly is added only
                            // once, so the list holds distinct assemblies in discovery order.
                            if (!t.IsEnum && !t.IsInterface && !CheckPresence(t.Assembly, assemblies))
                                assemblies.Add(t.Assembly);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return assemblies;
        }
        /// <summary>
        /// The project's references through Visual Studio's DTE; where no DTE answers (no Visual
        /// Studio in this process), those the designer's ITypeDiscoveryService reports.
        /// </summary>
        public static List<Assembly> GetReferencedAssemblies(IServiceProvider provider)
        {
            try
            {
                return GetReferencedAssemblies();
            }
            catch
            {
                if (provider == null)
                    throw;
                return GetReferencedAssemblies((ITypeDiscoveryService)provider.GetService(typeof(ITypeDiscoveryService)));
            }
        }

        /// <summary>
        /// Checks is there are multiple instances of same assembly referenced by type
        /// </summary>
        /// <param name="pAssembly">Candidate assembly</param>
        /// <returns>true if one such instance exists, false otherwise.</returns>
        private static bool CheckPresence(Assembly pAssembly, List<Assembly> assemblyList)
        {
            foreach (Assembly a in assemblyList)
            {
                // Compares assembly instances by reference, not by name.
                if (a == pAssembly)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a type with the specified name from a list of assemblies.
        /// </summary>
        /// <param name="pType">The type name of the type you want to retrieve</param>
        /// <param name="iService">The Type Discovery service to get all the types for this scope</param>
        /// <returns>The Type instance representative of the type corresponding to typeName</returns>
        public static Type GetType(string pType, ITypeDiscoveryService iService)
        {
            List<Assembly> assemblyList = GetReferencedAssemblies(iService);
            // The ignoreCase argument is passed but never used by the lookup, so the match is
            // case-sensitive and the first assembly defining the name wins.
            return GetTypeFromAssemblies(assemblyList, pType, true);
        }

        /// <summary>
        /// Returns a type with a specified name from a particular assembly name
        /// </summary>
        /// <param name="pType">The type name of the type you want to retrieve</param>
        /// <param name="pAssembly">The assembly name the type exists in.</param>
        /// <returns>The Type instance representative of the type corresponding to typeName</returns>
        public static Type GetType(string pType, string pAssembly, ITypeDiscoveryService iService)
        {
            try
            {
                Assembly a = Assembly.Load(pAssembly);
                return a.GetType(pType);
            }
            catch
            {
                // If the named assembly cannot be loaded, the search falls back to every assembly
                // the discovery service reports.
                return GetType(pType, iService);
            }
        }

        public static Type GetTypeFromAssemblies(List<Assembly> assembliesCollection, string typeName, bool ignoreCase)
        {
            if (assembliesCollection == null)
                return null;

            foreach (Assembly a in assembliesCollection)
            {
                Type t = a.GetType(typeName);
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }


        /// <summary>
        /// Finds the automation object of the Visual Studio instance hosting this process.
        /// </summary>
        /// <returns></returns>
        internal static DTE2 GetDTE()
        {
            // First, try VS2005 ProgID
            //  This allows us to interface to VS2005 even when VS2008 is installed, and is backwards compatible
            string prefix = "!VisualStudio.DTE.8.0:";

            // Get Visual Studio instances currently running in our own process
            string strProgID = prefix + System.Diagnostics.Process.GetCurrentProcess().Id.ToString();

            DTE2 dteObj = GetVSProcess(strProgID);
            // The 9.0 ProgID is tried only when no 8.0 instance is registered for this process; if
            // neither matches, null is returned and callers fail when they use it.
            if (dteObj == null)
            {



                // Failing that, try VS2008 ProgID.
                //  This allows us to interface to VS2008 even when VS2005 is installed, but isn't backwards compatible
                prefix = "!VisualStudio.DTE.9.0:";

                // Get Visual Studio instances currently running in our own process
                strProgID = prefix + System.Diagnostics.Process.GetCurrentProcess().Id.ToString();

                dteObj = GetVSProcess(strProgID);
            }

            return dteObj;
        }

        private static DTE2 GetVSProcess(string strProgID)
        {
            try
            {

                System.Runtime.InteropServices.ComTypes.IRunningObjectTable rot;
                GetRunningObjectTable(0, out rot);
                // Any COM failure while walking the table is swallowed by the catch below and
                // reported as null, the same as finding no match.
                System.Runtime.InteropServices.ComTypes.IEnumMoniker enumMoniker;rot.EnumRunning(out enumMoniker);
                enumMoniker.Reset();
                IntPtr fetched = IntPtr.Zero;
                System.Runtime.InteropServices.ComTypes.IMoniker[] moniker = new System.Runtime.InteropServices.ComTypes.IMoniker[1];
                // The enumerator is asked for one moniker at a time, and a result of zero means
                // one was returned; any other result ends the walk with no match and returns null.
                while (enumMoniker.Next(1, moniker, fetched) == 0)
                {
                    System.Runtime.InteropServices.ComTypes.IBindCtx bindCtx;
                    CreateBindCtx(0, out bindCtx);
                    string displayName;
                    moniker[0].GetDisplayName(bindCtx, null, out displayName);

                    // Only an exact display name match counts, so a Visual Studio instance running
                    // in another process, or of another version, is never picked up.
                    if (displayName == strProgID)
                    {
                        object comObj;
                        rot.GetObject(moniker[0], out comObj);
                        return (DTE2)comObj;
                    }
                } // end while
            }
            catch 
            {
                return null;
            }

            return null;
        } // end GetVSProcess


        public static IList GetTypes(Assembly pAssembly)
        {
            ArrayList list = new ArrayList();

            if (pAssembly != null)
            {
                try
                {
                    // Any failure while reading the exported types yields an empty or partial list
                    // instead of an exception.
                    Type[] types = pAssembly.GetExportedTypes();
                    foreach (Type t in types)
                    {
                        list.Add(t);
                    }
                }
                catch (Exception )
                {
                }
            }

            return list;
        }





    } // end class DTEManager
}
