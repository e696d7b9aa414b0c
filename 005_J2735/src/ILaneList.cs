/*
 * Describes a lane list kept in a GenericLane backing array, with membership test, index lookup,
 * insertion at a position and removal.
 */
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace J2735
{
    public interface ILaneList
    {
        /// <summary>
        /// Backing array
        /// </summary>
        GenericLane[] BackArray { get; set; }

        bool Contains(GenericLane item);

        int Index(GenericLane item);

        void Insert(GenericLane item, int index);

        int Remove(GenericLane item);
    }
}
