/*
 * Holds the text-drawing settings of a grid cell and turns its alignment and wrapping into a
 * StringFormat for GDI+ text drawing. The copy constructors clone Margins, so copies can change
 * their margins independently, while Font is shared by reference.
 */
using System.Drawing;
using System.Drawing.Printing;


namespace TalriTia.UI
{
	public class CellInfo : ICellInfo
	{
		private const int xMargin = 2;
		private const int yMargins = 2;

		#region Vars
		protected bool _Enabled = true;
		protected Font _Font;
		protected ContentAlignment _TextAlign = ContentAlignment.MiddleLeft;
		protected bool _VerticalText;
		protected bool _WordWrap;
		protected int _MaxHeight;
		/// <summary>
		/// Margins takes left, right, top and bottom, so the default is 2 pixels on every side.
		/// </summary>
		protected Margins _Margins = new Margins(xMargin, xMargin, yMargins, yMargins);
		#endregion

		#region ICellInfo Members
		public bool Enabled
		{
			get { return _Enabled; }
			set { _Enabled = value; }
		}

		public Font Font
		{
			get { return _Font; }
			set { _Font = value; }
		}

		public ContentAlignment TextAlign
		{
			get { return _TextAlign; }
			set { _TextAlign = value; }
		}

		public bool VerticalText
		{
			get { return _VerticalText; }
			set { _VerticalText = value; }
		}

		public bool WordWrap
		{
			get { return _WordWrap; }
			set { _WordWrap = value; }
		}

		public int MaxHeight
		{
			get { return _MaxHeight; }
			set { _MaxHeight = value; }
		}

		public Margins Margins
		{
			get { return _Margins; }
			set { _Margins = value; }
		}
		#endregion

		#region Constructors
		public CellInfo() { }

		public CellInfo(CellInfo ci)
		{
			_Enabled = ci._Enabled;
			_Font = ci._Font;
			_TextAlign = ci._TextAlign;
			_VerticalText = ci._VerticalText;
			_WordWrap = ci._WordWrap;
			_MaxHeight = ci._MaxHeight;
			_Margins = (Margins)ci._Margins.Clone();
		}

		public CellInfo(bool enabled, Font font, ContentAlignment textAlign, bool verticalText, bool wordWrap, int maxHeight, Margins margins)
		{
			_Enabled = enabled;
			_Font = font;
			_TextAlign = textAlign;
			_VerticalText = verticalText;
			_WordWrap = wordWrap;
			_MaxHeight = maxHeight;

			// A null margins argument keeps the default 2-pixel margins.
			if (margins != null)
				_Margins = (Margins)margins.Clone();
		}
		#endregion


		public StringFormat GetStringFormat()
		{
			StringFormat format = new StringFormat();
			StringFormatFlags flags = 0;

			// Without NoWrap, GDI+ wraps text at the layout rectangle's width, so the flag is set
			// only when wrapping is off.
			if (!_WordWrap)
				flags |= StringFormatFlags.NoWrap;

			format.FormatFlags = flags;

			StringAlignment sha, sva;
			Helpers.ContentToStringAlignment(TextAlign, out sha, out sva);

			// In StringFormat, Alignment is horizontal placement and LineAlignment is vertical, so
			// the two halves of TextAlign go to those properties.
			format.LineAlignment = sva;
			format.Alignment = sha;
			return format;
		}
	}
}
