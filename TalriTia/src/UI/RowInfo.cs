/*
 * Holds a grid row's layout and display state, including its vertical offset, its height and one
 * rectangle per column. Offset and height start at -1, and ContainsY answers false until Ofs is
 * set to zero or more. Rows start marked as changed and use the cell palette entry unless given
 * another index.
 */
using System;
using System.Drawing;


namespace TalriTia.UI
{
	public class RowInfo : IRowInfo
	{
		#region Vars
		protected int _ItemIndex = -1;
		protected RowType _Type = RowType.Row;
		protected bool _Changed = true;
		protected bool _Enabled = true;
		protected int _PaletteIndex = (int)TalriTia.UI.PaletteIndex.Cell;
		protected int _Ofs = -1;
		protected int _Height = -1;
		protected Rectangle[] _CellsObject;
		#endregion

		#region IRowInfo Members
		public int ItemIndex
		{
			get { return _ItemIndex; }
			set { _ItemIndex = value; }
		}

		public RowType Type
		{
			get { return _Type; }
			set { _Type = value; }
		}

		public bool Changed
		{
			get { return _Changed; }
			set { _Changed = value; }
		}

		public bool Enabled
		{
			get { return _Enabled; }
			set { _Enabled = value; }
		}

		public int PaletteIndex
		{
			get { return _PaletteIndex; }
			set { _PaletteIndex = value; }
		}

		public int Ofs
		{
			get { return _Ofs; }
			set { _Ofs = value; }
		}

		public int Height
		{
			get { return _Height; }
			set { _Height = value; }
		}

		public Rectangle[] CellsObject
		{
			get { return _CellsObject; }
		}
		#endregion

		#region Constructors
		public RowInfo()
		{
		}

		public RowInfo(RowInfo ri)
		{
			if (ri != null)
			{
				_ItemIndex = ri._ItemIndex;
				_Type = ri._Type;
				_Changed = ri._Changed;
				_Enabled = ri._Enabled;
				_PaletteIndex = ri._PaletteIndex;
				_Ofs = ri._Ofs;
				_Height = ri._Height;
				// The cell rectangles array is shared by reference with the source row, not
				// copied.
				_CellsObject = ri._CellsObject;
			}
		}

		public RowInfo(int itemIndex, RowType type, bool enabled, int paletteIndex)
		{
			_ItemIndex = itemIndex;
			_Type = type;
			_Enabled = enabled;
			_PaletteIndex = paletteIndex;
		}

		public RowInfo(int itemIndex, RowType type)
		{
			_ItemIndex = itemIndex;
			_Type = type;
		}
		#endregion

		public void SetColCount(int colCount)
		{
			// Reallocates only when the column count changes, which drops the stored rectangles. A
			// count of 0 or less leaves no array.
			if (_CellsObject == null || _CellsObject.Length != colCount)
				_CellsObject = colCount > 0 ? new Rectangle[colCount] : null;
		}

		public bool ContainsY(int y)
		{
			// The y range from Ofs to Ofs + Height is checked by Helpers.RangeCheck, but only once
			// the row has a non-negative offset.
			return _Ofs >= 0 && Helpers.RangeCheck(y, _Ofs, _Ofs + _Height);
		}
	}
}
