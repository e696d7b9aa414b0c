using System;
using System.Linq;

namespace J2735
{
    /// <summary>
    /// Topo Object Holding Child Objects (only Lanes...)
    /// </summary>
    public interface ICompoundTopoObject : ITopologyObject
    {

        /// <summary>
        /// Adds the Child to the LaneList inside at a given index
        /// </summary>
        /// <param name="childObject">From type Lane expected</param>
        /// <param name="index">The position where the element should be placed (starting from 0)</param>
        void AddChild(ITopologyObject childObject, int index = -1);

        /// <summary>
        /// Checks if the given child could be inserted into the collection with the given index.
        /// </summary>
        /// <param name="childObject">From type ITopologyObject expected</param>
        /// <param name="index">The position where the element should be placed (starting from 0)</param>
        /// <returns>true if valid, false otherwise</returns>
        bool CanAddChild(ITopologyObject childObject, int index);

        /// <summary>
        /// Removes a lane
        /// </summary>
        /// <param name="childObject">Lane</param>
        void RemoveChild(ITopologyObject childObject);

        /// <summary>
        /// Returns the index of the childObject in the LaneList
        /// </summary>
        /// <param name="childObject">Lane</param>
        /// <returns>The index of the child if found, -1 otherwise</returns>
        int ChildIndex(ITopologyObject childObject);
    }
}
