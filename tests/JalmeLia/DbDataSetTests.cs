/*
 * Inserts three customers and reads the Customer table three ways: as a whole, as a page and by
 * filling an existing DataSet. The test then edits, deletes and adds rows in a fresh DataSet and
 * passes it to SaveDataSet. Search confirms that each kind of row change reached the database.
 */
using System.Data;
using System.Linq;
using Sample.Business;
using Xunit;

namespace TierDeveloper.Tests.JalmeLia
{
    /// <summary>Job 2: GetDataSet (also paged), PopulateDataSet and ProcessDataSet writing changes back.</summary>
    [Collection("Db")]
    public class DbDataSetTests
    {
        private readonly CustomerPersistence _customers;

        public DbDataSetTests(DbFixture db)
        {
            _customers = new CustomerPersistence(db.ConnectionString);
        }

        [Fact]
        public void DataSetIsReadPagedAndChangesAreWrittenBack()
        {
            foreach (string name in new[] { "Job2 A", "Job2 B", "Job2 C" })
                _customers.Insert(DbFixture.NewCustomer(name, 3m));

            DataTable all = _customers.GetDataSet().Tables["Customer"];
            // The assertions expect two rows that start at the second row of the full read.
            DataTable page = _customers.GetPage(1, 2).Tables["Customer"];
            Assert.Equal(2, page.Rows.Count);
            Assert.Equal(all.Rows[1]["CustomerId"], page.Rows[0]["CustomerId"]);
            DataSet filled = new DataSet();
            _customers.FillDataSet(filled);
            Assert.Equal(all.Rows.Count, filled.Tables["Customer"].Rows.Count);

            DataSet ds = _customers.GetDataSet();
            // Relies on the read returning rows in insertion order, so rows[0] is "Job2 A" and
            // rows[1] is "Job2 B".
            DataRow[] rows = ds.Tables["Customer"].Rows.Cast<DataRow>().Where(r => ((string)r["Name"]).StartsWith("Job2")).ToArray();
            rows[0]["Email"] = "a@example.org";
            rows[1].Delete();
            DataRow added = ds.Tables["Customer"].NewRow();
            added["Name"] = "Job2 D";
            added["Balance"] = 4m;
            // CustomerId is left unset on the added row; the database supplies it when the row is
            // saved.
            added["Active"] = true;
            ds.Tables["Customer"].Rows.Add(added);
            _customers.SaveDataSet(ds);

            var names = _customers.Search("Job2").Select(c => c.Name + "|" + c.Email).ToArray();
            // The modified row keeps its email, the deleted row is gone and the added row exists.
            // A null email joins as an empty string after the bar.
            Assert.Equal(new[] { "Job2 A|a@example.org", "Job2 C|", "Job2 D|" }, names);
        }
    }
}
