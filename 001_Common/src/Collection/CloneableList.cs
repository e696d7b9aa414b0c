/*
 * List whose Clone builds a new CloneableList holding each element's own Clone() result cast back
 * to T, in the same order.
 */
using System;
using System.Collections.Generic;

namespace Common.Collection
{
    public class CloneableList<T> : List<T>, ICloneable where T : ICloneable
    {
        public object Clone()
        {
            CloneableList<T> clone = new CloneableList<T>();
            foreach(T item in this)
            {
                clone.Add((T)item.Clone());
            }
            return clone;
        }
    }
}
