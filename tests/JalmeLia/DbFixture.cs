using System;
using System.IO;
using Sample.Business;
using Stubs.TdsServer;
using Xunit;

namespace TierDeveloper.Tests.JalmeLia
{
    /// <summary>
    /// The SQL Server stand-in started in-process on a free loopback port, over a fresh SQLite file
    /// with the sample tables and procedure. The Db* test classes share it through the "Db" collection.
    /// </summary>
    public sealed class DbFixture : IDisposable
    {
        private readonly string _path = Path.Combine(Path.GetTempPath(), "jalmelia-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly TdsServer _server;
        public readonly string ConnectionString;

        public DbFixture()
        {
            _server = new TdsServer(_path, 0).Start();
            ConnectionString = _server.ConnectionString;
            new SampleDatabase(ConnectionString).Create();
        }

        public void Dispose()
        {
            _server.Stop();
            foreach (string f in new[] { _path, _path + "-wal", _path + "-shm" })
                File.Delete(f);
        }

        public static Customer NewCustomer(string name, decimal balance, int? category = 1)
        {
            Customer c = new Customer();
            c.Name = name;
            c.Balance = balance;
            c.CategoryId = category;
            return c;
        }
    }

    [CollectionDefinition("Db")]
    public class DbCollection : ICollectionFixture<DbFixture> { }
}
