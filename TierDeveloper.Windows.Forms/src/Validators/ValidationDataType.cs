// TierDeveloper
namespace TierDeveloper.Windows.Forms.Validators
{
	using System;
	using System.Windows.Forms;
	using TierDeveloper.Windows.Forms;

	/// <summary>
	/// Numeric kinds for validation: Integer is 0, Double is 1.
	/// </summary>
	public enum ValidationDataType
	{
		Integer,
		Double
	};
}
