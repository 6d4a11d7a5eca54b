// The web half of the designer-host example: a page on a DesignSurface with a root designer that
// puts controls into the page, each web form manager sited with its own designer, and every smart-tag
// action and type editor run as a user would. Modal dialogs are answered by a WinForms timer.
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Web.UI;
using System.Web.UI.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TierDeveloper.Web.UI.Dialogs;
using TierDeveloper.Web.UI.WebControls;
using TierDeveloper.Web.UI.WebControls.Designer;
using Control = System.Web.UI.Control;

namespace DesignerHost
{
    public static class WebDesigners
    {
        /// <summary>Runs every web action and editor, writing what each produced; returns the page's control IDs.</summary>
        public static string Run(TextWriter log)
        {
            ServiceContainer services = new ServiceContainer();
            services.AddService(typeof(ITypeDiscoveryService), new SampleTypes());
            using (DesignSurface surface = new DesignSurface(services))
            using (Timer answer = new Timer())
            {
                surface.BeginLoad(typeof(DesignPage));
                IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                DesignPage page = (DesignPage)host.RootComponent;
                answer.Interval = 200;
                answer.Tick += delegate { Answer(log); };
                answer.Start();

                foreach (Type type in new[] { typeof(EditFormManager), typeof(ReadOnlyFormManager), typeof(SearchFormManager), typeof(ListFormManager) })
                {
                    string name = type.Name.Substring(0, 1).ToLower() + type.Name.Substring(1) + "1";
                    FormManager manager;
                    IDesigner designer = null;
                    try
                    {
                        manager = (FormManager)host.CreateComponent(type, name);
                        designer = host.GetDesigner(manager);
                    }
                    catch (Exception ex)
                    {
                        // Mono's System.Web.UI.Design.ControlDesigner constructor throws
                        // NotImplementedException, so no web designer can be made here (README).
                        log.WriteLine("{0}: designer not constructible on this runtime ({1})", name, (ex.InnerException ?? ex).GetType().Name);
                        manager = (FormManager)Activator.CreateInstance(type);
                    }
                    manager.ID = name;
                    page.Controls.Add(manager);
                    manager.DomainObject = "Sample.Business.Customer";
                    manager.PersistenceObject = "Sample.Business.CustomerPersistence";
                    if (designer != null)
                        log.WriteLine("{0}: designer {1}", manager.ID, designer.GetType().Name);
                    if (type == typeof(ListFormManager))
                        continue; // its ListFormConfiguration needs the ImageListStreamer Mono cannot write (README)

                    // What a user types into the collection editor that "Configure Binding" opens.
                    foreach (string field in new[] { "Name", "Email" })
                    {
                        FieldDescriptor fd = new FieldDescriptor();
                        fd.Field = field;
                        manager.FieldDescriptors.Add(fd);
                    }
                    if (designer != null)
                        Invoke(designer, "Configure Binding", log);
                    foreach (FieldDescriptor fd in manager.FieldDescriptors)
                        log.WriteLine("  field {0} -> control {1}", fd.Field, fd.ControlName);

                    EditCommandDescriptor load = new EditCommandDescriptor();
                    load.ControlName = manager.ID + "Load";
                    ParameterDescriptor id = new ParameterDescriptor();
                    id.DataType = "Int32";
                    load.ParameterDescriptors.Add(id);
                    manager.CommandDescriptors.Add(load);
                    if (designer != null)
                        Invoke(designer, "Initializing", log);
                    else
                    {
                        log.WriteLine("  editor Initializing");
                        new FormInitializeEditor(null).EditComponent(manager);
                    }
                    log.WriteLine("  initialization: {0} with {1} parameter(s)", manager.InitializationDescriptor.CommandName, manager.InitializationDescriptor.ParameterDescriptors.Count);
                }

                RunTypeEditors(page, log);
                answer.Stop();
                string ids = "";
                foreach (Control c in page.Controls)
                    ids += c.ID + " ";
                log.WriteLine("page controls: " + ids);
                return ids.Trim();
            }
        }

        private static void Invoke(IDesigner designer, string action, TextWriter log)
        {
            foreach (DesignerActionList list in ((System.Web.UI.Design.ControlDesigner)designer).ActionLists)
                foreach (DesignerActionItem item in list.GetSortedActionItems())
                    if (item.DisplayName == action)
                    {
                        log.WriteLine("  action \"{0}\"", action);
                        ((DesignerActionMethodItem)item).Invoke();
                        return;
                    }
            throw new InvalidOperationException("No action " + action);
        }

        private static void RunTypeEditors(DesignPage page, TextWriter log)
        {
            HatchHolder holder = new HatchHolder();
            EditorContext hatch = new EditorContext(holder, "Style");
            object style = new EditorHatchStyle().EditValue(hatch, hatch, HatchStyle.Horizontal);
            log.WriteLine("EditorHatchStyle: Horizontal -> {0} (holder {1})", style, holder.Style);

            EditFormManager edit = (EditFormManager)page.FindControl("editFormManager1");
            edit.ExceptionOccured += delegate { }; // BuildManager cannot resolve types outside a hosted site
            CommandDescriptor command = edit.CommandDescriptors[0];
            TierDeveloper.Web.Utility.TargetItemForEditControl target = new TierDeveloper.Web.Utility.TargetItemForEditControl();
            target.FormControl = edit;
            target.CommandDescriptor = command;
            EditorContext parameters = new EditorContext(target, "PrimaryMethodParameters");
            new TierDeveloper.Web.Base.Designer.ParameterTypeEditor().EditValue(parameters, parameters, command.ParameterDescriptors);
            ParameterDescriptor p = command.ParameterDescriptors[0];
            log.WriteLine("ParameterTypeEditor: parameter 0 <- {0} {1}", p.Type, p.ControlName);

            ReadOnlyFormManager view = (ReadOnlyFormManager)page.FindControl("readOnlyFormManager1");
            using (DependentsConfiguration dependents = new DependentsConfiguration(view, typeof(EditCommandDescriptor), view.CommandDescriptors[0]))
                dependents.ShowDialog();
            log.WriteLine("DependentsConfiguration: {0} runs {1}", view.CommandDescriptors[0].ControlName,
                view.CommandDescriptors[0].DependentCommandDescriptors.Count == 0 ? "nothing" : view.CommandDescriptors[0].DependentCommandDescriptors[0].ControlName);
        }

        /// <summary>Answers the dialog on top the way a user would, then presses OK.</summary>
        private static void Answer(TextWriter log)
        {
            Form form = Form.ActiveForm;
            if (form == null || !form.Modal)
                foreach (Form open in Application.OpenForms)
                    if (open.Modal)
                        form = open;
            if (form == null || !form.Modal)
                return;
            Initialization init = form as Initialization;
            if (init != null && init.Commands.Items.Count > 1)
                init.Commands.SelectedIndex = 1;
            DependentsConfiguration dependents = form as DependentsConfiguration;
            if (dependents != null && dependents.Commands.Items.Count > 0)
                dependents.Commands.SetItemChecked(0, true);
            DataGridView grid = form.Controls.Count > 0 ? form.Controls[0] as DataGridView : null;
            if (form is ParameterConfiguration && grid.Rows.Count > 0)
            {
                grid.Rows[0].Cells[1].Value = ParameterType.eFromControl.ToString();
                grid.Rows[0].Cells[2].Value = "txtCustomerId";
            }
            log.WriteLine("  dialog \"{0}\" -> OK", form.Text);
            if (form.AcceptButton != null)
                form.AcceptButton.PerformClick();
            else
                form.DialogResult = DialogResult.OK;
        }

        public class HatchHolder
        {
            public HatchStyle Style { get; set; }
        }

        /// <summary>The property grid's side of a type editor: context and the drop-down service.</summary>
        private class EditorContext : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            private readonly object _instance;
            private readonly PropertyDescriptor _property;

            public EditorContext(object instance, string property)
            {
                _instance = instance;
                _property = TypeDescriptor.GetProperties(instance)[property];
            }

            public IContainer Container { get { return null; } }
            public object Instance { get { return _instance; } }
            public PropertyDescriptor PropertyDescriptor { get { return _property; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            }

            /// <summary>The user picks the third entry of a drop-down list.</summary>
            public void DropDownControl(System.Windows.Forms.Control control)
            {
                ListBox list = control as ListBox;
                if (list != null && list.Items.Count > 2)
                    list.SelectedIndex = 2;
            }

            public void CloseDropDown() { }

            public DialogResult ShowDialog(Form dialog)
            {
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
        private Page _page;

        // Mono's WebFormsRootDesigner leaves Initialize, Component and Dispose unimplemented.
        public override void Initialize(IComponent component)
        {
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
            Host.Container.Add(newControl, newControl.ID);
            int index = referenceControl == null ? page.Controls.Count : page.Controls.IndexOf(referenceControl) + 1;
            page.Controls.AddAt(index, newControl);
            return newControl.ID;
        }

        public override void RemoveControlFromDocument(Control control)
        {
            _page.Controls.Remove(control);
            Host.Container.Remove(control);
        }

        protected override void Dispose(bool disposing) { }

        public override string DocumentUrl { get { return "~/Default.aspx"; } }
        public override bool IsDesignerViewLocked { get { return false; } }
        public override bool IsLoading { get { return false; } }
        public override WebFormsReferenceManager ReferenceManager { get { return null; } }
        public override void AddClientScriptToDocument(ClientScriptItem scriptItem) { }
        public override ClientScriptItemCollection GetClientScriptsInDocument() { return new ClientScriptItemCollection(new ClientScriptItem[0]); }
        public override void RemoveClientScriptFromDocument(string clientScriptId) { }

        protected override void GetControlViewAndTag(Control control, out IControlDesignerView view, out IControlDesignerTag tag)
        {
            view = null;
            tag = null;
        }

        ViewTechnology[] IRootDesigner.SupportedTechnologies { get { return new[] { ViewTechnology.Default }; } }

        object IRootDesigner.GetView(ViewTechnology technology) { return new System.Windows.Forms.Control(); }
    }

    /// <summary>The ITypeDiscoveryService Visual Studio gives designers: the sample business classes.</summary>
    public class SampleTypes : ITypeDiscoveryService
    {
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
