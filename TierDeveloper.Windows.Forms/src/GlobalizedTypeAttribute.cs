namespace TierDeveloper.Windows.Forms
{
    using System;

    /// <summary>
    /// Applied to forms/components allowing dynamic lookups when localizing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class GlobalizedTypeAttribute : Attribute
    {
        /// <summary>
        /// Base name of the resources used when this type's text is looked up during localization.
        /// </summary>
        private string baseName;

        public string BaseName
        {
            get { return baseName; }
            set { baseName = value; }
        }
    }
}
