using System.Reflection;

namespace TierDeveloper.Web.UI.WebControls {
    /// <summary>
    /// Represents an assembly item within a list.
    /// </summary>
    internal class AssemblyItem {
        #region Public Constructor
        /// <summary>
        /// Create a new instance of the AssemblyItem class.
        /// </summary>
        /// <param name="pAssembly">The assembly.</param>
        public AssemblyItem(
            System.Reflection.Assembly pAssembly) {
            // The assembly may be null here, but Name and ToString will then throw.
            mAssembly = pAssembly;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the assembly for this item.
        /// </summary>
        public System.Reflection.Assembly Assembly {
            get { return mAssembly; }
        }

        /// <summary>
        /// Gets the name of the assembly.
        /// </summary>
        public string Name {
            // This is the simple name, without version or culture.
            get { return mAssembly.GetName().Name; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Overloads the default of ToString to provide
        /// a meaningful value for listbox readability.
        /// </summary>
        /// <returns>The assembly name.</returns>
        public override string ToString() {
            return Name;
        }
        #endregion

        #region Private Members
        private System.Reflection.Assembly mAssembly;
        #endregion
    }
}
