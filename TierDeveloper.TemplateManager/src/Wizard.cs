/*
 * Implements a Visual Studio item wizard that adds an item from a template, with optional designer
 * and resource companions. Execute reads the target project, folder and item name from
 * ContextParams, and the template paths from CustomParams. It then adds the items and opens them
 * as text documents. Every "<%= name %>" directive in the main and designer documents is replaced
 * with a value from EvaluateVariable. ProcessString does the same for the template paths. Those
 * values depend on fields set earlier in Execute, so a directive must never be expanded before
 * those fields are set.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Schema;

using Microsoft.Win32;

using EnvDTE;
using System.DirectoryServices;
using System.Collections.Generic;

namespace TierDeveloper.TemplateManager
{
    [Guid("dc621354-ee56-44fd-8028-4c2bd08c0f6d")]
    public class Wizard : IDTWizard
    {
        #region constructor
        /// <summary>
        /// Reads InstallDir from the product's key under HKLM\SOFTWARE. A missing key makes a
        /// chained OpenSubKey call fail, and an empty value throws inside the try. Both cases end
        /// up as the same "not found" exception.
        /// </summary>
        public Wizard()
        {
            try
            {
                using (RegistryKey rkSoftware = Registry.LocalMachine.OpenSubKey("SOFTWARE"))
                using (RegistryKey rkVendor = rkSoftware.OpenSubKey("Alachisoft"))
                using (RegistryKey rk = rkVendor.OpenSubKey(@"TierDeveloper .Net 6.1"))
                {
                    _sInstallDir = (string) rk.GetValue("InstallDir");
                }

                if (_sInstallDir == null || _sInstallDir.Length == 0)
                {
                    throw new Exception("-");
                }
            }
            catch
            {
                throw new Exception("InstallDir not found in the registry!");
            }
        }
        #endregion

        #region fields
        private string _sTemplateFile = string.Empty;
        private string _sTemplateDesignerFile = string.Empty;
        private string _sTemplateResourceFile = string.Empty;

        private string _sProjectname;
        private ProjectItems _projitems;
        private string _sNewItemDir;
        private string _sNewItemName;
        private string _sLangInstallDir;
        private bool _bRunSilent;
        private string _sInstallDir;

        /// <summary>
        /// Used as an index into _fileExtenstion, so the enum order must match the array order:
        /// eCSharp is 0 for ".cs" and eVB is 1 for ".vb".
        /// </summary>
        public eCodeLanguge _selectedLanguage;
        private string[] _fileExtenstion = { ".cs", ".vb" };
        public enum eCodeLanguge
        {
            eCSharp,
            eVB,
        };
        #endregion

        /// <summary>
        /// The item branch stores its context in fields before anything calls EvaluateVariable. Any
        /// other wizard type falls through and returns a failure.
        /// </summary>
        public void Execute(object Application, IntPtr hwndOwner, ref object[] ContextParams, ref object[] CustomParams, ref wizardResult retval)
        {
            _DTE dte2 = (_DTE)Application;

            string wizardtype = (string)ContextParams[0];

            // Only handle specific Guids
            if (string.Compare(wizardtype, "{0F90E1D0-4999-11D1-B6D1-00A0C90F2744}", true) == 0)
            {
                // Project preperation step
                string sProjectName = (string) ContextParams[1];
                string sLanguageInstallDir = (string) ContextParams[2];
                string sDestDir = (string) ContextParams[3];
                bool   bSafeDir = (bool) ContextParams[4];
                string sLocalLanguageInstallDir = (string) ContextParams[5];
                bool   bRunSilent = (bool) ContextParams[6];

                // The project branch reads its parameters but always reports failure, so this
                // wizard never creates projects.
                retval = wizardResult.wizardResultFailure;
                return;
            }
            else if (string.Compare(wizardtype, "{0F90E1D1-4999-11D1-B6D1-00A0C90F2744}", true) == 0)
            {
                // Project item preperation step
                _sProjectname = (string)ContextParams[1];
                _projitems = (ProjectItems)ContextParams[2];
                _sNewItemDir = (string)ContextParams[3];
                _sNewItemName = (string)ContextParams[4];
                _sLangInstallDir = (string)ContextParams[5];

                // The silent flag is optional, so it is read only when the array has a seventh
                // element.
                if (ContextParams.GetUpperBound(0) >= 6)
                {
                    _bRunSilent = (bool)ContextParams[6];
                }

                // The language is chosen by searching the item name for the extension anywhere in
                // it. If neither extension is found, the field keeps its earlier value, which
                // defaults to eCSharp.
                if (_sNewItemName.IndexOf(_fileExtenstion[(int)eCodeLanguge.eCSharp]) >= 0)
                {
                    _selectedLanguage = eCodeLanguge.eCSharp;
                }
                else if (_sNewItemName.IndexOf(_fileExtenstion[(int)eCodeLanguge.eVB]) >= 0)
                {
                    _selectedLanguage = eCodeLanguge.eVB;
                }

                // Each custom parameter must be "Key=Value". Unknown keys are ignored. A later
                // duplicate key overwrites an earlier one. The value may itself contain
                // directives, which are expanded at once.
                foreach (string s in CustomParams)
                {
                    int eq = s.IndexOf("=");

                    if (eq < 0)
                    {
                        throw new Exception("Bad parameter format. Expected [Key]=[Value]. Got\n\n" + s);
                    }

                    string key = s.Substring(0, eq).Trim();
                    string val = s.Substring(eq + 1).Trim();

                    switch (key)
                    {
                        case "TEMPLATE_FILE": _sTemplateFile = ProcessString(val); break;
                        case "TEMPLATE_DESIGNER_FILE": _sTemplateDesignerFile = ProcessString(val); break;
                        case "TEMPLATE_RES_FILE": _sTemplateResourceFile = ProcessString(val); break;
                    }
                }

                EnvDTE.ProjectItem pitem = null;
                EnvDTE.ProjectItem dpitem = null;
                EnvDTE.ProjectItem rpitem = null;
                {
                    // The main template is always added; the designer and resource templates are
                    // added only when their parameters were given.
                    pitem = _projitems.AddFromTemplate(_sTemplateFile,  _sNewItemName);
                    if (_sTemplateDesignerFile != string.Empty)
                    {
                        // With the item "Form1.cs" and C# selected, the designer item is named
                        // "Form1.Designer.cs".
                        string sDesignerName = _sNewItemName.Replace(_fileExtenstion[(int)_selectedLanguage], ".Designer" + _fileExtenstion[(int)_selectedLanguage]);
                        // proper name
                        dpitem = _projitems.AddFromTemplate(_sTemplateDesignerFile, sDesignerName);
                    }

                    if (_sTemplateResourceFile != string.Empty)
                    {
                        // With "Form1.cs", the resource item is named "Form1.resx".
                        string sResourceName = _sNewItemName.Replace(_fileExtenstion[(int)_selectedLanguage], ".resx");
                        // proper name
                        rpitem = _projitems.AddFromTemplate(_sTemplateResourceFile, sResourceName);
                    }

                    Window wconnect = pitem.Open(EnvDTE.Constants.vsViewKindCode);
                    TextWindow twconnect = (TextWindow)wconnect.Object;
                    EnvDTE.Document doc = wconnect.Document;

                    TextDocument tdconnect = (TextDocument)doc.Object("TextDocument");
                    TextDocument tddesigner = null;
                    {
                        if (dpitem != null)
                        {
                            Window dwconnect = dpitem.Open(EnvDTE.Constants.vsViewKindCode);
                            TextWindow tdwconnect = (TextWindow)dwconnect.Object;
                            EnvDTE.Document designerdoc = dwconnect.Document;

                            tddesigner = (TextDocument)designerdoc.Object("TextDocument");
                        }
                    }
                    {
                        if (rpitem != null)
                        {
                            Window rwconnect = rpitem.Open(EnvDTE.Constants.vsViewKindCode);
                            TextWindow trwconnect = (TextWindow)rwconnect.Object;
                            EnvDTE.Document resourcedoc = rwconnect.Document;

                            TextDocument tdresource = (TextDocument)resourcedoc.Object("TextDocument");
                        }

                        // Only the main and designer documents get directive substitution. When
                        // there is a designer document, its result overwrites the main document's
                        // result in retval.
                        retval = ProcessDocument(tdconnect);

                        if (tddesigner != null)
                            retval = ProcessDocument(tddesigner);

                        // The main file is opened in the editor and then saved under its own full
                        // path, so the substituted text is kept on disk.
                        dte2.ExecuteCommand("File.OpenFile", "\"" + tdconnect.Parent.FullName + "\"");

                        dte2.ActiveDocument.Save(tdconnect.Parent.FullName);

                        return;
                    }
                }
            }

            retval = wizardResult.wizardResultFailure;
        }

        /// <summary>
        /// Scans a whole text document for "&lt;%= ... %&gt;" directives and replaces each with its
        /// value. Any exception, including a missing end marker, shows a message box and returns a
        /// cancel result. Replacements made before the error stay in the document.
        /// </summary>
        wizardResult ProcessDocument(TextDocument td)
        {
            EditPoint ep = td.StartPoint.CreateEditPoint();
            EditPoint ep1 = null;
            EditPoint ep2 = null;
            EditPoint ep3 = null;

            try
            {
                TextRanges tr = null;

                // FindPattern moves ep to the start of the match and sets ep1 to its end. The name
                // therefore lies between ep1 and the start of the next "%>".
                while (ep.FindPattern(@"<%=", 0, ref ep1, ref tr))
                {
                    ep3 = ep1.CreateEditPoint();

                    // ep3 moves to the start of "%>" and ep2 is set just past it, so the range
                    // from ep to ep2 covers the whole directive.
                    if (ep3.FindPattern("%>", 0, ref ep2, ref tr) == false)
                    {
                        throw new Exception("Mismatched directive block! No end marker %] found.");
                    }

                    // get text between
                    string variableSubbed = ep1.GetText(ep3);

                    variableSubbed = variableSubbed.Trim();

                    string substitute = EvaluateVariable(variableSubbed);

                    // cut pattern
                    ep.Delete(ep2);

                    // place value
                    ep.Insert(substitute);

                    // The scan resumes after the replacement, so a value that itself contains
                    // "<%=" is not expanded again.
                    ep.MoveToPoint(ep2);
                }

                return wizardResult.wizardResultSuccess;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return wizardResult.wizardResultCancel;
            }
        }

        /// <summary>
        /// Expands directives in a plain string, always using the first "&lt;%=" and the first
        /// "%&gt;". With the new item "Foo.cs", "&lt;%= filenamebase %&gt;.cs" gives pos1=0,
        /// pos2=3, pos3=17 and pos4=19. The name " filenamebase " trims to filenamebase, and the
        /// result is "Foo.cs". On error the partly expanded string is returned.
        /// </summary>
        string ProcessString(string s)
        {
            try
            {
                while (s.IndexOf(@"<%=") >= 0)
                {
                    int pos1 = s.IndexOf(@"<%=");
                    int pos2 = pos1 + 3;

                    int pos3 = s.IndexOf(@"%>");
                    int pos4 = pos3 + 2;

                    if (pos3 < 0)
                    {
                        throw new Exception("Mismatched directive block! No end marker %] found in '" + s + "'!");
                    }

                    string variableSubbed = s.Substring(pos2, pos3 - pos2);

                    variableSubbed = variableSubbed.Trim();

                    string substitute = EvaluateVariable(variableSubbed);

                    // cut pattern
                    s = s.Remove(pos1, pos4 - pos1);

                    // place value
                    s = s.Insert(pos1, substitute);
                }

                return s;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return s;
            }
        }


        /// <summary>
        /// Maps a directive name to its value; names are case-sensitive. An unknown name yields a
        /// bracketed marker in the output instead of an error.
        /// </summary>
        private string EvaluateVariable(string varname)
        {
            string value = "";

            switch (varname)
            {
                case "fullfilename": value = Path.Combine(_sNewItemDir, _sNewItemName); break;
                case "filename": value = Path.GetFileName(_sNewItemName);   break;
                case "filenamebase": value = Path.GetFileNameWithoutExtension(_sNewItemName); break;
                case "directory": value = _sNewItemDir; break;
                case "fullusername": value = GetFullName(Environment.UserDomainName + "\\" + Environment.UserName); break;
                // If the project has no DefaultNamespace property, the value stays empty. A
                // non-string value also gives null.
                case "namespace":
                    try
                    {
                        EnvDTE.Property prop = _projitems.ContainingProject.Properties.Item("DefaultNamespace");
                        value = prop.Value as string;
                    }
                    catch { }
                    break;
                case "domainname": value = Environment.UserDomainName; break;
                case "username": value = Environment.UserName; break;
                case "domainusername": value = System.Security.Principal.WindowsIdentity.GetCurrent().Name; break;
                case "machinename": value = Environment.MachineName; break;
                case "projectname": value = _sProjectname; break;
                case "curdate": value = DateTime.Today.ToShortDateString(); break;
                case "installdir": value = _sInstallDir; break;

                default: value = "[Unknown standard variable: " + varname + "]"; break;
            }

            return value;
        }

        /// <summary>
        /// This function returns the full name of a user given by his/her login.
        /// </summary>
        /// <param name="strLogin">The format can be "domain\login" or "user@domain".</param>
        private string GetFullName(string strLogin)
        {
            string strReturnName = "";
            // FORMAT login : strDomainName \ strPrincipalName  or strPrincipalName @ strDomainName
            int n = strLogin.IndexOf('\\');

            if (n == -1)
                n = strLogin.IndexOf('@');

            string strDomainName, strPrincipalName;
            if (n != -1)
            {
                strDomainName = strLogin.Substring(0, n);
                strPrincipalName = strLogin.Substring(n + 1);
            }
            else
            {
                // we are only interested in local user
                strDomainName = Environment.MachineName;
                strPrincipalName = strLogin;
            }

            DirectoryEntry objDE = null;
            objDE = new DirectoryEntry("WinNT://" + strDomainName + "/" + strPrincipalName);
            using (objDE)
            {
                PropertyCollection coll = objDE.Properties;
                object obVal = coll["FullName"].Value;
                strReturnName = obVal.ToString();
            }

            return strReturnName;
        }


        private static void ValidationHandler(object sender, ValidationEventArgs args)
        {
            string reason = args.Severity + " " + args.Message;
            throw new Exception(reason);
        }
    }
}
