/*
 * Binds a lookup list at run time from a method chosen at design time. Setting DomainObject points
 * DataSource at the type and fills the shared member list used for DisplayMember and ValueMember,
 * while setting PersistenceObject fills the shared method list used for Method. EndInit hooks the
 * form's Load event, so Form must be set first. On load, the Method text is split into a name and
 * parameter type names and matched against the persistence type's public methods. The first match
 * is invoked on a new instance, and its result becomes DataSource.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using TierDeveloper.Windows.Forms.Dialogs;
using EnvDTE;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using TierDeveloper.Windows.Forms.Utility;
using System.Reflection;

namespace TierDeveloper.Windows.Forms
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    [Designer(typeof(BindingSourceExDesigner))]
    [ToolboxItem(false)]
    public class BindingSourceEx : System.Windows.Forms.BindingSource, ISupportInitialize
    {
        private Type _domainObject = null;
        private Type _persistenceObject = null;
        private string _displayMember;
        private string _valueMember;
        private string _method;
        /// <summary>
        /// Form whose Load event triggers the lookup; the designer sets it, and EndInit
        /// dereferences it without a null check.
        /// </summary>
        private Form m_form;
        public BindingSourceEx()
            : base()
        {
        }

        [PropertyOrder(0)]
        [Category("Look Up Values")]
        [Description("Select the Domain Object")]
        [System.ComponentModel.EditorAttribute(typeof(ClassTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Type DomainObject
        {
            get { return _domainObject; }
            set
            {
                _domainObject = value;
                // Using the type itself as DataSource lets the designer see the domain schema
                // until the real list replaces it at load.
                this.DataSource = _domainObject;
                // ControlList is static, so every instance shares it and the last DomainObject set
                // decides the member choices for all of them.
                ControlTargets.ControlList = Common.GetMembers(_domainObject);
            }
        }

        [PropertyOrder(3)]
        [Category("Look Up Values")]
        [Description("Select the Persistence Object")]
        [System.ComponentModel.EditorAttribute(typeof(ClassTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Type PersistenceObject
        {
            get { return _persistenceObject; }
            set
            {
                _persistenceObject = value;
                // Also static: only methods returning generic collections are offered, the false
                // flag being passed as shown.
                Targets.TargetList = Common.GetGenericCollectionMethods(_persistenceObject, false);
            }
        }

        [PropertyOrder(1)]
        [Category("Look Up Values")]
        [Description("Select the Display Value")]
        [TypeConverter(typeof(ControlTargets))]
        public string DisplayMember
        {
            get { return _displayMember; }
            set { _displayMember = value; }
        }

        [PropertyOrder(2)]
        [Category("Look Up Values")]
        [Description("Select the Actual Value")]
        [TypeConverter(typeof(ControlTargets))]
        public string ValueMember
        {
            get { return _valueMember; }
            set { _valueMember = value; }
        }

        [PropertyOrder(4)]
        [Category("Look Up Values")]
        [Description("Select the Persistence Method")]
        [TypeConverter(typeof(Targets))]
        public string Method
        {
            get { return _method; }
            set { _method = value; }
        }
      
        [Browsable(false)]
        public Form Form
        {
            get { return m_form; }
            set { m_form= value; }
        }

        #region ISupportInitialize Members

        public virtual void BeginInit()
        {
        }

        public virtual void EndInit()
        {
            // Only this subscription runs the lookup, so a form that never calls EndInit never
            // binds the list.
            m_form.Load += new EventHandler(this.ParentForm_Load);
        }
        protected void ParentForm_Load(object sender, EventArgs e)
        {
            try
            {
                // An unset Method skips the lookup, and DataSource stays the domain type.
                if (!string.IsNullOrEmpty(this.Method))
                {
                    CompareMethod();
                } 
            }
            catch
            {
               
            }
        }
        private void CompareMethod()
        {
            try
            {
                string sMethod = this.Method;

                sMethod = sMethod.TrimStart();
                // Example: "GetAll( Int32, String )" gives sParams "( Int32, String )", which the
                // trims below reduce to "Int32, String", and sMethod becomes "GetAll". Text with
                // no "(" makes IndexOf return -1 and Substring throw.
                string sParams = sMethod.Substring(sMethod.IndexOf("("), sMethod.Length - sMethod.IndexOf("("));

                sParams = sParams.Trim('(');
                sParams = sParams.Trim(')');
                sParams = sParams.Trim();
                sMethod = sMethod.Substring(0, sMethod.IndexOf("("));
                // RemoveEmptyEntries makes "()" give zero names, so it matches parameterless
                // overloads.
                string[] arrParams = sParams.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // Get all the Methods from the Persistent object.
                MethodInfo[] _methods;
                _methods = PersistenceObject.GetMethods();

                foreach (MethodInfo m in _methods)
                {
                    // Name and count filter the overloads first, so the type checks below never
                    // index past arrParams.
                    if (m.IsPublic && m.Name == sMethod && m.GetParameters().Length == arrParams.Length)
                    {
                        // Check the number of parameters and their types.
                        ParameterInfo[] arrParameters = m.GetParameters();
                        int i = 0;
                        bool ParamOK = true;
                        foreach (ParameterInfo p in arrParameters)
                        {
                            i++;
                            if ((p.ParameterType.IsGenericType) &&
                                (p.ParameterType.GetGenericTypeDefinition() == typeof(Nullable<>)) &&
                                (arrParams[i - 1].Trim().StartsWith("Nullable")))
                            {
                                // Method includes a nullable Parameter.

                                string sNullableParam = arrParams[i - 1].Trim();
                                // Skips the 9 characters of "Nullable<" and the closing ">":
                                // "Nullable<Int32>" (length 15) gives Substring(9, 5) = "Int32",
                                // compared with the underlying type's Name.
                                string typeName = sNullableParam.Substring(9, sNullableParam.Length - 10);
                                string sParamType = Nullable.GetUnderlyingType(p.ParameterType).Name;
                                if (sParamType == typeName) { continue; }

                                ParamOK = false;
                                break;
                            }

                            // Non-nullable names are resolved by Common.GetParamType and must
                            // equal the declared type exactly.
                            Type pt = Common.GetParamType(arrParams[i - 1].Trim());
                            if (p.ParameterType != pt)
                            {
                                ParamOK = false;
                                break;
                            }
                        }

                        if (ParamOK)
                        {
                            // Create the object and Invoke the method.
                            object[] pListParams;
                            pListParams = new object[0];
                            object o = Common.CreateInstance(PersistenceObject,false, "");
                            // The argument array is always empty, whatever parameter types were
                            // matched.
                            object b = m.Invoke(o, pListParams);
                            // The break binds only the first matching overload in GetMethods
                            // order.
                            this.DataSource = b;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Look Up Values");
            }
        }
        #endregion
    }
}
