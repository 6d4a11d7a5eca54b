using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reflection;

namespace JalmeLia
{
    /// <summary>
    /// Binding List with more functionality than the BindingList in BCL
    /// </summary>
    /// <typeparam name="T"> List of an object type T</typeparam>
    [Serializable()]
    public class TDBindingList<T> : BindingList<T>
    {

        #region Private Members
        /// <summary>
        /// Records removed items that were not new, so that their deletion can be persisted later.
        /// Items are added here but never removed by this class.
        /// </summary>
        private ArrayList _deletedItems;
        private ArrayList _addedItems;
        private ListSortDirection sortDirectionValue;
        /// <summary>
        /// PropertyDescriptor is not serializable, so the sort property is lost on deserialization
        /// while the sort direction and sorted flag survive.
        /// </summary>
        [NonSerialized()]
        private PropertyDescriptor sortPropertyValue;
        private bool isSortedValue;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a TDBindingList Class
        /// </summary>
        public TDBindingList()
        {
            // Deserialization skips this constructor, which is why the Marked properties create
            // the lists lazily.
            _deletedItems = new ArrayList();
            _addedItems = new ArrayList();
        }
        #endregion

        #region Public Methods and Properties
        /// <summary>
        /// Returns the index of the specified item in the list of type T
        /// </summary>
        /// <param name="item">The item to be found</param>
        /// <returns>Index of the specified item or -1 if not found</returns>
        public int IndexOf(T item)
        {
            return base.IndexOf(item);
        }

        /// <summary>
        /// Searches the underlying list and determines if the item exists
        /// </summary>
        /// <param name="value">The item to be searched for</param>
        /// <returns>true if found or false if not</returns>
        public bool Contains(T value)
        {
            return base.Contains(value);
        }
        /// <summary>
        /// Gets the list of items that were marked for deletion
        /// </summary>
        public ArrayList MarkedDeletedItems
        {
            get
            {
                if (_deletedItems == null)
                    _deletedItems = new ArrayList();
                return _deletedItems;
            }
        }

        /// <summary>
        ///  Gets the list of items that were marked for addition
        /// </summary>
        public ArrayList MarkedAddedItems
        {
            get
            {
                if (_addedItems == null)
                    _addedItems = new ArrayList();
                return _addedItems;
            }
        }
        /// <summary>
        ///  Gets the list of items
        /// </summary>
        public ArrayList Items
        {
            get
            {
                // Returns a snapshot copy: adding to or removing from it does not change the list.
                // Each access allocates a new copy.
                IEnumerator e;
                ArrayList list;
                e = base.Items.GetEnumerator();
                list = new ArrayList();
                while (e.MoveNext())
                {
                    list.Add(e.Current);
                }
                return list;
            }

        }
        /// <summary>
        ///  Indexer of type T
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public T this[int index]
        {
            get
            {
                return base.Items[index];
            }
            set
            {
                // Goes through SetItem, so a ListChanged event is raised and bound controls are
                // refreshed.
                base[index] = value;
            }
        }
        /// <summary>
        /// Adds a new item of type T which is to be added to the database
        /// </summary>
        /// <param name="value">Any object of base type T</param>
        public void Add(T value)
        {
            // Add the value to the base collection.
            base.Add(value);
        }

        /// <summary>
        /// Adds a new item of type T and manually Marks it to be processed for addition
        /// </summary>
        /// <param name="value">Any object of base type T</param>
        /// <param name="bMarkAsAdded">True/False for the additon</param>
        public void Add(T value, bool bMarkAsAdded)
        {
            // Without the flag the item is not tracked as added; add tracking is opt-in, unlike
            // delete tracking.
            base.Add(value);
            if (bMarkAsAdded)
            {
                _addedItems.Add(value);
            }
        }

        /// <summary>
        /// Gets the index of a Type T item within the underlying list
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int GetIndexOf(T item)
        {
            return base.IndexOf(item);
        }
        /// <summary>
        /// Removes an item of type T; the removal is marked by RemoveItem
        /// </summary>
        /// <param name="value">Any object of base type T</param>

        public void Remove(T value)
        {
            base.Remove(value);
        }

        /// <summary>
        /// Overridden method from BindingList<T> to catch the removal of an item
        /// </summary>
        /// <param name="nIndex"></param>
        protected override void RemoveItem(int nIndex)
        {
            // Every T must derive from PersistentObject, or the cast throws on any removal,
            // including Clear.
            T item = (T)Items[nIndex];
            // New items were never stored, so removing them needs no delete.
            if (!((PersistentObject)(object)item).IsNew)
                _deletedItems.Add(item);
            base.RemoveItem(nIndex);
        }

        /// <summary>
        /// Overridden method from BindingList<T> to catch the removal of all items
        /// </summary>
        protected override void ClearItems()
        {
            foreach (T item in base.Items)
            {
                if (!((PersistentObject)(object)item).IsNew)
                    MarkedDeletedItems.Add(item);
            }
            base.ClearItems();
        }
        /// <summary>
        /// Removes the item at the specified index
        /// </summary>
        /// <param name="nIndex"></param>
        public void RemoveAt(int nIndex)
        {
            //Overrides the base RemoveAt(int) method to call
            //the overridden implementation to catch the removal of the object
            T item = (T)Items[nIndex];
            // Routes through RemoveItem, so the removal is tracked as a delete.
            base.RemoveAt(nIndex);
        }

        /// <summary>
        ///  method to load the collection
        /// </summary>
        /// <param name="dcColl"></param>
        /// <param name="dRow"></param>
        /// <param name="obj"></param>
        protected void Load(DataColumnCollection dcColl, DataRow dRow, object obj)
        {
            Type objType = obj.GetType();
            // Each column is written to the property of the same name; columns without a matching
            // writable property are skipped silently.
            for (int i = 0; i <= dcColl.Count - 1; i++)
            {
                try
                {
                    // A DBNull value cannot be assigned to most property types; the exception is
                    // swallowed and the property keeps its old value.
                    objType.InvokeMember(dcColl[i].ColumnName, BindingFlags.SetProperty, null, obj, new object[] { dRow[dcColl[i].ColumnName] });
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }
        }



        #endregion

        #region Overriden methods

        public override string ToString()
        {
            string retVal;
            retVal = this.GetType().Name + " Collection" + Environment.NewLine;
            // Builds the text by repeated concatenation, which costs quadratic time in the item
            // count.
            foreach (T row in this)
            {
                retVal += row.ToString() + Environment.NewLine;
            }
            return retVal;
        }
        #endregion

        #region To Array
        /// <summary>
        /// Converts the List into an array
        /// </summary>
        /// <returns>new array of type T</returns>
        public T[] ToArray()
        {
            List<T> metrics = new List<T>(Items.Count);
            foreach (T de in Items)
            {
                metrics.Add(de);
            }
            return metrics.ToArray();
        }
        #endregion

        #region ToDataSet methods
        /// <summary>
        /// Converts a typed structure into a dataset with primary keys autogenerated and no
        /// knowledge about schema
        /// </summary>
        /// <returns>new dataset</returns>
        public DataSet ToDataSet(bool includeChildren)
        {
            DataSet ds = new DataSet();
            return AddRelations(ds, null, includeChildren, "", "");
        }

        /// <summary>
        /// Internal method to allow children processing
        /// </summary>
        /// <param name="dataset"></param>
        /// <param name="parentKeys"></param>
        /// <param name="includeChildren"></param>
        /// <param name="relationName"></param>
        /// <param name="parentName"></param>
        /// <returns></returns>
        internal DataSet AddRelations(DataSet dataset, List<DataColumn> parentKeys, bool includeChildren, string relationName, string parentName)
        {
            if (dataset == null)
            {
                throw new ArgumentException("Invalid parameter context, dataset can not be null in this method context.", "dataset");
            }

            List<PropertyDescriptor> children = new List<PropertyDescriptor>();

            string tableName;
            List<DataColumn> PK = new List<DataColumn>();

            DataTable dt = null;
            bool tableExists = false;

            // The table is named after the type without its namespace, so two types with the same
            // short name share one table.
            tableName = typeof(T).Name;

            if (!(dataset.Tables.Contains(tableName)))
            {
                dt = new DataTable(tableName);
                tableExists = false;
            }
            else
            {
                dt = dataset.Tables[tableName];
                tableExists = true;
            }

            // Only properties carrying PropertyOrderAttribute become columns.
            PropertyDescriptorCollection props = GetPropertyDescriptors(typeof(T));

            if (!tableExists)
            {

                foreach (PropertyDescriptor prop in props)
                {
                    if (prop.Attributes.Matches(PrimaryKeyAttribute.Yes))
                    {
                        // DataColumn cannot take Nullable<T>, so the underlying type is used and
                        // nulls are stored as DBNull.
                        if ((prop.PropertyType.IsGenericType) && (prop.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>)))
                        {
                            PK.Add(dt.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType)));
                        }
                        else
                        {
                            PK.Add(dt.Columns.Add(prop.Name, prop.PropertyType));
                        }

                    } //is property of type TDBindingList<T> → it is a child
                    else if ((prop.PropertyType.IsGenericType) && (prop.PropertyType.GetGenericTypeDefinition().Name == "TDBindingList`1"))
                    {
                        children.Add(prop);
                    }
                    else
                    {
                        Type columnType = prop.PropertyType;
                        if ((columnType.IsGenericType) && (columnType.GetGenericTypeDefinition() == typeof(Nullable<>)))
                        {
                            columnType = Nullable.GetUnderlyingType(columnType);
                        }
                        
                        
                        dt.Columns.Add(prop.Name, columnType);
                                                
                    }
                }
               
            }
            // Rows are appended even when the table already exists, so repeated calls for a child
            // type accumulate rows from all parents.
            foreach (T row in Items)
            {
                DataRow dr = dt.NewRow();

                foreach (PropertyDescriptor prop in props)
                {
                    // Child-list properties have no column and are skipped here.
                    if (dt.Columns.Contains(prop.Name))
                    {
                        object value = prop.GetValue(row);
                        dr[prop.Name] = value == null ? DBNull.Value : value;
                    }
                }
                dt.Rows.Add(dr);

            }
            if (!tableExists)
            {
                dataset.Tables.Add(dt);
            }
            // A relation is only built the first time the child table is created; later calls for
            // more parent rows reuse it.
            if ((parentKeys != null) && (!tableExists))
            {
                // at this point parent key also contains child PKs
                // for this type of parent and child

                bool hasColumnName = false;
                // Assumes the table added just above is the last one in the collection.
                DataTable childTable = dataset.Tables[dataset.Tables.Count - 1];
                if (childTable != null)
                {
                    List<DataColumn> childKeys = new List<DataColumn>();
                    foreach (DataColumn col in parentKeys)
                    {
                        if (!ContainsReferenceKeys(childTable, parentName, col.ColumnName, ref childKeys))
                        {
                            hasColumnName = true;
                        }
                    }
                    // The relation is created only if every parent key has a matching ReferenceKey
                    // property in the child type. The parent and child key lists must line up in
                    // order.
                    if ((hasColumnName == false) && (parentKeys.Count > 0) && (!dataset.Relations.Contains(relationName)))
                    {
                        DataRelation relation = dataset.Relations.Add(relationName, parentKeys.ToArray(), childKeys.ToArray());
                        // Nested lets XML output place child rows inside their parent rows.
                        relation.Nested = true;
                    }
                }

            }

            if (includeChildren == true)
            {
                foreach (PropertyDescriptor item in children)
                {
                    foreach (T row in Items)
                    {

                        // PK holds this table's keys and becomes the parent keys of the child; it
                        // is empty when the table already existed.
                        object[] args = { dataset, PK, includeChildren, item.Name, typeof(T).Name };
                        // AddRelations is internal, so it is found through NonPublic reflection on
                        // the closed child list type.
                        MethodInfo AddRelations = item.PropertyType.GetMethod("AddRelations", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (AddRelations != null)
                        {
                            object result = null;
                            // A null child list stays null and is skipped.
                            object castedValue = Convert.ChangeType(item.GetValue(row), item.PropertyType);
                            if (castedValue != null)
                            {
                                result = AddRelations.Invoke(castedValue, args);
                            }
                            if (result != null)
                            {
                                dataset = (DataSet)result;
                            }
                        }

                    }

                }
            }
            return dataset;
        }
        /// <summary>
        /// Determines if a table contains ReferenceKeys
        /// </summary>
        /// <param name="childTable"></param>
        /// <param name="parentName"></param>
        /// <param name="colName"></param>
        /// <param name="childKeys"></param>
        /// <returns>true if it does or false if it does not</returns>
        private bool ContainsReferenceKeys(DataTable childTable, string parentName, string colName, ref List<DataColumn> childKeys)
        {
            PropertyInfo[] childProperties = typeof(T).GetProperties();
            object[] referenceKeys;
            foreach (PropertyInfo childProperty in childProperties)
            {
                referenceKeys = childProperty.GetCustomAttributes(typeof(ReferenceKeyAttribute), true);
                foreach (object attribute in referenceKeys)
                {
                    ReferenceKeyAttribute refKeyAttribute = (ReferenceKeyAttribute)attribute;
                    if ((refKeyAttribute.ReferenceObject == parentName) && (refKeyAttribute.ReferenceAttribute == colName))
                    {
                        // Only the first matching property per key column is used.
                        childKeys.Add(childTable.Columns[childProperty.Name]);
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Evaluates if the passed list is null or empty.
        /// </summary>
        /// <param name="list">List to be evaluated.</param>
        /// <returns>True if the list is null or empty, False otherwise.</returns>
        public static bool IsNullOrEmpty(TDBindingList<T> list)
        {
            return list == null || list.Count == 0;
        }

        /// <summary>
        /// Implements the ForEach functionality of the BCL for the custom TDBindingList collection
        /// </summary>
        /// <param name="action">An Action<T> that can be passed in</param>
        public void ForEach(Action<T> action)
        {
            foreach (T value in Items)
            {
                action(value);
            }
        }

        /// <summary>
        /// Adds an array to the current dynamic list
        /// </summary>
        /// <param name="array">Array of type T</param>
        public void AddRange(T[] array)
        {
            if (array == null)
            {
                return;
            }
            foreach (T value in array)
            {
                Add(value);
            }
        }

        /// <summary>
        /// Adds a TDBindingList to the current dynamic list
        /// </summary>
        /// <param name="list">TDBindingList</param>
        public void AddRange(TDBindingList<T> list)
        {
            if (list == null)
            {
                return;
            }
            foreach (T value in list)
            {
                Add(value);
            }
        }

        /// <summary>
        /// Adds a List to the current dynamic list
        /// </summary>
        /// <param name="list">List Dynamic of Type T</param>
        public void AddRange(List<T> list)
        {
            if (list == null)
            {
                return;
            }
            foreach (T value in list)
            {
                Add(value);
            }
        }

        /// <summary>
        /// Finds all items from the current dynamic list that match the predicate
        /// </summary>
        /// <param name="match">Predicate<T></param>
        /// <returns>A TDBindingList<T></returns>
        public TDBindingList<T> FindAll(Predicate<T> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }
            TDBindingList<T> matchingList = new TDBindingList<T>();
            // The new list is already empty; ClearItems on it tracks nothing because there are no
            // items.
            matchingList.ClearItems();
            foreach (T value in Items)
            {
                if (match(value))
                {
                    matchingList.Add(value);
                }
            }
            return matchingList;
        }

        /// <summary>
        /// Finds a single item or rather the first item that matches the predicate
        /// </summary>
        /// <param name="match">Predicate<T></param>
        /// <returns>An item of Type T</returns>
        public T Find(Predicate<T> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }
            foreach (T value in Items)
            {
                if (match(value))
                {
                    return value;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Sorts the base list
        /// </summary>
        public void Sort()
        {
            // BindingList's inner list is a List<T> by default; the sort raises no ListChanged
            // event, so bound views must be refreshed by the caller.
            List<T> baseList = base.Items as List<T>;
            // Uses T's default comparer, which throws if T does not implement IComparable.
            baseList.Sort();
        }
        /// <summary>
        /// Sorts the base list by attribute
        /// </summary>
        /// <param name="attrName"></param>
        public void Sort(string attrName)
        {
            List<T> baseList = base.Items as List<T>;
            AttributeComparer<T> bc = new AttributeComparer<T>();
            bc.AddAttribute(attrName);
            baseList.Sort(bc);
        }
        /// <summary>
        /// Sorts the base list by means of a custom comparer
        /// </summary>
        /// <param name="comparer">IComparer of Type T</param>
        public void Sort(IComparer<T> comparer)
        {
            List<T> baseList = base.Items as List<T>;
            baseList.Sort(comparer);
        }

        /// <summary>
        /// Sorts the base list on the fly
        /// </summary>
        /// <param name="sortExpression">The property to be sorted</param>
        /// <param name="sortDirection">if the Order of Sorting is Asc or Desc</param>
        public void Sort(string sortExpression, string sortDirection)
        {
            AttributeComparer<T> bc = new AttributeComparer<T>();
            // Any value other than exactly "ASC", including "asc", sorts descending.
            bc.AddAttribute(sortExpression, (sortDirection == "ASC") ? CompareOrder.Ascending : CompareOrder.Descending);
            List<T> listOfType = base.Items as List<T>;
            listOfType.Sort(bc);
        }

        /// <summary>
        /// Sorts the base list by following a custom comparer
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <param name="comparer">IComparer of Type T</param>
        public void Sort(int index, int count, IComparer<T> comparer)
        {
            List<T> baseList = base.Items as List<T>;
            baseList.Sort(index, count, comparer);
        }
        #endregion

        #region Sort Methods
        /// <summary>
        /// Gets the property descriptors of a specified object
        /// </summary>
        /// <param name="typeOfObject">Type of the object</param>
        /// <returns>Resulting descriptor list</returns>
        private PropertyDescriptorCollection GetPropertyDescriptors(Type typeOfObject)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeOfObject);
            ArrayList pdl = new ArrayList();
            Hashtable hProps = new Hashtable();
            foreach (PropertyDescriptor pd in properties)
            {
                HiddenForDataBindingAttribute databindAttr = (HiddenForDataBindingAttribute)pd.Attributes[typeof(HiddenForDataBindingAttribute)];
                if ((databindAttr == null) || (!databindAttr.IsHidden))
                {
                    PropertyOrderAttribute orderAttribute = (PropertyOrderAttribute)pd.Attributes[typeof(PropertyOrderAttribute)];
                    if (orderAttribute != null)
                    {
                        // Order is 1-based. Keys must be unique, or Add throws on a duplicate;
                        // gaps are allowed.
                        hProps.Add(orderAttribute.Order - 1, pd);
                    }
                }
            }
            // For example, orders 1, 2 and 3 map to keys 0, 1 and 2; descriptors are taken in
            // ascending key order.
            ArrayList keys = new ArrayList(hProps.Keys);
            keys.Sort();
            foreach (object key in keys)
            {
                pdl.Add(hProps[key]);
            }
            return new PropertyDescriptorCollection((PropertyDescriptor[])pdl.ToArray(typeof(PropertyDescriptor)));
        }

        /// <summary>
        /// overridden SortPropertyCore
        /// </summary>
        protected override PropertyDescriptor SortPropertyCore
        {
            get { return sortPropertyValue; }
        }
        /// <summary>
        /// overridden SortDirectionCore
        /// </summary>
        protected override ListSortDirection SortDirectionCore
        {
            get { return sortDirectionValue; }
        }
        /// <summary>
        /// overridden IsSortedCore
        /// </summary>
        protected override bool IsSortedCore
        {
            get { return isSortedValue; }
        }
        /// <summary>
        /// overridden SupportSortingCore
        /// </summary>
        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        public void RemoveSort()
        {
            RemoveSortCore();
        }
        /// <summary>
        /// overridden ApplySortCore
        /// </summary>
        /// <param name="prop">PropertyDescriptor</param>
        /// <param name="direction">ListSortDirection enum either Asc or Desc</param>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            Type interfaceType;
            Type propType = prop.PropertyType;
            if ((propType.IsGenericType) && (propType.GetGenericTypeDefinition() == typeof(Nullable<>)))
            {
                propType = Nullable.GetUnderlyingType(propType);
            }
            // Only IComparable property types are sortable; otherwise the call is ignored and the
            // sort state stays unchanged.
            interfaceType = propType.GetInterface("IComparable");
            if (interfaceType != null)
            {
                sortPropertyValue = prop;
                sortDirectionValue = direction;
                AttributeComparer<T> bc = new AttributeComparer<T>();
                if (direction == ListSortDirection.Ascending)
                {
                    bc.AddAttribute(sortPropertyValue, CompareOrder.Ascending);
                }
                else
                {
                    bc.AddAttribute(sortPropertyValue, CompareOrder.Descending);
                }
                Sort(bc);
                isSortedValue = true;
                // A Reset event with index -1 tells bound controls to redraw everything after the
                // in-place sort.
                OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
            }
        }

        /// <summary>
        /// overridden SupportSearchingCore
        /// </summary>
        protected override bool SupportsSearchingCore
        {
            get { return true; }
        }
        /// <summary>
        /// overridden FindCore: the index of the first item whose property equals key, or -1
        /// </summary>
        protected override int FindCore(PropertyDescriptor prop, object key)
        {
            for (int i = 0; i < Count; i++)
            {
                if (Equals(prop.GetValue(base.Items[i]), key))
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// overridden RemovedSortCore
        /// </summary>
        protected override void RemoveSortCore()
        {
            // Only the flags are cleared; the items stay in their sorted order.
            isSortedValue = false;
            sortPropertyValue = null;
        }
        #endregion
    }

}
