/*
 * Implements the abstract command over SqlClient: it wraps one SqlConnection handed in at
 * construction, builds or reuses one inner SqlCommand, and holds at most one data reader at a
 * time. Prepare or PrepareNew must run before adding parameters, setting the transaction or
 * executing, because those members act on the inner command. ExecuteReader fills the reader field
 * that Read, getValue, IsNull, the field methods and the BLOB methods then use. The data adapter
 * methods wrap the same inner command in a new SqlDataAdapter on each call, and Release closes the
 * reader and disposes the inner command.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace JalmeLia
{
    public class SqlCommand : Command
    {
        #region Private Members
        /// <summary>
        /// Connection supplied by the caller; the inner command created in PrepareNew is bound to
        /// it.
        /// </summary>
        private System.Data.SqlClient.SqlConnection _connection;
        /// <summary>
        /// Inner command, null until the first Prepare or PrepareNew; Prepare reuses it afterwards
        /// and clears its parameters.
        /// </summary>
        private System.Data.SqlClient.SqlCommand _dsCommand; 
        /// <summary>
        /// Current forward-only reader, set by ExecuteReader and read by the column, BLOB and field
        /// methods.
        /// </summary>
        private SqlDataReader _dataReader;
        #endregion

        #region Constructors
        /// <summary>
        /// Stores the connection only; no inner command exists yet, so Transaction and AddParameter
        /// need a Prepare call first.
        /// </summary>
        public SqlCommand(System.Data.SqlClient.SqlConnection connection)
        {
            _connection = connection;
        }
        #endregion

        #region Concrete methods
        /// <summary>
        /// Reads or sets the inner command's transaction; the setter casts to SqlTransaction, so a
        /// non-null object of another type throws InvalidCastException, while null clears the
        /// transaction.
        /// </summary>
        public override object Transaction
        {
            get
            {
                if(_dsCommand.Transaction != null)
                {
                    return _dsCommand.Transaction;
                }
                else
                {
                    return null;
                }
                
                
            }
            set
            {
                _dsCommand.Transaction = (System.Data.SqlClient.SqlTransaction)value ;
            }
        }
        #endregion

        #region Specific Command methods

        #region Adding Parameters
        /// <summary>
        /// Adds a parameter with no value, such as an output slot read back later through
        /// getParameterValue; the type goes through getSqlDbType and the direction through the base
        /// getParamDirection.
        /// </summary>
        public override void AddParameter
        (string name, EDataType eType, EParamDirection direction)
        {
            SqlParameter param;
            param = new SqlParameter(name, getSqlDbType(eType));
            param.Direction = getParamDirection(direction);
            _dsCommand.Parameters.Add(param);
        }

        public override void AddParameter
        (string name,
        EDataType eType,
        EParamDirection direction,
        int size)
        {
            SqlParameter param;
            param = new SqlParameter(name, getSqlDbType(eType));
            param.Direction = getParamDirection(direction);
            // Size sets the length SqlClient uses for the value, which variable-length output
            // parameters such as VarChar need.
            param.Size = size;
            _dsCommand.Parameters.Add(param);
        }

        public override void AddParameter
        (string name,
        EDataType eType,
        object paramValue,
        EParamDirection direction, bool bNull)
        {
            SqlParameter param;
            param = new SqlParameter(name, getSqlDbType(eType));
            param.Direction = getParamDirection(direction);
            // bNull takes priority over paramValue: SqlClient treats a null Value as no value
            // supplied, so DBNull.Value is needed to send SQL NULL.
            if (bNull == true)
            {
                param.Value = DBNull.Value;
            }
            else
            {
                param.Value = paramValue;
            }
            _dsCommand.Parameters.Add(param);
        }

        public override void AddParameter
        (string name,
        EDataType eType,
        object paramValue,
        EParamDirection direction,
        int size,
        bool bNull)
        {
            SqlParameter param;
            // Here size goes through the SqlParameter constructor instead of the Size property;
            // both set the same length.
            param = new SqlParameter(name, getSqlDbType(eType), size);
            param.Direction = getParamDirection(direction);
            if (bNull == true)
            {
                param.Value = DBNull.Value;
            }
            else
            {
                param.Value = paramValue;
            }
            _dsCommand.Parameters.Add(param);
        }

        public override void AddParameter
        (string name,
        EDataType eType,
        object paramValue,
        EParamDirection direction)
        {
            SqlParameter param;
            param = new SqlParameter(name, getSqlDbType(eType));
            param.Direction = getParamDirection(direction);
            // paramValue is stored as given; a C# null is not turned into DBNull.Value, unlike the
            // overloads that take bNull.
            param.Value = paramValue;
            _dsCommand.Parameters.Add(param);
        }

        public override void AddParameter
        (string name,
        EDataType eType,
        object paramValue,
        EParamDirection direction,
        int size)
        {
            SqlParameter param;
            param = new SqlParameter(name, getSqlDbType(eType), size);
            param.Direction = getParamDirection(direction);
            param.Value = paramValue;
            _dsCommand.Parameters.Add(param);
        }
        #endregion

        #region Preparing the command methods
        /// <summary>
        /// Builds a new inner command bound to the stored connection and replaces the reference to
        /// any earlier one, so parameters, transaction and timeout set before must be set again;
        /// CommandType stays Text unless isStoredProc is true.
        /// </summary>
        public override void PrepareNew(string commandString, bool isStoredProc)
        {
            _dsCommand = new System.Data.SqlClient.SqlCommand(commandString, _connection);
            if (isStoredProc)
            {
                _dsCommand.CommandType = System.Data.CommandType.StoredProcedure;
            }
        
        }

        /// <summary>
        /// Reuses the inner command when one exists, so its transaction and timeout carry over;
        /// only the parameters are cleared and the text and type reset. The first call falls
        /// through to PrepareNew.
        /// </summary>
        public override void Prepare(string commandString, bool isStoredProc)
        {
            if (_dsCommand == null)
            {
                PrepareNew(commandString, isStoredProc);
                return;
            }
            _dsCommand.Parameters.Clear();
            _dsCommand.CommandText = commandString;
            if (isStoredProc)
            {
                _dsCommand.CommandType = System.Data.CommandType.StoredProcedure;
                return;
            }
            // Set explicitly because a reused command may still be a stored procedure from the
            // previous call.
            _dsCommand.CommandType = System.Data.CommandType.Text;
        }

        /// <summary>
        /// Same reuse rules as the two-argument Prepare; the timeout in seconds is set after both
        /// branches, so it applies to new and reused commands alike.
        /// </summary>
        public override void Prepare(string commandString, bool isStoredProc, int commandTimeout)
        {

            if (_dsCommand == null)
            {
                PrepareNew(commandString, isStoredProc);
            }
            else
            {
                _dsCommand.CommandText = commandString;
                _dsCommand.Parameters.Clear();
                if (isStoredProc)
                {
                    _dsCommand.CommandType = System.Data.CommandType.StoredProcedure;
                }
                else
                {
                    _dsCommand.CommandType = System.Data.CommandType.Text;
                }
           
            }
           _dsCommand.CommandTimeout = commandTimeout;
        }
        #endregion

        #region Executing the command methods
        /// <summary>
        /// Returns the row count reported by SqlClient, which is -1 for statements such as SELECT.
        /// </summary>
        public override int ExecuteNonQuery()
        {
            return _dsCommand.ExecuteNonQuery();
        }

        public override void ExecuteReader()
        {
            // An earlier reader is closed first, because SqlClient allows one open reader per
            // connection.
            ReleaseReader();
            _dataReader = _dsCommand.ExecuteReader();
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the result has no rows.
        /// </summary>
        public override object ExecuteScalar()
        {
            return _dsCommand.ExecuteScalar();
        }

        /// <summary>
        /// Closes any reader, then disposes the inner command; the connection passed in at
        /// construction is left open.
        /// </summary>
        public override void Release()
        {
            ReleaseReader();
            if (_dsCommand != null)
            {
                _dsCommand.Dispose();
            }
        }

        /// <summary>
        /// Closes the reader if one was opened; the field keeps the closed reader, and Close on it
        /// again has no effect.
        /// </summary>
        public override void ReleaseReader()
        {
            if (_dataReader != null)
            {
                _dataReader.Close();
            }
        }
        #endregion

        #region Data Adapter methods
        /// <summary>
        /// Runs the inner command through a new adapter into a new DataSet; the mapping renames the
        /// adapter's default first table, "Table", to tableName, so the rows are found under
        /// ds.Tables[tableName].
        /// </summary>
        public override DataSet GetDataSet(string tableName)
        {
            SqlDataAdapter _dataAdapter = new SqlDataAdapter(_dsCommand);
            _dataAdapter.TableMappings.Add("Table", tableName);
            DataSet ds = new DataSet(tableName);
            _dataAdapter.Fill(ds);
            return ds;
        }

        /// <summary>
        /// Fills one page: startRecord is the zero-based first row and maxRecord the row count, so
        /// 20 and 10 return rows 20 to 29. The adapter still reads and discards the earlier rows.
        /// </summary>
        public override DataSet GetDataSet(int startRecord, int maxRecord, string tableName)
        {
            SqlDataAdapter _dataAdapter = new SqlDataAdapter(_dsCommand);
            _dataAdapter.TableMappings.Add("Table", tableName);
            DataSet ds = new DataSet(tableName);
            _dataAdapter.Fill(ds, startRecord, maxRecord, tableName);
            return ds;
        }

        /// <summary>
        /// Adds the rows to the caller's DataSet under dataTableName, creating that table if
        /// missing; when the table has a primary key, rows with a matching key are refreshed
        /// instead of duplicated.
        /// </summary>
        public override void PopulateDataSet(string dataTableName, ref DataSet dataSet)
        {
            SqlDataAdapter _dataAdapter = new SqlDataAdapter(_dsCommand);
            _dataAdapter.Fill(dataSet, dataTableName);
            return;
        }

        /// <summary>
        /// Writes the changed rows of dataTableName back to the database. The SqlCommandBuilder
        /// attaches itself to the adapter and derives INSERT, UPDATE and DELETE from the inner
        /// command, which must be a single-table SELECT that returns a key column; creating it is
        /// enough.
        /// </summary>
        public override void ProcessDataSet(string dataTableName, DataSet dataSet)
        {
            SqlDataAdapter _dataAdapter = new SqlDataAdapter(_dsCommand);
            SqlCommandBuilder cb = new SqlCommandBuilder(_dataAdapter);
            _dataAdapter.Update(dataSet, dataTableName);
        }

        /// <summary>
        /// Same as above without a table name, so the adapter updates the table mapped to the
        /// default source name "Table".
        /// </summary>
        public override void ProcessDataSet(DataSet dataSet)
        {
            SqlDataAdapter _dataAdapter = new SqlDataAdapter(_dsCommand);
            SqlCommandBuilder cb = new SqlCommandBuilder(_dataAdapter);
            _dataAdapter.Update(dataSet);
        }
        #endregion

        #region Datareader methods

        /// <summary>
        /// Advances the reader opened by ExecuteReader; returns false after the last row, and
        /// column reads are valid only after a call that returned true.
        /// </summary>
        public override bool Read()
        {
            return _dataReader.Read();
        }

        /// <summary>
        /// SQL NULL arrives as DBNull.Value; an unknown column name throws instead of returning
        /// false.
        /// </summary>
        public override bool IsNull(string columnName)
        {
            return _dataReader[columnName] == DBNull.Value;
        }

        /// <summary>
        /// Goes through getValue(int), so an out-of-range index throws instead of returning false.
        /// </summary>
        public override bool IsNull(int colIndex)
        {
            return (getValue(colIndex) == DBNull.Value);
        }

        public override object getValue(string columnName)
        {
            return _dataReader[columnName];
        }

        public override object getValue(int colIndex)
        {
            return _dataReader.GetValue(colIndex);
        }
        #endregion

        /// <summary>
        /// Reads a parameter value after execution, such as an output parameter; for a stored
        /// procedure that returned rows, output values are filled only after the reader is closed.
        /// </summary>
        public override object getParameterValue(string parameterName)
        {
            return _dsCommand.Parameters[parameterName].Value;
        }

        #region BLOB related methods
        /// <summary>
        /// A null buffer makes GetBytes return the field's total length in bytes without copying
        /// anything.
        /// </summary>
        public override long getByteSize(string columnName)
        {
            int retVal;
            retVal = _dataReader.GetOrdinal(columnName);
            return _dataReader.GetBytes(retVal, 0, (byte[])null, 0, 0);
        }

        /// <summary>
        /// Sizes an array from getByteSize and copies the whole field in one call; a zero-length
        /// field yields an empty array and skips the copy.
        /// </summary>
        public override byte[] getBytes(string columnName)
        {
            int ordinal;
            ordinal = _dataReader.GetOrdinal(columnName);
            long dataLength;
            dataLength = getByteSize(columnName);
            byte[] b;
            b = new byte[dataLength];
            if (dataLength > 0)
            {
                _dataReader.GetBytes(ordinal, 0, b, 0, b.GetLength(0));
            }
            return b;
        }

        /// <summary>
        /// Copies length bytes from byte dataIndex of the field into buffer at buffIndex, for
        /// chunked reads such as dataIndex 0, 4096, 8192 with length 4096; the count actually
        /// copied is not returned.
        /// </summary>
        public override void ReadBytes(string columnName, long dataIndex, byte[] buffer, int buffIndex, int length)
        {
            int retVal;
            retVal = _dataReader.GetOrdinal(columnName);
            _dataReader.GetBytes(retVal, dataIndex, buffer, buffIndex, length);
        }
        #endregion

        #region Miscallenous
        /// <summary>
        /// Column count of the current result; with getFieldName it lets a caller walk columns from
        /// 0 to getFieldCount() - 1.
        /// </summary>
        public override int getFieldCount()
        {
            return _dataReader.FieldCount;
        }

        public override string getFieldName(int index)
        {
            return _dataReader.GetName(index);
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Maps the library's type enum to a SqlDbType. Several values share a target:
        /// eUnsignedBigInt and eUnsignedInt map to BigInt and Int, the four date and time values to
        /// DateTime, eNumeric and eVarNumeric to Decimal, eBSTR to VarChar, and any unlisted value
        /// to VarChar.
        /// </summary>
        private SqlDbType getSqlDbType(EDataType eType)
        {
            SqlDbType dbType;
            switch (eType)
            {
                #region 64 BIT
                case EDataType.eBigInt:
                case EDataType.eUnsignedBigInt:
                    dbType = SqlDbType.BigInt;
                    break;
                #endregion
                #region BINARY
                case EDataType.eBinary:
                    dbType = SqlDbType.Binary;
                    break;
                #endregion
                #region BIT
                case EDataType.eBoolean:
                    dbType = SqlDbType.Bit;
                    break;
                #endregion
                #region CHAR
                case EDataType.eChar:
                    dbType = SqlDbType.Char;
                    break;
                #endregion
                #region DATETIME
                case EDataType.eDate:
                case EDataType.eDBDate:
                case EDataType.eDBTime:
                case EDataType.eDBTimeStamp:
                    dbType = SqlDbType.DateTime;
                    break;
                #endregion
                #region DECIMAL
                case EDataType.eDecimal:
                    dbType = SqlDbType.Decimal;
                    break;
                #endregion
                #region FLOAT
                case EDataType.eDouble:
                    dbType = SqlDbType.Float;
                    break;
                #endregion
                #region UNIQUEIDENTIFIER
                case EDataType.eGuid:
                    dbType = SqlDbType.UniqueIdentifier;
                    break;
                #endregion
                #region INT
                case EDataType.eInteger:
                case EDataType.eUnsignedInt:
                    dbType = SqlDbType.Int;
                    break;
                #endregion
                #region VARBINARY
                case EDataType.eLongVarBinary:
                    dbType = SqlDbType.VarBinary;
                    break;
                #endregion
                #region TEXT
                case EDataType.eLongVarChar:
                    dbType = SqlDbType.Text;
                    break;
                #endregion
                #region NTEXT
                case EDataType.eLongVarWChar:
                    dbType = SqlDbType.NText;
                    break;
                #endregion
                #region NUMERIC
                case EDataType.eNumeric:
                    dbType = SqlDbType.Decimal;
                    break;
                #endregion
                #region REAL
                case EDataType.eSingle:
                    dbType = SqlDbType.Real;
                    break;
                #endregion
                #region SMALLINT
                case EDataType.eSmallInt:
                    dbType = SqlDbType.SmallInt;
                    break;
                #endregion
                #region TINYINT
                case EDataType.eTinyInt:
                    dbType = SqlDbType.TinyInt;
                    break;
                #endregion
                #region VARBINARY
                case EDataType.eVarBinary:
                    dbType = SqlDbType.VarBinary;
                    break;
                #endregion
                #region VARIANT
                case EDataType.eVariant:
                    dbType = SqlDbType.Variant;
                    break;
                #endregion
                #region VARCHAR
                case EDataType.eBSTR:
                case EDataType.eVarChar:
                    dbType = SqlDbType.VarChar;
                    break;
                #endregion
                #region MONEY
                case EDataType.eCurrency:
                    dbType = SqlDbType.Money;
                    break;
                #endregion
                #region DECIMAL
                case EDataType.eVarNumeric:
                    dbType = SqlDbType.Decimal;
                    break;
                #endregion
                #region NVARCHAR
                case EDataType.eVarWChar:
                    dbType = SqlDbType.NVarChar;
                    break;
                #endregion
                #region NCHAR
                case EDataType.eWChar:
                    dbType = SqlDbType.NChar;
                    break;
                #endregion
                #region VARCHAR
                default:
                    dbType = SqlDbType.VarChar;
                    break;
                #endregion
            }
            return dbType;            
        }
        #endregion
        #endregion
    }
}
