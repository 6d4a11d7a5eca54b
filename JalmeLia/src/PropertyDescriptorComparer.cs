using System;
using System.ComponentModel;
using System.Collections;
namespace JalmeLia
{
	/// <summary>
	/// Specifies the order of a property.
	/// </summary>
	/// <remarks>
	/// The attribute can only be applied to a property.
	/// </remarks>
	[AttributeUsage( AttributeTargets.Property )]
	public class PropertyOrderAttribute : Attribute
	{
		private int order;
 
		public PropertyOrderAttribute(int order)
		{
			this.order = order;
		}
 
		public int Order
		{
			get { return this.order; }
		}
	}
 
	/// <summary>
	/// Basically, this class provides direction as to how we can compare two PropertyDescriptor
	/// classes, using the order given by the PropertyOrderAttribute of their properties.
	/// </summary>
	public class PropertyDescriptorComparer : IComparer
	{
		/// <summary>
		/// Nulls are ordered after non-null descriptors. The x as PropertyDescriptor casts assume
		/// both arguments are descriptors; any other type leads to a NullReferenceException.
		/// </summary>
		public int Compare(Object x, Object y)
		{
			if(x == y)
			{
				return 0;
			}
			
			if(x == null)
			{
				return 1;
			}
			
			if(y == null)
			{
				return -1;
			}
 
			PropertyDescriptor pdx = x as PropertyDescriptor;
			PropertyDescriptor pdy = y as PropertyDescriptor;
 
			PropertyOrderAttribute poax = pdx.Attributes[typeof(PropertyOrderAttribute)] as PropertyOrderAttribute;
			PropertyOrderAttribute poay = pdy.Attributes[typeof(PropertyOrderAttribute)] as PropertyOrderAttribute;
 
			// If neither property has the attribute, both are null and compare as equal.
			// Properties without the attribute sort after those that have it.
			if(poax == poay)
			{
				return 0;
			}
			
			if(poax == null)
			{
				return 1;
			}
			
			if(poay == null)
			{
				return -1;
			}
 
			// Compare the order numbers, and return the result.
			return poax.Order.CompareTo(poay.Order);
		}
	}
}
