using System;
using System.Collections.Generic;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// Collection of parameter descriptors.
    /// </summary>
    public class ParameterDescriptorCollection : List<ParameterDescriptor>
    {
        /// <summary>
        /// Null input is rejected before anything is added, so a half-filled collection is never
        /// left behind. Entries are added in array order, and duplicates and null entries are kept
        /// as given.
        /// </summary>
        public ParameterDescriptorCollection(ParameterDescriptor[] prms)
        {
            if (prms == null)
            {
                throw new ArgumentNullException("nodes");
            }
            foreach (ParameterDescriptor pr in prms)
            {
                this.Add(pr);
            }
        }


        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        public ParameterDescriptorCollection()
        {
        }

        /// <summary>
        /// Added all parameters from Array to this collection.
        /// </summary>
        /// <param name="prms"></param>
        public void AddRange(ParameterDescriptor[] prms)
        {
            // The same null rule as the array constructor applies here. Items are appended after
            // any existing entries rather than replacing them.
            if (prms == null)
            {
                throw new ArgumentNullException("nodes");
            }
            foreach (ParameterDescriptor pr in prms)
            {
                this.Add(pr);
            }
        }

    }
}
