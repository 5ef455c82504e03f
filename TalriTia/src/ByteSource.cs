/*
 * Reads bytes by count, index or bulk copy from either a byte array or a string. The implicit
 * conversions let a byte[] or a string be passed wherever a ByteSourceBase is expected.
 */
using System;

namespace TalriTia
{
	public abstract class ByteSourceBase
	{
		public abstract int GetCount();
		public abstract byte this[int index] { get; }
		public abstract void CopyTo(byte[] target, int targetStart, int sourceStart, int length);

		public static implicit operator ByteSourceBase(byte[] bytes)
		{
			return new ByteSource(bytes);
		}

		public static implicit operator ByteSourceBase(string s)
		{
			return new StringByteSource(s);
		}
	}

	public class ByteSource : ByteSourceBase
	{
		protected byte[] _Bytes;
		protected int _Count;

		/// <summary>
		/// The count is returned by GetCount as given and is not checked against the array length.
		/// </summary>
		public ByteSource(byte[] bytes, int count)
		{
			_Bytes = bytes;
			_Count = count;
		}

		/// <summary>
		/// A null array yields a count of 0 here rather than an exception.
		/// </summary>
		public ByteSource(byte[] bytes) : this(bytes, bytes != null ? bytes.Length : 0) {}

		public override int GetCount()
		{
			return _Count;
		}

		public override byte this[int index]
		{
			get { return _Bytes[index]; }
		}

		public override void CopyTo(byte[] target, int targetStart, int sourceStart, int length)
		{
			Buffer.BlockCopy(_Bytes, sourceStart, target, targetStart, length);
		}
	}
	public class StringByteSource : ByteSourceBase
	{
		protected string _S;

		public StringByteSource(string s)
		{
			_S = s;
		}

		public override int GetCount()
		{
			return _S == null ? 0 : _S.Length;
		}

		public override byte this[int index]
		{
			// The cast keeps only the low 8 bits of each char, so 0x00E9 gives 0xE9 and 0x0141
			// gives 0x41.
			get { return (byte)_S[index]; }
		}

		public override void CopyTo(byte[] target, int targetStart, int sourceStart, int length)
		{
			for (int i = 0; i < length; i++) target[targetStart++] = (byte)_S[sourceStart++];
		}
	}
}
