/*
 * Designer-time editors that open a dialog on a FormManager and record the result as one designer
 * change. FormManagerEditor.EditComponent opens a designer transaction and raises the
 * component-changing notice. It then calls the subclass's ShowEditor, and only when that returns
 * true does it raise component-changed and commit; otherwise it cancels the transaction.
 * FieldBindingEditor picks domain and persistence types when none are set, and runs the field
 * collection editor through a private editor service that records whether its form was accepted.
 * It then creates a page control for each bound field that lacks one. The other classes show a
 * dedicated dialog or only narrow the designer type their constructor takes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TierDeveloper.Web.Utility;
using TierDeveloper.Web.UI.WebControls.ListForms;
using Control = System.Web.UI.Control;

namespace TierDeveloper.Web.UI.WebControls.Designer
{
    /// <summary>
    /// Runs a form manager's dialog inside one designer transaction, announcing the change before
    /// the dialog opens and after OK, the same way SearchFormInitializeEditor does.
    /// </summary>
    public abstract class FormManagerEditor : WindowsFormsComponentEditor
    {
        /// <summary>
        /// The edited manager's designer, used to add controls to the page; ListFormEditor casts it
        /// to reach the list designer.
        /// </summary>
        protected readonly FormManagerDesigner Designer;

        protected FormManagerEditor(FormManagerDesigner designer)
        {
            Designer = designer;
        }

        /// <summary>Shows the dialog; true when the user accepted it.</summary>
        protected abstract bool ShowEditor(FormManager manager, IWin32Window owner);

        /// <summary>
        /// Throws for a component that is not a FormManager. Returns false without showing anything
        /// when the checkout is cancelled. The finally block ends the transaction on every path: an
        /// early return or an exception leaves accepted false, so the transaction is cancelled
        /// rather than committed.
        /// </summary>
        public override bool EditComponent(ITypeDescriptorContext context, object component, IWin32Window owner)
        {
            FormManager manager = component as FormManager;
            if (manager == null)
                throw new ArgumentException("Invalid Argument in " + GetType().Name);
            IServiceProvider site = manager.Site;
            IComponentChangeService changes = null;
            DesignerTransaction transaction = null;
            bool accepted = false;
            try
            {
                // Without a site the dialog still runs, but no transaction is created and no
                // change notices are raised.
                if (site != null)
                {
                    IDesignerHost host = (IDesignerHost)site.GetService(typeof(IDesignerHost));
                    if (host != null)
                        transaction = host.CreateTransaction(GetType().Name);
                    changes = (IComponentChangeService)site.GetService(typeof(IComponentChangeService));
                    if (changes != null)
                    {
                        try
                        {
                            // This must come before the dialog, because the designer can refuse
                            // the edit here by throwing a CheckoutException.
                            changes.OnComponentChanging(manager, null);
                        }
                        catch (CheckoutException ex)
                        {
                            // A cancelled checkout is treated as a quiet no-op; any other checkout
                            // failure is rethrown after the finally block cancels the transaction.
                            if (ex == CheckoutException.Canceled)
                                return false;
                            throw;
                        }
                    }
                }
                accepted = ShowEditor(manager, owner);
                // Changed is raised only after acceptance, so a cancelled dialog reports no
                // change. The null member and values mark the whole component as changed.
                if (accepted && changes != null)
                    changes.OnComponentChanged(manager, null, null, null);
                return accepted;
            }
            finally
            {
                if (transaction != null)
                {
                    if (accepted)
                        transaction.Commit();
                    else
                        transaction.Cancel();
                }
            }
        }
    }

    /// <summary>
    /// "Configure Binding" of the edit, read-only and search form managers, which have no dialog of
    /// their own: picks the domain and persistence objects when none is set (ObjectSelectionWizard),
    /// edits the FieldDescriptors (FieldDescriptorCollectionEditor) and puts a control on the page
    /// for each field that has none.
    /// </summary>
    public class FieldBindingEditor : FormManagerEditor
    {
        public FieldBindingEditor(FormManagerDesigner designer) : base(designer) { }

        /// <summary>
        /// Runs three steps in order: make sure a domain type is set, edit the field list, then
        /// create any missing controls. Cancelling either dialog returns false, which makes
        /// EditComponent cancel the transaction.
        /// </summary>
        protected override bool ShowEditor(FormManager manager, IWin32Window owner)
        {
            // Type discovery is passed to the wizard; it is null when the manager has no site.
            ITypeDiscoveryService discovery = manager.Site == null ? null :
                (ITypeDiscoveryService)manager.Site.GetService(typeof(ITypeDiscoveryService));
            // The wizard runs only while the manager has no domain object; once one is set, later
            // runs go straight to the field editor.
            if (string.IsNullOrEmpty(manager.DomainObject))
            {
                using (ObjectSelectionWizard wizard = new ObjectSelectionWizard(discovery))
                {
                    if (wizard.ShowDialog(owner) != DialogResult.OK)
                        return false;
                    manager.DomainObject = wizard.SelectedDomainObject.FullName;
                    // When the wizard returns no persistence object, the existing
                    // PersistenceObject value is kept.
                    if (wizard.SelectedPersistentObject != null)
                        manager.PersistenceObject = wizard.SelectedPersistentObject.FullName;
                }
            }

            // The collection editor needs an IWindowsFormsEditorService to show its form. This
            // object supplies one and records whether that form closed with OK, which is checked
            // below instead of EditValue's return value.
            EditorService service = new EditorService(manager.Site, owner);
            FieldDescriptorCollectionEditor editor = new FieldDescriptorCollectionEditor(manager.FieldDescriptors.GetType());
            editor.EditValue(service, service, manager.FieldDescriptors);
            if (!service.Accepted)
                return false;

            foreach (FieldDescriptor field in manager.FieldDescriptors)
            {
                // A descriptor without a property name binds nothing, so no control is made for
                // it.
                if (string.IsNullOrEmpty(field.Field))
                    continue;
                // A field keeps its control only while that name still resolves on the page; a
                // name whose control was deleted gets a new control.
                if (!string.IsNullOrEmpty(field.ControlName) && manager.GetControl(field.ControlName) != null)
                    continue;
                // Defaults to a TextBox when no control type is set. The type is written back so
                // the descriptor matches the new control. Activator needs a public parameterless
                // constructor on that type.
                Type type = field.ControlType ?? typeof(System.Web.UI.WebControls.TextBox);
                Control control = (Control)Activator.CreateInstance(type);
                field.ControlType = type;
                // The name returned by AddControlToDesigner is stored so that later lookups by
                // ControlName find the new control.
                field.ControlName = Common.AddControlToDesigner("", field.Field, type, control, manager, Designer);
            }
            return true;
        }

        /// <summary>
        /// The editor service Visual Studio hands a UITypeEditor; shows the collection form modally.
        /// </summary>
        private class EditorService : IWindowsFormsEditorService, ITypeDescriptorContext
        {
            private readonly IServiceProvider _site;
            private readonly IWin32Window _owner;
            private bool _accepted;

            public EditorService(IServiceProvider site, IWin32Window owner)
            {
                _site = site;
                _owner = owner;
            }

            public bool Accepted
            {
                get { return _accepted; }
            }

            /// <summary>
            /// Each dialog shown overwrites _accepted, so Accepted reflects the last dialog that
            /// closed.
            /// </summary>
            public DialogResult ShowDialog(Form dialog)
            {
                DialogResult result = dialog.ShowDialog(_owner);
                _accepted = result == DialogResult.OK;
                return result;
            }

            /// <summary>
            /// Drop-down editing is not supported; these two members do nothing.
            /// </summary>
            public void DropDownControl(System.Windows.Forms.Control control) { }

            public void CloseDropDown() { }

            /// <summary>
            /// Returns itself for the editor-service request so the collection editor can show its
            /// form. Every other request goes to the manager's site, or returns null when there is
            /// no site.
            /// </summary>
            public object GetService(Type serviceType)
            {
                if (serviceType == typeof(IWindowsFormsEditorService))
                    return this;
                return _site == null ? null : _site.GetService(serviceType);
            }

            /// <summary>
            /// As a type descriptor context it describes no container, instance or property. Its
            /// change hooks allow every change and do nothing, because EditComponent raises the
            /// real notices.
            /// </summary>
            public IContainer Container { get { return null; } }

            public object Instance { get { return null; } }

            public PropertyDescriptor PropertyDescriptor { get { return null; } }

            public bool OnComponentChanging() { return true; }

            public void OnComponentChanged() { }
        }
    }

    /// <summary>
    /// Same binding behaviour; the constructor only limits the designer to the edit form's.
    /// </summary>
    public class EditFormEditor : FieldBindingEditor
    {
        public EditFormEditor(EditFormManagerDesigner designer) : base(designer) { }
    }

    public class ReadOnlyFormEditor : FieldBindingEditor
    {
        public ReadOnlyFormEditor(ReadOnlyFormManagerDesigner designer) : base(designer) { }
    }

    /// <summary>"Configure Binding" of the list form manager: its ListFormConfiguration dialog.</summary>
    public class ListFormEditor : FormManagerEditor
    {
        public ListFormEditor(ListFormManagerDesigner designer) : base(designer) { }

        /// <summary>
        /// The cast on Designer holds because the constructor accepts only a
        /// ListFormManagerDesigner.
        /// </summary>
        protected override bool ShowEditor(FormManager manager, IWin32Window owner)
        {
            using (ListFormConfiguration dialog = new ListFormConfiguration((ListFormManagerDesigner)Designer))
                return dialog.ShowDialog(owner) == DialogResult.OK;
        }
    }

    /// <summary>"Initializing": the Initialization dialog on the form manager.</summary>
    public class FormInitializeEditor : FormManagerEditor
    {
        public FormInitializeEditor(FormManagerDesigner designer) : base(designer) { }

        protected override bool ShowEditor(FormManager manager, IWin32Window owner)
        {
            using (TierDeveloper.Web.UI.Dialogs.Initialization dialog = new TierDeveloper.Web.UI.Dialogs.Initialization(manager))
                return dialog.ShowDialog(owner) == DialogResult.OK;
        }
    }

    /// <summary>
    /// These three subclasses only narrow which designer type may create them.
    /// </summary>
    public class EditFormInitializeEditor : FormInitializeEditor
    {
        public EditFormInitializeEditor(EditFormManagerDesigner designer) : base(designer) { }
    }

    public class ListFormInitializeEditor : FormInitializeEditor
    {
        public ListFormInitializeEditor(ListFormManagerDesigner designer) : base(designer) { }
    }

    public class ReadOnlyFormInitializeEditor : FormInitializeEditor
    {
        public ReadOnlyFormInitializeEditor(ReadOnlyFormManagerDesigner designer) : base(designer) { }
    }
}
