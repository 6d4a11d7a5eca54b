/*
 * Runs a CustomerPersistence against the shared "Db" collection database. It inserts customers,
 * reads them back with a byte array, updates and searches them, and calls a count-by-category
 * routine that also returns a total through an out parameter. A second test checks that a rejected
 * insert leaves no row behind. It also checks that reading a missing key throws.
 */
using System;
using System.Data.SqlClient;
using JalmeLia;
using Sample.Business;
using Xunit;

namespace TierDeveloper.Tests.JalmeLia
{
    /// <summary>Job 1: a business class on DbObject runs SQL text and a stored procedure, reads values, a BLOB and the identity.</summary>
    [Collection("Db")]
    public class DbCommandTests
    {
        private readonly CustomerPersistence _customers;

        public DbCommandTests(DbFixture db)
        {
            _customers = new CustomerPersistence(db.ConnectionString);
        }

        [Fact]
        public void InsertGetUpdateAndProcedureRoundTrip()
        {
            // Captures the count and total before inserting, because other test classes share the
            // database; the assertions compare deltas instead of absolute values.
            int before = _customers.CountByCategory(2, out decimal totalBefore);
            Customer c = DbFixture.NewCustomer("Job1 Ann", 12.5m, 2);
            c.BirthDate = new DateTime(1980, 5, 17);
            // A fixed Random seed fills 9000 bytes, so the photo content is the same on every run.
            c.Photo = new byte[9000];
            new Random(1).NextBytes(c.Photo);
            _customers.Insert(c);
            Customer d = DbFixture.NewCustomer("Job1 Bob", 1m, null);
            _customers.Insert(d);

            Assert.True(c.CustomerId > 0);
            // Expects consecutive identity values for the two inserts, and expects Insert to write
            // the generated key back and clear IsNew.
            Assert.Equal(c.CustomerId + 1, d.CustomerId);
            Assert.False(c.IsNew);
            Customer loaded = _customers.Get(c.CustomerId);
            Assert.Equal("Job1 Ann", loaded.Name);
            Assert.Null(loaded.Email);
            Assert.Equal(12.5m, loaded.Balance);
            Assert.Equal(new DateTime(1980, 5, 17), loaded.BirthDate);
            Assert.Equal(c.Photo, loaded.Photo);
            Assert.Equal(c.Photo, _customers.GetPhoto(c.CustomerId));
            // Email was never set, and customer d was created with a null category; both read back
            // as null.
            Assert.Null(_customers.Get(d.CustomerId).CategoryId);

            loaded.Email = "ann@example.org";
            _customers.Update(loaded);
            Assert.Equal("ann@example.org", _customers.Get(c.CustomerId).Email);
            Assert.Single(_customers.Search("Job1 A"));

            int after = _customers.CountByCategory(2, out decimal totalAfter);
            // Customer d has a null category, so only c adds to category 2: one more row and 12.5
            // more in the total.
            Assert.Equal(before + 1, after);
            Assert.Equal(totalBefore + 12.5m, totalAfter);
        }

        [Fact]
        public void FailingStatementSurfacesAnErrorAndMissingKeyIsReported()
        {
            int count = _customers.Count();
            // A negative balance is rejected by the database with error number 547. The unchanged
            // Count shows no partial row was kept.
            SqlException ex = Assert.Throws<SqlException>(() => _customers.Insert(DbFixture.NewCustomer("Job1 Neg", -1m)));
            Assert.Equal(547, ex.Number);
            Assert.Equal(count, _customers.Count());
            // Get throws RecordNotFoundException for a missing key instead of returning null.
            Assert.Throws<RecordNotFoundException>(() => _customers.Get(-5));
        }
    }
}
