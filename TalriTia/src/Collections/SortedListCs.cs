using System;
using System.Collections;
using System.Collections.Generic;

namespace TalriTia.Collections
{
	/// <summary>
	/// A list that, with sort, keeps its items ordered by the comparer (each item is its own key);
	/// without sort it keeps insertion order.
	/// </summary>
	public class SortedListCs<TC, TCKey> : IList<TC>, ICollection where TC : TCKey
	{
		protected List<TC> _Items = new List<TC>();
		protected IComparer<TCKey> _Comparer;
		protected bool _Sort;

		public SortedListCs(IComparer<TCKey> comparer, bool sort)
		{
			_Comparer = comparer;
			_Sort = sort && comparer != null;
		}

		public TC this[int index] { get { return _Items[index]; } set { _Items[index] = value; } }

		public int Count { get { return _Items.Count; } }

		public bool IsReadOnly { get { return false; } }

		public bool IsSynchronized { get { return false; } }

		public object SyncRoot { get { return _Items; } }

		public void Clear() { _Items.Clear(); }

		public void Add(TC item)
		{
			if (_Sort)
			{
				// after the last item that is not greater, so equal items keep their order
				int lo = 0, hi = _Items.Count;
				while (lo < hi)
				{
					int mid = (lo + hi) / 2;
					if (_Comparer.Compare(_Items[mid], item) <= 0)
						lo = mid + 1;
					else
						hi = mid;
				}
				_Items.Insert(lo, item);
			}
			else
				_Items.Add(item);
		}

		public void Insert(int index, TC item)
		{
			if (_Sort)
				Add(item);
			else
				_Items.Insert(index, item);
		}

		public void RemoveAt(int index) { _Items.RemoveAt(index); }

		public bool Remove(TC item) { return _Items.Remove(item); }

		public void Remove(ICollection<TC> items)
		{
			foreach (TC item in items)
				_Items.Remove(item);
		}

		public bool Contains(TC item) { return _Items.Contains(item); }

		public int IndexOf(TC item) { return _Items.IndexOf(item); }

		public int IndexByValue(TC value) { return _Items.IndexOf(value); }

		public int IndexByKey(TCKey key) { return IndexByKey(key, _Comparer); }

		/// <summary>
		/// The index of an item equal to the key by the comparer (by Equals without one), else -1.
		/// </summary>
		public int IndexByKey(TCKey key, IComparer<TCKey> comparer)
		{
			if (comparer == null)
				return _Items.FindIndex(i => Equals(i, key));
			if (_Sort && comparer == _Comparer)
			{
				int lo = 0, hi = _Items.Count - 1;
				while (lo <= hi)
				{
					int mid = (lo + hi) / 2;
					int c = comparer.Compare(_Items[mid], key);
					if (c == 0)
						return mid;
					if (c < 0)
						lo = mid + 1;
					else
						hi = mid - 1;
				}
				return -1;
			}
			return _Items.FindIndex(i => comparer.Compare(i, key) == 0);
		}

		public void CopyTo(TC[] array, int arrayIndex) { _Items.CopyTo(array, arrayIndex); }

		void ICollection.CopyTo(Array array, int index) { ((ICollection)_Items).CopyTo(array, index); }

		public IEnumerator<TC> GetEnumerator() { return _Items.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return _Items.GetEnumerator(); }
	}
}
