using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TalriTia.UI {
   /// <summary>
   /// Paint handlers draw into the off-screen bitmap _Buf. OnPaint then copies the clip rectangle
   /// from it onto the screen.
   /// </summary>
   public class BufPanel: UserControl {
      /// <summary>
      ///  This controls size of bitmaps:
      ///  the dimensions are always rounded up to the nearest multiple
      ///  of BufGranularity.
      /// </summary>
      public const int BufGranularity = 256;

      /// <summary>
      ///  Off-screen buffer area.
      /// </summary>
      protected Bitmap _Buf;
      /// <summary>
      ///  The area that has been invalidated (and thus must be repainted),
      ///  relative the the current state of the buffer.
      ///  Increase it by calls to Invalidate.
      /// </summary>
      protected Rectangle _InvalidatedArea = Rectangle.Empty;
      /// <summary>
      ///  The area of the buffer that has been painted at least once.
      ///  It can be used to repair the buffer after its resize.
      /// </summary>
      protected Rectangle _PaintedArea = Rectangle.Empty;

      private System.ComponentModel.IContainer components;

      /// <summary>
      ///  Create a buffered draw area, click-receptive.
      ///  User calls go into the buffer.
      ///  Intrinsic calls like OnPaint form the buffer.
      /// </summary>
      public BufPanel()
      {
         InitializeComponent();
         SetStyle( ControlStyles.UserPaint, true);
         SetStyle( ControlStyles.AllPaintingInWmPaint, true);
         // With Opaque set, no background is erased before OnPaint, which always covers the clip
         // from the buffer.
         SetStyle( ControlStyles.Opaque, true);
         SetStyle( ControlStyles.Selectable, true);
         SetStyle( ControlStyles.UserMouse, true);

         Invalidate();
      }
 
      /// <summary>
      /// Invalidate part of the client area.
      /// Only client area may be invalidated,
      /// everything else will be buffered.
      /// </summary>
      /// <param name="r"></param>
      public void Invalidate( Rectangle r) {
         // Areas are merged into one bounding rectangle, which OnPaint later redraws into the
         // buffer. base.Invalidate only schedules the screen update.
         if( !Rectangles.IsNull(r)) {
            if( !Rectangles.IsNull(_InvalidatedArea)) {
               _InvalidatedArea = Rectangle.Union( _InvalidatedArea, r);
            }
            else {
               _InvalidatedArea = r;
            }
            base.Invalidate(r);
         }
      }
      /// <summary>
      /// Invalidate client area.
      /// Only client area may be invalidated,
      /// everything else will be buffered.
      /// </summary>
      public new void Invalidate() {
         // The halved origin keeps Right and Bottom in range: -1073741824 + 2147483647 =
         // 1073741823. Later scroll offsets cannot overflow either. OnPaint clips this to the
         // client area.
         _InvalidatedArea = new Rectangle( Int32.MinValue / 2, Int32.MinValue / 2, Int32.MaxValue, Int32.MaxValue);
         base.Invalidate();
      }

      /// <summary>
      ///  Paint the internal buffer only.
      ///  Ignore _InvalidatedArea, mark newly revealed area invalid
      ///  only if instructed so.
      /// </summary>
      /// <param name="delta"> x amounts to moving right, y amounts to moving down </param>
      /// <param name="invalidate"> instructs to paint newly revealed area </param>
      public void ScrollBuffer( Point delta, bool invalidate) {
         if( delta.X != 0 || delta.Y != 0) {
            ScrollBitmap( _Buf, ClientRectangle, delta);
            // The pending area moves with the picture, so it still marks the same content.
            _InvalidatedArea.Offset( delta);
            if( invalidate) {
               if( delta.X < 0) {
                  // The content moved left and exposed a strip at the right edge. With a width of
                  // 300 and delta.X of -20, the strip is x 280 to 300.
                  Invalidate( new Rectangle( ClientSize.Width + delta.X, 0, -delta.X, ClientSize.Height));
               }
               else if( delta.X > 0) {
                  Invalidate( new Rectangle( 0, 0, delta.X, ClientSize.Height));
               }
               if( delta.Y < 0) {
                  Invalidate( new Rectangle( 0, ClientSize.Height + delta.Y, ClientSize.Width, -delta.Y));
               }
               else if( delta.Y > 0) {
                  Invalidate( new Rectangle( 0, 0, ClientSize.Width, delta.Y));
               }
            }
            // Every pixel changed on screen, so the whole control is redrawn from the buffer.
            base.Invalidate();
         }
      }
      /// <summary>
      ///  Paint the internal buffer only.
      ///  Ignore _InvalidatedArea, mark newly revealed area invalid
      ///  only if instructed so.
      /// </summary>
      /// <param name="delta"> x amounts to moving right, y amounts to moving down </param>
      /// <param name="invalidate"> instructs to paint newly revealed area </param>
      public void ScrollBuffer( Rectangle r, Point delta, bool invalidate) {
         // Only single-axis scrolls are moved in memory. A diagonal delta repaints the whole of r
         // instead.
         if( delta.X != 0 && delta.Y != 0) {
            Invalidate( r);
         }
         else {
            if( delta.X != 0 || delta.Y != 0) {
               if( !Rectangles.IsNull(_InvalidatedArea)) {
                  ScrollRect( ref _InvalidatedArea, r, delta);
               }
               ScrollBitmap( _Buf, r, delta);
               if( invalidate) {
                  if( delta.X < 0) {
                     Invalidate( Rectangles.ByExtents( r.Right + delta.X, r.Top, r.Right, r.Bottom));
                  }
                  else if( delta.X > 0) {
                     Invalidate( Rectangles.ByExtents( r.Left, r.Top, r.Left + delta.X, r.Bottom));
                  }
                  else if( delta.Y < 0) {
                     Invalidate( Rectangles.ByExtents( r.Left, r.Bottom + delta.Y, r.Right, r.Bottom));
                  }
                  else {
                     Invalidate( Rectangles.ByExtents( r.Left, r.Top, r.Right, r.Top + delta.Y));
                  }
               }
               // r is a copy, so this only marks the shifted destination for the screen update.
               r.Offset( delta);
               base.Invalidate( r);
            }
         }
      }
 
      /// <summary>
      ///  Helper procedure that applies a granularity rule to size.
      /// </summary>
      protected void AllocBuffer( ref Bitmap buf, Size s, bool invalidate) {
         // The bitmap is replaced when it is too small, or at least twice the needed size in
         // either dimension. This keeps reallocation rare during resizing.
         if( buf == null || buf.Size.Width < s.Width || buf.Size.Height < s.Height || buf.Size.Width >= 2 * s.Width || buf.Size.Height >= 2 * s.Height) {
            int bufWidth = Helpers.ApplyGranularity( s.Width, BufGranularity);
            int bufHeight = Helpers.ApplyGranularity( s.Height, BufGranularity);
            System.Diagnostics.Trace.WriteLine( string.Format( "AllocBuffer: size = {0}, req = {1}", new Size( bufWidth, bufHeight), s));
            // The copied content is cropped to the new bitmap, so the painted area shrinks to the
            // requested size.
            if( invalidate) { /// Just must not forget to repaint freshly created area.
               if( bufWidth < _PaintedArea.Width) {
                  _PaintedArea.Width = s.Width;
               }
               if( bufHeight < _PaintedArea.Height) {
                  _PaintedArea.Height = s.Height;
               }
            }
            Bitmap newBuf = new Bitmap( bufWidth, bufHeight);
            // Old content is kept at the top-left. The caller's field receives the new bitmap
            // through ref.
            if( buf != null) { /// Copy contents from the old bitmap into the new one.
               using( Graphics g = Graphics.FromImage( newBuf)) {
                  g.DrawImage( buf, 0, 0);
               }
               buf.Dispose();
            }
            buf = newBuf;
         }
      }

      /// <summary>
      ///  Move part of rectangle.
      ///  If some point of r is covered by sr, move (scroll) that point.
      /// </summary>
      /// <param name="r">rectangle</param>
      /// <param name="sr">scrolling area</param>
      /// <param name="delta">change of the rectangle, r</param>
      protected void ScrollRect( ref Rectangle r, Rectangle sr, Point delta) {
         // Right and Bottom are exclusive, hence the -1 for the far corners.
         bool hitLeftTop = sr.Contains( r.Location);
         bool hitRightTop = sr.Contains( r.Right - 1, r.Top);
         bool hitRightBottom = sr.Contains( r.Right - 1, r.Bottom - 1);
         bool hitLeftBottom = sr.Contains( r.Left, r.Bottom - 1);
         // An edge moves only when both of its corners lie inside sr.
         Rectangles.MoveExtents( ref r,
            (hitLeftTop && hitLeftBottom) ? delta.X : 0,
            (hitLeftTop && hitRightTop) ? delta.Y : 0,
            (hitRightTop && hitRightBottom) ? delta.X : 0,
            (hitRightBottom && hitLeftBottom) ? delta.Y : 0);
      }

      /// <summary>
      ///  Low-level memory scroller.
      /// </summary>
      /// <param name="b">bitmap</param>
      /// <param name="r">area to scroll</param>
      /// <param name="delta">change of the area</param>
      protected void ScrollBitmap( Bitmap b, Rectangle r, Point delta) {
         if( b != null) {
            r.Intersect( new Rectangle( 0, 0, b.Width, b.Height));
            // w and h are the overlap between source and destination. A delta as large as r leaves
            // nothing to copy.
            int w = r.Width - Math.Abs( delta.X);
            int h = r.Height - Math.Abs( delta.Y);
            if( w > 0 && h > 0) {
               // Scan0 points at r's top-left corner. Each pixel is 4 bytes in Format32bppArgb,
               // and Stride is the byte distance between rows.
               BitmapData bd = b.LockBits( r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
               int[] iv = new int[ bd.Width];
               // With delta (-3, 0), from is Scan0 + 12 and to is Scan0.
               IntPtr from = bd.Scan0 +
                  ((delta.X < 0) ? -delta.X : 0) * 4 +
                  ((delta.Y < 0) ? -delta.Y : 0) * bd.Stride;
               IntPtr to = bd.Scan0 +
                  ((delta.X > 0) ? delta.X : 0) * 4 +
                  ((delta.Y > 0) ? delta.Y : 0) * bd.Stride;
               // Rows are walked away from the direction of movement, so each source row is read
               // before it is overwritten. Each row is read whole into iv before being written
               // back.
               if( delta.Y <= 0) { /// move up or remain at the same level
                  for( int hn = 0; hn < h; hn++) {
                     Marshal.Copy( from, iv, 0, w);
                     Marshal.Copy( iv, 0, to, w);
                     from = from + bd.Stride;
                     to = to + bd.Stride;
                  }
               }
               else { /// move down
                  from = from + ((h - 1) * bd.Stride);
                  to = to + ((h - 1) * bd.Stride);
                  for( int hn = 0; hn < h; hn++) {
                     Marshal.Copy( from, iv, 0, w);
                     Marshal.Copy( iv, 0, to, w);
                     from = from - bd.Stride;
                     to = to - bd.Stride;
                  }
               }
               b.UnlockBits( bd);
            }
         }
      }

      /// <summary>
      ///  Paint the buffer, make it up to date (or larger).
      ///  Copy the buffer onto the screen.
      /// </summary>
      protected override void OnPaint(PaintEventArgs e) {
         // These are the strips beyond the last painted size, which need fresh painting after the
         // control grows.
         Rectangle rightPart = new Rectangle( _PaintedArea.Width, 0, e.ClipRectangle.Right - _PaintedArea.Width, _PaintedArea.Height);
         Rectangle bottomPart = new Rectangle( 0, _PaintedArea.Height, e.ClipRectangle.Right, e.ClipRectangle.Bottom - _PaintedArea.Height);
         AllocBuffer( ref _Buf, ClientSize, true);
         using( Graphics g = Graphics.FromImage( _Buf)) {
            if( !Rectangles.IsNull( rightPart)) {
               g.SetClip( rightPart);
               // base.OnPaint raises Paint with the buffer's Graphics, so handlers draw into the
               // buffer.
               base.OnPaint( new PaintEventArgs( g, rightPart));
            }
            if( !Rectangles.IsNull( bottomPart)) {
               g.SetClip( bottomPart);
               base.OnPaint( new PaintEventArgs( g, bottomPart));
            }
            // The area is cleared before painting. A handler calling Invalidate(Rectangle)
            // therefore adds new area, and the loop repaints it.
            while( !Rectangles.IsNull( _InvalidatedArea)) {
               _InvalidatedArea.Intersect( ClientRectangle);
               PaintEventArgs pea = new PaintEventArgs( g, _InvalidatedArea);
               g.SetClip( _InvalidatedArea);
               _InvalidatedArea = Rectangle.Empty;
               base.OnPaint( pea);
            }
         }
         // After painting, the whole client area counts as painted.
         _PaintedArea.Size = ClientSize;
         e.Graphics.DrawImage( _Buf, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
      }

      protected override void Dispose( bool disposing) {
         if( disposing && components != null) {
            components.Dispose();
         }
         if( disposing && _Buf != null) {
            _Buf.Dispose();
         }
         base.Dispose( disposing);
      }

      private void InitializeComponent() {
         components = new System.ComponentModel.Container();
         AutoScaleMode = AutoScaleMode.Font;
      }
   }
}
