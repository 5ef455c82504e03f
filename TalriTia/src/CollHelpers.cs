/*
 * Static helpers that reorder, move, search, prune and compare lists in place. The two
 * CollMakeSameOrder overloads run the same algorithm, one for untyped lists and one for typed
 * lists. CollMoveItems clamps its shift through CollMoveItemsDelta before moving anything and
 * returns the shift it actually used. Search and removal take an IComparer over a key type that
 * the element type is constrained to, so elements are matched through that key type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TalriTia {
	/// <remarks>
	/// A handy set of static functions, useful for processing collections.
	/// </remarks>
	public static class CollHelpers {
		/// <summary>
		/// Make the order of the items in the collection the same as those
		/// in the given reference collection.
		/// </summary>
		/// <param name="list">
		/// Collection to reorder.
		/// </param>
		/// <param name="refList">
		/// A collection of items giving the reference ordering required.
		/// </param>
		/// <returns>
		/// True if the ordering changed, false otherwise.
		/// </returns>
		public static bool CollMakeSameOrder(IList list, IList refList) {
			bool result = false;

			// A list of one item or fewer, or an empty reference, cannot change order, so false is
			// returned and nothing is touched.
			if ((list != null) && (refList != null) && (list.Count > 1) && (refList.Count > 0)) {
				int i = 0, n = list.Count;

				// i is the next slot to fill. Each reference item found in list moves to slot i,
				// and the items between shift right by one, so unmatched items keep their relative
				// order behind the matched ones. E.g. list [c,a,b] with ref [a,b,c]: a moves to 0
				// giving [a,c,b], then b moves to 1 giving [a,b,c], and c is already at 2; the
				// result is true.
				foreach (object d in refList) {
					// Once every slot is placed, the rest of the reference cannot change anything.
					if (i >= n)
						break;

					int ti = list.IndexOf(d);

					if (ti >= 0) {
						if (ti != i) {
							object o = list[ti];

							list.RemoveAt(ti);
							list.Insert(i, o);
							result = true;
						}
						i++;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same algorithm as the untyped overload, matching through IList&lt;T&gt;.IndexOf.
		/// </summary>
		public static bool CollMakeSameOrder<T>(IList<T> list, IList<T> refList) {
			bool result = false;

			if ((list != null) && (refList != null) && (list.Count > 1) && (refList.Count > 0)) {
				int i = 0, n = list.Count;

				foreach (T d in refList) {
					if (i >= n)
						break;
					int ti = list.IndexOf(d);

					if (ti >= 0) {
						if (ti != i) {
							T o = list[ti];

							list.RemoveAt(ti);
							list.Insert(i, o);
							result = true;
						}
						i++;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Clamps delta so the block from minIndex to maxIndex stays within 0..collCount-1. E.g.
		/// with count 10 and block 2..7, delta -5 becomes -2 and delta +5 becomes +2 (10-7-1).
		/// </summary>
		public static int CollMoveItemsDelta(int collCount, int minIndex, int maxIndex, int delta) {
			int result = 0;

			if (delta < 0)
				result = -Math.Min(-delta, minIndex);
			else if (delta > 0)
				result = Math.Min(delta, Math.Max(0, collCount - maxIndex - 1));
			return result;
		}

		/// <summary>
		/// indexes must be ascending and inside the list, because the first and last entries are
		/// taken as the block's ends. Returns the shift applied, or 0 when nothing moved.
		/// </summary>
		public static int CollMoveItems<T>(IList<T> list, int[] indexes, int delta) {
			if ((list != null) && (indexes != null) && (indexes.Length > 0)) {
				int count = list.Count;
				int minIndex = indexes[0];
				int maxIndex = indexes[indexes.Length - 1];

				if (count > maxIndex) {
					delta = CollMoveItemsDelta(count, minIndex, maxIndex, delta);

					int n = indexes.Length;

					// When shifting down, items are taken lowest index first, and when shifting
					// up, highest first. Each move then only shifts items already handled, so the
					// remaining indexes stay valid and the gaps between selected items are kept.
					if (delta < 0) {
						for (int i = 0; i < n; i++) {
							int ti = indexes[i];
							T o = list[ti];

							list.RemoveAt(ti);
							list.Insert(ti + delta, o);
						}
					}
					else if (delta > 0) {
						for (int i = n - 1; i >= 0; --i) {
							int ti = indexes[i];
							T o = list[ti];

							list.RemoveAt(ti);
							list.Insert(ti + delta, o);
						}
					}
				}
				else {
					delta = 0;
				}
			}
			else {
				delta = 0;
			}
			return delta;
		}

		/// <summary>
		/// Linear scan returning the position of the first element the comparer ranks equal to key,
		/// or -1 for a null collection or no match.
		/// </summary>
		public static int CollFind<T,TKey>(ICollection<T> coll, TKey key, IComparer<TKey> comparer) where T : TKey {
			int result = -1;

			if (coll != null) {
				int i = 0;

				foreach(T e in coll) {
					if (comparer.Compare(e, key) == 0) {
						result = i;
						break;
					}
					i++;
				}
			}
			return result;
		}

		public static void CollRemoveItems<T,TRef,TKey>(IList<T> list, ICollection<TRef> coll, IComparer<TKey> comparer) where T : TRef, TKey {
			if ((list != null) && (coll != null)) {
				if (comparer == null)
					throw new ArgumentException("comparer");

				// Walks backwards so RemoveAt never shifts items still to be visited. Each coll
				// item is cast to T, which throws if it is not one. A match by reference or by
				// comparer removes the list item once.
				for(int i = list.Count - 1; i >= 0; i--) {
					T e1 = list[i];

					foreach(TRef r in coll) {
						T e2 = (T)r;

						if (Object.ReferenceEquals(e1, e2) || (comparer.Compare(e1, e2) == 0)) {
							list.RemoveAt(i);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Helpers.CompareNulls is consulted first; only when it returns true are the counts and
		/// then the elements compared pairwise with Equals, in enumeration order. Otherwise r, as
		/// that call left it, decides the result: true only when r is 0.
		/// </summary>
		public static bool Equal<T>(ICollection<T> c1, ICollection<T> c2) {
			int r = 0;

			if (Helpers.CompareNulls(c1, c2, ref r)) {
				if (c1.Count == c2.Count) {
					IEnumerator<T> e1 = c1.GetEnumerator(), e2 = c2.GetEnumerator();

					while(e1.MoveNext() && e2.MoveNext()) {
						if (!e1.Current.Equals(e2.Current)) {
							r = 1;
							break;
						}
					}
				}
				else {
					r = 1;
				}
			}
			return (r == 0);
		}
	}
}
