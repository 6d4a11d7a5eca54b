using System;
using System.ComponentModel;
using System.Data;
using JalmeLia;

namespace Sample.Business
{
    /// <summary>
    /// Persistence of Customer rows on JalmeLia's DbObject (SQL Server provider): SQL text with typed
    /// parameters, a stored procedure with an output parameter and a return value, readers, a BLOB,
    /// the identity value, DataSets (paged too) written back, and nested transactions.
    /// </summary>
    [DataObject]
    public class CustomerPersistence : DbObject
    {
        const string Columns = "CustomerId, Name, Email, CategoryId, Balance, BirthDate, Active, Photo";

        public CustomerPersistence() : this(SampleDb.ConnectionString) { }

        public CustomerPersistence(string connectionString) : base(connectionString, EDBProvider.SQLCLIENT) { }

        /// <summary>Inserts the customer and sets its CustomerId from the identity column.</summary>
        public void Insert(Customer customer)
        {
            customer.ValidateRequiredFields();
            BeginTransaction();
            try
            {
                PrepareCommand("INSERT INTO Customer (Name, Email, CategoryId, Balance, BirthDate, Active, Photo) " +
                    "VALUES (@Name, @Email, @CategoryId, @Balance, @BirthDate, @Active, @Photo)", false);
                AddValueParameters(customer);
                ExecuteNonQuery();
                customer.CustomerId = Convert.ToInt32(getIDNTValue("CustomerId"));
                ReleaseReader();
                CommitTransaction();
                customer.IsNew = false;
                customer.Dirty = false;
            }
            catch
            {
                RollbackTransaction();
                throw;
            }
            finally
            {
                ReleaseCommand();
            }
        }

        public void Update(Customer customer)
        {
            customer.ValidateRequiredFields();
            BeginTransaction();
            try
            {
                PrepareCommand("UPDATE Customer SET Name = @Name, Email = @Email, CategoryId = @CategoryId, Balance = @Balance, " +
                    "BirthDate = @BirthDate, Active = @Active, Photo = @Photo WHERE CustomerId = @CustomerId", false);
                AddValueParameters(customer);
                AddCmdParameter("@CustomerId", EDataType.eInteger, customer.CustomerId, EParamDirection.eInput);
                if (ExecuteNonQuery() != 1)
                    throw new RecordNotFoundException("Customer " + customer.CustomerId + " not found.");
                CommitTransaction();
                customer.Dirty = false;
            }
            catch
            {
                RollbackTransaction();
                throw;
            }
            finally
            {
                ReleaseCommand();
            }
        }

        public void Delete(Customer customer)
        {
            BeginTransaction();
            try
            {
                PrepareCommand("DELETE FROM Customer WHERE CustomerId = @CustomerId", false);
                AddCmdParameter("@CustomerId", EDataType.eInteger, customer.CustomerId, EParamDirection.eInput);
                ExecuteNonQuery();
                CommitTransaction();
            }
            catch
            {
                RollbackTransaction();
                throw;
            }
            finally
            {
                ReleaseCommand();
            }
        }

        /// <summary>Loads one customer by key; throws RecordNotFoundException when there is none.</summary>
        public Customer Get(int customerId)
        {
            try
            {
                PrepareCommand("SELECT " + Columns + " FROM Customer WHERE CustomerId = @CustomerId", false);
                AddCmdParameter("@CustomerId", EDataType.eInteger, customerId, EParamDirection.eInput);
                ExecuteReader();
                if (!Read())
                    throw new RecordNotFoundException("Customer " + customerId + " not found.");
                return ReadCustomer();
            }
            finally
            {
                ReleaseCommand();
            }
        }

        /// <summary>Fills the given customer from the row of its CustomerId (a method that fills its argument).</summary>
        public void Load(Customer customer)
        {
            Customer row = Get(customer.CustomerId);
            foreach (string field in new[] { "Name", "Email", "CategoryId", "Balance", "BirthDate", "Active", "Photo" })
                customer[field].Value = row[field].Value;
            customer.IsNew = false;
            customer.Dirty = false;
        }

        public TDBindingList<Customer> GetAll()
        {
            return ReadList("SELECT " + Columns + " FROM Customer ORDER BY CustomerId", null);
        }

        /// <summary>Customers whose name starts with the given text.</summary>
        public TDBindingList<Customer> Search(string name)
        {
            return ReadList("SELECT " + Columns + " FROM Customer WHERE Name LIKE @Name ORDER BY Name", (name ?? "") + "%");
        }

        /// <summary>Customers of one category, or those without a category when categoryId is null.</summary>
        public TDBindingList<Customer> GetByCategory(int? categoryId)
        {
            TDBindingList<Customer> list = new TDBindingList<Customer>();
            try
            {
                PrepareCommand("SELECT " + Columns + " FROM Customer WHERE " +
                    (categoryId.HasValue ? "CategoryId = @CategoryId" : "CategoryId IS NULL") + " ORDER BY CustomerId", false);
                if (categoryId.HasValue)
                    AddCmdParameter("@CategoryId", EDataType.eInteger, categoryId.Value, EParamDirection.eInput);
                ExecuteReader();
                while (Read())
                    list.Add(ReadCustomer());
            }
            finally
            {
                ReleaseCommand();
            }
            return list;
        }

        /// <summary>Number of customers, through ExecuteScalar.</summary>
        public int Count()
        {
            try
            {
                PrepareCommand("SELECT COUNT(*) FROM Customer", false);
                return Convert.ToInt32(ExecuteScalar());
            }
            finally
            {
                ReleaseCommand();
            }
        }

        /// <summary>
        /// Calls the stored procedure CustomerStats: input @CategoryId, output @Total (sum of the
        /// balances) and its return value (number of customers in the category).
        /// </summary>
        public int CountByCategory(int categoryId, out decimal total)
        {
            try
            {
                PrepareCommand("CustomerStats", true);
                AddCmdParameter("@RETURN_VALUE", EDataType.eInteger, EParamDirection.eReturnValue);
                AddCmdParameter("@CategoryId", EDataType.eInteger, categoryId, EParamDirection.eInput);
                AddCmdParameter("@Total", EDataType.eCurrency, EParamDirection.eOutput);
                ExecuteNonQuery();
                total = Convert.ToDecimal(getParameterValue("@Total"));
                return Convert.ToInt32(getParameterValue("@RETURN_VALUE"));
            }
            finally
            {
                ReleaseCommand();
            }
        }

        /// <summary>Reads the photo BLOB alone; null when the customer has none.</summary>
        public byte[] GetPhoto(int customerId)
        {
            try
            {
                PrepareCommand("SELECT Photo FROM Customer WHERE CustomerId = @CustomerId", false);
                AddCmdParameter("@CustomerId", EDataType.eInteger, customerId, EParamDirection.eInput);
                ExecuteReader();
                if (!Read() || IsNull("Photo"))
                    return null;
                return getBytes("Photo");
            }
            finally
            {
                ReleaseCommand();
            }
        }

        /// <summary>All customers as a DataSet with one table named Customer.</summary>
        public DataSet GetDataSet()
        {
            try
            {
                PrepareCommand("SELECT " + Columns + " FROM Customer ORDER BY CustomerId", false);
                return GetDataSet("Customer");
            }
            finally
            {
                ReleaseCommand();
            }
        }

        /// <summary>One page of customers: maxRecords rows from row startRecord (counted from 0).</summary>
        public DataSet GetPage(int startRecord, int maxRecords)
        {
            try
            {
                PrepareCommand("SELECT " + Columns + " FROM Customer ORDER BY CustomerId", false);
                return GetDataSet(startRecord, maxRecords, "Customer");
            }
            finally
            {
                ReleaseCommand();
            }
        }

        /// <summary>Adds (or refreshes) the Customer table of the caller's DataSet.</summary>
        public void FillDataSet(DataSet dataSet)
        {
            try
            {
                PrepareCommand("SELECT " + Columns + " FROM Customer ORDER BY CustomerId", false);
                PopulateDataSet("Customer", ref dataSet);
            }
            finally
            {
                ReleaseCommand();
            }
        }

        /// <summary>Writes the added, changed and deleted rows of the Customer table back.</summary>
        public void SaveDataSet(DataSet dataSet)
        {
            try
            {
                PrepareCommand("SELECT " + Columns + " FROM Customer", false);
                ProcessDataSet("Customer", dataSet);
            }
            finally
            {
                ReleaseCommand();
            }
        }

        /// <summary>
        /// Saves a list in one transaction: new items are inserted, changed ones updated, removed
        /// ones deleted. Insert, Update and Delete open nested levels, so only this outer level
        /// commits or, on any error, rolls everything back.
        /// </summary>
        public void SaveAll(TDBindingList<Customer> customers)
        {
            BeginTransaction();
            try
            {
                foreach (Customer c in customers)
                {
                    if (c.IsNew)
                        Insert(c);
                    else if (c.Dirty)
                        Update(c);
                }
                foreach (Customer c in customers.MarkedDeletedItems)
                    Delete(c);
                CommitTransaction();
            }
            catch
            {
                RollbackTransaction();
                throw;
            }
            finally
            {
                ReleaseCommand();
            }
        }

        private void AddValueParameters(Customer c)
        {
            AddCmdParameter("@Name", EDataType.eVarWChar, c.Name, EParamDirection.eInput, 50);
            AddCmdParameter("@Email", EDataType.eVarWChar, c.Email, EParamDirection.eInput, 100, c.Email == null);
            AddCmdParameter("@CategoryId", EDataType.eInteger, c.CategoryId, EParamDirection.eInput, !c.CategoryId.HasValue);
            AddCmdParameter("@Balance", EDataType.eCurrency, c.Balance, EParamDirection.eInput);
            AddCmdParameter("@BirthDate", EDataType.eDate, c.BirthDate, EParamDirection.eInput, !c.BirthDate.HasValue);
            AddCmdParameter("@Active", EDataType.eBoolean, c.Active, EParamDirection.eInput);
            AddCmdParameter("@Photo", EDataType.eLongVarBinary, c.Photo, EParamDirection.eInput, -1, c.Photo == null);
        }

        private TDBindingList<Customer> ReadList(string sql, string name)
        {
            TDBindingList<Customer> list = new TDBindingList<Customer>();
            try
            {
                PrepareCommand(sql, false);
                if (name != null)
                    AddCmdParameter("@Name", EDataType.eVarWChar, name, EParamDirection.eInput, 50);
                ExecuteReader();
                while (Read())
                    list.Add(ReadCustomer());
            }
            finally
            {
                ReleaseCommand();
            }
            return list;
        }

        /// <summary>Builds a customer from the current row; it is then neither new nor dirty.</summary>
        private Customer ReadCustomer()
        {
            Customer c = new Customer();
            c.CustomerId = (int)getValue("CustomerId");
            c.Name = (string)getValue("Name");
            c.Email = IsNull("Email") ? null : (string)getValue("Email");
            c.CategoryId = IsNull("CategoryId") ? (int?)null : (int)getValue("CategoryId");
            c.Balance = (decimal)getValue("Balance");
            c.BirthDate = IsNull("BirthDate") ? (DateTime?)null : (DateTime)getValue("BirthDate");
            c.Active = (bool)getValue("Active");
            c.Photo = IsNull("Photo") ? null : getBytes("Photo");
            c.IsNew = false;
            c.Dirty = false;
            return c;
        }
    }
}
