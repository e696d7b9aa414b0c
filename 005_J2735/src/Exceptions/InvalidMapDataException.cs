/*
 * Declares a serializable exception for invalid map data, with the usual four Exception
 * constructors.
 */
using System;
using System.Runtime.Serialization;

namespace J2735.Exceptions
{
    [Serializable]
    public class InvalidMapDataException : Exception
    {
        public InvalidMapDataException()
        {
        }

        public InvalidMapDataException(string message) : base(message)
        {
        }

        public InvalidMapDataException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Used with the Serializable attribute so the runtime can rebuild the exception from
        /// SerializationInfo during deserialization.
        /// </summary>
        protected InvalidMapDataException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
