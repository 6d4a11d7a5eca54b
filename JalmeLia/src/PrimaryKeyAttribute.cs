namespace JalmeLia
{
	using System;
	/// <summary>
	/// This attribute indicates whether the property is a primary key or not
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class PrimaryKeyAttribute : Attribute
	{
		//Predefined instance of class to represent No
		public static readonly PrimaryKeyAttribute No = new PrimaryKeyAttribute(false);
		//Predefined instance of class to represent Yes
		public static readonly PrimaryKeyAttribute Yes = new PrimaryKeyAttribute(true);
		// The default is No
		public static readonly PrimaryKeyAttribute Default = No;
		
		//Store whether the property is a primary key
		private bool isPrimaryKey;

		//Constructor
		public PrimaryKeyAttribute(bool isPrimaryKey) { this.isPrimaryKey = isPrimaryKey; }

		/// <summary>
		/// Determines if the sent attribute matches the current attributes
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public override bool Equals(object value)
		{
			// Two attributes are equal when their flags match. GetHashCode does not follow this
			// equality, so equal instances may hash differently.
			return ((this == value) || ((value is PrimaryKeyAttribute) && (((PrimaryKeyAttribute)value).IsPrimaryKey == this.IsPrimaryKey)));
		}

		/// <summary>
		/// Returns the hascode of the base class 
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Determines if the property has the defult value as specified
		/// </summary>
		/// <returns></returns>
		public override bool IsDefaultAttribute()
		{
			// An attribute meaning "not a primary key" is treated as the default, which lets
			// attribute filtering treat it as if it were absent.
			return (IsPrimaryKey == Default.IsPrimaryKey);
		}

		public bool IsPrimaryKey 
		{ 
			get { return isPrimaryKey; }
		}
	}

}
