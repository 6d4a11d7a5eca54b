/*
 * Keeps a category's key and name in two PersistentFields registered by the constructor; the
 * properties read and write them by the same string names.
 */
using System;
using JalmeLia;

namespace Sample.Business
{
    /// <summary>A lookup row (combo boxes, list validators): key and name.</summary>
    [Serializable]
    public class Category : PersistentObject
    {
        public Category()
        {
            AddField(new PersistentField("CategoryId", false, true, EDataType.eInteger));
            AddField(new PersistentField("Name", true, false, EDataType.eVarWChar));
        }

        [PrimaryKey(true), PropertyOrder(1)]
        public int CategoryId
        {
            // While the key field is still null, as on an unsaved Category, this reads as 0.
            get { return (int)(this["CategoryId"].Value ?? 0); }
            set { this["CategoryId"].Value = value; }
        }

        [PropertyOrder(2)]
        public string Name
        {
            get { return (string)this["Name"].Value; }
            set { this["Name"].Value = value; }
        }

        public override string ToString()
        {
            return CategoryId + " " + Name;
        }
    }
}
