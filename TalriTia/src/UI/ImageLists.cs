using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace TalriTia.UI {
	/// <summary>Operations with ImageList</summary>
	public static class ImageLists {

		/// <summary>
		/// Combines two imagelists, drawing each image of one on top of each image of the other.
		/// </summary>
		/// <param name="container">Container to create new ImageList in, may be null if none to be used</param>
		/// <param name="il1">First image list</param>
		/// <param name="il2">Second image list</param>
		/// <param name="il1_over_il2">If true, first image list is overlayed on top of the second one (if false, opposite).</param>
		/// <returns>New image list (same properties as the first one), the combination of il1 index i1 and il2 index i2 is at i1*il2.Count+i2.</returns>
		public static ImageList CombineImageList(IContainer container, ImageList il1, ImageList il2, bool il1_over_il2) {
			// Both lists must share the same image size, because each combined image is drawn into
			// one cell of that size.
			if (il1.ImageSize != il2.ImageSize)
				throw new Exception("The image lists should have the same size");
			ImageList newimlist = null;
			int c1 = il1.Images.Count;
			int c2 = il2.Images.Count;
			// One output image is made for every pair, e.g. 3 and 4 images give 12; if either list
			// is empty, null is returned.
			int c = c1 * c2;
			if (c > 0) { //there are some objects
				if (container != null) //without container, there may be issues with proper destruction
					newimlist = new ImageList(container);
				else
					newimlist = new ImageList();

				newimlist.ColorDepth = il1.ColorDepth;
				newimlist.ImageSize = il1.ImageSize;
				newimlist.TransparentColor = il1.TransparentColor;
				var sz = newimlist.ImageSize;
				int w = sz.Width, h = sz.Height;

				// All combinations are drawn side by side into one strip, w*c pixels wide, that is
				// then split by AddStrip.
				var bmTgt = new Bitmap(w * c, h);
				try {
					var gTgt = Graphics.FromImage(bmTgt);
					try {
						var brushClear = new SolidBrush(il1.TransparentColor);
						try {
							int offsetTgt = 0;
							for (int i1 = 0; i1 < c1; i1++) {
								for (int i2 = 0; i2 < c2; i2++) {
									// Each cell is cleared before its two images are drawn.
									gTgt.FillRectangle(brushClear, offsetTgt, 0, w, h);
									// The image drawn last ends up on top.
									if (il1_over_il2) {
										il2.Draw(gTgt, offsetTgt, 0, i2);
										il1.Draw(gTgt, offsetTgt, 0, i1);
									} else {
										il1.Draw(gTgt, offsetTgt, 0, i1);
										il2.Draw(gTgt, offsetTgt, 0, i2);
									}
									// The cell order is i1 outer and i2 inner, which gives the
									// documented index i1*c2+i2.
									offsetTgt += w;
								}
							}
							// AddStrip cuts the bitmap into images of the list's ImageSize, so the
							// bitmap must be exactly c cells wide.
							newimlist.Images.AddStrip(bmTgt);
							using (Graphics gLast = Graphics.FromImage(bmTgt))
								newimlist.Draw(gLast, 0, 0, newimlist.Images.Count - 1);
						} finally {
							if (brushClear != null) brushClear.Dispose();
						}
					} finally {
						if (gTgt != null) gTgt.Dispose();
					}
				} finally {
					if (bmTgt != null) bmTgt.Dispose();
				}
			}
			return newimlist;
		}

		/// <summary>
		/// Combines two imagelists, drawing each image of one on top of each image of the other.
		/// </summary>
		/// <param name="il1">First image list</param>
		/// <param name="il2">Second image list</param>
		/// <param name="il1_over_il2">If true, first image list is overlayed on top of the second one (if false, opposite).</param>
		/// <returns>New image list (same properties as the first one), the combination of il1 index i1 and il2 index i2 is at i1*il2.Count+i2.</returns>
		public static ImageList CombineImageList(ImageList il1, ImageList il2, bool il1_over_il2) {
			return CombineImageList(null, il1, il2, il1_over_il2);
		}
	}
}
