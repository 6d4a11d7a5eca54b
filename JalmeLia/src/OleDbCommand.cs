/*
 * Implements the command side for OLE DB. It holds one native command and its latest reader, and
 * translates the library's own type and direction enums into OLE DB ones. It fills or updates
 * DataSets through data adapters built on that command. Prepare creates the native command on
 * first use and afterwards reuses it, replacing the text and clearing the parameters, so callers
 * prepare, add parameters, execute and then read. The enums declared here are shared by every
 * provider and by the data-access base.
 */
using JalmeLia;
using System;
using System.Data;
using System.Data.OleDb;

namespace JalmeLia
{
	/// <summary>
	/// Values start at 1, so a default-initialised EDBProvider matches no provider.
	/// </summary>
	public enum EDBProvider {OLEDB = 1, SQLCLIENT = 2, ORACLECLIENT = 3}
	/// <summary>
	/// eFail is 0 and is therefore the default status.
	/// </summary>
	public enum EStatus {eFail, eSuccess}
	public enum EParamDirection {eInput, eOutput, eInputOutput, eReturnValue}
	public enum EDataType {eBigInt, eBinary, eBoolean, eBSTR, eChar, eCurrency, eDate, eDBDate, eDBTime, eDBTimeStamp, eDecimal, 
							  eDouble, eGuid, eInteger, eLongVarBinary, eLongVarChar, eLongVarWChar, eNumeric, eSingle, eSmallInt,
							  eTinyInt, eUnsignedBigInt, eUnsignedInt, eUnsignedSmallInt, eUnsignedTinyInt, eVarBinary, eVarChar, eVariant, 
							  eVarNumeric, eVarWChar, eWChar, eCursor}

	public class OleDbCommand:Command
	{
		private System.Data.OleDb.OleDbConnection _connection;
		private System.Data.OleDb.OleDbCommand _dsCommand;
		private System.Data.OleDb.OleDbDataReader _dataReader;

		public OleDbCommand(System.Data.OleDb.OleDbConnection connection)
		{
			_connection = connection;
		}

		/// <summary>
		/// Setting null detaches the command from any transaction, and a non-null value must be an
		/// OleDbTransaction; both accessors need a prepared command.
		/// </summary>
		public override object Transaction
		{
			get
			{
				if (_dsCommand.Transaction != null)
					return _dsCommand.Transaction;
				else
					return null;
			}
			set{_dsCommand.Transaction = (System.Data.OleDb.OleDbTransaction)value;}
		}

		#region Instance methods
		/// <summary>
		/// OLE DB binds parameters by position, not by name, so they must be added in the order
		/// their placeholders appear in the command.
		/// </summary>
		public override void AddParameter(string name, EDataType eType, EParamDirection direction)
		{
			OleDbParameter param = new OleDbParameter(name,getOleDbType(eType));
			param.Direction = getParamDirection(direction);

			_dsCommand.Parameters.Add(param);
		}

		public override void AddParameter(string name, EDataType eType, EParamDirection direction, int size)
		{
			OleDbParameter param = new OleDbParameter(name,getOleDbType(eType));
			param.Direction = getParamDirection(direction);
			param.Size = size;

			_dsCommand.Parameters.Add(param);
		}

		/// <summary>
		/// When bNull is true, the value argument is ignored and DBNull.Value is sent.
		/// </summary>
		public override void AddParameter(string name, EDataType eType, object paramValue, EParamDirection direction, bool bNull)
		{
			OleDbParameter param = new OleDbParameter(name,getOleDbType(eType));
			param.Direction = getParamDirection(direction);
			if(bNull)
				param.Value = DBNull.Value;
			else
				param.Value = paramValue;

			_dsCommand.Parameters.Add(param);
		}

		/// <summary>
		/// Size goes to the constructor; for string and binary types it caps the length sent.
		/// </summary>
		public override void AddParameter(string name, EDataType eType, object paramValue, EParamDirection direction, int size, bool bNull)
		{
			OleDbParameter param = new OleDbParameter(name,getOleDbType(eType), size);
			param.Direction = getParamDirection(direction);
			if(bNull)
				param.Value = DBNull.Value;
			else
				param.Value = paramValue;

			_dsCommand.Parameters.Add(param);
		}

		public override void AddParameter(string name, EDataType eType, object paramValue, EParamDirection direction)
		{
			OleDbParameter param = new OleDbParameter(name,getOleDbType(eType));
			param.Direction = getParamDirection(direction);
			param.Value = paramValue;

			_dsCommand.Parameters.Add(param);

		}

		public override void AddParameter(string name, EDataType eType, object paramValue, EParamDirection direction, int size)
		{
			OleDbParameter param = new OleDbParameter(name,getOleDbType(eType), size);
			param.Direction = getParamDirection(direction);
			param.Value = paramValue;

			_dsCommand.Parameters.Add(param);
		}

		/// <summary>
		/// A new command defaults to Text, so only the stored procedure case needs to be set.
		/// </summary>
		public override void PrepareNew(string commandString, bool isStoredProc)
		{
			_dsCommand = new System.Data.OleDb.OleDbCommand(commandString, _connection);
			if (isStoredProc )
                        {
								_dsCommand.CommandType = CommandType.StoredProcedure;
                        }
		}

		/// <summary>
		/// Reusing the native command keeps its transaction and timeout while the text, type and
		/// parameter list are replaced.
		/// </summary>
		public override void Prepare(string commandString, bool isStoredProc)
		{
			if (_dsCommand == null)
			{
				PrepareNew(commandString, isStoredProc);
				return;
			}

			_dsCommand.CommandText = commandString;
			_dsCommand.Parameters.Clear();
			if (isStoredProc)
                        {
								_dsCommand.CommandType = CommandType.StoredProcedure;
                        }
			else
                        {
								_dsCommand.CommandType = CommandType.Text;
                        }
		}

		/// <summary>
		/// The timeout, in seconds, is applied after either branch and stays on the reused command
		/// for later calls that don't set it.
		/// </summary>
		public override void Prepare(string commandString, bool isStoredProc,int commandTimeout)
		{
            if (_dsCommand == null)
                PrepareNew(commandString, isStoredProc);
            else
            {
                _dsCommand.CommandText = commandString;
                _dsCommand.Parameters.Clear();
                if (isStoredProc)
                {
                    _dsCommand.CommandType = CommandType.StoredProcedure;
                }
                else
                {
                    _dsCommand.CommandType = CommandType.Text;
                }
            }
			_dsCommand.CommandTimeout = commandTimeout;
		}

		public override int ExecuteNonQuery()
		{
			return _dsCommand.ExecuteNonQuery();
		}

		public override void ExecuteReader()
		{
			// The reader is kept in a field so Read and the value accessors below can work on the
			// current row. An earlier reader is closed first.
			ReleaseReader();
			_dataReader = _dsCommand.ExecuteReader();
		}

		public override object ExecuteScalar()
		{
			return _dsCommand.ExecuteScalar();
		}

		/// <summary>
		/// Closes the reader before disposing the command.
		/// </summary>
		public override void Release()
		{
			ReleaseReader();
			if (_dsCommand != null)
				_dsCommand.Dispose();

		}

		public override void ReleaseReader()
		{
			if (_dataReader != null)
				_dataReader.Close();
		}

		/// <summary>
		/// The mapping renames the adapter's default first result table, "Table", to tableName, so
		/// the rows land in a table of that name; the DataSet gets the same name.
		/// </summary>
		public override System.Data.DataSet GetDataSet(string tableName)
		{
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter(_dsCommand);
			dataAdapter.TableMappings.Add("Table", tableName);
			DataSet dataSet = new DataSet(tableName);
			dataAdapter.Fill(dataSet);

			return dataSet;
		}

		/// <summary>
		/// Example: startRecord 20 and maxRecord 10 keep the 21st to 30th rows; the adapter still
		/// reads the skipped rows from the source.
		/// </summary>
		public override System.Data.DataSet GetDataSet(int startRecord, int maxRecord, string tableName)
		{
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter(_dsCommand);
			dataAdapter.TableMappings.Add("Table", tableName);
			DataSet dataSet = new DataSet(tableName);
			dataAdapter.Fill(dataSet, startRecord, maxRecord, tableName);

			return dataSet;
		}

		/// <summary>
		/// Adds rows to the named table of the caller's DataSet and creates the table when it is
		/// absent, so several queries can fill one DataSet.
		/// </summary>
		public override void PopulateDataSet(string dataTableName, ref DataSet dataSet)
		{
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter(_dsCommand);
			dataAdapter.Fill(dataSet, dataTableName);

		}

		/// <summary>
		/// Creating the command builder registers it with the adapter, which then generates insert,
		/// update and delete statements from the prepared select. The select must return a key
		/// column for updates and deletes. Only rows whose state changed are written.
		/// </summary>
		public override void ProcessDataSet(string dataTableName, DataSet dataSet)
		{
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter(_dsCommand);
			OleDbCommandBuilder cmdBuilder = new OleDbCommandBuilder(dataAdapter);
			dataAdapter.Update(dataSet, dataTableName);
		}

		public override void ProcessDataSet(DataSet dataSet)
		{
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter(_dsCommand);
			OleDbCommandBuilder cmdBuilder = new OleDbCommandBuilder(dataAdapter);
			dataAdapter.Update(dataSet);
		}

		public override bool Read()
		{
			return _dataReader.Read();
		}

		public override bool IsNull(string columnName)
		{
			return (_dataReader[columnName] == DBNull.Value);
		}

		/// <summary>
		/// DBNull has a single instance, so the reference comparison detects null columns.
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

		public override object getParameterValue(string parameterName)
		{
			return _dsCommand.Parameters[parameterName].Value; 
		}

		/// <summary>
		/// GetBytes with a null buffer returns the field's length in bytes instead of copying any
		/// data.
		/// </summary>
		public override long getByteSize(string columnName)
		{
			int colOrdinal = _dataReader.GetOrdinal(columnName);

			return _dataReader.GetBytes(colOrdinal, 0,null, 0,0);
		}

		/// <summary>
		/// Sizes the array from the field length, then copies the whole field in one call; an empty
		/// field gives an empty array.
		/// </summary>
		public override byte[] getBytes(string columnName) 
		{
			int colOrdinal = _dataReader.GetOrdinal(columnName);
			long byteSize = getByteSize(columnName);
			byte[] bytes = new byte[byteSize];
			if  (byteSize >0)
				_dataReader.GetBytes(colOrdinal, 0, bytes, 0, bytes.GetLength(0));

			return bytes;
		}

		/// <summary>
		/// Copies a slice of a large field, for reading it in chunks: dataIndex is the offset in
		/// the field and buffIndex the offset in the buffer.
		/// </summary>
		public override void ReadBytes(string columnName, long dataIndex, byte[] buffer, int buffIndex, int length)
		{
			int colOrdinal = _dataReader.GetOrdinal(columnName);
			_dataReader.GetBytes(colOrdinal, dataIndex, buffer, buffIndex, length);
		}

		public override int getFieldCount()
		{
			return _dataReader.FieldCount; 
		}

		public override string getFieldName(int index)
		{
			return _dataReader.GetName(index); 
		}
		#endregion
		#region private methods
		/// <summary>
		/// Types without a case here (eUnsignedSmallInt, eUnsignedTinyInt and eCursor) fall to the
		/// default and are sent as VarChar.
		/// </summary>
		private OleDbType getOleDbType(EDataType eType)
		{
			OleDbType oleDbType;
			switch(eType)
			{
				case EDataType.eBigInt:
					oleDbType = OleDbType.BigInt;
					break;
				case EDataType.eBinary:
					oleDbType = OleDbType.Binary;
					break;
				case EDataType.eBoolean:
					oleDbType = OleDbType.Boolean;
					break;
				case EDataType.eBSTR:
					oleDbType = OleDbType.BSTR;
					break;
				case EDataType.eVarChar:
					oleDbType = OleDbType.VarChar;
					break;
				case EDataType.eChar:
					oleDbType = OleDbType.Char;
					break;
				case EDataType.eCurrency:
					oleDbType = OleDbType.Currency;
					break;
				case EDataType.eDate:
					oleDbType = OleDbType.Date;
					break;
				case EDataType.eDBDate:
					oleDbType = OleDbType.DBDate;
					break;
				case EDataType.eDBTime:
					oleDbType = OleDbType.DBTime;
					break;
				case EDataType.eDBTimeStamp:
					oleDbType = OleDbType.DBTimeStamp;
					break;
				case EDataType.eDecimal:
					oleDbType = OleDbType.Decimal;
					break;
				case EDataType.eDouble:
					oleDbType = OleDbType.Double;
					break;
				case EDataType.eGuid:
					oleDbType = OleDbType.Guid;
					break;
				case EDataType.eInteger:
					oleDbType = OleDbType.Integer;
					break;
				case EDataType.eLongVarBinary:
					oleDbType = OleDbType.LongVarBinary;
					break;
				case EDataType.eLongVarChar:
					oleDbType = OleDbType.LongVarChar;
					break;
				case EDataType.eLongVarWChar:
					oleDbType = OleDbType.LongVarWChar;
					break;
				case EDataType.eNumeric:
					oleDbType = OleDbType.Numeric;
					break;
				case EDataType.eSingle:
					oleDbType = OleDbType.Single;
					break;
				case EDataType.eSmallInt:
					oleDbType = OleDbType.SmallInt;
					break;
				case EDataType.eTinyInt:
					oleDbType = OleDbType.TinyInt;
					break;
				case EDataType.eUnsignedBigInt:
					oleDbType = OleDbType.UnsignedBigInt;
					break;
				case EDataType.eUnsignedInt:
					oleDbType = OleDbType.UnsignedInt;
					break;
				case EDataType.eVarBinary:
					oleDbType = OleDbType.VarBinary;
					break;
				case EDataType.eVariant:
					oleDbType = OleDbType.Variant;
					break;
				case EDataType.eVarNumeric:
					oleDbType = OleDbType.VarNumeric;
					break;
				case EDataType.eVarWChar:
					oleDbType = OleDbType.VarWChar;
					break;
				case EDataType.eWChar:
					oleDbType = OleDbType.WChar;
					break;
				default:
					oleDbType = OleDbType.VarChar;
					break;
			}
			return oleDbType;
		}
		#endregion
	}
}
