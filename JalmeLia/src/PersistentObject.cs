/*
 * Base for business objects whose values live in a table of named PersistentField entries.
 * Subclasses register fields through AddField, keyed by field name, so a later field with the same
 * name replaces the earlier one. The indexer reads fields back and gives null for an unknown name.
 * Dirty and ValidateRequiredFields walk every field, and IsNew tells Collection whether a removed
 * object is recorded as deleted.
 */
namespace JalmeLia
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Runtime.Serialization;
	/// <summary>
	/// Summary description for PersistentObject.
	/// </summary>
	[Serializable()]
	public abstract class PersistentObject:MarshalByRefObject
	{
		//To remove all exceptions with serialization
		[OnDeserializing]
		public void OnDeserializing(StreamingContext ctx)
		{
			// The constructor does not run during deserialization, so an empty table is created
			// here; a serialized table then replaces it.
			if (_fields == null)
			{
				_fields = new Hashtable();
			}
		}
		#region Field

		//collection of persistent fields in the object
		Hashtable _fields;
		bool _isNew = true;
		#endregion

		#region Constructors

		public PersistentObject()
		{
			_fields = new Hashtable();
		}

		#endregion

		#region Accessors
		[HiddenForDataBinding(true)]
		public bool IsNew 
		{ 
			get {return this._isNew;}
			set {this._isNew = value;}
		}
		

		[HiddenForDataBinding(true)]
		public bool Dirty 
		{
			//go thru' and loop through all the fields checking their values 
			//and sees if anything has been changed or not
			get 
			{
				bool returnVal = false;
				PersistentField field = null;
				IDictionaryEnumerator e = _fields.GetEnumerator();
				// Stops at the first dirty field; an object with no fields reports false.
				while(e.MoveNext())
				{
					field = (PersistentField)e.Entry.Value;
					if (field.Dirty) 
					{
						returnVal = true;
						break;
					}
				}
				return returnVal ;
			}
			set 
			{
				PersistentField field = null;
				IDictionaryEnumerator e = _fields.GetEnumerator();
				// Assigning false clears every field's flag, so the getter then returns false.
				while(e.MoveNext())
				{
					field = (PersistentField)e.Entry.Value;
					field.Dirty = value;
				}
				
			}
		}

		#endregion

		#region Indexers
		public PersistentField this[string szName]
		{
			get
			{
				return (PersistentField)_fields[szName];
			}
			set
			{
			}
		}
		#endregion

		#region Private Accessors
		private Hashtable Fields
		{
			get
			{
				return _fields;
			}
		}

		#endregion
		#region Methods
		protected void AddField(PersistentField value)
		{
			_fields[value.Name] = value;
		}
		
		protected void RemoveField(string name)
		{
			this._fields.Remove(name);
		}

		public virtual void ValidateRequiredFields() 
		{
			string returnMsg = "";
			bool passValidation = true;
			PersistentField field = null;
			IDictionaryEnumerator e = _fields.GetEnumerator();
			while(e.MoveNext())
			{
				field = (PersistentField)e.Entry.Value;
				// Read-only fields are skipped. Messages for all null required fields are joined
				// into one exception, so two missing fields give two sentences in its text.
				if (!field.ReadOnly && field.Required) 
				{
					if (field.Null) 
					{ 
						returnMsg += "Required Field " + field.Name + " is NULL. "; 
						passValidation = false;
					}
				}
			}
			if (!passValidation) 
			{
				throw new System.Exception(returnMsg);
			}
		}
		#endregion

	}
}
