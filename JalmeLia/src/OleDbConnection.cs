/*
 * Wraps an OLE DB connection and at most one local transaction. It either opens its own connection
 * from a string or adopts one the caller built, marking that one open without opening it.
 * Beginning a transaction sets the manual-transaction flag. SetStatus maps eFail to rollback and
 * anything else to commit, and both clear the flag, so a second end is a no-op.
 */
using System.Data;
using System.Data.OleDb;

namespace JalmeLia
{
	public class OleDbConnection : Connection
	{
		private System.Data.OleDb.OleDbConnection _connection;
		private System.Data.OleDb.OleDbTransaction _transaction;

		private OleDbConnection(){}

		public OleDbConnection(string connectionString):base(connectionString){}

		/// <summary>
		/// Any state other than Closed, such as Open or Connecting, counts as open; having no
		/// connection counts as closed.
		/// </summary>
		public override bool IsOpen()
		{
			if (_connection != null)
			{
				if (_connection.State != System.Data.ConnectionState.Closed)
					return true;
				else
					return false;
			}else
				return false;
		}

		public OleDbConnection(object connection)
		{
			_connection = (System.Data.OleDb.OleDbConnection)connection;
			_connectionString = _connection.ConnectionString;
			setOpen(true);
		}

		public override object Transaction
		{
			get
			{
				if (_transaction != null)
					return _transaction;
				else
					return null;
			}
		}
		public override object getConnection()
		{
			return _connection;
		}

		/// <summary>
		/// Returns the existing connection when it is open; otherwise builds and opens a new one
		/// from the given string.
		/// </summary>
		public override object OpenConnection(string connectionString)
		{
			if (IsOpen() && _connection != null)
				return _connection;

			_connection = new System.Data.OleDb.OleDbConnection(connectionString);
			_connection.Open();
			setOpen(true);
			return _connection;
		}

		/// <summary>
		/// The native connection is dropped, so the next OpenConnection creates a new one.
		/// </summary>
		public override void CloseConnection()
		{
			_connection.Close();
			_connection = null;
			setOpen(false);
		}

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

		public override void SetAbort()
		{
			if (IsManualTransaction())
			{
				if (_transaction != null)
					_transaction.Rollback();
				_transaction = null;
				SetManualTransaction(false);
			}
		}

		public override void SetComplete()
		{
			if (IsManualTransaction())
			{
				if (_transaction != null)
					_transaction.Commit();
				_transaction = null;
				SetManualTransaction(false);
			}
		}

		public override Command CreateCommand()
		{
			Command retVal = new OleDbCommand((System.Data.OleDb.OleDbConnection)getConnection());
			return retVal;
		}

		public override void SetStatus(EStatus eStatus)
		{
			if (eStatus == EStatus.eFail)
				SetAbort();
			else
				SetComplete();
		}
	}
}
