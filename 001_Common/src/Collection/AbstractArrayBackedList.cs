/*
 * List operations over an array that a subclass exposes through BackArray. Insert and Remove build
 * a resized array and store it back through the setter; items are matched by reference. Insert
 * ignores null items and Index never finds them.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Common.Collection
{
    public abstract class AbstractArrayBackedList<T> where T : class
    {
        [XmlIgnore]
        public abstract T[] BackArray { get; set; }

        public virtual void Insert(T item, int index)
        {
            if (item == null) return;
            T[] arr = BackArray;
            Array.Resize(ref arr, arr.Length + 1);
            // A negative index appends. Example: [a,b,c] with Insert(x,1) grows to four slots,
            // shifts c and then b up one, and puts x at 1, giving [a,x,b,c].
            int insIndex = index < 0 ? arr.Length - 1 : index;
            for (int i = arr.Length - 1; i > insIndex; i--)
            {
                arr[i] = arr[i - 1];
            }
            arr[insIndex] = item;

            BackArray = arr;
        }

        public virtual int Remove(T item)
        {
            T[] arr = BackArray;
            //shift front by one
            //store index of item
            int idx = -1;
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == item)
                {
                    idx = i;
                    // The match is moved to the last slot so the resize below drops it. Example:
                    // removing b from [a,b,c] gives [a,c,b], then [a,c], and returns 1; no match
                    // returns -1 and keeps the array.
                    if (i < arr.Length - 1)
                    {
                        for (int k = i; k < arr.Length - 1; k++)
                        {
                            arr[k] = arr[k + 1];
                        }
                        arr[arr.Length - 1] = item;
                    }

                    break;
                }
            }

            if (idx >= 0 && arr[arr.Length - 1] == item)
            {
                Array.Resize(ref arr, arr.Length - 1);

                BackArray = arr;
            }

            return idx;
        }

        public virtual bool Contains(T item)
        {
            return Index(item) >= 0;
        }

        public virtual int Index(T item)
        {
            if (item == null || BackArray == null) return -1;
            for (int i = 0; i < BackArray.Length; i++)
                if (BackArray[i] == item) return i;
            return -1;
        }
    }
}
