using System;

namespace TalriTia
{
	// Manages reservation of numbers/id
	// 
	// All id's start from 1.
	public class IdManager
	{
		/// <summary>
		/// One bit per id: bit n (0-based) stands for id n+1 and is set when that id is reserved.
		/// </summary>
		protected DynBuffer _Buf = new DynBuffer();
		protected int _AvailCount;
        /// <summary>
        /// Byte index where the search for a free bit starts; Release moves it back when an id
        /// below it is freed.
        /// </summary>
        protected int _LastPos; // position in buffer to start the search of the empty
														// 
		public IdManager()
		{
		}
		// number of reserved ids
		public int Count { get { return _Buf.Size * 8 - _AvailCount; } }
		// remove all ids.
		public void Clear()
		{
			_Buf.SetEmpty();
			_AvailCount = 0;
			_LastPos = 0;
		}
		public bool IsReserved(int id)
		{
			if (id < 1)
				throw new ArgumentException("id");
			id--;
			return GetBit(id);
		}
		// reserve the first free id found in the buffer and return it
		//
		public int Get()
		{
			int pos = GetFirstAvail();
			// this should never fail provided our tracking code works:
			//
			int bit = Bits.FirstOne((byte)~_Buf[pos]);
			if (bit < 0)
				throw new Exception("Internal error: GetFirstAvail() failed");
			// Byte 2, bit 3 gives index 19 and id 20.
			int result = pos * 8 + bit;

			SetBit(result, true);
			_AvailCount--;

			return result+1;	// id's start from 1
		}
		// Marks the 'id' as reserved, throws an exception if the id is already 
		// reserved.
		//  
		public void Reserve(int id)
		{
			if (id < 1)
				throw new ArgumentException("id");
			id--;
			if (GetBit(id))
				throw new Exception(String.Format("ID {0} is already reserved", id + 1));
			// GetBit has already grown the buffer and added its new free bits to _AvailCount, so
			// this decrement is balanced.
			_AvailCount--;
			SetBit(id, true);
		}
		// Unreserves/releases id.
		public void Release(int id)
		{
			if (id < 1)
				throw new ArgumentException("id");
			id--;
			// only dealloc if reserved
			if (GetBit(id))
			{
				SetBit(id, false);
				// update _LastPos if needed:
				int pos = id >> 3;
				if (pos < _LastPos)
					_LastPos = pos;
				_AvailCount++;
			}
		}
		// NOTE: 'index' is 0 based, not 1-based
		protected bool GetBit(int index)	// number of the bit
		{
			int pos = index >> 3;		// byte index within the buffer
			int bit = index & 0x7;	// bit within the byte
			// Even a read grows the buffer to cover the index, so IsReserved with a large id uses
			// memory for it.
			if (pos >= _Buf.Size)
			{
				_AvailCount += (pos + 1 - _Buf.Size) * 8;
				_Buf.Size = pos + 1;
			}
			return (_Buf[pos] & (1 << bit)) != 0;
		}
		protected void SetBit(int index, bool value) // number of the bit
		{
			int pos = index >> 3;		// byte index within the buffer
			int bit = index & 0x7;	// bit within the byte
			if (pos >= _Buf.Size)
			{
				_AvailCount += (pos + 1 - _Buf.Size) * 8;
				_Buf.Size = pos + 1;
			}
			byte mask = (byte)(1 << bit);
			_Buf[pos] = (byte)(value ? _Buf[pos] | mask : _Buf[pos] & ~mask);
		}
		// returns the position in the buffer to start search of the 
		// for the free id/bit
		// 
		protected int GetFirstAvail()
		{
			// if have no counter, then enlarge the buffer, 
			if (_AvailCount == 0)
			{
				// With no free bits a fresh byte is appended, adding 8 ids, and the search starts
				// there.
				_LastPos = _Buf.Size;
				_Buf.Size = _LastPos + 1;
				_AvailCount += 8;
			}
			else
			{
				// start search at _LastPos
				int pos = _Buf.Scan(0xFF, _LastPos, _Buf.Size, false, true);
				if (pos < 0)
				{
					// search at the beginning, up to the _LastPos, in case someone has reseved the ones before...
					if (_LastPos > 0)
						pos = _Buf.Scan(0xFF, 0, _LastPos, false, true);
					if (pos < 0)
						throw new Exception("Internal error: _AvailCount contains a wrong value");
				}
				_LastPos = pos;
			}
			return _LastPos;
		}
	}
}
