/*
 * Runs as a design-time dialog that edits a SearchFormManager through the designer's
 * IDesignerHost, so every control it adds or removes is a designer component. Load first makes
 * sure the domain and persistence types are chosen. It then fills the field list, the method list
 * and the result-list choices by reflection and from the designer container, and finds any
 * existing search and clear commands. OK compares each choice with what the manager already holds
 * and only adds, changes or removes the difference. _fields and _lists are kept index-aligned with
 * the dialog's lists, and OK depends on that alignment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Designer;
using TierDeveloper.Windows.Forms.Utility;

namespace TierDeveloper.Windows.Forms.SearchForms
{
    /// <summary>
    /// Configures a SearchFormManager: the criteria fields (a label and a text box on the form
    /// per checked property of the domain object, read into a criteria object when the search
    /// runs), the persistence method that searches, the ListFormManager that shows its result and
    /// whether a Clear button is added. It opens on the manager's current configuration. OK puts
    /// the new controls on the form and their FieldDescriptors and SearchCommandDescriptors on the
    /// manager, or changes the search and clear commands already there; unchecked fields, and
    /// commands no longer wanted, are removed with their controls.
    /// </summary>
    public class SearchFormConfiguration : BaseForm
    {
        /// <summary>
        /// Always item 0 of cmbResult, so any result index i above 0 refers to _lists[i - 1].
        /// </summary>
        private const string NoList = "(method output only)";
        private SearchFormManager _manager;
        private SearchFormManagerDesigner _designer;
        /// <summary>
        /// Filled in the same loop as lstFields, so _fields[i] is the property of checked-list item
        /// i.
        /// </summary>
        private List<PropertyInfo> _fields = new List<PropertyInfo>();
        /// <summary>
        /// Holds every ListFormManager in the designer container, in container order, one position
        /// behind cmbResult.
        /// </summary>
        private List<ListFormManager> _lists = new List<ListFormManager>();
        /// <summary>
        /// Existing search and clear commands found by Load; null when absent. OK uses them to
        /// decide between changing, creating and removing.
        /// </summary>
        private SearchCommandDescriptor _search;
        private SearchCommandDescriptor _clear;

        private Label lblObjects;
        private Label lblFields;
        private CheckedListBox lstFields;
        private Label lblMethod;
        private ComboBox cmbMethod;
        private Label lblResult;
        private ComboBox cmbResult;
        private CheckBox chkClear;
        private Button btnNaming;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// Keeps the manager to edit and the designer whose IDesignerHost service OK uses to create
        /// and destroy components.
        /// </summary>
        public SearchFormConfiguration(SearchFormManager manager, SearchFormManagerDesigner designer)
            : base(@"FormManager\SearchFormConfiguration")
        {
            _manager = manager;
            _designer = designer;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblObjects = new Label();
            this.lblFields = new Label();
            this.lstFields = new CheckedListBox();
            this.lblMethod = new Label();
            this.cmbMethod = new ComboBox();
            this.lblResult = new Label();
            this.cmbResult = new ComboBox();
            this.chkClear = new CheckBox();
            this.btnNaming = new Button();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblObjects.Location = new Point(12, 9);
            this.lblObjects.Name = "lblObjects";
            this.lblObjects.Size = new Size(400, 30);
            this.lblFields.Location = new Point(12, 42);
            this.lblFields.Name = "lblFields";
            this.lblFields.Size = new Size(400, 17);
            this.lblFields.Text = "Search criteria fields:";
            this.lstFields.CheckOnClick = true;
            this.lstFields.Location = new Point(12, 62);
            this.lstFields.Name = "lstFields";
            this.lstFields.Size = new Size(400, 139);
            this.lblMethod.Location = new Point(12, 210);
            this.lblMethod.Name = "lblMethod";
            this.lblMethod.Size = new Size(400, 17);
            this.lblMethod.Text = "Search method of the persistence object:";
            this.cmbMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbMethod.Location = new Point(12, 230);
            this.cmbMethod.Name = "cmbMethod";
            this.cmbMethod.Size = new Size(400, 21);
            this.lblResult.Location = new Point(12, 258);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new Size(400, 17);
            this.lblResult.Text = "Show the result in:";
            this.cmbResult.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbResult.Location = new Point(12, 278);
            this.cmbResult.Name = "cmbResult";
            this.cmbResult.Size = new Size(400, 21);
            this.chkClear.Location = new Point(12, 306);
            this.chkClear.Name = "chkClear";
            this.chkClear.Size = new Size(400, 20);
            this.chkClear.Text = "Add a Clear button";
            this.btnNaming.Location = new Point(12, 336);
            this.btnNaming.Name = "btnNaming";
            this.btnNaming.Size = new Size(120, 23);
            this.btnNaming.Text = "Naming Convention...";
            this.btnNaming.Click += new EventHandler(this.btnNaming_Click);
            this.btnOk.Location = new Point(256, 336);
            this.btnOk.Name = "btnOk";
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(337, 336);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";

            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(424, 371);
            this.Controls.AddRange(new Control[] { this.lblObjects, this.lblFields, this.lstFields, this.lblMethod, this.cmbMethod,
                                                   this.lblResult, this.cmbResult, this.chkClear, this.btnNaming, this.btnOk, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SearchFormConfiguration";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Search Form Configuration";
            this.HelpButtonClicked += new CancelEventHandler(this.OnHelpClicked);
            this.Load += new EventHandler(this.SearchFormConfiguration_Load);
            this.ResumeLayout(false);
        }

        private void SearchFormConfiguration_Load(object sender, EventArgs e)
        {
            // Criteria and search method come from the two classes, so they are chosen first.
            if (_manager.DomainObject == null || _manager.PersistenceObject == null)
            {
                // The wizard's type list comes from the manager's site, so the manager must be
                // sited in a designer. Cancelling it closes this dialog with Cancel before
                // anything is filled.
                using (ObjectSelectionWizard wizard = new ObjectSelectionWizard((ITypeDiscoveryService)_manager.Site.GetService(typeof(ITypeDiscoveryService))))
                {
                    wizard.SelectedDomainObject = _manager.DomainObject;
                    wizard.SelectedPersistentObject = _manager.PersistenceObject;
                    if (wizard.ShowDialog(this) != DialogResult.OK)
                    {
                        DialogResult = DialogResult.Cancel;
                        Close();
                        return;
                    }
                    _manager.DomainObject = wizard.SelectedDomainObject;
                    _manager.PersistenceObject = wizard.SelectedPersistentObject;
                }
            }
            if (string.IsNullOrEmpty(_manager.NamingConvention))
                _manager.NamingConvention = "{0}{1}";
            lblObjects.Text = "Domain object: " + _manager.DomainObject.FullName + "\nPersistence object: " + _manager.PersistenceObject.FullName;

            foreach (PropertyInfo property in _manager.DomainObject.GetProperties())
            {
                // Nullable properties are checked by their underlying type, so an int? property is
                // judged as int.
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                // Leaves out read-only properties, unsupported types, byte[] and the four listed
                // member names.
                if (!property.CanWrite || !Common.IsSupportedType(type) || type == typeof(byte[])
                    || property.Name == "IsNew" || property.Name == "Dirty" || property.Name == "Item" || property.Name == "Fields")
                    continue;
                _fields.Add(property);
                // An item starts checked when the manager already has a FieldDescriptor for that
                // property.
                lstFields.Items.Add(property.Name, Common.GetFieldDescriptorByFieldName(_manager.FieldDescriptors, property.Name) != null);
            }

            // The empty first entry means no search method; choosing it on OK removes an existing
            // search command.
            cmbMethod.Items.Add("");
            foreach (string method in Common.GetMethods(_manager.PersistenceObject))
                cmbMethod.Items.Add(method.Trim());
            cmbMethod.SelectedIndex = 0;

            cmbResult.Items.Add(NoList);
            // Every component in the designer container is scanned, and each list is shown by its
            // site name.
            foreach (IComponent component in _manager.Site.Container.Components)
            {
                ListFormManager list = component as ListFormManager;
                if (list != null)
                {
                    _lists.Add(list);
                    cmbResult.Items.Add(list.Site.Name);
                }
            }
            // Defaults to the first list when any exists, otherwise to NoList.
            cmbResult.SelectedIndex = cmbResult.Items.Count > 1 ? 1 : 0;

            // If several commands match the same kind, the last one wins.
            foreach (CommandDescriptor command in _manager.CommandDescriptors)
            {
                SearchCommandDescriptor search = command as SearchCommandDescriptor;
                if (search != null && search.TargetType == eTargetType.ClearForm)
                    _clear = search;
                else if (search != null && (search.TargetType == eTargetType.PersistenceMethod || search.TargetType == eTargetType.ListControl))
                    _search = search;
            }
            chkClear.Checked = _clear != null;
            if (_search != null)
            {
                // A stored definition that is no longer among the methods gives -1, which Math.Max
                // turns into the empty entry.
                cmbMethod.SelectedIndex = Math.Max(0, cmbMethod.Items.IndexOf(_search.PrimaryMethodDefinition));
                // A list missing from _lists gives -1 + 1 = 0, which is NoList; the list at
                // _lists[2] gives index 3.
                cmbResult.SelectedIndex = _search.ListControlDescriptor == null ? 0 : _lists.IndexOf(_search.ListControlDescriptor.Control as ListFormManager) + 1;
            }
        }

        /// <summary>
        /// An accepted naming convention is written to the manager at once, even if this dialog is
        /// later cancelled.
        /// </summary>
        private void btnNaming_Click(object sender, EventArgs e)
        {
            using (TierDeveloper.Windows.Forms.Dialogs.NamingConvention nc = new TierDeveloper.Windows.Forms.Dialogs.NamingConvention())
            {
                nc.ConventionalName = _manager.NamingConvention;
                if (nc.ShowDialog(this) == DialogResult.OK)
                    _manager.NamingConvention = nc.ConventionalName;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            IDesignerHost host = (IDesignerHost)_designer.GetService(typeof(IDesignerHost));
            Control parent = _manager.ParentControl;
            try
            {
                // Only differences are applied: newly checked fields get controls, newly unchecked
                // ones lose their descriptor, and unchanged ones are left alone.
                for (int i = 0; i < _fields.Count; i++)
                {
                    FieldDescriptor existing = Common.GetFieldDescriptorByFieldName(_manager.FieldDescriptors, _fields[i].Name);
                    if (lstFields.GetItemChecked(i) && existing == null)
                        AddField(host, parent, _fields[i].Name);
                    else if (!lstFields.GetItemChecked(i) && existing != null)
                        RemoveField(host, existing);
                }

                string method = (string)cmbMethod.SelectedItem;
                if (!string.IsNullOrEmpty(method) && _search != null)
                {
                    // The search already there gets the new result list, and the new method with
                    // its parameters only when the method changed.
                    _search.TargetType = cmbResult.SelectedIndex > 0 ? eTargetType.ListControl : eTargetType.PersistenceMethod;
                    // Rebuilt on every OK from the current choice, with FormControl set to the
                    // manager just as the list constructor does.
                    _search.ListControlDescriptor = cmbResult.SelectedIndex > 0 ? new ListControlDescriptor(_lists[cmbResult.SelectedIndex - 1], _manager.DomainObject) : null;
                    if (_search.ListControlDescriptor != null)
                        _search.ListControlDescriptor.FormControl = _manager;
                    if (_search.PrimaryMethodDefinition != method)
                    {
                        _search.PrimaryMethodDefinition = method;
                        Common.SplitMethodDefinition(_manager.PersistenceObject, _search, false);
                        BindParametersToFields(_search);
                    }
                }
                else if (!string.IsNullOrEmpty(method))
                {
                    SearchCommandDescriptor search;
                    // The button is created first so the descriptor can be bound to it. Parameters
                    // start empty and are filled from the method definition, then matched to
                    // fields.
                    Button button = AddButton(host, parent, "Search");
                    if (cmbResult.SelectedIndex > 0)
                        search = new SearchCommandDescriptor(button, _manager, _manager.PersistenceObject, method, new ParameterDescriptor[0],
                            new SearchCommandDescriptor[0], new ListControlDescriptor(_lists[cmbResult.SelectedIndex - 1], _manager.DomainObject));
                    else
                        search = new SearchCommandDescriptor(button, _manager, _manager.PersistenceObject, method, new ParameterDescriptor[0],
                            new SearchCommandDescriptor[0]);
                    Common.SplitMethodDefinition(_manager.PersistenceObject, search, false);
                    BindParametersToFields(search);
                    AddCommand(search, button, "Search");
                }
                else if (_search != null)
                    RemoveCommand(host, _search);
                // The "ResetFormMethod" marker makes the constructor create a ClearForm command.
                if (chkClear.Checked && _clear == null)
                {
                    Button button = AddButton(host, parent, "Clear");
                    AddCommand(new SearchCommandDescriptor(button, "ResetFormMethod", _manager, new ParameterDescriptor[0], new SearchCommandDescriptor[0]), button, "Clear");
                }
                else if (!chkClear.Checked && _clear != null)
                    RemoveCommand(host, _clear);
            }
            catch (Exception ex)
            {
                // The dialog stays open, and changes applied before the failure stay applied.
                MessageBox.Show(this, ex.Message, Text);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// A search parameter named like a criteria field (e.g. "name" and Name) takes its value
        /// from that field's box; the others keep the defaults the method's signature gave them.
        /// </summary>
        private void BindParametersToFields(SearchCommandDescriptor search)
        {
            foreach (MethodInfo method in _manager.PersistenceObject.GetMethods())
            {
                ParameterInfo[] infos = method.GetParameters();
                // Only the first public method whose name equals PrimaryTarget and whose parameter
                // count matches the descriptors is used; the method returns after it.
                if (method.Name != search.PrimaryTarget || infos.Length != search.ParameterDescriptors.Count)
                    continue;
                for (int i = 0; i < infos.Length; i++)
                {
                    ParameterDescriptor pd = search.ParameterDescriptors[i];
                    foreach (FieldDescriptor fd in _manager.FieldDescriptors)
                    {
                        // Only hard-coded parameters are switched, and names compare without
                        // regard to case. Once switched, a parameter stops matching, so the first
                        // matching field wins.
                        if (pd.ParameterType == ParameterType.eHardCoded && string.Equals(fd.Field, infos[i].Name, StringComparison.OrdinalIgnoreCase))
                        {
                            pd.ParameterType = ParameterType.eFromControl;
                            pd.Control = fd.Control;
                            // The value now comes from the control, so the old hard-coded value is
                            // cleared.
                            pd.ParameterValue = null;
                        }
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Creates the text box and label through the designer host, so both are sited and named
        /// from NameOfControl, then registers a FieldDescriptor for the text box.
        /// </summary>
        private void AddField(IDesignerHost host, Control parent, string field)
        {
            Point labelAt, controlAt;
            Common.GetControlPosition(parent, out labelAt, out controlAt);

            TextBox text = (TextBox)host.CreateComponent(typeof(TextBox), Common.NameOfControl(field, typeof(TextBox), _manager));
            text.Location = controlAt;
            parent.Controls.Add(text);
            Label label = (Label)host.CreateComponent(typeof(Label), Common.NameOfControl(field, typeof(Label), _manager));
            label.Location = labelAt;
            label.Text = field + " :";
            parent.Controls.Add(label);

            FieldDescriptor fd = new FieldDescriptor(text, field);
            fd.ControlName = text.Name;
            fd.ControlType = typeof(TextBox);
            _manager.FieldDescriptors.Add(fd);
        }

        private void RemoveField(IDesignerHost host, FieldDescriptor fd)
        {
            // The descriptor is removed first; its control is destroyed only when it is sited in
            // the designer.
            _manager.FieldDescriptors.Remove(fd);
            if (fd.Control != null && fd.Control.Site != null)
                host.DestroyComponent(fd.Control);
        }

        private void RemoveCommand(IDesignerHost host, SearchCommandDescriptor command)
        {
            // Same order as RemoveField: the descriptor goes, then its sited button is destroyed.
            _manager.CommandDescriptors.Remove(command);
            if (command.Control != null && command.Control.Site != null)
                host.DestroyComponent(command.Control);
        }

        private Button AddButton(IDesignerHost host, Control parent, string text)
        {
            Point at;
            // The position comes from GetCommandPosition for the parent, and the name from
            // NameOfControl.
            Common.GetCommandPosition(parent, out at);
            Button button = (Button)host.CreateComponent(typeof(Button), Common.NameOfControl(text, typeof(Button), _manager));
            button.Location = at;
            button.Text = text;
            parent.Controls.Add(button);
            return button;
        }

        private void AddCommand(SearchCommandDescriptor command, Button button, string text)
        {
            // ControlName repeats the designer-assigned button name, and the descriptor is
            // registered only after the button exists.
            command.DisplayName = text;
            command.ControlName = button.Name;
            command.ControlType = typeof(Button);
            _manager.CommandDescriptors.Add(command);
        }

        private void OnHelpClicked(object sender, CancelEventArgs e)
        {
            // Opens the "Search" help topic when the caption bar's Help button is clicked.
            ShowHelp("Search");
        }
    }
}
