/*
 * Holds an ordered list of PaletteEntry colour tables: the header entry and the cell entry first,
 * then any number of per-row entries added by Build. GetColor reads a colour from the entry chosen
 * by a PalettePtr and falls back to the cell entry when a row entry leaves it empty. It throws if
 * no colour is found. Clone and Add copy entries, while the indexer setter stores the given entry
 * itself.
 */
using System;
using System.Drawing;
using System.Collections.Generic;


namespace TalriTia.UI
{
	public class Palette : ICloneable
	{
		protected List<PaletteEntry> _Entries = new List<PaletteEntry>();


		#region Colors building helpers
		public static Color OffsetColor(Color c, int ofs)
		{
			// Zero channels stay zero, and the others shift and clamp to 0..255; alpha becomes
			// opaque. For example, (0, 100, 250) with ofs 32 gives (0, 132, 255).
			int r = c.R > 0 ? c.R + ofs : 0;
			int g = c.G > 0 ? c.G + ofs : 0;
			int b = c.B > 0 ? c.B + ofs : 0;

			return Color.FromArgb(
				Math.Max(0, Math.Min(255, r)),
				Math.Max(0, Math.Min(255, g)),
				Math.Max(0, Math.Min(255, b)));
		}

		public static Color MergeColors(Color c1, Color c2, byte c1Opacity)
		{
			// This is a weighted average giving c1 the weight c1Opacity/255. 255 gives c1 and 0
			// gives c2, and 192 merging a channel of 200 with black gives 200*192/255 = 150.
			int r = (c1.R * c1Opacity + c2.R * (255 - c1Opacity)) / 255;
			int g = (c1.G * c1Opacity + c2.G * (255 - c1Opacity)) / 255;
			int b = (c1.B * c1Opacity + c2.B * (255 - c1Opacity)) / 255;

			return Color.FromArgb(r, g, b);
		}

		public static Color MakeHighlight(Color c, Color highlightColor)
		{
			// Keeps about 38 percent of c (96/255) and takes the rest from the highlight colour.
			return Palette.MergeColors(c, highlightColor, 96);
		}
		#endregion

		public static PaletteEntry BuildEntry(Color backNormal, Color foreNormal, Color backSelected, Color foreSelected, Color highlightColor)
		{
			// darker is three quarters of the normal background over black. focused is half
			// foreground and half darker, and it serves as the header text colour.
			Color darker = Palette.MergeColors(backNormal, Color.Black, 192);
			Color focused = Palette.MergeColors(foreNormal, darker, 128);

			Color[,,] colors = new Color[,,]
						{
							// headers
							{
								{ darker, focused },
								{ MakeHighlight(darker, highlightColor), focused },
							},
							// normal cells
							{
								{ backNormal, foreNormal },
								{ MakeHighlight(backNormal, highlightColor), foreNormal },
							},
							// selected cells
							{ 
								{ backSelected, foreSelected },
								{ MakeHighlight(backSelected, highlightColor), foreSelected },
							},
						};

			return new PaletteEntry(colors);
		}

		public static Palette Build(PaletteEntry colHeader, PaletteEntry cell, Color[] backColors, Color[] backSelectedColors, Color foreColor, Color highlightColor)
		{
			Palette p = new Palette(colHeader, cell);

			if (backColors != null && backColors.Length > 0)
			{
				// Row entries start at index Row, and each backColors item adds one entry. Its
				// selected background comes from backSelectedColors at the same position; when
				// that is missing, it is the back colour lightened by 32.
				for (int i = 0, j = (int)PaletteIndex.Row; i < backColors.Length; i++)
				{
					Color csel;

					if (backSelectedColors != null && backSelectedColors.Length > i)
						csel = backSelectedColors[i];
					else
						csel = Palette.OffsetColor(backColors[i], 32);

					p[j++] = Palette.BuildEntry(backColors[i], foreColor, csel, foreColor, highlightColor);
				}
			}

			return p;
		}


		public Palette()
		{
			_Entries.Add(new PaletteEntry(PaletteEntry.HeaderDefaults));
			_Entries.Add(new PaletteEntry(PaletteEntry.CellDefaults));
		}

		public Palette(PaletteEntry colHeader, PaletteEntry cell)
		{
			// The indexer setter appends when the index equals Count, so Header and then Cell fill
			// the empty list in that order.
			this[(int)PaletteIndex.Header] = (colHeader != null ? new PaletteEntry(colHeader) : new PaletteEntry(PaletteEntry.HeaderDefaults));
			this[(int)PaletteIndex.Cell] = (cell != null ? new PaletteEntry(cell) : new PaletteEntry(PaletteEntry.CellDefaults));
		}

		public int Count { get { return _Entries.Count; } }

		#region Color access and modification
		public Color GetColor(PalettePtr ptr, PaletteElement element)
		{
			if (ptr.Index >= _Entries.Count)
				throw new Exception("PaletteIndex must be lower than the entries count");

			Color c = _Entries[ptr.Index].GetColor(ptr, element);

			// Only row entries fall back to the cell entry; an empty header or cell colour throws
			// below.
			if (c == Color.Empty && ptr.Index > (int)PaletteIndex.Cell)
				c = _Entries[(int)PaletteIndex.Cell].GetColor(ptr, element);

			if (c == Color.Empty)
				throw new Exception(string.Format("Empty palette item ({0}, element={1})", ptr.ToString(), element.ToString()));

			return c;
		}

		public void SetColor(PalettePtr ptr, PaletteElement element, Color color)
		{
			if (ptr.Index >= _Entries.Count)
				throw new Exception("PaletteIndex must be lower than the entries count");

			_Entries[ptr.Index].SetColor(ptr, element, color);
		}
		#endregion

		public PaletteEntry this[int index]
		{
			get { return _Entries[index]; }
			set
			{
				if (value == null)
					throw new ArgumentException("A palette entry cannot be null");

				// Assigning at index Count appends, so entries can be added through the indexer
				// one at a time.
				if (index == _Entries.Count)
					_Entries.Add(value);
				else
					_Entries[index] = value;
			}
		}

		public void Add(PaletteEntry entry)
		{
			if (entry == null)
				throw new ArgumentException("A palette entry cannot be null");

			_Entries.Add(new PaletteEntry(entry));
		}

		public void RemoveAt(int index)
		{
			// The header and cell entries, below Row, cannot be removed.
			if (index < (int)PaletteIndex.Row)
				throw new ArgumentException("index must be greater than 1");

			_Entries.RemoveAt(index);
		}

		#region ICloneable Members
		public object Clone()
		{
			Palette p = new Palette();
			// Clears the two default entries the constructor added, so the clone gets exactly this
			// palette's entries, each copied by Add.
			p._Entries.Clear();
			foreach (PaletteEntry e in _Entries)
				p.Add(e);

			return p;
		}
		#endregion
	}
}
