/*
 * Adds no members to Exception. It offers the empty, message and message-with-inner-exception
 * constructors, plus a protected constructor that restores it from SerializationInfo during
 * deserialization, as the Serializable attribute needs.
 */
using System;
using System.Runtime.Serialization;

namespace J2735.Exceptions
{
    [Serializable]
    public class InvalidMapMessageException : Exception
    {
        public InvalidMapMessageException()
        {
        }

        public InvalidMapMessageException(string message)
            : base(message)
        {
        }

        public InvalidMapMessageException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InvalidMapMessageException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
