/*
 * Describes one grid column for display: its text, content type, visibility, width, offset, sort
 * marker, text settings and palette. The main constructor copies either the given CellInfo values
 * or shared static defaults. Every column therefore owns its own CellInfo objects, and editing one
 * changes no other column and no default. The Palette is kept by reference in every constructor,
 * so columns given the same palette share it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace TalriTia.UI
{
	public class ColInfo : IColInfo
	{
		#region Vars
		/// <summary>
		/// These are built once in the static constructor. The main constructor copies them and
		/// never stores them directly.
		/// </summary>
		protected static CellInfo _DefaultHeaderInfo;
		protected static CellInfo _DefaultCellInfo;

		protected int _Index = -1;
		protected string _Text;
		protected ColContentType _Type;
		protected bool _Visible = true;
		/// <summary>
		/// This stays -1 until something assigns the offset; only the copy constructor sets it,
		/// taking it from the source.
		/// </summary>
		protected int _Ofs = -1;
		protected int _Width = 100;
		protected SortOrder _SortMarker = SortOrder.None;
		protected CellInfo _HeaderInfo;
		protected CellInfo _CellInfo;
		protected Palette _Palette;
		#endregion

		#region IColInfo Members
		public int Index
		{
			get { return _Index; }
			set { _Index = value; }
		}

		public string Text
		{
			get { return _Text; }
			set { _Text = value; }
		}

		public ColContentType Type
		{
			get { return _Type; }
			set { _Type = value; }
		}

		public bool Visible
		{
			get { return _Visible; }
			set { _Visible = value; }
		}
		
		public int Ofs
		{
			get { return _Ofs; }
			set { _Ofs = value; }
		}

		public int Width
		{
			get { return _Width; }
			set { _Width = value; }
		}

		public SortOrder SortMarker
		{
			get { return _SortMarker; }
			set { _SortMarker = value; }
		}

		public CellInfo HeaderInfo
		{
			get { return _HeaderInfo; }
			set { _HeaderInfo = value; }
		}

		public CellInfo CellInfo
		{
			get { return _CellInfo; }
			set { _CellInfo = value; }
		}

		public Palette Palette
		{
			get { return _Palette; }
			set { _Palette = value; }
		}
		#endregion

		static ColInfo()
		{
			_DefaultHeaderInfo = new CellInfo(true, new Font(FontFamily.GenericSansSerif, 9.0f),
				ContentAlignment.MiddleLeft, false, false, 0, null);

			_DefaultCellInfo = new CellInfo(true, new Font(FontFamily.GenericSansSerif, 9.0f),
				ContentAlignment.MiddleLeft, false, false, 0, null);
		}

		#region Constructors
		public ColInfo() { }

		public ColInfo(ColInfo ci)
		{
			_Index = ci._Index;
			_Text = ci._Text;
			_Type = ci._Type;
			_Visible = ci._Visible;
			_Ofs = ci._Ofs;
			_Width = ci._Width;
			_SortMarker = ci._SortMarker;

			// Deep-copies the cell settings but keeps a null source as null. The main constructor
			// instead falls back to the defaults.
			_HeaderInfo = (ci._HeaderInfo != null ? new CellInfo(ci._HeaderInfo) : null);
			_CellInfo = (ci._CellInfo != null ? new CellInfo(ci._CellInfo) : null);

			_Palette = ci._Palette;
		}

		public ColInfo(int index, string text, ColContentType type, bool visible, int width, CellInfo headerInfo, CellInfo cellInfo, Palette palette)
		{
			_Index = index;
			_Text = text;
			_Type = type;
			_Visible = visible;
			_Width = width;
			_SortMarker = SortOrder.None;

			_HeaderInfo = new CellInfo(headerInfo != null ? headerInfo : _DefaultHeaderInfo);
			_CellInfo = new CellInfo(cellInfo != null ? cellInfo : _DefaultCellInfo);
			_Palette = palette;
		}

		/// <summary>
		/// Chains with index -1, the same value a column gets when created without an index.
		/// </summary>
		public ColInfo(string text, ColContentType type, bool visible, int width, CellInfo headerInfo, CellInfo cellInfo, Palette palette)
			: this(-1, text, type, visible, width, headerInfo, cellInfo, palette)
		{ }

		public ColInfo(string text, ColContentType type, int width)
			: this(-1, text, type, true, width, null, null, null)
		{ }
		#endregion
	}
}
