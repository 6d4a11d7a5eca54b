// The Windows Forms half of the designer-host example: Visual Studio's forms designer played on
// Mono's DesignSurface. A Form is loaded, each 005 component is created as the toolbox would
// create it, then every designer verb, component editor and type editor is run as a user would;
// the modal dialogs are answered by a WinForms timer (DialogAnswerer). What each step produced on
// the form is written to the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Sample.Business;
using TierDeveloper.Windows.Forms;
using TierDeveloper.Windows.Forms.Utility;
using TierDeveloper.Windows.Forms.Validators;

namespace DesignerHost
{
    /// <summary>The whole Windows Forms walk-through, as the README command runs it.</summary>
    public static class WinFormsDesigners
    {
        /// <summary>
        /// Run's order matters. RunTypeEditors reads edit.CommandDescriptors[0] and
        /// list.CommandDescriptors[0], and those commands only exist after the "Configure Binding"
        /// verbs have run and the answerer has added the command rows to their dialogs.
        /// </summary>
        public static void Run(TextWriter log)
        {
            // Dispose stops the answerer's timer first and then disposes the surface.
            using (WinFormsDesignHost designer = new WinFormsDesignHost(log))
            {
                EditFormManager edit = designer.Add<EditFormManager>("editFormManager1");
                // The call returns only once the dialog the verb opened has closed. That dialog's
                // modal message loop keeps the WinForms timer ticking, and those ticks are what
                // answer it.
                designer.Verb(edit, "Configure Binding");
                // Logs the fields and commands that the answered configuration dialog left on the
                // manager.
                designer.PrintManager(edit);
                designer.Verb(edit, "Initialization");
                designer.PrintInitialization(edit);
                designer.Verb(edit, "About");

                ListFormManager list = designer.Add<ListFormManager>("listFormManager1");
                designer.Verb(list, "Configure Binding");
                designer.PrintManager(list);
                designer.Verb(list, "Initialization");
                designer.PrintInitialization(list);
                designer.Verb(list, "About");

                ReadOnlyFormManager view = designer.Add<ReadOnlyFormManager>("readOnlyFormManager1");
                designer.Verb(view, "Configure Binding");
                designer.PrintManager(view);
                designer.Verb(view, "Initialization");
                designer.PrintInitialization(view);
                designer.Verb(view, "About");

                // The search manager gets no "Initialization" verb. Its configuration is answered
                // by Search rather than Configuration.
                SearchFormManager search = designer.Add<SearchFormManager>("searchFormManager1");
                designer.Verb(search, "Configure Binding");
                designer.PrintManager(search);
                designer.Verb(search, "About");

                BindingSourceEx source = designer.Add<BindingSourceEx>("bindingSourceEx1");
                designer.Verb(source, "Datasource");
                // These three values are whatever the verb's dialog left on the source. When its
                // property grid shows the source, they come from the BindingSourceEx branch of
                // Properties.
                log.WriteLine("bindingSourceEx1: DomainObject {0}, PersistenceObject {1}, Method {2}", source.DomainObject, source.PersistenceObject, source.Method);
                designer.Verb(source, "About");

                MenuManager menu = designer.Add<MenuManager>("menuManager1");
            // The menu manager is given the designer's root form as its parent before its
            // component editor is run.
            menu.ParentForm = designer.Form;
                // The value after the arrow is the bool the component editor returned.
                log.WriteLine("menuManager1: component editor {0} -> {1}", "MenuInitializationEditor", designer.EditComponent(menu));

                // Needs edit and list to hold at least one command each, at index 0.
                designer.RunTypeEditors(edit, list, menu);
                // Runs before the counts below, so listFormManager2 is already included in them.
                designer.AddReference();

                // The openCustomers button created in RunTypeEditors is counted here.
                log.WriteLine("form controls: {0}", designer.ControlNames());
                log.WriteLine("components added: {0}, changes announced: {1}", designer.Added, designer.Changed);
                // Lists each dialog name in the order Done pressed its button. A press that was
                // refused is listed too, and so is every retry.
                log.WriteLine("dialogs answered: {0}", string.Join(", ", designer.Answered.ToArray()));
            }
        }
    }

    /// <summary>
    /// A designer session: the surface with its form, the toolbox's and property grid's part, and
    /// the answerer of modal dialogs.
    /// </summary>
    public sealed class WinFormsDesignHost : IDisposable
    {
        /// <summary>
        /// DesignSurface built on the service container below. It owns the designer host, the root
        /// form and every component created through Host.
        /// </summary>
        public readonly DesignSurface Surface;
        public readonly IDesignerHost Host;
        public readonly Form Form;
        public readonly TextWriter Log;
        /// <summary>
        /// Filled by DialogAnswerer.Done with the dialog's type name, or with its Name when the
        /// dialog is a plain Form.
        /// </summary>
        public readonly List<string> Answered = new List<string>();
        /// <summary>
        /// Incremented by the ComponentAdded handler. The root form is created during BeginLoad,
        /// before the handler is attached, so it is not counted.
        /// </summary>
        public int Added;
        public int Changed;
        /// <summary>
        /// Its timer starts in the constructor and ticks whenever a WinForms message loop is
        /// running.
        /// </summary>
        private readonly DialogAnswerer _answerer;

        public WinFormsDesignHost(TextWriter log)
        {
            Log = log;
            ServiceContainer services = new ServiceContainer();
            // Designers that ask for ITypeDiscoveryService see the types of the sample business
            // assembly.
            services.AddService(typeof(ITypeDiscoveryService), new BusinessTypes());
            // Supplies names for components that are created without being given one.
            services.AddService(typeof(INameCreationService), new NameCreation());
            Surface = new DesignSurface(services);
            // Loading with a type makes an instance of that type the root component. Host and
            // RootComponent can only be read after this call.
            Surface.BeginLoad(typeof(Form));
            Host = (IDesignerHost)Surface.GetService(typeof(IDesignerHost));
            Form = (Form)Host.RootComponent;
            Form.Size = new System.Drawing.Size(640, 480);
            // The handlers are attached before any Add, so every component created later is
            // counted.
            IComponentChangeService changes = (IComponentChangeService)Surface.GetService(typeof(IComponentChangeService));
            // Visual Studio's Control.Name answers the site's name; Mono's does not, so the designer sets it.
            changes.ComponentAdded += delegate(object sender, ComponentEventArgs e)
            {
                Added++;
                Control control = e.Component as Control;
                // Only a sited control whose Name is still empty gets the site's name. A name that
                // a designer has already set is kept.
                if (control != null && control.Site != null && string.IsNullOrEmpty(control.Name))
                    control.Name = e.Component.Site.Name;
            };
            // Counts each ComponentChanged the change service raises, whatever the component.
            changes.ComponentChanged += delegate { Changed++; };
            // Created last, so ticks cannot reach the host before its fields are set.
            _answerer = new DialogAnswerer(this);
        }

        /// <summary>What the toolbox does on a drop: create the component, then let its designer initialize it.</summary>
        public T Add<T>(string name) where T : IComponent
        {
            // Giving an explicit name makes it the site's name, which is the name the log and Show
            // print.
            T component = (T)Host.CreateComponent(typeof(T), name);
            // Null when the component has no designer, or when its designer does not derive from
            // ComponentDesigner. No initialization is done in that case.
            ComponentDesigner designer = Host.GetDesigner(component) as ComponentDesigner;
            if (designer != null)
                designer.InitializeNewComponent(new Hashtable());
            Log.WriteLine("{0}: created, designer {1}", name, designer == null ? "(none)" : designer.GetType().Name);
            return component;
        }

        /// <summary>Clicks a designer verb of the component.</summary>
        public void Verb(IComponent component, string text)
        {
            // The first verb whose Text matches exactly (the comparison is case-sensitive) is
            // invoked. If no verb matches, the exception ends Run.
            foreach (DesignerVerb verb in Host.GetDesigner(component).Verbs)
            {
                if (verb.Text == text)
                {
                    Log.WriteLine("{0}: verb \"{1}\"", component.Site.Name, text);
                    verb.Invoke();
                    return;
                }
            }
            throw new InvalidOperationException("no verb " + text);
        }

        /// <summary>Opens the component editor the component's Editor attribute names.</summary>
        public bool EditComponent(IComponent component)
        {
            // Looks up the editor through the EditorAttribute for the ComponentEditor base type.
            // The result is whatever bool that editor returns.
            ComponentEditor editor = (ComponentEditor)TypeDescriptor.GetEditor(component, typeof(ComponentEditor));
            return editor.EditComponent(component);
        }

        /// <summary>The property grid's "..." button: the property's type editor, value written back.</summary>
        public object EditProperty(object instance, string property)
        {
            // The grid lists what the item's converter shows, with the display names it gives.
            TypeConverter converter = TypeDescriptor.GetConverter(instance);
            // The name is looked up in whichever collection the grid would show. The property must
            // be present there, or the next line cannot get its editor.
            PropertyDescriptor pd = (converter.GetPropertiesSupported() ? converter.GetProperties(instance) : TypeDescriptor.GetProperties(instance))[property];
            UITypeEditor editor = (UITypeEditor)pd.GetEditor(typeof(UITypeEditor));
            // One object serves as both the context and the service provider. Editors therefore
            // reach ShowDialog through GetService, and the timer answers the dialog.
            EditorContext context = new EditorContext(this, instance, pd);
            object value = editor.EditValue(context, context, pd.GetValue(instance));
            // The value is written back only when it is writable and changed. Equals also covers
            // nulls, so an editor that returns the same instance causes no SetValue.
            if (!pd.IsReadOnly && !Equals(value, pd.GetValue(instance)))
                pd.SetValue(instance, value);
            Log.WriteLine("  {0}.{1} via {2}: {3}", instance.GetType().Name, property, editor.GetType().Name, Show(value));
            return value;
        }

        /// <summary>The constructor call the code serializer writes for the value, from its TypeConverter.</summary>
        public static string Describe(object value)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(value);
            // If the converter cannot produce an InstanceDescriptor, the result is the converter's
            // type name and not a constructor call.
            if (!converter.CanConvertTo(typeof(InstanceDescriptor)))
                return converter.GetType().Name + ": no InstanceDescriptor";
            // ConvertTo may return null; that case is reported as "(no constructor)".
            InstanceDescriptor id = (InstanceDescriptor)converter.ConvertTo(value, typeof(InstanceDescriptor));
            if (id == null)
                return "(no constructor)";
            List<string> args = new List<string>();
            foreach (object arg in id.Arguments)
                args.Add(Show(arg));
            // Uses the declaring type of the descriptor's member together with each argument run
            // through Show. For example, a constructor of X taking a string and a Type gives new
            // X("Name", typeof(TextBox)).
            return "new " + id.MemberInfo.DeclaringType.Name + "(" + string.Join(", ", args.ToArray()) + ")";
        }

        /// <summary>
        /// Turns a value into short log text. The tests run in order, and string is tested before
        /// IComponent.
        /// </summary>
        private static string Show(object arg)
        {
            if (arg == null)
                return "null";
            if (arg is string)
                return "\"" + arg + "\"";
            if (arg is Type)
                return "typeof(" + ((Type)arg).Name + ")";
            if (arg is DataGridViewColumn)
                return ((DataGridViewColumn)arg).Name;
            if (arg is CommandDescriptor)
                return ((CommandDescriptor)arg).ControlName;
            // These descriptors nest: Describe calls Show for each argument, so nested descriptors
            // print as constructor calls inside constructor calls.
            if (arg is ListControlDescriptor || arg is ParameterDescriptor)
                return Describe(arg);
            IComponent component = arg as IComponent;
            // A component without a site falls through to the later tests and ends as ToString.
            if (component != null && component.Site != null)
                return component.Site.Name;
            // Arrays are tested before ICollection, which arrays also implement. For example, a
            // string[] {"a","b"} prints as String[2]{"a", "b"} instead of "2 item(s)".
            Array array = arg as Array;
            if (array != null)
            {
                List<string> items = new List<string>();
                foreach (object item in array)
                    items.Add(Show(item));
                return arg.GetType().GetElementType().Name + "[" + array.Length + "]{" + string.Join(", ", items.ToArray()) + "}";
            }
            ICollection collection = arg as ICollection;
            if (collection != null)
                return collection.Count + " item(s)";
            return arg.ToString();
        }

        public void PrintManager(FormManager manager)
        {
            // DomainObject and PersistenceObject print empty while they are unset.
            Log.WriteLine("  {0}: DomainObject {1}, PersistenceObject {2}", manager.Site.Name, manager.DomainObject, manager.PersistenceObject);
            foreach (FieldDescriptor fd in manager.FieldDescriptors)
            {
                // ControlType may be null and then prints empty. The validator part is added only
                // when one is set.
                Log.WriteLine("  field {0} -> {1} {2}{3}", fd.Field, fd.ControlType == null ? "" : fd.ControlType.Name, fd.ControlName,
                    fd.Validator == null ? "" : ", validator " + fd.Validator.GetType().Name + " \"" + fd.Validator.ErrorMessage + "\"");
                Log.WriteLine("    {0}", Describe(fd));
            }
            foreach (CommandDescriptor cd in manager.CommandDescriptors)
            {
                // Falls back to PrimaryTarget when there is no method definition. Of the dependent
                // commands, only the first is named.
                Log.WriteLine("  command {0} \"{1}\" -> {2} {3}{4}", cd.ControlName, cd.DisplayName, cd.TargetType, cd.PrimaryMethodDefinition ?? cd.PrimaryTarget,
                    cd.DependentCommandDescriptors.Count == 0 ? "" : ", then " + cd.DependentCommandDescriptors[0].ControlName);
                Log.WriteLine("    {0}", Describe(cd));
            }
            ListFormManager list = manager as ListFormManager;
            // Only list managers have a grid, and even then it is printed only once TargetGrid is
            // set.
            if (list != null && list.TargetGrid != null)
                Log.WriteLine("  grid {0}: {1} column(s)", list.TargetGrid.Name, list.TargetGrid.Columns.Count);
        }

        public void PrintInitialization(FormManager manager)
        {
            ControlInitializationDescriptor init = manager.InitializationDescriptor;
            // A manager whose Initialization verb never ran, or ran and was cancelled, may still
            // have no descriptor.
            if (init == null)
                Log.WriteLine("  initialization: none");
            else
                Log.WriteLine("  initialization: click {0} with {1} parameter(s); {2}", init.Command == null ? "nothing" : init.Command.Name,
                    init.ParameterDescriptors.Count, Describe(init));
        }

        /// <summary>The type editors of the target items and menu commands, as the property grid opens them.</summary>
        public void RunTypeEditors(EditFormManager edit, ListFormManager list, MenuManager menu)
        {
            // Each block builds the item that the property editor would build, then opens one of
            // its type editors through EditProperty. The dialogs these open are answered by the
            // timer.
            Log.WriteLine("type editors:");
            // The first command of the edit manager, which the answered configuration dialog
            // added. The cast assumes an edit manager's commands are EditCommandDescriptor.
            CommandDescriptor save = edit.CommandDescriptors[0];
            TargetItemForEditControl editTarget = new TargetItemForEditControl();
            editTarget.FormControl = edit;
            editTarget.CommandDescriptor = save;
            editTarget.Operation = ((EditCommandDescriptor)save).OperationType;
            editTarget.PrimaryMethod = save.PrimaryMethodDefinition;
            editTarget.PrimaryMethodParameters = save.ParameterDescriptors;
            EditProperty(editTarget, "PrimaryMethodParameters");

            CommandDescriptor load = list.CommandDescriptors[0];
            TargetItemForListControl listTarget = new TargetItemForListControl();
            listTarget.FormControl = list;
            listTarget.CommandDescriptor = load;
            listTarget.PrimaryMethod = load.PrimaryMethodDefinition;
            listTarget.PrimaryMethodParameters = load.ParameterDescriptors;
            EditProperty(listTarget, "PrimaryMethodParameters");

            // A new list command is built here. It is not added to list's CommandDescriptors, so
            // only the item uses it.
            ListCommandDescriptor fill = new ListCommandDescriptor(list);
            fill.TargetType = eTargetType.PersistenceMethod;
            ListControlItem listItem = new ListControlItem();
            listItem.FormControl = list;
            listItem.CommandDescriptor = fill;
            EditProperty(listItem, "DomainObject");
            EditProperty(listItem, "PersistanceObject");
            // Set after the two object editors have run. It names the first entry of
            // Targets.TargetList that contains the text.
            listItem.MethodDefinition = FindTarget("GetByCategory(");
            EditProperty(listItem, "PrimaryMethodParameters");

            BulkControlItem bulk = new BulkControlItem();
            bulk.FormControl = edit;
            bulk.CommandDescriptor = new EditCommandDescriptor(edit);
            bulk.CommandDescriptor.TargetType = eTargetType.PersistenceMethod;
            EditProperty(bulk, "PersistanceObject");
            bulk.MethodDefinition = FindTarget("GetPhoto(");
            // The bulk item shares the command's parameter collection, so the editor works on that
            // collection.
            bulk.PrimaryMethodParameters = bulk.CommandDescriptor.ParameterDescriptors;
            EditProperty(bulk, "PrimaryMethodParameters");

            // A command that opens another form, its persistence object and the values it passes.
            EditCommandDescriptor toForm = new EditCommandDescriptor(edit);
            toForm.TargetType = eTargetType.Form;
            FormTargetItem formTarget = new FormTargetItem();
            formTarget.FormControl = edit;
            formTarget.CommandDescriptor = toForm;
            formTarget.ParameterDescriptors = toForm.ParameterDescriptors;
            formTarget.TargetName = "CustomerListForm";
            formTarget.AutoPopulate = true;
            EditProperty(formTarget, "PersistenceObjectType");
            // Looked up in ControlTargets.ControlList rather than Targets.TargetList.
            formTarget.TargetMethod = FindControlTarget("Get(");
            EditProperty(formTarget, "ParameterDescriptors");

            // Created through the host so that it is sited, counted in Added and named by the
            // ComponentAdded handler. It is then added to Form.Controls so that ControlNames lists
            // it.
            Button open = (Button)Host.CreateComponent(typeof(Button), "openCustomers");
            Form.Controls.Add(open);
            MenuCommandDescriptor menuCommand = new MenuCommandDescriptor(menu);
            menuCommand.Control = open;
            menuCommand.ControlName = open.Name;
            // Added to the menu manager's own collection, so the command belongs to the menu.
            menu.CommandDescriptors.Add(menuCommand);
            MenuTargetItem menuTarget = new MenuTargetItem();
            menuTarget.FormControl = menu;
            menuTarget.CommandDescriptor = menuCommand;
            menuTarget.TargetName = "CustomerListForm";
            menuTarget.AutoPopulate = true;
            menuTarget.ParameterDescriptors = menuCommand.ParameterDescriptors;
            EditProperty(menuTarget, "PersistenceObjectType");
            menuTarget.TargetMethod = FindControlTarget("Get(");
            // Copies the target's choices onto the command before its parameter editor runs and
            // before it is described.
            menuCommand.PrimaryTarget = menuTarget.TargetName;
            menuCommand.TargetType = eTargetType.Form;
            menuCommand.AutoPopulate = true;
            menuCommand.TargetFormPersistence = menuTarget.PersistenceObjectType;
            EditProperty(menuTarget, "ParameterDescriptors");
            Log.WriteLine("  menu command {0}: {1}", menuCommand.ControlName, Describe(menuCommand));
        }

        /// <summary>
        /// Returns the first entry that contains the text, trimmed. If no entry contains it, an
        /// exception is thrown.
        /// </summary>
        private static string FindTarget(string method)
        {
            foreach (string target in Targets.TargetList)
                if (target.Contains(method))
                    return target.Trim();
            throw new InvalidOperationException("no target " + method);
        }

        private static string FindControlTarget(string method)
        {
            foreach (string target in ControlTargets.ControlList)
                if (target.Contains(method))
                    return target.Trim();
            throw new InvalidOperationException("no target " + method);
        }

        /// <summary>"Add Reference..." on the object selection page: the wizard opens from a ListFormManager with no domain object yet.</summary>
        public void AddReference()
        {
            // A fresh manager is used, so its wizard opens with no domain object chosen.
            ListFormManager second = Add<ListFormManager>("listFormManager2");
            // While this path is set, the answerer clicks Add Reference at the wizard's first
            // step, types this file path into the reference dialog and picks the Category classes.
            _answerer.AddReference = typeof(Category).Assembly.Location;
            Verb(second, "Configure Binding");
            // Cleared so that later wizards pick the Customer classes again.
            _answerer.AddReference = null;
            Log.WriteLine("  listFormManager2: DomainObject {0} (from the added reference)", second.DomainObject);
        }

        public string ControlNames()
        {
            List<string> names = new List<string>();
            foreach (Control c in Form.Controls)
                names.Add(c.Name);
            names.Sort();
            // Sorted names with their count in front. For example, controls b and a give "2 a b".
            return names.Count + " " + string.Join(" ", names.ToArray());
        }

        public void Dispose()
        {
            // The answerer is stopped first, so no tick can act on a surface that is already
            // disposed.
            _answerer.Dispose();
            Surface.Dispose();
        }

        /// <summary>The ITypeDiscoveryService Visual Studio gives designers: the project's classes (Sample.Business).</summary>
        private class BusinessTypes : ITypeDiscoveryService
        {
            public ICollection GetTypes(Type baseType, bool excludeGlobalTypes)
            {
                ArrayList types = new ArrayList();
                // Ignores excludeGlobalTypes. A null baseType returns every type in the assembly.
                foreach (Type t in typeof(Customer).Assembly.GetTypes())
                    if (baseType == null || baseType.IsAssignableFrom(t))
                        types.Add(t);
                return types;
            }
        }

        /// <summary>Names new components as Visual Studio does: the type's name, camel-cased, and the first free number.</summary>
        private class NameCreation : INameCreationService
        {
            public string CreateName(IContainer container, Type dataType)
            {
                // Lower-cases only the first letter. For example, Button gives the stem "button".
                string stem = char.ToLowerInvariant(dataType.Name[0]) + dataType.Name.Substring(1);
                int i = 1;
                // Counts up from 1 past every name already taken. With button1 present the result
                // is button2, and with no container it is button1.
                while (container != null && container.Components[stem + i] != null)
                    i++;
                return stem + i;
            }

            public bool IsValidName(string name)
            {
                // Only the first character is checked: it must be a letter or an underscore.
                return !string.IsNullOrEmpty(name) && (char.IsLetter(name[0]) || name[0] == '_');
            }

            public void ValidateName(string name)
            {
                if (!IsValidName(name))
                    throw new ArgumentException("Invalid name: " + name);
            }
        }

        /// <summary>The property grid's side of a type editor: the context, the site's services and the dialog service.</summary>
        private class EditorContext : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            private readonly WinFormsDesignHost _host;
            private readonly object _instance;
            private readonly PropertyDescriptor _property;

            public EditorContext(WinFormsDesignHost host, object instance, PropertyDescriptor property)
            {
                _host = host;
                _instance = instance;
                _property = property;
            }

            public IContainer Container { get { return _host.Host.Container; } }
            public object Instance { get { return _instance; } }
            public PropertyDescriptor PropertyDescriptor { get { return _property; } }
            /// <summary>
            /// Always allows the change. Calls through this context raise no component-change
            /// events, so they do not add to Changed.
            /// </summary>
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }

            public object GetService(Type serviceType)
            {
                // Returns itself so that an editor's dialog goes through ShowDialog below. Every
                // other service comes from the surface.
                if (serviceType == typeof(IWindowsFormsEditorService))
                    return this;
                return _host.Surface.GetService(serviceType);
            }

            /// <summary>
            /// No drop-down is shown. An editor that uses one gets control back straight away, with
            /// nothing chosen.
            /// </summary>
            public void DropDownControl(Control control) { }
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form dialog) { return dialog.ShowDialog(); }
        }
    }

    /// <summary>
    /// Answers the modal dialog on top the way a user would, one step per timer tick: choose the
    /// classes in the wizard, pick fields and validators, add commands, fill in their targets and
    /// parameters, press OK. A step that opens another dialog runs outside the tick, so the next
    /// ticks answer the inner dialog while it is open.
    /// </summary>
    internal sealed class DialogAnswerer : IDisposable
    {
        private readonly WinFormsDesignHost _host;
        private readonly Timer _timer = new Timer();
        /// <summary>
        /// Counts how many ticks have acted on each dialog. Keys are Form instances, so a dialog
        /// opened again is a new instance and starts at step 0.
        /// </summary>
        private readonly Dictionary<Form, int> _steps = new Dictionary<Form, int>();
        /// <summary>
        /// Holds the dialogs whose step is queued or still running. A step may open a nested modal
        /// dialog while the timer keeps ticking, and this keeps those ticks from re-answering the
        /// outer dialog.
        /// </summary>
        private readonly List<Form> _busy = new List<Form>();
        /// <summary>
        /// A file path set by the host around the Add Reference verb. While it is non-null, Wizard
        /// and Reference take their reference path.
        /// </summary>
        public string AddReference;

        public DialogAnswerer(WinFormsDesignHost host)
        {
            _host = host;
            // The interval is 150 ms between ticks.
            _timer.Interval = 150;
            _timer.Tick += delegate { Tick(); };
            _timer.Start();
        }

        public void Dispose()
        {
            // The timer is stopped before it is disposed, so no tick arrives during disposal.
            _timer.Stop();
            _timer.Dispose();
        }

        private void Tick()
        {
            Form top = null;
            // Of the visible modal forms, the last one listed is taken as the dialog on top.
            foreach (Form open in Application.OpenForms)
                if (open.Modal && open.Visible)
                    top = open;
            // Nothing to do when no dialog is open, or when the top dialog's previous step is
            // still running.
            if (top == null || _busy.Contains(top))
                return;
            int step;
            // A dialog seen for the first time is not in the dictionary, and TryGetValue leaves
            // step at 0.
            _steps.TryGetValue(top, out step);
            _steps[top] = step + 1;
            // Steps 0 to 12 give a dialog 13 attempts. On the 14th tick it is cancelled.
            if (step > 12)
            {
                // A dialog that keeps refusing is given up on, as a user would cancel it.
                _host.Log.WriteLine("  ! {0} still open: cancelled", top.GetType().Name);
                // Setting DialogResult closes the modal dialog.
                Close(top, DialogResult.Cancel);
                return;
            }
            // Marked busy before the step is posted. The finally clause below clears the mark even
            // after a failure.
            _busy.Add(top);
            top.BeginInvoke((MethodInvoker)delegate
            {
                try
                {
                    Answer(top, step);
                }
                catch (Exception ex)
                {
                    // Handlers called through reflection throw TargetInvocationException, so the
                    // inner exception is logged when there is one.
                    _host.Log.WriteLine("  ! {0} step {1}: {2}", top.GetType().Name, step, ex.InnerException ?? ex);
                    Close(top, DialogResult.Cancel);
                }
                finally
                {
                    _busy.Remove(top);
                }
            });
        }

        private void Answer(Form dialog, int step)
        {
            // Plain Form instances are told apart by their Name, every other dialog by its type
            // name.
            string kind = dialog.GetType() == typeof(Form) ? dialog.Name : dialog.GetType().Name;
            switch (kind)
            {
                case "ObjectSelectionWizard": Wizard((ObjectSelectionWizard)dialog, step); break;
                // The dialog's private _pageType field decides whether the domain class (Customer)
                // or the persistence class (CustomerPersistence) is picked.
                case "ObjectSelection": PickClass(dialog, (PageType)Get(dialog, "_pageType") == PageType.DomainObjectPage ? typeof(Customer) : typeof(CustomerPersistence), "btnOK"); break;
                case "EditFormConfiguration":
                case "ReadOnlyFormConfiguration":
                case "ListFormConfiguration": Configuration(dialog, step); break;
                case "PropertyEditor": Properties(dialog, step); break;
                case "ParameterConfiguration": Parameters(dialog, step); break;
                // Checks the first command, if there is one, and presses OK.
                case "DependentsConfiguration": Check(dialog, "lstCommands", 0); Done(dialog, "btnOk"); break;
                case "Initialization": Initialization(dialog); break;
                case "SearchFormConfiguration": Search(dialog); break;
                case "NamingConvention": ((TextBox)dialog.Controls["txtPattern"]).Text = "{0}{1}"; Done(dialog, "btnOk"); break;
                case "SelectAssemblies": Reference(dialog, step); break;
                case "RegularExpressionEditor": ((ListBox)dialog.Controls["lstStandard"]).SelectedIndex = 0; Done(dialog, "btnOk"); break;
                default:
                    // A message box (e.g. "About"): read and closed.
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    _host.Log.WriteLine("  message \"{0}\": {1}", dialog.Text, text == null ? "" : ((string)text.GetValue(dialog)).Replace("\n", " ").Trim());
                    // Closed with Close rather than Done, so message boxes do not appear in
                    // Answered.
                    Close(dialog, DialogResult.OK);
                    return;
            }
        }

        private void Wizard(ObjectSelectionWizard wizard, int step)
        {
            // The Add Reference button opens its own dialog. While that dialog is open the wizard
            // stays busy, so later ticks answer the inner dialog.
            if (step == 0 && AddReference != null)
            {
                Click(wizard.DomainPage, "btnAddRef");
                return;
            }
            // The wizard is still on its first page while the persistence page is missing or
            // hidden. For example, one tick selects Customer and presses Next, and the following
            // tick finds the persistence page visible and presses Finish.
            if (wizard.PersistencePage == null || !wizard.PersistencePage.Visible)
            {
                Select(wizard.DomainPage, AddReference != null ? typeof(Category) : typeof(Customer));
                Done(wizard, "m_nextButton");
            }
            else
            {
                Select(wizard.PersistencePage, AddReference != null ? typeof(CategoryPersistence) : typeof(CustomerPersistence));
                Done(wizard, "m_finishButton");
            }
        }

        private void PickClass(Form dialog, Type type, string ok)
        {
            Select(dialog, type);
            Done(dialog, ok);
        }

        /// <summary>Selects the class's node in the dialog's or page's assembly tree.</summary>
        private static void Select(Control owner, Type type)
        {
            // The tree must be a direct child of the owner. When no node's Tag is the type,
            // nothing ends up selected.
            TreeView tree = (TreeView)owner.Controls["tvAssemblies"];
            TreeNode node = Find(tree.Nodes, delegate(TreeNode n) { return n.Tag as Type == type; });
            tree.SelectedNode = node;
        }

        /// <summary>
        /// Searches depth first, each node before its children, and returns the first match or
        /// null.
        /// </summary>
        private static TreeNode Find(TreeNodeCollection nodes, Predicate<TreeNode> match)
        {
            foreach (TreeNode node in nodes)
            {
                if (match(node))
                    return node;
                TreeNode inner = Find(node.Nodes, match);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        /// <summary>Edit, read-only and list configuration: fields, validators, commands, OK.</summary>
        private void Configuration(Form dialog, int step)
        {
            bool edit = dialog.GetType().Name == "EditFormConfiguration";
            bool list = dialog.GetType().Name == "ListFormConfiguration";
            // Both grids are read from fields by reflection, so field names declared on base
            // classes are found too.
            DataGridView fields = (DataGridView)Get(dialog, "dgFields");
            DataGridView commands = (DataGridView)Get(dialog, "dgCommands");
            // One step per tick, so each step starts only after the grid state and any dialog left
            // by the previous step have settled.
            switch (step)
            {
                case 0:
                    MWTreeView tree = (MWTreeView)Get(dialog, "tvFields");
                    tree.SelNodes.Clear();
                    // Only top-level nodes are matched, by their exact text.
                    foreach (TreeNode node in tree.Nodes)
                        if (Array.IndexOf(new[] { "CustomerId", "Name", "Email", "Balance", "BirthDate" }, node.Text) >= 0)
                            tree.SelNodes[node] = node;
                    Click(dialog, "btnFldAdd");
                    if (edit)
                    {
                        Click(dialog, "btnFldNConvention");
                        SetCell(dialog, fields, "CustomerId", 4, "NumericRangeValidator");
                        SetCell(dialog, fields, "Name", 4, "RequiredFieldValidator");
                        SetCell(dialog, fields, "Email", 4, "TextValidator");
                        // Email, and BirthDate below, get two validators entered in column 4 one
                        // after the other, as a user changing the choice would. The cell ends with
                        // the second value.
                        SetCell(dialog, fields, "Email", 4, "RegularExpressionValidator");
                        SetCell(dialog, fields, "Balance", 4, "NumericValidator");
                        // Mono's designer cannot site a DateTimePicker (its ControlDesigner sets Text to
                        // the name), so the date is entered in a text box.
                        SetCell(dialog, fields, "BirthDate", 2, "TextBox");
                        SetCell(dialog, fields, "BirthDate", 4, "DateValidator");
                        SetCell(dialog, fields, "BirthDate", 4, "DateRangeValidator");
                    }
                    break;
                case 1:
                    if (edit)
                        CellClick(dialog, "dgFields", fields, Row(fields, "Email"), 5);
                    break;
                case 2:
                    Click(dialog, "btnCmdAdd");
                    // The new command is named by dialog kind: Load for a list, Save for an edit
                    // form, Refresh for a read-only form.
                    SetCell(dialog, commands, commands.Rows.Count - 1, 1, list ? "Load" : edit ? "Save" : "Refresh");
                    CellClick(dialog, "dgCommands", commands, commands.Rows.Count - 1, 4);
                    break;
                case 3:
                    Click(dialog, "btnCmdAdd");
                    // The Clear command gets its display name in column 3.
                    SetCell(dialog, commands, commands.Rows.Count - 1, 1, "Clear");
                    SetCell(dialog, commands, commands.Rows.Count - 1, 3, "Clear Form Command");
                    break;
                case 4:
                    CellClick(dialog, "dgCommands", commands, 0, 5);
                    break;
                default:
                    // Pressed again on every later tick while the dialog refuses, until step 13
                    // cancels it.
                    Done(dialog, "btnOk");
                    break;
            }
        }

        /// <summary>The property editor: what a user sets in its grid for each kind of item, then OK.</summary>
        private void Properties(Form dialog, int step)
        {
            // The item shown in the editor's grid decides what is set. Any other kind of item is
            // accepted with OK unchanged.
            object item = ((PropertyGrid)dialog.Controls["pgProperties"]).SelectedObject;
            if (item is RegularExpressionValidator)
                _host.EditProperty(item, "ValidationExpression");
            else if (item is TargetItemForEditControl)
            {
                TargetItemForEditControl target = (TargetItemForEditControl)item;
                target.Operation = EOperation.Save;
                // Save uses an Insert target as its primary method and an Update target as its
                // secondary one.
                target.PrimaryMethod = FindTarget("Insert(");
                target.SecondaryMethod = FindTarget("Update(");
                _host.EditProperty(target, "PrimaryMethodParameters");
            }
            else if (item is TargetItemForListControl)
            {
                // A list loads all customers; a read-only form loads the one it shows.
                TargetItemForListControl target = (TargetItemForListControl)item;
                target.PrimaryMethod = Array.Exists(Targets.TargetList, t => t.Contains("GetAll(")) ? FindTarget("GetAll(") : FindTarget("Load(");
                // The parameter editor opens only when the command has parameters.
                if (target.CommandDescriptor.ParameterDescriptors.Count > 0)
                    _host.EditProperty(target, "PrimaryMethodParameters");
            }
            else if (item is BindingSourceEx)
            {
                BindingSourceEx source = (BindingSourceEx)item;
                _host.EditProperty(source, "DomainObject");
                _host.EditProperty(source, "PersistenceObject");
                source.Method = FindTarget("GetAll(");
                source.DisplayMember = "Name";
                source.ValueMember = "CategoryId";
            }
            Done(dialog, "btnOk");
        }

        /// <summary>
        /// Returns the first entry that contains the text, trimmed, or throws when none does.
        /// </summary>
        private static string FindTarget(string method)
        {
            foreach (string target in Targets.TargetList)
                if (target.Contains(method))
                    return target.Trim();
            throw new InvalidOperationException("no target " + method);
        }

        /// <summary>A domain-object parameter takes the form's object; any other a control on the form, else a constant.</summary>
        private void Parameters(Form dialog, int step)
        {
            DataGridView grid = (DataGridView)dialog.Controls["dgParameters"];
            foreach (DataGridViewRow row in grid.Rows)
            {
                // Rows are matched on the type name shown in colType.
                string type = (string)row.Cells["colType"].Value;
                if (type == "Customer")
                    row.Cells["colSource"].Value = "Domain Object";
                else if (step == 0 && Common.GetFormControl(_host.Form, "CustomerIdTextBox") != null && type == "Int32")
                {
                    row.Cells["colSource"].Value = "Control";
                    row.Cells["colValue"].Value = "CustomerIdTextBox";
                }
                else
                {
                    row.Cells["colSource"].Value = "Hard Coded";
                    // String parameters get "A" and every other type gets "1".
                    row.Cells["colValue"].Value = type == "String" ? "A" : "1";
                }
            }
            Done(dialog, "btnOk");
        }

        /// <summary>The form's values go to the edit form's id box; the manager's first command runs on opening.</summary>
        private void Initialization(Form dialog)
        {
            // The private _manager field holds the manager being initialized.
            FormManager manager = (FormManager)Get(dialog, "_manager");
            if (manager is EditFormManager)
                Check(dialog, "lstParameters", ((CheckedListBox)dialog.Controls["lstParameters"]).Items.IndexOf("CustomerIdTextBox"));
            ComboBox commands = (ComboBox)dialog.Controls["cmbCommand"];
            // Selects the manager's first command by its control name, so the manager needs at
            // least one command.
            commands.SelectedIndex = commands.Items.IndexOf(manager.CommandDescriptors[0].ControlName);
            Done(dialog, "btnOk");
        }

        private void Search(Form dialog)
        {
            CheckedListBox fields = (CheckedListBox)dialog.Controls["lstFields"];
            // Checks the Name field in the list.
            fields.SetItemChecked(fields.Items.IndexOf("Name"), true);
            ComboBox methods = (ComboBox)dialog.Controls["cmbMethod"];
            // Opened on a configured search: the user now keeps the method and drops the result list.
            Choose(dialog, "cmbResult", methods.SelectedIndex > 0 ? 0 : 1);
            // Every match is assigned in turn, so the last item that contains "Search(" ends up
            // selected.
            foreach (object method in methods.Items)
                if (method.ToString().Contains("Search("))
                    methods.SelectedItem = method;
            ((CheckBox)dialog.Controls["chkClear"]).Checked = true;
            Done(dialog, "btnOk");
        }

        /// <summary>Add Reference: on the Browse page, from the root drive, the path of an assembly typed in.</summary>
        private void Reference(Form dialog, int step)
        {
            // Selects the tree node named "/" as the starting folder.
            MyTreeViewCombo combo = (MyTreeViewCombo)Get(dialog, "treeCombo");
            foreach (TreeNode node in combo.TreeView.Nodes)
                if (node.Name == "/")
                    combo.TreeView.SelectedNode = node;
            ((TabControl)Get(dialog, "tabDotNet")).SelectedTab = (TabPage)Get(dialog, "tabPage4");
            ((ComboBox)Get(dialog, "cmbFileNames")).Text = AddReference.TrimStart('/');
            // Pressed with Click rather than Done, so this dialog is not listed in Answered.
            Click(dialog, "btnOk");
        }

        #region user gestures

        private static object Get(object owner, string field)
        {
            // Walks up the base types so that private fields declared on base classes are found.
            // Throws MissingFieldException when none matches.
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (fi != null)
                    return fi.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        /// <summary>Clicks the button, also when it sits on a tab page not in front (PerformClick would ignore it).</summary>
        private static void Click(Control owner, string button)
        {
            // Searches nested controls by Name, and falls back to a field of the owner when
            // nothing is found.
            Control[] found = owner.Controls.Find(button, true);
            Button b = (Button)(found.Length > 0 ? found[0] : Get(owner, button));
            // A disabled button is skipped without notice. Its dialog stays open and is tried
            // again on later ticks.
            if (b.Enabled)
                typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(b, new object[] { EventArgs.Empty });
        }

        /// <summary>Presses the button that closes the dialog; if the dialog stays open (it refused), it is cancelled.</summary>
        private void Done(Form dialog, string button)
        {
            // Recorded before the click, so a press that the dialog refuses is still listed.
            _host.Answered.Add(dialog.GetType() == typeof(Form) ? dialog.Name : dialog.GetType().Name);
            Click(dialog, button);
        }

        private static void Close(Form dialog, DialogResult result)
        {
            // Setting DialogResult on a modal form closes it with that result.
            dialog.DialogResult = result;
        }

        private static void Check(Form dialog, string list, int index)
        {
            CheckedListBox box = (CheckedListBox)dialog.Controls[list];
            // An index outside the list is ignored.
            if (box.Items.Count > index)
                box.SetItemChecked(index, true);
        }

        private static void Choose(Form dialog, string combo, int index)
        {
            ComboBox box = (ComboBox)dialog.Controls[combo];
            // An index outside the list is ignored.
            if (box.Items.Count > index)
                box.SelectedIndex = index;
        }

        private static int Row(DataGridView grid, string property)
        {
            foreach (DataGridViewRow row in grid.Rows)
                if ((string)row.Cells[0].Value == property)
                    return row.Index;
            throw new InvalidOperationException("no row " + property);
        }

        private static void SetCell(Form dialog, DataGridView grid, string property, int column, string value)
        {
            SetCell(dialog, grid, Row(grid, property), column, value);
        }

        /// <summary>Selects the row, makes the cell current and enters the value, as a click and a choice in the cell would.</summary>
        private static void SetCell(Form dialog, DataGridView grid, int row, int column, string value)
        {
            // Only the target row ends up selected, and the cell is made current before its value
            // is entered.
            grid.ClearSelection();
            grid.Rows[row].Selected = true;
            grid.CurrentCell = grid.Rows[row].Cells[column];
            grid.Rows[row].Cells[column].Value = value;
        }

        /// <summary>Clicks a cell: makes it current and raises the dialog's CellClick handler.</summary>
        private static void CellClick(Form dialog, string gridName, DataGridView grid, int row, int column)
        {
            grid.ClearSelection();
            grid.Rows[row].Selected = true;
            grid.CurrentCell = grid.Rows[row].Cells[column];
            // Finds the dialog's non-public handler by the name gridName + "_CellClick".
            MethodInfo handler = dialog.GetType().GetMethod(gridName + "_CellClick", BindingFlags.Instance | BindingFlags.NonPublic);
            // Calls it with the grid as sender. DataGridViewCellEventArgs takes the column before
            // the row.
            handler.Invoke(dialog, new object[] { grid, new DataGridViewCellEventArgs(column, row) });
        }

        #endregion
    }
}
