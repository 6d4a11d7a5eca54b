/*
 * Stand-in for the Visual Studio automation model (EnvDTE) that an add-item wizard is handed, over
 * real files in a folder. It implements the EnvDTE interfaces of the envdte NuGet package; only the
 * members the template manager's Wizard calls do anything, every other member throws
 * NotImplementedException. This file: the environment (ExecuteCommand, ActiveDocument), an open
 * document, its code window and the window's text view.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace EnvDTE.StandIn
{
    /// <summary>
    /// The environment. It keeps one open document per file; "File.OpenFile" opens a file and makes
    /// it the active document, "File.SaveAll" saves every open document (as the user does after
    /// the wizard).
    /// </summary>
    public class StandInDte : _DTE
    {
        private readonly Dictionary<string, StandInDocument> _documents = new Dictionary<string, StandInDocument>();
        private StandInDocument _active;

        internal StandInDocument OpenDocument(string fileName)
        {
            string fullName = System.IO.Path.GetFullPath(fileName);
            StandInDocument doc;
            if (!_documents.TryGetValue(fullName, out doc))
            {
                doc = new StandInDocument(fullName);
                _documents.Add(fullName, doc);
            }
            return doc;
        }

        /// <summary>
        /// Only File.OpenFile and File.SaveAll are recognised here, and any other command name
        /// throws ArgumentException, whereas Visual Studio runs any command it has available. The
        /// arguments of File.OpenFile are read as one path with surrounding spaces and quotes
        /// removed. A file that is already open is not read again; its existing document just
        /// becomes the active one.
        /// </summary>
        public void ExecuteCommand(string CommandName, string CommandArgs)
        {
            switch (CommandName)
            {
                case "File.OpenFile": _active = OpenDocument(CommandArgs.Trim().Trim('"')); break;
                // Every open document is written back to its file, changed or not. Visual Studio's
                // Save All writes only the documents that have unsaved changes.
                case "File.SaveAll": foreach (StandInDocument doc in _documents.Values) doc.Save(""); break;
                default: throw new ArgumentException("Command not available: " + CommandName);
            }
        }

        public Document ActiveDocument => _active;

        // Not used by the wizard
        public string Name => throw new NotImplementedException();
        public string FileName => throw new NotImplementedException();
        public string Version => throw new NotImplementedException();
        public object CommandBars => throw new NotImplementedException();
        public Windows Windows => throw new NotImplementedException();
        public Events Events => throw new NotImplementedException();
        public AddIns AddIns => throw new NotImplementedException();
        public Window MainWindow => throw new NotImplementedException();
        public Window ActiveWindow => throw new NotImplementedException();
        public vsDisplay DisplayMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Solution Solution => throw new NotImplementedException();
        public Commands Commands => throw new NotImplementedException();
        public Properties get_Properties(string Category, string Page) => throw new NotImplementedException();
        public SelectedItems SelectedItems => throw new NotImplementedException();
        public string CommandLineArguments => throw new NotImplementedException();
        public bool get_IsOpenFile(string ViewKind, string FileName) => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public int LocaleID => throw new NotImplementedException();
        public WindowConfigurations WindowConfigurations => throw new NotImplementedException();
        public Documents Documents => throw new NotImplementedException();
        public Globals Globals => throw new NotImplementedException();
        public StatusBar StatusBar => throw new NotImplementedException();
        public string FullName => throw new NotImplementedException();
        public bool UserControl { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ObjectExtenders ObjectExtenders => throw new NotImplementedException();
        public Find Find => throw new NotImplementedException();
        public vsIDEMode Mode => throw new NotImplementedException();
        public ItemOperations ItemOperations => throw new NotImplementedException();
        public UndoContext UndoContext => throw new NotImplementedException();
        public Macros Macros => throw new NotImplementedException();
        public object ActiveSolutionProjects => throw new NotImplementedException();
        public DTE MacrosIDE => throw new NotImplementedException();
        public string RegistryRoot => throw new NotImplementedException();
        public DTE Application => throw new NotImplementedException();
        public ContextAttributes ContextAttributes => throw new NotImplementedException();
        public SourceControl SourceControl => throw new NotImplementedException();
        public bool SuppressUI { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Debugger Debugger => throw new NotImplementedException();
        public string Edition => throw new NotImplementedException();
        public void Quit() => throw new NotImplementedException();
        public object GetObject(string Name) => throw new NotImplementedException();
        public Window OpenFile(string ViewKind, string FileName) => throw new NotImplementedException();
        public wizardResult LaunchWizard(string VSZFile, ref object[] ContextParams) => throw new NotImplementedException();
        public string SatelliteDllPath(string Path, string Name) => throw new NotImplementedException();
    }

    /// <summary>A file opened as text; Save writes the text to the file.</summary>
    public class StandInDocument : Document
    {
        private readonly string _fullName;
        private readonly StandInTextDocument _text;

        internal StandInDocument(string fullName)
        {
            _fullName = fullName;
            _text = new StandInTextDocument(this, File.ReadAllText(fullName));
            CodeWindow = new StandInWindow(this);
        }

        internal StandInWindow CodeWindow { get; }

        public string FullName => _fullName;

        /// <summary>An empty name saves to the document's own file.</summary>
        public vsSaveStatus Save(string FileName)
        {
            File.WriteAllText(string.IsNullOrEmpty(FileName) ? _fullName : FileName, _text.Text.ToString());
            return vsSaveStatus.vsSaveSucceeded;
        }

        public object Object(string ModelKind)
        {
            if (ModelKind != "TextDocument")
                throw new ArgumentException("Unknown model kind: " + ModelKind);
            return _text;
        }

        // Not used by the wizard
        public DTE DTE => throw new NotImplementedException();
        public string Kind => throw new NotImplementedException();
        public Documents Collection => throw new NotImplementedException();
        public Window ActiveWindow => throw new NotImplementedException();
        public string Name => throw new NotImplementedException();
        public string Path => throw new NotImplementedException();
        public bool ReadOnly { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Windows Windows => throw new NotImplementedException();
        public ProjectItem ProjectItem => throw new NotImplementedException();
        public object Selection => throw new NotImplementedException();
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public object ExtenderNames => throw new NotImplementedException();
        public string ExtenderCATID => throw new NotImplementedException();
        public int IndentSize => throw new NotImplementedException();
        public string Language { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int TabSize => throw new NotImplementedException();
        public string Type => throw new NotImplementedException();
        public void Activate() => throw new NotImplementedException();
        public void Close(vsSaveChanges Save) => throw new NotImplementedException();
        public Window NewWindow() => throw new NotImplementedException();
        public bool Redo() => throw new NotImplementedException();
        public bool Undo() => throw new NotImplementedException();
        public void PrintOut() => throw new NotImplementedException();
        public void ClearBookmarks() => throw new NotImplementedException();
        public bool MarkText(string Pattern, int Flags) => throw new NotImplementedException();
        public bool ReplaceText(string FindText, string ReplaceText, int Flags) => throw new NotImplementedException();
    }

    /// <summary>The code window of a document; its Object is the text view.</summary>
    public class StandInWindow : Window
    {
        private readonly StandInDocument _document;
        private readonly StandInTextWindow _textWindow;

        internal StandInWindow(StandInDocument document)
        {
            _document = document;
            _textWindow = new StandInTextWindow();
        }

        public Document Document => _document;
        public object Object => _textWindow;

        // Not used by the wizard
        public Windows Collection => throw new NotImplementedException();
        public bool Visible { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Left { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Top { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Width { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Height { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public vsWindowState WindowState { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public vsWindowType Type => throw new NotImplementedException();
        public LinkedWindows LinkedWindows => throw new NotImplementedException();
        public Window LinkedWindowFrame => throw new NotImplementedException();
        public System.IntPtr HWnd => throw new NotImplementedException();
        public string Kind => throw new NotImplementedException();
        public string ObjectKind => throw new NotImplementedException();
        public object get_DocumentData(string bstrWhichData) => throw new NotImplementedException();
        public ProjectItem ProjectItem => throw new NotImplementedException();
        public Project Project => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public object Selection => throw new NotImplementedException();
        public bool Linkable { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string Caption { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool IsFloating { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool AutoHides { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ContextAttributes ContextAttributes => throw new NotImplementedException();
        public void SetFocus() => throw new NotImplementedException();
        public void SetKind(vsWindowType eKind) => throw new NotImplementedException();
        public void Detach() => throw new NotImplementedException();
        public void Attach(System.IntPtr lWindowHandle) => throw new NotImplementedException();
        public void Activate() => throw new NotImplementedException();
        public void Close(vsSaveChanges SaveChanges) => throw new NotImplementedException();
        public void SetSelectionContainer(ref object[] Objects) => throw new NotImplementedException();
        public void SetTabPicture(object Picture) => throw new NotImplementedException();
    }

    /// <summary>The text view of a code window; the wizard only casts to it.</summary>
    public class StandInTextWindow : TextWindow
    {
        // Not used by the wizard
        public DTE DTE => throw new NotImplementedException();
        public Window Parent => throw new NotImplementedException();
        public TextSelection Selection => throw new NotImplementedException();
        public TextPane ActivePane => throw new NotImplementedException();
        public TextPanes Panes => throw new NotImplementedException();
    }
}
