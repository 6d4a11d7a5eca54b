/*
 * Supplies the sample persistence classes with their connection string and builds the sample
 * schema. SampleDb.ConnectionString prefers a value set by the host over the "SampleDb" entry of
 * the config file. SampleDatabase.Create runs its script one statement at a time on one DbObject
 * command, then inserts the categories through CategoryPersistence on the same connection string.
 */
using System;
using System.Configuration;
using JalmeLia;

namespace Sample.Business
{
    /// <summary>
    /// Where the sample persistence classes connect: the "SampleDb" connection string of the
    /// application's config file, unless a host (a test, an example that starts the SQL stand-in
    /// itself) sets ConnectionString first.
    /// </summary>
    public static class SampleDb
    {
        /// <summary>
        /// Null until a host assigns it; assigning null again makes the getter fall back to the
        /// config file.
        /// </summary>
        private static string _connectionString;

        public static string ConnectionString
        {
            get
            {
                if (_connectionString != null)
                    return _connectionString;
                ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["SampleDb"];
                // A missing entry fails here, at first use, with a message naming the entry.
                if (setting == null)
                    throw new InvalidOperationException("The config file has no connection string named SampleDb.");
                return setting.ConnectionString;
            }
            set { _connectionString = value; }
        }
    }

    /// <summary>Creates (or re-creates) the sample tables, the stored procedure and two categories.</summary>
    public class SampleDatabase : DbObject
    {
        /// <summary>
        /// Order matters: the procedure and Customer, which references Category, are dropped before
        /// Category, and Category is created before Customer's foreign key names it.
        /// </summary>
        static readonly string[] Script =
        {
            "DROP PROCEDURE IF EXISTS CustomerStats",
            "DROP TABLE IF EXISTS Customer",
            "DROP TABLE IF EXISTS Category",
            "CREATE TABLE Category (CategoryId INT IDENTITY(1,1) PRIMARY KEY, Name NVARCHAR(50) NOT NULL)",
            "CREATE TABLE Customer (CustomerId INT IDENTITY(1,1) PRIMARY KEY, Name NVARCHAR(50) NOT NULL, " +
                "Email NVARCHAR(100) NULL, CategoryId INT NULL REFERENCES Category(CategoryId), " +
                "Balance MONEY NOT NULL CHECK (Balance >= 0), BirthDate DATETIME NULL, Active BIT NOT NULL, " +
                "Photo VARBINARY(MAX) NULL)",
            "CREATE PROCEDURE CustomerStats @CategoryId INT, @Total MONEY OUTPUT AS\n" +
                "SELECT @Total = COALESCE(SUM(Balance), 0) FROM Customer WHERE CategoryId = @CategoryId;\n" +
                "RETURN (SELECT COUNT(*) FROM Customer WHERE CategoryId = @CategoryId);",
        };

        public SampleDatabase() : this(SampleDb.ConnectionString) { }

        public SampleDatabase(string connectionString) : base(connectionString, EDBProvider.SQLCLIENT) { }

        public void Create()
        {
            try
            {
                foreach (string sql in Script)
                {
                    PrepareCommand(sql, false);
                    ExecuteNonQuery();
                }
            }
            finally
            {
                ReleaseCommand();
            }
            // Runs after the script has re-created the tables, so Retail gets CategoryId 1 and
            // Wholesale 2.
            CategoryPersistence categories = new CategoryPersistence(getConnectionString());
            foreach (string name in new[] { "Retail", "Wholesale" })
            {
                Category c = new Category();
                c.Name = name;
                categories.Insert(c);
            }
        }
    }
}
