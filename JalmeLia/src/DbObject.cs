/*
 * Wraps one provider-specific connection and one current command so derived business classes can
 * run SQL text or stored procedures, bind typed parameters and read results through a reader or a
 * DataSet. The caller prepares a command, adds parameters, executes it and then reads the results.
 * The connection opens lazily on the first command and closes only when no transaction is pending.
 * BeginTransaction and SetStatus keep a nesting counter, so only the outermost pair starts and
 * ends the database transaction. When the caller supplies the connection, the caller also keeps
 * control of closing it and of ending its transaction. A generic comparer orders objects by a list
 * of properties read through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml.Serialization;

namespace JalmeLia
{
    /// <summary>
    /// Inherits MarshalByRefObject, so instances are used across application domain boundaries by
    /// reference rather than copied.
    /// </summary>
    public abstract class DbObject : MarshalByRefObject

    {
        /// <summary>
        /// Provider wrapper that every command is created from; it stays null after the
        /// parameterless constructor or a provider value that matches none of the branches.
        /// </summary>
        private Connection _connection;
        /// <summary>
        /// The current command: CreateCommand replaces it and CloseConnection releases it and sets
        /// it to null, so most members below need a prepared command.
        /// </summary>
        private Command _command;
        /// <summary>
        /// Last status passed to SetStatus; until then it holds eFail, the first member of EStatus.
        /// </summary>
        private EStatus _eTransactionStatus;
        /// <summary>
        /// True when the connection came from the caller: such a connection is never closed here,
        /// and SetStatus leaves its transaction untouched.
        /// </summary>
        private bool _customConnection;
        /// <summary>
        /// Transaction nesting depth: BeginTransaction raises it and SetStatus lowers it, and while
        /// it is above zero CloseConnection does nothing.
        /// </summary>
        private int _transactionLevel;
        private string _connectionString = "";
        private EDBProvider _eDbProvider = EDBProvider.OLEDB;

        protected DbObject()
        {
            _customConnection = false;
        }

        protected DbObject(string connectionString, EDBProvider eDbProvider)
        {
            _customConnection = false;
            _connectionString = connectionString;
            _eDbProvider = eDbProvider;

            // Picks the wrapper by provider; the connection is only created here and opens later,
            // in CreateCommand.
            if (_eDbProvider == EDBProvider.OLEDB)
                _connection = new OleDbConnection(connectionString);
            else if (_eDbProvider == EDBProvider.ORACLECLIENT)
                _connection = new OracleConnection(connectionString);
            else if (_eDbProvider == EDBProvider.SQLCLIENT)
                _connection = new SqlConnection(connectionString);
        }

        /// <summary>
        /// Wraps a native connection built by the caller; the object must be the native type of the
        /// chosen provider, and the connection string is read back from it.
        /// </summary>
        protected DbObject(object connection, EDBProvider eDbProvider)
        {
            _customConnection = true;
            _eDbProvider = eDbProvider;
            if (_eDbProvider == EDBProvider.OLEDB)
                _connection = new OleDbConnection(connection);
            else if (_eDbProvider == EDBProvider.ORACLECLIENT)
            {
                _connection = new OracleConnection(connection);
            }
            else if (_eDbProvider == EDBProvider.SQLCLIENT)
                _connection = new SqlConnection(connection);

            _connectionString = _connection.getConnectionString();
        }

        /// <summary>
        /// Takes an already built wrapper; the provider field keeps its OLEDB default whatever the
        /// wrapper's type is.
        /// </summary>
        protected DbObject(Connection connection)
        {
            _customConnection = true;
            _connection = connection;
            _connectionString = _connection.getConnectionString();
        }

        protected EDBProvider DBProvider
        {
            get { return _eDbProvider; }
            set { _eDbProvider = value; }
        }

        protected string getConnectionString()
        {
            return _connectionString;
        }

        protected void setConnectionString(string connectionString)
        {
            _connectionString = connectionString;
        }

        protected Connection getConnection()
        {
            return _connection;
        }


        /// <summary>
        /// Delegates to the wrapper, which for OLE DB returns the existing connection when it is
        /// already open instead of opening a second one.
        /// </summary>
        protected virtual object OpenConnection(string connectionString)
        {
            return _connection.OpenConnection(connectionString);
        }

        /// <summary>
        /// Inside a transaction this does nothing, so a release in the middle of nested work keeps
        /// the command and its transaction alive until the outermost SetStatus. At level zero the
        /// command is released, and the connection is closed only if this object created it.
        /// </summary>
        protected virtual void CloseConnection()
        {
            if (_connection.IsOpen() && _transactionLevel == 0)
            {
                if (_command != null)
                {
                    _command.Release();
                    _command = null;
                }

                if (!_customConnection)
                    _connection.CloseConnection();
            }
        }

        /// <summary>
        /// Opens the connection on first use with the stored connection string, then makes a fresh
        /// command wrapper the current one.
        /// </summary>
        protected Command CreateCommand()                
        {
            if (!_connection.IsOpen())
                OpenConnection(_connectionString);

            _command = _connection.CreateCommand();

            return _command;
        }

        protected void SetAbort()
        {
            _connection.SetAbort();
        }

        protected void SetComplete()
        {
            _connection.SetComplete();
        }

        /// <summary>
        /// Always builds a new command, unlike Prepare, which reuses the current one.
        /// </summary>
        protected void PrepareCommand(string sqlCmd, bool isStoredProc)
        {
            _command = CreateCommand();
            _command.Prepare(sqlCmd, isStoredProc);
            if (_transactionLevel > 0) _command.Transaction = _connection.Transaction;
        }

        protected void PrepareCommand(string sqlCmd, bool isStoredProc, int commandTimeout)
        {
            _command = CreateCommand();
            _command.Prepare(sqlCmd, isStoredProc, commandTimeout);
            if (_transactionLevel > 0) _command.Transaction = _connection.Transaction;
        }

        /// <summary>
        /// Reuses the current command when there is one; re-preparing replaces the text and clears
        /// the parameters, so parameters must be added after this call, not before.
        /// </summary>
        protected void Prepare(string sqlCmd, bool isStoredProc)
        {
            if (_command == null)
                PrepareCommand(sqlCmd, isStoredProc);
            else
                _command.Prepare(sqlCmd, isStoredProc);
        }
        protected void Prepare(string sqlCmd, bool isStoredProc, int commandTimeout)
        {
            if (_command == null)
                PrepareCommand(sqlCmd, isStoredProc,commandTimeout);
            else
                _command.Prepare(sqlCmd, isStoredProc,commandTimeout);
        }

        /// <summary>
        /// Parameters go to the current command in call order, so Prepare or PrepareCommand must
        /// have run first.
        /// </summary>
        protected void AddCmdParameter(string name, EDataType eType, EParamDirection direction)
        {
            _command.AddParameter(name, eType, direction);
        }

        protected void AddCmdParameter(string name, EDataType eType, EParamDirection direction, int size)
        {
            _command.AddParameter(name, eType, direction, size);
        }

        protected void AddCmdParameter(string name, EDataType eType, object paramValue, EParamDirection direction, bool bNull)
        {
            _command.AddParameter(name, eType, paramValue, direction, bNull);
        }

        protected void AddCmdParameter(string name, EDataType eType, object paramValue, EParamDirection direction, int size, bool bNull)
        {
            _command.AddParameter(name, eType, paramValue, direction, size, bNull);
        }

        protected void AddCmdParameter(string name, EDataType eType, object paramValue, EParamDirection direction)
        {
            _command.AddParameter(name, eType, paramValue, direction);
        }

        protected void AddCmdParameter(string name, EDataType eType, object paramValue, EParamDirection direction, int size)
        {
            _command.AddParameter(name, eType, paramValue, direction, size);
        }

        protected int ExecuteNonQuery()
        {
            return _command.ExecuteNonQuery();
        }

        /// <summary>
        /// The reader stays inside the command; Read, getValue and the field accessors below work
        /// on it until ReleaseReader or the command's release.
        /// </summary>
        protected void ExecuteReader()
        {
            _command.ExecuteReader();
        }

        protected object ExecuteScalar()
        {
            return _command.ExecuteScalar();
        }


        /// <summary>
        /// Releases the command and connection only when no transaction is open; see
        /// CloseConnection.
        /// </summary>
        protected void ReleaseCommand()
        {
            CloseConnection();
        }

        protected void ReleaseReader()
        {
            _command.ReleaseReader();
        }

        protected DataSet GetDataSet(string tableName)
        {
            return _command.GetDataSet(tableName);
        }

        protected DataSet GetDataSet(int startRecord, int maxRecord, string tableName)
        {
            return _command.GetDataSet(startRecord, maxRecord, tableName);
        }
        protected void PopulateDataSet(string dataTableName, ref DataSet dataSet)
        {
            _command.PopulateDataSet(dataTableName, ref dataSet);
        }
        
        protected void ProcessDataSet(string dataTableName, DataSet dataSet)
        {
            _command.ProcessDataSet(dataTableName, dataSet);
        }

        protected void ProcessDataSet(DataSet dataSet)
        {
            _command.ProcessDataSet(dataSet);
        }

        protected bool Read()
        {
            return _command.Read();
        }

        protected int getFieldCount()
        {
            return _command.getFieldCount();
        }

        protected string getFieldName(int index)
        {
            return _command.getFieldName(index);
        }

        protected bool IsNull(string columnName)
        {
            return _command.IsNull(columnName);
        }

        protected object getValue(string columnName)
        {
            return _command.getValue(columnName);
        }

        protected object getValue(int colIndex)
        {
            return _command.getValue(colIndex);
        }

        /// <summary>
        /// Reads the last identity value generated on this connection. A closing bracket in the
        /// column name is doubled so the alias stays one bracketed identifier; for example,
        /// Order]Id becomes [Order]]Id]. The current command is released first, so the insert must
        /// already be done. Returns null when the query yields no row.
        /// </summary>
        protected object getIDNTValue(string columnName)
        {
            string sqlCmd = "SELECT @@IDENTITY AS [" + columnName.Replace("]", "]]") + "]";
            _command.Release();
            PrepareCommand(sqlCmd, false);
            ExecuteReader();
            if (Read())
                return getValue(columnName);

            return null;
        }

        protected object getByteSize(string columnName)
        {
            return _command.getByteSize(columnName);
        }

        protected byte[] getBytes(string columnName)
        {
            return _command.getBytes(columnName);
        }

        /// <summary>
        /// Looks up the key in the executing assembly's resources, using the assembly's simple name
        /// as the base name; ResourceManager returns null when the key is absent.
        /// </summary>
        protected string GetResString(string resKey)
        {
            ResourceManager rm = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name, Assembly.GetExecutingAssembly());
            string retVal = rm.GetString(resKey);
            return retVal;
        }

        /// <summary>
        /// Ends one transaction level. Example: two BeginTransaction calls give level 2; the first
        /// SetStatus only lowers it to 1, and the second passes the status to the connection and
        /// resets the level to 0, so the outer call's status decides. At level 0 the status is
        /// passed straight through. With a caller's connection, the status is recorded and the
        /// level is lowered, but the connection's transaction is left untouched.
        /// </summary>
        protected void SetStatus(EStatus eStatus)
        {
            _eTransactionStatus = eStatus;

            if (!_customConnection)
            {
                if (_transactionLevel == 1)
                {
                    if (_connection.IsManualTransaction())
                        _command.ReleaseReader();

                    _connection.SetStatus(eStatus);
                    _transactionLevel = 0;
                }
                else
                {
                    if (_transactionLevel == 0)
                    {
                        if (_connection.IsManualTransaction())
                            _command.ReleaseReader();

                        _connection.SetStatus(eStatus);
                    }
                    else
                        _transactionLevel--;
                }
            }
            else if (_transactionLevel > 0)
                _transactionLevel--;
        }

        protected void CommitTransaction()
        {
            SetStatus(EStatus.eSuccess);
        }

        protected void RollbackTransaction()
        {
            SetStatus(EStatus.eFail);
        }

        /// <summary>
        /// Returns the status from the last SetStatus, whether or not that call reached the
        /// database.
        /// </summary>
        protected EStatus GetLastStatus()
        {
            return _eTransactionStatus;
        }

        /// <summary>
        /// With no command yet, an empty one is prepared so the transaction has a command to attach
        /// to. Only the first level starts a database transaction. Deeper levels, and a caller's
        /// connection, reuse the wrapper's current transaction, which is null if none was begun.
        /// </summary>
        protected void BeginTransaction()
        {
            if (_command == null)
                Prepare("", false);

            _transactionLevel++;
            if (!_customConnection)
            {
                if (_transactionLevel == 1)
                    _command.Transaction = _connection.BeginTransaction();
                else
                    _command.Transaction = _connection.Transaction;
            }
            else
                _command.Transaction = _connection.Transaction;
        }

        /// <summary>
        /// Works like BeginTransaction; the isolation level only takes effect when this call is the
        /// outermost one.
        /// </summary>
        protected void BeginTransaction(IsolationLevel isolationLevel)
        {
            if (_command == null)
                Prepare("", false);

            _transactionLevel++;
            if (!_customConnection)
            {
                if (_transactionLevel == 1)
                    _command.Transaction = _connection.BeginTransaction(isolationLevel);
                else
                    _command.Transaction = _connection.Transaction;
            }
            else
                _command.Transaction = _connection.Transaction;
        }

        /// <summary>
        /// Reads an output or return-value parameter after execution; when a reader was used,
        /// ADO.NET fills these only once the reader is closed.
        /// </summary>
        protected object getParameterValue(string parameterName)
        {
            return _command.getParameterValue(parameterName);
        }
    }

    #region Used for sorting objects
    /// <summary>
    /// Orders objects by an ordered list of properties: the first property whose values differ
    /// decides, and later properties only break ties.
    /// </summary>
    public class AttributeComparer<T> : System.Collections.Generic.IComparer<T>
    {

        /// <summary>
        /// These three lists are parallel by index: the key (a name or a PropertyDescriptor), its
        /// direction, and which of the two kinds the key is.
        /// </summary>
        private ArrayList _attributes = new ArrayList();
        private ArrayList _sortOrder = new ArrayList();
        private ArrayList _types = new ArrayList();
        private PropertyDescriptor sortProperty;

        enum eAttributeName { AsString, AsPropDesc }; 

        public AttributeComparer()
        {
        }
        /// <summary>
        /// Used to create AttributeComparer
        /// </summary>
        /// <param name="attributeName">Attribute Name</param>
        public AttributeComparer(System.ComponentModel.PropertyDescriptor attributeName)
        {
            this.AddAttribute(attributeName, CompareOrder.Ascending);
        }
        /// <summary>
        /// Used to create AttributeComparer
        /// </summary>
        /// <param name="attributeName">Attribute Name</param>
        /// <param name="listSortOrder">Sort Direction</param>
        public AttributeComparer(System.ComponentModel.PropertyDescriptor attributeName, System.ComponentModel.ListSortDirection listSortOrder)
        {

            // The cast keeps the direction because both enums use 0 for ascending and 1 for
            // descending.
            CompareOrder compOrder = (CompareOrder)listSortOrder;
            this.AddAttribute(attributeName, compOrder);
        }

        /// <summary>
        /// Add Attribute
        /// </summary>
        /// <param name="attributeName">Attribute Name</param>
        public virtual void AddAttribute(string attributeName)
        {
            this.AddAttribute(attributeName, CompareOrder.Ascending);
        }

        /// <summary>
        /// Add Attribute
        /// </summary>
        /// <param name="attributeName">Attribute Name</param>
        /// <param name="eOrder">Comparison operator</param>
        public virtual void AddAttribute(string attributeName, CompareOrder eOrder)
        {

            _attributes.Add(attributeName);
            _sortOrder.Add(eOrder);
            _types.Add(eAttributeName.AsString);
        }

        /// <summary>
        /// Add Attribute
        /// </summary>
        /// <param name="prop">Attribute Name</param>
        /// <param name="eOrder">Comparison operator</param>
        public void AddAttribute(System.ComponentModel.PropertyDescriptor prop, CompareOrder eOrder)
        {
            sortProperty = prop;
            _attributes.Add(sortProperty);
            _sortOrder.Add(eOrder);
            _types.Add(eAttributeName.AsPropDesc);
        }

        /// <summary>
        /// Compare two Objects
        /// </summary>
        /// <param name="firstObj">First Object</param>
        /// <param name="secondObj">Second Object</param>
        /// <returns>Return value indicating whether first obj is less, equal or greater than second obj</returns>
        public int Compare(T firstObj, T secondObj)
        {
            // Null objects sort before non-null ones; two nulls are equal.
            if (firstObj == null && secondObj == null)
                return 0;

            if (firstObj == null)
                return -1;

            if (secondObj == null)
                return 1;

            Type typeFirst = firstObj.GetType();
            Type typeSecond = secondObj.GetType();

            int numAttribs = _attributes.Count;
            string sAttName;

            for (int i = 0; i < numAttribs; i++)
            {
                if (eAttributeName.AsPropDesc == (eAttributeName)_types[i])
                    sAttName = ((PropertyDescriptor)_attributes[i]).Name;
                else
                    sAttName = (string)_attributes[i];
                CompareOrder compOrder = (CompareOrder)_sortOrder[i];
                object objFirstVal = null;
                object objSecondVal = null;

                // A type without the public property gives a null value instead of an error, so
                // objects of different types can be compared.
                if (typeFirst.GetProperty(sAttName) != null)
                    objFirstVal = GetObjectValue(typeFirst, firstObj, sAttName);

                if (typeSecond.GetProperty(sAttName) != null)
                    objSecondVal = GetObjectValue(typeSecond, secondObj, sAttName);

                int iCompRes = 0;
                // Values must implement IComparable or this cast throws; the first value's
                // CompareTo decides.
                if (objFirstVal != null && objSecondVal != null)
                {
                    IComparable objFirst = (IComparable)objFirstVal;
                    iCompRes = objFirst.CompareTo(objSecondVal);
                }
                else
                {
                    // Null values follow the same rule as null objects; if both are null, the next
                    // key is tried.
                    if (objFirstVal == null && objSecondVal == null)
                        continue;
                    if (objFirstVal == null)
                        iCompRes = -1;
                    if (objSecondVal == null)
                        iCompRes = 1;
                }
                // Example with keys Name ascending and Age descending: equal names fall through,
                // then Age 3 against 5 gives -1, negated to 1, so the object with Age 5 sorts
                // first.
                if (iCompRes != 0)
                {
                    if (compOrder.Equals(CompareOrder.Descending) == true)
                        return -iCompRes;
                    else
                        return iCompRes;
                }
            }

            return 0;
        }

        #region Private methods
        /// <summary>
        /// Selects public instance property getters, called through InvokeMember with no arguments.
        /// </summary>
        static BindingFlags _flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty;

        private object GetObjectValue(System.Type type, object instance, string attributeName)
        {
            return type.InvokeMember(attributeName, _flags, null, instance, new object[0]);
        }
        #endregion Private methods
    }

    #endregion Used for sorting objects

    /// <summary>
    /// The values match ListSortDirection, so the comparer's constructor can cast between the two
    /// enums.
    /// </summary>
    public enum CompareOrder
    {
        Ascending = 0,
        Descending = 1,
    }


}
