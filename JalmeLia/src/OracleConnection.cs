 using System.Data;
 namespace JalmeLia
{
	/// <summary>
	/// Summary description for OracleConnection.
	/// </summary>
	public class OracleConnection:Connection
	{
		private System.Data.OracleClient.OracleConnection _connection;
		private System.Data.OracleClient.OracleTransaction _transaction;
		
		#region Constructors

		private OracleConnection(){}

		public OracleConnection(string connectionString):base(connectionString)
		{
			
		}
		/// <summary>
		/// Wraps a connection the caller already owns and treats it as open without checking its
		/// actual state.
		/// </summary>
		public OracleConnection(object connection)
		{
			this._connection = (System.Data.OracleClient.OracleConnection)connection;
			this._connectionString = this._connection.ConnectionString;
			setOpen(true);
		}
		#endregion

		public override object Transaction 
		{
			get 
			{
				if (this._transaction != null) 
				{ 
					return this._transaction; 
				}
				else 
				{ 
					return null; 
				}
			}
		}
		#region Methods
		public override bool IsOpen()
		{
			if (_connection!=null)
			{
				if (this._connection.State != ConnectionState.Closed)
				{ 
					return true;
				}
				else 
				{
					return false;
				}
			}
			else 
			{
				return false;
			}
		}

		public override object getConnection()
		{
			return _connection;
		}

		/// <summary>
		/// An open connection is reused and connectionString is ignored; otherwise a new connection
		/// replaces the old one without closing it.
		/// </summary>
		public override object OpenConnection(string connectionString)
		{	
			if (this.IsOpen()) 
			{ 
				if (_connection != null) 
				{
					return _connection;
				}
			}
			this._connection = new System.Data.OracleClient.OracleConnection(connectionString);
			this._connection.Open();
			setOpen(true);
			return _connection;
		}
		
		public override void CloseConnection()
		{
			// Throws if no connection was ever opened.
			this._connection.Close();
			this._connection = null;
			setOpen(false);
		}

		/// <summary>
		/// The connection must already be open. Only the latest transaction is kept, so beginning
		/// another one drops the reference to the previous one.
		/// </summary>
		public override object BeginTransaction()
		{
			this._transaction = _connection.BeginTransaction();
			SetManualTransaction(true);
			return this._transaction;
		}
		public override object BeginTransaction(System.Data.IsolationLevel isolationLevel)
		{
			this._transaction = _connection.BeginTransaction(isolationLevel);
			SetManualTransaction(true);
			return this._transaction;
		}

		/// <summary>
		/// Aborts the Manual Transaction. The transaction can only be aborted if IsManualTransaction is set to true
		/// </summary>
		public override void SetAbort()
		{
			// Commit and rollback run only while the manual-transaction flag is set, and each one
			// clears it, along with the finished transaction.
			if (this.IsManualTransaction()) 
			{	if (_transaction != null) this._transaction .Rollback();
				_transaction = null;
				SetManualTransaction(false);
			}
		}

		/// <summary>
		/// Commits the Manual transaction. The transaction can only be committed if IsManualTransaction is set to true
		/// </summary>
		public override void SetComplete()
		{
			if (this.IsManualTransaction()) 
			{	if (_transaction != null) this._transaction .Commit();
				_transaction = null;
				SetManualTransaction(false);
			}
		}
		
		public override Command CreateCommand()
		{
			// The command receives the connection as it is right now; reopening this wrapper later
			// does not update commands already created.
			Command dbCommand = new OracleCommand((System.Data.OracleClient.OracleConnection)getConnection());
			return dbCommand;
		}

		#endregion

		#region Overloaded Methods
		public override void SetStatus(EStatus eStatus)
		{
			switch(eStatus)
			{
				case EStatus.eFail:
				{
					SetAbort();
					break;
				}
				// Every status other than eFail commits.
				case EStatus.eSuccess:
				default:
				{
					SetComplete();
					break;
				}
			}
		}

		#endregion

	}//End of public class OracleConnection : Connection
}
