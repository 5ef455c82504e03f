/*
 * Integer rectangle arithmetic on System.Drawing types: building and adjusting rectangles by their
 * edges, breaking two rectangles into a list of strips and merging them where possible, placing a
 * rectangle by alignment and margins, and rounding float rectangles inward or outward. StripRects
 * builds on IsNull, IsNear, ByExtents and MoveExtents, and LayoutRectangle builds on CalcPosition.
 * Right and Bottom are exclusive, as in Rectangle itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace TalriTia {
	public class Rectangles {
		public static Rectangle ByExtents(int left, int top, int right, int bottom) {
			return new Rectangle(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// Each delta moves one edge, with positive values moving right or down. E.g. {0,0,10,10}
		/// with a left delta of 2 becomes {2,0,8,10}: Offset moves the left edge and the width
		/// change keeps the right edge still. Returns whether any delta was non-zero, not whether
		/// the result is valid.
		/// </summary>
		public static bool MoveExtents(ref Rectangle r, int leftDelta, int topDelta, int rightDelta, int bottomDelta) {
			r.Offset(leftDelta, topDelta);
			r.Width += rightDelta - leftDelta;
			r.Height += bottomDelta - topDelta;
			return (leftDelta != 0) || (topDelta != 0) || (rightDelta != 0) || (bottomDelta != 0);
		}

		public static bool IsNull(Rectangle r) {
			// A zero or negative width or height counts as null.
			return (r.Width <= 0) || !(r.Height > 0);
		}

		public static bool IsNear(Rectangle r1, Rectangle r2) {
			// Touching counts as near, because edges are compared with <= and >=. So r1 ending at
			// x=10 and r2 starting at x=10 are near.
			return (r1.Left <= r2.Right) && (r1.Right >= r2.Left) && (r1.Top <= r2.Bottom) && (r1.Bottom >= r2.Top);
		}

		/// <summary>
		/// Appends rectangles covering r1 and r2 to list. It sets optimized when pieces were merged
		/// or recut and never clears it.
		/// </summary>
		public static void StripRects(Rectangle r1, Rectangle r2, List<Rectangle> list, ref bool optimized) {
			bool n1, n2;

			do {
				n1 = IsNull(r1);
				n2 = IsNull(r2);
				if (n1 || n2) {
					if (!n1) {
						list.Add(r1);
						return;
					}
					else if (n2)
						return;
					else
						list.Add(r2);
					return;
				}

				// From here on, r1 is the upper rectangle; the swapped call does the work.
				if (r1.Top > r2.Top) {
					StripRects(r2, r1, list, ref optimized);
					return;
				}
			
				// Rectangles that do not touch are added unchanged after the loop.
				if (!IsNear(r1, r2))
					break;

				if ((r1.Left == r2.Left) && (r1.Width == r2.Width)) {
					list.Add(ByExtents(r1.Left, r1.Top, r1.Right, Math.Max(r1.Bottom, r2.Bottom)));
					optimized = true;
					return;
				}
			
				if ((r1.Left <= r2.Left) && (r1.Right >= r2.Right)) {
					list.Add(r1);
					// r1 spans r2's full width, so the part of r2 covered by r1 is cut off from
					// its top, and r1 is used up.
					MoveExtents(ref r2, 0, r1.Height - (r2.Top - r1.Top), 0, 0);
					r1 = Rectangle.Empty;
					optimized = true;
					continue;
				}

				// With the same top, a narrower r1 lying inside r2 is swapped so the covering case
				// applies. Otherwise the shared band becomes one strip spanning both. E.g.
				// {0,0,10,5} and {5,0,10,8} give {0,0,15,5}, leaving r1 empty and r2 as
				// {5,5,10,3}.
				if (r1.Top == r2.Top) {
					if ((r1.Left >= r2.Left) && (r1.Right <= r2.Right)) {
						StripRects(r2, r1, list, ref optimized);
						return;
					}

					list.Add(ByExtents(Math.Min(r1.Left, r2.Left), r1.Top, Math.Max(r1.Right, r2.Right), Math.Min(r1.Bottom, r2.Bottom)));
					int dy = Math.Min(r1.Height, r2.Height);

					MoveExtents(ref r1, 0, dy, 0, 0);
					MoveExtents(ref r2, 0, dy, 0, 0);
					optimized = true;
					continue;
				}

				// Here r1 starts higher. The part of r1 above r2's top becomes its own strip, and
				// r1 is trimmed to start at r2's top so the next pass hits the same-top case. If
				// r1 ends before r2 starts, r1 is used up and optimized stays as it was.
				int my = r2.Top - r1.Top;

				list.Add(new Rectangle(r1.Left, r1.Top, r1.Width, my));
				if (my < r1.Height)
					optimized = true;
				MoveExtents(ref r1, 0, my, 0, 0);
			}while(true);

			list.Add(r1);
			list.Add(r2);
		}

		/// <summary>
		/// Offset of an element along one axis within clientWidth. Center ignores both margins and
		/// truncates: client 100 and element 20 give 40, while Far with a far margin of 5 gives 75.
		/// </summary>
		public static int CalcPosition(StringAlignment sa, int elementWidth, int clientWidth, int nearMargin, int farMargin) {
			int result = 0;

			switch(sa) {
				case StringAlignment.Near:
					result = nearMargin;
					break;
				case StringAlignment.Center:
					result = (clientWidth - elementWidth) / 2;
					break;
				case StringAlignment.Far:
					result = clientWidth - elementWidth - farMargin;
					break;
			}
			return result;
		}

		/// <summary>
		/// Only the location changes, never the size; a null margins object counts as zero margins.
		/// </summary>
		public static void LayoutRectangle(ref Rectangle r, StringAlignment hsa, StringAlignment vsa, Rectangle clientArea, Margins margins) {
			if (margins != null)
				r.Location = new Point(clientArea.Left + CalcPosition(hsa, r.Width, clientArea.Width, margins.Left, margins.Right),
					clientArea.Top + CalcPosition(vsa, r.Height, clientArea.Height, margins.Top, margins.Bottom));
			else
				r.Location = new Point(clientArea.Left + CalcPosition(hsa, r.Width, clientArea.Width, 0, 0),
					clientArea.Top + CalcPosition(vsa, r.Height, clientArea.Height, 0, 0));
		}

		public static void LayoutRectangle(ref Rectangle r, ContentAlignment pos, Rectangle clientArea, Margins margins) {
			StringAlignment hsa, vsa;

			Helpers.ContentToStringAlignment(pos, out hsa, out vsa);
			// The ContentAlignment is turned into the two StringAlignment values the other
			// overload takes.
			LayoutRectangle(ref r, hsa, vsa, clientArea, margins);
		}

		/// <summary>
		/// Margins are subtracted without clamping, so margins wider than r give a negative width
		/// or height.
		/// </summary>
		public static Rectangle ApplyMargins(Margins m, Rectangle r) {
			return new Rectangle(r.Left + m.Left, r.Top + m.Top, r.Width - m.Left - m.Right, r.Height - m.Top - m.Bottom);
		}

		/// <summary>
		/// Largest integer rectangle inside r: {0.5,0.5,3.2,2.0} gives {1,1,2,1}.
		/// </summary>
		public static Rectangle RectInbounding(RectangleF r) {
			int x = (int)Math.Ceiling(r.Left), y = (int)Math.Ceiling(r.Top);

			return new Rectangle(x, y, (int)Math.Floor(r.Right) - x, (int)Math.Floor(r.Bottom) - y);
		}

		/// <summary>
		/// Smallest integer rectangle containing r: {0.5,0.5,3.2,2.0} gives {0,0,4,3}.
		/// </summary>
		public static Rectangle RectOutbounding(RectangleF r) {
			int x = (int)Math.Floor(r.Left), y = (int)Math.Floor(r.Top);

			return new Rectangle(x, y, (int)Math.Ceiling(r.Right) - x, (int)Math.Ceiling(r.Bottom) - y);
		}
	}
}
