using System;
using System.Data;
using System.Data.OracleClient;

namespace JalmeLia
{
	/// <summary>
	/// Summary description for OracleCommand.
	/// </summary>
	public class OracleCommand:Command
	{
		#region Fields
		/// <summary>
		/// _dsCommand is created only by Prepare or PrepareNew, so parameters and Transaction throw
		/// until one of them has been called.
		/// </summary>
		private System.Data.OracleClient.OracleConnection _connection;
		private System.Data.OracleClient.OracleCommand _dsCommand;
		private System.Data.OracleClient.OracleDataReader _dataReader;
		
		#endregion //end of Fields section

		#region Constructors
		
		public OracleCommand(System.Data.OracleClient.OracleConnection connection)
		{
			_connection = connection;
		}
		#endregion //end of Constructors

		#region Accessors
		
		public override object Transaction 
		{
			get{ if (_dsCommand.Transaction != null) {	return _dsCommand.Transaction;	}	else { return null; } }
			set{_dsCommand.Transaction = (System.Data.OracleClient.OracleTransaction)value;}
		}


		#endregion
		#region Methods

		/// <summary>
		/// An overloaded method which allows for addition of sql parameters
		/// </summary>
		/// <param name="name">Title of the parameter</param>
		/// <param name="eType">Type defined in the DraviVel, EDataType</param>
		/// <param name="direction">Direction specified in EDataType</param>
		public override void AddParameter(string name, EDataType eType, EParamDirection direction)
		{
			System.Data.OracleClient.OracleParameter parameter ;
			parameter = new System.Data.OracleClient.OracleParameter(name, this.getOracleDbType(eType));
			parameter.Direction = this.getParamDirection(direction);
			this._dsCommand.Parameters.Add(parameter);
		}

		/// <summary>
		/// An overloaded method which allows for addition of sql parameters
		/// </summary>
		/// <param name="name">Title of the parameter</param>
		/// <param name="eType">Type defined in the DraviVel, EDataType</param>
		/// <param name="direction">Direction specified in EDataType</param>
		/// <param name="size">Sets the specific field size</param>
		public override void AddParameter(string name, EDataType eType, EParamDirection direction, int size)
		{

			System.Data.OracleClient.OracleParameter parameter ;
			parameter = new System.Data.OracleClient.OracleParameter(name, this.getOracleDbType(eType));
			parameter.Direction = this.getParamDirection(direction);
			parameter.Size = size;
			this._dsCommand.Parameters.Add(parameter);
		}
		/// <summary>
		/// An overloaded method which allows for addition of sql parameters
		/// </summary>
		/// <param name="name">Title of the parameter</param>
		/// <param name="eType">Type defined in the DraviVel, EDataType</param>
		/// <param name="paramValue">Parameter value</param>
		/// <param name="direction">Direction specified in EDataType</param>
		/// <param name="bNull">Sets the parameter to null if true</param>
		public override void AddParameter(string name, EDataType eType, object paramValue, EParamDirection direction, bool bNull)
		{
			System.Data.OracleClient.OracleParameter parameter = new System.Data.OracleClient.OracleParameter(name, this.getOracleDbType(eType));
			parameter.Direction = this.getParamDirection(direction);

			if (bNull)
			{
				// bNull overrides paramValue and sends DBNull. With the overloads that have no
				// flag, a null paramValue is passed unchanged to the parameter.
				parameter.Value = System.DBNull.Value;
			}
			else
			{
				parameter.Value = paramValue;
			}
			this._dsCommand.Parameters.Add(parameter);
		}

		/// <summary>
		/// An overloaded method which allows for addition of sql parameters
		/// </summary>
		/// <param name="name">Title of the parameter</param>
		/// <param name="eType">Type defined in the DraviVel, EDataType</param>
		/// <param name="paramValue">Parameter value</param>
		/// <param name="direction">Direction specified in EDataType</param>
		/// <param name="size">Sets the specific field size</param>
		/// <param name="bNull">Sets the parameter to null if true</param>
		public override void AddParameter(string name, EDataType eType, object paramValue, EParamDirection direction, int size , bool bNull)
		{
			System.Data.OracleClient.OracleParameter parameter = new System.Data.OracleClient.OracleParameter(name, this.getOracleDbType(eType),size);
			parameter.Direction = this.getParamDirection(direction);

			if (bNull)
			{
				parameter.Value = System.DBNull.Value;
			}
			else
			{
				parameter.Value = paramValue;
			}
			this._dsCommand.Parameters.Add(parameter);
		}
		
		/// <summary>
		/// An overloaded method which allows for addition of sql parameters
		/// </summary>
		/// <param name="name">Title of the parameter</param>
		/// <param name="eType">Type defined in the DraviVel, EDataType</param>
		/// <param name="paramValue">Parameter value</param>
		/// <param name="direction">Direction specified in EDataType</param>
		public override void AddParameter(string name, EDataType eType, object paramValue, EParamDirection direction)
		{
			System.Data.OracleClient.OracleParameter parameter = new System.Data.OracleClient.OracleParameter(name, this.getOracleDbType(eType));
			parameter.Direction = this.getParamDirection(direction);
			parameter.Value = paramValue;
			this._dsCommand.Parameters.Add(parameter);
		}

		/// <summary>
		/// An overloaded method which allows for addition of sql parameters
		/// </summary>
		/// <param name="name">Title of the parameter</param>
		/// <param name="eType">Type defined in the DraviVel, EDataType</param>
		/// <param name="paramValue">Parameter value</param>
		/// <param name="direction">Direction specified in EDataType</param>
		/// <param name="size">Sets the specific field size</param>
		public override void AddParameter(string name, EDataType eType, object paramValue, EParamDirection direction, int size)
		{
			System.Data.OracleClient.OracleParameter parameter = new System.Data.OracleClient.OracleParameter(name, this.getOracleDbType(eType),size);
			parameter.Direction = this.getParamDirection(direction);
			parameter.Value = paramValue;
			this._dsCommand.Parameters.Add(parameter);
		}

		/// <summary>
		/// This prepares the command to be executed against the database. This is an overloaded method
		/// which allows to specify all the necessary parameters
		/// </summary>
		/// <param name="commandString">The command string. Could be a SQL string or a procedure name</param>
		/// <param name="isStoredProc">Determines whether the command string is a proc or not</param>
		public override void PrepareNew(string commandString, bool isStoredProc)
		{
			//create a new command
            this._dsCommand = new System.Data.OracleClient.OracleCommand(commandString, this._connection);
			
			//if it is a stored procedure set the command type
			//by default it is a SqlCommand.CommandType.Text

			if (isStoredProc) 
			{ 
				// CommandType defaults to Text, so it is set only for stored procedures here.
				this._dsCommand.CommandType = System.Data.CommandType.StoredProcedure;
			}
		}

		/// <summary>
		/// This prepares the command to be executed against the database. This is an overloaded method
		/// which allows to specify all the necessary parameters
		/// </summary>
		/// <param name="commandString">The command string. Could be a SQL string or a procedure name</param>
		/// <param name="isStoredProc">Determines whether the command string is a proc or not</param>
		public override void Prepare(string commandString, bool isStoredProc)
		{
			if (this._dsCommand == null) 
			{
				// The first call creates the command. Later calls reuse it, clear the parameters
				// and set both the text and the type, so parameters must be added after Prepare.
				PrepareNew(commandString, isStoredProc);
			}
			else 
			{	//clear the parameter list
				this._dsCommand.Parameters.Clear();
				
				this._dsCommand.CommandText = commandString;

				if (isStoredProc) 
				{ 
					this._dsCommand.CommandType = System.Data.CommandType.StoredProcedure; 
				}
				else 
				{
					this._dsCommand.CommandType = System.Data.CommandType.Text;
				}
			}
		}

		/// <summary>
		/// This prepares the command to be executed against the database. This is an overloaded method
		/// which allows to specify all the necessary parameters. This is a more useful method when the
		/// table size is huge and queries could struggle for resources
		/// </summary>
		/// <param name="commandString">The command string. Could be a SQL string or a procedure name</param>
		/// <param name="isStoredProc">Determines whether the command string is a proc or not</param>
		/// <param name="commandTimeout">The length of time to wait for the command to execute</param>
		public override void Prepare(string commandString, bool isStoredProc , int commandTimeout)
		{
			// The timeout applies to both the new and the reused command. Prepare without a
			// timeout keeps whatever timeout the reused command already had.
			if (this._dsCommand == null) 
			{
				PrepareNew(commandString, isStoredProc);
			}
			else 
			{
				this._dsCommand.CommandText = commandString;

				//clear the parameter list
				this._dsCommand.Parameters.Clear();
				
				if (isStoredProc) 
				{ 
					this._dsCommand.CommandType = System.Data.CommandType.StoredProcedure;
				}
				else 
				{
					this._dsCommand.CommandType = System.Data.CommandType.Text;
				}
			}
			this._dsCommand.CommandTimeout = commandTimeout;
		}

		
		/// <summary>
		/// Executes the command. This command is used for non select type statements
		/// </summary>
		/// <returns></returns>
		public override int ExecuteNonQuery()
		{
			return this._dsCommand.ExecuteNonQuery();
		}

		/// <summary>
		/// Instantiates a data reader. The Data reader is stored as a member variable of the class
		/// </summary>
		public override void ExecuteReader()
		{
			// Only one reader is held. Calling this again closes the earlier reader before
			// replacing the reference.
			this.ReleaseReader();
			this._dataReader = this._dsCommand.ExecuteReader();
		}

		/// <summary>
		/// Executes the command and returns the first column of the first row.
		/// </summary>
		/// <returns></returns>
		public override object ExecuteScalar()
		{
			return this._dsCommand.ExecuteScalar();
		}

		/// <summary>
		/// Releases all the object resources
		/// </summary>
		public override void Release()
		{
			// The reader is closed before the command is disposed. The fields are not cleared
			// afterwards, so the released objects can still be reached.
			this.ReleaseReader();
			if (this._dsCommand != null) this._dsCommand.Dispose();
		}
		/// <summary>
		/// Releases all the object resources
		/// </summary>
		public override void ReleaseReader()
		{
			if (this._dataReader != null) this._dataReader.Close();
		}

		/// <summary>
		/// Retrieves a DataSet based on the command. The type of dataset depends on the command
		/// specified. If the command is a simple select statement then the dataset retrieved would 
		/// be read only.
		/// </summary>
		/// <returns></returns>
		public override System.Data.DataSet GetDataSet(string tableName)
		{
			System.Data.OracleClient.OracleDataAdapter oda = new System.Data.OracleClient.OracleDataAdapter(_dsCommand);
			// Maps the adapter's default "Table" name onto tableName, so the first result table
			// carries that name.
			oda.TableMappings.Add("Table",tableName);
			System.Data.DataSet ds = new System.Data.DataSet(tableName);
			oda.Fill(ds);
			return ds;
		}

		/// <summary>
		/// Retrieves a DataSet based on the command. The type of dataset depends on the command
		/// specified. If the command is a simple select statement then the dataset retrieved would 
		/// be read only.
		/// </summary>
		/// <returns></returns>
		public override DataSet GetDataSet(int startRecord, int maxRecord, string tableName)
		{
			System.Data.OracleClient.OracleDataAdapter oda = new System.Data.OracleClient.OracleDataAdapter(_dsCommand);
			oda.TableMappings.Add("Table",tableName);
			System.Data.DataSet ds = new System.Data.DataSet(tableName);
			// startRecord is zero-based and rows before it are still read and then discarded, so
			// late pages cost as much as reading the rows before them.
			oda.Fill(ds, startRecord, maxRecord, tableName);
			return ds;
		}
		
		/// <summary>
		/// Fills an existing dataset
		/// </summary>
		/// <param name="dataTableName"></param>
		/// <param name="dataSet"></param>
		public override void PopulateDataSet(string dataTableName, ref System.Data.DataSet dataSet)
		{
			System.Data.OracleClient.OracleDataAdapter da = new System.Data.OracleClient.OracleDataAdapter(_dsCommand);
			da.Fill(dataSet, dataTableName);
		}

		/// <summary>
		/// Updates the dataset.
		/// </summary>
		/// <param name="dataTableName">The name of the data table</param>
		/// <param name="dataSet">The dataset to be updated</param>
		public override void ProcessDataSet(string dataTableName, System.Data.DataSet dataSet)
		{
			System.Data.OracleClient.OracleDataAdapter da = new System.Data.OracleClient.OracleDataAdapter(_dsCommand);
			// The builder attaches itself to the adapter and creates the insert, update and delete
			// commands from the select. This works only for a single-table select that returns a
			// key.
			System.Data.OracleClient.OracleCommandBuilder cb = new System.Data.OracleClient.OracleCommandBuilder(da);
			da.Update(dataSet,dataTableName);
		}

		/// <summary>
		/// Updates the dataset.
		/// </summary>
		/// <param name="dataSet">The dataset to be updated</param>
		public override void ProcessDataSet(System.Data.DataSet dataSet)
		{
			System.Data.OracleClient.OracleDataAdapter da = new System.Data.OracleClient.OracleDataAdapter(_dsCommand);
			System.Data.OracleClient.OracleCommandBuilder cb = new System.Data.OracleClient.OracleCommandBuilder(da);
			da.Update(dataSet);
		}
			/// <summary>
		/// Reads the next record from the data stream
		/// </summary>
		/// <returns></returns>
		public override bool Read()
		{
			return this._dataReader.Read();
		}

		/// <summary>
		/// Determines if the value in the given column name is null
		/// </summary>
		/// <param name="columnName">The name of the column where the data is</param>
		/// <returns></returns>
		public override bool IsNull(string columnName)
		{
			// Column names that do not exist throw instead of returning false.
			return (this._dataReader[columnName] == System.DBNull.Value)? true:false;
		}

		/// <summary>
		/// Determines if the value in the given index is null
		/// </summary>
		/// <param name="colIndex">Index of the column where the value could be</param>
		/// <returns></returns>
		public override bool IsNull(int colIndex)
		{
			return (this.getValue(colIndex) == System.DBNull.Value)? true:false;
		}
		
		/// <summary>
		/// Gets the value from the indicated column name
		/// </summary>
		/// <param name="columnName">The name of the column which contains the value</param>
		/// <returns></returns>
		public override object getValue(string columnName)
		{
			
			return  (this._dataReader[columnName]);
		}

		/// <summary>
		/// Gets the value from the indicated column index
		/// </summary>
		/// <param name="colIndex">The index of the column which contains the value</param>
		/// <returns></returns>
		public override object getValue(int colIndex)
		{
			
			return  (this._dataReader.GetValue(colIndex));
		}

		/// <summary>
		/// This overloaded method retrieves the output parameters of a stored procedure.
		/// </summary>
		/// <param name="parameterName"></param>
		/// <returns></returns>
		public override object getParameterValue(string parameterName)
		{
			return this._dsCommand.Parameters[parameterName].Value;
		}

		/// <summary>
		/// Gets the number of bytes present an image column
		/// </summary>
		/// <param name="columnName">The column name which is to be read</param>
		/// <returns></returns>
		public override long getByteSize(string columnName)
		{
			// Reset the starting byte for the new BLOB.
			int colOrdinal = this._dataReader.GetOrdinal(columnName);
			// A null buffer makes GetBytes return the total length of the field. For example, a
			// 5000-byte BLOB returns 5000.
			return (this._dataReader.GetBytes(colOrdinal, 0, null, 0, 0));
		}

		/// <summary>
		/// Gets the bytes from an image column
		/// </summary>
		/// <param name="columnName">The column name which is to be read</param>
		/// <returns></returns>
		public override byte[] getBytes(string columnName)
		{
			// Reset the starting byte for the new BLOB.
			int colOrdinal = _dataReader.GetOrdinal(columnName);

			//donot use int which has a max of only 2gb
			long bufferSize = this.getByteSize(columnName);
			int bArrLen = 0;
			// A zero-length BLOB gives an empty array and no read takes place.
			Byte[] buffer = new Byte[bufferSize];
			if(bufferSize > 0)
			{
				bArrLen = (buffer.GetLength(0));
				// Read the bytes into outbyte[] from starting from 0 with a length
				// of the entire buffer.
				this._dataReader.GetBytes(colOrdinal, 0, buffer, 0, bArrLen);
			}
			return buffer;
		}
		/// <summary>
		/// Gets the bytes from an image column and copies it to the specified buffer
		/// </summary>
		/// <param name="columnName">The column name which is to be read</param>
		public override void ReadBytes(string columnName, long dataIndex, byte[] buffer, int buffIndex, int length)
		{
			// Reset the starting byte for the new BLOB.
			int colOrdinal = this._dataReader.GetOrdinal(columnName);
			this._dataReader.GetBytes(colOrdinal, dataIndex, buffer, buffIndex, length);
		}

		/// <summary>
		/// Gets the number of columns in the datareader
		/// </summary>
		/// <returns>NUmber of columns</returns>
		public override int getFieldCount()
		{
			
			return this._dataReader.FieldCount;
		}

		/// <summary>
		/// Gets the name of the Field or columnname at a specific index
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public override string getFieldName(int index)
		{
			return this._dataReader.GetName(index);
			
		}

		/// <summary>
		/// Retrieves the type in Oracle from EDataType
		/// </summary>
		/// <param name="eType"></param>
		/// <returns></returns>
		private OracleType getOracleDbType(EDataType eType)
		{
			// Types that are not listed, and the default branch, are sent as VarChar.
			System.Data.OracleClient.OracleType retType = System.Data.OracleClient.OracleType.VarChar;
			switch (eType)
			{
				case EDataType.eBigInt:
				// Booleans and currency are sent as Number, so the stored value must be numeric.
				case EDataType.eBoolean:
				case EDataType.eCurrency:
				case EDataType.eDecimal:
				case EDataType.eNumeric:
				case EDataType.eUnsignedBigInt:
				case EDataType.eVarNumeric:
					retType = System.Data.OracleClient.OracleType.Number;
					break;

				case EDataType.eBinary:
				case EDataType.eLongVarBinary:
				case EDataType.eVarBinary:
					retType = System.Data.OracleClient.OracleType.Blob;
					break;

				case EDataType.eBSTR:
				case EDataType.eGuid:
				case EDataType.eLongVarChar:
				case EDataType.eVarChar:
				case EDataType.eVariant:
					retType = System.Data.OracleClient.OracleType.VarChar;
					break;

				case EDataType.eChar:
					retType = System.Data.OracleClient.OracleType.Char;
					break;

				case EDataType.eDate:
				case EDataType.eDBDate:
				case EDataType.eDBTime:
					retType = System.Data.OracleClient.OracleType.DateTime;
					break;

				case EDataType.eDBTimeStamp:
					retType = System.Data.OracleClient.OracleType.Timestamp;
					break;
				
				case EDataType.eDouble:
					retType = System.Data.OracleClient.OracleType.Double;
					break;

				case EDataType.eInteger:
					retType = System.Data.OracleClient.OracleType.Int32;
					break;

				case EDataType.eLongVarWChar:
				case EDataType.eVarWChar:
					retType = System.Data.OracleClient.OracleType.NVarChar;
					break;
			
				case EDataType.eSingle:
					retType = System.Data.OracleClient.OracleType.Float;
					break;

				case EDataType.eSmallInt:
					retType = System.Data.OracleClient.OracleType.Int16;
					break;

				case EDataType.eTinyInt:
					// eTinyInt maps to a signed byte here, while the range check in
					// PersistentRangeField unboxes it as an unsigned Byte.
					retType = System.Data.OracleClient.OracleType.SByte;
					break;

				case EDataType.eUnsignedInt:
					retType = System.Data.OracleClient.OracleType.UInt32;
					break;

				case EDataType.eWChar:
					retType = System.Data.OracleClient.OracleType.NChar;
					break;
					
				case EDataType.eCursor:
					retType = System.Data.OracleClient.OracleType.Cursor;
					break;
				
				default:
					retType = System.Data.OracleClient.OracleType.VarChar;
					break;				
			}

			return retType;
		}

		#endregion //end of methods
	}
}
