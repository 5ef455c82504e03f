using System;

namespace TalriTia
{
	/// <summary>
	/// Represents possibly null values
	/// </summary>
	public class NVal<T> where T : struct {
		/// <summary>
		/// Starts as null; only writing Value makes it non-null, and IsNull can only be set to
		/// true.
		/// </summary>
		protected bool _IsNull = true;
		protected T _Value = default(T);

		public virtual bool IsNull {
			get { return _IsNull; }
			set {
				if (!value) throw new Exception("Cannot set the IsNull property to false. Write Value instead");

				_IsNull = value;
			}
		}

		public virtual T Value {
			// Reading a null value throws, so the implicit conversion to T also throws for a null
			// instance.
			get { if (_IsNull) throw new Exception("The NVal value is null"); return _Value; }
			set { _IsNull = false; _Value = value; }
		}

		public static implicit operator T (NVal<T> t) {
			return t.Value;
		}

		public static implicit operator NVal<T> (T v) {
			return new NVal<T> (v);
		}

		/// <summary>
		/// Constructor for NVal class
		/// </summary>
		/// <param name="nval">An N-Value to be encapsulated</param>
		public NVal (NVal<T> nval) {
			_IsNull = nval.IsNull;
			// Copies the raw field so copying a null instance does not throw.
			_Value = nval._Value;
		}

		/// <summary>
		/// Constructor for NVal class
		/// </summary>
		/// <param name="value">A known value</param>
		public NVal (T value) {
			_IsNull = false;
			_Value = value;
		}

		/// <summary>
		/// Constructor for NVal class
		/// </summary>
		public NVal () {
			_IsNull = true;
			_Value = default(T);
		}

		public override string ToString() {
			// Returns a null string, not an empty one, for a null value.
			return IsNull ? null : _Value.ToString();
		}
	} // Class NVal

	//Definisco le classi non genericheper la compatibilità con il poprecedente codice
	public static class NVal {
		/// <summary>
		/// Each property returns a new null instance on every access, so instances are never
		/// shared.
		/// </summary>
		public static NVal<char> Char { get { return new NVal<char>(); } }
		public static NVal<Boolean> Bool { get { return new NVal<Boolean>(); } }
		public static NVal<SByte> SByte { get { return new NVal<SByte>(); } }
		public static NVal<Byte> Byte { get { return new NVal<Byte>(); } }
		public static NVal<Int16> Short { get { return new NVal<Int16>(); } } // INT16
		public static NVal<UInt16> UShort { get { return new NVal<UInt16>(); } } // UNSIGNED INT16
		public static NVal<Int32> Int { get { return new NVal<Int32>(); } } //INT32
		public static NVal<UInt32> UInt { get { return new NVal<UInt32>(); } }
		public static NVal<Int64> Long { get { return new NVal<Int64>(); } }
		public static NVal<UInt64> ULong { get { return new NVal<UInt64>(); } }
		public static NVal<Decimal> Decimal { get { return new NVal<Decimal>(); } }
		public static NVal<Single> Float { get { return new NVal<Single>(); } }
		public static NVal<Double> Double { get { return new NVal<Double>(); } }
		public static NVal<DateTime> DateTime { get { return new NVal<DateTime>(); } }
		public static NVal<Guid> Guid { get { return new NVal<Guid>(); } }
	} // Class NVal
} // Namespace TalriTia
