using System.Collections.Generic;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// List of descriptors (fields, commands, parameters) held by the form managers and command
    /// descriptors of both UI parts; the designer serializes it by content.
    /// </summary>
    public class DescritporCollection<T> : List<T>
    {
        public DescritporCollection()
        {
        }

        public DescritporCollection(IEnumerable<T> items)
            : base(items)
        {
        }
    }
}
