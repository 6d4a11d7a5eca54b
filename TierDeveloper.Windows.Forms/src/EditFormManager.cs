/*
 * Connects a form's input controls to an object's properties and moves values between them. Each
 * field descriptor pairs a control with a property name. One of the CreateDataBindings overloads
 * binds that control to a shared BindingSource. Nested list, read-only and edit managers instead
 * receive that source plus a data member, so they follow the current item's sub-property.
 * PopulateForm and ReadForm copy values by reflection outside data binding. SetAccessability and
 * InvalidateCommandControls turn command controls on or off, using authorization checks and
 * whether a record is loaded.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Utility;
using TierDeveloper.Windows.Forms.Designer;
using TierDeveloper.Windows.Forms.Security;

namespace TierDeveloper.Windows.Forms
{
	/// <summary>
	/// Manager component for edit forms, placed from the toolbox and configured through its
	/// designer. State set up by InitializeBindingSource, the DataSource setter or a parent manager
	/// decides which object the bound controls show and edit.
	/// </summary>
	[Serializable]
	[Designer(typeof(EditFormManagerDesigner))]
    [Category("IxteVik WinControls")][ToolboxItem(true)]
    [ToolboxBitmap(typeof(EditFormManager),"Images.editformmanager.bmp")]
	public class EditFormManager : FormManager
	{
        #region Fields (4) 

        /// <summary>
        /// Object last given to a constructor or the DataSource setter. PopulateForm reads property
        /// values from it by reflection, while the DataSource getter returns the binding source's
        /// data instead.
        /// </summary>
        protected object _dataSource;
        
        /// <summary>
        /// Every binding created here uses this source, and it is handed to nested managers as
        /// their parent source. Once it is non-null, CreateDataBindings(object) and
        /// InitializeBindingSource leave it unchanged.
        /// </summary>
        protected BindingSource _bindingSource;
        
        

        /// <summary>
        /// When false, the BindingComplete handler returns at once, so failed conversions leave
        /// control contents untouched.
        /// </summary>
        private bool _enforceValidation = true;

        /// <summary>
        /// Exposed as IsLoaded. InvalidateCommandControls enables Delete commands only while it is
        /// true.
        /// </summary>
        protected bool pageLoaded = false;

        #endregion Fields 

        #region Constructors (4) 

        public EditFormManager()
        {
            this.InitializeComponent();
            this._CommandExecuting = new object();
            this._CommandExecuted = new object();
            this._exceptionOccured = new object(); 
        }

        /// <summary>
        /// Both sources are only stored here. Unlike the BindingSource and DataSource setters, no
        /// bindings are built and nothing is reset until a later call does it.
        /// </summary>
        public EditFormManager(BindingSource bSource, object dSource)
        {
            this._bindingSource = bSource;
            this._dataSource = dSource;
            this.InitializeComponent();
            this._CommandExecuting = new object();
            this._CommandExecuted = new object(); 

        }

        public EditFormManager(object dSource)
        {
            this._dataSource = dSource;
            this.InitializeComponent();
            this._CommandExecuting = new object();
            this._CommandExecuted = new object(); 

        }

        public EditFormManager(BindingSource bSource)
        {
            this._bindingSource = bSource;
            this.InitializeComponent();
            this._CommandExecuting = new object();
            this._CommandExecuted = new object(); 
        }

        #endregion Constructors 

        #region Properties (4) 

        /// <summary>
        /// Swapping the source rebuilds every control binding against it. Assigning null only
        /// stores null and leaves the existing control bindings in place.
        /// </summary>
        public BindingSource BindingSource
        {
            get
            {
                return _bindingSource;
            }
            set
            {
                this._bindingSource = value;
                if (this._bindingSource != null)
                {
                    ClearDataBindings();
                    CreateDataBindings();
                    // Forces bound controls to reread both property metadata and values from the
                    // new source.
                    this._bindingSource.ResetBindings(true);
                }
            }
        }

        /// <summary>
        /// Returns null unless both DomainObject and a binding source are set. EndEdit first
        /// commits pending control edits, so the caller sees the values currently typed into the
        /// form.
        /// </summary>
        public object DataSource
        {
            get
            {
                if (this.DomainObject == null)
                    return null;
                if (this._bindingSource == null)
                    return null;
                this._bindingSource.EndEdit();
                return this._bindingSource.DataSource;
            }
            set
            {
                // The value is kept even when DomainObject is null or the value is null, so
                // PopulateForm can still read from it. A null value leaves the binding source on
                // its previous data.
                _dataSource = value;                
                if (this.DomainObject == null)
                    return;
                if (this._dataSource != null)
                {
                    // A source created here carries no control bindings until the BindingSource
                    // setter or a CreateDataBindings overload runs.
                    if (this._bindingSource == null)
                        this._bindingSource = new BindingSource();
                    this._bindingSource.DataSource = value;
                    this._bindingSource.ResetBindings(true);
                }
            }
        }

        public bool IsLoaded
        {
            get { return pageLoaded; }
            set { pageLoaded = value; }
        }

        public bool EnforceValidation
        {
            get { return _enforceValidation; }
            set { _enforceValidation = value; }
        }

        #endregion Properties 

        #region Methods (18) 

        /// <summary>
        /// Called by a parent manager for a nested edit form, or directly. A new BindingSource is
        /// always created. With a parent source, it is chained through DataMember, so for a parent
        /// bound to an order and a field "Customer" it tracks the current order's Customer
        /// property. With no parent, it binds to DomainObject.
        /// </summary>
        public void CreateDataBindings(BindingSource bindingSource, string dataMember)
        {
            try
            {
               
                if (this._bindingSource != null)
                {
                    // Old bindings are removed first. Otherwise controls would keep pointing at
                    // the discarded source, and Control.DataBindings.Add throws ArgumentException
                    // when the same control property is bound twice.
                    ClearDataBindings();
                    if (this._bindingSource.DataSource is BindingSource)
                        this._bindingSource.Dispose();
                    
                }
                this._bindingSource = new BindingSource();
                if (bindingSource != null)
                {
                    this._bindingSource.DataSource = bindingSource;
                    this._bindingSource.DataMember = dataMember;
                    
                }
                else
                {
                    
                    this._bindingSource.DataSource = this.DomainObject;
                }
                               
                // The dispatch compares exact runtime types. A control derived from TextBox or
                // ComboBox matches no branch and stays unbound.
                foreach (FieldDescriptor fDescritptor in this.FieldDescriptors)
                {
                    try
                    {
                        Component component = fDescritptor.Control;

                        // The last argument enables formatting. Conversion errors are then
                        // reported through BindingComplete rather than thrown from the binding.
                        if (
                            (component.GetType() == typeof (System.Windows.Forms.TextBox)) ||
                            (component.GetType() == typeof (System.Windows.Forms.Label))
                           )
                        {
                            Binding binding =
                                ((Control) component).DataBindings.Add(
                                    "Text", this._bindingSource, fDescritptor.DisplayName, true);
                            binding.BindingComplete += new BindingCompleteEventHandler(_bindingSource_BindingComplete);
                            continue;
                        }
                        // SelectedValue moves the ValueMember value, not the displayed text,
                        // between the combo and the property.
                        if (component.GetType() == typeof (System.Windows.Forms.ComboBox))
                        {
                            Binding bindingCombo =
                                ((Control)component).DataBindings.Add("SelectedValue", this._bindingSource,
                                                                      fDescritptor.DisplayName, true);
                            bindingCombo.BindingComplete += new BindingCompleteEventHandler(_bindingSource_BindingComplete);
                            continue;
                        }
                        // Format and Parse translate between a null property and an unchecked
                        // picker, because the picker's Value cannot hold null.
                        if (component.GetType() == typeof (System.Windows.Forms.DateTimePicker))
                        {
                            Binding binding =
                                ((Control)component).DataBindings.Add(
                                    "Value", this._bindingSource, fDescritptor.DisplayName,true);
                            binding.BindingComplete += new BindingCompleteEventHandler(_bindingSource_BindingComplete);
                            binding.Format += new ConvertEventHandler(dtpNullable_Format);
                            binding.Parse += new ConvertEventHandler(dtpNullable_Parse);
                            
                            continue;
                        }
                        // Checked is bound with formatting on (Mono's Binding cannot convert a bool to
                        // CheckState), so the Binding converts between the property value and the box.
                        if (component.GetType() == typeof(System.Windows.Forms.CheckBox))
                        {
                            Binding bindingCheckbox =
                                ((Control) component).DataBindings.Add(
                                    "Checked", this._bindingSource, fDescritptor.DisplayName, true);
                            bindingCheckbox.BindingComplete += new BindingCompleteEventHandler(_bindingSource_BindingComplete);
                            continue;
                        }
                        // Picture bindings get no BindingComplete handler, so the validation
                        // handler never acts on them.
                        if (component.GetType() == typeof(System.Windows.Forms.PictureBox))
                        {
                            ((Control)component).DataBindings.Add(
                                new Binding("Image", this._bindingSource, fDescritptor.DisplayName, true));
                            continue;
                        }

                        if (component.GetType() == typeof(TDPictureBox))
                        {
                            ((TDPictureBox)component).DataBindings.Add(
                                new Binding("Image", this._bindingSource, fDescritptor.DisplayName, true));
                            continue;
                        }

                        // Nested managers build their own bindings from this source, with the
                        // field's DisplayName as the data member. A nested EditFormManager
                        // recurses through this same method.
                        if (component.GetType() == typeof (ListFormManager))
                        {
                            ((ListFormManager) component).CreateDataBindings(this._bindingSource, fDescritptor.DisplayName);
                            continue;
                            
                        }
                        if (component.GetType() == typeof (ReadOnlyFormManager))
                        {
                            ((ReadOnlyFormManager) component).CreateDataBindings(this._bindingSource, fDescritptor.DisplayName);
                            continue;
                            
                        }
                        if (component.GetType() == typeof (EditFormManager))
                        {
                            ((EditFormManager) component).CreateDataBindings(this._bindingSource, fDescritptor.DisplayName);
                            continue;
                            
                        }

                    }
                    catch (System.ArgumentException pArgException)
                    {
                        // An ArgumentException affects one field only, such as a DisplayName
                        // missing on the data source. That field stays unbound and the loop goes
                        // on.
                        continue;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any other failure is shown to the user and then rethrown, so the caller still
                // sees the binding setup fail.
                MessageBox.Show(ex.ToString());
                throw ex;
            }

        }

        /// <summary>
        /// Acts only on failed bindings while validation is enforced. A failure raised as
        /// ArgumentOutOfRangeException is ignored. A failed TextBox is blanked, so typing "abc"
        /// into a box bound to a numeric property empties it instead of keeping invalid text.
        /// </summary>
        private void _bindingSource_BindingComplete(object sender, BindingCompleteEventArgs e)
        {
            if (!_enforceValidation)
                return;
            Binding binding = (Binding)sender;
            if (e.BindingCompleteState != BindingCompleteState.Success)
            {
                // The check matches only that exact exception type, not types derived from it.
                if (e.Exception.GetType() == typeof(ArgumentOutOfRangeException))
                {
                    return;
                }

                if (((Binding)sender).Control.GetType() == typeof(System.Windows.Forms.TextBox))
                {
                    
                    ((Binding)sender).Control.Text = "";
                }
            }
            
        }

        /// <summary>
        /// Runs when a value moves from the source to the picker. A null property shows the check
        /// box unticked and keeps the picker's current date on screen. Any other value ticks the
        /// box, so a later Parse writes the date back.
        /// </summary>
        private void dtpNullable_Format(object sender, ConvertEventArgs e)
        {
            Binding binding = sender as Binding;

            if (binding == null) return;
            DateTimePicker control = binding.Control as DateTimePicker;
            if (control == null) return;
            if (e.Value == null)
            {
                control.ShowCheckBox = true;
                control.Checked = false;
                // The picker's Value is a DateTime and cannot take null, so the displayed date
                // stays what it already was.
                e.Value = control.Value;
                control.Update();
                return;
            }
            // getting here means the value is not null...
            // and meaning the database value is indeed not null...
            // be sure to check the checkbox now...
            control.ShowCheckBox = true;
            control.Checked = true;
        }

        /// <summary>
        /// Runs when a value moves from the picker to the source. Unticking the box sends null to
        /// the property. A ticked box sends the picked date.
        /// </summary>
        private void dtpNullable_Parse(object sender, ConvertEventArgs e)
        {
            Binding binding = sender as Binding;

            if (binding == null) return;
            DateTimePicker control = binding.Control as DateTimePicker;
            if (control == null) return;

            if (!control.Checked)
            {
                control.ShowCheckBox = true;
                control.Checked = false;
                e.Value = null;
                // we want to pass null onto the database...
                // this is how nullable date time types are to be handled
                return;
            }
            DateTime datetime = Convert.ToDateTime(e.Value);
            // Boxing a Nullable that holds a value yields a plain boxed DateTime, so both DateTime
            // and DateTime? properties accept it.
            e.Value = new Nullable<DateTime>(datetime);            
        }

        /// <summary>
        /// One-way copy from the stored data object into the controls, done by reflection on each
        /// descriptor's Field rather than through bindings. Nested managers get the sub-object as
        /// their DataSource. A failure on one field is swallowed silently. A failure outside that,
        /// such as a null DomainObject, is shown in a message box.
        /// </summary>
        internal void PopulateForm()        
        {
            try
            {
                object objInfo = this._dataSource;
                foreach (FieldDescriptor fDescriptor in this.FieldDescriptors)
                {
                    PropertyInfo info;
                    // A missing property yields a null info. GetValue then fails inside the inner
                    // try, and that field is skipped.
                    info = this.DomainObject.GetProperty(fDescriptor.Field);
                    object objValue = null;
                    try
                    {
                        if (fDescriptor.Control.GetType() == typeof(ListFormManager))
                        {
                            objValue = info.GetValue(objInfo, null);
                            ((ListFormManager)fDescriptor.Control).DataSource = objValue;
                            continue;
                        }
                        if (fDescriptor.Control.GetType() == typeof(EditFormManager))
                        {
                            objValue = info.GetValue(objInfo, null);
                            ((EditFormManager)fDescriptor.Control).DataSource = objValue;
                            continue;
                        }
                        if (fDescriptor.Control.GetType() == typeof(ReadOnlyFormManager))
                        {
                            objValue = info.GetValue(objInfo, null);
                            ((ReadOnlyFormManager)fDescriptor.Control).DataSource = objValue;
                            continue;
                        }
                        if (fDescriptor.Control.GetType() == typeof(ComboBox))
                        {
                            ((ComboBox)fDescriptor.Control).SelectedValue = info.GetValue(objInfo, null);
                            continue;

                        }
                        // The cast needs a non-null bool. Null or another type throws, the empty
                        // catch swallows it, and the box keeps its state.
                        if (fDescriptor.Control.GetType() == typeof(CheckBox))
                        {
                            ((CheckBox)fDescriptor.Control).Checked = (bool)(info.GetValue(objInfo, null));
                            continue;

                        }
                        // A null property leaves the control's current text as it is.
                        if (info.GetValue(objInfo, null) != null)
                            ((Control)fDescriptor.Control).Text = info.GetValue(objInfo, null).ToString();
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reverse copy from the controls into objInfo, converting by property type. Nested
        /// managers and DateTime properties are skipped, because dates reach the object only
        /// through the picker's Parse handler. Nothing here catches exceptions, so a conversion or
        /// cast failure stops the copy partway.
        /// </summary>
        internal void ReadForm(object objInfo)
        {
            foreach (FieldDescriptor fieldDescriptor in this.FieldDescriptors)
            {
                if (
                    fieldDescriptor.Control.GetType() == typeof(ListFormManager) ||
                        fieldDescriptor.Control.GetType() == typeof(EditFormManager) ||
                        fieldDescriptor.Control.GetType() == typeof(ReadOnlyFormManager)
                   )

                    continue;

                PropertyInfo pInfo = this.DomainObject.GetProperty(fieldDescriptor.Field);
                //setting values...
                object objValue;
                if (pInfo.PropertyType == typeof(System.Int32))
                {
                    if (fieldDescriptor.Control.GetType() == typeof(ComboBox))
                    {
                        // The combo's SelectedValue goes through Convert.ToInt32 before being
                        // stored.
                        objValue = Convert.ToInt32(((ComboBox)fieldDescriptor.Control).SelectedValue);
                    }
                    else
                    {
                        // An empty box leaves the property unchanged rather than failing
                        // conversion. So "" skips the field, while "42" is converted and stored.
                        if(((Control)fieldDescriptor.Control).Text == "") continue;
                        objValue = Convert.ToInt32(((Control)fieldDescriptor.Control).Text);
                    }

                }
                else if (pInfo.PropertyType == typeof(System.DateTime))
                {
                    continue;
                }
                else if (pInfo.PropertyType == typeof(Byte[]))
                {
                    // Byte arrays are taken only from a TDPictureBox. Any other control type skips
                    // the field.
                    if (fieldDescriptor.ControlType != typeof(TDPictureBox)) continue;
                    Image image = ((TDPictureBox)fieldDescriptor.Control).DtPictureBox.Image;
                    objValue = image == null ? null : new ImageConverter().ConvertTo(image, typeof(byte[]));
                }
                else if (pInfo.PropertyType == typeof(System.Boolean))
                {
                    // The control is assumed to be a CheckBox. Any other control throws
                    // InvalidCastException out of ReadForm.
                    objValue = Convert.ToBoolean(((CheckBox)fieldDescriptor.Control).Checked);
                }
                else
                {
                    // Every remaining property type receives the control's Text as a string.
                    objValue = ((Control)fieldDescriptor.Control).Text;
                }
                pInfo.SetValue(objInfo, objValue, null);
            }
        }

        /// <summary>
        /// Turns command controls on or off. Only commands that pass Common.ParameterizedLink and
        /// target a positive link are touched. When enabling while Common.UsesPolicyInjection is
        /// true, each command's control field on the hosting form is checked for an
        /// AuthorizationAttribute, and the attribute's OperationName is authorized for the current
        /// thread principal.
        /// </summary>
        public override void SetAccessability(bool enabled)
        {
            bool hasPolicy = Common.UsesPolicyInjection();
            foreach (CommandDescriptor commandDescriptor in this.CommandDescriptors)
            {
                bool blockForAuthorization = false;
                // Disabling never runs the authorization check.
                if (hasPolicy && enabled)
                {
                    // The hosting form is looked up once and then reused from ParentForm.
                    if (ParentForm == null)
                        ParentForm = GetHostingForm();
                    string controlName = (string)Common.GetPropertyOfControl(commandDescriptor.Control, "Name");                    
                    // Designer-made control fields are private instance fields, so the lookup uses
                    // the control's Name, searching base form types as well. If no such field
                    // exists, fi is null and there are no attributes to check.
                    FieldInfo fi = null;
                    for (Type formType = ParentForm.GetType(); fi == null && formType != null; formType = formType.BaseType)
                        fi = formType.GetField(controlName, BindingFlags.NonPublic | BindingFlags.Instance);
                    object[] attribs = fi != null ? fi.GetCustomAttributes(false) : new object[0];
                    foreach (object o in attribs)
                    {
                        // Attributes do not override ToString, so this compares the attribute's
                        // full type name.
                        if (o.ToString() == "TierDeveloper.Windows.Forms.Security.AuthorizationAttribute")
                        {
                            Microsoft.Practices.EnterpriseLibrary.Security.IAuthorizationProvider authorizationProvider =
                           Microsoft.Practices.EnterpriseLibrary.Security.AuthorizationFactory.GetAuthorizationProvider();
                            System.Security.Principal.IPrincipal principal =
                                System.Threading.Thread.CurrentPrincipal;
                            // The Enterprise Library provider decides whether the principal may
                            // perform the operation named on the attribute.
                            bool isAuthorized = authorizationProvider.Authorize(
                                principal, (string)Common.GetPropertyOfControl(o, "OperationName"));

                            if (!isAuthorized)
                            {
                                blockForAuthorization = true;
                                // One denied attribute is enough to block the command.
                                break;
                            }
                            
                        }
                    }
                    
                   
                    
                }

                // A blocked command is skipped, not set to false, so it keeps whatever Enabled
                // state it already had. With enabled true and an unauthorized user, the control
                // stays as it was.
                if (
                    !blockForAuthorization &&
                    Common.ParameterizedLink(commandDescriptor) &&
                    commandDescriptor.TargetType == eTargetType.Form
                   )
                {
                    Common.SetPropertyOfControl(commandDescriptor.Control, "Enabled", enabled);
                }
            }
        }

        /// <summary>
        /// Enables Delete command controls only while a record is loaded. Only Button and LinkLabel
        /// controls, including subclasses, are changed. Every descriptor must be an
        /// EditCommandDescriptor, or the cast throws.
        /// </summary>
        internal void InvalidateCommandControls()
        {
            int count = this.CommandDescriptors.Count - 1;
            for (int i = count; i >= 0; i--)
            {
                EditCommandDescriptor commandDescriptor = (EditCommandDescriptor)this.CommandDescriptors[i];
                Control ctl = (Control)commandDescriptor.Control;
                if (ctl == null)
                    continue;
                
                if (commandDescriptor.OperationType == EOperation.Delete)
                {
                    if (ctl is Button)
                    {
                        ((Button)ctl).Enabled = IsLoaded;
                    }
                    else if (ctl is LinkLabel)
                    {
                        ((LinkLabel)ctl).Enabled = IsLoaded;
                    }                    
                }
            }
        }

        /// <summary>
        /// Creates a new domain instance through Common.CreateInstance. The bindings are set up
        /// against it only when no binding source exists yet. If a source was given or assigned
        /// earlier, the instance is created but not used.
        /// </summary>
        protected override void InitializeBindingSource()
        {
            object objInfo = Common.CreateInstance(this.DomainObject, false, this.RemotingConfigFilePath);

            try
            {
                //if no binding source is passed to form or its not assigned explicitly then
                //we create our own binding source.
                if (this._bindingSource == null)
                {
                    // The bindings are built against DomainObject first. Sub-objects for nested
                    // edit forms are assigned next, and only then does the instance become the
                    // data source. That way nested bindings find non-null sub-objects on their
                    // first read.
                    CreateDataBindings(objInfo);
                    InitializeForDeepOperations(objInfo);
                    this._bindingSource.DataSource = objInfo;
                }

            }
            catch (System.ArgumentException pArgException)
            {
            }

        }

        /// <summary>
        /// Default state after loading: Delete commands follow IsLoaded.
        /// </summary>
        protected override void LoadDefaults()
        {
            this.InvalidateCommandControls();
        }

        protected override void PopulateDataSource(object objDataSource)
        {
            this.DataSource = objDataSource;
            // A record loaded for the form: Save updates it, and its commands are enabled.
            this.IsLoaded = true;
            this.SetAccessability(true);
        }

        /// <summary>
        /// Only plain controls are cleared. Nested managers keep their bindings until their own
        /// CreateDataBindings runs again.
        /// </summary>
        private void ClearDataBindings()
        {
            foreach (FieldDescriptor fDescritptor in this.FieldDescriptors)
            {
                Component component = fDescritptor.Control;

                if (
                    (component.GetType() != typeof(ReadOnlyFormManager)) &&
                    (component.GetType() != typeof(ListFormManager)) &&
                    (component.GetType() != typeof(EditFormManager))
                    )
                {
                    ((Control)component).DataBindings.Clear();

                }
            }
        }

        //In case of deep operations initialize all object instances which are not assigned yet

        private void InitializeForDeepOperations(object objInfo)
        {
            // For each nested EditFormManager, a fresh instance of the property's type is created
            // and assigned to objInfo, replacing any existing value. The property is looked up by
            // DisplayName, while PopulateForm and ReadForm use Field.
            foreach (FieldDescriptor fDescritptor in this.FieldDescriptors)
            {
                try
                {
                    Component component = fDescritptor.Control;
                    if (component.GetType() == typeof(EditFormManager))
                    {

                        PropertyInfo pInfoSub;
                        object subInfo;
                        pInfoSub = this.DomainObject.GetProperty(fDescritptor.DisplayName);
                        if (pInfoSub != null)
                        {
                            subInfo = Common.CreateInstance(pInfoSub.PropertyType, false, this.RemotingConfigFilePath);
                            pInfoSub.SetValue(objInfo, subInfo, null);

                        }
                    }
                }
                catch (System.ArgumentException pArgException)
                {
                }
            }
        }
      
        private void InitializeComponent()
        {
            this._fieldDescriptors = new DescritporCollection<FieldDescriptor>();
            this._commandDescriptors = new DescritporCollection<CommandDescriptor>();
            _bDesingMode = DesignMode;
        }

        /// <summary>
        /// Walks up the base types until it finds Form as a base. A class derived from Form returns
        /// true, while a plain Form instance returns false, because its own base types never
        /// include Form.
        /// </summary>
        private bool IsTypeOfForm(Control ctrl)
        {
            Type type = ctrl.GetType();
            while (type.BaseType != null && type.BaseType != typeof(Form))
                type = type.BaseType;

            if ((type.BaseType != null) && (type.BaseType == typeof(Form)))
                return true;
            return false;
        }

        /// <summary>
        /// Finds the form from the first field control, or else the first command control, or else
        /// the initialization command. Only that one control is consulted. FindForm returns null
        /// when it is not placed on a form. Exceptions are shown and also give null.
        /// </summary>
        protected override Form GetHostingForm()
        {
            try
            {
                if (this.FieldDescriptors.Count > 0)
                {
                    Control parent = (Control)this.FieldDescriptors[0].Control;
                    return parent.FindForm();
                }
                if (this.CommandDescriptors.Count > 0)
                {
                    Control parent = GetCommandHost(this.CommandDescriptors[0].Control);
                    if (parent != null)
                        return parent.FindForm();
                }
                else if (this.InitializationDescriptor != null && this.InitializationDescriptor.Command != null)
                {
                    return this.InitializationDescriptor.Command.FindForm();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            return null;
        }

        /// <summary>
        /// Builds bindings only when no binding source exists yet. The new source starts on
        /// DomainObject, and InitializeBindingSource later replaces it with the real instance. The
        /// control dispatch matches the public overload.
        /// </summary>
        private void CreateDataBindings(object objInfo)
        {
            try
            {
                if (this._bindingSource != null)
                    return;
                this._bindingSource = new BindingSource();

                this._bindingSource.DataSource = this.DomainObject;

                foreach (FieldDescriptor fDescritptor in this.FieldDescriptors)
                {
                    try
                    {
                        Component component = fDescritptor.Control;

                        if (
                            (component.GetType() == typeof(System.Windows.Forms.TextBox)) ||
                            (component.GetType() == typeof(System.Windows.Forms.Label))
                           )
                        {
                            Binding binding =
                                ((Control)component).DataBindings.Add(
                                    "Text", this._bindingSource, fDescritptor.DisplayName, true);
                            binding.BindingComplete += new BindingCompleteEventHandler(_bindingSource_BindingComplete);
                            continue;
                        }
                        if (component.GetType() == typeof (System.Windows.Forms.ComboBox))
                        {
                            Binding binding =
                                ((Control)component).DataBindings.Add("SelectedValue", this._bindingSource,
                                                                      fDescritptor.DisplayName, true);
                            binding.BindingComplete += new BindingCompleteEventHandler(_bindingSource_BindingComplete);
                            continue;
                        }
                        if (component.GetType() == typeof (System.Windows.Forms.DateTimePicker))
                        {
                            Binding binding =
                                ((Control)component).DataBindings.Add(
                                    "Value", this._bindingSource, fDescritptor.DisplayName, true);
                            binding.BindingComplete += new BindingCompleteEventHandler(_bindingSource_BindingComplete);
                            binding.Parse += new ConvertEventHandler(dtpNullable_Parse);
                            binding.Format += new ConvertEventHandler(dtpNullable_Format);
                            continue;
                        }
                        if (component.GetType() == typeof(System.Windows.Forms.CheckBox))
                        {
                            Binding binding =
                                ((Control) component).DataBindings.Add(
                                    "Checked", this._bindingSource, fDescritptor.DisplayName, true);
                            binding.BindingComplete += new BindingCompleteEventHandler(_bindingSource_BindingComplete);
                            continue;
                        }
                        if (component.GetType() == typeof(System.Windows.Forms.PictureBox))
                        {
                            ((Control)component).DataBindings.Add(
                                new Binding("Image", this._bindingSource, fDescritptor.DisplayName, true));
                            continue;
                        }

                        if (component.GetType() == typeof(TDPictureBox))
                        {
                            ((TDPictureBox)component).DataBindings.Add(
                                new Binding("Image", this._bindingSource, fDescritptor.DisplayName, true));
                            continue;
                        }

                        if (component.GetType() == typeof (ListFormManager))
                        {
                            ((ListFormManager) component).CreateDataBindings(this._bindingSource, fDescritptor.DisplayName);
                            continue;
                        }
                        if (component.GetType() == typeof (ReadOnlyFormManager))
                        {
                            ((ReadOnlyFormManager) component).CreateDataBindings(this._bindingSource, fDescritptor.DisplayName);
                            continue;
                        }
                        if (component.GetType() == typeof (EditFormManager))
                        {
                            ((EditFormManager) component).CreateDataBindings(this._bindingSource, fDescritptor.DisplayName);
                            continue;
                        }

                    }
                    catch (System.ArgumentException pArgException)
                    {
                        continue;
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Rebinds every control to the current source, for example after the BindingSource setter
        /// swaps it.
        /// </summary>
        private void CreateDataBindings()
        {
            ClearDataBindings();
            try
            {
                // Clearing runs before this check, so a null source leaves all plain controls with
                // no bindings.
                if (this._bindingSource == null)
                    return;

                foreach (FieldDescriptor fDescritptor in this.FieldDescriptors)
                {
                    try
                    {
                        Component component = fDescritptor.Control;

                        if (
                            (component.GetType() == typeof(System.Windows.Forms.TextBox)) ||
                            (component.GetType() == typeof(System.Windows.Forms.Label))
                           )
                        {
                            Binding binding =
                                ((Control)component).DataBindings.Add(
                                    "Text", this._bindingSource, fDescritptor.DisplayName, true);
                            binding.BindingComplete += new BindingCompleteEventHandler(_bindingSource_BindingComplete);
                            continue;
                        }
                        if (component.GetType() == typeof (System.Windows.Forms.ComboBox))
                        {
                            Binding binding =
                                ((Control)component).DataBindings.Add("SelectedValue", this._bindingSource,
                                                                      fDescritptor.DisplayName, true);
                            binding.BindingComplete += new BindingCompleteEventHandler(_bindingSource_BindingComplete);
                            continue;
                        }
                        if (component.GetType() == typeof (System.Windows.Forms.DateTimePicker))
                        {
                            Binding binding =
                                ((Control)component).DataBindings.Add(
                                    "Value", this._bindingSource, fDescritptor.DisplayName, true);
                            binding.BindingComplete += new BindingCompleteEventHandler(_bindingSource_BindingComplete);
                            binding.Parse += new ConvertEventHandler(dtpNullable_Parse);
                            binding.Format += new ConvertEventHandler(dtpNullable_Format);
                            continue;
                        }
                        if (component.GetType() == typeof(System.Windows.Forms.CheckBox))
                        {
                            Binding binding =
                                ((Control) component).DataBindings.Add(
                                    "Checked", this._bindingSource, fDescritptor.DisplayName, true);
                            binding.BindingComplete += new BindingCompleteEventHandler(_bindingSource_BindingComplete);
                            continue;
                        }
                        if (component.GetType() == typeof(System.Windows.Forms.PictureBox))
                        {
                            ((Control)component).DataBindings.Add(
                                new Binding("Image", this._bindingSource, fDescritptor.DisplayName, true));
                            continue;
                        }

                        if (component.GetType() == typeof(TDPictureBox))
                        {
                            ((TDPictureBox)component).DataBindings.Add(
                                new Binding("Image", this._bindingSource, fDescritptor.DisplayName, true));
                            continue;
                        }

                        if (component.GetType() == typeof (ListFormManager))
                        {
                            ((ListFormManager) component).CreateDataBindings(this._bindingSource, fDescritptor.DisplayName);
                            continue;
                        }
                        if (component.GetType() == typeof (ReadOnlyFormManager))
                        {
                            ((ReadOnlyFormManager) component).CreateDataBindings(this._bindingSource, fDescritptor.DisplayName);
                            continue;
                        }
                        if (component.GetType() == typeof (EditFormManager))
                        {
                            ((EditFormManager) component).CreateDataBindings(this._bindingSource, fDescritptor.DisplayName);
                            continue;
                        }

                    }
                    catch (System.ArgumentException pArgException)
                    {
                        continue;
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                throw ex;
            }
        }

        #endregion Methods 
    }
}
