/*
 * Addresses one palette slot: which entry, which field and which highlight state, by default the
 * cell entry's row field, unhighlighted.
 */
using System;


namespace TalriTia.UI
{
	public class PalettePtr
	{
		public int Index = (int)PaletteIndex.Cell;
		public int Field = (int)PaletteField.Row;
		public int Highlight;


		public PalettePtr()
		{ }

		public PalettePtr(PaletteIndex index, PaletteField field, PaletteHighlight highlight)
		{
			Index = (int)index;
			Field = (int)field;
			Highlight = (int)highlight;
		}
	}
}
