using System;
using System.Threading;

namespace TalriTia
{
	/// <summary>
	/// A value that each thread gets its own copy of, cloned from the initial one.
	/// </summary>
	public class ThreadProps<T> where T : ICloneable
	{
		protected T _Initial;
		protected ThreadLocal<T> _Value;

		public ThreadProps(T initial)
		{
			_Initial = initial;
			_Value = new ThreadLocal<T>(() => (T)_Initial.Clone());
		}

		public T Get() { return _Value.Value; }
	}
}
