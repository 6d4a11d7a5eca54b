	/*
	 * Keeps a list of persistent objects and remembers which ones leave it. Removing an item
	 * through Remove, through the base list's removal hook or through Clear records it as deleted
	 * if its IsNew is false. Add with its flag set records the item as added. Load fills an
	 * object's properties from a data row, matching them by column name.
	 */
	using System;
	using System.Collections;
	using System.Data;
	using System.Reflection;
	namespace JalmeLia
	{
		/// <summary>
		/// Summary description for Collection.
		/// </summary>
		[Serializable]
		public class Collection:CollectionBase  
		{
		#region Fields
		private ArrayList _deletedItems;
		private ArrayList _addedItems;
		#endregion

		#region Constructors
		public Collection()
		{
			_deletedItems = new ArrayList();
			_addedItems = new ArrayList();
		}
		#endregion

		#region Methods

		public int IndexOf(object value) 
		{
			return List.IndexOf(value);
		}

		public bool Contains(object value) 
		{	return List.Contains(value);
		}
		#endregion
		#region Accessors
		
		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		public ArrayList MarkedDeletedItems 
		{	get 
			{	if (this._deletedItems == null)
				{	this._deletedItems = new ArrayList();
				}
				return this._deletedItems;
			}
		}

		public ArrayList MarkedAddedItems 
		{	get 
			{	if (this._addedItems == null)
				{	this._addedItems = new ArrayList();
				}
				return this._addedItems;
			}
		}
		/// <summary>
		/// Builds a new copy on each call, so changing the result leaves the collection unchanged.
		/// </summary>
		public ArrayList Items 
		{
			get 
			{	ArrayList Items = new ArrayList();
				for(int i = 0; i < List.Count; i++)
				{
					Items.Add(List[i]);
				}
				return Items;
			}
		}

		#endregion

		#region Overridden Methods
		public void Add(object value) {	List.Add(value);}
		
		public void Add(object value, bool bMarkAsAdded) {	List.Add(value); if (bMarkAsAdded) { _addedItems.Add(value); } }
		
		
		public void Remove(object value) 
		{   bool wasInList = InnerList.Contains(value);
			InnerList.Remove(value);
			if (wasInList && !((PersistentObject)value).IsNew)
			{   _deletedItems.Add(value);
			}
		}

		protected override void OnRemove(int index, object value)
		{
			if (!((PersistentObject)value).IsNew)
			{
				_deletedItems.Add(value);
			}
			base.OnRemove (index,value);
		}

		/// <summary>
		/// Clear bypasses OnRemove, so the stored items are remembered as deleted here.
		/// </summary>
		protected override void OnClear()
		{
			foreach (object value in InnerList)
			{
				if (!((PersistentObject)value).IsNew)
				{
					_deletedItems.Add(value);
				}
			}
			base.OnClear();
		}
		#endregion

		#region Methods
		protected void Load(DataColumnCollection dcColl, DataRow dRow, object obj) 
		{	Type t = obj.GetType();
			// Each column name is used as a property name on obj. A column with no matching
			// settable property, or a value of the wrong type, throws and is skipped, so the
			// remaining columns are still loaded.
			for (int i=0; i <= dcColl.Count-1 ; i++) 
			{
				try 
				{
					t.InvokeMember( dcColl[i].ColumnName, BindingFlags.SetProperty
						,null, obj, new object[]{ dRow[dcColl[i].ColumnName] });     
				}
				catch (Exception ex)
				{
					ex.ToString();
				}

			}
		}
		#endregion

        #region IComparer Methods

        public void Sort()
        {
            // Sorting InnerList leaves the deleted and added lists unchanged.
            InnerList.Sort();
        }

        public void Sort(IComparer comparer)
        {
            InnerList.Sort(comparer);
        }

        public void Sort(int index, int count, IComparer comparer)
        {
            InnerList.Sort(index, count, comparer);
        }

        #endregion
		}//end of class Collection : CollectionBase
	}
