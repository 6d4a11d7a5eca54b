/*
 * Writes and reads Category rows through the DbObject command cycle: PrepareCommand, parameters,
 * execute or read, and ReleaseCommand in a finally block.
 */
using System.ComponentModel;
using JalmeLia;

namespace Sample.Business
{
    /// <summary>Persistence of Category rows.</summary>
    [DataObject]
    public class CategoryPersistence : DbObject
    {
        public CategoryPersistence() : this(SampleDb.ConnectionString) { }

        public CategoryPersistence(string connectionString) : base(connectionString, EDBProvider.SQLCLIENT) { }

        public void Insert(Category category)
        {
            // Validation runs before the try block, so a failing object never prepares a command.
            category.ValidateRequiredFields();
            try
            {
                PrepareCommand("INSERT INTO Category (Name) VALUES (@Name)", false);
                AddCmdParameter("@Name", EDataType.eVarWChar, category.Name, EParamDirection.eInput, 50);
                ExecuteNonQuery();
                // The identity value is read after the insert, and the flags are then reset so the
                // object counts as saved and unchanged.
                category.CategoryId = System.Convert.ToInt32(getIDNTValue("CategoryId"));
                category.IsNew = false;
                category.Dirty = false;
            }
            finally
            {
                // Runs on success and on failure, so a thrown execute still releases the command.
                ReleaseCommand();
            }
        }

        public TDBindingList<Category> GetAll()
        {
            TDBindingList<Category> list = new TDBindingList<Category>();
            try
            {
                // Each row becomes a Category that is marked as neither new nor dirty, as if it
                // had just been saved.
                PrepareCommand("SELECT CategoryId, Name FROM Category ORDER BY CategoryId", false);
                ExecuteReader();
                while (Read())
                {
                    Category c = new Category();
                    c.CategoryId = (int)getValue("CategoryId");
                    c.Name = (string)getValue("Name");
                    c.IsNew = false;
                    c.Dirty = false;
                    list.Add(c);
                }
            }
            finally
            {
                ReleaseCommand();
            }
            return list;
        }
    }
}
