/*
 * Lets the user map properties of a domain type to read-only controls on the form being designed,
 * and define command buttons or link labels for that form, all stored as descriptors on a
 * ReadOnlyFormManager. The constructor shows the current domain and persistence types, fills the
 * property tree and loads existing descriptors into the Fields and Commands grids. Grid edits
 * change only the descriptors, tagging them with MarkAdded or MarkDeleted. Apply and OK then run
 * CreateFields and CreateCommands, which drop deleted descriptors and create designer components
 * for added ones through the IDesignerHost. The _bLoading flag keeps the CellValueChanged handlers
 * quiet while rows are added in code.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Utility;
using TierDeveloper.Windows.Forms.Validators;
using TierDeveloper.Windows.Forms.Designer;
using System.ComponentModel.Design;
using TierDeveloper.Windows.Forms.Dialogs;
using System.Collections.Generic;

#region TierDeveloper.Windows.Forms.ReadOnlyForms
namespace TierDeveloper.Windows.Forms.ReadOnlyForms
{
    public partial class ReadOnlyFormConfiguration : BaseForm
    {

        /// <summary>
        /// Set when a field row is moved up or down. UpdateControls rewrites the order of
        /// BindingManager.FieldDescriptors to match the grid only while this is true. No code here
        /// resets it, so after the first move every later Apply or OK reorders again.
        /// </summary>
        private bool _rowIndexChanged = false;
        /// <summary>
        /// Designer of the edited manager. It is the service provider that IDesignerHost is fetched
        /// from whenever controls or validators are created or destroyed.
        /// </summary>
        private ReadOnlyFormManagerDesigner _fbMgrDesigner;
        /// <summary>
        /// Manager being configured. Its FieldDescriptors and CommandDescriptors collections,
        /// domain and persistence types, and ParentControl form are read and changed directly by
        /// this dialog.
        /// </summary>
        private ReadOnlyFormManager _fbMgr;
        /// <summary>
        /// Set by row moves and by editing a command label. OK and Apply call UpdateControls only
        /// when it is set, so other edits do not touch existing command texts or field order.
        /// </summary>
        private bool _controlChanged = false;
        /// <summary>
        /// Becomes true once Apply has created components. Cancel then returns OK instead of
        /// Cancel, because the applied changes already exist in the designer.
        /// </summary>
        private bool _applied = false;
        /// <summary>
        /// True from construction until FillExistingBinding finishes, and also set briefly around
        /// each programmatic Rows.Add. Both CellValueChanged handlers return early while it is set,
        /// so rows built in code do not run edit logic.
        /// </summary>
        private bool _bLoading = true;

        //Contructors
        public ReadOnlyFormConfiguration(ReadOnlyFormManager pMgr, ReadOnlyFormManagerDesigner pMgrDesigner)
            : base("FormManager\\ReadOnlyFormConfiguration")
        {
            // A failure during layout or the first fill only shows a message. Construction still
            // goes on to load the bindings and the combo lists.
            try
            {
                InitializeComponent();

                // The properties must be assigned before FillControls, because FillControls and
                // InitializeNode read the domain type through BindingManager.
                this.FieldDesigner = pMgrDesigner;
                this.BindingManager = pMgr;
                FillControls(pMgr);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Runs outside the try and handles its own errors. It also clears _bLoading, so it has
            // to finish before the user can edit any cell.
            FillExistingBinding();
            // Fills the combo columns after the grids hold their rows. Setting items earlier would
            // have no rows to match.
            InitializeControlComboBox();
            CenterToParent();
        }
        /// <summary>
        /// Window parameters come from the base class, with the 0x200 bit added to the class style.
        /// All other style bits are left as they were.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= 0x200;
                return cp;
            }
        }
        //Load Binding Information from Field Manager.
        private void FillExistingBinding()
        {
            // Rebuilds both grids from the manager's saved descriptors and drops any descriptor
            // whose control no longer exists on the parent form.
            try
            {
                // Loops over a copy, because descriptors are removed from the live collection
                // inside the loop. Removing during a direct enumeration would throw.
                ArrayList list = new ArrayList(BindingManager.FieldDescriptors);
                foreach (FieldDescriptor val in list)
                {
                    // Components derived from FormManager are not Controls on the form, so they
                    // are kept without the name lookup that ordinary controls need.
                    if (val.Control.GetType().BaseType == typeof(FormManager))
                    {
                        AddField(val);
                    }
                    else if (Common.GetFormControl(BindingManager.ParentControl, ((Control)
                                    (val.Control)).Name) == null)
                    {
                        // The bound control was deleted from the form, so its descriptor is
                        // dropped and gets no grid row.
                        BindingManager.FieldDescriptors.Remove(val);
                    }
                    else
                    {
                        AddField(val);
                    }
                }
                // Commands get the same pruning against the parent form, again over a copy of the
                // collection.
                ArrayList cmdlist = new ArrayList(BindingManager.CommandDescriptors);
                foreach (ReadOnlyCommandDescriptor val in cmdlist)
                {
                    if (Common.GetFormControl(BindingManager.ParentControl, ((Control)
                                    (val.Control)).Name) == null)
                    {
                        BindingManager.CommandDescriptors.Remove(val);
                    }
                    else
                    {
                        // Each surviving command becomes a grid row through the overload that
                        // reads its text and type back from the control.
                        AddCommand(val, 2);
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Reached even after an exception, so the grid handlers become active whether or not
            // loading succeeded.
            _bLoading = false;
        }
        /// <summary>
        /// Initializing The TreeView node with properties 
        /// and their relevent image index.
        /// </summary>
        private void InitializeNode()
        {
            // Fills the property tree with one node per public property of the domain type,
            // choosing an icon from the designer's image list by the property type.
            try
            {

                // Clearing first lets the Show All checkbox call this again without doubling the
                // nodes.
                tvFields.Nodes.Clear();
                Type tmpType = BindingManager.DomainObject;
                // TypeDescriptor is not used here. GetProperties returns the public instance and
                // static properties that reflection sees.
                PropertyInfo[] props = tmpType.GetProperties();
                foreach (PropertyInfo pi in props)
                {
                    TreeNode node = new TreeNode(pi.Name);
                    Type piType;
                    // Nullable<T> is unwrapped so that, for example, a bool? property gets the
                    // same checkbox icon as bool.
                    if (pi.PropertyType.IsGenericType && pi.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        piType = Nullable.GetUnderlyingType(pi.PropertyType);
                    else
                        piType = pi.PropertyType;
                    // The indices follow the image keys set in the designer: 1 checkbox, 3 photo,
                    // 2 date/time, 5 list source, 4 detail source, 0 text. The tests run in order,
                    // so a binding list gets 5 even when its type also comes from the domain
                    // assembly.
                    if (piType == typeof(bool))
                    { node.ImageIndex = 1; node.SelectedImageIndex = 1; }
                    else if (piType == typeof(byte[]))
                    { node.ImageIndex = 3; node.SelectedImageIndex = 3; }
                    else if (piType == typeof(DateTime))
                    { node.ImageIndex = 2; node.SelectedImageIndex = 2; }
                    else if (Common.IsGenericBindingList(piType))
                    { node.ImageIndex = 5; node.SelectedImageIndex = 5; }
                    else if (BindingManager.DomainObject.Assembly.GetType(piType.ToString()) != null)
                    { node.ImageIndex = 4; node.SelectedImageIndex = 4; }
                    else
                    { node.ImageIndex = 0; node.SelectedImageIndex = 0; }
                    // Show All lists every property. Otherwise the names IsNew, Dirty, Item and
                    // Fields are left out of the tree.
                    if (chkShowAll.Checked)
                    {
                        tvFields.Nodes.Add(node);
                    }
                    else
                    {
                        if ((pi.Name != "IsNew") && (pi.Name != "Dirty") && (pi.Name != "Item")
                                        && (pi.Name != "Fields"))
                        {
                            tvFields.Nodes.Add(node);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Commits field edits in two passes over the manager's collection. Marked-deleted
        /// descriptors are removed first, then controls are created for marked-added ones.
        /// </summary>
        private void CreateFields()
        {
            // The host is fetched once and passed to every AddFieldControl call. Those calls
            // create components through it.
            IDesignerHost host =
                            (IDesignerHost)FieldDesigner.GetService(typeof(IDesignerHost));
            try
            {
                // Walks backwards so that removing index i does not shift the descriptors still to
                // be visited. With three descriptors where index 1 is deleted, index 2 is seen
                // first, then 1 is removed, then 0.
                for (int i = BindingManager.FieldDescriptors.Count - 1; i >= 0; i--)
                {
                    FieldDescriptor fd = BindingManager.FieldDescriptors[i];
                    if (fd.MarkDeleted)
                    {
                        RemoveFieldDescriptor(fd);
                    }
                }
                // AddFieldControl clears MarkAdded on success, so a later Apply or OK does not
                // create the same controls again.
                using (IEnumerator<FieldDescriptor> enumerator = BindingManager.FieldDescriptors.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        FieldDescriptor fd = enumerator.Current;
                        if (fd.MarkAdded)
                        {
                            AddFieldControl(fd, host);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same two-pass commit for commands. Deleted descriptors are dropped, then a control is
        /// created for each one still marked as added.
        /// </summary>
        private void CreateCommands()
        {
            try
            {
                // Backward index walk for the same reason as for fields: removal does not disturb
                // the indices not yet visited.
                for (int i = BindingManager.CommandDescriptors.Count - 1; i >= 0; i--)
                {
                    ReadOnlyCommandDescriptor cd =
                                    (ReadOnlyCommandDescriptor)BindingManager.CommandDescriptors[i];
                    if (cd.MarkDeleted)
                    {
                        BindingManager.CommandDescriptors.Remove(cd);
                    }
                }
                // The collection is only read during this enumeration. AddCommandControl changes
                // descriptor properties, not membership.
                IEnumerator enumerator =
                            BindingManager.CommandDescriptors.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    ReadOnlyCommandDescriptor cd =
                                    (ReadOnlyCommandDescriptor)enumerator.Current;
                    if (cd.MarkAdded)
                    {
                        AddCommandControl(cd);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        //To Create Control.
        private void AddFieldControl(FieldDescriptor fDesc, IDesignerHost pHost)
        {
            // Creates the designer components for one descriptor: either a form-manager component,
            // or a control together with its caption label on the parent form.
            try
            {
                // The control name comes from Common.NameOfControl, using the field, the chosen
                // control type and the manager.
                fDesc.ControlName = Common.NameOfControl(fDesc.Field, fDesc.ControlType, BindingManager);
                // Form-manager types need their own set-up and get no caption label. MarkAdded is
                // cleared here because the helper methods do not always clear it.
                if (fDesc.ControlType == typeof(ListFormManager))
                {
                    SetListFormManagerProperties(fDesc, pHost, fDesc.Field);
                    fDesc.MarkAdded = false;
                    return;
                }

                if (fDesc.ControlType == typeof(EditFormManager))
                {
                    SetEditFormManagerProperties(fDesc, pHost, fDesc.Field);
                    fDesc.MarkAdded = false;
                    return;
                }
                // Common.GetControlPosition returns a point for the caption label and one for the
                // control on the parent form.
                Point controlPoint;
                Point labelPoint;
                Common.GetControlPosition(BindingManager.ParentControl, out labelPoint, out controlPoint);
                // The host creates the component and sites it in the design container under
                // ControlName. The control is then placed and added to the form's Controls.
                Control ctl = (Control)pHost.CreateComponent(fDesc.ControlType, fDesc.ControlName);
                ctl.Location = controlPoint;
                ctl.BringToFront();
                fDesc.Control = ctl;
                // Read-only values shown in a Label get a single-line border so they look like a
                // field.
                if (fDesc.ControlType == typeof(Label))
                    ((Label)ctl).BorderStyle = BorderStyle.FixedSingle;
                // If an exception is thrown before this point, the descriptor stays marked as
                // added and the next Apply tries again.
                fDesc.MarkAdded = false;
                BindingManager.ParentControl.Controls.Add(ctl);
                // The caption label's name is built from the field with the Label type and
                // prefixed with "lbl".
                string lblName = Common.NameOfControl(fDesc.Field, typeof(Label), BindingManager);
                Control label = (Control)pHost.CreateComponent(typeof(Label), "lbl" + lblName);
                label.Name = "lbl" + lblName;
                label.Location = labelPoint;
                label.BringToFront();
                // The caption is the display name followed by " :". For example, a DisplayName of
                // "Price" gives "Price :".
                label.Text = fDesc.DisplayName + " :";
                BindingManager.ParentControl.Controls.Add(label);

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Creates an EditFormManager for a property whose type is a nested object or a binding
        /// list of objects. For each supported property of that type it adds a child descriptor and
        /// creates its control and label on the same parent form.
        /// </summary>
        private void SetEditFormManagerProperties(FieldDescriptor fDesc, IDesignerHost pHost, string validName)
        {
            string dataGridName = Common.NameOfControl(fDesc.DisplayName, typeof(DataGridView), BindingManager);
            EditFormManager editMgr = (EditFormManager)pHost.CreateComponent(fDesc.ControlType, fDesc.ControlName);
            // The property is looked up on the outer domain type. Its type decides what the edit
            // manager works on.
            PropertyDescriptor pDesc = GetPropertyDescriptor(fDesc.Field);
            if (Common.IsGenericBindingList(pDesc.PropertyType))
            {
                // For a generic binding list the element type is used, so a BindingList<Order>
                // property makes Order the manager's domain object.
                Type[] type = pDesc.PropertyType.GetGenericArguments();
                editMgr.DomainObject = type[0];
            }
            else
            {
                editMgr.DomainObject = pDesc.PropertyType;
            }

            PropertyInfo[] props = editMgr.DomainObject.GetProperties();

            foreach (PropertyInfo Prop in props)
            {
                // The same four names hidden in the property tree are skipped here.
                if ((Prop.Name != "IsNew") && (Prop.Name != "Dirty") && (Prop.Name != "Item") && (Prop.Name != "Fields"))
                {
                    FieldDescriptor FDesc = new FieldDescriptor();
                    FDesc.DisplayName = Prop.Name;
                    FDesc.Field = Prop.Name;
                    FDesc.MarkAdded = true;

                    // The switch uses the full type name without unwrapping Nullable. Boolean gets
                    // a CheckBox, DateTime a DateTimePicker, and String or Int32 a TextBox. byte[]
                    // and every other type, including nullable types, hit continue and get no
                    // descriptor.
                    switch (Prop.PropertyType.ToString())
                    {
                        case "System.Boolean":
                            {
                                FDesc.ControlType = typeof(CheckBox);
                                break;
                            }
                        case "System.DateTime":
                            {
                                FDesc.ControlType = typeof(DateTimePicker);
                                break;
                            }
                        case "System.String":
                        case "System.Int32":
                            {
                                FDesc.ControlType = typeof(TextBox);
                                break;
                            }
                        case "System.Byte[]":
                            {
                                continue;
                            }
                        default:
                            {
                                continue;
                            }
                    }
                    // The child control and its caption are created at once through the recursive
                    // call. The child descriptor is stored in the edit manager's own collection,
                    // not in BindingManager's.
                    AddFieldControl(FDesc, pHost);
                    editMgr.FieldDescriptors.Add(FDesc);
                }
            }
            // The outer descriptor now refers to the edit manager component in place of a visual
            // control.
            fDesc.ControlType = typeof(EditFormManager);
            fDesc.Control = editMgr;
            fDesc.MarkAdded = false;

        }
        /// <summary>
        /// Creates a ListFormManager and a DataGridView on the parent form. For a binding-list
        /// property, it adds one text column and one child descriptor per property of the element
        /// type.
        /// </summary>
        private void SetListFormManagerProperties(FieldDescriptor fDesc, IDesignerHost pHost, string validName)
        {
            int count = 1;
            string dataGridName = Common.NameOfControl(fDesc.DisplayName, typeof(DataGridView), BindingManager);
            // Appends an increasing counter while the name is already taken. If name N is in use,
            // N1 is tried, then N2, and so on.
            while (Common.GetUniqueControlName(BindingManager.ParentControl, dataGridName))
            {
                dataGridName = Common.NameOfControl(fDesc.DisplayName, typeof(DataGridView), BindingManager) + count++;
            }
            ListFormManager listMgr = (ListFormManager)pHost.CreateComponent(fDesc.ControlType, fDesc.ControlName);
            DataGridView dgView = (DataGridView)pHost.CreateComponent(typeof(DataGridView), dataGridName);
            PropertyDescriptor pDesc = (PropertyDescriptor)
                            GetPropertyDescriptor(fDesc.Field);
            Type type = pDesc.PropertyType;
            // Only a generic binding list yields columns. For any other property type the grid
            // stays empty and the manager's DomainObject is not set.
            if (Common.IsGenericBindingList(type))
            {
                Type[] list = type.GetGenericArguments();
                Type li = list[0];
                listMgr.DomainObject = li;

                PropertyInfo[] props = li.GetProperties();

                foreach (PropertyInfo Prop in props)
                {
                    // Unlike the edit manager, only three names are excluded here, so a property
                    // named Fields becomes a column.
                    if ((Prop.Name != "IsNew") && (Prop.Name != "Dirty") && (Prop.Name != "Item"))
                    {
                        FieldDescriptor FDesc = new FieldDescriptor();
                        FDesc.DisplayName = Prop.Name;
                        FDesc.Field = Prop.Name;
                        FDesc.MarkAdded = true;
                        FDesc.ControlType = typeof(DataGridViewTextBoxColumn);

                        // The column is stored on the descriptor and bound by DataPropertyName to
                        // the property of the same name. The header shows that name too.
                        DataGridViewColumn dgCol = new DataGridViewTextBoxColumn();
                        FDesc.GridCellControl = dgCol;
                        listMgr.FieldDescriptors.Add(FDesc);
                        dgCol.DataPropertyName = FDesc.DisplayName;
                        dgCol.HeaderText = FDesc.DisplayName;
                        dgView.Columns.Add(dgCol);
                    }
                }
            }
            // The grid is the visible part and goes into the form's Controls. The list manager is
            // only linked to it through TargetGrid.
            listMgr.TargetGrid = dgView;
            BindingManager.ParentControl.Controls.Add(dgView);
            fDesc.Control = listMgr;
        }

        /// <summary>
        /// Creates the Button or LinkLabel for a newly added command and places it where
        /// Common.GetCommandPosition says.
        /// </summary>
        private void AddCommandControl(ReadOnlyCommandDescriptor pCDs)
        {
            IDesignerHost host =
                            (IDesignerHost)FieldDesigner.GetService(typeof(IDesignerHost));
            try
            {

                Point controlPoint;
                int count = 1;
                // The name is "cmd" plus the display name, with a counter added while the name is
                // taken. A command shown as "command0" becomes "cmdcommand0", or "cmdcommand01" if
                // that name is already used.
                string controlName = "cmd" + pCDs.DisplayName;
                while (Common.GetUniqueControlName(BindingManager.ParentControl, controlName))
                {
                    controlName = "cmd" + pCDs.DisplayName + count++;
                }
                pCDs.ControlName = controlName;
                // ControlType comes from the grid's Control Type column, so the type picked there
                // decides which component the host creates.
                Control ctl = (Control)host.CreateComponent(pCDs.ControlType, pCDs.ControlName);
                Common.GetCommandPosition(BindingManager.ParentControl, out controlPoint);
                ctl.Location = controlPoint;
                ctl.BringToFront();
                pCDs.Control = ctl;
                pCDs.MarkAdded = false;
                ctl.Text = pCDs.DisplayName;
                BindingManager.ParentControl.Controls.Add(ctl);
                // Repaints the parent so the new control shows in the designer at once.
                BindingManager.ParentControl.Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //Initialialize Control Combo
        private void InitializeControlComboBox()
        {
            // Rebuilds the control-name and target combo columns from the parent form's current
            // controls and components.
            try
            {
                // Both name columns start with "CreateNew" as their first item. It is the value
                // meaning that a new control will be generated.
                colName1.Items.Clear();
                colCmdName.Items.Clear();
                colName1.Items.Add("CreateNew");
                colCmdName.Items.Add("CreateNew");
                // Common.ComboBoxFillControls is called with false for field controls and with
                // true for command controls.
                Common.ComboBoxFillControls(colName1, BindingManager.ParentControl, false);
                // Components that are ReadOnlyFormManager, EditFormManager or ListFormManager are
                // added by site name. The exact type is compared, so subclasses are not listed.
                ComponentCollection comp = BindingManager.ParentControl.Container.Components;
                int count = comp.Count;
                for (int i = 0; i < count; i++)
                {
                    // A component that throws, for example one with no Site, is skipped without
                    // stopping the loop.
                    try
                    {
                        Component Cmp = (Component)comp[i];
                        if (Cmp.GetType() == typeof(ReadOnlyFormManager)
                                        || Cmp.GetType() == typeof(EditFormManager)
                                        || Cmp.GetType() == typeof(ListFormManager))
                        {
                            colName1.Items.Add(Cmp.Site.Name);
                        }
                    }
                    catch { }
                }
                Common.ComboBoxFillControls(colCmdName, BindingManager.ParentControl, true);
                // The target list replaces the items set in the designer. It holds the persistence
                // type's name when there is one, then "Form" and "Clear Form Command".
                // dgCommands_CellValueChanged compares against these exact strings.
                colCmdTarget.Items.Clear();
                if (BindingManager.PersistenceObject != null)
                {
                    colCmdTarget.Items.Add(BindingManager.PersistenceObject.Name);
                }
                colCmdTarget.Items.Add("Form");
                colCmdTarget.Items.Add("Clear Form Command");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        // Filling Controls from form manager.
        private void FillControls(ReadOnlyFormManager pMgr)
        {
            // Shows the type names and namespaces of the domain and persistence objects. Either
            // pair stays empty when its type is not set.
            string DomainObject = "";
            string DmNamspace = "";
            string PesistObject = "";
            string PsNamspace = "";
            if (pMgr.DomainObject != null)
            {
                // The property tree is rebuilt only when a domain type exists, since
                // InitializeNode reflects over it.
                ObjectNamespaceSepration(pMgr.DomainObject.ToString(), out DomainObject, out DmNamspace);
                InitializeNode();
            }
            if (pMgr.PersistenceObject != null)
            {
                ObjectNamespaceSepration(pMgr.PersistenceObject.ToString(), out PesistObject, out PsNamspace);
            }
            txtDomainObject.Text = DomainObject;
            txtPersistObject.Text = PesistObject;
            lblDmNamespace.Text = DmNamspace;
            lblPrNamespace.Text = PsNamspace;
        }
        /// <summary>
        /// Finds the domain type's property by exact, case-sensitive name and returns null when
        /// there is no match.
        /// </summary>
        private PropertyDescriptor GetPropertyDescriptor(string sName)
        {
            try
            {

                Type tmpType = BindingManager.DomainObject;
                PropertyDescriptorCollection pdColl =
                                TypeDescriptor.GetProperties(tmpType);
                return pdColl.Find(sName, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return null;
        }
        //Private Funcations.
        //To create and add controls from namess it should also 
        //add the cell with values and its type and its 
        //name in grid in collection
        private void AddField(string szName)
        {
            // Adds a grid row and a new, marked-added descriptor for one domain property. The
            // control is created later by CreateFields.
            try
            {
                FieldDescriptor FDesc = new FieldDescriptor();
                PropertyDescriptor pDesc = GetPropertyDescriptor(szName);
                // A name with no matching property only shows a message. No row and no descriptor
                // are added.
                if (pDesc == null)
                {
                    MessageBox.Show("Given property type is not supported.");
                    return;
                }
                string CType = "";
                Type tyPropertyType = pDesc.PropertyType;
                if (tyPropertyType.IsGenericType && tyPropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    tyPropertyType = Nullable.GetUnderlyingType(tyPropertyType);
                // After unwrapping Nullable, byte[] maps to a PictureBox and every other type to a
                // Label. So byte[] and int? map to PictureBox and Label.
                switch (tyPropertyType.ToString())
                {
                    case "System.Byte[]":
                        CType = "PictureBox";
                        FDesc.ControlType = typeof(PictureBox);
                        break;
                    default:
                        CType = "Label";
                        FDesc.ControlType = typeof(Label);
                        break;
                }
                // The row order is Property, Type, Control Type, Control Name; the grid has no
                // validator column, so no "None" (Mono refuses values beyond the columns).
                string[] szRow =
                        {
                                pDesc.Name,
                                pDesc.PropertyType.ToString(),
                                CType, "CreateNew"
                        };

                // Mono raises CellValueChanged while Rows.Add fills the new row; the handlers skip it.
                bool loading = _bLoading;
                // The previous value is saved and restored, so this works both during the initial
                // load and for later user adds.
                _bLoading = true;
                dgFields.Rows.Add(szRow);
                _bLoading = loading;
                // Scrolls to the new row and selects it. The Tag holds the descriptor, which the
                // grid handlers read through SelectedRows[0].Tag.
                dgFields.FirstDisplayedScrollingRowIndex = dgFields.RowCount - 1;
                dgFields.Rows[dgFields.RowCount - 1].Selected = true;
                dgFields.Rows[dgFields.RowCount - 1].Tag = FDesc;
                // Display name and field both take the property name. Adding a property that is
                // already mapped creates a second row and a second descriptor.
                FDesc.DisplayName = szName;
                FDesc.Field = szName;
                FDesc.MarkAdded = true;
                BindingManager.FieldDescriptors.Add(FDesc);
                // A row was just added, so the count is always above zero here and the move and
                // remove buttons end up enabled.
                if (dgFields.Rows.Count > 0)
                {
                    btnFldRemove.Enabled = btnFldDown.Enabled = btnFldUp.Enabled = true;
                }
                else
                {
                    btnFldRemove.Enabled = btnFldDown.Enabled = btnFldUp.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Adds a grid row for a descriptor that already has a control, showing the control's type
        /// name and its name.
        /// </summary>
        private void AddField(FieldDescriptor pFDs)
        {
            string szValue, ctlName, validatorName;
            PropertyDescriptor pDesc = GetPropertyDescriptor
                            (pFDs.Field);

            // Form managers are named by their site. Other controls use Control.Name, and
            // "CreateNew" is shown when the name is null.
            if (pFDs.Control.GetType().BaseType == typeof(FormManager))
            {
                ctlName = pFDs.Control.Site.Name;
            }
            else if (((Control)(pFDs.Control)).Name != null)
            {
                ctlName = ((Control)(pFDs.Control)).Name.ToString();
            }
            else
            {
                ctlName = "CreateNew";
            }
            if (pFDs.Control.GetType().Name != null)
            {
                szValue = pFDs.Control.GetType().Name.ToString();
                if (szValue == "ListFormManager")
                {
                    szValue = "ListFormManager";
                }
                else
                    if (szValue == "EditFormManager")
                    {
                        szValue = "EditFormManager";
                    }
            }
            else
            {
                szValue = "TextBox"; pFDs.ControlType = typeof(TextBox);
            }
            // Takes the text between the last '.' and the first ']' of the validator's string. For
            // "a [b.c]", '.' is at 4 and ']' at 6, so pos1 is 2 and Substring(5, 1) gives "c".
            if (pFDs.Validator != null)
            {
                validatorName = pFDs.Validator.ToString();
                int pos1 = validatorName.IndexOf(']') - validatorName.LastIndexOf('.');
                validatorName = validatorName.
                                Substring(validatorName.LastIndexOf('.') + 1, pos1 - 1);
            }
            else
            {
                validatorName = "None";
            }
            object[] selRow = { pDesc.Name, pDesc.PropertyType.ToString()
                                , szValue, ctlName }; // four columns: Mono refuses values beyond them
            bool loading = _bLoading;
            _bLoading = true;
            dgFields.Rows.Add(selRow);
            _bLoading = loading;
            // The control type is locked because the row is bound to an existing control whose
            // type cannot change.
            dgFields.Rows[dgFields.Rows.Count - 1].Cells[2].ReadOnly = true;
            dgFields.Rows[dgFields.Rows.Count - 1].Tag = pFDs;
            // Cleared so that CreateFields does not generate a second control for a field that
            // already has one.
            pFDs.MarkAdded = false;

        }

        /// <summary>
        /// Adds a grid row for a command loaded from the manager. Form and Clear Form targets are
        /// shown by their names, and other targets as the persistence object's name when one is set.
        /// </summary>
        private void AddCommand(ReadOnlyCommandDescriptor pCDs, int szNoOfParam)
        {
            // Form and ClearForm targets are named directly. Any other target type shows the
            // persistence type's name, or an empty cell when none is set.
            string szTarget;
            if (pCDs.TargetType == eTargetType.Form)
            {
                szTarget = "Form";
            }
            else if (pCDs.TargetType == eTargetType.ClearForm)
            {
                szTarget = "Clear Form Command";
            }
            else if (BindingManager.PersistenceObject != null)
            {
                szTarget = BindingManager.PersistenceObject.Name;
            }
            else
            {
                szTarget = null;
            }
            // object with command information
            pCDs.DisplayName = ((Control)(pCDs.Control)).Text;
            pCDs.ControlType = pCDs.Control.GetType();
            string[] szRow =
                        {
                            ((Control)pCDs.Control).Name.ToString(),
                            ((Control)pCDs.Control).Text.ToString(),
                            ((Control)(pCDs.Control)).GetType().Name.ToString(),
                            szTarget
                        };
            bool loading = _bLoading;
            _bLoading = true;
            dgCommands.Rows.Add(szRow);
            _bLoading = loading;

            // Columns 4 and 5 are button cells for the property editor and the dependent-commands
            // dialog, so they get tooltips instead of text.
            if (dgCommands.Rows.Count > 0)
            {
                dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[4].ToolTipText = "Property Editor";
                dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[5].ToolTipText = "Dependent Commands";

            }
            // make the command target read only
            dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[2].ReadOnly = true;
        }
        /// <summary>
        /// Adds a new command row and a descriptor marked as added, with a Button control type and
        /// a default name.
        /// </summary>
        private void AddCommand()
        {
            try
            {
                string cmdname = "command";
                string szName,szTarget;
                // The default name is "command" followed by the current descriptor count. With two
                // commands already present the new one is "command2".
                szName = cmdname + BindingManager.CommandDescriptors.Count.ToString();
                // The target defaults to "Form" and switches to the persistence type's name
                // whenever a persistence type is set.
                szTarget = "Form";
                if (BindingManager.PersistenceObject != null)
                {
                    szTarget = BindingManager.PersistenceObject.Name;
                }
                // Six cells fill the six columns: control name, label, type, target, and two empty
                // button cells.
                string[] szRow =
                                {
                                    "CreateNew", szName,"Button",szTarget,"",""
                                };
                bool loading = _bLoading;
                _bLoading = true;
                dgCommands.Rows.Add(szRow);
                _bLoading = loading;

                if (this.dgCommands.Rows.Count > 0)
                {
                    this.dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[4].ToolTipText = "Property Editor";
                    this.dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[5].ToolTipText = "Dependent Commands";

                }
                ReadOnlyCommandDescriptor CDescriptor;
                // insert the empty command descriptor
                // and add default name
                CDescriptor = new ReadOnlyCommandDescriptor(BindingManager);
                CDescriptor.ControlName = "CreateNew";
                CDescriptor.DisplayName = szName;
                // Any target other than "Form" means a persistence method here.
                if (szTarget == "Form")
                {
                    CDescriptor.TargetType = eTargetType.Form;
                }
                else
                {
                    CDescriptor.TargetType = eTargetType.PersistenceMethod;
                }
                CDescriptor.ControlType = typeof(Button);
                CDescriptor.PrimaryTarget = "";
                // Marked as added so CreateCommands creates the button, named from DisplayName, on
                // Apply or OK.
                CDescriptor.MarkAdded = true;
                BindingManager.CommandDescriptors.Add(CDescriptor);

                dgCommands.FirstDisplayedScrollingRowIndex = dgCommands.RowCount - 1;
                dgCommands.Rows[dgCommands.RowCount - 1].Selected = true;
                if (dgFields.Rows.Count > 0)
                {
                    btnCmdRemove.Enabled = true;
                }
                else
                {
                    btnCmdRemove.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Removes the current command right away from both the grid and the collection, instead of
        /// marking it deleted.
        /// </summary>
        private void RemoveCommand()
        {
            try
            {
                ReadOnlyCommandDescriptor CDescriptor =
                                (ReadOnlyCommandDescriptor)Common.GetComandDescriptorAtIndex
                                (dgCommands.CurrentCell.RowIndex, BindingManager.CommandDescriptors);
                dgCommands.Rows.Remove(dgCommands.SelectedRows[0]);
                BindingManager.CommandDescriptors.Remove(CDescriptor);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Maps the current cell's row index to a descriptor through
        /// Common.GetComandDescriptorAtIndex.
        /// </summary>
        private CommandDescriptor GetCommandDescriptor()
        {
            return Common.GetComandDescriptorAtIndex(dgCommands.CurrentCell.RowIndex,
                            BindingManager.CommandDescriptors);
        }
        // Removing field descriptor.
        private void RemoveFieldDescriptor(string sName)
        {
            BindingManager.FieldDescriptors.Remove(sName);
        }

        private void RemoveFieldDescriptor(FieldDescriptor fDesc)
        {
            // Drops the descriptor from the manager at once. CreateFields uses it for
            // marked-deleted fields.
            BindingManager.FieldDescriptors.Remove(fDesc);
        }

        //Getting Property Descriptor Pointer.
        private FieldDescriptor GetFieldDescriptor(string p)
        {
            // Linear search for the first descriptor whose property name equals p. Returns null
            // when none matches.
            foreach (FieldDescriptor FDesc in BindingManager.FieldDescriptors)
            {
                PropertyDescriptor pDesc = GetPropertyDescriptor(FDesc.Field);
                if (pDesc.Name == p)
                {
                    return FDesc;
                }
            }
            return null;

        }
        //Getting Coresponding Control Type.
        private Type GetControlType(string szName)
        {
            // Maps a control-type name from a grid cell to its Type. Any other string, such as
            // "ReadOnlyFormManager", gives null.
            switch (szName)
            {
                case "TextBox":
                    return typeof(TextBox);
                case "ComboBox":
                    return typeof(ComboBox);
                case "Label":
                    return typeof(Label);
                case "LinkLabel":
                    return typeof(LinkLabel);
                case "Button":
                    return typeof(Button);
                case "CheckBox":
                    return typeof(CheckBox);
                case "DateTimePicker":
                    return typeof(DateTimePicker);
                case "PictureBox":
                    return typeof(PictureBox);
                case "ListFormManager":
                    return typeof(ListFormManager);
                case "EditFormManager":
                    return typeof(EditFormManager);

            }
            return null;
        }
        //seprating Namespace.
        private void ObjectNamespaceSepration(string szFullName, out string szObjectName, out string szNamespace)
        {
            // Splits at the last dot, so "Shop.Model.Order" gives the object name "Order" and the
            // namespace "Shop.Model".
            szObjectName = szFullName.Substring(szFullName.LastIndexOf('.') + 1);
            szNamespace = szFullName.Substring(0, szFullName.LastIndexOf('.'));
        }
        // sets control to field descriptor relevent to control name.
        private void SetControlToField(string szName, ref FieldDescriptor fDs)
        {
            // Binds the descriptor to the existing form control or component with the given name,
            // so no new control is created for it.
            try
            {
                Component ctl = Common.GetFormControl(BindingManager.ParentControl, szName);
                fDs.Control = ctl;
                // Form-manager components are named by site, while ordinary controls use
                // Control.Name. Invalidate repaints the chosen control in the designer.
                if (ctl.GetType().BaseType == typeof(FormManager))
                {
                    fDs.ControlName = ctl.Site.Name;
                    fDs.ControlType = ctl.GetType();
                }
                else
                {
                    fDs.ControlName = ((Control)(ctl)).Name.ToString();
                    fDs.ControlType = ((Control)(ctl)).GetType();
                    ((Control)(ctl)).Invalidate();
                }
                fDs.MarkAdded = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        // updates combo cell.
        private void UpdateComboBox(ref FieldDescriptor fDs)
        {
            // Replaces the control-name combo of the selected row with one listing existing
            // controls of the chosen type, plus the form-manager components, with "CreateNew"
            // selected.
            DataGridViewComboBoxCell cbCell = (DataGridViewComboBoxCell)dgFields.SelectedRows[0].Cells[3];
            cbCell.Items.Clear();
            // Common.FillComboCell builds a fresh cell for the type named in column 2. The items
            // cleared just before belong to the old cell.
            cbCell = Common.FillComboCell(BindingManager.ParentControl, dgFields.SelectedRows[0].Cells[2].Value.ToString());
            ComponentCollection comp = BindingManager.ParentControl.Container.Components;
            int count = comp.Count;
            for (int i = 0; i < count; i++)
            {
                try
                {
                    Component Cmp = (Component)comp[i];
                    if (Cmp.GetType() == typeof(ReadOnlyFormManager)
                                    || Cmp.GetType() == typeof(EditFormManager)
                                    || Cmp.GetType() == typeof(ListFormManager))
                    {
                        cbCell.Items.Add(Cmp.Site.Name);
                    }
                }
                catch { }
            }
            cbCell.Items.Add("CreateNew");
            cbCell.Value = "CreateNew";
            // The new cell replaces the old one in the row. Since "CreateNew" is selected, the
            // descriptor is marked as added again.
            dgFields.SelectedRows[0].Cells[3] = cbCell;
            fDs.MarkAdded = true;

        }

        /// <summary>
        /// Replaces a field's validator. Any existing validator component is destroyed through the
        /// host, then a new one of the named type is created with a default error message.
        /// </summary>
        private void SetValidator(FieldDescriptor fDs)
        {
            IDesignerHost host =
                (IDesignerHost)FieldDesigner.GetService(typeof(IDesignerHost));
            string szValue = dgFields.SelectedRows[0].Cells[4].Value.ToString();
            if(fDs.Validator != null)
                host.DestroyComponent(fDs.Validator);
            fDs.Validator = null;
            // An unknown name leaves the field with no validator.
            switch (szValue)
            {
                case "DateRangeValidator":
                {
                    Component ctl = (Component)host.CreateComponent(typeof(DateRangeValidator));
                    fDs.Validator = (BaseValidator)ctl;
                    fDs.Validator.ErrorMessage = "Date is out of range.";
                    break;
                }
                case "DateValidator":
                {
                    Component ctl = (Component)host.CreateComponent(typeof(DateValidator));
                    fDs.Validator = (BaseValidator)ctl;
                    fDs.Validator.ErrorMessage = "Date is not Valid.";
                    break;
                }
                case "NumericValidator":
                {
                    Component ctl = (Component)host.CreateComponent(typeof(NumericValidator));
                    fDs.Validator = (BaseValidator)ctl;
                    fDs.Validator.ErrorMessage = "Invalid numeric vlaue.";
                    break;
                }
                case "NumericRangeValidator":
                {
                    Component ctl = (Component)host.CreateComponent(typeof(NumericRangeValidator));
                    fDs.Validator = (BaseValidator)ctl;
                    fDs.Validator.ErrorMessage = "Value is out of range.";
                    break;
                }
                case "RegularExpressionValidator":
                {
                    Component ctl =
                        (Component)host.CreateComponent(typeof(RegularExpressionValidator));
                    fDs.Validator = (BaseValidator)ctl;
                    fDs.Validator.ErrorMessage = "Invalid regular expression.";
                    break;
                }
                case "RequiredFieldValidator":
                {
                    Component ctl =
                        (Component)host.CreateComponent(typeof(RequiredFieldValidator));
                    fDs.Validator = (BaseValidator)ctl;
                    fDs.Validator.ErrorMessage = "Require field.";
                    break;
                }
                case "TextValidator":
                {
                    Component ctl = (Component)host.CreateComponent(typeof(TextValidator));
                    fDs.Validator = (BaseValidator)ctl;
                    fDs.Validator.ErrorMessage = "Invalid text value.";
                    break;
                }
                case "ListValidator":
                {
                    Component ctl = (Component)host.CreateComponent(typeof(ListValidator));
                    fDs.Validator = (BaseValidator)ctl;
                    fDs.Validator.ErrorMessage = "Invalide list.";
                    break;
                }
            }
            // The validator is attached only when the field already has a control. A field still
            // set to CreateNew gets no ControlToValidate here.
            if (fDs.Control != null && fDs.Validator != null)
            {
                fDs.Validator.ControlToValidate = fDs.Control;
            }
        }

        /// <summary>
        /// Moves the selected row by removing it and inserting it at pIndex. Moving row 1 down
        /// calls MoveRow(2): after the removal the old row 2 sits at 1, so inserting at 2 places
        /// the moved row just below it.
        /// </summary>
        private void MoveRow(int pIndex)
        {
            // Move row up or down based on FirstRow value
            DataGridViewRow row = new DataGridViewRow();
            row = dgFields.SelectedRows[0];
            dgFields.Rows.Remove(row);
            dgFields.Rows.Insert(pIndex, row);
            dgFields.CurrentCell.Selected = false;
            row.Selected = false;
            dgFields.Rows[pIndex].Selected = true;
            dgFields.Rows[pIndex].Cells[0].Selected = true;
        }

        //TargetProperty changed for the target
        private void SetTargetProperties(CommandDescriptor pCDs)
        {
            // Opens the property editor for a command's target. Form targets edit target form,
            // method and auto-populate. Persistence-method targets edit only the method. Other
            // target types do nothing.
            try
            {
                //If the property editing is on form control like save clear
                if (pCDs.TargetType == eTargetType.Form)
                {
                    FormTargetItem item = new FormTargetItem();
                    item.FormControl = BindingManager;
                    item.CommandDescriptor = pCDs;
                    item.ParameterDescriptors = pCDs.ParameterDescriptors;
                    // Targets.TargetList is filled with the project's forms before the editor
                    // opens.
                    Targets.TargetList = DTEManager.GetForms();
                    //Populate Target New Object Types
                    if (pCDs.TargetFormPersistence != null)
                    {
                        item.PersistenceObjectType = pCDs.TargetFormPersistence;
                    }
                    item.TargetMethod = pCDs.PrimaryMethodDefinition;
                    item.AutoPopulate = pCDs.AutoPopulate;
                    item.TargetName = pCDs.PrimaryTarget;
                    using (PropertyEditor Ptree = 
                        new PropertyEditor(item))
                    {
                        DialogResult res = Ptree.ShowDialog(this);
                        if (res == DialogResult.OK && item.TargetName != null)
                        {
                            // The descriptor changes only when the name, method or auto-populate
                            // flag differ from before. If OK is pressed with nothing changed, the
                            // descriptor stays as it was.
                            if (pCDs.PrimaryTarget != item.TargetName ||
                                pCDs.PrimaryMethodDefinition != item.TargetMethod ||
                                item.AutoPopulate != pCDs.AutoPopulate)
                            {
                                pCDs.TargetFormPersistence = item.PersistenceObjectType;
                                // On a method change, the definition is split into the descriptor
                                // by Common.SplitMethodDefinition. TargetMethod is copied from
                                // PrimaryTarget before PrimaryTarget takes the new name.
                                if (pCDs.PrimaryMethodDefinition != item.TargetMethod)
                                {
                                    pCDs.PrimaryMethodDefinition = item.TargetMethod;
                                    Common.SplitMethodDefinition(item.PersistenceObjectType,
                                          pCDs, false);
                                    pCDs.TargetMethod = pCDs.PrimaryTarget;
                                }
                                pCDs.PrimaryTarget = item.TargetName;
                                pCDs.AutoPopulate = item.AutoPopulate;
                            }
                        }
                    }
                }
                else if (pCDs.TargetType == eTargetType.PersistenceMethod)
                {
                    // For persistence methods the choices come from Common.GetMethods on the
                    // persistence and domain types.
                    TargetItemForListControl item =
                        new TargetItemForListControl();
                    item.FormControl = this.BindingManager;
                    item.CommandDescriptor = pCDs;
                    item.PrimaryMethodParameters = pCDs.ParameterDescriptors;

                    //Populate Target
                    Targets.TargetList = Common.GetMethods(BindingManager.PersistenceObject,
                                    BindingManager.DomainObject);
                    item.PrimaryMethod = pCDs.PrimaryMethodDefinition;

                    using (PropertyEditor Ptree =
                        new PropertyEditor(item))
                    {
                        DialogResult res = Ptree.ShowDialog(this);
                        // A null or unchanged method leaves the descriptor as it was.
                        if (res == DialogResult.OK &&
                            item.PrimaryMethod != null && pCDs.PrimaryMethodDefinition != item.PrimaryMethod)
                        {
                            pCDs.PrimaryMethodDefinition = item.PrimaryMethod;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // To Set Method Parameters in primary target.
        private void SetParametersConfiguration(ReadOnlyCommandDescriptor pCDs)
        {
            // Edits the method parameters of the selected command using the target and
            // control-name cells of its row.
            try
            {
                using (ParameterConfiguration pMethodPs =
                    new ParameterConfiguration(BindingManager.ParentControl))
                {
                    pMethodPs.SelectedObject = BindingManager.DomainObject;
                    pMethodPs.SelectedTarget = dgCommands.SelectedRows[0].Cells[3].Value.ToString();
                    pMethodPs.SelectedCommand = dgCommands.SelectedRows[0].Cells[0].Value.ToString();
                    pMethodPs.ParameterDescriptors = pCDs.ParameterDescriptors;
                    // For a persistence method only the part from the first space on is passed.
                    // "void Load(int id)" becomes " Load(int id)", leading space included.
                    if (pCDs.TargetType == eTargetType.PersistenceMethod)
                    {
                        pMethodPs.MethodDefinition = pCDs.PrimaryMethodDefinition.Substring(
                                        pCDs.PrimaryMethodDefinition.IndexOf(" "));
                    }
                    else
                    {
                        pMethodPs.MethodDefinition = pCDs.PrimaryTarget;
                    }
                    DialogResult Res = pMethodPs.ShowDialog(this);
                    if (Res == DialogResult.OK)
                    {
                        pCDs.ParameterDescriptors = pMethodPs.ParameterDescriptors;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // To Set Dependent Commands Configuration in primary target.
        private void SetDependentConfiguration(ReadOnlyCommandDescriptor pCDs)
        {
            // Edits the dependent commands, which are copied back only when the dialog returns OK.
            try
            {
                using (DependentsConfiguration pCmdSet =
                    new DependentsConfiguration(BindingManager.ParentControl,
                                    typeof(ReadOnlyCommandDescriptor), pCDs))
                {
                    pCmdSet.DependentCommandDescriptors = pCDs.DependentCommandDescriptors;
                    DialogResult res = pCmdSet.ShowDialog(this);
                    if (res == DialogResult.OK)
                    {
                        pCDs.DependentCommandDescriptors = pCmdSet.DependentCommandDescriptors;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // Updates all controls,propertyname and property positions.
        private void UpdateControls()
        {
            // Copies each command's DisplayName into its control's text. LinkLabel controls are
            // cast as LinkLabel and all others as Button.
            foreach (CommandDescriptor cDs
                in BindingManager.CommandDescriptors)
            {
                if (cDs.ControlType == typeof(LinkLabel))
                    ((LinkLabel)cDs.Control).Text = cDs.DisplayName;
                else ((Button)cDs.Control).Text = cDs.DisplayName;
            }
            // Reorders the field descriptors to follow the grid's row order. With rows [B, A] and
            // collection [A, B], row 0 finds B at index 1, so B is moved to 0, giving [B, A].
            if (_rowIndexChanged)
            {
                int nRow = -1;
                foreach (DataGridViewRow row in dgFields.Rows)
                {
                    FieldDescriptor FDec = GetFieldDescriptor(row.Cells[0].Value.ToString());
                    // nRow counts every row, including rows whose property has no descriptor, so
                    // positions line up with the grid rather than the collection.
                    nRow++;
                    if (FDec != null)
                    {
                        int nIndex = BindingManager.FieldDescriptors.IndexOf(FDec);
                        if (nIndex != nRow)
                        {
                            BindingManager.FieldDescriptors.Remove(FDec);
                            BindingManager.FieldDescriptors.Insert(nRow, FDec);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Runs after the constructor. A manager with no domain type gets the selection wizard
        /// first, and cancelling the wizard closes the dialog.
        /// </summary>
        private void EditFormManagerConfiguration_Load(object sender, EventArgs e)
        {

            if (BindingManager.DomainObject == null)
            {
                // The wizard finds types through the ITypeDiscoveryService of the manager's site.
                using (ObjectSelectionWizard wizard = new ObjectSelectionWizard((ITypeDiscoveryService)BindingManager.Site.GetService(typeof(ITypeDiscoveryService))))
                {
                    DialogResult result = wizard.ShowDialog(this);

                    if (result == DialogResult.OK)
                    {
                        BindingManager.DomainObject = wizard.SelectedDomainObject;
                        BindingManager.PersistenceObject = wizard.SelectedPersistentObject;
                        // Also calls FillControls, which fills the labels and the property tree
                        // now that a domain type exists.
                        RefreshCommandTargets();
                    }
                    else
                    {
                        this.btnCancel_Click(sender, e);
                    }
                }
            }

            if (dgFields.Rows.Count > 0)
            {
                btnFldRemove.Enabled = btnFldDown.Enabled = btnFldUp.Enabled = true;
            }
            else
            {
                btnFldRemove.Enabled = btnFldDown.Enabled = btnFldUp.Enabled = false;
            }
            if (dgCommands.Rows.Count > 0)
            {
                btnCmdRemove.Enabled = true;
            }
            else
            {
                btnCmdRemove.Enabled = false;
            }

            // Apply stays off until an edit enables it.
            this.btnFldApply.Enabled = false;

        }

        //If OK is pressed all controls and commands
        //will make actualy
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Commits fields and commands first, then enlarges the parent form when the next
            // command position would fall outside it.
            CreateFields();
            CreateCommands();

            Point p = new Point();
            Common.GetCommandPosition(BindingManager.ParentControl, out p);

            Size size = ((Form)(BindingManager.ParentControl)).Size;
            // A form 200 high with a command position Y of 250 fails 200 < 290, so it grows by 290
            // - 200 + 60 to 350. The new height is always Y + 100, and the new width is X + 90.
            if (size.Height < p.Y + 40)
            {
                size.Height += (p.Y + 40) - size.Height + 60;
            }
            if (size.Width < p.X + 50)
            {
                size.Width += (p.X + 50) - size.Width + 40;
            }
            ((Form)(BindingManager.ParentControl)).Size = size;

            // Texts and field order are rewritten only when labels or row order were changed.
            if (_controlChanged)
                UpdateControls();

            DialogResult = DialogResult.OK;
            Close();
        }
        //On Cancel Evenrbody must be realeased that has been not set.
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel does not undo anything. After an Apply it reports OK, because components were
            // already created.
            if (_applied)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
            Close();
        }

        #region Field Related Events
        /// <summary>
        /// Adds one field for each top-level tree node that the tree reports as selected, so
        /// several nodes can be added at once.
        /// </summary>
        private void btnFldAdd_Click(object sender, EventArgs e)
        {
            TreeNodeCollection nodesCollection = tvFields.Nodes;
            var nodesList = nodesCollection.GetEnumerator();
            while (nodesList.MoveNext())
            {
                TreeNode currentNode = (TreeNode)nodesList.Current;
                if (tvFields.IsSelectedNode(tvFields.SelNodes, currentNode))
                {
                    AddField(currentNode.Text);
                }
            }

            btnFldApply.Enabled = true;
        }
        /// <summary>
        /// A double click runs the same add, so it adds every selected node, not only the clicked
        /// one.
        /// </summary>
        private void tvFields_DoubleClick(object sender, EventArgs e)
        {
            btnFldAdd_Click(this, e);
        }

        // On delete a command some checks and operation 
        // to remove from collection and grid
        private void dgCommands_UserDeletingRow(object sender,
                        DataGridViewRowCancelEventArgs e)
        {
            // The Delete key only marks the descriptor. The grid removes the row itself
            // afterwards, and CreateCommands drops the descriptor on Apply or OK.
            if (dgCommands.Rows.Count == 0 || dgCommands.SelectedRows.Count == 0)
                return;
            CommandDescriptor CDescriptor = GetCommandDescriptor();
            CDescriptor.MarkDeleted = true;
            if (dgCommands.Rows.Count > 0)
            {
                btnCmdRemove.Enabled = true;
            }
            else
            {
                btnCmdRemove.Enabled = false;
            }
            // Selects the row above the one being deleted, unless it is the first row.
            int szIndex = dgCommands.SelectedRows[0].Index;
            if (szIndex > 0)
            {
                dgCommands.Rows[szIndex - 1].Selected = true;
            }
            btnFldApply.Enabled = true;
        }
        // On Remove button click some check and operation
        // to remove from collection and grid
        private void btnCmdRemove_Click(object sender, EventArgs e)
        {
            // Marks the descriptor deleted and removes its row. Actual removal from the collection
            // waits for Apply or OK.
            if (dgCommands.Rows.Count == 0 || dgCommands.SelectedRows.Count == 0)
                return;
            CommandDescriptor CDescriptor = GetCommandDescriptor();
            CDescriptor.MarkDeleted = true;
            dgCommands.Rows.Remove(dgCommands.SelectedRows[0]);
            if (dgCommands.Rows.Count > 0)
            {
                btnCmdRemove.Enabled = true;
            }
            else
            {
                btnCmdRemove.Enabled = false;
            }
            btnFldApply.Enabled = true;
        }
        // Domain object will be browser
        private void btnDomainBrowse_Click(object sender, EventArgs e)
        {
            // Picks a domain type from the project's referenced assemblies.
            using (ObjectSelection pSelector =
                new ObjectSelection(PageType.DomainObjectPage, BindingManager.DomainObject))
            {
                pSelector.SelectedObject = BindingManager.DomainObject;
                pSelector.Assemblies = DTEManager.GetReferencedAssemblies(BindingManager.Site);
                DialogResult Res = pSelector.ShowDialog(this);
                if (Res == DialogResult.OK)
                {
                    // A different type clears every field descriptor and row, because they refer
                    // to the old type's properties. FillControls then rebuilds the labels and the
                    // tree.
                    if (BindingManager.DomainObject != pSelector.SelectedObject)
                    {
                        BindingManager.FieldDescriptors.Clear();
                        dgFields.Rows.Clear();
                        BindingManager.DomainObject = pSelector.SelectedObject;
                        FillControls(BindingManager);
                    }
                }
            }

        }
        // Persistance Object will be browser
        private void btnPersistBrowse_Click(object sender, EventArgs e)
        {
            // Picks a persistence type. A change refreshes the target list and drops commands that
            // called methods on the old type.
            using (ObjectSelection pSelector =
                    new ObjectSelection(PageType.PersistentObjectPage, BindingManager.PersistenceObject))
            {
                pSelector.SelectedObject = BindingManager.PersistenceObject;
                pSelector.Assemblies = DTEManager.GetReferencedAssemblies(BindingManager.Site);
                DialogResult Res = pSelector.ShowDialog(this);
                if (Res == DialogResult.OK)
                {
                    if (BindingManager.PersistenceObject != pSelector.SelectedObject)
                    {
                        BindingManager.PersistenceObject = pSelector.SelectedObject;
                        RefreshCommandTargets();
                        UpdateCommands();
                    }

                }
            }
        }
        /// <summary>
        /// Refreshes the labels and rebuilds the target combo items the same way
        /// InitializeControlComboBox does.
        /// </summary>
        private void RefreshCommandTargets()
        {
            this.FillControls(BindingManager);
            colCmdTarget.Items.Clear();
            if (BindingManager.PersistenceObject != null)
            {
                colCmdTarget.Items.Add(BindingManager.PersistenceObject.Name);
            }
            colCmdTarget.Items.Add("Form");
            colCmdTarget.Items.Add("Clear Form Command");
        }
        /// <summary>
        /// Removes every persistence-method command, then rebuilds the grid from the rest. Commands
        /// with no control yet are dropped. Only descriptors are removed, and existing controls
        /// stay on the form.
        /// </summary>
        private void UpdateCommands()
        {
            // Walks backwards so removals do not skip descriptors.
            for (int i = this.BindingManager.CommandDescriptors.Count - 1; i >= 0; i--)
            {
                CommandDescriptor cDescpt = this.BindingManager.CommandDescriptors[i];
                if (cDescpt.TargetType == eTargetType.PersistenceMethod)
                {
                    this.BindingManager.CommandDescriptors.Remove
                                    (cDescpt);
                }
            }
            dgCommands.Rows.Clear();
            ArrayList list =
                            new ArrayList(BindingManager.CommandDescriptors);
            foreach (ReadOnlyCommandDescriptor cdesc in list)
            {
                if (cdesc.Control == null)
                {
                    BindingManager.CommandDescriptors.Remove(cdesc);
                }
                else
                {
                    AddCommand(cdesc, 2);
                }
            }

        }
        // Naming convention button click.
        private void btnFldNConvention_Click(object sender, EventArgs e)
        {
            // Stores the naming convention chosen in the dialog on the manager. Nothing changes on
            // cancel.
            using (NamingConvention pCnvnt = new NamingConvention())
            {
                pCnvnt.ConventionalName = BindingManager.NamingConvention;
                DialogResult Res = pCnvnt.ShowDialog(this);
                if (Res == DialogResult.OK)
                {
                    BindingManager.NamingConvention = pCnvnt.ConventionalName;
                }
            }
        }

        // Cell value changed and changing cell combo box is some functionality.
        private void dgFields_CellValueChanged(object sender,
                        DataGridViewCellEventArgs e)
        {
            // Ignores changes made in code while rows are loading. The descriptor comes from the
            // selected row's Tag.
            if (dgFields.CurrentCell != null && !_bLoading)
            {
                FieldDescriptor fDs = (FieldDescriptor)dgFields.SelectedRows[0].Tag;
                switch (dgFields.CurrentCell.ColumnIndex)
                {
                    // Property and Type are read-only columns, so user edits arrive through column
                    // 2. The new type resets the name combo to CreateNew.
                    case 0:
                    case 1:
                    case 2:
                        fDs.ControlType = GetControlType
                                        (dgFields.SelectedRows[0].Cells[2].Value.ToString());
                        UpdateComboBox(ref fDs);
                        break;
                    case 3:
                        string szControl =
                                        dgFields.SelectedRows[0].Cells[3].Value.ToString();
                        // Picking an existing control binds the descriptor to it, shows that
                        // control's type in column 2 and locks it. "CreateNew" unlocks the type
                        // and marks the field to be generated.
                        if (szControl != "CreateNew")
                        {
                            SetControlToField(szControl, ref fDs);
                            switch (fDs.ControlType.Name.ToString())
                            {
                                case "EditFormManager":
                                    dgFields.SelectedRows[0].Cells[2].Value = "EditFormManager";
                                    break;
                                case "ListFormManager":
                                    dgFields.SelectedRows[0].Cells[2].Value = "ListFormManager";
                                    break;
                                case "ReadOnlyFormManager":
                                    dgFields.SelectedRows[0].Cells[2].Value = "ReadOnlyFormManager";
                                    break;
                                default:
                                    dgFields.SelectedRows[0].Cells[2].Value =
                                        fDs.ControlType.Name.ToString();
                                    break;
                            }

                            dgFields.SelectedRows[0].Cells[2].ReadOnly = true;
                        }
                        else
                        {
                            fDs.MarkAdded = true;
                            dgFields.SelectedRows[0].Cells[2].ReadOnly = false;
                        }
                        break;
                    // Column 4 picks a validator for the field.
                    case 4:
                        SetValidator(fDs);
                        break;
                }

            }

        }

        //On Cell click it checks that it is a validator then 
        //changes that property and set values in it.
        private void dgFields_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Opens the property editor on the field's validator when column 5 is clicked and a
            // validator exists.
            if (dgFields.CurrentCell == null)
                return;
            FieldDescriptor fDs =
                    (FieldDescriptor)dgFields.SelectedRows[0].Tag;
            if (dgFields.CurrentCell.ColumnIndex == 5 && fDs.Validator != null)
            {
                BaseValidator Validator = fDs.Validator;
                using (PropertyEditor pTree =
                    new PropertyEditor(Validator))
                {
                    DialogResult res = pTree.ShowDialog();
                    if (res == DialogResult.OK)
                    {
                        fDs.Validator = Validator;
                    }
                }
            }
        }
        // Moving a cell up a collection and grid row.
        private void btnFldUp_Click(object sender, EventArgs e)
        {
            // The top row cannot move up. A successful move flags both reordering and control
            // update for the next Apply or OK.
            if (dgFields.Rows.Count == 0 || dgFields.SelectedRows.Count == 0)
                return;
            int nIndex = dgFields.SelectedRows[0].Index;
            if (nIndex > 0)
            {
                MoveRow(nIndex - 1);
                _rowIndexChanged = true;
                btnFldApply.Enabled = true;
                _controlChanged = true;
            }
        }
        // Moving a cell down a collection and grid row.
        private void btnFldDown_Click(object sender, EventArgs e)
        {
            if (dgFields.Rows.Count == 0 || dgFields.SelectedRows.Count == 0)
                return;
            int nIndex = dgFields.SelectedRows[0].Index;

            // The last row cannot move down.
            if (nIndex < dgFields.Rows.Count - 1)
            {
                MoveRow(nIndex + 1);
                _rowIndexChanged = true;
                btnFldApply.Enabled = true;
                _controlChanged = true;
            }
        }

        // Marks the deleted row's field for removal.
        private void dgFields_UserDeletingRow(object sender,
            DataGridViewRowCancelEventArgs e)
        {
            // Marks the field deleted before the grid removes the row. Since the row is still
            // counted, the button states use counts that include it.
            if (dgFields.Rows.Count == 0 || dgFields.SelectedRows.Count == 0)
                return;
            MarkFieldDescriptorAsRemoved();
            if (dgFields.Rows.Count > 0)
            {
                btnFldRemove.Enabled = true;
            }
            else
            {
                btnFldRemove.Enabled = false;
            }
            if (dgFields.Rows.Count > 1)
            {
                btnFldDown.Enabled = btnFldUp.Enabled = true;
            }
            else
            {
                btnFldDown.Enabled = btnFldUp.Enabled = false;
            }
            btnFldApply.Enabled = true;
        }

        //Marked for deleting to save.
        private DataGridViewRow MarkFieldDescriptorAsRemoved()
        {
            // Marks the selected row's descriptor deleted and returns the row for the caller to
            // remove. CreateFields drops the descriptor later.
            DataGridViewRow row = new DataGridViewRow();
            row = dgFields.SelectedRows[0];
            FieldDescriptor fDs = (FieldDescriptor)dgFields.SelectedRows[0].Tag;
            fDs.MarkDeleted = true;
            return row;
        }
        // Removing of a cell if index in range. if ok then assign selection at index.
        private void btnFldRemove_Click(object sender, EventArgs e)
        {
            // Removes the selected row and its field on the next commit. The row above is selected
            // only when the removed index was 2 or more, so removing index 3 selects index 2.
            if (dgFields.Rows.Count == 0 || dgFields.SelectedRows.Count == 0)
                return;
            int nIndex = dgFields.SelectedRows[0].Index;
            if (nIndex >= 0 && nIndex <= dgFields.Rows.Count - 1)
            {
                DataGridViewRow row = MarkFieldDescriptorAsRemoved();
                dgFields.Rows.Remove(row);
                if (nIndex > 1)
                {
                    dgFields.Rows[nIndex - 1].Selected = true;
                }
            }
            if (dgFields.Rows.Count > 0)
            {
                btnFldRemove.Enabled = true;
            }
            else
            {
                btnFldRemove.Enabled = false;
            }
            // Up and Down stay enabled only while at least two rows remain.
            if (dgFields.Rows.Count > 1)
            {
                btnFldDown.Enabled = btnFldUp.Enabled = true;
            }
            else
            {
                btnFldDown.Enabled = btnFldUp.Enabled = false;
            }
            btnFldApply.Enabled = true;
        }
        #endregion

        // Add command button click if persistenceobject is not null and command 
        //added then fill controls and refresh command list.
        private void btnCmdAdd_Click(object sender, EventArgs e)
        {
            // A command needs a persistence type. With none set, the picker opens first, and
            // cancelling it adds no command.
            if (BindingManager.PersistenceObject == null)
            {
                using (ObjectSelection pSelector =
                        new ObjectSelection(PageType.PersistentObjectPage, BindingManager.PersistenceObject))
                {
                    pSelector.SelectedObject = BindingManager.PersistenceObject;
                    pSelector.Assemblies = DTEManager.GetReferencedAssemblies(BindingManager.Site);
                    DialogResult Res = pSelector.ShowDialog(this);
                    if (Res == DialogResult.OK)
                    {
                        BindingManager.PersistenceObject = pSelector.SelectedObject;
                        RefreshCommandTargets();
                        AddCommand();
                    }
                }
            }
            else
            {
                AddCommand();
            }
            if (dgCommands.Rows.Count > 0)
            {
                btnCmdRemove.Enabled = true;
            }
            else
            {
                btnCmdRemove.Enabled = false;
            }
            btnFldApply.Enabled = true;
        }
        //If cell value is changed then something are changed in that grid 
        //from column index 0 to 3.
        private void dgCommands_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Selects the edited row so SelectedRows[0] refers to it. Rows whose descriptor cannot
            // be found are ignored.
            if (dgCommands.CurrentCell != null && !_bLoading)
            {
                dgCommands.Rows[dgCommands.CurrentCell.RowIndex].Selected = true;
                ReadOnlyCommandDescriptor cDescriptor = (ReadOnlyCommandDescriptor)Common.GetComandDescriptorAtIndex
                    (dgCommands.SelectedRows[0].Index, BindingManager.CommandDescriptors);
                if (cDescriptor == null)
                    return;
                switch (dgCommands.CurrentCell.ColumnIndex)
                {
                    //Case Control name is changed.
                    case 0:
                        cDescriptor.ControlName = dgCommands.SelectedRows[0].
                                        Cells[0].Value.ToString();
                        // Choosing an existing control binds to it and copies its type name and
                        // text into the row. A LinkLabel text is read as LinkLabel and anything
                        // else as ButtonBase.
                        if (cDescriptor.ControlName != "CreateNew")
                        {
                            cDescriptor.MarkAdded = false;
                            cDescriptor.Control =
                                    Common.GetFormControl(BindingManager.ParentControl,
                                    cDescriptor.ControlName);
                            cDescriptor.ControlType = cDescriptor.Control.GetType();
                            dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[2].Value =
                                        cDescriptor.Control.GetType().Name.ToString();
                            dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[2].ReadOnly = true;
                            if (cDescriptor.Control.GetType() == typeof(LinkLabel))
                            {
                                dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[1].Value =
                                        ((LinkLabel)cDescriptor.Control).Text;
                            }
                            else
                            {
                                dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[1].Value =
                                        ((ButtonBase)cDescriptor.Control).Text;
                            }
                        }
                        else
                        {
                            cDescriptor.MarkAdded = true;
                            dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[2].ReadOnly = false;
                        }
                        break;
                    case 1:
                        // A cleared label is put back from DisplayName. Otherwise the new label
                        // goes to the descriptor and, when one exists, to the live control.
                        if (dgCommands.SelectedRows[0].
                                    Cells[1].Value == null)
                        {
                            dgCommands.SelectedRows[0].
                                            Cells[1].Value = cDescriptor.DisplayName;
                            break;
                        }
                        cDescriptor.DisplayName =
                                    dgCommands.SelectedRows[0].Cells[1].Value.ToString();
                        _controlChanged = true;
                        if (cDescriptor.Control != null)
                        {
                            ((Control)(cDescriptor.Control)).Text =
                                        cDescriptor.DisplayName;
                        }
                        break;
                    case 2:
                        cDescriptor.ControlType = GetControlType(dgCommands.SelectedRows[0].Cells[2].Value.ToString());
                        break;
                    // A target equal to the persistence type's name means a persistence method.
                    // Other targets set Form, ClearForm or None and reset the command's properties
                    // through Common.ResetCommandProperties.
                    case 3:
                        if (dgCommands.SelectedRows[0].Cells[3].Value.ToString()
                                                == BindingManager.PersistenceObject.Name)
                        {
                            cDescriptor.TargetType = eTargetType.PersistenceMethod;
                        }
                        else
                        {
                            switch (dgCommands.SelectedRows[0].Cells[3].Value.ToString())
                            {
                                case "Form":
                                    cDescriptor.TargetType = eTargetType.Form;
                                    break;
                                case "Clear Form Command":
                                    cDescriptor.TargetType = eTargetType.ClearForm;
                                    break;
                                default:
                                    cDescriptor.TargetType = eTargetType.None;
                                    break;
                            }
                            Common.ResetCommandProperties(cDescriptor);
                        }
                        break;
                }

            }
        }
        // On Cell Click several functioality are done.
        private void dgCommands_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 4 opens the target editor and column 5 the dependent-commands dialog. Clicks
            // on header cells are ignored.
            if (dgCommands.CurrentCell != null)
            {
                ReadOnlyCommandDescriptor cDescriptor = (ReadOnlyCommandDescriptor)
                   Common.GetComandDescriptorAtIndex
                    (dgCommands.SelectedRows[0].Index, BindingManager.CommandDescriptors);
                if (cDescriptor == null)
                    return;
                if (e.RowIndex < 0)
                    return;
                switch (dgCommands.CurrentCell.ColumnIndex)
                {
                    case 4:
                        SetTargetProperties(cDescriptor);
                        break;
                    case 5:
                        SetDependentConfiguration(cDescriptor);
                        break;
                }

            }
        }

        // On mouse down checks are made like on which point node is clicked
        //and is is in node boundries or not.
        private void tvFields_MouseDown(object sender, MouseEventArgs e)
        {
            // Sets the node under the pointer as the selected node, or clears it when the pointer
            // is over no node. Errors are swallowed.
            TreeNode NodeOver = null;
            try
            {
                Point p = new Point(e.X, e.Y);
                tvFields.PointToClient(p);
                NodeOver = tvFields.GetNodeAt(p);
                tvFields.SelectedNode = NodeOver;
                if (NodeOver == null)
                    return;
                if (!NodeOver.Bounds.Contains(p)) return;
            }
            catch { }
        }
        // OnLost Focus clear selected nodes list.
        private void tvFields_LostFocus(object sender, EventArgs e)
        {
            // Clears the tree's set of selected nodes.
            tvFields.SelNodes.Clear();
        }
        // On drag event items will be dragged and drop 
        private void tvFields_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Starts a move drag that carries the dragged TreeNode.
            this.DoDragDrop(e.Item, DragDropEffects.Move);
        }
        // On drag entry events are been checked where item is from.
        private void dgFields_DragEnter(object sender, DragEventArgs e)
        {
            // Only data offered as a TreeNode is accepted for dropping on the fields grid.
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode"))
            {
                e.Effect = DragDropEffects.Move;
            }
        }
        // On Drop event a field will be added.
        private void dgFields_DragDrop(object sender, DragEventArgs e)
        {
            // A drop runs the normal add, which adds the selected tree nodes.
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode"))
            {
                btnFldAdd_Click(sender, e);
            }
        }

        //FieldDescriptor field designer (Property).
        public ReadOnlyFormManagerDesigner FieldDesigner
        {
            get { return _fbMgrDesigner; }
            set { _fbMgrDesigner = value; }
        }
        //FieldDescriptor field manager component.
        public ReadOnlyFormManager BindingManager
        {
            get { return _fbMgr; }
            set { _fbMgr = value; }
        }

        //Show when check box on trR is chekced or unchecked.
        private void chkShowAll_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilds the tree, since the checkbox decides whether the four hidden properties are
            // shown.
            InitializeNode();
        }

        /// <summary>
        /// Commits like OK but leaves the dialog open and the parent form's size unchanged. Cancel
        /// will then report OK, and Apply stays off until the next edit.
        /// </summary>
        private void btnFldApply_Click(object sender, EventArgs e)
        {
            CreateFields();
            CreateCommands();
            if (_controlChanged)
            {
                UpdateControls();
            }
            _applied = true;
            btnFldApply.Enabled = false;

        }
        private void OnHelpClicked(object sender, CancelEventArgs e)
        {
            // Shows the "ReadOnly" help topic through BaseForm.ShowHelp.
            ShowHelp("ReadOnly");
        }

    }
}
#endregion
