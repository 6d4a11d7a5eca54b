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

        /// <summary>Returns the first descriptor whose ControlName is controlName, or null.</summary>
        public T Get(string controlName)
        {
            System.Reflection.PropertyInfo name = typeof(T).GetProperty("ControlName");
            if (name != null)
                foreach (T descriptor in this)
                    if ((string)name.GetValue(descriptor, null) == controlName)
                        return descriptor;
            return default(T);
        }

        /// <summary>Removes the first descriptor whose ControlName is controlName.</summary>
        public bool Remove(string controlName)
        {
            T descriptor = Get(controlName);
            return descriptor != null && Remove(descriptor);
        }
    }
}
