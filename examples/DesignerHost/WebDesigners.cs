// The web half of the designer-host example: a page on a DesignSurface with a root designer that
// puts controls into the page, each web form manager created as the toolbox does, and its actions
// and the type editors run as a user would. Modal dialogs are answered by a WinForms timer.
// Mono's System.Web.UI.Design.HtmlControlDesigner constructor (the base of ControlDesigner) throws
// NotImplementedException, so no web designer can be constructed here (see README): the actions
// then run the editor the action itself creates, where that editor does not need the designer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TierDeveloper.Web.UI.Dialogs;
using TierDeveloper.Web.UI.Validators;
using TierDeveloper.Web.UI.WebControls;
using TierDeveloper.Web.UI.WebControls.Designer;
using TierDeveloper.Web.Utility;
using Control = System.Web.UI.Control;

namespace DesignerHost
{
    /// <summary>
    /// Drives the whole web run in a fixed order: create the four managers, give each a binding, a
    /// command and an initialization, then run the type editors, then list the page's controls.
    /// </summary>
    public static class WebDesigners
    {
        /// <summary>Runs every web action and editor, writing what each produced.</summary>
        public static void Run(TextWriter log)
        {
            using (WebDesignHost web = new WebDesignHost(log))
            {
                FormManager[] managers = { web.Add<EditFormManager>("editFormManager1"), web.Add<ReadOnlyFormManager>("readOnlyFormManager1"),
                    web.Add<SearchFormManager>("searchFormManager1"), web.Add<ListFormManager>("listFormManager1") };
                foreach (FormManager manager in managers)
                {
                    web.Action(manager, "Configure Binding");
                    // The command is added before "Initializing", whose dialog Answer then picks a
                    // command from. It also gives every manager the CommandDescriptors[0] that
                    // RunTypeEditors reads.
                    web.AddCommand(manager, manager.ID + "Load");
                    web.Action(manager, "Initializing");
                    log.WriteLine("  initialization: {0} with {1} parameter(s)", manager.InitializationDescriptor.CommandName, manager.InitializationDescriptor.ParameterDescriptors.Count);
                }
                // The casts rely on the array order above: edit, read-only, then search at indices
                // 0 to 2.
                web.RunTypeEditors((EditFormManager)managers[0], (ReadOnlyFormManager)managers[1], (SearchFormManager)managers[2]);
                log.WriteLine("page controls: " + web.ControlIds());
            }
        }
    }

    /// <summary>
    /// Owns a DesignSurface whose root is a DesignPage, a timer that answers modal dialogs, and the
    /// designers that could be created. Every action and editor runs on the calling thread while
    /// the timer closes the dialogs they open.
    /// </summary>
    public sealed class WebDesignHost : IDisposable
    {
        public readonly DesignSurface Surface;
        public readonly IDesignerHost Host;
        public readonly DesignPage Page;
        private readonly TextWriter _log;
        /// <summary>
        /// Ticks every 200 ms. A modal ShowDialog keeps pumping messages, which is how Answer
        /// reaches a dialog while its caller waits.
        /// </summary>
        private readonly Timer _answer = new Timer();
        /// <summary>
        /// Holds only managers whose designer was created; Action treats a missing entry as "no
        /// designer".
        /// </summary>
        private readonly Dictionary<FormManager, IDesigner> _designers = new Dictionary<FormManager, IDesigner>();

        public WebDesignHost(TextWriter log)
        {
            _log = log;
            ServiceContainer services = new ServiceContainer();
            // The service container is handed to the surface, so designers and editors that ask
            // the surface for ITypeDiscoveryService get SampleTypes.
            services.AddService(typeof(ITypeDiscoveryService), new SampleTypes());
            Surface = new DesignSurface(services);
            // Loading by type creates a DesignPage as root, and its Designer attribute supplies
            // DesignPageRootDesigner.
            Surface.BeginLoad(typeof(DesignPage));
            Host = (IDesignerHost)Surface.GetService(typeof(IDesignerHost));
            Page = (DesignPage)Host.RootComponent;
            _answer.Interval = 200;
            _answer.Tick += delegate { Answer(); };
            _answer.Start();
        }

        /// <summary>Creates the form manager as the toolbox does and puts it on the page, classes chosen.</summary>
        public T Add<T>(string name) where T : FormManager, new()
        {
            T manager;
            try
            {
                // CreateComponent sites the manager in the host's container and builds its
                // designer. If either step throws, the catch below falls back to an unsited
                // instance with no designer entry.
                manager = (T)Host.CreateComponent(typeof(T), name);
                _designers[manager] = Host.GetDesigner(manager);
                _log.WriteLine("{0}: designer {1}", name, _designers[manager].GetType().Name);
            }
            catch (Exception ex)
            {
                // Creation through reflection can wrap the real error, so the inner exception's
                // type is reported when there is one.
                _log.WriteLine("{0}: designer not constructible on this runtime ({1})", name, (ex.InnerException ?? ex).GetType().Name);
                manager = new T();
            }
            manager.ID = name;
            manager.ExceptionOccured += delegate { }; // BuildManager resolves no type outside a hosted site
            Page.Controls.Add(manager);
            // Set as type-name strings; the type editors later list and choose classes from them.
            manager.DomainObject = "Sample.Business.Customer";
            manager.PersistenceObject = "Sample.Business.CustomerPersistence";
            return manager;
        }

        /// <summary>What a user enters in the CommandDescriptors collection editor: a command taking an Int32.</summary>
        public CommandDescriptor AddCommand(FormManager manager, string controlName)
        {
            // A ListFormManager takes a ListCommandDescriptor, and every other manager, search
            // included, an EditCommandDescriptor.
            CommandDescriptor command = manager is ListFormManager ? (CommandDescriptor)new ListCommandDescriptor() : new EditCommandDescriptor();
            command.ControlName = controlName;
            // Exactly one Int32 parameter is added, so PrintParameter's index 0 always exists for
            // commands made here.
            ParameterDescriptor id = new ParameterDescriptor();
            id.DataType = "Int32";
            command.ParameterDescriptors.Add(id);
            manager.CommandDescriptors.Add(command);
            return command;
        }

        /// <summary>Runs the smart-tag action; without a designer, the editor the action creates.</summary>
        public void Action(FormManager manager, string action)
        {
            IDesigner designer;
            // With a designer, the action is matched by display name across all its action lists;
            // the first match runs, and no match throws.
            if (_designers.TryGetValue(manager, out designer))
            {
                foreach (DesignerActionList list in ((System.Web.UI.Design.ControlDesigner)designer).ActionLists)
                    foreach (DesignerActionItem item in list.GetSortedActionItems())
                        if (item.DisplayName == action)
                        {
                            _log.WriteLine("  action \"{0}\"", action);
                            ((DesignerActionMethodItem)item).Invoke();
                            return;
                        }
                throw new InvalidOperationException("No action " + action);
            }
            // Without a designer, only "Initializing" can run, through its editor directly; every
            // other action is logged and skipped.
            if (action != "Initializing")
            {
                // Its editor places the controls through FormManagerDesigner.AddControl (ControlDesigner.RootDesigner).
                _log.WriteLine("  action \"{0}\": not run, its editor needs the designer", action);
                return;
            }
            // Picks the editor by manager type; anything that is not Edit, ReadOnly or List is
            // taken as Search. The null argument stands for the missing designer.
            WindowsFormsComponentEditor editor = manager is EditFormManager ? new EditFormInitializeEditor(null)
                : manager is ReadOnlyFormManager ? new ReadOnlyFormInitializeEditor(null)
                : manager is ListFormManager ? new ListFormInitializeEditor(null)
                : (WindowsFormsComponentEditor)new SearchFormInitializeEditor(null);
            _log.WriteLine("  editor {0}", editor.GetType().Name);
            editor.EditComponent(manager);
        }

        /// <summary>Opens the property's type editor as the property grid does and stores what it returns.</summary>
        public object EditProperty(object instance, string property)
        {
            // Mirrors the property grid: the descriptor's Editor attribute gives the UITypeEditor
            // to open.
            PropertyDescriptor pd = TypeDescriptor.GetProperties(instance)[property];
            UITypeEditor editor = (UITypeEditor)pd.GetEditor(typeof(UITypeEditor));
            // One object serves both as the editor's context and as its service provider.
            EditorContext context = new EditorContext(this, instance, pd);
            object old = pd.GetValue(instance);
            // The editor returns either a new value or the one it was given.
            object value = editor.EditValue(context, context, old);
            _log.WriteLine("{0}.{1} via {2}: {3}", instance.GetType().Name, property, editor.GetType().Name, value);
            try
            {
                // Storing only a changed value on a writable property keeps setters from running
                // when nothing was chosen.
                if (!pd.IsReadOnly && !Equals(value, old))
                    pd.SetValue(instance, value);
            }
            catch (Exception ex)
            {
                // ListValidator's setter resolves the class through BuildManager, which finds no type outside a site.
                _log.WriteLine("  not stored: {0}", (ex.InnerException ?? ex).GetType().Name);
            }
            // The value is returned even when storing it failed, so callers see what the editor
            // produced.
            return value;
        }

        public void RunTypeEditors(EditFormManager edit, ReadOnlyFormManager view, SearchFormManager search)
        {
            // Exercises EditorHatchStyle; its drop-down is answered by DropDownControl, which
            // picks the third entry.
            EditProperty(new HatchHolder(), "Style");

            // Ties a parameter target to the edit manager's first command, the one Run added.
            TargetItemForEditControl target = new TargetItemForEditControl();
            target.FormControl = edit;
            target.CommandDescriptor = edit.CommandDescriptors[0];
            EditProperty(target, "PrimaryMethodParameters");
            PrintParameter(edit.CommandDescriptors[0]);

            ListControlItem listItem = new ListControlItem();
            listItem.FormControl = search;
            // Each search target gets its own new command, so the Find and Delete parameters are
            // configured separately.
            listItem.CommandDescriptor = AddCommand(search, "searchFormManager1Find");
            EditProperty(listItem, "DomainObjectType");
            EditProperty(listItem, "PrimaryMethodParameters");
            PrintParameter(listItem.CommandDescriptor);

            BulkControlItem bulk = new BulkControlItem();
            bulk.FormControl = search;
            bulk.CommandDescriptor = AddCommand(search, "searchFormManager1Delete");
            EditProperty(bulk, "PersistenceObjectType");
            EditProperty(bulk, "PrimaryMethodParameters");
            PrintParameter(bulk.CommandDescriptor);

            FormTargetItem form = new FormTargetItem();
            form.FormControl = view;
            EditProperty(form, "PersistenceObjectType");
            EditProperty(new ListValidator(), "DomainObject");

            // Shown modally; Answer checks the first listed command before pressing OK, and the
            // log line below shows the outcome.
            using (DependentsConfiguration dependents = new DependentsConfiguration(view, typeof(EditCommandDescriptor), view.CommandDescriptors[0]))
                dependents.ShowDialog();
            _log.WriteLine("DependentsConfiguration: {0} runs {1}", view.CommandDescriptors[0].ControlName,
                view.CommandDescriptors[0].DependentCommandDescriptors.Count == 0 ? "nothing" : view.CommandDescriptors[0].DependentCommandDescriptors[0].ControlName);
        }

        private void PrintParameter(CommandDescriptor command)
        {
            // Reads the first parameter, which AddCommand always creates, and prints the type and
            // control name Answer filled in.
            ParameterDescriptor p = command.ParameterDescriptors[0];
            _log.WriteLine("  {0} parameter 0 <- {1} {2}", command.ControlName, p.Type, p.ControlName);
        }

        public string ControlIds()
        {
            string ids = "";
            // Lists IDs in page order; the trailing space is trimmed, and an empty page gives "".
            foreach (Control c in Page.Controls)
                ids += c.ID + " ";
            return ids.Trim();
        }

        public void Dispose()
        {
            // The timer is stopped first so no tick runs Answer after the surface is gone.
            _answer.Stop();
            _answer.Dispose();
            Surface.Dispose();
        }

        /// <summary>Answers the dialog on top the way a user would, then presses OK.</summary>
        private void Answer()
        {
            // The last modal, visible form found in OpenForms is the one answered; with none, the
            // tick does nothing.
            Form form = null;
            foreach (Form open in Application.OpenForms)
                if (open.Modal && open.Visible)
                    form = open;
            if (form == null)
                return;
            Initialization init = form as Initialization;
            // Picks the second command only when more than one is listed.
            if (init != null && init.Commands.Items.Count > 1)
                init.Commands.SelectedIndex = 1;
            DependentsConfiguration dependents = form as DependentsConfiguration;
            if (dependents != null && dependents.Commands.Items.Count > 0)
                dependents.Commands.SetItemChecked(0, true);
            // A grid is looked for only as the form's first control; otherwise grid is null.
            DataGridView grid = form.Controls.Count > 0 ? form.Controls[0] as DataGridView : null;
            // An empty parameter grid gets a row through btnAdd when the button is enabled, so the
            // row-filling step below has a row to fill.
            if (form is ParameterConfiguration && grid.Rows.Count == 0)
                foreach (Button add in form.Controls.Find("btnAdd", true))
                    if (add.Enabled)
                        add.PerformClick();   // a page target: one parameter added
            if (form is ParameterConfiguration && grid.Rows.Count > 0)
            {
                // Row 0 is set to take its value from a control, and cells 1 and 2 are the type
                // and the control name that PrintParameter later prints.
                grid.Rows[0].Cells[1].Value = ParameterType.eFromControl.ToString();
                grid.Rows[0].Cells[2].Value = "txtCustomerId";
            }
            ObjectSelection selection = form as ObjectSelection;
            if (selection != null)
            {
                // The business class of the kind the dialog asks for, chosen in its assembly tree.
                Type wanted = selection.PageType == TierDeveloper.Windows.Forms.PageType.DomainObjectPage ? typeof(Sample.Business.Customer) : typeof(Sample.Business.CustomerPersistence);
                // Find returns the node whose Tag is the wanted type, or null, which leaves
                // nothing selected.
                TreeView tree = (TreeView)form.Controls["tvAssemblies"];
                tree.SelectedNode = Find(tree.Nodes, wanted);
                System.Windows.Forms.Control ok = form.Controls["btnOK"];
                // Raises the OK button's Click through its protected OnClick by reflection, then
                // returns before the generic OK handling below.
                typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ok, new object[] { EventArgs.Empty });
                _log.WriteLine("  dialog \"{0}\" -> {1}", form.Text, wanted.Name);
                return;
            }
            _log.WriteLine("  dialog \"{0}\" -> OK", form.Text);
            // Clicking AcceptButton runs the dialog's own handler; only a form without one gets
            // DialogResult.OK set directly.
            if (form.AcceptButton != null)
                form.AcceptButton.PerformClick();
            else
                form.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Searches depth-first in pre-order and returns the first node tagged with the type, or
        /// null when none is.
        /// </summary>
        private static TreeNode Find(TreeNodeCollection nodes, Type type)
        {
            foreach (TreeNode node in nodes)
            {
                // The as-cast gives null for a Tag that is not a Type, and the comparison is by
                // reference on the Type object.
                if (node.Tag as Type == type)
                    return node;
                TreeNode inner = Find(node.Nodes, type);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        /// <summary>A hatch-style property as the MW controls declare one (none in 004 carries the editor).</summary>
        public class HatchHolder
        {
            /// <summary>
            /// The Editor attribute is what makes GetEditor in EditProperty return
            /// EditorHatchStyle.
            /// </summary>
            [Editor(typeof(EditorHatchStyle), typeof(UITypeEditor))]
            public HatchStyle Style { get; set; }
        }

        /// <summary>The property grid's side of a type editor: context, the host's services and the dialog service.</summary>
        private class EditorContext : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            private readonly WebDesignHost _host;
            private readonly object _instance;
            private readonly PropertyDescriptor _property;

            public EditorContext(WebDesignHost host, object instance, PropertyDescriptor property)
            {
                _host = host;
                _instance = instance;
                _property = property;
            }

            /// <summary>
            /// No container is offered, so an editor that needs one from the context gets null.
            /// </summary>
            public IContainer Container { get { return null; } }
            public object Instance { get { return _instance; } }
            public PropertyDescriptor PropertyDescriptor { get { return _property; } }
            /// <summary>
            /// Always allows the change; OnComponentChanged does nothing, so no change notification
            /// reaches the host.
            /// </summary>
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }

            public object GetService(Type serviceType)
            {
                // The dialog service is this object itself; every other request goes to the
                // surface and so reaches its services, SampleTypes among them.
                return serviceType == typeof(IWindowsFormsEditorService) ? this : _host.Surface.GetService(serviceType);
            }

            /// <summary>The user picks the third entry of a drop-down list.</summary>
            public void DropDownControl(System.Windows.Forms.Control control)
            {
                ListBox list = control as ListBox;
                // Picks index 2 only when the list has more than two items; otherwise the
                // selection is left as it is.
                if (list != null && list.Items.Count > 2)
                    list.SelectedIndex = 2;
            }

            public void CloseDropDown() { }

            public DialogResult ShowDialog(Form dialog)
            {
                // Shows the dialog modally; the host's timer answers and closes it.
                return dialog.ShowDialog();
            }
        }
    }

    /// <summary>The page being designed; its root designer places new controls into it.</summary>
    [Designer(typeof(DesignPageRootDesigner), typeof(IRootDesigner))]
    public class DesignPage : Page
    {
    }

    /// <summary>The web designer's document: controls added after a reference control, sited in the container.</summary>
    public class DesignPageRootDesigner : WebFormsRootDesigner, IRootDesigner
    {
        /// <summary>
        /// Set by Initialize; every other member reads the page through it.
        /// </summary>
        private Page _page;

        // Mono's WebFormsRootDesigner leaves Initialize, Component and Dispose unimplemented.
        public override void Initialize(IComponent component)
        {
            // The page is sited by the designer host, which Host reads through the page's Site.
            _page = (Page)component;
        }

        public override IComponent Component
        {
            get { return _page; }
        }

        private IDesignerHost Host
        {
            get { return (IDesignerHost)_page.Site.GetService(typeof(IDesignerHost)); }
        }

        public override string AddControlToDocument(Control newControl, Control referenceControl, ControlLocation location)
        {
            Page page = _page;
            // The control is sited in the container under its ID first, then inserted into the
            // page. The index places it just after the reference control or, with none, at the
            // end: a reference at index 1 puts the new control at 2.
            Host.Container.Add(newControl, newControl.ID);
            int index = referenceControl == null ? page.Controls.Count : page.Controls.IndexOf(referenceControl) + 1;
            page.Controls.AddAt(index, newControl);
            return newControl.ID;
        }

        public override void RemoveControlFromDocument(Control control)
        {
            // Reverses AddControlToDocument: the control leaves the page, then the container.
            _page.Controls.Remove(control);
            Host.Container.Remove(control);
        }

        /// <summary>
        /// Nothing is released here; the page stays with the surface that created it.
        /// </summary>
        protected override void Dispose(bool disposing) { }

        /// <summary>
        /// The remaining document queries get fixed answers: a fixed URL, an unlocked view that is
        /// not loading, and no reference manager.
        /// </summary>
        public override string DocumentUrl { get { return "~/Default.aspx"; } }
        public override bool IsDesignerViewLocked { get { return false; } }
        public override bool IsLoading { get { return false; } }
        public override WebFormsReferenceManager ReferenceManager { get { return null; } }
        public override void AddClientScriptToDocument(ClientScriptItem scriptItem) { }
        /// <summary>
        /// Returns an empty collection, as the document holds no client scripts.
        /// </summary>
        public override ClientScriptItemCollection GetClientScriptsInDocument() { return new ClientScriptItemCollection(new ClientScriptItem[0]); }
        public override void RemoveClientScriptFromDocument(string clientScriptId) { }

        protected override void GetControlViewAndTag(Control control, out IControlDesignerView view, out IControlDesignerTag tag)
        {
            // No per-control view or tag is offered.
            view = null;
            tag = null;
        }

        /// <summary>
        /// Only the default view technology is supported.
        /// </summary>
        ViewTechnology[] IRootDesigner.SupportedTechnologies { get { return new[] { ViewTechnology.Default }; } }

        /// <summary>
        /// The view is an empty WinForms control, as nothing is drawn.
        /// </summary>
        object IRootDesigner.GetView(ViewTechnology technology) { return new System.Windows.Forms.Control(); }
    }

    /// <summary>The ITypeDiscoveryService Visual Studio gives designers: the sample business classes.</summary>
    public class SampleTypes : ITypeDiscoveryService
    {
        /// <summary>
        /// Returns every type of the sample business assembly that can be assigned to baseType, or
        /// all of its types when baseType is null.
        /// </summary>
        public ICollection GetTypes(Type baseType, bool excludeGlobalTypes)
        {
            ArrayList types = new ArrayList();
            foreach (Type t in typeof(Sample.Business.Customer).Assembly.GetTypes())
                if (baseType == null || baseType.IsAssignableFrom(t))
                    types.Add(t);
            return types;
        }
    }
}
