/*
 * Implements the abstract connection over SqlClient: it opens or wraps one SqlConnection, tracks
 * one manual transaction, and creates commands bound to that connection. OpenConnection creates
 * and opens a connection only when none is open. BeginTransaction starts a transaction and sets
 * the manual-transaction flag, and SetComplete, SetAbort or SetStatus ends it and clears the flag.
 * CreateCommand does not give the transaction to the new command, so a caller passes Transaction
 * to the command's Transaction property.
 */
using System.Data;
using System.Data.SqlClient;

namespace JalmeLia
{
    public class SqlConnection : Connection
    {
        #region Private Members
        private System.Data.SqlClient.SqlConnection _connection;
        private System.Data.SqlClient.SqlTransaction _transaction;
        #endregion
        #region Constructors
        private SqlConnection()
        {
        }

        public SqlConnection(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// Wraps an existing provider connection, which must be a SqlClient SqlConnection or the
        /// cast throws; IsOpen still reads its real state.
        /// </summary>
        public SqlConnection(object connection)
        {
            _connection = (System.Data.SqlClient.SqlConnection)connection;
            _connectionString = _connection.ConnectionString;
            setOpen(true);
        }
        #endregion

        #region Abstract Concrete Methods
        /// <summary>
        /// Gets the currently running transaction object.
        /// </summary>
        public override object Transaction
        {
            get
            {
                if(_transaction != null)
                {
                    return _transaction;
                }
                else
                {
                    return null;
                }
                
                
            }
        }
        #endregion

        #region Specific Connection methods

        #region General Connection Stuff
        public override object getConnection()
        {
            return _connection;
        }

        /// <summary>
        /// Returns the current connection while it is not closed, ignoring connectionString;
        /// otherwise creates and opens a new one from it.
        /// </summary>
        public override object OpenConnection(string connectionString)
        {
            if (IsOpen() && _connection != null)
            {
                return _connection;
            }
            _connection = new System.Data.SqlClient.SqlConnection(connectionString);
            _connection.Open();
            setOpen(true);
            return _connection;
        }

        public override bool IsOpen()
        {
            if (_connection != null)
            {
                // Every state except Closed counts as open, including Connecting, Executing,
                // Fetching and Broken.
                if (_connection.State != ConnectionState.Closed)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public override void CloseConnection()
        {
            _connection.Close();
            _connection = null;
            setOpen(false);
        }
        #endregion
        #region User Transaction related methods
        public override object BeginTransaction()
        {
            _transaction = _connection.BeginTransaction();
            SetManualTransaction(true);
            return _transaction;
        }

        public override object BeginTransaction(System.Data.IsolationLevel isolationLevel)
        {
            _transaction = _connection.BeginTransaction(isolationLevel);
            SetManualTransaction(true);
            return _transaction;
        }

        /// <summary>
        /// Rolls back only when BeginTransaction set the manual flag; otherwise nothing happens, so
        /// a second call does nothing.
        /// </summary>
        public override void SetAbort()
        {
            if (IsManualTransaction())
            {
                if (_transaction != null)
                {
                    _transaction.Rollback();
                }
                _transaction = null;
                SetManualTransaction(false);
            }
        }

        /// <summary>
        /// Commits only under the manual flag, then clears the transaction and the flag, like
        /// SetAbort.
        /// </summary>
        public override void SetComplete()
        {
            if (IsManualTransaction())
            {
                if (_transaction != null)
                {
                    _transaction.Commit();
                }
                _transaction = null;
                SetManualTransaction(false);
            }
        }
        #endregion

        #region Command related methods
        public override Command CreateCommand()
        {
            // Binds the new command to the connection held now, which is null until OpenConnection
            // or the wrapping constructor has run.
            Command _command = new SqlCommand((System.Data.SqlClient.SqlConnection)getConnection());
            return _command;
        }

        public override void SetStatus(EStatus eStatus)
        {
            // Any status other than eFail commits.
            if (eStatus == EStatus.eFail)
            {
                SetAbort();
                return;
            }
            SetComplete();
        }
        #endregion
        #endregion
    }
}
