namespace  TierDeveloper.Windows.Forms.Utility
{
	/// <summary>
	/// Summary description for ComboBoxItem.
	/// </summary>
	public class ComboBoxItem
	{
		/// <summary>
		/// Value and display text are kept in public fields with no ToString override, so a bound
		/// list shows the type name unless DisplayMember is set.
		/// </summary>
		public  object _value;
		public  string _displayText;

		public void New(object newValue, string newDisplayText)
		{
			this._value = newValue;
			this._displayText = newDisplayText;
		}

		public ComboBoxItem()
		{

		}
	}
}
