/*
 * Declares seven exception types, each a direct subclass of Exception with the usual four
 * constructors: no arguments, a message, a message plus an inner exception, and the protected
 * serialization constructor. None adds fields or behavior, so they differ only by type, which lets
 * a caller catch one case without catching the others. The classes have no access modifier, so
 * they are internal to this assembly.
 */
using System;
using System.Runtime.Serialization;

namespace IntersectionEditor.Exceptions
{
    /// <summary>
    /// Serializable together with the protected constructor below, so the exception can be
    /// serialized and rebuilt; a subclass that added fields would also have to write them in
    /// GetObjectData.
    /// </summary>
    [Serializable]
    class InvalidGraphicException : Exception
    {
        public InvalidGraphicException()
        {
        }

        /// <summary>
        /// Passes the text to Exception, where it becomes the Message property.
        /// </summary>
        public InvalidGraphicException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException, so its stack trace survives when it is
        /// rethrown under this type.
        /// </summary>
        public InvalidGraphicException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Called by the serializer when rebuilding the exception; it restores only what the
        /// Exception base class stored.
        /// </summary>
        protected InvalidGraphicException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Same pattern as the type above; all seven classes repeat it unchanged, so a change to one
    /// constructor shape should be made to each of them.
    /// </summary>
    [Serializable]
    class UninitializedTopologyException : Exception
    {
        public UninitializedTopologyException()
        {
        }

        public UninitializedTopologyException(string message) : base(message)
        {
        }

        public UninitializedTopologyException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UninitializedTopologyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    class InvalidViewModelException : Exception
    {
        public InvalidViewModelException()
        {
        }

        public InvalidViewModelException(string message) : base(message)
        {
        }

        public InvalidViewModelException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected InvalidViewModelException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    class UnsupportedControlledFigureException : Exception
    {
        public UnsupportedControlledFigureException()
        {
        }

        public UnsupportedControlledFigureException(string message) : base(message)
        {
        }

        public UnsupportedControlledFigureException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UnsupportedControlledFigureException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }


    [Serializable]
    class IncompleteInitializationException : Exception
    {
        public IncompleteInitializationException()
        {
        }

        public IncompleteInitializationException(string message) : base(message)
        {
        }

        public IncompleteInitializationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected IncompleteInitializationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    class InvalidLengthValueException : Exception
    {
        public InvalidLengthValueException()
        {
        }

        public InvalidLengthValueException(string message) : base(message)
        {
        }

        public InvalidLengthValueException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected InvalidLengthValueException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    class InvalidMidNodeException : Exception
    {
        public InvalidMidNodeException()
        {
        }

        public InvalidMidNodeException(string message) : base(message)
        {
        }

        public InvalidMidNodeException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected InvalidMidNodeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
