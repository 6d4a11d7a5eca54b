using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;
using TierDeveloper.Windows.Forms.Dialogs;
using TierDeveloper.Windows.Forms.Utility;

namespace TierDeveloper.Windows.Forms 
{
    [ToolboxItem(true)]
    [Designer(typeof(TierDeveloper.Windows.Forms.ReportFormManagerDesigner))]
    public class ReportFormManager : CrystalReportViewer, ISupportInitialize
    {
        private Type   _persistenceObject;
        private bool   _bUseRemoting;
        private Form   _form;
        private string _remotingConfig = String.Empty;
        public ReportFormManager()
        { }
        [Browsable(false)]
        public Form Form
        {
            get
            {
                if (_form == null)
                {
                    _form = FindForm();                 
                }
                return _form;
            }
            set { _form = value; }
        }
          public Type PersistenceObject
        {
            get { return (_persistenceObject); }
            set { _persistenceObject = value;}
        }
        public object DataSource
        {
            set 
            {
                MethodInfo convert = value == null ? null : value.GetType().GetMethod("ToDataSet");
                if (convert != null)
                    value = convert.Invoke(value, new object[] { false });

                SetReportData(value);
            }
        }

        /// <summary>
        /// Gives the data to the report. While ReportSource still names a report file, the file is
        /// loaded first and the loaded document becomes the ReportSource.
        /// </summary>
        private void SetReportData(object value)
        {
            if (this.ReportSource.GetType() == typeof(String))
            {
                CrystalDecisions.CrystalReports.Engine.ReportDocument rpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                rpt.Load((string)this.ReportSource, OpenReportMethod.OpenReportByTempCopy);
                ReportSource = rpt;
                rpt.SetDataSource(value);
            }
            else
                ((CrystalDecisions.CrystalReports.Engine.ReportDocument)(this.ReportSource)).SetDataSource(value);
        }

        /// <summary>
        /// Gets or Sets property path to absolute path of Remoting Configuration File while Using Remoting. 
        /// </summary>
        public string RemotingConfigFilePath
        {
            get { return (_remotingConfig); }
            set { _remotingConfig = value; }
        }
        /// <summary>
        /// Gets or sets whether to use Remoting for remote objects.
        /// </summary>
        public bool UseRemoting
        {
            get { return (_bUseRemoting); }
            set { _bUseRemoting = value; }
        }

        public void BeginInit()
        { }

        public void EndInit()
        {
            Form.Load += new EventHandler(ParentForm_Load);
        }

        protected void ParentForm_Load(object sender, EventArgs e)
        {

            try
            {
                Assembly temp = Assembly.GetEntryAssembly();
                Control ParentForm = Form;
                string formName = ParentForm.ToString();
                formName = formName.Substring(0, formName.IndexOf(','));
                Type type = temp.GetType(formName);
                Hashtable table = new Hashtable();
                PropertyInfo pr = type.GetProperty("HashTable");
                Object obj = new object();
                table = (System.Collections.Hashtable)pr.GetValue(ParentForm, null);

                if (table != null && table.Count > 0)
                {
                    if (table["Method"] != null)
                    {
                        if (table["PersistenceObject"] != null)
                        {
                            PersistenceObject = (Type)table["PersistenceObject"];
                        }
                        CompareMethod((string)((System.Collections.Hashtable)table)["Method"]);
                    }
                }
            }
            catch
            {}
        }

        private void CompareMethod(string szMethodName)
        {
            try
            {
                Hashtable hashTable = GetHashTable();

                szMethodName = szMethodName.TrimStart();
                string szParameter = szMethodName.Substring(szMethodName.IndexOf("("), szMethodName.Length - szMethodName.IndexOf("("));
                szParameter = szParameter.Trim('(');
                szParameter = szParameter.Trim(')');
                szParameter = szParameter.Trim();
                szMethodName = szMethodName.Substring(0, szMethodName.IndexOf("("));

                string[] prms = szParameter.Split(new Char [] {','}, System.StringSplitOptions.RemoveEmptyEntries);
                MethodInfo[] persistObjMethods = PersistenceObject.GetMethods();
                foreach (MethodInfo persistObjMethod in persistObjMethods)
                {
                    if (persistObjMethod.IsPublic)
                    {
                        if (persistObjMethod.Name == szMethodName)
                        {
                            if (persistObjMethod.GetParameters().Length == prms.Length)
                            {
                                ParameterInfo[] classParms = persistObjMethod.GetParameters();
                                int j = 0;
                                bool bMatch = true;
                                foreach (ParameterInfo classParam in classParms)
                                {
#if !VB_EXE
                                    if (classParam.ParameterType.IsGenericType && (classParam.ParameterType.GetGenericTypeDefinition() == typeof(System.Nullable<>))
                                        && prms[j].Trim().StartsWith("Nullable"))
                                    {
                                        string temp1 = prms[j].Trim();
                                        string temp2 = temp1.Substring(9, temp1.Length - 10);
                                        string temp3 = Nullable.GetUnderlyingType(classParam.ParameterType).Name;
                                        if (temp3 != temp2)
                                        {
                                            bMatch = false;
                                            break;
                                        }
                                        else
                                        {
                                            j++;
                                            continue;
                                        }
                                        
                                    }
#endif
                                    Type paramType = Common.GetParamType(prms[j].Trim());
                                    if (classParam.ParameterType != paramType)
                                    {
                                        bMatch = false;
                                        break;
                                    }
                                    j++;
                                }

                                if (bMatch)
                                {
                                    object[] prmToInvoke = GetArgumentsOfMethod(hashTable, classParms);
                                    object classObj = Common.CreateInstance(PersistenceObject, _bUseRemoting, _remotingConfig);

                                    object param = persistObjMethod.Invoke(classObj, prmToInvoke);
                                    
                                    MethodInfo convert = param.GetType().GetMethod("ToDataSet");
                                    if (convert != null)
                                        param = convert.Invoke(param, new object[] { false });

                                    SetReportData(param);
                                    break;
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // As FormManager does, the invoked method's own error is shown when there is one.
                MessageBox.Show((ex.InnerException ?? ex).Message);
            }
        }

        private object [] GetArgumentsOfMethod(Hashtable hashTable, ParameterInfo[] parametersInfo)
        {
            int parameterCount = hashTable.Count;
            if (hashTable["Method"] != null)
                parameterCount--;
            if (hashTable["PersistenceObject"] != null)
                parameterCount--;

            object objArgument = new object();
            object[] objArguments = new object[parameterCount];
            int j = 0;
            for (int i = 0; i < parameterCount; i++)
            {
                ParameterInfo parInfo = parametersInfo[i];
                if (hashTable["prm" + j] != null)
                {
                    objArgument = hashTable["prm" + j].ToString();
                    Type pType = parInfo.ParameterType;
#if !VB_EXE
                    if ((parInfo.ParameterType.IsGenericType) && (parInfo.ParameterType.GetGenericTypeDefinition() == typeof(System.Nullable<>)))
                    {
                        pType = Nullable.GetUnderlyingType(parInfo.ParameterType);
                    }
#endif
                    objArguments[j] = Common.ChangeType(objArgument, pType);
                }                
                j++;
            }
            return objArguments;
        }
        
        private Hashtable GetHashTable()
        {
            Assembly temp = Assembly.GetEntryAssembly();
            Control ParentForm = new Control();
            ParentForm = FindForm();
            string formName = ParentForm.ToString();
            formName = formName.Substring(0, formName.IndexOf(','));
            Type type = temp.GetType(formName);
            Hashtable table = new Hashtable();
            PropertyInfo pr = type.GetProperty("HashTable");
            Object obj = new object();
            table = (System.Collections.Hashtable)pr.GetValue(ParentForm, null);
            return table;
            
        }
    }


    public class ReportFormManagerDesigner : CrystalDecisions.VSDesigner.Windows.Forms.ReportViewerDesigner
    {
        public ReportFormManagerDesigner()
           : base()
        { }
        public override DesignerVerbCollection Verbs
        {
            get
            {
                DesignerVerbCollection actionLists = new DesignerVerbCollection();
                DesignerActionListCollection panelListCols = this.ActionLists;
                if (actionLists.Count < 1)
                {
                    actionLists.Add(new DesignerVerb("Persistence Object", new EventHandler(OnClickPersistenceObject)));

                }
                return actionLists;
            }
        }

        internal void OnClickPersistenceObject(object sender, EventArgs e)
        {
            TierDeveloper.Windows.Forms.ReportFormManager rm = (TierDeveloper.Windows.Forms.ReportFormManager)Component;
            List<Assembly> lstAssembly = DTEManager.GetReferencedAssemblies();
            using (ObjectSelection objSel = new ObjectSelection(PageType.PersistentObjectPage, rm.PersistenceObject))
            {
                objSel.Assemblies = lstAssembly;
                DialogResult dr = objSel.ShowDialog();

                if (dr == DialogResult.OK)
                {
                    rm.PersistenceObject = objSel.SelectedObject;
                }
            }
        }
    }

    public class ReportFormManagerActionList : DesignerActionList
    {
        private ReportFormManager _control;
        private ReportFormManagerDesigner m_Designer;

        public ReportFormManagerActionList(
            ReportFormManagerDesigner owner)
            : base(owner.Component)
        {
            _control = (ReportFormManager)owner.Component;
            m_Designer = owner;
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection itemColl =
                new DesignerActionItemCollection();
            itemColl.Add(new DesignerActionMethodItem(this,
                "SetPersistenceObject", "Select the PersistenceObject.", "SetPersistenceObject",
                "Select the PersistenceObject for this report."));
            return itemColl;
        }

        public void SetPersistenceObject()
        {
            m_Designer.OnClickPersistenceObject(null, EventArgs.Empty);
        }
    }
}
