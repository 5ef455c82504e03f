using System;
using System.Collections.Generic;

namespace TalriTia.Collections
{
	/// <summary>
	/// Maps a key together with a reference object to a value. An entry is found by its key and a
	/// reference that Equals the given one, so equal keys with unequal references keep one entry each.
	/// </summary>
	public class KeyAndRefDictionary<TKey, TRef, TValue>
	{
		protected class Entry
		{
			public TRef Ref;
			public TValue Value;
		}

		protected Dictionary<TKey, List<Entry>> _Entries = new Dictionary<TKey, List<Entry>>();
		protected int _Count;

		public int Count { get { return _Count; } }

		protected Entry Find(TKey key, TRef r)
		{
			List<Entry> list;
			if (_Entries.TryGetValue(key, out list))
			{
				foreach (Entry e in list)
				{
					if (Equals(e.Ref, r))
						return e;
				}
			}
			return null;
		}

		public void Add(TKey key, TRef r, TValue value)
		{
			List<Entry> list;
			if (!_Entries.TryGetValue(key, out list))
			{
				list = new List<Entry>();
				_Entries.Add(key, list);
			}
			list.Add(new Entry { Ref = r, Value = value });
			_Count++;
		}

		public bool Get(TKey key, TRef r, out TRef existingRef, out TValue value)
		{
			Entry e = Find(key, r);
			existingRef = e == null ? default(TRef) : e.Ref;
			value = e == null ? default(TValue) : e.Value;
			return e != null;
		}

		public bool Contains(TKey key, TRef r) { return Find(key, r) != null; }

		/// <summary>
		/// Keeps the newer reference in the entry that the given one Equals.
		/// </summary>
		public void Set(TKey key, TRef r)
		{
			Entry e = Find(key, r);
			if (e != null)
				e.Ref = r;
		}

		public TValue GetTag(TKey key, TRef r)
		{
			Entry e = Find(key, r);
			return e == null ? default(TValue) : e.Value;
		}

		public void Clear()
		{
			_Entries.Clear();
			_Count = 0;
		}
	}
}
