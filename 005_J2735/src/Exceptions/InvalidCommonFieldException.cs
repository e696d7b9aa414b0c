/*
 * Declares an exception whose single constructor passes a message to Exception.
 */
using System;

namespace J2735.Exceptions
{
    public class InvalidCommonFieldException : Exception
    {
        public InvalidCommonFieldException (string message) : base(message) { }
    }
}
