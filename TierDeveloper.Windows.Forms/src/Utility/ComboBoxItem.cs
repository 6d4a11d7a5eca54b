namespace  TierDeveloper.Windows.Forms.Utility
{
	/// <summary>
	/// Summary description for ComboBoxItem.
	/// </summary>
	public class ComboBoxItem
	{
		/// <summary>
		/// Value and display text are kept in public fields; ToString returns the display text, so a bound
		/// list shows it without DisplayMember being set.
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

		public override string ToString()
		{
			return this._displayText;
		}
	}
}
