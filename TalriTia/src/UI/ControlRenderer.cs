/*
 * Draws check boxes, radio buttons and combo-box buttons from bitmaps rendered once by the
 * WinForms renderers, and paints progress bars and sort arrows directly. Each glyph kind has a
 * BitmapCache that the matching Get...Size or Draw... method builds on first use. The cache holds
 * one image per state, placed at the row equal to the state's numeric value, and later draws only
 * copy that row. Progress bars take their fill and top-edge shading from _ProgressBarColors: index
 * 0 starts the grey background triple and index 3 starts the blue filled triple.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


namespace TalriTia.UI
{
	public class ControlRenderer
	{

		protected BitmapCache _CheckBoxCache;
		protected BitmapCache _RadioButtonCache;
		protected BitmapCache _ComboBoxCache;

		/// <summary>
		/// These two triples are read by the protected DrawProgressBar. At base index i, colour i
		/// is the fill, i + 2 colours the top two lines and i + 1 colours the next two.
		/// </summary>
		protected Color[] _ProgressBarColors = new Color[]
		{
			Color.FromArgb(192, 192, 192),
			Color.FromArgb(208, 208, 208),
			Color.FromArgb(224, 224, 224),

			Color.FromArgb(0, 128, 255),
			Color.FromArgb(0, 160, 255),
			Color.FromArgb(0, 192, 255)
		};

		protected void CreateCheckBoxCache()
		{
			// A screen Graphics is needed only to measure the glyph size before the cache bitmap
			// exists.
			using (Graphics g0 = Graphics.FromHwnd(IntPtr.Zero))
			{
				CheckBoxState[] states = (CheckBoxState[])Enum.GetValues(typeof(CheckBoxState));

				// The state values start at 1, so one extra row lets each state's numeric value be
				// its own row index, with row 0 left blank.
				int glyphsCount = states.Length + 1;
				_CheckBoxCache = new BitmapCache(CheckBoxRenderer.GetGlyphSize(g0, states[0]), glyphsCount);

				using (Graphics g = Graphics.FromImage(_CheckBoxCache.Bitmaps))
				{
					foreach (CheckBoxState state in states)
					{
						int dy = (int)state;
						CheckBoxRenderer.DrawCheckBox(g, new Point(0, dy * _CheckBoxCache.Size.Height), state);
					}
				}
			}
		}

		protected void CreateRadioButtonCache()
		{
			using (Graphics g0 = Graphics.FromHwnd(IntPtr.Zero))
			{
				RadioButtonState[] states = (RadioButtonState[])Enum.GetValues(typeof(RadioButtonState));

				int glyphsCount = states.Length + 1;
				_RadioButtonCache = new BitmapCache(RadioButtonRenderer.GetGlyphSize(g0, states[0]), glyphsCount);

				using (Graphics g = Graphics.FromImage(_RadioButtonCache.Bitmaps))
				{
					foreach (RadioButtonState state in states)
					{
						int dy = (int)state;
						RadioButtonRenderer.DrawRadioButton(g, new Point(0, dy * _RadioButtonCache.Size.Height), state);
					}
				}
			}
		}


		protected void CreateComboBoxCache()
		{
			using (Graphics g0 = Graphics.FromHwnd(IntPtr.Zero))
			{
				ComboBoxState[] states = (ComboBoxState[])Enum.GetValues(typeof(ComboBoxState));

				int glyphsCount = states.Length + 1;
				// The drop-down button has no glyph size to measure, because it is drawn to fill a
				// given rectangle, here a fixed 16x16.
				_ComboBoxCache = new BitmapCache(new Size(16, 16), glyphsCount);

				using (Graphics g = Graphics.FromImage(_ComboBoxCache.Bitmaps))
				{
					foreach (ComboBoxState state in states)
					{
						int dy = (int)state;
						Rectangle r = new Rectangle(new Point(0, dy * _ComboBoxCache.Size.Height), _ComboBoxCache.Size);
						// ComboBoxRenderer throws without visual styles (always so under Mono); the
						// classic button is drawn then.
						if (ComboBoxRenderer.IsSupported)
							ComboBoxRenderer.DrawDropDownButton(g, r, state);
						else
							ControlPaint.DrawComboButton(g, r, state == ComboBoxState.Pressed ? ButtonState.Pushed : state == ComboBoxState.Disabled ? ButtonState.Inactive : ButtonState.Normal);
					}
				}
			}
		}


		protected void DrawProgressBar(Graphics g, Rectangle r, int colorIndex)
		{
			using (Brush brush = new SolidBrush(_ProgressBarColors[colorIndex]))
				g.FillRectangle(brush, r);

			int x = r.Left + 1, right = r.Right - 1;
			// The shading lines are inset by one pixel on each side, so they are skipped when the
			// rectangle is under 2 pixels wide.
			if (x <= right)
			{
				int y = r.Top;
				using (Pen pen = new Pen(_ProgressBarColors[colorIndex + 2]))
				{
					g.DrawLine(pen, x, y, right, y);

					y++;
					g.DrawLine(pen, x, y, right, y);

					y++;
					using (Pen pen2 = new Pen(_ProgressBarColors[colorIndex + 1]))
					{
						g.DrawLine(pen2, x, y, right, y);
						y++;
						g.DrawLine(pen2, x, y, right, y);
					}
				}
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ControlRenderer()
		{
		}

		public Size GetCheckBoxSize()
		{
			if (_CheckBoxCache == null)
				CreateCheckBoxCache();

			return _CheckBoxCache.Size;
		}

		public void DrawCheckBox(Graphics g, Point location, CheckBoxState state)
		{
			if (_CheckBoxCache == null)
				CreateCheckBoxCache();

			_CheckBoxCache.DrawBitmap(g, location, (int)state);
		}


		public Size GetRadioButtonSize()
		{
			if (_RadioButtonCache == null)
				CreateRadioButtonCache();

			return _RadioButtonCache.Size;
		}

		public void DrawRadioButton(Graphics g, Point location, RadioButtonState state)
		{
			if (_RadioButtonCache == null)
				CreateRadioButtonCache();

			_RadioButtonCache.DrawBitmap(g, location, (int)state);
		}


		public Size GetComboBoxSize()
		{
			if (_ComboBoxCache == null)
				CreateComboBoxCache();

			return _ComboBoxCache.Size;
		}

		public void DrawComboBox(Graphics g, Point location, ComboBoxState state)
		{
			if (_ComboBoxCache == null)
				CreateComboBoxCache();

			_ComboBoxCache.DrawBitmap(g, location, (int)state);
		}


		public void DrawProgressBar(Graphics g, Rectangle r, int val, int max)
		{
			g.DrawRectangle(Pens.Gray, r);

			// DrawRectangle covers Width + 1 by Height + 1 pixels. Offsetting by one and shrinking
			// by one leaves exactly the interior inside the outline.
			r.Offset(1, 1);
			r.Width -= 1;
			r.Height -= 1;

			DrawProgressBar(g, r, 0);

			// Scales the filled width by val/max; when max is 0 or less, val is read as a
			// percentage. With an inner width of 100, val 30 and max 60 fill 50 pixels, and with
			// max 0 they fill 30.
			r.Width = r.Width * val / (max > 0 ? max : 100);

			DrawProgressBar(g, r, 3);
		}

		public void DrawSortArrow(Graphics g, Rectangle r, SortOrder sortOrder, SortArrowStyle style, Color color)
		{
			Point[] arrow = null;

			// Ascending draws a triangle with its apex at the top centre and its base along the
			// bottom, and Descending flips it. Any other order, or a style other than Outline or
			// Fill, draws nothing.
			if (sortOrder == SortOrder.Ascending)
			{
				arrow = new Point[3];
				arrow[0] = new Point(r.Left + r.Width / 2, r.Top);
				arrow[1] = new Point(r.Right, r.Bottom);
				arrow[2] = new Point(r.Left, r.Bottom);
			}
			else if (sortOrder == SortOrder.Descending)
			{
				arrow = new Point[3];
				arrow[0] = new Point(r.Left + r.Width / 2, r.Bottom);
				arrow[1] = new Point(r.Right, r.Top);
				arrow[2] = new Point(r.Left, r.Top);
			}

			if (arrow != null)
				switch (style)
				{
					#region OUTLINE
					case SortArrowStyle.Outline:
						using (Pen pen = new Pen(color))
							g.DrawPolygon(pen, arrow);
						break;
					#endregion

					#region FILL
					case SortArrowStyle.Fill:
						using (Brush brush = new SolidBrush(color))
							g.FillPolygon(brush, arrow);
						break;
					#endregion
				}
		}
	}
}
