/*
 * Exposes a node's X and Y offsets as readable and writable integers.
 */
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace J2735
{
    public interface INodeXYDelta
    {
        int X { get; set; }

        int Y { get; set; }
    }
}
