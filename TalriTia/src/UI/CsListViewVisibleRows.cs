/*
 * Holds row entries in an array that grows in blocks of 16 and never shrinks. Count is stored
 * separately from the array length.
 */
using System;
using System.Collections.Generic;

namespace TalriTia.UI
{
	public class CsListViewVisibleRows
	{
		protected const int granularity = 16;

		protected RowInfo[] _Rows = new RowInfo[0];
		protected int _Count;

		public RowInfo this[int index]
		{
			get
			{
				// A read past the end returns null instead of throwing.
				if (index >= _Rows.Length) return null;
				return _Rows[index];
			}
			set
			{
				if (index >= _Rows.Length) SetSize(index + 1);
				_Rows[index] = value;
			}
		}

		public int Count { get { return _Count; } set { _Count = value; } }

		public void Clear(int startIndex)
		{
			for (int i = _Rows.Length, j = startIndex; j < i; j++) _Rows[j] = null;
		}

		public void Clear()
		{
			Clear(0);
		}

		public void SetSize(int rowCount)
		{
			if (rowCount > _Rows.Length)
			{
				// Rounds up to a multiple of granularity: 17 rows gives (17 + 15) / 16 * 16 = 32.
				int newRowCount = ((rowCount + granularity - 1) / granularity) * granularity;

				RowInfo[] newRows = new RowInfo[newRowCount];
				_Rows.CopyTo(newRows, 0);

				_Rows = newRows;
			}
		}
	}
}
