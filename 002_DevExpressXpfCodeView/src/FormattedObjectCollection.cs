/*
 * Keeps an ordered list of items, each wrapped in a descriptor that records its computed layout
 * position, and recomputes those positions lazily. Edits only lower a watermark that marks the
 * first stale descriptor. Reading a descriptor through GetValidDescriptor arranges every stale one
 * from the watermark up to it: the first through UpdateFromObject with the collection itself, and
 * each later one from its predecessor. Access locks on the descriptor list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace DevExpress.Xpf.CodeView {
	public abstract class FormattedObjectCollection<T, TD> : IFormattedObjectCollection<T, TD> where TD : IDescriptor<T> {
		#region Enumerator
		/// <summary>
		/// Walks the live descriptor list without locking or arranging, so it yields the items but
		/// leaves layout untouched.
		/// </summary>
		internal class Enumerator : IEnumerator<T> {
			IList<TD> descriptors;
			int index = -1;

			public Enumerator(IList<TD> descriptors) {
				this.descriptors = descriptors;
			}
			public T Current { get { return descriptors[index].Object; } }
			object System.Collections.IEnumerator.Current { get { return descriptors[index].Object; } }

			public void Dispose() {
				descriptors = null;
			}
			public bool MoveNext() {
				index++;
				return index < descriptors.Count;
			}
			public void Reset() {
				index = -1;
			}
		}
		#endregion
		#region Fields
		int spanStart = 0;
		internal ObservableCollection<TD> descriptors = new ObservableCollection<TD>();
		/// <summary>
		/// Index of the first descriptor whose layout is stale; every descriptor below it is
		/// arranged. It stays between 0 and Count, so an appended item lands at or after it and
		/// needs no Invalidate.
		/// </summary>
		internal int firstInvalidDescriptor = 0;
		/// <summary>
		/// Turned off while UpdateDescriptorsIfNeed writes back arranged descriptors, so those
		/// writes do not reach OnDescriptorsChanged as Replace events.
		/// </summary>
		bool raiseDescriptorsChanged = true;
		#endregion
		public FormattedObjectCollection(IEnumerable<T> list) {
			descriptors.CollectionChanged += Descriptors_CollectionChanged;
			foreach(var item in list) {
				Add(item);
			}
		}
		private void Descriptors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if(raiseDescriptorsChanged) {
				OnDescriptorsChanged(e);
			}
		}
		protected virtual void OnDescriptorsChanged(NotifyCollectionChangedEventArgs e) { }
		protected abstract TD CreateDescriptor(T value);

		public object SyncObject {
			get { return descriptors; }
		}
		/// <summary>
		/// Example: with the watermark at 2, a call for index 4 arranges descriptors 2, 3 and 4 in
		/// order, each from the one before it, and leaves the watermark at 5. A later call for
		/// index 3 then returns at once.
		/// </summary>
		void UpdateDescriptorsIfNeed(int index) {
			lock(SyncObject) {
				if(firstInvalidDescriptor > index) {
					return;
				}
				try {
					raiseDescriptorsChanged = false;
					for(int i = firstInvalidDescriptor; i <= index && i < descriptors.Count; ++i) {
						descriptors[i] = i - 1 < 0 ?
							(TD)descriptors[i].UpdateFromObject(this) :
							(TD)descriptors[i].ArrangeWith(descriptors[i - 1]);
						firstInvalidDescriptor++;
					}
				} finally {
					raiseDescriptorsChanged = true;
				}
			}
		}
		public T this[int index] {
			get {
				lock(SyncObject) {
					var res = GetValidDescriptor(index);
					return res.Object;
				}
			}
			set {
				lock(SyncObject) {
					descriptors[Invalidate(index)] = CreateDescriptor(value);
				}
			}
		}
		public int Count {
			get {
				lock(SyncObject) {
					return descriptors.Count;
				}
			}
		}
		public bool IsReadOnly {
			get { return false; }
		}
		public void Add(T item) {
			lock(SyncObject) {
				descriptors.Add(CreateDescriptor(item));
			}
		}
		public void Clear() {
			lock(SyncObject) {
				firstInvalidDescriptor = 0;
				descriptors.Clear();
			}
		}
		public bool Contains(T item) {
			lock(SyncObject) {
				var res = descriptors.FirstOrDefault(d => d.Object.Equals(item));
				return res != null && !object.ReferenceEquals(res.Object, null);
			}
		}
		public void CopyTo(T[] array, int arrayIndex) {
			for(int i = 0; i < Count; i++) {
				array[i + arrayIndex] = this[i];
			}
		}
		public IEnumerator<T> GetEnumerator() {
			return new Enumerator(descriptors);
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return new Enumerator(descriptors);
		}
		public int IndexOf(T item) {
			lock(SyncObject) {
				for(int i = 0; i < descriptors.Count; ++i) {
					if(descriptors[i].Object.Equals(item))
						return i;
				}
				return -1;
			}
		}
		public void Insert(int index, T item) {
			lock(SyncObject) {
				descriptors.Insert(Invalidate(index), CreateDescriptor(item));
			}
		}
		public bool Remove(T item) {
			lock(SyncObject) {
				var index = IndexOf(item);
				if(index < 0)
					return false;
				RemoveAt(index);
				return true;
			}
		}
		public void RemoveAt(int index) {
			lock(SyncObject) {
				Invalidate(index);
				descriptors.RemoveAt(index);
			}
		}

		#region ICodeInfoMapping Implementation
		public int SpanStart {
			get { return this.spanStart; }
			set {
				this.spanStart = value;
				// Descriptor 0 takes its start from SpanStart, so changing it makes the whole list
				// stale.
				Invalidate(0);
			}
		}
		public int Invalidate(int index) {
			lock(SyncObject) {
				// Only ever moves the watermark down. Returning the index lets callers write
				// Invalidate(i) inline as the position to edit.
				firstInvalidDescriptor = Math.Min(firstInvalidDescriptor, index);
				return index;
			}
		}
		#endregion ICodeInfoMapping Implementation

		public TD GetValidDescriptor(T obj) {
			lock(SyncObject) {
				var index = IndexOf(obj);
				return GetValidDescriptor(index);
			}
		}
		public TD GetValidDescriptor(int index) {
			lock(SyncObject) {
				this.UpdateDescriptorsIfNeed(index);
				return descriptors[index];
			}
		}
		public TD GetLastValidDescriptor() {
			return GetValidDescriptor(descriptors.Count - 1);
		}
		public IEnumerable<TD> ValidDescriptors() {
			return ValidDescriptors(0, Count - 1);
		}
		/// <summary>
		/// Each element is arranged only when the iterator reaches it. Arranging index i also
		/// arranges everything before it, so a front-to-back walk arranges each descriptor once.
		/// </summary>
		public IEnumerable<TD> ValidDescriptors(int start, int end) {
			for(int i = start; i <= end; i++)
				yield return GetValidDescriptor(i);
		}
		/// <summary>
		/// Binary search over arranged descriptors. The comparer returns 0 on a match, a negative
		/// value to search lower and a positive value to search higher. Once the range shrinks to a
		/// single index, that index is returned without calling the comparer. Example: for range
		/// 0..4, midpoint 2 compares positive, giving 3..4; midpoint 3 compares positive, leaving
		/// 4..4, so it returns 4.
		/// </summary>
		public int GetIndexFast(Func<TD, int> comparer, int start, int end) {
			lock(SyncObject) {
				if(start > end) return -1;
				while(true) {
					if(end < 0) return start;
					if(start >= Count) return end;
					if(start == end) return start;
					if(start > end) return -1;

					int midPoint = start + ((end - start) / 2);
					if(midPoint >= descriptors.Count)
						return -1;
					int cmpResult = comparer(GetValidDescriptor(midPoint));
					if(cmpResult == 0) return midPoint;
					if(cmpResult < 0)
						end = midPoint - 1;
					else
						start = midPoint + 1;
				}
			}
		}
		public int GetIndexFast(Func<TD, int> comparer) {
			return GetIndexFast(comparer, 0, Count - 1);
		}
	}
}
