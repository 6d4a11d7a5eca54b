using System.Data;

namespace JalmeLia
{
    /// <summary>
    /// Provider-neutral command wrapper. A concrete command owns one provider command and at most
    /// one open reader, so calls must follow Prepare, then AddParameter, then Execute, then Read.
    /// </summary>
    public abstract class Command
    {
        #region Abstract Properties
        /// <summary>
        /// Gets or sets the currently running transaction object
        /// </summary>
        public abstract object Transaction
        {
            // Derived commands may throw here before Prepare has created the underlying command.
            get;
            set;
        }
        #endregion

        #region Constructors
        public Command()
        {
        }
        #endregion

        #region Concrete methods
        /// <summary>
        /// adds the values of the enum EParamDirection into the equivalent types
        /// for the specific libraries
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        protected ParameterDirection getParamDirection(EParamDirection direction)
        {
            // Any value not listed, including values added to EParamDirection later, maps to
            // ReturnValue rather than throwing.
            ParameterDirection parameterDirection;
            switch(direction)
            {
                case EParamDirection.eInput:
                    parameterDirection = ParameterDirection.Input;
                    break;
                case EParamDirection.eOutput:
                    parameterDirection = ParameterDirection.Output;
                    break;
                case EParamDirection.eInputOutput:
                    parameterDirection = ParameterDirection.InputOutput;
                    break;
                // Falling through to ReturnValue means an unknown direction yields a parameter
                // whose value is read back, never sent.
                default:
                    parameterDirection= ParameterDirection.ReturnValue;
                    break;
            }

            return parameterDirection;
        }
        #endregion

        #region Abstract methods
        /// <summary>
        /// Abstract method to add a parameter to the command input parameters
        /// </summary>
        /// <param name="name">Name of the parameter</param>
        /// <param name="eType">type of the parameter</param>
        /// <param name="direction">Input</param>
        public abstract void AddParameter(string name, EDataType eType, EParamDirection direction);

        /// <summary>
        /// Overload method to add a parameter to the command input parameters
        /// </summary>
        /// <param name="name">Name of the parameter</param>
        /// <param name="eType">type of the parameter</param>
        /// <param name="direction">Input</param>
        /// <param name="size">Fixed length of the type</param>
        public abstract void AddParameter(string name, EDataType eType, EParamDirection direction, int size);

        /// <summary>
        /// Abstract method to add a prepopulated parameter ()
        /// </summary>
        /// <param name="name"></param>
        /// <param name="eType"></param>
        /// <param name="paramValue"></param>
        /// <param name="direction"></param>
        public abstract void AddParameter(string name, EDataType eType, object paramValue, EParamDirection direction);

        /// <summary>
        /// Abstract method to add a prepopulated parameter along side the size of the value
        /// </summary>
        /// <param name="name"></param>
        /// <param name="eType"></param>
        /// <param name="paramValue"></param>
        /// <param name="direction"></param>
        public abstract void AddParameter(string name, EDataType eType, object paramValue, EParamDirection direction, int size);

        /// <summary>
        /// Abstract method to add a prepopulated parameter of null value
        /// </summary>
        /// <param name="name"></param>
        /// <param name="eType"></param>
        /// <param name="paramValue"></param>
        /// <param name="direction"></param>
        /// <param name="bNull"></param>
        public abstract void AddParameter(string name, EDataType eType, object paramValue, EParamDirection direction, bool bNull);

        /// <summary>
        /// Combines a fixed size with the null switch: when bNull is true, paramValue is ignored
        /// and DBNull is sent.
        /// </summary>
        public abstract void AddParameter(string name, EDataType eType, object paramValue, EParamDirection direction, int size, bool bNull);

        /// <summary>
        /// The command could be a stored procedure or normal SQL
        /// </summary>
        /// <param name="commandString"></param>
        /// <param name="isStoredProc"></param>
        public abstract void PrepareNew(string commandString, bool isStoredProc);

        /// <summary>
        /// Abstract method to prepare new and the command case (sp...or just sql)
        /// </summary>
        /// <param name="commandString"></param>
        /// <param name="isStoredProc"></param>
        public abstract void Prepare(string commandString, bool isStoredProc);

        /// <summary>
        /// Same as Prepare, but the timeout in seconds is applied whether the command is new or
        /// reused.
        /// </summary>
        public abstract void Prepare(string commandString, bool isStoredProc, int commandTimeout);

        /// <summary>
        /// Abstract method to simply execute the query without a resultset
        /// </summary>
        /// <returns></returns>
        public abstract int ExecuteNonQuery();

        /// <summary>
        /// Abstract method to return a resultset forward read-only cursor
        /// </summary>
        public abstract void ExecuteReader();

        /// <summary>
        /// Execute scalar method for scalar values
        /// </summary>
        /// <returns></returns>
        public abstract object ExecuteScalar();

        /// <summary>
        /// method to release resources
        /// </summary>
        public abstract void Release();

        /// <summary>
        /// method to release the underlying reader class
        /// </summary>
        public abstract void ReleaseReader();

        /// <summary>
        /// method to populate a dataset with all the data unlimited and unpaged
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public abstract DataSet GetDataSet(string tableName);

        /// <summary>
        /// method to populate a dataset with a page of data
        /// </summary>
        /// <param name="startRecord"></param>
        /// <param name="maxRecord"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public abstract DataSet GetDataSet(int startRecord, int maxRecord, string tableName);

        /// <summary>
        /// method to populate an existing dataset with all the data unlimited and unpaged
        /// </summary>
        /// <param name="dataTableName"></param>
        /// <param name="dataSet"></param>
        public abstract void PopulateDataSet(string dataTableName, ref DataSet dataSet);

        /// <summary>
        /// This method updates data in the dataset.
        /// </summary>
        public abstract void ProcessDataSet(string dataTableName, DataSet dataSet);

        /// <summary>
        /// This method updates data in the dataset.
        /// </summary>
        public abstract void ProcessDataSet(DataSet dataSet);


        /// <summary>
        /// Moves to next available row in dataset
        /// </summary>
        /// <returns></returns>
        public abstract bool Read();

        /// <summary>
        /// Method to check if a certain named column is null
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public abstract bool IsNull(string columnName);

        /// <summary>
        /// Method to check if a certain column by index is null
        /// </summary>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        public abstract bool IsNull(int colIndex);

        /// <summary>
        /// Method to get a certain column value by name
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public abstract object getValue(string columnName);

        /// <summary>
        /// Method to get a certain column value by index
        /// </summary>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        public abstract object getValue(int colIndex);

        /// <summary>
        /// Method to get a certain parameter value by name
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public abstract object getParameterValue(string parameterName);

        /// <summary>
        /// Method to get the length of a BLOB column
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public abstract long getByteSize(string columnName);

        /// <summary>
        /// Method to get the bytes of a BLOB column
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public abstract byte[] getBytes(string columnName);

        /// <summary>
        /// Method to get a small chunk of bytes starting from a certain index and ending a certain ending
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="dataIndex"></param>
        /// <param name="buffer"></param>
        /// <param name="buffIndex"></param>
        /// <param name="length"></param>
        public abstract void ReadBytes(string columnName, long dataIndex, byte[] buffer, int buffIndex, int length);

        /// <summary>
        /// Gets the number of fields in the datareader
        /// </summary>
        /// <returns></returns>
        public abstract int getFieldCount();

        /// <summary>
        /// Gets the name of a column by index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public abstract string getFieldName(int index);
        #endregion
    }
}
