/*
 * Runs one edit-form command at request time. Command_Click dispatches on TargetType, then replays
 * the dependent commands, and sends any failure to the form's exception handler. Execute picks the
 * insert or update method and its arguments, builds the form's object, and invokes the method by
 * reflection on a new persistence instance. It then pushes the result back into the form.
 * NewObject resets the session copy, the IsLoaded flag and the Delete buttons together. TargetUrl
 * builds a redirect carrying prm0, prm1 … read from the parameter descriptors.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Web;
using System.Web.UI;
using TierDeveloper.Web.Utility;

namespace TierDeveloper.Web.UI.WebControls
{
    /// <summary>
    /// Command of an EditFormManager. ClearForm starts a new object; Url redirects to
    /// PrimaryTarget.aspx with prmN values; otherwise the persistence method runs. Save calls the
    /// primary (insert) method while nothing is loaded and the secondary (update) method after a
    /// load; Delete empties the form afterwards.
    /// </summary>
    [ParseChildren(true)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class EditCommandDescriptor : CommandDescriptor
    {
        /// <summary>
        /// With Custom, the default, Execute never replaces the form's DataSource.
        /// </summary>
        private EOperation _operation = EOperation.Custom;
        private string _secondaryTarget;
        private string _secondaryMethodDefinition;
        private DescritporCollection<ParameterDescriptor> _secondaryParameters;

        public EditCommandDescriptor()
        {
        }

        public EditCommandDescriptor(Control pControl)
        {
            this.TargetType = eTargetType.PersistenceMethod;
        }

        [DefaultValue(EOperation.Custom)]
        public EOperation OperationType
        {
            get { return _operation; }
            set { _operation = value; }
        }

        public string SecondaryMethodDefinition
        {
            get { return _secondaryMethodDefinition; }
            set { _secondaryMethodDefinition = value; }
        }

        public string SecondaryTarget
        {
            get { return _secondaryTarget; }
            set { _secondaryTarget = value; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DescritporCollection<ParameterDescriptor> SecondaryMethodParameterDescriptors
        {
            get
            {
                if (_secondaryParameters == null)
                    _secondaryParameters = new DescritporCollection<ParameterDescriptor>();
                return _secondaryParameters;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EditFormManager EditControl
        {
            get { return (EditFormManager)FormControl; }
        }

        /// <summary>
        /// OnCommandExecuted and the dependent commands run only when the action succeeds; a
        /// failure jumps to the catch.
        /// </summary>
        internal override void Command_Click(object sender, EventArgs e)
        {
            EditFormManager form = EditControl;
            try
            {
                form.OnCommandExecuting(sender, e);
                if (TargetType == eTargetType.ClearForm)
                    NewObject(form);
                else if (TargetType == eTargetType.Url)
                    form.Page.Response.Redirect(TargetUrl(form), false);
                else
                    Execute(form);
                form.OnCommandExecuted(sender, e);

                // Each dependent command runs through its own Command_Click, with its control as
                // sender. An entry with this command's control name is skipped, so this command
                // does not run itself again.
                foreach (CommandDescriptor dependent in DependentCommandDescriptors)
                {
                    if (dependent.ControlName == ControlName)
                        continue;
                    CommandDescriptor cmd = Common.GetCommandDescriptor(dependent.ControlName, form.Parent);
                    if (cmd != null)
                        cmd.Command_Click(Common.GetControl(form.Parent, dependent.ControlName), EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                // Invoke wraps exceptions thrown by the persistence method; unwrapping hands the
                // handler the method's own exception.
                if (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                form.OnExceptionOccured(ex, e);
            }
        }

        private void Execute(EditFormManager form)
        {
            // Example: Save with IsLoaded true calls the secondary (update) method. Save with
            // nothing loaded, or any other operation, calls the primary one. An empty secondary
            // parameter list falls back to the primary parameters.
            bool update = OperationType == EOperation.Save && form.IsLoaded;
            string definition = update ? SecondaryMethodDefinition : PrimaryMethodDefinition;
            DescritporCollection<ParameterDescriptor> parameters =
                update && SecondaryMethodParameterDescriptors.Count > 0 ? SecondaryMethodParameterDescriptors : ParameterDescriptors;

            // The form's object: the loaded one with the edits read into it, or a new one read
            // from the controls when nothing is loaded (an insert).
            object current = null;
            object[] args = new object[parameters.Count];
            for (int i = 0; i < args.Length; i++)
            {
                ParameterDescriptor pd = parameters[i];
                if (pd.Type == ParameterType.eDomainObject)
                {
                    // The object is built once and shared, so every domain-object parameter
                    // receives the same instance. The DataSource getter already copies the
                    // controls into the loaded object.
                    if (current == null)
                        current = form.IsLoaded ? form.DataSource : ReadNew(form);
                    args[i] = current;
                }
                else
                    args[i] = pd.ReadValue(form);
            }

            Type persistence = form.PersistenceObjectType;
            // The method is looked up by the name parsed from the definition and by the resolved
            // argument values, so all arguments are read first.
            MethodInfo mi = Common.GetMethod(persistence, Common.GetMethodName(definition), args);
            if (mi == null)
                throw new MissingMethodException(persistence.FullName, definition);
            // A new persistence instance is created for each call; nothing is kept between
            // commands.
            object result = mi.Invoke(Common.CreateInstance(persistence), args);

            // After a delete the form starts a new empty object, and the method's result is
            // ignored.
            if (OperationType == EOperation.Delete)
            {
                NewObject(form);
                return;
            }
            // A void method, or one whose result is not a domain object (a row count, for
            // example), falls back to the object that was passed in.
            if (mi.ReturnType == typeof(void) || !form.DomainObjectType.IsInstanceOfType(result))
                result = current;
            // Setting DataSource repopulates the controls and sets IsLoaded, so after a successful
            // insert the next Save calls the update method.
            if (result != null && OperationType != EOperation.Custom)
                form.DataSource = result;
        }

        private static object ReadNew(EditFormManager form)
        {
            object obj = Activator.CreateInstance(form.DomainObjectType);
            form.ReadForm(obj);
            return obj;
        }

        /// <summary>
        /// The DataSource setter marks the form loaded for any non-null value, so IsLoaded is
        /// cleared afterwards. The command controls are then recomputed, which disables Delete.
        /// </summary>
        private static void NewObject(EditFormManager form)
        {
            form.Page.Session.Remove(form.ID + "DS");
            form.DataSource = Activator.CreateInstance(form.DomainObjectType);
            form.IsLoaded = false;
            form.InvalidateCommandControls();
        }

        private string TargetUrl(EditFormManager form)
        {
            // Example: PrimaryTarget "Orders" with two parameters gives Orders.aspx?prm0=…&prm1=…;
            // the separator becomes & after the first pair.
            string url = PrimaryTarget + ".aspx";
            string separator = "?";
            if (AutoPopulate == "True")
            {
                // With AutoPopulate, the text after the first space found from index 2 of the
                // definition is sent as the Method value.
                int start = PrimaryMethodDefinition.IndexOf(" ", 2);
                url = Common.FormatQueryString(url + "?Method=" + PrimaryMethodDefinition.Substring(start).Trim());
                separator = "&";
            }
            for (int i = 0; i < ParameterDescriptors.Count; i++)
            {
                object value = ParameterDescriptors[i].ReadValue(form);
                // Dates use the current culture's short date format. Other values use
                // Convert.ToString, so null becomes an empty string before URL encoding.
                string text = value is DateTime ? ((DateTime)value).ToShortDateString() : Convert.ToString(value);
                url += separator + "prm" + i + "=" + HttpUtility.UrlEncode(text);
                separator = "&";
            }
            return url;
        }
    }
}
