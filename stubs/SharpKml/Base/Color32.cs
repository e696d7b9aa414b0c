// Stand-in for SharpKml (SharpKml.Core): a KML colour, written from this repository's callers.
using System.Globalization;

namespace SharpKml.Base
{
    /// <summary>
    /// A 32-bit colour in KML's byte order aabbggrr: alpha first, red last.
    /// </summary>
    public struct Color32
    {
        private readonly uint abgr;

        private Color32(uint abgr)
        {
            this.abgr = abgr;
        }

        /// <summary>
        /// Reads an aabbggrr hex string such as "ff0000ff" (opaque red). A string that is not hex
        /// throws FormatException.
        /// </summary>
        public static Color32 Parse(string value)
        {
            return new Color32(uint.Parse(value.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The aabbggrr hex form that KML writes, in lower case.
        /// </summary>
        public override string ToString()
        {
            return abgr.ToString("x8", CultureInfo.InvariantCulture);
        }
    }
}
