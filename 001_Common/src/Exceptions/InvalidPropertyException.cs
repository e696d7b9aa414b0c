/*
 * Exception type with the usual constructors; the protected SerializationInfo constructor lets the
 * [Serializable] exception be rebuilt when deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace Common.Exceptions
{
    [Serializable]
    public class InvalidPropertyException : Exception
    {
        public InvalidPropertyException() : base() { }
        public InvalidPropertyException(string message) : base(message) { }
        public InvalidPropertyException(string message, Exception innerException) : base(message, innerException) { }
        protected InvalidPropertyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
