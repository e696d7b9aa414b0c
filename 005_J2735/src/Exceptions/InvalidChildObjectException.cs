/*
 * Declares a serializable exception for an invalid child object, with the usual four Exception
 * constructors.
 */
using System;
using System.Runtime.Serialization;

namespace J2735.Exceptions
{
    [Serializable]
    public class InvalidChildObjectException : Exception
    {
        public InvalidChildObjectException()
        {
        }

        public InvalidChildObjectException(string message) : base(message)
        {
        }

        public InvalidChildObjectException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Used with the Serializable attribute so the runtime can rebuild the exception from
        /// SerializationInfo during deserialization.
        /// </summary>
        protected InvalidChildObjectException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
