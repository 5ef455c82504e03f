/*
 * Describes a column: a read-only Index plus settable text, content type, visibility, width, sort
 * marker, cell formats and palette.
 */
using System.Windows.Forms;
using System;

namespace TalriTia.UI
{
	public interface IColInfo
	{
		int Index { get; }

		string Text { get; set; }
		ColContentType Type { get; set; }
		bool Visible { get; set; }
		int Width { get; set; }

		SortOrder SortMarker { get; set; }
		CellInfo HeaderInfo { get; set; }
		CellInfo CellInfo { get; set; }
		Palette Palette { get; set; }
	}
}
