/*
 * Stand-in for the Visual Studio automation model (EnvDTE), continued: a project over a real
 * folder, its items and its properties. AddFromTemplate copies the template file into the folder
 * under the new item's name. Only the members the template manager's Wizard calls do anything;
 * every other member throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace EnvDTE.StandIn
{
    /// <summary>A project whose items are the files of one folder.</summary>
    public class StandInProject : Project
    {
        private readonly StandInProjectItems _items;
        private readonly StandInProperties _properties;

        /// <param name="defaultNamespace">the project's DefaultNamespace property</param>
        public StandInProject(StandInDte dte, string folder, string defaultNamespace)
        {
            _items = new StandInProjectItems(dte, this, folder);
            _properties = new StandInProperties();
            _properties.Add("DefaultNamespace", defaultNamespace);
        }

        public ProjectItems ProjectItems => _items;
        public Properties Properties => _properties;

        // Not used by the wizard
        public string Name { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string FileName => throw new NotImplementedException();
        public bool IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Projects Collection => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public string Kind => throw new NotImplementedException();
        public string UniqueName => throw new NotImplementedException();
        public object Object => throw new NotImplementedException();
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public object ExtenderNames => throw new NotImplementedException();
        public string ExtenderCATID => throw new NotImplementedException();
        public string FullName => throw new NotImplementedException();
        public bool Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ConfigurationManager ConfigurationManager => throw new NotImplementedException();
        public Globals Globals => throw new NotImplementedException();
        public ProjectItem ParentProjectItem => throw new NotImplementedException();
        public CodeModel CodeModel => throw new NotImplementedException();
        public void SaveAs(string NewFileName) => throw new NotImplementedException();
        public void Save(string FileName) => throw new NotImplementedException();
        public void Delete() => throw new NotImplementedException();
    }

    /// <summary>The items of a project folder.</summary>
    public class StandInProjectItems : ProjectItems
    {
        private readonly StandInDte _dte;
        private readonly Project _project;
        private readonly string _folder;

        internal StandInProjectItems(StandInDte dte, Project project, string folder)
        {
            _dte = dte;
            _project = project;
            _folder = folder;
        }

        public Project ContainingProject => _project;

        /// <summary>
        /// Copies the template into the folder as Name. A Windows path ("\") is read as the host
        /// would read it; an existing file is not overwritten.
        /// </summary>
        public ProjectItem AddFromTemplate(string FileName, string Name)
        {
            string dest = System.IO.Path.Combine(_folder, Name);
            File.Copy(FileName.Replace('\\', System.IO.Path.DirectorySeparatorChar), dest, false);
            return new StandInProjectItem(_dte, dest);
        }

        // Not used by the wizard
        public object Parent => throw new NotImplementedException();
        public int Count => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public string Kind => throw new NotImplementedException();
        public ProjectItem Item(object index) => throw new NotImplementedException();
        public System.Collections.IEnumerator GetEnumerator() => throw new NotImplementedException();
        public ProjectItem AddFromFile(string FileName) => throw new NotImplementedException();
        public ProjectItem AddFromDirectory(string Directory) => throw new NotImplementedException();
        public ProjectItem AddFolder(string Name, string Kind) => throw new NotImplementedException();
        public ProjectItem AddFromFileCopy(string FilePath) => throw new NotImplementedException();
    }

    /// <summary>One file of the project; Open opens it as a text document.</summary>
    public class StandInProjectItem : ProjectItem
    {
        private readonly StandInDte _dte;
        private readonly string _fileName;

        internal StandInProjectItem(StandInDte dte, string fileName)
        {
            _dte = dte;
            _fileName = fileName;
        }

        /// <summary>
        /// ViewKind is ignored, and the code window of the file's single document is always
        /// returned. Visual Studio instead opens the view the kind names, such as a designer.
        /// Opening does not make the document active; only the File.OpenFile command does.
        /// </summary>
        public Window Open(string ViewKind) => _dte.OpenDocument(_fileName).CodeWindow;

        // Not used by the wizard
        public bool IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string get_FileNames(short index) => throw new NotImplementedException();
        public short FileCount => throw new NotImplementedException();
        public string Name { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ProjectItems Collection => throw new NotImplementedException();
        public Properties Properties => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public string Kind => throw new NotImplementedException();
        public ProjectItems ProjectItems => throw new NotImplementedException();
        public bool get_IsOpen(string ViewKind) => throw new NotImplementedException();
        public object Object => throw new NotImplementedException();
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public object ExtenderNames => throw new NotImplementedException();
        public string ExtenderCATID => throw new NotImplementedException();
        public bool Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ConfigurationManager ConfigurationManager => throw new NotImplementedException();
        public FileCodeModel FileCodeModel => throw new NotImplementedException();
        public Document Document => throw new NotImplementedException();
        public Project SubProject => throw new NotImplementedException();
        public Project ContainingProject => throw new NotImplementedException();
        public bool SaveAs(string NewFileName) => throw new NotImplementedException();
        public void Remove() => throw new NotImplementedException();
        public void ExpandView() => throw new NotImplementedException();
        public void Save(string FileName) => throw new NotImplementedException();
        public void Delete() => throw new NotImplementedException();
    }

    /// <summary>Named properties; Item of an unknown name throws, as the host does.</summary>
    public class StandInProperties : Properties
    {
        private readonly Dictionary<string, Property> _properties = new Dictionary<string, Property>();

        internal void Add(string name, object value) => _properties.Add(name, new StandInProperty(value));

        public Property Item(object index)
        {
            Property p;
            // Only a name works here. An integer index, which EnvDTE collections accept as a
            // one-based position, makes this cast throw InvalidCastException.
            if (!_properties.TryGetValue((string)index, out p))
                throw new ArgumentException("No property " + index);
            return p;
        }

        // Not used by the wizard
        public object Application => throw new NotImplementedException();
        public object Parent => throw new NotImplementedException();
        public int Count => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public System.Collections.IEnumerator GetEnumerator() => throw new NotImplementedException();
    }

    /// <summary>A property's value.</summary>
    public class StandInProperty : Property
    {
        private readonly object _value;

        internal StandInProperty(object value)
        {
            _value = value;
        }

        /// <summary>
        /// Values are fixed when the property is created, so setting Value throws in this stub,
        /// whereas Visual Studio stores the new value.
        /// </summary>
        public object Value { get => _value; set => throw new NotImplementedException(); }

        // Not used by the wizard
        public void let_Value(object lppvReturn) => throw new NotImplementedException();
        public object get_IndexedValue(object Index1, object Index2, object Index3, object Index4) => throw new NotImplementedException();
        public void set_IndexedValue(object Index1, object Index2, object Index3, object Index4, object value) => throw new NotImplementedException();
        public short NumIndices => throw new NotImplementedException();
        public object Application => throw new NotImplementedException();
        public Properties Parent => throw new NotImplementedException();
        public string Name => throw new NotImplementedException();
        public Properties Collection => throw new NotImplementedException();
        public object Object { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public DTE DTE => throw new NotImplementedException();
    }
}
