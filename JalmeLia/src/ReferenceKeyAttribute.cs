namespace JalmeLia
{
	using System;
	/// <summary>
	/// This attribute class indicates whether the propery has a reference key in another table 
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple=true)]
	public class ReferenceKeyAttribute : System.Attribute
	{
		string _referenceObject;
		string _referenceAttribute;
		
		public ReferenceKeyAttribute(string referenceObject, string referenceAttribute)
		{
			_referenceObject	= referenceObject;
			_referenceAttribute = referenceAttribute;
		}

		public string ReferenceObject
		{
			get { return _referenceObject; }
		}

		public string ReferenceAttribute
		{
			get { return _referenceAttribute; }
		}
	} // end of class ReferenceKeyAttribute
}
