namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// What a property looks like in the property grid; a method named by
    /// PropertyAttributesProviderAttribute changes it before PropertiesDeluxeTypeConverter shows
    /// the property.
    /// </summary>
    public class PropertyAttributes
    {
        private string _displayName;
        private string _category;
        private bool _isBrowsable = true;
        private int _order;

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public bool IsBrowsable
        {
            get { return _isBrowsable; }
            set { _isBrowsable = value; }
        }

        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }
    }
}
