/*
 * Provides the design-time dialog that configures an EditFormManager. It lists the domain object's
 * properties in a tree and lets the user map them to form controls and validators in one grid, and
 * map buttons or link labels to form, clear-form or persistence-method targets in another. Edits
 * are first recorded on FieldDescriptor and EditCommandDescriptor objects in the manager's lists,
 * flagged MarkAdded or MarkDeleted; only OK or Apply turns them into components, created through
 * the designer's IDesignerHost and added to the manager's parent control. Each field row's Tag
 * holds its descriptor, while command rows are paired with descriptors by row index.
 */
using EnvDTE;
using EnvDTE80;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Designer;
using TierDeveloper.Windows.Forms.Validators;
using TierDeveloper.Windows.Forms.Dialogs;
using TierDeveloper.Windows.Forms.Utility;
using System.Collections;

namespace TierDeveloper.Windows.Forms.EditForms
{
    public partial class EditFormConfiguration : BaseForm
    {
        /// <summary>
        /// Set by the up and down buttons when rows are reordered. It tells UpdateControls to
        /// rebuild the order of BindingManager.FieldDescriptors from the grid's row order, which
        /// otherwise stays the order in which rows were first added.
        /// </summary>
        bool _rowIndexChanged = false;

        private EditFormManagerDesigner _fbMgrDesigner;
        private EditFormManager _fbMgr;
        /// <summary>
        /// True until FillExistingBinding finishes, and set back to true around every programmatic
        /// Rows.Add. Both CellValueChanged handlers do nothing while it is true, so filling rows
        /// neither rewrites descriptors nor resets the Control Name choices.
        /// </summary>
        private bool _bLoading = true;


        /// <summary>
        /// Set by row moves and by editing the label of a command whose control already exists; OK
        /// and Apply call UpdateControls only when it is set.
        /// </summary>
        bool _controlChanged = false;
        /// <summary>
        /// Set once Apply has committed changes to the designer; btnCancel_Click then reports OK
        /// instead of Cancel, so the caller learns the form was changed even though the dialog was
        /// dismissed.
        /// </summary>
        bool _applied = false;

        #region Constructors
        /// <summary>
        /// The manager and designer must be stored before FillControls and FillExistingBinding,
        /// which read BindingManager. InitializeControlComboBox runs last, so the Control Name
        /// lists are built from the parent control after stale descriptors were pruned. An
        /// exception while filling is shown as a message and construction goes on.
        /// </summary>
        public EditFormConfiguration(EditFormManager pMgr, EditFormManagerDesigner pMgrDesigner) : base("FormManager\\EditFormConfiguration")
        {
            try
            {
                InitializeComponent();
                FieldDesigner = pMgrDesigner;
                BindingManager = pMgr;
                FillControls(pMgr);               
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            FillExistingBinding();
            InitializeControlComboBox();
            this.CenterToParent();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // Takes the base parameters and ORs the 0x0200 bit into the window class style, so
                // the extra style is in effect from the moment the window handle is created.
                CreateParams parms = base.CreateParams;
                parms.ClassStyle |= 0x0200;
                return parms;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Adds a field descriptor.
        /// </summary>
        /// <param name="fDes"></param>
        private void AddFieldDescriptor(FieldDescriptor fDes)
        {
            // Keeps an existing validator only when a control with the validator's site name still
            // exists on the parent. If it does not, or if the validator or its Site is null so the
            // lookup throws, the validator is dropped before the row is added.
            try
            {
                if (Common.GetFormControl(BindingManager.ParentControl, fDes.Validator.Site.Name) == null)
                    fDes.Validator = null;
            }
            catch
            {
                fDes.Validator = null; 
            }

            this.AddField(fDes);

        }

        /// <summary>
        /// Fills the field descriptors and commands.
        /// </summary>
        private void FillExistingBinding()
        {
            try
            {
                // Lets the manager check its controls before the descriptors are read and shown.
                BindingManager.ValidateControls();

                // Iterates a copy because descriptors whose controls have gone are removed from
                // the live FieldDescriptors collection inside the loop; enumerating that
                // collection while removing from it would throw.
                ArrayList fldDescriptors = new ArrayList(BindingManager.FieldDescriptors);

                foreach (FieldDescriptor fDes in fldDescriptors)
                {                    
                    // Form managers are components, not controls, so they are looked up by
                    // Site.Name. When that lookup throws, the catch only clears the validator, and
                    // the descriptor stays in the list without a grid row.
                    if (fDes.Control.GetType() == typeof(ListFormManager) || fDes.Control.GetType() == typeof(ReadOnlyFormManager) ||
                         fDes.Control.GetType() == typeof(EditFormManager))
                    {
                        try
                        {
                            if (Common.GetFormControl(BindingManager.ParentControl, ((Component)fDes.Control).Site.Name) == null)
                                this.BindingManager.FieldDescriptors.Remove(fDes);
                            else
                                AddField(fDes);
                        }
                        catch
                        {
                            fDes.Validator = null;
                        }
                    }
                    else if (fDes.Control.GetType() == typeof(TDPictureBox))
                    {
                        // TDPictureBox and all other controls are found by Control.Name. Both
                        // branches go through AddFieldDescriptor, which also checks the validator,
                        // whereas form managers above call AddField directly.
                        if (Common.GetFormControl(BindingManager.ParentControl, ((Control)fDes.Control).Name) == null)
                            this.BindingManager.FieldDescriptors.Remove(fDes);
                        else
                            AddFieldDescriptor(fDes);
                    }
                    else
                    {
                        if (Common.GetFormControl(BindingManager.ParentControl, ((Control) fDes.Control).Name) == null)
                            this.BindingManager.FieldDescriptors.Remove(fDes);
                        else
                            AddFieldDescriptor(fDes);
                    }
                }

                {
                    // Commands are pruned the same way over a copy; surviving ones become rows
                    // through the two-argument AddCommand, whose second argument is not read.
                    ArrayList cmdDescriptors = new ArrayList(BindingManager.CommandDescriptors);
                    foreach (EditCommandDescriptor cmdDes in cmdDescriptors)
                    {
                        if (Common.GetFormControl(this.BindingManager.ParentControl, ((Control)cmdDes.Control).Name) == null)
                            this.BindingManager.CommandDescriptors.Remove(cmdDes);
                        else
                            AddCommand(cmdDes, 2);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Cell edits may update descriptors only from here on; this runs even when loading
            // failed and a message was shown.
            _bLoading = false;
        }

        /// <summary>
        /// This method initializes the tree with properties of the given component
        /// </summary>
        private void InitializeNode()
        {
            // Rebuilds the "Available Fields" tree from the public properties of
            // BindingManager.DomainObject, choosing each node's icon from its property type.
            // chkShowAll decides whether the IsNew, Dirty, Item and Fields properties are listed.
            try
            {
                tvFields.Nodes.Clear();

                TreeNode baseRootNode;

                Type Tp = BindingManager.DomainObject;

                PropertyInfo[] PInfo = Tp.GetProperties();
                foreach (PropertyInfo P in PInfo)
                {
                    baseRootNode = new TreeNode(P.Name);
                    // Nullable types are unwrapped, so a DateTime? property gets the same date
                    // icon as a DateTime one.
                    Type pType = P.PropertyType;

                    if (P.PropertyType.IsGenericType && P.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        pType = Nullable.GetUnderlyingType(P.PropertyType);

                    // The indexes follow the designer's image list: 0 text, 1 checkbox, 2
                    // date-time, 3 photo, 4 detail source, 5 list source. The first matching test
                    // wins, so the binding-list test runs before the assembly test.
                    if (pType == typeof(bool))
                    {
                        baseRootNode.ImageIndex = 1;
                        baseRootNode.SelectedImageIndex = 1;
                    }
                    else if (pType == typeof(byte[]))
                    {
                        baseRootNode.ImageIndex = 3;
                        baseRootNode.SelectedImageIndex = 3;
                    }
                    else if (pType == typeof(System.DateTime))
                    {
                        baseRootNode.ImageIndex = 2;
                        baseRootNode.SelectedImageIndex = 2;
                    }
                    else if (Common.IsGenericBindingList(pType))
                    {
                        baseRootNode.ImageIndex = 5;
                        baseRootNode.SelectedImageIndex = 5;
                    }
                    else if (BindingManager.DomainObject.Assembly.GetType(pType.ToString()) != null)
                    {
                        baseRootNode.ImageIndex = 4;
                        baseRootNode.SelectedImageIndex = 4;
                    }
                    else
                    {
                        baseRootNode.ImageIndex = 0;
                        baseRootNode.SelectedImageIndex = 0;
                    }

                    // With Show All checked every property is added, including the four names
                    // filtered below.
                    if (chkShowAll.Checked)
                    {
                        tvFields.Nodes.Add(baseRootNode);
                        continue;
                    }

                    if (P.Name != "IsNew" && P.Name != "Dirty" && P.Name != "Item" && P.Name != "Fields")
                        tvFields.Nodes.Add(baseRootNode);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Creates new field controls and create methods and/or initializes them.
        /// </summary>
        private void CreateFields()
        {
            // get designer to create components 
            IDesignerHost Host = (IDesignerHost)FieldDesigner.GetService(typeof(IDesignerHost));

            // Deletions run first and backwards by index, so removing an item does not shift the
            // ones not yet visited. Afterwards only descriptors still flagged MarkAdded get a
            // control; AddFieldControl clears the flag on success, so a second Apply does not
            // create the control again.
            try
            {
                // first remove all marked deleted
                for (int i = this.BindingManager.FieldDescriptors.Count - 1; i >= 0; i--)
                {
                    FieldDescriptor fd = this.BindingManager.FieldDescriptors[i];
                    if (fd.MarkDeleted)
                        this.RemoveFieldDescriptor(fd);
                }

                // new add as marked added
                foreach (FieldDescriptor fDesc in this.BindingManager.FieldDescriptors)
                {
                    if (fDesc.MarkAdded)
                        this.AddFieldControl(fDesc, Host);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Creates new commands and add create/modify methods and/or initializes them.
        /// </summary>
       private void CreateCommands()
        {
            try
            {
                // The same two passes as CreateFields: marked deletions are removed backwards,
                // then each command still flagged MarkAdded gets a new control from
                // AddCommandControl. Commands bound to an existing control have MarkAdded false
                // and are left as they are.
                for (int i = BindingManager.CommandDescriptors.Count - 1; i >= 0; i--)
                {
                    EditCommandDescriptor cd = (EditCommandDescriptor)BindingManager.CommandDescriptors[i];
                    if (cd.MarkDeleted)
                        BindingManager.CommandDescriptors.Remove(cd);
                }

                IEnumerator CmdEnum = BindingManager.CommandDescriptors.GetEnumerator();
                while (CmdEnum.MoveNext())
                {
                    EditCommandDescriptor cDesc = (EditCommandDescriptor)CmdEnum.Current;
                   if (cDesc.MarkAdded)
                       this.AddCommandControl( cDesc);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Adds the field control.
        /// </summary>
        /// <param name="fDesc">The f desc.</param>
        /// <param name="pHost">The p host.</param>
        private void AddFieldControl(FieldDescriptor fDesc, IDesignerHost pHost)
        {
            try
            {
                // The unique name is computed first and stored on the descriptor because every
                // branch below creates its main component under fDesc.ControlName.
                String validName = Common.NameOfControl(fDesc.DisplayName, fDesc.ControlType, this.BindingManager);
                fDesc.ControlName = validName;

                // Form-manager fields get a whole sub-form built by the matching helper; any other
                // type becomes one control plus a caption label.
                if (fDesc.ControlType == typeof(ListFormManager))
                {
                    SetListFormManagerProperties(fDesc, pHost, validName);
                }
                else if (fDesc.ControlType == typeof(ReadOnlyFormManager))
                {
                    SetReadOnlyFormManagerProperties(fDesc, pHost, validName);
                }
                else if (fDesc.ControlType == typeof(EditFormManager))
                {
                    SetEditFormManagerProperties(fDesc, pHost, validName);
                }
                else
                {
                    Point pt;
                    Point ptLoc;

                    // Fills ptLoc, used for the caption label, and pt, used for the control, with
                    // positions on the parent.
                    Common.GetControlPosition(this.BindingManager.ParentControl, out ptLoc, out pt);

                    // Creating through the designer host adds the control to the designer's
                    // container under the chosen name; adding it to ParentControl.Controls then
                    // places it on the designed form.
                    Control ctlNew = (Control)pHost.CreateComponent(fDesc.ControlType, fDesc.ControlName);
                    // ShowCheckBox lets the picker show an unchecked, empty state.
                    if (fDesc.ControlType == typeof(DateTimePicker))
                        ((DateTimePicker)ctlNew).ShowCheckBox = true;

                    ctlNew.Location = pt;
                    ctlNew.BringToFront();
                    // Recording the control and clearing MarkAdded ties the descriptor to the new
                    // control, so a later Apply does not create it again.
                    fDesc.Control = ctlNew;
                    fDesc.MarkAdded = false;

                    if (fDesc.ControlType == typeof(Label))
                        ((Label)ctlNew).BorderStyle = BorderStyle.FixedSingle;

                    this.BindingManager.ParentControl.Controls.Add(ctlNew);

                    {
                        //hard code for the label
                        validName = Common.NameOfControl(fDesc.DisplayName, typeof(Label), this.BindingManager);
                        // Each plain field also gets its own Label, named by the same rule for the
                        // Label type and placed at the caption position; for DisplayName
                        // "FirstName" its text is "FirstName :".
                        Control lblNew = (Control)pHost.CreateComponent(typeof(Label), validName);

                        lblNew.Name = validName;
                        lblNew.Location = ptLoc;
                        lblNew.BringToFront();
                        lblNew.Text = fDesc.DisplayName + " :";
                        this.BindingManager.ParentControl.Controls.Add(lblNew);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sets the list form manager properties.
        /// </summary>
        /// <param name="fDesc">The f desc.</param>
        /// <param name="pHost">The p host.</param>
        /// <param name="validName">Name of the valid.</param>
        private void SetListFormManagerProperties(FieldDescriptor fDesc, IDesignerHost pHost, String validName)
        {
            // Creates the ListFormManager component and a DataGridView for it. When the mapped
            // property is a generic binding list, the element type, for example Order for
            // BindingList<Order>, becomes the manager's DomainObject, and each of its properties
            // except nested lists and IsNew, Dirty, Item and Fields gets a text column bound by
            // DataPropertyName plus its own descriptor in the manager's list.
            string fName = Common.NameOfControl(fDesc.DisplayName, typeof(DataGridView), this.BindingManager);
            ListFormManager ctlNew = (ListFormManager)pHost.CreateComponent(fDesc.ControlType, fDesc.ControlName);
            // The sub-manager's parent is the designer's root component, the form being designed.
            ctlNew.ParentControl = (Control)pHost.RootComponent;
            DataGridView dgNew = (DataGridView)pHost.CreateComponent(typeof(DataGridView), fName);
            // The field is looked up on the outer BindingManager's domain object, where the list
            // property lives.
            PropertyDescriptor pDesc = GetPropertyDescriptor(fDesc.Field);
            Type typeProperty = pDesc.PropertyType;
            if (Common.IsGenericBindingList(typeProperty))
            { 
                Type[] tps= typeProperty.GetGenericArguments();
                Type typObject= tps[0];
                ctlNew.DomainObject = typObject;
                
                PropertyInfo[] PInfo = typObject.GetProperties();
                foreach (PropertyInfo P in PInfo)
                {
                    if (!Common.IsGenericBindingList(P.PropertyType) && P.Name != "IsNew" && P.Name != "Dirty" && P.Name != "Item" && P.Name != "Fields")
                    {
                        FieldDescriptor fd = new FieldDescriptor();
                        fd.DisplayName = fd.Field = P.Name;
                        // Column descriptors are bound to their column at once, so MarkAdded is
                        // false and no separate control is created for them.
                        fd.MarkAdded = false;
                        fd.ControlType = typeof(DataGridViewTextBoxColumn);
                        fName = Common.NameOfControl(fDesc.Field, typeof(DataGridViewColumn), this.BindingManager);
                        DataGridViewTextBoxColumn col = (DataGridViewTextBoxColumn)pHost.CreateComponent(typeof(DataGridViewTextBoxColumn));
                        fd.GridCellControl = col;
                        ctlNew.FieldDescriptors.Add(fd);
                        col.DataPropertyName = fd.DisplayName;
                        col.HeaderText = fd.DisplayName;
                        dgNew.Columns.Add(col);
                    }
                }
            }

            // Only the grid is added to the parent's controls; the manager itself is a component
            // and reaches the design surface through the designer host.
            ctlNew.TargetGrid = dgNew;
            {
                Point pt, ptLoc;

                Common.GetControlPosition(this.BindingManager.ParentControl, out ptLoc, out ptLoc);

                dgNew.Location = ptLoc;
                fDesc.Control = ctlNew;

                this.BindingManager.ParentControl.Controls.Add(dgNew);
                fDesc.MarkAdded = false;
            }
        }

        /// <summary>
        /// Sets the read only form manager properties.
        /// </summary>
        /// <param name="fDesc">The f desc.</param>
        /// <param name="pHost">The p host.</param>
        /// <param name="validName">Name of the valid.</param>
        private void SetReadOnlyFormManagerProperties(FieldDescriptor fDesc, IDesignerHost pHost, String validName)
        {
            // Builds a ReadOnlyFormManager whose DomainObject is the mapped property's type, so a
            // Customer property gives a manager over Customer. Each listed property of that type
            // gets a Label, or a PictureBox for byte[] values, created at once through
            // AddFieldControl with its caption label. The recursion stops after one level because
            // Label and PictureBox fall into AddFieldControl's plain-control branch.
            string fName = Common.NameOfControl(fDesc.DisplayName, typeof(DataGridView), this.BindingManager);
            ReadOnlyFormManager ctlNew = (ReadOnlyFormManager)pHost.CreateComponent(fDesc.ControlType, fDesc.ControlName);
            ctlNew.ParentControl = (Control)pHost.RootComponent;

            PropertyDescriptor pDesc = GetPropertyDescriptor(fDesc.Field);
            ctlNew.DomainObject = pDesc.PropertyType;

            PropertyInfo[] PInfo = ctlNew.DomainObject.GetProperties();
            foreach (PropertyInfo P in PInfo)
            {
                if (P.Name != "IsNew" && P.Name != "Dirty" && P.Name != "Item" && P.Name != "Fields")
                {
                    Type myType = P.PropertyType;
                    if (myType.IsGenericType && myType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        myType = Nullable.GetUnderlyingType(myType);

                    FieldDescriptor fd = new FieldDescriptor();
                    fd.DisplayName = fd.Field = P.Name;
                    fd.MarkAdded = true;

                    // Concatenating with "" turns the type into its full name, so the cases
                    // compare strings such as "System.Byte[]".
                    switch (myType + "")
                    {
                        case "System.Byte[]":
                            fd.ControlType = typeof(PictureBox);
                            break;
                        default:
                            fd.ControlType = typeof(System.Windows.Forms.Label);
                            break;
                    }
                    // Sub-fields start flagged MarkAdded, and AddFieldControl clears the flag as
                    // it creates their controls.
                    AddFieldControl(fd, pHost);
                    ctlNew.FieldDescriptors.Add(fd);
                }
            }

            // The outer descriptor ends bound to the new manager with MarkAdded cleared, so
            // CreateFields does not build it again.
            fDesc.ControlType = typeof(ReadOnlyFormManager);
            fDesc.Control = ctlNew;
            fDesc.MarkAdded = false;
        }


        /// <summary>
        /// Sets the edit form manager properties.
        /// </summary>
        /// <param name="fDesc">The f desc.</param>
        /// <param name="pHost">The p host.</param>
        /// <param name="validName">Name of the valid.</param>
        private void SetEditFormManagerProperties(FieldDescriptor fDesc, IDesignerHost pHost, String validName)
        {
            // Follows the read-only helper, but each listed property becomes an editable control:
            // CheckBox for bool, DateTimePicker for DateTime, with nullable forms unwrapped first,
            // and TextBox for all else, each with its caption label.
            string fName = Common.NameOfControl(fDesc.DisplayName, typeof(DataGridView), this.BindingManager);
            EditFormManager ctlNew = (EditFormManager)pHost.CreateComponent(fDesc.ControlType, fDesc.ControlName);
            ctlNew.ParentControl = (Control)pHost.RootComponent;

            PropertyDescriptor pDesc = GetPropertyDescriptor(fDesc.Field);
            ctlNew.DomainObject = pDesc.PropertyType;

            PropertyInfo[] PInfo = ctlNew.DomainObject.GetProperties();
            foreach (PropertyInfo P in PInfo)
            {
                if (P.Name != "IsNew" && P.Name != "Dirty" && P.Name != "Item" && P.Name != "Fields")
                {
                    Type myType = P.PropertyType;

                    if (myType.IsGenericType && myType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        myType = Nullable.GetUnderlyingType(myType);

                    FieldDescriptor fd = new FieldDescriptor();
                    fd.DisplayName = fd.Field = P.Name;
                    fd.MarkAdded = true;

                    switch (myType + "")
                    {
                        case "System.Boolean":
                            fd.ControlType = typeof(CheckBox);
                            break;
                        case "System.DateTime":
                            fd.ControlType = typeof(DateTimePicker);
                            break;
                        default:
                            fd.ControlType = typeof(TextBox);
                            break;
                    }

                    AddFieldControl(fd, pHost);
                    ctlNew.FieldDescriptors.Add(fd);
                }
            }

            // Binds the outer descriptor to the new manager and clears MarkAdded.
            fDesc.ControlType = typeof(EditFormManager);
            fDesc.Control = ctlNew;
            fDesc.MarkAdded = false;
        }

        /// <summary>
        /// Adds the command control.
        /// </summary>
        /// <param name="pCDs">The p CDs.</param>
        private void AddCommandControl(EditCommandDescriptor pCDs)
        {
            // Command controls are created through the designer host like field controls, named
            // from DisplayName by Common.NameOfControl, placed where GetCommandPosition says and
            // given DisplayName as text. Clearing MarkAdded keeps CreateCommands from creating
            // them again.
            IDesignerHost Host = (IDesignerHost)FieldDesigner.GetService(typeof(IDesignerHost));

            try
            {
                pCDs.ControlName = Common.NameOfControl(pCDs.DisplayName, pCDs.ControlType, this.BindingManager);

                Point pt;
                Control ctlNew = (Control) Host.CreateComponent(pCDs.ControlType, pCDs.ControlName);

                Common.GetCommandPosition(this.BindingManager.ParentControl, out pt);

                ctlNew.Location = pt;
                ctlNew.BringToFront();
                pCDs.Control = ctlNew;
                pCDs.MarkAdded = false;
                ctlNew.Text = pCDs.DisplayName;

                this.BindingManager.ParentControl.Controls.Add(ctlNew);
                // Repaints the parent so the new control shows in the designer at once.
                this.BindingManager.ParentControl.Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Initializes the control combo box.
        /// </summary>
        private void InitializeControlComboBox()
        {
            try
            {
                // Both combo columns are rebuilt from scratch with "CreateNew" first. Because this
                // runs after FillExistingBinding, it also replaces the entries AddField added
                // while loading rows.
                this.colName1.Items.Clear();
                this.colCmdName.Items.Clear();
                this.colName1.Items.Add("CreateNew");
                this.colCmdName.Items.Add("CreateNew");

                // colName1 then gets the parent's controls (the false argument) and every
                // form-manager component in the parent's container, by site name; components whose
                // cast or Site lookup throws are skipped by the empty catch.
                Common.ComboBoxFillControls(this.colName1, this.BindingManager.ParentControl, false);

                ComponentCollection Comps = this.BindingManager.ParentControl.Container.Components;
                int icnt = Comps.Count;
                for (int i = 0; i < icnt; i++)
                {
                    try
                    {
                        Component c=(Component)Comps[i];

                        if ( c.GetType() == typeof( ReadOnlyFormManager) || c.GetType() == typeof(EditFormManager) || c.GetType() == typeof(ListFormManager))
                            this.colName1.Items.Add( c.Site.Name);
                    }
                    catch { }
                }

                // The command column is filled by the same helper with the true flag.
                Common.ComboBoxFillControls(this.colCmdName, this.BindingManager.ParentControl, true);

                // Target choices are the persistence object's name when one is set, then "Form"
                // and "Clear Form Command"; dgCommands_CellValueChanged maps these strings back to
                // target types.
                this.colCmdTarget.Items.Clear();
                if (this.BindingManager.PersistenceObject != null)
                    this.colCmdTarget.Items.Add(this.BindingManager.PersistenceObject.Name);
                this.colCmdTarget.Items.Add("Form");
                this.colCmdTarget.Items.Add("Clear Form Command");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Fills the controls.
        /// </summary>
        private void FillControls(EditFormManager pMgr)
        {
            // Empty strings stay in the boxes when no domain or persistence object is set. The
            // tree is rebuilt only for a domain object, so without one the old nodes stay.
            string szName = "";
            string szNameSpace = "";
            string szPersName = "";
            string szPersNameSpace = "";

            if (pMgr.DomainObject != null)
            {
                // ToString of a Type gives its full name, which is split into class name and
                // namespace.
                ObjectNamespaceSepration(pMgr.DomainObject.ToString(), out szName, out szNameSpace);
                InitializeNode();
            }

            if (pMgr.PersistenceObject != null)
            {
                ObjectNamespaceSepration(pMgr.PersistenceObject.ToString(), out szPersName, out szPersNameSpace);
            }

            this.txtDomainObject.Text = szName;
            this.txtPersistObject.Text = szPersName;
            this.lblDmNamespace.Text = szNameSpace;
            this.lblPrNamespace.Text = szPersNameSpace;
        }


        /// <summary>
        /// Gets the property descriptor.
        /// </summary>
        /// <param name="sName">Name of the s.</param>
        /// <returns></returns>
        private PropertyDescriptor GetPropertyDescriptor(String sName)
        {
            try
            {
                // Looks the name up case-sensitively among the TypeDescriptor properties of the
                // domain object. Find returns null when no property matches; any exception, for
                // instance from a null DomainObject, is shown and also yields null.
                Type Tp = BindingManager.DomainObject;
                PropertyDescriptorCollection PDC = TypeDescriptor.GetProperties(Tp);
                return PDC.Find(sName, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return null;

        }

        /// <summary>
        /// Adds a field using the target name and source name.
        /// </summary>
        private void AddField(string szName)
        {
            try
            {
                FieldDescriptor fd = new FieldDescriptor();
                // A null descriptor means the name is not a property of the domain object, so no
                // row or descriptor is added.
                PropertyDescriptor PDescriptor = GetPropertyDescriptor(szName);
                if (PDescriptor == null)
                {
                    MessageBox.Show("Given property type is not supported.");
                    return;
                }

                string szControlType = "";
                Type myType = PDescriptor.PropertyType;

                if (myType.IsGenericType && myType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    myType = Nullable.GetUnderlyingType(myType);

                // The control is chosen from the unwrapped type: bool gives CheckBox, DateTime
                // gives DateTimePicker, byte[] gives TDPictureBox and all else TextBox. The
                // strings match colControl's items so the combo cell can show them.
                switch (myType + "")
                {
                    case "System.Boolean":
                        {
                            szControlType = "CheckBox";
                            fd.ControlType = typeof(CheckBox);
                            break;
                        }
                    case "System.DateTime":
                        {
                            szControlType = "DateTimePicker";
                            fd.ControlType = typeof(DateTimePicker);
                            break;
                        }
                    case "System.Byte[]":
                        {
                            szControlType = "TDPictureBox";
                            fd.ControlType = typeof(TDPictureBox);
                            break;
                        }
                    default:
                        {
                            szControlType = "TextBox";
                            fd.ControlType = typeof(TextBox);
                            break;
                        }
                }

                // Two overrides follow, tested on the declared type: a generic binding list
                // becomes a ListFormManager, and otherwise a type the domain assembly resolves by
                // full name becomes a ReadOnlyFormManager. So BindingList<Order> Orders maps to
                // ListFormManager, while a Customer property declared in that assembly maps to
                // ReadOnlyFormManager. EditFormManager is never chosen here; the user can pick it
                // in the combo.
                if (Common.IsGenericBindingList(PDescriptor.PropertyType))
                {
                    szControlType = "ListFormManager";
                    fd.ControlType = typeof(ListFormManager);
                }
                else
                {
                    Assembly asm = BindingManager.DomainObject.Assembly;
                    Type tt = asm.GetType(PDescriptor.PropertyType.ToString());
                    if (tt != null)
                    {
                        szControlType = "ReadOnlyFormManager";
                        fd.ControlType = typeof(ReadOnlyFormManager);
                    }
                }

                // Five values fill Property, Type, Control Type, Control Name and Validator; the
                // validator button column stays empty. A new field starts with "CreateNew" and no
                // validator.
                string[] rows = new string[] { PDescriptor.Name, PDescriptor.PropertyType.ToString(), szControlType , "CreateNew", "None" };
                // Mono raises CellValueChanged while Rows.Add fills the new row; the handlers skip it.
                bool loading = _bLoading;
                _bLoading = true;
                dgFields.Rows.Add(rows);
                _bLoading = loading;

                // add the tool tip to the appropriate cell
                if (dgFields.Rows.Count > 0)
                    dgFields.Rows[dgFields.Rows.Count - 1].Cells[5].ToolTipText = "Validator Properties";

                // The new row is scrolled into view and selected, and its Tag gets the descriptor,
                // which is how every later handler finds the descriptor of a row.
                dgFields.FirstDisplayedScrollingRowIndex = dgFields.RowCount - 1;
                dgFields.Rows[dgFields.RowCount - 1].Selected = true;
                dgFields.Rows[dgFields.RowCount - 1].Tag = fd;

                // No check looks for a property already in the grid, so adding it again gives a
                // second row and a second descriptor. MarkAdded makes CreateFields build its
                // control on OK or Apply.
                fd.DisplayName = szName;
                fd.Field = szName;
                fd.MarkAdded = true;

                BindingManager.FieldDescriptors.Add(fd);

                // Remove needs at least one row, and moving needs at least two.
                if (dgFields.Rows.Count > 0)
                    btnFldRemove.Enabled = true;
                else
                    btnFldRemove.Enabled = false;

                if (dgFields.Rows.Count > 1)
                    btnFldDown.Enabled = btnFldUp.Enabled = true;
                else
                    btnFldDown.Enabled = btnFldUp.Enabled = false;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Adds field to the mapped fields control.
        /// </summary>
        private void AddField(FieldDescriptor pFDs)
        {
            // Rebuilds a grid row, while loading, for a descriptor already bound to a control. The
            // Control Name cell shows the grid's name for a ListFormManager, the site name for
            // other form managers and TDPictureBox, and the control's Name otherwise;
            // EditFormManager and TDPictureBox names are also added to colName1's items.
            string szControlName, szControlType;

            PropertyDescriptor pDesc = GetPropertyDescriptor(pFDs.Field);

            // get the correct control name
            if (pFDs.Control.GetType() == typeof(ListFormManager))
                szControlName = ((ListFormManager)pFDs.Control).TargetGrid.Name;
            else if (pFDs.Control.GetType() == typeof(ReadOnlyFormManager))
                szControlName = ((ReadOnlyFormManager)pFDs.Control).Site.Name;
            else if (pFDs.Control.GetType() == typeof(EditFormManager))
            {
                szControlName = ((EditFormManager)pFDs.Control).Site.Name;
                this.colName1.Items.Add(szControlName);
            }
            else if (pFDs.Control.GetType() == typeof(TDPictureBox))
            {
                szControlName = ((TDPictureBox)pFDs.Control).Site.Name;
                this.colName1.Items.Add(szControlName);
            }
            else if (((Control)pFDs.Control).Name != null)
            {
                szControlName = ((Control)pFDs.Control).Name.ToString();
            }
            else
                szControlName = "CreateNew";

            // get the correct control type
            if (pFDs.Control.GetType().Name != null)
            {
                // The Control Type cell shows the class name of the bound control.
                szControlType = pFDs.Control.GetType().Name.ToString();

                switch (szControlType)
                {
                    case "ListFormManager":
                        szControlType = "ListFormManager";
                        break;
                    case "ReadOnlyFormManager":
                        szControlType = "ReadOnlyFormManager";
                        break;
                    case "EditFormManager":
                        szControlType = "EditFormManager";
                        break;
                }
            }
            else
            {
                szControlType = "TextBox";
                pFDs.ControlType = typeof(TextBox);
            }

            // get the correct validator name
            string szValidator;
            int iFirstIndex;

            // For a string such as "validator1 [Lib.Validators.DateValidator]", as
            // Component.ToString gives for a sited component, the text after the last dot up to
            // "]" is taken: IndexOf(']') minus LastIndexOf('.') is the name length plus one, so
            // the result is "DateValidator", matching the Validator combo item.
            if (pFDs.Validator != null)
            {
                szValidator = pFDs.Validator.ToString();
                iFirstIndex = szValidator.IndexOf(']') - szValidator.LastIndexOf('.');
                szValidator = szValidator.Substring(szValidator.LastIndexOf('.') + 1, iFirstIndex - 1);
            }
            else
                szValidator = "None";

            // Values in column order, with the validator button column left empty.
            object[] rows = new object[] { pDesc.Name, pDesc.PropertyType.ToString(), szControlType, szControlName, szValidator, "" };
            bool loading = _bLoading;
            _bLoading = true;
            dgFields.Rows.Add(rows);
            _bLoading = loading;

            // add the tool tip to the appropriate cell
            if (dgFields.Rows.Count > 0)
                dgFields.Rows[dgFields.Rows.Count - 1].Cells[5].ToolTipText = "Validator Properties";

            // make the type field read only for an existed control
            dgFields.Rows[dgFields.Rows.Count - 1].Cells[2].ReadOnly = true;

            // The Tag links the row to its descriptor, and MarkAdded is cleared because the
            // control already exists.
            dgFields.Rows[dgFields.Rows.Count - 1].Tag = pFDs;
            pFDs.MarkAdded = false;

            if (dgFields.Rows.Count > 0)
                btnFldRemove.Enabled = true;
            else
                btnFldRemove.Enabled = false;

            if (dgFields.Rows.Count > 1)
                btnFldDown.Enabled = btnFldUp.Enabled = true;
            else
                btnFldDown.Enabled = btnFldUp.Enabled = false;
        }

        /// <summary>
        /// Adds the command.
        /// </summary>
        /// <param name="pCDs">The p CDs.</param>
        /// <param name="szNoOfParam">The sz no of param.</param>
        private void AddCommand(EditCommandDescriptor pCDs, int szNoOfParam)
        {
            // Maps the target type to the Target column's text: "Form", "Clear Form Command", or
            // the persistence object's name for any other type; without a persistence object the
            // cell stays empty.
            string szOperType;
            if (pCDs.TargetType == eTargetType.Form)
                szOperType = "Form";
            else if (pCDs.TargetType == eTargetType.ClearForm)
                szOperType = "Clear Form Command";
            else if (BindingManager.PersistenceObject != null)
                szOperType = BindingManager.PersistenceObject.Name;
            else
                szOperType = null;

            // Display name and control type are refreshed from the bound control, so a text
            // changed directly on the form shows here.
            pCDs.DisplayName = ((Control) pCDs.Control).Text;
            pCDs.ControlType = pCDs.Control.GetType();

            // Only four values are given; the property-editor and dependents button columns stay
            // empty.
            string[] rows = new string[] { ((Control)pCDs.Control).Name.ToString(), ((Control)pCDs.Control).Text.ToString(), ((Control)pCDs.Control).GetType().Name.ToString(), szOperType };
            bool loading = _bLoading;
            _bLoading = true;
            dgCommands.Rows.Add(rows);
            _bLoading = loading;

            // add the tool tip to the appropriate cell
            if (dgCommands.Rows.Count > 0)
            {
                dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[4].ToolTipText = "Property Editor";
                dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[5].ToolTipText = "Dependent Commands";
            }
        }

        /// <summary>
        /// Adds the command.
        /// </summary>
        private void AddCommand()
        {
            try
            {
                // New commands get a default label from the number of descriptors already in the
                // list: with three descriptors the label is "command3".
                String szName = "command";
                int iCnt = BindingManager.CommandDescriptors.Count;
                string szCommandName = szName + iCnt.ToString();

                // With a persistence object the target defaults to its name, giving a
                // PersistenceMethod command; otherwise it is "Form".
                string szOperType = "Form";
                if (BindingManager.PersistenceObject != null)
                {
                    szOperType = BindingManager.PersistenceObject.Name;
                }

                string[] rows = new string[] { "CreateNew", szCommandName, "Button", szOperType, "", "" };

                bool loading = _bLoading;
                _bLoading = true;
                dgCommands.Rows.Add(rows);
                _bLoading = loading;

                // add the tool tip to the appropriate cell
                if (dgCommands.Rows.Count > 0)
                {
                    dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[4].ToolTipText = "Property Editor";
                    dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[5].ToolTipText = "Dependent Commands";
                }

                // The descriptor is appended to CommandDescriptors right after its row is added,
                // so its position matches the row's index, which is how rows and descriptors are
                // paired.
                EditCommandDescriptor cd = new EditCommandDescriptor(this.BindingManager);
                int cDescCnt = dgCommands.Rows.Count;

                cd.ControlName = "CreateNew";
                cd.DisplayName = szCommandName;

                if (szOperType == "Form")
                    cd.TargetType = eTargetType.Form;
                else
                    cd.TargetType = eTargetType.PersistenceMethod;

                cd.ControlType = typeof(Button);
                cd.PrimaryTarget = "";
                cd.MarkAdded = true;

                dgCommands.FirstDisplayedScrollingRowIndex = dgCommands.RowCount - 1;
                dgCommands.Rows[dgCommands.RowCount - 1].Selected = true;

                BindingManager.CommandDescriptors.Add(cd);
                if (dgCommands.Rows.Count > 0)
                    btnCmdRemove.Enabled = true;
                else
                    btnCmdRemove.Enabled = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Removes the command.
        /// </summary>
        private void RemoveCommand()
        {
            try
            {
                // Removes the selected row and drops the paired descriptor from the list at once,
                // whereas btnCmdRemove_Click only flags it deleted.
                EditCommandDescriptor cd = (EditCommandDescriptor)Common.GetComandDescriptorAtIndex(dgCommands.CurrentCell.RowIndex, BindingManager.CommandDescriptors);
                dgCommands.Rows.Remove(dgCommands.SelectedRows[0]);
                BindingManager.CommandDescriptors.Remove(cd);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Gets the command descriptor.
        /// </summary>
        /// <returns></returns>
        private CommandDescriptor GetCommandDescriptor()
        {
            // Returns the descriptor paired with the first selected row by its index; callers
            // check that a row is selected first.
            return Common.GetComandDescriptorAtIndex(dgCommands.SelectedRows[0].Index, BindingManager.CommandDescriptors);
        }

        /// <summary>
        /// Removes the item from the generic list.
        /// </summary>
        private void RemoveFieldDescriptor(String sName)
        {
            // Removes by name through the collection's string overload.
            BindingManager.FieldDescriptors.Remove(sName);
        }

        /// <summary>
        /// Removes the field descriptor.
        /// </summary>
        private void RemoveFieldDescriptor(FieldDescriptor fDesc)
        {
            BindingManager.FieldDescriptors.Remove(fDesc);
        }

        /// <summary>
        /// Gets the field descriptor.
        /// </summary>
        /// <returns></returns>
        private FieldDescriptor GetFieldDescriptor(string p)
        {
            // Linear search comparing each descriptor's property name with p, resolving each
            // descriptor's Field on the domain object again; returns the first match, or null when
            // none matches.
            foreach (FieldDescriptor fDesc in BindingManager.FieldDescriptors)
            {
                PropertyDescriptor pDesc = GetPropertyDescriptor(fDesc.Field);
                if (pDesc.Name == p)
                    return fDesc;
            }

            return null;
        }

        /// <summary>
        /// Gets the type of the control.
        /// </summary>
        /// <param name="szName">Name of the sz.</param>
        /// <returns></returns>
        private Type GetControlType(string szName)
        {
            // Turns the text of a Control Type cell, from colControl or colCmdType, into its Type;
            // unknown text yields null.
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

                case "TDPictureBox":
                    return typeof(TDPictureBox);

                case "ListFormManager":
                    return typeof(ListFormManager);

                case "ReadOnlyFormManager":
                    return typeof(ReadOnlyFormManager);

                case "EditFormManager":
                    return typeof(EditFormManager);
            }

            return null;
        }

        /// <summary>
        /// Separates object name and namespace from full name of object.
        /// </summary>
        /// <param name="szFullName">Name of the sz full.</param>
        /// <param name="szObjectName">Name of the sz object.</param>
        /// <param name="szNamespace">The sz namespace.</param>
        private void ObjectNamespaceSepration(String szFullName, out String szObjectName, out String szNamespace)
        {
            // Splits at the last dot: "Shop.Model.Customer" gives the name "Customer" and the
            // namespace "Shop.Model". A name without any dot makes the second Substring throw.
            szObjectName = szFullName.Substring(szFullName.LastIndexOf('.') + 1);
            szNamespace = szFullName.Substring(0, szFullName.LastIndexOf('.'));
        }

        /// <summary>
        /// Binds the descriptor to an existing control picked in the Control Name column: looks it
        /// up on the parent by name, records its type, name and instance, clears MarkAdded so
        /// nothing is created for it, and writes the type name into the selected row's Control Type
        /// cell.
        /// </summary>
        private void SetControlToField(String szName, ref FieldDescriptor fDs)
        {
            try
            {    
                Component comp = new Component();
                comp = Common.GetFormControl(this.BindingManager.ParentControl, szName);

                fDs.ControlType = comp.GetType();
                fDs.ControlName = szName;
                fDs.Control = comp;
                fDs.MarkAdded = false;

                if (comp.GetType() == typeof(EditFormManager))
                    dgFields.SelectedRows[0].Cells[2].Value = "EditFormManager";
                else if (comp.GetType() == typeof(ListFormManager))
                    dgFields.SelectedRows[0].Cells[2].Value = "ListFormManager";
                else if (comp.GetType() == typeof(ReadOnlyFormManager))
                    dgFields.SelectedRows[0].Cells[2].Value = "ReadOnlyFormManager";
                else
                    dgFields.SelectedRows[0].Cells[2].Value = comp.GetType().Name.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Updates the combo box.
        /// </summary>
        /// <param name="fDs">The f ds.</param>
        private void UpdateComboBox(ref FieldDescriptor fDs)
        {
            // Swaps the selected row's Control Name cell for a new combo cell listing the parent's
            // controls of the type now in the Control Type cell, plus "CreateNew" as its value.
            // MarkAdded means a new control will be created unless the user then picks an existing
            // one.
            DataGridViewComboBoxCell combo = (DataGridViewComboBoxCell) dgFields.SelectedRows[0].Cells[3];
            combo.Items.Clear();
            combo = Common.FillComboCell(this.BindingManager.ParentControl, dgFields.SelectedRows[0].Cells[2].Value.ToString());
            combo.Items.Add("CreateNew");
            combo.Value = "CreateNew";

            dgFields.SelectedRows[0].Cells[3] = combo;

            fDs.MarkAdded = true;
        }

        /// <summary>
        /// Sets the validator.
        /// </summary>
        /// <param name="fDs">The f ds.</param>
        private void SetValidator(FieldDescriptor fDs)
        {
            // Replaces the field's validator with a new one of the kind chosen in the Validator
            // cell. Any previous validator is destroyed through the designer host first, so it
            // leaves the designed form; each new one is created through the host with a default
            // error message, and "None" leaves the field without one.
            IDesignerHost Host =(IDesignerHost)FieldDesigner.GetService(typeof(IDesignerHost));
            String sValidator = dgFields.SelectedRows[0].Cells[4].Value.ToString();

            if (fDs.Validator != null)
                Host.DestroyComponent(fDs.Validator);

            Component c;
            switch (sValidator)
            {
                case "DateRangeValidator":
                    c = (Component)Host.CreateComponent(typeof(DateRangeValidator));
                    fDs.Validator = (BaseValidator)c;
                    fDs.Validator.ErrorMessage = "Date is out of range.";
                    break;
                case "DateValidator":
                    c = (Component)Host.CreateComponent(typeof(DateValidator));
                    fDs.Validator = (BaseValidator)c;
                    fDs.Validator.ErrorMessage = "Date is not Valid.";
                    break;
                case "NumericValidator":
                    c = (Component)Host.CreateComponent(typeof(NumericValidator));
                    fDs.Validator = (BaseValidator)c;
                    fDs.Validator.ErrorMessage = "Invalid numeric vlaue.";
                    break;
                case "NumericRangeValidator":
                    c = (Component)Host.CreateComponent(typeof(NumericRangeValidator));
                    fDs.Validator = (BaseValidator)c;
                    fDs.Validator.ErrorMessage = "Value is out of range.";
                    break;
                case "RegularExpressionValidator":
                    c = (Component)Host.CreateComponent(typeof(RegularExpressionValidator));
                    fDs.Validator = (BaseValidator)c;
                    fDs.Validator.ErrorMessage = "Invalid regular expression.";
                    break;
                case "RequiredFieldValidator":
                    c = (Component)Host.CreateComponent(typeof(RequiredFieldValidator));
                    fDs.Validator = (BaseValidator)c;
                    fDs.Validator.ErrorMessage = "Require field.";
                    break;
                case "TextValidator":
                    c = (Component)Host.CreateComponent(typeof(TextValidator));
                    fDs.Validator = (BaseValidator)c;
                    fDs.Validator.ErrorMessage = "Invalid text value.";
                    break;
                case "ListValidator":
                    c = (Component)Host.CreateComponent(typeof(ListValidator));
                    fDs.Validator = (BaseValidator)c;
                    fDs.Validator.ErrorMessage = "Invalide list.";
                    break;
                case "None":
                    fDs.Validator = null;
                    break;
            }

            // The validator is tied to the field's control only when that control exists; a field
            // still waiting for its control gets no ControlToValidate here.
            if (fDs.Control != null && fDs.Validator != null)
                fDs.Validator.ControlToValidate = fDs.Control;
        }

        /// <summary>
        /// Moves the row up or down, according to the index parameter.
        /// </summary>
        /// <param name="pIndex">The p index.</param>
        private void MoveRow(int pIndex)
        {
            // Moves the selected row to pIndex by removing and reinserting it; the row keeps its
            // Tag, so the descriptor moves with it. Pressing up on row 2 calls MoveRow(1).
            // Selection is then cleared and set on the moved row and its first cell, so the next
            // click acts on it.
            DataGridViewRow row = new DataGridViewRow();
            row = dgFields.SelectedRows[0];
            dgFields.Rows.Remove(row);
            dgFields.Rows.Insert(pIndex, row);
            dgFields.CurrentCell.Selected = false;
            row.Selected = false;

            dgFields.Rows[pIndex].Selected = true;
            dgFields.Rows[pIndex].Cells[0].Selected = true;
        }

        /// <summary>
        /// Sets the target properties.
        /// </summary>
        /// <param name="pCDs">The p CDs.</param>
        private void SetTargetProperties(EditCommandDescriptor pCDs)
        {
            try
            {
                // For a Form target, the editor lists the forms from DTEManager.GetForms and
                // starts from the command's current target, method and AutoPopulate. Changes are
                // taken only on OK with a chosen target name, and only when target, method or
                // AutoPopulate differ.
                if (pCDs.TargetType == eTargetType.Form)
                {
                    FormTargetItem target = new FormTargetItem();
                    target.FormControl = this.BindingManager;
                    target.CommandDescriptor = pCDs;
                    target.ParameterDescriptors = pCDs.ParameterDescriptors;
                    Targets.TargetList = DTEManager.GetForms();

                    if (pCDs.TargetFormPersistence != null)
                        target.PersistenceObjectType = pCDs.TargetFormPersistence;
                    target.TargetMethod = pCDs.PrimaryMethodDefinition;
                    target.TargetName = pCDs.PrimaryTarget;
                    target.AutoPopulate = pCDs.AutoPopulate;

                    using (PropertyEditor pe = new PropertyEditor(target))
                    {
                        DialogResult dr = pe.ShowDialog(this);

                        if (dr == DialogResult.OK && target.TargetName != null)
                        {
                            if (pCDs.PrimaryTarget != target.TargetName || pCDs.PrimaryMethodDefinition != target.TargetMethod ||
                                pCDs.AutoPopulate != target.AutoPopulate)
                            {
                                // On a new method definition, Common.SplitMethodDefinition splits
                                // it into the descriptor on the primary side and TargetMethod is
                                // copied from PrimaryTarget; only then does PrimaryTarget take the
                                // name picked in the dialog.
                                pCDs.TargetFormPersistence = target.PersistenceObjectType;
                                if (pCDs.PrimaryMethodDefinition != target.TargetMethod)
                                {
                                    pCDs.PrimaryMethodDefinition = target.TargetMethod;

                                    Common.SplitMethodDefinition(target.PersistenceObjectType, pCDs, true);
                                    pCDs.TargetMethod = pCDs.PrimaryTarget;
                                }
                                pCDs.PrimaryTarget = target.TargetName;
                                pCDs.AutoPopulate = target.AutoPopulate;
                            }
                        }
                    }
                }
                else if (pCDs.TargetType == eTargetType.PersistenceMethod)
                {
                    // Persistence-method targets list the methods Common.GetMethods returns for
                    // the persistence and domain objects. After OK a changed secondary method is
                    // applied only for a Save operation, a changed primary method is split again,
                    // and the operation type is always copied.
                    TargetItemForEditControl target = new TargetItemForEditControl();
                    target.FormControl = pCDs.BindingMgr;
                    target.CommandDescriptor = pCDs;
                    target.PrimaryMethodParameters = pCDs.ParameterDescriptors;
                    target.SecondaryMethodParameters = pCDs.SecondaryMethodParameterDescriptors;
                    Targets.TargetList = Common.GetMethods(BindingManager.PersistenceObject, BindingManager.DomainObject);

                    if (pCDs.PrimaryMethodDefinition != null)
                        target.PrimaryMethod = pCDs.PrimaryMethodDefinition;
                    if (pCDs.SecondaryMethodDefinition != null)
                        target.SecondaryMethod = pCDs.SecondaryMethodDefinition;
                    target.Operation = pCDs.OperationType;

                    using (PropertyEditor pe = new PropertyEditor(target))
                    {
                        DialogResult dr = pe.ShowDialog(this);
                        if (dr == DialogResult.OK)
                        {
                            if (target.Operation == EOperation.Save && target.SecondaryMethod != null && pCDs.SecondaryMethodDefinition != target.SecondaryMethod)
                            {
                                pCDs.SecondaryMethodDefinition = target.SecondaryMethod;
                                Common.SplitMethodDefinition(BindingManager.PersistenceObject, pCDs, false);
                            }
                            if (target.PrimaryMethod != null && pCDs.PrimaryMethodDefinition != target.PrimaryMethod)
                            {
                                pCDs.PrimaryMethodDefinition = target.PrimaryMethod;
                                Common.SplitMethodDefinition(BindingManager.PersistenceObject, pCDs, true);
                            }
                            pCDs.OperationType = target.Operation;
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
        /// Sets the parameters configuration.
        /// </summary>
        /// <param name="pCDs">The p CDs.</param>
        private void SetParametersConfiguration(EditCommandDescriptor pCDs)
        {
            try
            {
                // Passes the selected row's Target and Control Name values and the descriptor's
                // parameters to the dialog. For a persistence method the definition from its first
                // space on is passed, so "Customer Load(int id)" becomes " Load(int id)"; other
                // targets pass PrimaryTarget. Parameters are replaced only on OK.
                using (ParameterConfiguration pConf = new ParameterConfiguration(this.BindingManager.ParentControl))
                {
                    pConf.SelectedObject = this.BindingManager.DomainObject;
                    pConf.SelectedTarget = dgCommands.SelectedRows[0].Cells[3].Value.ToString();
                    pConf.SelectedCommand = dgCommands.SelectedRows[0].Cells[0].Value.ToString();
                    pConf.ParameterDescriptors = pCDs.ParameterDescriptors;

                    if (pCDs.TargetType == eTargetType.PersistenceMethod)
                        pConf.MethodDefinition = pCDs.PrimaryMethodDefinition.Substring(pCDs.PrimaryMethodDefinition.IndexOf(" "));
                    else
                        pConf.MethodDefinition = pCDs.PrimaryTarget;

                    DialogResult dr = pConf.ShowDialog(this);

                    if (dr == DialogResult.OK)
                        pCDs.ParameterDescriptors = pConf.ParameterDescriptors;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sets the dependent configuration.
        /// </summary>
        /// <param name="pCDs">The p CDs.</param>
        private void SetDependentConfiguration(EditCommandDescriptor pCDs)
        {
            try
            {
                // The dependents dialog edits the command's list of dependent commands, which is
                // written back only on OK.
                using (DependentsConfiguration pConf = new DependentsConfiguration(this.BindingManager.ParentControl, typeof(EditCommandDescriptor), pCDs))
                {                    
                    pConf.DependentCommandDescriptors = pCDs.DependentCommandDescriptors;
                    
                    DialogResult dr = pConf.ShowDialog(this);

                    if (dr == DialogResult.OK)
                        pCDs.DependentCommandDescriptors = pConf.DependentCommandDescriptors;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Updates the controls.
        /// </summary>
        private void UpdateControls()
        {
            // a good time to update the modified control text
            foreach (CommandDescriptor editDes in BindingManager.CommandDescriptors)
            {
                // Pushes each command's DisplayName into its control's Text. Every type other than
                // LinkLabel is cast to Button, and the control must already exist, which is why
                // callers run this after CreateCommands.
                if (editDes.ControlType == typeof(LinkLabel))
                    ((LinkLabel)editDes.Control).Text = editDes.DisplayName;
                else
                    ((Button)editDes.Control).Text = editDes.DisplayName;
            }

            // After rows were moved, FieldDescriptors is reordered to match the grid. With list
            // [A, B] and grid [B, A]: at row 0, B's index is 1, so B is removed and inserted at 0,
            // giving [B, A]; at row 1, A's index is already 1.
            if (_rowIndexChanged)
            {
                int iCount = -1;
                foreach (DataGridViewRow row in dgFields.Rows)
                {
                    FieldDescriptor fd = GetFieldDescriptor(row.Cells[0].Value.ToString());
                    iCount++;

                    if (fd != null)
                    {
                        int iFdCount = BindingManager.FieldDescriptors.IndexOf(fd);

                        if (iFdCount != iCount)
                        {
                            BindingManager.FieldDescriptors.Remove(fd);
                            BindingManager.FieldDescriptors.Insert(iCount, fd);
                        }
                    }
                }
            }
        }
        #endregion

        #region Events
        private void EditFormManagerConfiguration_Load(object sender, EventArgs e)
        {
            // A manager with no domain object yet gets the selection wizard first; if the user
            // cancels, the dialog closes at once through btnCancel_Click.
            if (this.BindingManager.DomainObject == null)
            {
                using (ObjectSelectionWizard os = new ObjectSelectionWizard((ITypeDiscoveryService)BindingManager.Site.GetService(typeof(ITypeDiscoveryService))))
                {
                    DialogResult dr = os.ShowDialog(this);

                    if (dr == DialogResult.OK)
                    {
                        this.BindingManager.DomainObject = os.SelectedDomainObject;
                        this.BindingManager.PersistenceObject = os.SelectedPersistentObject;
                        // RefreshCommandTargets also reruns FillControls, filling the name boxes
                        // and the tree for the chosen objects.
                        RefreshCommandTargets();
                    }
                    else
                        btnCancel_Click(sender, e);
                }
            }
            // Buttons are enabled only when rows exist, and Apply starts disabled until an edit
            // enables it.
            if (dgFields.Rows.Count > 0)
                btnFldRemove.Enabled = btnFldDown.Enabled = btnFldUp.Enabled = true;
            else
                btnFldRemove.Enabled = btnFldDown.Enabled = btnFldUp.Enabled = false;

            if (dgCommands.Rows.Count > 0)
                btnCmdRemove.Enabled = true;
            else
                btnCmdRemove.Enabled = false;

            this.btnFldApply.Enabled = false;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Fields are committed before commands; the parent then grows if needed so the next
            // command position fits inside it.
            CreateFields();
            CreateCommands();

            Point pt = new Point();
            Common.GetCommandPosition(this.BindingManager.ParentControl, out pt);


            Size sz = this.BindingManager.ParentControl.Size;
            // Growth keeps a margin: with height 300 and the command point at Y 290, 300 is below
            // 330, so the height grows by 330 - 300 + 60 = 90 to 390, that is Y + 100. Width
            // likewise becomes X + 90 when X + 50 exceeds it.
            if (sz.Height < pt.Y + 40)
                sz.Height += (pt.Y + 40 - sz.Height) + 60;

            if (sz.Width < pt.X + 50)
                sz.Width += (pt.X + 50 - sz.Width) + 40;

            this.BindingManager.ParentControl.Size = sz;

            // Control texts and field order are pushed only when something set _controlChanged.
            if (_controlChanged)
            {
                UpdateControls();
            }
            
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (_applied)
                DialogResult = DialogResult.OK;
            else
                DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnFldAdd_Click(object sender, EventArgs e)
        {
            // Adds a row for each top-level node in the tree's multi-selection, in tree order; the
            // tree built by InitializeNode has only top-level nodes.
            TreeNodeCollection tNodeCol = tvFields.Nodes;
            IEnumerator eNum = tNodeCol.GetEnumerator();         
            while (eNum.MoveNext())
            {
                TreeNode tNode = (TreeNode)eNum.Current;
                if (tvFields.IsSelectedNode(tvFields.SelNodes, tNode))
                    AddField(tNode.Text);
            }
     
            if (dgFields.Rows.Count > 0)
                btnFldRemove.Enabled = true;
            else
                btnFldRemove.Enabled = false;

            if (dgFields.Rows.Count > 1)
                btnFldDown.Enabled = btnFldUp.Enabled = true;
            else
                btnFldDown.Enabled = btnFldUp.Enabled = false;

            // Any added field leaves uncommitted work, so Apply becomes available.
            this.btnFldApply.Enabled = true;
        }

        private void tvFields_LostFocus(object sender, EventArgs e)
        {
            // Clears the tree's multi-selection.
            tvFields.SelNodes.Clear();
        }

        private void tvFields_DoubleClick(object sender, EventArgs e)
        {
            // Double-click adds the whole current selection, not only the clicked node.
            btnFldAdd_Click(this, e);
        }

        private void dgCommands_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // The grid removes the row itself after this event, so the descriptor is only flagged
            // and CreateCommands drops it on OK or Apply. Count > 1 is tested because the row
            // about to go is still counted here.
            if (dgCommands.Rows.Count == 0 || dgCommands.SelectedRows.Count == 0)
                return;

            CommandDescriptor cmDescriptor = GetCommandDescriptor();
            cmDescriptor.MarkDeleted = true;

            if (dgCommands.Rows.Count > 1)
                btnCmdRemove.Enabled = true;
            else
                btnCmdRemove.Enabled = false;

            this.btnFldApply.Enabled = true;
        }

        private void btnCmdRemove_Click(object sender, EventArgs e)
        {
            if ( dgCommands.Rows.Count == 0  || dgCommands.SelectedRows.Count == 0 )
                return;
            // The index is kept before removal so the row above can be selected afterwards. The
            // descriptor is flagged and stays in the list until CreateCommands removes it.
            int rowIndex = dgCommands.SelectedRows[0].Index;
            CommandDescriptor cmDescriptor = GetCommandDescriptor();

            cmDescriptor.MarkDeleted = true;
            dgCommands.Rows.Remove(dgCommands.SelectedRows[0]);


            if (dgCommands.Rows.Count > 0)
                btnCmdRemove.Enabled = true;
            else
                btnCmdRemove.Enabled = false;
            if (rowIndex > 0)
                dgCommands.Rows[rowIndex - 1].Selected = true;
            this.btnFldApply.Enabled = true;

        }

        private void btnDomainBrowse_Click(object sender, EventArgs e)
        {
            // Picking a different domain object discards all field descriptors and rows, since
            // they name properties of the old type, then refills the boxes and the tree; commands
            // are kept.
            using (ObjectSelection osl = new ObjectSelection(PageType.DomainObjectPage, this.BindingManager.DomainObject))
            {
                osl.SelectedObject = this.BindingManager.DomainObject;
                osl.Assemblies = DTEManager.GetReferencedAssemblies(BindingManager.Site);

                DialogResult dr = osl.ShowDialog(this);

                if (dr == DialogResult.OK)
                {
                    if (this.BindingManager.DomainObject != osl.SelectedObject)
                    {
                        this.BindingManager.FieldDescriptors.Clear();
                        this.dgFields.Rows.Clear();
                        this.BindingManager.DomainObject = osl.SelectedObject;
                        FillControls(this.BindingManager);
                    }
                }
            }
        }

        private void btnPersistBrowse_Click(object sender, EventArgs e)
        {
            // A new persistence object refreshes the target list, then UpdateCommands drops
            // commands aimed at methods of the previous one.
            using (ObjectSelection osPer = new ObjectSelection(PageType.PersistentObjectPage, this.BindingManager.PersistenceObject))
            {
                osPer.SelectedObject = this.BindingManager.PersistenceObject;
                osPer.Assemblies = DTEManager.GetReferencedAssemblies(BindingManager.Site);

                DialogResult dr = osPer.ShowDialog(this);

                if (dr == DialogResult.OK)
                {
                    if (this.BindingManager.PersistenceObject != osPer.SelectedObject)
                    {
                        this.BindingManager.PersistenceObject = osPer.SelectedObject;
                        RefreshCommandTargets();
                        UpdateCommands();
                    }
                }
            }
        }

        private void RefreshCommandTargets()
        {
            FillControls(this.BindingManager);

            this.colCmdTarget.Items.Clear();
            if (this.BindingManager.PersistenceObject != null)
                this.colCmdTarget.Items.Add(this.BindingManager.PersistenceObject.Name);
            this.colCmdTarget.Items.Add("Form");
            this.colCmdTarget.Items.Add("Clear Form Command");
        }

        private void UpdateCommands()
        {
            // Goes backwards so removing persistence-method commands skips none; the grid is then
            // rebuilt from the remaining descriptors. Commands with no control yet, added but not
            // applied, are dropped as well.
            int iCount = BindingManager.CommandDescriptors.Count - 1;
        
            for (int i = iCount; i >= 0; i--)
            {
                CommandDescriptor cmd = BindingManager.CommandDescriptors[i];
                if (cmd.TargetType == eTargetType.PersistenceMethod)
                    BindingManager.CommandDescriptors.Remove(cmd);
            }

            dgCommands.Rows.Clear();

            ArrayList cmdDescriptors = new ArrayList(BindingManager.CommandDescriptors);
            foreach (EditCommandDescriptor cmdDes in cmdDescriptors)
            {
                if (cmdDes.Control == null)
                    this.BindingManager.CommandDescriptors.Remove(cmdDes);
                else
                    AddCommand(cmdDes, 2);
            }
        }

        private void btnFldNConvention_Click(object sender, EventArgs e)
        {
            // Edits the manager's NamingConvention; only OK stores the new value.
            using (NamingConvention nc = new NamingConvention())
            {
                nc.ConventionalName = BindingManager.NamingConvention;

                DialogResult dr = nc.ShowDialog(this);

                if (dr == DialogResult.OK)
                    BindingManager.NamingConvention = nc.ConventionalName;
            }
        }

        private void dgFields_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Ignored while rows are filled programmatically. The edited row is taken as the
                // first selected row, which relies on the grid's single full-row selection.
                if (dgFields.CurrentCell != null && _bLoading == false)
                {
                    FieldDescriptor fDs;
                    fDs = (FieldDescriptor)dgFields.SelectedRows[0].Tag;

                    // Column 2 is Control Type (0 and 1 are read-only and share its case): the new
                    // type updates the descriptor and resets the Control Name choices. Column 3
                    // binds an existing control or returns to creating one, locking or unlocking
                    // the type cell. Column 4 replaces the validator.
                    switch (dgFields.CurrentCell.ColumnIndex)
                    {
                        case 0:
                        case 1:
                        case 2:
                            fDs.ControlType = GetControlType(dgFields.SelectedRows[0].Cells[2].Value.ToString());
                            UpdateComboBox(ref fDs);
                            this.btnFldApply.Enabled = true;
                            break;
                        case 3:
                            {
                                string sControlName = dgFields.SelectedRows[0].Cells[3].Value.ToString();

                                if (sControlName != "CreateNew")
                                {
                                    SetControlToField(sControlName, ref fDs);
                                    dgFields.SelectedRows[0].Cells[2].Value = fDs.ControlType.Name.ToString();
                                    dgFields.SelectedRows[0].Cells[2].ReadOnly = true;
                                }
                                else
                                {
                                    fDs.MarkAdded = true;
                                    dgFields.SelectedRows[0].Cells[2].ReadOnly = false;
                                }
                            }
                            break;
                        case 4:
                            {

                                SetValidator(fDs);
                                break;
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
        /// Handles the CellClick event of the dgFields control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellEventArgs"/> instance containing the event data.</param>
        private void dgFields_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks in the validator button column open a property editor on the field's
            // validator; header clicks (RowIndex < 0) and rows without a validator do nothing.
            if (dgFields.CurrentCell == null)
                return;

            if (e.RowIndex < 0)
                return;

            try
            {
                FieldDescriptor fDesc;
                fDesc = (FieldDescriptor)dgFields.SelectedRows[0].Tag;
                if (dgFields.CurrentCell.ColumnIndex == 5 && fDesc.Validator != null)
                {
                    BaseValidator validator = fDesc.Validator;
                    using (PropertyEditor pe = new PropertyEditor(validator))
                    {
                        DialogResult dr = pe.ShowDialog();
                        if (dr == DialogResult.OK)
                            fDesc.Validator = validator;
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnFldUp_Click(object sender, EventArgs e)
        {
            if (dgFields.Rows.Count == 0 || dgFields.SelectedRows.Count == 0)
                return;

            // Row 0 cannot move up; the flags make OK or Apply reorder the descriptors and push
            // control texts.
            int iIndex = dgFields.SelectedRows[0].Index;
            if (iIndex > 0)
            {
                MoveRow(iIndex - 1);
                _rowIndexChanged = true;
                this.btnFldApply.Enabled = true;
                _controlChanged = true;
            }
        }

        private void btnFldDown_Click(object sender, EventArgs e)
        {
            if (dgFields.Rows.Count == 0 || dgFields.SelectedRows.Count == 0)
                return;

            int iIndex = 0;
            iIndex = dgFields.SelectedRows[0].Index;
            // The last row cannot move down.
            if (iIndex < dgFields.Rows.Count - 1)
            {
                MoveRow(iIndex + 1);
                _rowIndexChanged = true;
                this.btnFldApply.Enabled = true;
                _controlChanged = true;
            }
            _controlChanged = true;
            this.btnFldApply.Enabled = true;
        }

        private void dgFields_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            if (dgFields.Rows.Count == 0 || dgFields.SelectedRows.Count == 0)
                return;

            // Only flags the descriptor; the grid deletes the row itself after this event. The
            // button checks use Count > 1 because that row is still counted.
            DataGridViewRow row = MarkFieldDescriptorAsRemoved();

            if (dgFields.Rows.Count > 1)
                btnFldRemove.Enabled = btnFldDown.Enabled = btnFldUp.Enabled = true;
            else
                btnFldRemove.Enabled = btnFldDown.Enabled = btnFldUp.Enabled = false;

            this.btnFldApply.Enabled = true;
        }

        private DataGridViewRow MarkFieldDescriptorAsRemoved()
        {
            // remove the item
            DataGridViewRow row = new DataGridViewRow();
            // Flags the selected row's descriptor for deletion and returns the row; the descriptor
            // stays in FieldDescriptors until CreateFields.
            row = dgFields.SelectedRows[0];
            FieldDescriptor fd;
            fd = (FieldDescriptor)dgFields.SelectedRows[0].Tag;
            fd.MarkDeleted = true;
            return row;
        }

        private void btnFldRemove_Click(object sender, EventArgs e)
        {
            if (dgFields.Rows.Count == 0 || dgFields.SelectedRows.Count == 0)
                return;

            int iIndex = 0;
            iIndex = dgFields.SelectedRows[0].Index;

            // After removal the previous row is selected, unless the first row was removed.
            if (iIndex >= 0 && iIndex <= dgFields.Rows.Count - 1)
            {
                DataGridViewRow row = MarkFieldDescriptorAsRemoved();

                dgFields.Rows.Remove(row);

                if (iIndex > 0)
                    dgFields.Rows[iIndex - 1].Selected = true;
            }

            if (dgFields.Rows.Count > 0)
                btnFldRemove.Enabled = true;
            else
                btnFldRemove.Enabled = false;

            if (dgFields.Rows.Count > 1)
                btnFldDown.Enabled = btnFldUp.Enabled = true;
            else
                btnFldDown.Enabled = btnFldUp.Enabled = false;

            this.btnFldApply.Enabled = true;
        }

        private void btnCmdAdd_Click(object sender, EventArgs e)
        {
            // Commands need target choices, so without a persistence object the user picks one
            // first; cancelling that adds no command.
            if (this.BindingManager.PersistenceObject == null)
            {
                using (ObjectSelection osPer = new ObjectSelection(PageType.PersistentObjectPage, BindingManager.PersistenceObject))
                {
                    osPer.SelectedObject = this.BindingManager.PersistenceObject;
                    osPer.Assemblies = DTEManager.GetReferencedAssemblies(BindingManager.Site);

                    DialogResult dr = osPer.ShowDialog(this);

                    if (dr == DialogResult.OK)
                    {
                        this.BindingManager.PersistenceObject = osPer.SelectedObject;

                        RefreshCommandTargets();
                        AddCommand();
                    }
                }
            }
            else
                AddCommand();

            if (dgCommands.Rows.Count > 0)
                btnCmdRemove.Enabled = true;
            else
                btnCmdRemove.Enabled = false;

            this.btnFldApply.Enabled = true;
        }

        /// <summary>
        /// Handles the CellValueChanged event of the dgCommands control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellEventArgs"/> instance containing the event data.</param>
        private void dgCommands_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Same loading guard as the fields grid. The descriptor is found by the selected
                // row's index, and a row without one is ignored.
                if (dgCommands.CurrentCell != null && !_bLoading)
                {
                    EditCommandDescriptor cmd;
                    cmd = (EditCommandDescriptor)Common.GetComandDescriptorAtIndex(dgCommands.SelectedRows[0].Index, BindingManager.CommandDescriptors);

                    if (cmd == null)
                        return;

                    btnFldApply.Enabled = true;

                    switch (dgCommands.CurrentCell.ColumnIndex)
                    {
                        // Column 0 picks the control: an existing name binds the command to it,
                        // copies its type name and text into the row and locks the type;
                        // "CreateNew" unlocks the type and flags the command for creation.
                        // Controls other than LinkLabel are read as Button.
                        case 0:
                            cmd.ControlName = dgCommands.SelectedRows[0].Cells[0].Value.ToString();
                            if (cmd.ControlName != "CreateNew")
                            {
                                cmd.MarkAdded = false;
                                cmd.Control = Common.GetFormControl(this.BindingManager.ParentControl, cmd.ControlName);
                                cmd.ControlType = cmd.Control.GetType();

                                dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[2].Value = cmd.Control.GetType().Name.ToString();
                                dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[2].ReadOnly = true;
                                if (cmd.Control.GetType() == typeof(LinkLabel))
                                    dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[1].Value = ((LinkLabel)cmd.Control).Text;
                                else
                                    dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[1].Value = ((Button)cmd.Control).Text;
                            }
                            else
                            {
                                cmd.MarkAdded = true;
                                dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[2].ReadOnly = false;
                            }
                            break;
                        case 1:
                            {
                                // An emptied label is restored from DisplayName. Changing the
                                // label of a command that already has a control sets
                                // _controlChanged, so UpdateControls renames the control on OK or
                                // Apply.
                                if (dgCommands.SelectedRows[0].Cells[1].Value == null)
                                {
                                    dgCommands.SelectedRows[0].Cells[1].Value = cmd.DisplayName;
                                    return;
                                }
                                else
                                    cmd.DisplayName = dgCommands.SelectedRows[0].Cells[1].Value.ToString();
                                if (cmd.Control != null)
                                {
                                    _controlChanged = true;
                                    this.btnFldApply.Enabled = true;
                                }
                                break;
                            }
                        case 2:
                            {
                                // Unknown type text gives a null ControlType.
                                cmd.ControlType = GetControlType(dgCommands.SelectedRows[0].Cells[2].Value.ToString());
                                break;
                            }
                        case 3:
                            {
                                // The persistence object's name selects a persistence method.
                                // "Form" and "Clear Form Command" map to their target types and
                                // anything else to None; these other targets also go through
                                // Common.ResetCommandProperties.
                                if (dgCommands.SelectedRows[0].Cells[3].Value.ToString() == this.BindingManager.PersistenceObject.Name)
                                    cmd.TargetType = eTargetType.PersistenceMethod;
                                else
                                {
                                    switch (dgCommands.SelectedRows[0].Cells[3].Value.ToString())
                                    {
                                        case "Form":
                                            cmd.TargetType = eTargetType.Form;
                                            break;
                                        case "Clear Form Command":
                                            cmd.TargetType = eTargetType.ClearForm;
                                            break;
                                        default:
                                            cmd.TargetType = eTargetType.None;
                                            break;
                                    }
                                    Common.ResetCommandProperties(cmd);
                                }
                                break;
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
        /// Handles the CellClick event of the dgCommands control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellEventArgs"/> instance containing the event data.</param>
        private void dgCommands_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Column 4 opens the target property editor and column 5 the dependents dialog;
                // rows without a descriptor and header clicks do nothing.
                if (dgCommands.CurrentCell != null)
                {
                    EditCommandDescriptor cmd;
                    cmd = (EditCommandDescriptor)Common.GetComandDescriptorAtIndex(dgCommands.SelectedRows[0].Index, BindingManager.CommandDescriptors);

                    if (cmd == null)
                        return;

                    if (e.RowIndex < 0)
                        return;

                    switch (dgCommands.CurrentCell.ColumnIndex)
                    {
                        case 4:
                            SetTargetProperties(cmd);
                            break;
                        case 5:
                            SetDependentConfiguration(cmd);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void chkShowAll_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilds the tree so the four filtered properties appear or disappear.
            InitializeNode();
        }

        private void btnFldApply_Click(object sender, EventArgs e)
        {
            // Commits like OK but keeps the dialog open and leaves the parent's size alone;
            // _applied makes a later Cancel return OK.
            CreateFields();
            CreateCommands();

            if (_controlChanged)
                UpdateControls();

            _applied = true;

            this.btnFldApply.Enabled = false;
        }

        private void tvFields_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode theNode = null;
            try
            {
                // Makes the node under the pointer the selected node as the button goes down; a
                // click on empty space leaves SelectedNode null. MouseEventArgs coordinates are
                // already relative to the tree.
                Point pt = new Point(e.X, e.Y);
                tvFields.PointToClient(pt);

                theNode = tvFields.GetNodeAt(pt);
                tvFields.SelectedNode = theNode;
                if (theNode == null)
                    return;

                if (!theNode.Bounds.Contains(pt))
                    return;
            }
            catch (Exception)
            {
            }
        }

        private void tvFields_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Starts a move drag carrying the dragged TreeNode.
            this.DoDragDrop(e.Item, DragDropEffects.Move);
        }

        private void dgFields_DragEnter(object sender, DragEventArgs e)
        {
            // Drops are accepted only for data of type TreeNode, named by its full type name.
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode"))
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        private void dgFields_DragDrop(object sender, DragEventArgs e)
        {
            // A drop adds the tree's current selection through btnFldAdd_Click rather than only
            // the dragged item.
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode"))
                btnFldAdd_Click(sender, e);
        }
        #endregion

        #region Accessors
        /// <summary>
        /// The designer of the manager being edited; its IDesignerHost service creates and destroys
        /// every component this dialog adds.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public EditFormManagerDesigner FieldDesigner
        {
            get { return _fbMgrDesigner; }
            set { _fbMgrDesigner = value; }
        }

        /// <summary>
        /// The EditFormManager being configured. Its descriptor lists, domain and persistence
        /// objects and ParentControl are read and changed directly, so descriptor edits reach the
        /// manager at once; only creating controls waits for OK or Apply.
        /// </summary>
        public EditFormManager BindingManager
        {
            get { return _fbMgr; }
            set { _fbMgr = value; }
        }
        #endregion

        private void OnHelpClicked(object sender, CancelEventArgs e)
        {
            // Passes the topic key "Edit" to BaseForm's ShowHelp.
            ShowHelp("Edit");
        }
    }
}
