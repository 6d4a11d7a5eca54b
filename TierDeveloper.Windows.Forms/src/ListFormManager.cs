/*
 * ListFormManager binds a DataGridView to a BindingSource and keeps the form's command controls
 * enabled or disabled to match the grid's state and the user's authorization. Data comes in
 * through the DataSource or BindingSource properties or the CreateDataBindings overloads. These
 * create or replace _bindingSource and point TargetGrid at it with column auto-generation turned
 * off. Grid event handlers are attached only in EndInit, so TargetGrid must be assigned before
 * then. Row-operation commands are switched by reflection on a public "Enabled" property after
 * binding completes and on cell clicks. SetAccessability adds Enterprise Library authorization
 * checks when policy injection is in use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using TierDeveloper.Windows.Forms.Designer;
using TierDeveloper.Windows.Forms.Utility;
using System.Drawing.Drawing2D;

namespace TierDeveloper.Windows.Forms
{
    [global::System.Serializable()]
    [global::System.ComponentModel.Designer(typeof(ListFormManagerDesigner))]
    [ToolboxItem(true)]
    [Category("IxteVik WinControls")]
    [ToolboxBitmap(typeof(ListFormManager), "Images.listformmanager.bmp")]
    public class ListFormManager : FormManager
    {
        /// <summary>
        /// Backing field for TargetGrid; it is read by the event handlers and may be set to null by
        /// GetGridView when the grid cannot be found on the parent form.
        /// </summary>
        private DataGridView _dgvwList;
        /// <summary>
        /// Records the last value given to the constructors or the DataSource setter; the
        /// DataSource getter reads from _bindingSource instead, not from this field.
        /// </summary>
        protected object _dataSource;
        /// <summary>
        /// The grid's DataSource once bound; CreateDataBindings(false) and the public
        /// CreateDataBindings overload each replace it with a new instance.
        /// </summary>
        protected BindingSource _bindingSource;

        #region Constructors
        /// <summary>
        /// Only this constructor runs InitializeComponent and assigns _exceptionOccured; the other
        /// constructors just store the supplied sources and create the two command event objects.
        /// </summary>
        public ListFormManager()
        {
            InitializeComponent();
            _CommandExecuting = new object();
            _CommandExecuted = new object();
            _exceptionOccured = new object();
        }

        public ListFormManager(BindingSource bSource, object dSource)
        {
            _bindingSource = bSource;
            _dataSource = dSource;
            _CommandExecuting = new object();
            _CommandExecuted = new object();
        }

        public ListFormManager(object dSource)
        {
            _dataSource = dSource;
            _CommandExecuting = new object();
            _CommandExecuted = new object();
        }

        public ListFormManager(BindingSource bSource)
        {
            _bindingSource = bSource;
            _CommandExecuting = new object();
            _CommandExecuted = new object();
        }

        #endregion

        protected override void LoadDefaults()
        {
            
        }

        /// <summary>
        /// Handlers are attached only if a grid is assigned at this point, and before base.EndInit
        /// runs; a grid assigned later gets no DataError, CellClick or DataBindingComplete
        /// handling.
        /// </summary>
        public override void EndInit()
        {
            if (_dgvwList != null)
            {
                _dgvwList.DataError += new DataGridViewDataErrorEventHandler(_dgvwList_DataError);
                _dgvwList.CellClick += new DataGridViewCellEventHandler(DataGridViewList_CellClick);
                _dgvwList.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(_dgvwList_DataBindingComplete);
            }
            base.EndInit();
        }

        /// <summary>
        /// With no current row, for example after binding an empty list, row-operation commands
        /// that take no parameters stay enabled and those with parameters are disabled. Once a
        /// current row exists, every row-operation command is enabled. Controls whose type has no
        /// public Enabled property are skipped.
        /// </summary>
        private void _dgvwList_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            if (_dgvwList.CurrentRow == null)
            {
                foreach (CommandDescriptor cd in CommandDescriptors)
                {
                    if (cd.IsRowOperation)
                    {
                        Type ty = cd.Control.GetType();
                        PropertyInfo pi = ty.GetProperty("Enabled");
                        if (pi != null)
                        {
                            if (cd.ParameterDescriptors.Count == 0)
                            {
                                pi.SetValue(cd.Control, true, null);
                            }
                            else
                            {
                                pi.SetValue(cd.Control, false, null);
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (CommandDescriptor cd in CommandDescriptors)
                {
                    if (cd.IsRowOperation)
                    {
                        Type ty = cd.Control.GetType();
                        PropertyInfo pi = ty.GetProperty("Enabled");
                        if (pi != null)
                        {
                            pi.SetValue(cd.Control, true, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When a combo box column reports a data error, an empty string is inserted at index 0 of
        /// its items the first time; later errors find it already present and change nothing.
        /// Errors in other column types are left as they are.
        /// </summary>
        void _dgvwList_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            if (((DataGridView)sender).Columns[e.ColumnIndex] is DataGridViewComboBoxColumn)
            {
                DataGridViewComboBoxColumn dgvCol = (DataGridViewComboBoxColumn)((DataGridView)sender).Columns[e.ColumnIndex];

                if (!dgvCol.Items.Contains(""))
                {
                    dgvCol.Items.Insert(0, "");
                }
            }
        }

        /// <summary>
        /// The row is taken from the first selected cell, not from e.RowIndex, and nothing happens
        /// when no cell is selected or the row is the new-row placeholder. Otherwise all
        /// row-operation commands are enabled and the grid is scrolled into view on the parent
        /// form.
        /// </summary>
        private void DataGridViewList_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            if (dgv.SelectedCells.Count == 0)
            {
                return;
            }

            DataGridViewRow selRow = dgv.SelectedCells[0].OwningRow;
            if (selRow.IsNewRow)
            {
                return;
            }

            foreach (CommandDescriptor cd in CommandDescriptors)
            {
                if (cd.IsRowOperation)
                {
                    Type ty = cd.Control.GetType();
                    PropertyInfo pi = ty.GetProperty("Enabled");
                    if (pi != null)
                    {
                        pi.SetValue(cd.Control, true, null);
                    }
                }
            }

            Form f = this.ParentForm;
            if (f != null)
            {
                f.ScrollControlIntoView(dgv);
            }
        }

        protected override void PopulateDataSource(object objDataSource)
        {
            // Routed through the DataSource setter, so a binding source is created if none exists
            // yet.
            DataSource = objDataSource;
        }
        protected override void InitializeBindingSource()
        {
            if (_bindingSource != null)
            {
                return;
            }
            object objDomObj = Common.CreateInstance(DomainObject, false, _remotingConfig);
            CreateDataBindings(false);
            _bindingSource.DataSource = objDomObj;
        }
        private void InitializeComponent()
        {
            base.InitializeComponent();
        }
        private void RemoveNullFieldDescriptors()
        {
            DescritporCollection<FieldDescriptor> fdcRemove = FieldDescriptors;
            // Walks backwards so that removing an entry does not shift the entries still to be
            // checked; with three descriptors, index 2 is checked first, then 1, then 0.
            for (int i = fdcRemove.Count - 1; i >= 0; i--)
            {
                FieldDescriptor fd = fdcRemove[i];
                if (this.TargetGrid.Columns[fd.GridCellControl.Name] == null)
                {
                    FieldDescriptors.Remove(fd);
                }
            }
        }
        /// <summary>
        /// Tries three sources in order: the grid when field descriptors exist, then the host of
        /// the first command's control, then the initialization command. Any exception is shown in
        /// a message box and null is returned.
        /// </summary>
        protected override Form GetHostingForm()
        {
            try
            {

                if (this.FieldDescriptors.Count > 0 && this.TargetGrid != null)
                {
                    return this.TargetGrid.FindForm();
                }
                if (this.CommandDescriptors.Count > 0)
                {
                    Control ctrl = GetCommandHost(this.CommandDescriptors[0].Control);
                    if (ctrl != null)
                    {
                        return ctrl.FindForm();
                    }
                }
                if (this.InitializationDescriptor != null && this.InitializationDescriptor.Command != null)
                {
                    return this.InitializationDescriptor.Command.FindForm();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Walks up the type chain until it reaches a type whose base type is Form. A subclass such
        /// as MyForm : Form returns true, while a plain Form instance walks up to object, whose
        /// BaseType is null, and returns false.
        /// </summary>
        private bool IsTypeOfForm(Control ctrl)
        {

            Type t = ctrl.GetType();
            while (t.BaseType != null && t.BaseType != typeof(Form))
            {
                t = t.BaseType;
            }
            if (t.BaseType != null)
            {
                if (t.BaseType == typeof(Form))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Passing true reuses the current _bindingSource, so it must already be non-null. Either
        /// way its DataSource is set to DomainObject.
        /// </summary>
        private void CreateDataBindings(bool bUpdateExisting)
        {
            if (!bUpdateExisting)
            {
                _bindingSource = new BindingSource();
            }
            _bindingSource.DataSource = DomainObject;
            GetGridView();
            if (_dgvwList != null)
            {
                // Turned off before DataSource is assigned so the grid keeps its designed columns
                // instead of generating one per bound property.
                _dgvwList.AutoGenerateColumns = false;
                _dgvwList.DataSource = _bindingSource;
            }
            BindComboBoxes();
        }


        private void BindComboBoxes()
        {
            foreach (FieldDescriptor fd in this.FieldDescriptors)
            {
                if (fd.ControlType == typeof(DataGridViewComboBoxColumn))
                {
                    DataGridViewComboBoxColumn dgvColumn = (DataGridViewComboBoxColumn)fd.GridCellControl;
                }
            }
        }
        /// <summary>
        /// Casts ParentControl to Form, which throws if it is another control type. The form is
        /// searched recursively by the grid's name; if no match is found, TargetGrid is cleared so
        /// that later binding code skips the grid.
        /// </summary>
        private void GetGridView()
        {

            if (ParentControl == null)
            {
                return;
            }
            Form frmCtrl = (Form)ParentControl;
            if (TargetGrid == null)
            {
                return;
            }
            if (frmCtrl == null)
            {
                return;
            }
            Control[] ctrl = frmCtrl.Controls.Find(TargetGrid.Name, true);
            if (ctrl.Length == 0)
            {
                TargetGrid = null;
            }
        }

        /// <summary>
        /// Chains a new BindingSource onto another one with dataMember, so the grid shows that
        /// member of the parent source's current item. The old instance is disposed only when it
        /// was itself chained to a BindingSource. Unlike the private overload, this one does not
        /// call BindComboBoxes.
        /// </summary>
        public void CreateDataBindings(BindingSource bindingSource, string dataMember)
        {
            if (_bindingSource != null && _bindingSource.DataSource is BindingSource)
                _bindingSource.Dispose();
            _bindingSource = new BindingSource();

            // Set the Data source to the binding source
            _bindingSource.DataSource = bindingSource;
            _bindingSource.DataMember = dataMember;

            GetGridView();
            if (_dgvwList != null)
            {
                _dgvwList.AutoGenerateColumns = false;
                _dgvwList.DataSource = _bindingSource;
            }
        }

        /// <summary>
        /// Every descriptor's Control is cast to Control and its DataBindings are cleared, unless
        /// its exact type is EditFormManager; subclasses of EditFormManager are not excluded by
        /// this exact-type test.
        /// </summary>
        private void ClearDataBindings()
        {
            foreach (FieldDescriptor fd in this.FieldDescriptors)
            {
                Object objectInstance = fd.Control;
                if (objectInstance.GetType() != typeof(ReadOnlyFormManager))
                {
                    Type objectInstanceType = objectInstance.GetType();

                    Type expectedType = typeof(ListFormManager);
                }
                if (objectInstance.GetType() != typeof(EditFormManager))
                {
                    ((Control)objectInstance).DataBindings.Clear();
                }
            }
        }

        /// <summary>
        /// Authorization is checked only when policy injection is used and enabled is true. A
        /// command denied for any AuthorizationAttribute keeps its current state. Other commands
        /// have Enabled set only when they are parameterized links whose target is a Form.
        /// </summary>
        public override void SetAccessability(bool enabled)
        {
            bool usesPolicy = Common.UsesPolicyInjection();
            foreach (CommandDescriptor cd in this.CommandDescriptors)
            {
                bool unathourized = false;
                if (usesPolicy)
                {
                    if (enabled)
                    {
                        if (ParentForm == null)
                        {
                            ParentForm = this.GetHostingForm();
                        }
                        string ctrlName = (string)Common.GetPropertyOfControl(cd.Control, "Name");
                        // The command control must be a non-public instance field on the hosting
                        // form or one of its base forms whose name matches the control's Name,
                        // else controlFieldInfo is null and there are no attributes to check.
                        FieldInfo controlFieldInfo = null;
                        for (Type formType = ParentForm == null ? null : ParentForm.GetType(); controlFieldInfo == null && formType != null; formType = formType.BaseType)
                            controlFieldInfo = formType.GetField(ctrlName, BindingFlags.NonPublic | BindingFlags.Instance);
                        object[] ctrlCustomAttributes = controlFieldInfo == null ? new object[0] : controlFieldInfo.GetCustomAttributes(false);
                        foreach (Object controlAttrib in ctrlCustomAttributes)
                        {
                            // Relies on the default ToString returning the attribute's full type
                            // name, so the match is made by name rather than by a type reference.
                            if (controlAttrib.ToString() == "TierDeveloper.Windows.Forms.Security.AuthorizationAttribute")
                            {
                                Microsoft.Practices.EnterpriseLibrary.Security.IAuthorizationProvider authorizationProvider =
                                  Microsoft.Practices.EnterpriseLibrary.Security.AuthorizationFactory.GetAuthorizationProvider();
                                System.Security.Principal.IPrincipal principal = System.Threading.Thread.CurrentPrincipal;
                                bool authorizationResult =
                                 authorizationProvider.Authorize(principal, (string)Common.GetPropertyOfControl(controlAttrib, "OperationName"));
                                if (!authorizationResult)
                                {
                                    unathourized = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (!unathourized)
                {
                    if (Common.ParameterizedLink(cd))
                    {
                        if (cd.TargetType == eTargetType.Form)
                        {
                            Common.SetPropertyOfControl(cd.Control, "Enabled", enabled);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The setter only stores the grid; event handlers are attached in EndInit, not here.
        /// </summary>
        public DataGridView TargetGrid
        {
            get { return _dgvwList; }
            set { _dgvwList = value; }
        }
        public BindingSource BindingSource
        {
            get { return _bindingSource; }
            // CreateDataBindings(true) keeps the assigned instance but overwrites its DataSource
            // with DomainObject. ResetBindings(true) then tells bound controls that the list's
            // schema may have changed.
            set
            {
                _bindingSource = value;
                if (_bindingSource != null)
                {
                    this.ClearDataBindings();
                    this.CreateDataBindings(true);
                    _bindingSource.ResetBindings(true);
                }
            }
        }
        /// <summary>
        /// The getter returns the binding source's DataSource, or null when none exists yet.
        /// </summary>
        public object DataSource
        {
            get
            {
                if (_bindingSource == null)
                {
                    return null;
                }
                return _bindingSource.DataSource;
            }
            // A null assignment stores null but leaves the existing binding untouched. The first
            // non-null assignment creates the binding source, which binds DomainObject briefly
            // before the value replaces it.
            set
            {
                _dataSource = value;
                if (_dataSource != null)
                {
                    if (_bindingSource == null)
                    {
                        CreateDataBindings(false);
                    }
                    _bindingSource.DataSource = value;
                }
            }
        }
    }
}
