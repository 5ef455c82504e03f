/*
 * Holds count images of one size stacked vertically in a single bitmap. DrawBitmap draws one of
 * them by copying its slice, which starts imageIndex times the height down.
 */
using System.Drawing;
using System.Windows.Forms;


namespace TalriTia.UI
{
	public class BitmapCache
	{
		protected Image _Bitmaps;
		protected Size _Size;
		protected int _Count;

		public Image Bitmaps { get { return _Bitmaps; } }

		public Size Size { get { return _Size; } }

		public int Count { get { return _Count; } }


		public BitmapCache(Size size, int count)
		{
			_Size = size;
			_Count = count;

			_Bitmaps = new Bitmap(size.Width, size.Height * _Count);
		}

		public void DrawBitmap(Graphics g, Point location, int imageIndex)
		{
			g.DrawImage(_Bitmaps,
				location.X, location.Y,
				new Rectangle(new Point(0, imageIndex * Size.Height), _Size),
				GraphicsUnit.Pixel);
		}

	}
}
