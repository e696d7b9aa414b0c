/*
 * Behaves exactly like Exception. The three public constructors pass their arguments to the base,
 * and the protected one rebuilds the instance from serialized data when it is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace J2735.Exceptions
{
    [Serializable]
    public class InvalidProjectException : Exception
    {
        public InvalidProjectException()
        {
        }

        public InvalidProjectException(string message)
            : base(message)
        {
        }

        public InvalidProjectException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InvalidProjectException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
