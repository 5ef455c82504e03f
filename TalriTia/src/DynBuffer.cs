using System;

namespace TalriTia
{
	/// <summary>
	/// A growable byte buffer; new bytes are zero.
	/// </summary>
	public class DynBuffer
	{
		protected byte[] _Data = new byte[0];
		protected int _Size;

		public int Size
		{
			get { return _Size; }
			set
			{
				if (value > _Data.Length)
					Array.Resize(ref _Data, Math.Max(value, _Data.Length * 2));
				if (value < _Size)
					Array.Clear(_Data, value, _Size - value);
				_Size = value;
			}
		}

		public void SetEmpty() { Size = 0; }

		public byte this[int index]
		{
			get { if (index >= _Size) throw new IndexOutOfRangeException(); return _Data[index]; }
			set { if (index >= _Size) throw new IndexOutOfRangeException(); _Data[index] = value; }
		}

		/// <summary>
		/// The index of the first byte in [start, end), from the start or, not forward, from the end,
		/// that equals the value (equal) or differs from it (not equal); -1 when there is none.
		/// </summary>
		public int Scan(byte value, int start, int end, bool equal, bool forward)
		{
			for (int n = start; n < end; n++)
			{
				int i = forward ? n : end - 1 - (n - start);
				if ((_Data[i] == value) == equal)
					return i;
			}
			return -1;
		}
	}
}
