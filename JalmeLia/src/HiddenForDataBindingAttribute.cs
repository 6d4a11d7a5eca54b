namespace JalmeLia
{
	using System;
	/// <summary>
	/// This attribute indicates whether the property is hidden for data binding or not
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class HiddenForDataBindingAttribute:System.Attribute
	{		
		bool _isHidden;
		/// <summary>
		/// Without an argument the attribute means not hidden, so it has to be written as
		/// HiddenForDataBinding(true) to hide a property.
		/// </summary>
		public HiddenForDataBindingAttribute()
		{
			_isHidden = false;
		}
		public HiddenForDataBindingAttribute(bool isHidden)
		{
			_isHidden = isHidden;
		}
		public bool IsHidden
		{
			get
			{ 
				return this._isHidden;
			}
		}

	}//End of Class HiddenForDataBindingAttribute
}
