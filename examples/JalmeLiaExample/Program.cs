/*
 * Runs the sample once against the database, printing each result. It creates the schema, then
 * sends CategoryPersistence and CustomerPersistence through insert, get, update, search, scalar,
 * stored-procedure, BLOB, DataSet, batch-save and delete calls. Each step builds on the rows left
 * by the earlier ones, so their order matters: Ann's generated key is reused up to the final
 * Delete.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using JalmeLia;
using Sample.Business;

namespace JalmeLiaExample
{
    /// <summary>
    /// What a user of JalmeLia writes: business classes (Sample.Business) run against SQL Server,
    /// here the stand-in named by the SampleDb connection string of the config file.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // An optional first argument replaces the configured connection string before any
            // persistence object is built, because a parameterless constructor such as
            // CategoryPersistence's reads SampleDb.ConnectionString.
            if (args.Length > 0) SampleDb.ConnectionString = args[0];
            Console.WriteLine("Connecting with: " + SampleDb.ConnectionString);

            // Create runs first because every later call works against the tables and procedure
            // named in the message below.
            new SampleDatabase().Create();
            Console.WriteLine("Tables Category, Customer and procedure CustomerStats created.");
            CategoryPersistence categories = new CategoryPersistence();
            Show("Categories", categories.GetAll());

            CustomerPersistence customers = new CustomerPersistence();
            // The fixed seed 7 gives the same 20000 photo bytes on every run, and the array is
            // kept so GetPhoto's result can be compared with it.
            byte[] photo = new byte[20000];
            new Random(7).NextBytes(photo);
            Customer ann = NewCustomer("Ann", "ann@example.org", 1, 120.50m, new DateTime(1980, 5, 17), photo);
            Customer bob = NewCustomer("Bob", null, 1, 80m, null, null);
            Customer cid = NewCustomer("Cid", "cid@example.org", 2, 15.25m, new DateTime(1975, 1, 2), null);
            foreach (Customer c in new[] { ann, bob, cid })
            {
                // Insert fills in CustomerId on the object, which is why the next line can print
                // it and later steps can use ann.CustomerId.
                customers.Insert(c);
                Console.WriteLine("Inserted, identity value " + c.CustomerId + ": " + c.Name);
            }

            Customer loaded = customers.Get(ann.CustomerId);
            Console.WriteLine("Get(" + ann.CustomerId + "): " + loaded);
            loaded.Email = "ann@example.com";
            // Ann's balance goes from 120.50 to 130.50 before Update writes the changed values
            // back.
            loaded.Balance += 10m;
            customers.Update(loaded);
            Console.WriteLine("After Update: " + customers.Get(ann.CustomerId));

            Show("GetAll()", customers.GetAll());
            Show("Search(\"C\")", customers.Search("C"));
            Console.WriteLine("Count() (ExecuteScalar): " + customers.Count());

            decimal total;
            int count = customers.CountByCategory(1, out total);
            Console.WriteLine("CountByCategory(1) (stored procedure): return value " + count + ", output @Total " + total);

            byte[] blob = customers.GetPhoto(ann.CustomerId);
            Console.WriteLine("GetPhoto: " + blob.Length + " bytes, same as stored: " + Equal(blob, photo));

            DataSet ds = customers.GetDataSet();
            ShowTable("GetDataSet()", ds.Tables["Customer"]);
            ShowTable("GetPage(1, 2)", customers.GetPage(1, 2).Tables["Customer"]);

            DataTable table = ds.Tables["Customer"];
            // Rows[1] and Rows[2] are taken to be Bob and Cid, the order that the label on the
            // Show call below names.
            table.Rows[1]["Email"] = "bob@example.org";
            // Delete on a DataRow only marks it as deleted, so it stays in the table for
            // SaveDataSet to act on.
            table.Rows[2].Delete();
            DataRow added = table.NewRow();
            added["Name"] = "Dee";
            added["Balance"] = 5m;
            added["Active"] = false;
            table.Rows.Add(added);
            customers.SaveDataSet(ds);
            Show("After SaveDataSet (Bob changed, Cid deleted, Dee added)", customers.GetAll());

            TdsList batch = new TdsList();
            batch.Add(NewCustomer("Eve", "eve@example.org", 2, 1m, null, null));
            batch.Add(NewCustomer("Fay", null, 2, 2m, null, null));
            // If every step so far succeeded, Count goes from 3 (Cid deleted, Dee added) to 5
            // here.
            customers.SaveAll(batch);
            Console.WriteLine("SaveAll (nested transactions) committed 2 rows; Count() = " + customers.Count());

            TdsList failing = new TdsList();
            failing.Add(NewCustomer("Gus", null, 1, 3m, null, null));
            // Hal's balance of -1 is the row meant to make the batch fail; the message below
            // reports that Gus is undone with it, so Count stays at 5.
            failing.Add(NewCustomer("Hal", null, 1, -1m, null, null));
            try
            {
                customers.SaveAll(failing);
            }
            catch (SqlException ex)
            {
                Console.WriteLine("SaveAll with a negative balance failed: error " + ex.Number + ", " + ex.Errors[0].Message);
            }
            Console.WriteLine("After rollback Count() = " + customers.Count() + " (Gus was rolled back too)");

            // Get on the deleted key is expected to throw RecordNotFoundException; if it returned
            // normally, this step would print nothing.
            customers.Delete(loaded);
            try
            {
                customers.Get(loaded.CustomerId);
            }
            catch (RecordNotFoundException ex)
            {
                Console.WriteLine("After Delete: " + ex.Message);
            }
            Show("Finally", customers.GetAll());
            return 0;
        }

        /// <summary>A TDBindingList of customers, the type SaveAll takes.</summary>
        private class TdsList : TDBindingList<Customer> { }

        /// <summary>
        /// Leaves CustomerId and Active unset, so Active keeps the default that the Customer
        /// constructor gives its field.
        /// </summary>
        private static Customer NewCustomer(string name, string email, int? category, decimal balance, DateTime? born, byte[] photo)
        {
            Customer c = new Customer();
            c.Name = name;
            c.Email = email;
            c.CategoryId = category;
            c.Balance = balance;
            c.BirthDate = born;
            c.Photo = photo;
            return c;
        }

        private static void Show<T>(string title, TDBindingList<T> list)
        {
            Console.WriteLine(title + ": " + list.Count + " item(s)");
            foreach (T item in list)
                Console.WriteLine("  " + item);
        }

        private static void ShowTable(string title, DataTable table)
        {
            Console.WriteLine(title + ": " + table.Rows.Count + " row(s)");
            foreach (DataRow row in table.Rows)
                Console.WriteLine("  " + row["CustomerId"] + " | " + row["Name"] + " | " + row["Email"] + " | " + row["Balance"]);
        }

        private static bool Equal(byte[] a, byte[] b)
        {
            // Two nulls compare as unequal, and two empty arrays compare as equal.
            if (a == null || b == null || a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i]) return false;
            return true;
        }
    }
}
