/*
 * Exception for a lookup that finds no record, with an optional message and inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace JalmeLia
{
    [Serializable]
    public class RecordNotFoundException : System.Exception
    {
        // Constructors.
        public RecordNotFoundException() { }
        public RecordNotFoundException(string reason) : base(reason) { }
        public RecordNotFoundException
        (string reason, Exception inner) : base(reason, inner) { }
        /// <summary>
        /// Rebuilds the exception from serialized data, which [Serializable] needs.
        /// </summary>
        protected RecordNotFoundException
        (SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
