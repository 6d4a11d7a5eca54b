/*
 * Marks a property with an integer order, which Order returns unchanged; the attribute can be
 * applied only to properties.
 */
using System;

namespace TierDeveloper.Windows.Forms
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        private int order;
        public PropertyOrderAttribute(int order)
        {
            this.order = order;
        }
        public int Order
        {
            get
            {
                return this.order;
            }
        }
    }
}
