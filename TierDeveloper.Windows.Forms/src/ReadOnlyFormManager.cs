/*
 * Shows one domain object read-only by binding its properties to the controls listed in
 * FieldDescriptors, all through one shared BindingSource. CreateDataBindings builds that
 * BindingSource and picks the bound control property from each control's exact type. It hands
 * nested list and edit managers the same source plus a data member, so they follow the current
 * item. Assigning DataSource swaps the bound object and enables the linked commands. PopulateForm
 * and ReadForm copy values between the object and the controls by reflection, without the
 * bindings.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;

using TierDeveloper.Windows.Forms.Utility;
using TierDeveloper.Windows.Forms.Designer;

using System.Drawing;

namespace TierDeveloper.Windows.Forms
{
    [Category("IxteVik WinControls"), Serializable]
    [Designer(typeof(TierDeveloper.Windows.Forms.Designer.ReadOnlyFormManagerDesigner)),
    ToolboxBitmap(typeof(ReadOnlyFormManager), "Images.readonlyformmanager.bmp"),
    ToolboxItem(true)
    ]
    public class ReadOnlyFormManager : FormManager
    {
        /// <summary>
        /// Set on every DataSource assignment, even when no binding exists yet; PopulateForm reads
        /// its values from here.
        /// </summary>
        protected object _dataSource;
        /// <summary>
        /// The single source all field controls bind to; CreateDataBindings replaces it, and the
        /// BindingSource setter lets a caller supply it.
        /// </summary>
        protected BindingSource _bindingSource;

        public ReadOnlyFormManager()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Left empty, so this manager has no defaults to load.
        /// </summary>
        protected override void LoadDefaults()
        {
        }

        /// <summary>
        /// Only commands that are parameterized links whose target is a form are switched. The type checks are exact, so subclasses of Button or LinkLabel are left
        /// unchanged.
        /// </summary>
        public override void SetAccessability(bool enabled)
        {
            foreach (CommandDescriptor cmdDescriptor in CommandDescriptors)
            {
                if (Common.ParameterizedLink(cmdDescriptor) && cmdDescriptor.TargetType == eTargetType.Form)
                {
                    if (cmdDescriptor.Control.GetType() == typeof(LinkLabel))
                    {
                        ((LinkLabel)cmdDescriptor.Control).Enabled = enabled;
                    }
                    else if (cmdDescriptor.Control.GetType() == typeof(Button))
                    {
                        ((Button)cmdDescriptor.Control).Enabled = enabled;
                    }
                }
            }
        }

        /// <summary>
        /// Goes through the DataSource setter, so binding refresh and command enabling happen here
        /// too.
        /// </summary>
        protected override void PopulateDataSource(Object objDataSource)
        {
            DataSource = objDataSource;
        }

        /// <summary>
        /// Returns early when the source is chained to a parent BindingSource, which keeps the
        /// nested manager following its parent. Otherwise it rebinds every control against
        /// DomainObject, then points the source at a fresh instance.
        /// </summary>
        protected override void InitializeBindingSource()
        {
            if (_bindingSource != null && _bindingSource.DataSource.GetType() == typeof(BindingSource))
                return;
            object objInfo = Common.CreateInstance(DomainObject, false, RemotingConfigFilePath);
            CreateDataBindings(null,"");
            _bindingSource.DataSource = objInfo;
        }

        /// <summary>
        /// Creates the descriptor collections empty and records DesignMode at construction time.
        /// </summary>
        private void InitializeComponent()
        {
                _fieldDescriptors = new DescritporCollection<FieldDescriptor>();
                _commandDescriptors = new DescritporCollection<CommandDescriptor>();
                _bDesingMode = DesignMode;
        }
        
        /// <summary>
        /// Writes property values straight into the controls and leaves the bindings untouched. A
        /// failure on one field is swallowed so the others still fill; a null value leaves the
        /// control's Text as it was.
        /// </summary>
        internal void PopulateForm()
        {
            try
            {
                object objInfo = _dataSource;
                foreach (FieldDescriptor fDesc in FieldDescriptors)
                {
                    // If the field names no property, p is null and the inner catch absorbs the
                    // resulting NullReferenceException.
                    PropertyInfo p = DomainObject.GetProperty(fDesc.Field);
                    try
                    {
                        if (fDesc.Control.GetType() == typeof(ListFormManager))
                        {
                            object PropValues = p.GetValue(objInfo, null);
                            ((ListFormManager)(fDesc.Control)).DataSource = PropValues;
                            
                        }
                        else if (fDesc.Control.GetType() == typeof(ComboBox))
                            ((ComboBox)fDesc.Control).SelectedValue = p.GetValue(objInfo, null);
                        else if (fDesc.Control.GetType() == typeof(CheckBox))
                            ((CheckBox)fDesc.Control).Checked = (bool)p.GetValue(objInfo, null);
                        else if (p.GetValue(objInfo, null) != null)
                            ((Control)fDesc.Control).Text = p.GetValue(objInfo, null).ToString();
                    }
                    catch
                    { ;}
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Copies control contents back into objInfo; nested ListFormManagers are skipped.
        /// Conversion errors are not caught, so a Text of "abc" on an Int32 field throws to the
        /// caller, while "42" stores 42.
        /// </summary>
        internal void ReadForm(object objInfo)
        {
            foreach (FieldDescriptor fDesc in FieldDescriptors)
            {
                if (fDesc.Control.GetType() != typeof(ListFormManager))
                {
                    PropertyInfo p = DomainObject.GetProperty(fDesc.Field);
                    object obj;
                    if (p.PropertyType == typeof(Int32))
                    {
                        // A ComboBox supplies its SelectedValue; an empty Text leaves the property
                        // unchanged.
                        if (fDesc.Control.GetType() == typeof(ComboBox))
                            obj = Convert.ToInt32(((ComboBox)fDesc.Control).SelectedValue);
                        else if (((Control)fDesc.Control).Text == "")
                            continue;
                        else
                            obj = Convert.ToInt32(((Control)fDesc.Control).Text);
                    }
                    else if (p.PropertyType == typeof(DateTime) || p.PropertyType == typeof(byte[]))
                    {
                        // DateTime and byte[] properties are never written back.
                        continue;
                    }
                    else if (p.PropertyType == typeof(Boolean))
                        obj = fDesc.Control is CheckBox ? ((CheckBox)fDesc.Control).Checked : Convert.ToBoolean(((Control)fDesc.Control).Text);
                    else
                        obj = ((Control)fDesc.Control).Text;
                    p.SetValue(objInfo, obj, null);
                }
            }
        }

        /// <summary>
        /// Gets the form top-level form in which this control is hosted on.
        /// </summary>
        /// <returns></returns>
        protected override Form GetHostingForm()
        {
            // Looks for the form through the first field control, then the first command control,
            // then the initialization command. It returns null when none exist or the lookup
            // throws.
            try
            {
                if (FieldDescriptors.Count > 0)
                {
                    Control ctrl = (Control)FieldDescriptors[0].Control;
                    return ctrl.FindForm();
                }
                else if (CommandDescriptors.Count > 0)
                {
                    Control ctrl = GetCommandHost(CommandDescriptors[0].Control);
                    if (ctrl != null)
                        return ctrl.FindForm();
                }
                else if (InitializationDescriptor != null)
                    return InitializationDescriptor.Command.FindForm(); ;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Tests if Control is derived from a form,
        /// which means that it shoulds be added to the form's
        /// Controls collection instead of the ParentForms Collection.
        /// </summary>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        private bool IsTypeOfForm(Control ctrl)
        {
            // Walks up the base-type chain until it finds Form as a parent or runs out of types.
            Type cType = ctrl.GetType();
            while (cType.BaseType != null && cType.BaseType != typeof(Form))
                cType = cType.BaseType;
            // For class MyForm : Form this is true. For Form itself the walk ends at object, so it
            // returns false.
            if (cType.BaseType != null && cType.BaseType == typeof(Form))
                return true;
            return false;
        }

        private void ClearDataBindings()
        {
            foreach (FieldDescriptor field in FieldDescriptors)
            {

                Component ctrl = field.Control;

                // Managers are bound through their own CreateDataBindings, not DataBindings, so
                // they are skipped.
                if (ctrl.GetType() != typeof(ReadOnlyFormManager) && ctrl.GetType() != typeof(ListFormManager) && ctrl.GetType() != typeof(EditFormManager))
                {
                    ((Control)ctrl).DataBindings.Clear();
                }
            }
        }

        /// <summary>
        /// Binds only the BindingSource itself to DomainObject and adds no control bindings; with
        /// true it reuses the current source.
        /// </summary>
        private void CreateDataBindings(bool bUpdateExisting)
        {
            if (!bUpdateExisting)
                _bindingSource = new BindingSource();
            _bindingSource.DataSource = DomainObject;
        }

        /// <summary>
        /// With a parent source, dataMember is the parent property, so this manager shows the
        /// parent's current item. Each control is bound by its exact type, and derived types get no
        /// binding. An ArgumentException from one field, such as an unknown member, is ignored so
        /// the rest still bind.
        /// </summary>
        public void CreateDataBindings(BindingSource bindingSource, String dataMember)
        {
            try
            {
                // Old bindings must go first: adding a second binding to the same control property
                // throws ArgumentException.
                if (_bindingSource != null)
                    ClearDataBindings();
                if (_bindingSource != null && _bindingSource.DataSource is BindingSource)
                    _bindingSource.Dispose();
                _bindingSource = new BindingSource();
                if (bindingSource != null)
                {
                    _bindingSource.DataSource = bindingSource;
                    _bindingSource.DataMember = dataMember;
                }
                else
                    _bindingSource.DataSource = DomainObject;
                foreach (FieldDescriptor field in FieldDescriptors)
                {
                    try
                    {
                        Component ctrl = field.Control;
                        if (ctrl.GetType() == typeof(TextBox) || ctrl.GetType() == typeof(ComboBox) || ctrl.GetType() == typeof(Label))
                        {
                            ((Control)ctrl).DataBindings.Add("Text", _bindingSource, field.DisplayName, true);
                        }
                        else if (ctrl.GetType() == typeof(DateTimePicker))
                        {
                            ((Control)ctrl).DataBindings.Add("Value", _bindingSource, field.DisplayName, true);
                        }
                        else if (ctrl.GetType() == typeof(CheckBox))
                        {
                            ((Control)ctrl).DataBindings.Add("Checked", _bindingSource, field.DisplayName, true);
                        }
                        else if (ctrl.GetType() == typeof(PictureBox))
                        {
                            ((Control)ctrl).DataBindings.Add("Image", _bindingSource, field.DisplayName, true);
                        }
                        else if (ctrl.GetType() == typeof(ListFormManager))
                        {
                            ((ListFormManager)ctrl).CreateDataBindings(_bindingSource, field.DisplayName);
                        }
                        else if (ctrl.GetType() == typeof(EditFormManager))
                        {
                            ((EditFormManager)ctrl).CreateDataBindings(_bindingSource, field.DisplayName);
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows the full exception text, then rethrows it to the caller.
                MessageBox.Show(ex.ToString());
                throw ex;
            }
        }

        public BindingSource BindingSource
        {
            get { return _bindingSource; }
            set
            {
                // The controls' bindings are cleared and not re-added here. The new source is
                // rebound to DomainObject, and ResetBindings(true) refreshes metadata as well as
                // values.
                _bindingSource = value;
                if (_bindingSource != null)
                {
                    ClearDataBindings();
                    CreateDataBindings(true);
                    _bindingSource.ResetBindings(true);
                }
            }
        }

        public Object DataSource
        {
            get
            {
                if (DomainObject == null)
                    return null;
                if (this._bindingSource == null)
                {
                    return null;
                }
                else
                {
                    // Commits any pending edit before the source's DataSource is returned.
                    _bindingSource.EndEdit();
                    return _bindingSource.DataSource;
                }
            }
            set
            {
                // Stored first, so PopulateForm sees the value even when the checks below return
                // early.
                _dataSource = value;
                //Die Business-Klasse-Instanç ist leer.
                if (DomainObject == null)
                    return;

                if (_dataSource != null)
                {
                    // With no binding source yet, the value is only stored.
                    if (_bindingSource == null)
                        return;
                    _bindingSource.DataSource = value;
                    SetAccessability(true);
                    // Refreshes values only, since the schema is unchanged.
                    _bindingSource.ResetBindings(false);
                }
            }
        }
    }
}
