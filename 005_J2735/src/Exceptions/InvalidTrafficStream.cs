/*
 * Adds no behaviour to Exception and is internal, so only code in this assembly can throw or catch
 * it by type. The protected constructor restores it during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace J2735.Exceptions
{
    [Serializable]
    internal class InvalidTrafficStream : Exception
    {

        public InvalidTrafficStream()
        {
        }

        public InvalidTrafficStream(string message)
            : base(message)
        {
        }

        public InvalidTrafficStream(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InvalidTrafficStream(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
