/*
 * Keeps an ordered collection of typed children in a SortedListCs and keeps each child's parent
 * link in step with membership. Every insertion path (Add, Insert, AddRange, the indexer setter,
 * SetChild and Add(HObjBase)) calls the base container's Add before it touches the list. Every
 * removal path (Remove, RemoveAt, Clear and the indexer setter) clears a child's parent only if
 * that parent is still this container. Children that arrive untyped are cast to TC, or rejected if
 * the cast fails.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using TalriTia;
using TalriTia.Collections;
using System.CodeDom.Compiler;

namespace TalriTia
{
	public abstract class HObj<TP, TC, TCKey>: HObjContainer<TP>, 
		IHObjChildren,	IEnumerable<TC>, ICollection, IList<TC>, IHObjDumpable
		where TP : HObjBase where TC : HObjBase, TCKey
	{
		/// <summary>
		/// Ordered child storage; TC doubles as the key, since TC derives from TCKey.
		/// </summary>
		protected SortedListCs<TC, TCKey> _Children;

		/// <summary>
		/// The same comparer handed to _Children at construction; exposed through GetComparer.
		/// </summary>
		protected IComparer<TCKey> _Comparer;

		protected override ICollection GetChildrenBase() { return _Children; }

		/// <summary>
		/// Ignores type and builds a TC by reflection, passing this container as the only
		/// constructor argument, so TC needs a matching public constructor.
		/// </summary>
		protected override HObjBase CreateObject(UInt16 type) { return (TC)Activator.CreateInstance(typeof(TC), new object[] { this }); }

		/// <summary>
		/// Goes through Add(HObjBase), so a child that is not a TC throws instead of returning
		/// false.
		/// </summary>
		protected override bool SetChild(HObjBase child) { Add(child); return true; }

		public bool IsSynchronized { get { return false; } }

		public object SyncRoot { get { return _Children; } }

		public bool IsReadOnly { get { return _Children.IsReadOnly; } }

		public int Count { get { return _Children.Count; } }

		public TC this[int index]
		{
			get { return _Children[index]; }
			set
			{
				// The replaced child is let go as Remove does, and the new one is added as Add does.
				if (_Children[index].GetParent() == this) _Children[index].SetParent(null);
				base.Add(value);
				_Children[index] = value;
			}
		}

		/// <summary>
		/// comparer may be null; the sort flag is passed unchanged to SortedListCs.
		/// </summary>
		public HObj(IComparer<TCKey> comparer, bool sort)
		{
			_Comparer = comparer;
			_Children = new SortedListCs<TC, TCKey>(comparer, sort);
		}

		public HObj() : this(null, false) { }

		public IComparer<TCKey> GetComparer() { return _Comparer; }

		public void Clear()
		{
			// Every child's parent pointing here is cleared, as Remove does.
			foreach (TC child in _Children) { if (child.GetParent() == this) child.SetParent(null); }
			_Children.Clear();
		}

		public IEnumerator<TC> GetEnumerator() { return _Children.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return _Children.GetEnumerator(); }

		public TC FindByKey(TCKey key, IComparer<TCKey> comparer)
		{
			// A null comparer is rejected here; the one-argument overload searches without an
			// explicit comparer.
			if (comparer == null) { throw new ArgumentException("comparer"); }
			TC ret = null;
			int item = _Children.IndexByKey(key, comparer);
			// A negative index means the key was not found, so the result stays null.
			if (item >= 0) { ret = _Children[item]; }
			return ret;
		}

		public TC FindByKey(TCKey key)
		{
			TC ret = null;
			int item = _Children.IndexByKey(key);
			if (item >= 0) { ret = _Children[item]; }
			return ret;
		}

		public TC FindByValue(TC value)
		{
			TC ret = null;
			// The lookup by value goes through IndexByValue; a value that is not found gives null.
			int item = _Children.IndexByValue(value);
			if (item >= 0) { ret = _Children[item]; }
			return ret;
		}

		public bool Contains(TC item) { return _Children.Contains(item); }

		public int IndexOf(TC item) { return _Children.IndexOf(item); }

		public void Insert(int index, TC item)
		{
			// Null items are silently skipped, as in Add.
			if (item != null)
			{
				// The base container's Add runs before the list insert, in the same order that Add
				// and the indexer use.
				base.Add(item);
				_Children.Insert(index, item);
			}
		}

		public void Add(TC item)
		{
			if (item != null)
			{
				base.Add(item);
				_Children.Add(item);
			}
		}

		public void AddRange(ICollection<TC> items)
		{
			// A null collection is ignored, and null elements are skipped by Add.
			if (items != null)
			{
				foreach (TC item in items) 
				{
					Add(item);
				}
			}
		}

		public void RemoveAt(int index)
		{
			// The child is read before removal, because it can no longer be reached by index
			// afterwards.
			TC item = this[index];
			
			if (item.GetParent() == this)
			{
				item.SetParent(null);
			}
			_Children.RemoveAt(index);
		}

		public bool Remove(TC item)
		{
			bool ret = _Children.Remove(item);
			// The parent is cleared only if the list held the item and the parent still points
			// here, so a child already moved elsewhere keeps its new parent.
			if (ret && item.GetParent() == this)
			{
				item.SetParent(null);
			}
			return ret;
		}

		public void Remove(ICollection<TC> items)
		{
			_Children.Remove(items);
			// Every passed child still pointing here loses its parent, whether or not the list
			// held it.
			foreach (TC child in items)
			{
				if (child.GetParent() == this)
				{
					child.SetParent(null);
				}
			}
		}

		public void CopyTo(TC[] array, int arrayIndex) { _Children.CopyTo(array, arrayIndex); }

		public void CopyTo(Array array, int index) { ((ICollection)_Children).CopyTo(array, index); }

		public override void Add(HObjBase child) 
		{ 
			// Null is ignored, as in Add(TC).
			if (child != null)
			{
				TC temp = child as TC;
				if (temp == null)
				{
					// A child that is not a TC raises a plain Exception naming its actual type and
					// TC.
					throw new Exception(string.Format("child is of {0} type. This container can only accept objects of type {1}", child.GetType().Name, typeof(TC).Name));
				}
				Add(temp); 
			}
		}
	}
}
