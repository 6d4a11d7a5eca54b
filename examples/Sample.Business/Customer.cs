/*
 * Defines the sample customer; the constructor registers one PersistentField per column, and each
 * property reads or writes its field by the same name. Getters of non-nullable types fall back to
 * a default when the field is null, while nullable types and references return null as stored.
 */
using System;
using JalmeLia;

namespace Sample.Business
{
    /// <summary>
    /// The sample domain class: each property keeps its value in a PersistentField, so the object
    /// knows which values are null or changed and which are required.
    /// </summary>
    [Serializable]
    public class Customer : PersistentObject
    {
        public Customer()
        {
            // Only CustomerId has the second flag set; Name, Balance and Active have the first
            // flag set.
            AddField(new PersistentField("CustomerId", false, true, EDataType.eInteger));
            AddField(new PersistentField("Name", true, false, EDataType.eVarWChar));
            AddField(new PersistentField("Email", false, false, EDataType.eVarWChar));
            AddField(new PersistentField("CategoryId", false, false, EDataType.eInteger));
            // Only Balance and Active get a fifth argument, 0m and true, so a new Customer reads
            // Balance 0 and Active true.
            AddField(new PersistentField("Balance", true, false, EDataType.eCurrency, 0m));
            AddField(new PersistentField("BirthDate", false, false, EDataType.eDate));
            AddField(new PersistentField("Active", true, false, EDataType.eBoolean, true));
            AddField(new PersistentField("Photo", false, false, EDataType.eLongVarBinary));
        }

        /// <summary>Identity column: given by the database on Insert.</summary>
        [PrimaryKey(true), PropertyOrder(1)]
        public int CustomerId
        {
            // On a customer not yet inserted, the key field is null, so this reads as 0.
            get { return (int)(this["CustomerId"].Value ?? 0); }
            set { this["CustomerId"].Value = value; }
        }

        [PropertyOrder(2)]
        public string Name
        {
            get { return (string)this["Name"].Value; }
            set { this["Name"].Value = value; }
        }

        [PropertyOrder(3)]
        public string Email
        {
            get { return (string)this["Email"].Value; }
            set { this["Email"].Value = value; }
        }

        [PropertyOrder(4), ReferenceKey("Category", "CategoryId")]
        public int? CategoryId
        {
            get { return (int?)this["CategoryId"].Value; }
            set { this["CategoryId"].Value = value; }
        }

        [PropertyOrder(5)]
        public decimal Balance
        {
            get { return (decimal)(this["Balance"].Value ?? 0m); }
            set { this["Balance"].Value = value; }
        }

        [PropertyOrder(6)]
        public DateTime? BirthDate
        {
            get { return (DateTime?)this["BirthDate"].Value; }
            set { this["BirthDate"].Value = value; }
        }

        [PropertyOrder(7)]
        public bool Active
        {
            // The false fallback applies only if the field is null; the constructor's value true
            // covers new objects.
            get { return (bool)(this["Active"].Value ?? false); }
            set { this["Active"].Value = value; }
        }

        /// <summary>A BLOB column (varbinary(max)).</summary>
        [PropertyOrder(8)]
        public byte[] Photo
        {
            get { return (byte[])this["Photo"].Value; }
            set { this["Photo"].Value = value; }
        }

        public override string ToString()
        {
            // A null BirthDate formats as an empty string, and a null Photo is shown as 0 bytes
            // instead of failing on Length.
            return string.Format("#{0} {1} <{2}> category={3} balance={4:0.00} born={5:yyyy-MM-dd} active={6} photo={7} bytes",
                CustomerId, Name, Email, CategoryId, Balance, BirthDate, Active, Photo == null ? 0 : Photo.Length);
        }
    }
}
