/*
 * Is internal, so it is visible only within this assembly. It forwards every constructor argument
 * to Exception, and the protected constructor rebuilds the exception from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace J2735.Exceptions
{
    [Serializable]
    internal class OccupiedTopologyIDException : Exception
    {

        public OccupiedTopologyIDException()
        {
        }

        public OccupiedTopologyIDException(string message) : base(message)
        {
        }

        public OccupiedTopologyIDException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected OccupiedTopologyIDException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
