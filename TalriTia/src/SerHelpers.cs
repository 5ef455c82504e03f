/*
 * Reads and writes values in a compact tagged binary form over BinaryWriter and BinaryReader. Each
 * value starts with a BaseType header byte. Arrays, strings, bare sizes and dictionaries add a
 * length whose width (byte, ushort or uint) WriteSize and ReadSize choose through the array bits.
 * Write(object) picks the type from the value's runtime type name through _TypeToEnum, and
 * Read(BinaryReader) reverses it from the header alone. The String, Type and StringDictionary
 * overloads use their own layouts, so each must be read back by its matching overload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;

using TalriTia.Collections;

namespace TalriTia {
	public static class SerHelpers {
		/*
		 * Supported base types; signed and unsigned are handled by setting
		 * bit 3. The high 2 bits are used to designate an array type so that
		 * there's no need for separtaed array codes. Each array type is structured
		 * as follows (little endian)
		 * 
		 * _array :
		 * 
		 * BaseType(byte)
		 * Size(uint)
		 * Values ...
		 * 
		 * _smallarray :
		 * 
		 * BaseType(byte)
		 * Size(ushort)
		 * Values ...
		 * 
		 * _tinyarray :
		 * 
		 * BaseType(byte)
		 * Size(byte)
		 * Values ...
		 * 
		 * Given that the array type is encoded in the top bits of BaseType, its
		 * is possible to write single values as arrays of a known element type
		 * 
		 * _array | (byte)BaseType.BaseValueType : array writing
		 * BaseType.BaseValueType : single value writing
		 * 
		 * Similalry, sizes can be represented by real arrays types allowing
		 * sizes of < 256 to be encoded as  (byte)_tinyarray and
		 * sizes of < 65536 to be encoded as (byte)_smallarray.
		 * 
		 * Null values are represented by (byte)_null.
		 * 
		 */
		[Flags]
		public enum BaseType : byte {
			_null = 0x00,
			_bool = 0x01,
			_char = 0x02,
			_sbyte = 0x03,
			_short = 0x04,
			_int = 0x05,
			_long = 0x06,
			_intptr = 0x11,	// Note: on disk, serialized as int (32-bit)
			_uintptr = 0x12,	// Note: on disk, serialized as uint (32-bit)
			_intptr64 = 0x13,
			_uintptr64 = 0x14,
			_float = 0x21,
			_double = 0x22,
			_decimal = 0x23,
			_datetime = 0x24,
			_guid = 0x31,
			_string = 0x32,
			/// <summary>
			/// _object only heads the StringDictionary layout; CreateArray and the generic Read
			/// both throw on it.
			/// </summary>
			_object = 0x37,

			/// <summary>
			/// _unsigned sets bit 3 of the signed code, so _byte is 0x0B and _uint is 0x0D.
			/// </summary>
			_byte = (_unsigned | _sbyte),
			_ushort = (_unsigned | _short),
			_uint = (_unsigned | _int),
			_ulong = (_unsigned | _long),
			_unsigned = 0x8,
			_tinyarray = 0x40,
			_smallarray = 0x80,
			/// <summary>
			/// Both array bits set mean a uint length follows. The two masks split a header into
			/// its element type and its length width.
			/// </summary>
			_array = (_tinyarray | _smallarray),
			_valuemask = 0x3F,
			_arraymask = 0xC0
		}

		public class TypeToEnum : Dictionary<string, BaseType> { }
		/// <summary>
		/// Keyed by Type.Name, so the namespace plays no part; an array is looked up by its
		/// element's name.
		/// </summary>
		private static TypeToEnum _TypeToEnum;

		/// <summary>
		/// Filled once, before first use. IntPtr and UIntPtr map to the 32-bit codes, so
		/// Write(object) never emits _intptr64 or _uintptr64, although Read accepts them.
		/// </summary>
		static SerHelpers() {
			_TypeToEnum = new TypeToEnum();
			_TypeToEnum.Add("Boolean", BaseType._bool);
			_TypeToEnum.Add("Char", BaseType._char);
			_TypeToEnum.Add("SByte", BaseType._sbyte);
			_TypeToEnum.Add("Int16", BaseType._short);
			_TypeToEnum.Add("Int32", BaseType._int);
			_TypeToEnum.Add("Int64", BaseType._long);
			_TypeToEnum.Add("IntPtr", BaseType._intptr);
			_TypeToEnum.Add("UIntPtr", BaseType._uintptr);
			_TypeToEnum.Add("Single", BaseType._float);
			_TypeToEnum.Add("Double", BaseType._double);
			_TypeToEnum.Add("Decimal", BaseType._decimal);
			_TypeToEnum.Add("DateTime", BaseType._datetime);
			_TypeToEnum.Add("Guid", BaseType._guid);
			_TypeToEnum.Add("String", BaseType._string);

			// Note: that the key here, in all cases, must be a valid BaseType value
			_TypeToEnum.Add("Byte", BaseType._byte);
			_TypeToEnum.Add("UInt16", BaseType._ushort);
			_TypeToEnum.Add("UInt32", BaseType._uint);
			_TypeToEnum.Add("UInt64", BaseType._ulong);
		}

		/// <summary>
		/// Allocates the typed array that the generic Read fills. Both pointer widths share
		/// IntPtr[] or UIntPtr[], and _null and _object throw.
		/// </summary>
		private static object CreateArray(BaseType bt, uint len) {
			object result = null;

			switch (bt) {
				case BaseType._bool:
					result = new Boolean[len];
					break;
				case BaseType._char:
					result = new Char[len];
					break;
				case BaseType._sbyte:
					result = new SByte[len];
					break;
				case BaseType._byte:
					result = new Byte[len];
					break;
				case BaseType._short:
					result = new Int16[len];
					break;
				case BaseType._ushort:
					result = new UInt16[len];
					break;
				case BaseType._int:
					result = new Int32[len];
					break;
				case BaseType._uint:
					result = new UInt32[len];
					break;
				case BaseType._long:
					result = new Int64[len];
					break;
				case BaseType._ulong:
					result = new UInt64[len];
					break;
				case BaseType._datetime:
					result = new DateTime[len];
					break;
				case BaseType._decimal:
					result = new Decimal[len];
					break;
				case BaseType._float:
					result = new Single[len];
					break;
				case BaseType._double:
					result = new Double[len];
					break;
				case BaseType._intptr:
				case BaseType._intptr64:
					result = new IntPtr[len];
					break;
				case BaseType._uintptr:
				case BaseType._uintptr64:
					result = new UIntPtr[len];
					break;
				case BaseType._guid:
					result = new Guid[len];
					break;
				case BaseType._string:
					result = new String[len];
					break;
				default:
					throw new Exception("Usupported type");
			}
			return result;
		}

		/// <summary>
		/// Writes header byte bt with the array bits plus the smallest length field that holds
		/// size: 255 gives _tinyarray and one byte, 256 gives _smallarray and a ushort, and 65536
		/// gives _array and a uint. Returns the header written.
		/// </summary>
		private static BaseType WriteSize(BinaryWriter s, BaseType bt, uint size) {
			if ((bt & BaseType._arraymask) != 0)
				throw new ArgumentException("bt cannot be an arry type");

			BaseType result = bt;

			if (size < 256u) {
				result |= BaseType._tinyarray;
				s.Write((byte)result);
				s.Write((byte)size);
			}
			else if (size < 65536u) {
				result |= BaseType._smallarray;
				s.Write((byte)result);
				s.Write((UInt16)size);
			}
			else {
				result |= BaseType._array;
				s.Write((byte)result);
				s.Write(size);
			}

			return result;
		}

		/// <summary>
		/// A header without array bits carries no length, so single values and nulls use one byte
		/// and leave size at 0.
		/// </summary>
		private static void ReadSize(BinaryReader s, out BaseType bt, out uint size) {
			size = 0u;
			bt = (BaseType)s.ReadByte();

			switch (bt & BaseType._arraymask) {
				case BaseType._tinyarray:
					size = s.ReadByte();
					break;
				case BaseType._smallarray:
					size = s.ReadUInt16();
					break;
				case BaseType._array:
					size = s.ReadUInt32();
					break;
			}
		}

		/// <summary>
		/// Writes only the payload of one value, after the caller has written the header. The boxed
		/// value must be exactly the type bt names, since each cast unboxes.
		/// </summary>
		private static void Write(BinaryWriter s, BaseType bt, object value) {
			switch (bt) {
				case BaseType._bool:
					s.Write((Boolean)value);
					break;
				case BaseType._char:
					s.Write((Char)value);
					break;
				case BaseType._sbyte:
					s.Write((SByte)value);
					break;
				case BaseType._byte:
					s.Write((Byte)value);
					break;
				case BaseType._short:
					s.Write((Int16)value);
					break;
				case BaseType._ushort:
					s.Write((UInt16)value);
					break;
				case BaseType._int:
					s.Write((Int32)value);
					break;
				case BaseType._uint:
					s.Write((UInt32)value);
					break;
				case BaseType._long:
					s.Write((Int64)value);
					break;
				case BaseType._ulong:
					s.Write((UInt64)value);
					break;
				case BaseType._datetime:
					// ToBinary keeps the Kind; a value of plain Ticks reads back as Unspecified.
					s.Write(((DateTime)value).ToBinary());
					break;
				case BaseType._decimal:
					s.Write((decimal)value);
					break;
				case BaseType._float:
					s.Write((Single)value);
					break;
				case BaseType._double:
					s.Write((Double)value);
					break;
				case BaseType._intptr:
					s.Write(((IntPtr)value).ToInt32());
					break;
				case BaseType._uintptr:
					s.Write(((UIntPtr)value).ToUInt32());
					break;
				case BaseType._intptr64:
					s.Write(((IntPtr)value).ToInt64());
					break;
				case BaseType._uintptr64:
					s.Write(((UIntPtr)value).ToUInt64());
					break;
				case BaseType._guid: {
						byte[] a = ((Guid)value).ToByteArray();

						s.Write(a, 0, a.Length);
						break;
					}
				// A string carries its own header. Null writes _null; otherwise the header is
				// _string with array bits and the character count, followed by the characters in
				// the writer's encoding. E.g. "ab" via Write(object) gives 0x32, 0x72, 0x02, then
				// the encoded characters.
				case BaseType._string: {
						uint l = 0;
						String str = (String)value;

						if (str != null) {
							l = (uint)str.Length;
							WriteSize(s, BaseType._string, l);
							if (l > 0) {
								s.Write(str.ToCharArray(), 0, (int)l);
							}
						}
						else {
							s.Write((byte)BaseType._null);
						}
						break;
					}
				default:
					throw new Exception(String.Format("Unhandled base type: {0}", bt.ToString()));
			}
		}

		/// <summary>
		/// Counterpart of the private Write: reads the payload for bt, and for strings also reads
		/// their own header here.
		/// </summary>
		private static object Read(BinaryReader s, BaseType bt) {
			object result = null;

			switch (bt) {
				case BaseType._bool:
					result = s.ReadBoolean();
					break;
				case BaseType._char:
					result = s.ReadChar();
					break;
				case BaseType._sbyte:
					result = s.ReadSByte();
					break;
				case BaseType._byte:
					result = s.ReadByte();
					break;
				case BaseType._short:
					result = s.ReadInt16();
					break;
				case BaseType._ushort:
					result = s.ReadUInt16();
					break;
				case BaseType._int:
					result = s.ReadInt32();
					break;
				case BaseType._uint:
					result = s.ReadUInt32();
					break;
				case BaseType._long:
					result = s.ReadInt64();
					break;
				case BaseType._ulong:
					result = s.ReadUInt64();
					break;
				case BaseType._datetime:
					result = DateTime.FromBinary(s.ReadInt64());
					break;
				case BaseType._decimal:
					result = s.ReadDecimal();
					break;
				case BaseType._float:
					result = s.ReadSingle();
					break;
				case BaseType._double:
					result = s.ReadDouble();
					break;
				case BaseType._intptr:
					result = new IntPtr(s.ReadInt32());
					break;
				case BaseType._uintptr:
					result = new UIntPtr(s.ReadUInt32());
					break;
				case BaseType._intptr64:
					result = new IntPtr(s.ReadInt64());
					break;
				case BaseType._uintptr64:
					result = new UIntPtr(s.ReadUInt64());
					break;
				// Guid.Empty.ToByteArray gives the size a Guid needs. ReadBytes reads on until it has
				// them all; a stream that ends first gives fewer, which the Guid constructor refuses.
				case BaseType._guid: {
						byte[] g = s.ReadBytes(Guid.Empty.ToByteArray().Length);

						result = new Guid(g);
						break;
					}
				case BaseType._string: {
						uint len;
						char[] s1;
						BaseType bt1;

						ReadSize(s, out bt1, out len);

						// A _null header leaves the result null.
						if (bt1 != BaseType._null) {
							// Accepts only a _string header.
							if ((bt1 & BaseType._valuemask) == BaseType._string) {
								// len counts characters, so Read(char[]) decodes exactly that
								// many, and fewer available throws.
								if (len > 0) {
									s1 = new char[len];
									if (s.Read(s1, 0, (int)len) < len) throw new EndOfStreamException();
									result = new String(s1);
								}
								else {
									result = "";
								}
							}
							else {
								throw new Exception(String.Format("Unexpected type {0:x} reading a string", (byte)bt1));
							}
						}
						break;
					}
				default:
					throw new Exception("Unsupported value type");
			}
			return result;
		}

		/// <summary>
		/// Writes a bare count: header _null plus the length bits. E.g. 1000 writes 0x80 and then a
		/// ushort.
		/// </summary>
		public static void WriteSize(BinaryWriter s, uint size) {
			WriteSize(s, BaseType._null, size);
		}

		/// <summary>
		/// The header's type bits are dropped; only the length is returned.
		/// </summary>
		public static uint ReadSize(BinaryReader s) {
			BaseType bt;
			uint size;

			ReadSize(s, out bt, out size);
			return size;
		}


		/// <summary>
		/// Null writes a single _null byte. An array writes the header from WriteSize and then each
		/// element's payload; e.g. a byte[] of 3 gives 0x4B, 0x03 and three bytes. Any other value
		/// writes its code and then its payload. Types missing from the map throw.
		/// </summary>
		public static void Write(BinaryWriter s, object value) {
			if (value != null) {
				Type t = value.GetType();
				string ts = t.Name;
				bool isArray = t.IsArray;

				// The name is cut at "[]" to look up the element type, e.g. Int32[] becomes Int32.
				if (isArray)
					ts = ts.Substring(0, ts.IndexOf("[]"));

				BaseType bt;

				if (_TypeToEnum.TryGetValue(ts, out bt)) {
					if (isArray) {
						WriteSize(s, bt, (uint)((Array)value).Length);
						foreach (object o in (Array)value)
							Write(s, bt, o);
					}
					else {
						s.Write((byte)bt);
						Write(s, bt, value);
					}
				}
				else {
					throw new Exception(String.Format("Unsupported type: {0}", ts));
				}
			}
			else {
				s.Write((byte)BaseType._null);
			}
		}

		/// <summary>
		/// A header with array bits creates a typed array of that size, even when the size is 0.
		/// Elements are read as boxed objects, and CopyTo then unboxes them into the typed array.
		/// Without array bits, _null gives null and anything else gives one value.
		/// </summary>
		public static object Read(BinaryReader s) {
			object result = null;
			BaseType bt;
			uint size;

			ReadSize(s, out bt, out size);

			if ((bt & BaseType._arraymask) != 0) {
				bt &= BaseType._valuemask;
				result = CreateArray(bt, size);
				if (size > 0) {
					object[] v = new object[size];

					for (long index = 0; index < size; index++) {
						v[index] = Read(s, bt);
					}
					v.CopyTo((Array)result, 0);
				}
			}
			else if (bt != BaseType._null) {
				result = Read(s, bt);
			}
			return result;
		}

		/// <summary>
		/// Writes a string with only its own size header and no outer code, so it must be read with
		/// Read(out String). The generic Read would take that header for a string array.
		/// </summary>
		public static void Write(BinaryWriter s, String value) {
			Write(s, BaseType._string, value);
		}

		public static void Read(BinaryReader s, out String value) {
			value = (String)Read(s, BaseType._string);
		}

		/// <summary>
		/// Writes the full name only, with no assembly part; a null type writes a null string.
		/// </summary>
		public static void Write(BinaryWriter s, Type t) {
			Write(s, t != null ? t.FullName : null);
		}

		/// <summary>
		/// Type.GetType returns null when it cannot resolve the name, and an empty or null name
		/// leaves t null.
		/// </summary>
		public static void Read(BinaryReader s, out Type t) {
			t = null;

			string str;

			Read(s, out str);
			if (!String.IsNullOrEmpty(str))
				t = Type.GetType(str);
		}

		/// <summary>
		/// The header is _object with the count in the array bits, followed by key and value
		/// strings alternating. An empty dictionary writes the header and a zero count.
		/// </summary>
		public static void Write(BinaryWriter s, StringDictionary d) {
			if (d != null) {
				WriteSize(s, BaseType._object, (uint)d.Count);
				foreach (KeyValuePair<string, string> p in d) {
					Write(s, p.Key);
					Write(s, p.Value);
				}
			}
			else {
				s.Write((byte)BaseType._null);
			}
		}

		/// <summary>
		/// Any length width is accepted. An _object header yields a dictionary, even an empty one;
		/// _null leaves d null, and any other type throws.
		/// </summary>
		public static void Read(BinaryReader s, out StringDictionary d) {
			d = null;

			uint size;
			BaseType bt;

			ReadSize(s, out bt, out size);

			bt &= BaseType._valuemask;

			if (bt == BaseType._object) {
				d = new StringDictionary();

				String k, v;

				for (uint i = 0; i < size; i++) {
					Read(s, out k);
					Read(s, out v);
					d.Add(k, v);
				}
			}
			else if (bt != BaseType._null) {
				throw new Exception(String.Format("Unexpected type {0}", bt));
			}
		}
	}
}
