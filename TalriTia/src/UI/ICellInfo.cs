/*
 * The settable look of a cell: enabled state, font, alignment, word wrap, maximum height and
 * margins.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace TalriTia.UI
{
	public interface ICellInfo
	{
		bool Enabled { get; set; }
		Font Font { get; set; }
		ContentAlignment TextAlign { get; set; }
		bool WordWrap { get; set; }
		int MaxHeight { get; set; }
		Margins Margins { get; set; }
	}
}
