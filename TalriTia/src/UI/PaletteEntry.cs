/*
 * Stores one colour per field, highlight state and element in a three-dimensional table indexed
 * [field, highlight, element]. HeaderDefaults and CellDefaults are starting tables with three
 * fields. Each field has a plain and a highlighted pair of background and foreground colours.
 * GetColor falls back from a highlighted slot to the plain one when the slot is Color.Empty.
 */
using System;
using System.Drawing;


namespace TalriTia.UI
{
	public class PaletteEntry : ICloneable
	{
		public static readonly Color[,,] HeaderDefaults = new Color[,,] {
			{
				{ Color.FromArgb(160, 160, 160), Color.DarkGray },
				{ Color.FromArgb(160, 160, 160), Color.DarkGray },
			},
			{
				{ Color.FromArgb(192, 192, 192), Color.Black },
				{ Color.FromArgb(224, 224, 224), Color.Black },
			},
			{
				{ Color.FromArgb(  0, 192, 192), Color.Black },
				{ Color.FromArgb(  0, 224, 224), Color.Black },
			},
		};

		public static readonly Color[,,] CellDefaults = new Color[,,] {
			{
				{ Color.FromArgb(160, 160, 160), Color.Black },
				{ Color.FromArgb(192, 192, 192), Color.Black },
			},
			{
				{ Color.White, Color.Black },
				{ Color.FromArgb(128, 255, 255), Color.Black },
			},
			{
				{ Color.FromArgb(  0,   0, 224), Color.Black },
				{ Color.FromArgb(  0, 128, 224), Color.Black },
			},
		};


		protected Color[,,] _Items;


		public PaletteEntry()
		{
			_Items = new Color[(int)PaletteField.Max, (int)PaletteHighlight.Max, (int)PaletteElement.Max];

			int k = _Items.GetLength(0);
			int j = _Items.GetLength(1);
			int i = _Items.GetLength(2);
			for (int k0 = 0; k0 < k; k0++)
			{
				for (int j0 = 0; j0 < j; j0++)
				{
					for (int i0 = 0; i0 < i; i0++)
						_Items[k0, j0, i0] = Color.Empty;
				}
			}
		}

		/// <summary>
		/// Color is a value type, so Array.Copy here and Clone below give a table independent of
		/// the source.
		/// </summary>
		public PaletteEntry(PaletteEntry pe)
		{
			_Items = new Color[(int)PaletteField.Max, (int)PaletteHighlight.Max, (int)PaletteElement.Max];
			Array.Copy(pe._Items, _Items, _Items.Length);
		}

		/// <summary>
		/// The table keeps the dimensions of items rather than the enum maxima used by the other
		/// constructors.
		/// </summary>
		public PaletteEntry(Color[,,] items)
		{
			_Items = (Color[,,])items.Clone();
		}

		#region ICloneable Members
		public object Clone()
		{
			return new PaletteEntry(_Items);
		}
		#endregion

		public Color GetColor(PalettePtr ptr, PaletteElement element)
		{
			Color c = _Items[ptr.Field, ptr.Highlight, (int)element];

			// For example, an empty colour at [field, 1, element] returns the one at [field, 0,
			// element], which may itself be Color.Empty.
			if (c == Color.Empty && ptr.Highlight > 0)
				c = _Items[ptr.Field, 0, (int)element];

			return c;
		}

		public void SetColor(PalettePtr ptr, PaletteElement element, Color color)
		{
			_Items[ptr.Field, ptr.Highlight, (int)element] = color;
		}
	}
}
