/*
 * Keeps added objects in one list per exact runtime type, in the order they were added. AddObject
 * and RemoveObject key on each object's GetType(), while GetObject<T> looks up typeof(T), so reads
 * match only objects whose type is exactly T. Null objects are ignored on add and remove.
 */
using System;
using System.Collections.Generic;


namespace TalriTia.Collections
{
	/// <summary>
	/// Groups objects by their exact runtime type, so an object is found only by its own type, not
	/// by a base type or interface.
	/// </summary>
	public class ObjectByTypeCollection
	{
		protected class ObjectList : List<object> { }
		protected class ObjectDictionary : Dictionary<Type, ObjectList> { }


		protected ObjectDictionary _Dict = new ObjectDictionary();


		/// <summary>
		/// A null array adds nothing, and null items within it are skipped by AddObject.
		/// </summary>
		public ObjectByTypeCollection(params object[] objects)
		{
			if (objects != null)
				foreach (object o in objects)
					AddObject(o);
		}

		public void AddObject(object o)
		{
			if (o != null)
			{
				ObjectList objects;
				Type type = o.GetType();

				if (!_Dict.TryGetValue(type, out objects))
					_Dict[type] = objects = new ObjectList();

				objects.Add(o);
			}
		}

		public int GetCount(Type type)
		{
			int cnt = 0;
			ObjectList objects;
			if (_Dict.TryGetValue(type, out objects))
				cnt = objects.Count;

			return cnt;
		}

		public void GetObject<T>(out T obj, int index, bool throwException)
		{
			// This stays the result when the type or index is missing and throwException is false.
			obj = default(T);

			Type type = typeof(T);

			ObjectList objects;
			if (_Dict.TryGetValue(type, out objects))
			{
				// A negative index counts back from the end. With 3 objects, -1 gives position 2
				// and -3 gives 0, while -4 gives -1 and falls out of range.
				int idx = index >= 0 ? index : objects.Count + index;
				if (idx >= 0 && idx < objects.Count)
				{
					obj = (T)objects[idx];
					return;
				}
				else if (throwException)
				{
					throw new Exception(string.Format("The ObjectByTypeCollection contains only {0} objects of type {1} (requested index is {2})",
						objects.Count, type.Name, index));
				}
			}
			else if (throwException)
			{
				throw new Exception(string.Format("The ObjectByTypeCollection contains no object of type {0}", type.Name));
			}
		}

		/// <summary>
		/// Returns the most recently added object of type T, by asking for index -1.
		/// </summary>
		public void GetObject<T>(out T obj, bool throwException)
		{
			this.GetObject<T>(out obj, -1, throwException);
		}

		public void RemoveObject(object o)
		{
			ObjectList objects;
			// List.Remove drops only the first match found by Equals. An emptied list stays in the
			// dictionary, so GetCount then reports 0.
			if (o != null && _Dict.TryGetValue(o.GetType(), out objects))
				objects.Remove(o);
		}
	}
}
