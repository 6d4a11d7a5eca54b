using System.Data;

namespace JalmeLia
{
    /// <summary>
    /// Base connection wrapper. _isManualTransaction records whether BeginTransaction has been
    /// called since the last commit or abort.
    /// </summary>
    public abstract class Connection
    {
        #region Protected members
        /// <summary>
        /// Defaults to an empty string, so the protected constructor leaves a connection that can
        /// be built later from an existing provider connection.
        /// </summary>
        protected string _connectionString = "";
        protected bool _isOpen;
        protected bool _isManualTransaction;
        #endregion
        #region Abstract Properties
        /// <summary>
        /// Gets the currently running transaction object.
        /// </summary>
        public abstract object Transaction
        {
            get;
        }
        #endregion

        #region Constructors
        protected Connection()
        {
        }

        /// <summary>
        /// Only stores the string; nothing is opened until OpenConnection is called.
        /// </summary>
        public Connection(string connectionString)
        {
            _connectionString = connectionString;
        }
        #endregion

        #region Concrete Methods
        /// <summary>
        /// Concrete method to get connection string
        /// </summary>
        /// <returns>connection string</returns>
        public string getConnectionString()
        {
            return _connectionString;
        }
        /// <summary>
        /// Concrete method to get whether the connection is participating in a user transaction
        /// </summary>
        /// <returns>if the connection participates in a user transaction or not</returns>
        public bool IsManualTransaction()
        {
            return _isManualTransaction;
        }
        /// <summary>
        /// Concrete method to set whether the connection is participating in a user transaction
        /// </summary>
        /// <param name="isManualTransaction">if the connection participates in a user transaction or not</param>
        public void SetManualTransaction(bool isManualTransaction)
        {
            _isManualTransaction = isManualTransaction;
        }
        /// <summary>
        /// Concrete method to set if the connection is open
        /// </summary>
        /// <param name="isOpen">if the connection is open</param>
        protected void setOpen(bool isOpen)
        {
            _isOpen = isOpen;
        }
        /// <summary>
        /// Concrete method to open a connection if it is open it will return the open connection
        /// </summary>
        /// <returns>the provider specific connection object</returns>
        public object OpenConnection()
        {
            // Uses the stored string; derived classes return the existing connection if it is
            // already open.
            return OpenConnection(_connectionString);
        }
        #endregion

        #region Abstract Methods
        /// <summary>
        /// Abstract method to return the provider specific connection object
        /// </summary>
        /// <returns>the provider specific connection object</returns>
        public abstract object getConnection();
        /// <summary>
        /// Determines whether the connection is open
        /// </summary>
        /// <returns>if the connection is open</returns>
        public abstract bool IsOpen();
        /// <summary>
        /// Abstract method to open the specific DB connection
        /// </summary>
        /// <param name="connectionString">Connection string to be used to create connection</param>
        /// <returns>the provider specific connection object</returns>
        public abstract object OpenConnection(string connectionString);
        /// <summary>
        /// Abstract method to close the specific DB connection
        /// </summary>
        public abstract void CloseConnection();
        /// <summary>
        /// Abstract method to begin a user transaction after the connection is open
        /// </summary>
        /// <returns>provider specific transaction object</returns>
        public abstract object BeginTransaction();
        
        /// <summary>
        /// Abstract method to begin a user transaction with a certain isolation level  
        /// after the connection is open
        /// </summary>
        /// <param name="isolationLevel"></param>
        /// <returns></returns>
        public abstract object BeginTransaction(IsolationLevel isolationLevel);
        /// <summary>
        /// Sets the status of the transaction to either Commit or Abort
        /// </summary>
        /// <param name="eStatus">status of the transaction</param>
        public abstract void SetStatus(EStatus eStatus);
        
        /// <summary>
        /// Abstract method to abort the user transaction
        /// </summary>
        public abstract void SetAbort();

        /// <summary>
        /// Abstract method to commit the user transaction
        /// </summary>
        public abstract void SetComplete();
        /// <summary>
        /// Abstract method to create database or provider specific command object
        /// </summary>
        /// <returns>The command object</returns>
        public abstract Command CreateCommand();
        #endregion


    }
}
