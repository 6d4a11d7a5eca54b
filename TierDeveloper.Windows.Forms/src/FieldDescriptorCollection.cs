/*
 * Holds a list of FieldDescriptor objects that can be looked up or removed by field name. Matching
 * uses ordinal string equality, and only the first match counts, so duplicate names are never
 * reached.
 */
using System.Collections.Generic;

namespace TierDeveloper.Windows.Forms
{
    public class FieldDescriptorCollection : List<FieldDescriptor>
    {
        public FieldDescriptor Get(string pField)
        {
            foreach (FieldDescriptor desc in this)
            {
                if (desc.Field == pField)
                {
                    return desc;
                }
            }
            return null;
        }

        /// <summary>
        /// Returning straight after base.Remove ends the loop before it can continue over the list
        /// it just changed.
        /// </summary>
        public bool Remove(string pField)
        {
            foreach (FieldDescriptor desc in this)
            {
                if (desc.Field == pField)
                {
                    return base.Remove(desc);
                }
            }
            return false;

        }
    }
}
