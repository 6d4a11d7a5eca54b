namespace JalmeLia
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	/// <summary>
	/// This class is the base class for all data types 
	/// </summary>
	[ Serializable()]

	public class PersistentField
	{
		#region Fields
		// Maintains whether the value has been changed after initialization
		private bool _isDirty;

		// Maintains information on whether a field is required or not
		private bool _isRequired;

		// Maintains information on whether the field is readonly or not
		private bool _isReadOnly;

		// Maintains the name of the field
		private string _name;

		// Maintains the value of the field
		private object _value;

		// Maintains the type or the data type of the field
		protected EDataType _dataType;
		
		// Maintains whether the value is null or not
		private bool _isNull = true;
		
		#endregion

		#region Constructors
		/// <summary>
		/// Default Constructor
		/// </summary>
		public PersistentField()
		{
		}

		/// <summary>
		/// Constructor with every parameter available to be set
		/// </summary>
		/// <param name="name">The name of the field</param>
		/// <param name="isRequired">Tells whether the field cannot be null</param>
		/// <param name="isReadOnly">Tells whether the field can be changed or not</param>
		/// <param name="dataType">The type of field - int, string etc.</param>
		/// <param name="defaultVal">Sets the value to the default value once the field is constructed</param>
		public PersistentField(string name,bool isRequired, bool isReadOnly, EDataType dataType,object defaultVal)
		{
			// Fields built this way start clean; Dirty stays false until Value is assigned after
			// construction.
			_name = name;
			_isRequired = isRequired;
			_isReadOnly = isReadOnly;
			_dataType = dataType;
			// A null default leaves the field marked Null, so a Required field with no default
			// fails ValidateRequiredFields until it is given a value.
			if (defaultVal != null) 
			{
				_value = defaultVal;
				_isNull = false;
			}
		}
		
		/// <summary>
		/// Constructor where the default value is set to null - value will always be null at initialization
		/// </summary>
		/// <param name="name">Name of the field</param>
		/// <param name="isRequired">Tells whether the field cannot be null</param>
		/// <param name="isReadOnly">Tells whether the field can be changed or not</param>
		/// <param name="dataType">The type of field - int, string etc.</param>
		public PersistentField(string name,bool isRequired, bool isReadOnly, EDataType dataType):this(name,isRequired,isReadOnly,dataType,null) 
		{
		}

		#endregion

		#region Accessors
	
		/// <summary>
		/// Retrieves the name of the field
		/// </summary>
		public string Name 
		{
			get { return this._name;}
		}

		/// <summary>
		/// Determines if the field is a required field one or not
		/// </summary>
		public bool Required 
		{  
			get {return _isRequired;} 
		}
		
		/// <summary>
		/// Determines if the field is readonly or not. also used to retrieve or set when it is not necessary
		/// </summary>
		public bool ReadOnly 
		{
			get {return _isReadOnly;} 
			set {_isReadOnly = value;}
		}

		/// <summary>
		/// Determines whether the value is null or not.
		/// </summary>
		public bool Null 
		{
			// Setting Null to either true or false clears the value and goes through the Value
			// setter, which marks the field dirty and sets _isNull to true again, so the assigned
			// flag is overwritten.
			set{_isNull = value; Value = null;} 
			get{return _isNull;}
		}

		/// <summary>
		/// Determines whether the value has been changed or not.
		/// </summary>
		public bool Dirty 
		{
			get{return this._isDirty;} 
			set{_isDirty = value;}
		}
		
		/// <summary>
		/// Retrieves the type of the field
		/// </summary>
		public EDataType Type
		{
			get{return _dataType;} 
		}

		/// <summary>
		/// Retrieves the value stored in the field
		/// </summary>
		public virtual object Value
		{
			get { return this._value;
			}
			set 
			{	_value = value;
				// The null flag always follows the last value assigned, and any assignment, even
				// of the same value, marks the field dirty.
				if (value == null) 
				{
					_isNull = true;
				}
				else 
				{
					_isNull = false;
				}
				this.Dirty = true;
			}
		}
		
		#endregion
	}

	#region PersistentRangeField
	/// <summary>
	/// This is very similar in all respects to the persistent field object
	/// with the exception that the value is checked against a range
	/// </summary>
	[ Serializable()]

	public class PersistentRangeField:PersistentField
	{
		#region Fields
		/// <summary>
		/// Both bounds are optional; a null bound is not checked, and with both null any value is
		/// accepted.
		/// </summary>
		private object _minValue;
		private object _maxValue;
		
		#endregion

		#region Constructors
		/// <summary>
		/// Constructors without bounds give a field that accepts any value until setRange is
		/// called.
		/// </summary>
		public PersistentRangeField(string name, bool isRequired, bool isReadOnly,
			EDataType dataType, object defaultVal):base(name, isRequired, isReadOnly, dataType, defaultVal)
		{
		}

		public PersistentRangeField(string name, bool isRequired, bool isReadOnly,
			EDataType dataType):base(name, isRequired, isReadOnly, dataType, null)
		{
		}
		
		public PersistentRangeField()
		{
		}

		public PersistentRangeField(string name, bool isRequired, bool isReadOnly,
			EDataType dataType, object defaultVal, object minValue, object maxValue):base(name, isRequired, isReadOnly, dataType, defaultVal)
		{
			_minValue = minValue;
			_maxValue = maxValue;
		}

		public PersistentRangeField(string name, bool isRequired, bool isReadOnly,
			EDataType dataType, object minValue, object maxValue):base(name, isRequired, isReadOnly, dataType, null)
		{
			_minValue = minValue;
			_maxValue = maxValue;
		}
		#endregion

		#region Methods
		
		/// <summary>
		/// This sets the range of the field so the field can test the value 
		/// </summary>
		/// <param name="minValue">The minimum value that can be set</param>
		/// <param name="maxValue">the maximum value that can be set</param>
		public void setRange(object minValue, object maxValue) 
		{
			this._minValue = minValue;
			this._maxValue = maxValue;
		}

		/// <summary>
		/// Retrieves the miminum value that can be stored in the field.
		/// </summary>
		/// <returns></returns>
		public object getMinValue()
		{
			return _minValue;
		}

		/// <summary>
		/// Retrieves the maximum value that can be stored in the field.
		/// </summary>
		/// <returns></returns>
		public object getMaxValue()
		{
			return _maxValue;
		}
		#endregion

		#region Accesor
		
		/// <summary>
		/// Returns the value stored in the field.
		/// </summary>
		public override object Value
		{
			get	{	return base.Value; }
			set 
			{	//check the value before setting 
	
				bool isValid = false;

				// With neither bound set, validation is skipped entirely, so null values get
				// through as well.
				if ( this._maxValue == null && this._minValue == null) 
				{
					isValid = true;
				}
				else 
				{
					switch (this._dataType) 
					{
						// Small integers go through Convert, so any numeric or numeric string
						// value is accepted; a value outside the Int16 range throws an
						// OverflowException instead of failing validation.
						case EDataType.eSmallInt:
							// The minimum is tested first and a failure stops there, so isValid
							// keeps the result of the last check that ran.
							if (this._minValue != null) 
							{
								isValid = (System.Convert.ToInt16(value)>= System.Convert.ToInt16(this._minValue));
								if (!isValid) break;
							}
							if (this._maxValue != null) 
							{
								isValid = System.Convert.ToInt16(value)<= System.Convert.ToInt16(this._maxValue);
							}
							break;
						case EDataType.eInteger:
							if (this._minValue != null) 
							{
								// These direct unboxing casts need the value and the bounds to be
								// boxed Int32 exactly; a boxed long or a null value throws instead
								// of returning false.
								isValid = ((System.Int32)value >= (System.Int32)this._minValue);
								if (!isValid) break;
							}
							if (this._maxValue != null) 
							{
								isValid = ((System.Int32)value <= (System.Int32)this._maxValue);
							}
							break;
						case EDataType.eBigInt:
							if (this._minValue != null) 
							{
								isValid = ((System.Int64)value >= (System.Int64)this._minValue);
								if (!isValid) break;
							}
							if (this._maxValue != null) 
							{
								isValid = ((System.Int64)value <= (System.Int64)this._maxValue);
							}
							break;
						case EDataType.eTinyInt:
							if (this._minValue != null) 
							{
								isValid = ((System.Byte)value >= (System.Byte)this._minValue);
								if (!isValid) break;
							}
							if (this._maxValue != null) 
							{
								isValid = ((System.Byte)value <= (System.Byte)this._maxValue);
							}
							break;
						// For string types only _minValue is read, and it is used as a maximum
						// length. For example, with _minValue 10 a 10-character string passes and
						// an 11-character one is rejected. Null strings always pass.
						case EDataType.eChar:
						case EDataType.eVarChar:
						case EDataType.eVarWChar:
						case EDataType.eWChar:
							if (value != null && this._minValue != null) 
							{
								isValid = ((string)value).Length <= (System.Int32)this._minValue;
							}
							else 
							{
								isValid = true;
							}
							break;
						case EDataType.eDecimal:
							if (this._minValue != null) 
							{
								isValid = ((System.Decimal)value >= (System.Decimal)this._minValue);
								if (!isValid) break;
							}
							if (this._maxValue != null) 
							{
								isValid = ((System.Decimal)value <= (System.Decimal)this._maxValue);
							}
							break;
						// eDouble and eNumeric both unbox as Double, so the value and the bounds
						// must be boxed doubles.
						case EDataType.eDouble:
						case EDataType.eNumeric:
							if (this._minValue != null) 
							{
								isValid = ((System.Double)value >= (System.Double)this._minValue);
								if (!isValid) break;
							}
							if (this._maxValue != null) 
							{
								isValid = ((System.Double)value <= (System.Double)this._maxValue);
							}
							break;
						case EDataType.eDate:
						case EDataType.eDBDate:
						case EDataType.eDBTime:
						case EDataType.eDBTimeStamp:
							if (this._minValue != null) 
							{
								isValid = ((System.DateTime)value >= (System.DateTime)this._minValue);
								if (!isValid) break;
							}
							if (this._maxValue != null) 
							{
								isValid = ((System.DateTime)value <= (System.DateTime)this._maxValue);
							}
							break;
						// Any other data type is accepted without a range check even when bounds
						// are set.
						default:
							isValid = true; //no range checking done for the variable types
							break;
					}
				}
				if (isValid) 
				{
					base.Value = value;
				}
				else 
				{
					// A rejected value leaves the stored value and the dirty flag unchanged.
					throw new Exception("Value specified does not fall within the required range.");
				}
			}
		}
		#endregion
	}
	#endregion

	#region PersistentMembershipField
	/// <summary>
	/// This is very similar in all respects to the persistent field object
	/// with the exception that the value must be one of the member values
	/// </summary>
	[ Serializable()]

	public class PersistentMembershipField:PersistentField
	{
		#region Fields
		/// <summary>
		/// The default constructor leaves this list null, so Value and IsMember throw until
		/// setMembers is called.
		/// </summary>
		public System.Collections.ArrayList _values;
		
		#endregion

		#region Constructors
		/// <summary>
		/// The list starts empty, so every assignment to Value is rejected until members are added.
		/// </summary>
		public PersistentMembershipField(string name, bool isRequired, bool isReadOnly,
			EDataType dataType, object defaultVal):base(name, isRequired, isReadOnly, dataType, defaultVal)
		{
			_values = new System.Collections.ArrayList();
		}
		
		/// <summary>
		/// Default Constructor
		/// </summary>
		public PersistentMembershipField()
		{
		}

		public PersistentMembershipField(string name, bool isRequired, bool isReadOnly,
			EDataType dataType, System.Collections.ArrayList values, object defaultVal):base(name, isRequired, isReadOnly, dataType, defaultVal)
		{
			// The caller's list is stored by reference, so later changes to it change which values
			// are allowed.
			_values = values;
		}
		#endregion

		#region Methods
		
		/// <summary>
		/// This sets the values to the arraylist so a check can be made for the values that are valid for setting 
		/// </summary>
		/// <param name="values">The values that can be set</param>
		public void setMembers(ArrayList values) 
		{
			this._values = values;
		}

		/// <summary>
		/// Retrieves the values that can be stored in the field.
		/// </summary>
		/// <returns></returns>
		public ArrayList getMembers()
		{
			return this._values;
		}
		
		/// <summary>
		/// Determines if the value is a value that can be set in the field.
		/// </summary>
		/// <param name="objValue"></param>
		/// <returns></returns>
		public bool IsMember(object objValue) 
		{
			return this._values.Contains(objValue); 
		}

		#endregion

		#region Accesor
		
		/// <summary>
		/// Returns the value stored in the field.
		/// </summary>
		public override object Value
		{
			get	{	return base.Value; }
			set 
			{	//check the value before setting 
	
				// Contains uses Equals, so a boxed value of a different numeric type from the
				// members, such as a long against ints, is not treated as a member. Null is
				// accepted only if the list contains null.
				if (_values.Contains(value))
				{
					base.Value = value;
				}
				else 
				{
					throw new Exception("Value specified is not part of lookup values.");
				}
			}
		}
		#endregion
	}
	#endregion

}
