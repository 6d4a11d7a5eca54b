/*
 * Saves a TDBindingList of customers with SaveAll. The first test covers a round of inserts, then
 * an update combined with a tracked delete. The second shows that one failing insert undoes the
 * inserts made before it in the same call.
 */
using System.Data.SqlClient;
using JalmeLia;
using Sample.Business;
using Xunit;

namespace TierDeveloper.Tests.JalmeLia
{
    /// <summary>Job 3: nested BeginTransaction / SetStatus; only the outer level commits or rolls back.</summary>
    [Collection("Db")]
    public class DbTransactionTests
    {
        private readonly CustomerPersistence _customers;

        public DbTransactionTests(DbFixture db)
        {
            _customers = new CustomerPersistence(db.ConnectionString);
        }

        [Fact]
        public void NestedLevelsCommitInsertsUpdatesAndDeletesTogether()
        {
            TDBindingList<Customer> list = new TDBindingList<Customer>();
            list.Add(DbFixture.NewCustomer("Job3 A", 1m));
            list.Add(DbFixture.NewCustomer("Job3 B", 2m));
            // Both items are new, so SaveAll inserts them in list order and each receives a rising
            // identity value.
            _customers.SaveAll(list);
            Assert.True(list[1].CustomerId > list[0].CustomerId);

            list[0].Balance = 9m;
            // After the first save the items are no longer new, so this removal is tracked as a
            // delete. The second SaveAll applies it together with the balance update.
            list.RemoveAt(1);
            _customers.SaveAll(list);
            TDBindingList<Customer> stored = _customers.Search("Job3");
            Assert.Single(stored);
            Assert.Equal(9m, stored[0].Balance);
        }

        [Fact]
        public void FailureInAnInnerLevelRollsBackTheWholeTransaction()
        {
            int count = _customers.Count();
            TDBindingList<Customer> list = new TDBindingList<Customer>();
            list.Add(DbFixture.NewCustomer("Job3 Kept", 1m));
            // The negative balance makes this insert fail after "Job3 Kept" has been written. The
            // unchanged Count and empty Search show that the earlier insert was rolled back too.
            list.Add(DbFixture.NewCustomer("Job3 Bad", -1m));
            Assert.Throws<SqlException>(() => _customers.SaveAll(list));
            Assert.Equal(count, _customers.Count());
            Assert.Empty(_customers.Search("Job3 Kept"));
        }
    }
}
