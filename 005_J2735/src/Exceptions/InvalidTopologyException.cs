/*
 * Carries nothing beyond Exception. Its constructors forward the message and inner exception to
 * the base, and the protected one supports deserialization from SerializationInfo and
 * StreamingContext.
 */
using System;
using System.Runtime.Serialization;

namespace J2735.Exceptions
{
    [Serializable]
    public class InvalidTopologyException : Exception
    {
        public InvalidTopologyException()
        {
        }

        public InvalidTopologyException(string message)
            : base(message)
        {
        }

        public InvalidTopologyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InvalidTopologyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
