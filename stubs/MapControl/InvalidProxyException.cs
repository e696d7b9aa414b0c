// Stand-in for the XAML map control library (MapControl): the exception for a bad proxy setting, written from this repository's callers.
namespace MapControl.Exceptions
{
    using System;

    /// <summary>
    /// Thrown when a proxy address in the settings cannot be used.
    /// </summary>
    public class InvalidProxyException : Exception
    {
        public InvalidProxyException(string message) : base(message)
        {
        }
    }
}
