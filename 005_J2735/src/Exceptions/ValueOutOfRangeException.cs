/*
 * Is internal to this assembly and mirrors Exception's constructors. It adds one constructor that
 * builds a range message from two bounds.
 */
using System;
using System.Runtime.Serialization;

namespace J2735.Exceptions
{
    [Serializable]
    internal class ValueOutOfRangeException : Exception
    {
        public ValueOutOfRangeException() { }

        /// <summary>
        /// For min 0 and max 255 the message reads "Value must be in the range [0,255]."; each
        /// bound is formatted through its ToString.
        /// </summary>
        public ValueOutOfRangeException(object min, object max) : this($"Value must be in the range [{min},{max}].") { }

        public ValueOutOfRangeException(string message) : base(message)  { }

        public ValueOutOfRangeException(string message, Exception innerException) : base(message, innerException) { }

        protected ValueOutOfRangeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

}
