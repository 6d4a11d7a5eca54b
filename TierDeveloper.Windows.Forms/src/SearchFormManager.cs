/*
 * Maps a domain object to and from the controls listed in FieldDescriptors, and finds the form
 * that hosts those controls. PopulateForm copies each described property of an object into its
 * control, ReadForm copies control contents back into an object, and ClearForm resets the
 * controls. All three look properties up through DomainObject by the descriptor's Field name and
 * choose how to read or write by the control's exact type. The data-source, binding and
 * accessibility hooks inherited from FormManager are left empty, and MethodOutput is a plain
 * stored value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using TierDeveloper.Windows.Forms.Utility;
using TierDeveloper.Windows.Forms.Designer;

namespace TierDeveloper.Windows.Forms
{
    [Serializable]
    [Category("IxteVik WinControls")]
    [ToolboxBitmap(typeof(SearchFormManager), "Images.searchformmanager.bmp")]
    [ToolboxItem(true)]
    [Designer(typeof(SearchFormManagerDesigner))]
    public class SearchFormManager : FormManager
    {
        #region Global Variables
         /// <summary>
         /// Backing store for MethodOutput; only that property reads or writes it.
         /// </summary>
         private object _methodOutput;

        #endregion Global Variables


        public SearchFormManager()
        {
            InitializeComponent();
            this._CommandExecuting = new object();
            this._CommandExecuted = new object();
            this._exceptionOccured = new object();
        }

        #region Component Designer generated code
        /// <summary>
        /// Starts both descriptor collections empty, so the loops below run zero times until
        /// descriptors are added, and copies the current DesignMode flag into the inherited field.
        /// </summary>
        private void InitializeComponent()
        {
            this._fieldDescriptors = new DescritporCollection<FieldDescriptor>();
            this._commandDescriptors = new DescritporCollection<CommandDescriptor>();

            _bDesingMode = DesignMode;
        }
        #endregion

        /// <summary>
        /// Left empty, like the two overrides after it: this manager loads no defaults, builds no
        /// binding source and fills no data source, and its controls are driven only through
        /// PopulateForm, ReadForm and ClearForm.
        /// </summary>
        protected override void LoadDefaults()
        {
        }

        protected override void InitializeBindingSource()
        {
        }

        protected override void PopulateDataSource(object objDataSource)
        {
        }

        /// <summary>
        /// Matching is by exact control type, so subclasses of ComboBox or CheckBox fall into the
        /// Text branch; a null property value yields empty text in that branch, and a descriptor
        /// field missing from DomainObject fails on GetValue.
        /// </summary>
        internal void PopulateForm(object objInfo)
        {
            IEnumerator<FieldDescriptor> fieldDescriptors = FieldDescriptors.GetEnumerator();

            while (fieldDescriptors.MoveNext())
            {
                FieldDescriptor descriptor = fieldDescriptors.Current;
                PropertyInfo info = DomainObject.GetProperty(descriptor.Field);

                // A ComboBox gets the raw property value as SelectedValue, so the value must match
                // the combo's value member; a CheckBox needs the property to hold a bool, because
                // the value is unboxed directly.
                if (descriptor.Control.GetType() == typeof(ComboBox))
                    ((ComboBox)descriptor.Control).SelectedValue = info.GetValue(objInfo, null);
                else if (descriptor.Control.GetType() == typeof(CheckBox))
                    ((CheckBox)descriptor.Control).Checked = (bool)info.GetValue(objInfo, null);
                else
                    ((Control)descriptor.Control).Text = Convert.ToString(info.GetValue(objInfo,null));
            }

        }

        /// <summary>
        /// Does the reverse of PopulateForm, writing each control's content back into objInfo and
        /// converting by the property's type. It skips descriptors whose control is a
        /// ListFormManager, and it skips DateTime and byte[] properties, which keep whatever value
        /// objInfo already had.
        /// </summary>
        internal void ReadForm(object objInfo)
        {
            IEnumerator<FieldDescriptor> fieldDescriptors = FieldDescriptors.GetEnumerator();

            while (fieldDescriptors.MoveNext())
            {
                FieldDescriptor descriptor = fieldDescriptors.Current;
                if (descriptor.Control.GetType() != typeof(ListFormManager))
                {
                    PropertyInfo info = DomainObject.GetProperty(descriptor.Field);

                    object objValue;

                    // For int properties, a ComboBox's SelectedValue or any other control's Text
                    // goes through Convert.ToInt32: Text "42" stores 42, while empty or
                    // non-numeric text throws FormatException and ends the loop with the earlier
                    // fields already written.
                    if (info.PropertyType == typeof(int))
                    {
                        if (descriptor.Control.GetType() == typeof(ComboBox))
                            objValue = Convert.ToInt32(((ComboBox)descriptor.Control).SelectedValue);
                        else
                            objValue = Convert.ToInt32(((Control)descriptor.Control).Text);
                    }
                    else if (info.PropertyType == typeof(DateTime) || info.PropertyType == typeof(byte[]))
                        continue;
                    else if (info.PropertyType == typeof(bool))
                    {
                        // Bool properties read CheckBox.Checked; any other control's text goes
                        // through Convert.ToBoolean, which accepts only "True" or "False" in any
                        // letter case.
                        if (descriptor.Control.GetType() == typeof(CheckBox))
                            objValue = ((CheckBox)descriptor.Control).Checked;
                        else
                            objValue = Convert.ToBoolean(((Control)descriptor.Control).Text);
                    }
                    else
                        objValue = ((Control)descriptor.Control).Text;

                    // Every other property type receives the Text string unchanged, so the
                    // property must accept a string.
                    info.SetValue(objInfo, objValue, null);    
                }
            }
        }

        public void ClearForm()
        {
            IEnumerator<FieldDescriptor> fieldDescriptors = FieldDescriptors.GetEnumerator();

            while (fieldDescriptors.MoveNext())
            {
                FieldDescriptor descriptor = fieldDescriptors.Current;
                // Resets each control: a ComboBox goes to its first item, which needs at least one
                // item in the list; a CheckBox is unchecked; anything else gets empty text.
                if (descriptor.Control.GetType() == typeof(ComboBox))
                    ((ComboBox)descriptor.Control).SelectedIndex = 0;
                else if (descriptor.Control.GetType() == typeof(CheckBox))
                    ((CheckBox)descriptor.Control).Checked = false;
                else
                   ((Control)descriptor.Control).Text= "";
            }
        }


        /// <summary>
        /// Walks up the base types and returns true only if some type in the chain derives directly
        /// from Form. For MyForm : Form, the first check sees BaseType == Form and returns true.
        /// For a plain Form instance, the walk climbs from ContainerControl up to object and
        /// returns false.
        /// </summary>
        private bool IsTypeOfForm(Control ctrl)
        {
            Type ctrlType = ctrl.GetType();
            while (ctrlType.BaseType != null && ctrlType.BaseType != typeof(Form))
                ctrlType = ctrlType.BaseType;
            
            if (ctrlType.BaseType != null && ctrlType.BaseType == typeof(Form))
                return true;
            else 
                return false;
        }

        /// <summary>
        /// Left empty, so enabling or disabling has no effect on this manager.
        /// </summary>
        public override void SetAccessability(bool enabled)
        {
        }

        /// <summary>
        /// Finds the form from the first available anchor, in this order: the first field control,
        /// then the host of the first command control, then the initialization command. The
        /// branches exclude each other, so if field descriptors exist but their first control is
        /// not yet on a form, null comes back without trying the others. Any exception is shown in
        /// a message box and also yields null.
        /// </summary>
        protected override Form GetHostingForm()
        {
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
                else if (this.InitializationDescriptor != null && this.InitializationDescriptor.Command != null)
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
        /// Plain get/set holder with no side effects.
        /// </summary>
        public object MethodOutput
        {
            get { return this._methodOutput; }
            set { this._methodOutput = value; }
        }
    }
}
