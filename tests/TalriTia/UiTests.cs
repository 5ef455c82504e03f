/*
 * These are xUnit tests for the TalriTia.UI controls. Each test puts a control in a real shown
 * form, pumps the message loop so painting and layout happen, and then checks the result: pixels
 * read back from bitmaps, values recorded by callbacks, or the control's public state. Mouse input
 * is simulated by calling the protected OnMouse handlers through reflection, so no real pointer is
 * needed. The shared helpers NewForm and Pump must be used together: every check depends on
 * messages queued by Show or Invalidate having been processed first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using TalriTia.UI;
using Xunit;

namespace Tests.TalriTia
{
	public class UiTests
	{
		static Form NewForm(Control c)
		{
			// The form is placed at the origin with a fixed 400×200 client area, so that the pixel
			// coordinates the tests read from the docked control are predictable.
			var f = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), ClientSize = new Size(400, 200) };
			c.Dock = DockStyle.Fill;
			f.Controls.Add(c);
			f.Show();
			Pump();
			return f;
		}

		static void Pump()
		{
			// A single DoEvents can leave paint messages that were queued by earlier ones. Five
			// rounds with short sleeps give invalidations and layout time to finish before the
			// asserts run.
			for (int i = 0; i < 5; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
		}

		/// <summary>
		/// Searches all nested children and takes the first match. If no control has that name,
		/// indexing the empty result throws.
		/// </summary>
		static T Find<T>(Control c, string name) where T : Control { return (T)c.Controls.Find(name, true)[0]; }

		static void Mouse(Control c, string ev, int x, int y)
		{
			// The protected On<event>(MouseEventArgs) handler is looked up on Control and invoked
			// directly. This runs the control's mouse logic without a real pointer or window
			// focus.
			typeof(Control).GetMethod("On" + ev, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(MouseEventArgs) }, null)
				.Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		}

		/// <summary>
		/// The order MouseMove, then MouseDown, then MouseUp mimics a real click. Controls that
		/// track a hover item on move need the move first.
		/// </summary>
		static void Click(Control c, int x, int y) { Mouse(c, "MouseMove", x, y); Mouse(c, "MouseDown", x, y); Mouse(c, "MouseUp", x, y); }

		static int Argb(Bitmap b, int x, int y) { return b.GetPixel(x, y).ToArgb(); }

		[Fact]
		public void BufPanelRepaintsOnlyInvalidatedAreaAndScrolls()
		{
			var p = new BufPanel();
			Color c = Color.Red;
			var clips = new List<Rectangle>();
			// Each paint records its clip rectangle and fills it with the captured color c. Which
			// color a pixel shows therefore tells which paint last covered it.
			p.Paint += (s, e) => { clips.Add(e.ClipRectangle); using (var b = new SolidBrush(c)) e.Graphics.FillRectangle(b, e.ClipRectangle); };
			using (Form f = NewForm(p))
			{
				// The first full paint happened in red during NewForm. From here on, only newly
				// repainted areas turn blue.
				c = Color.Blue;
				clips.Clear();
				p.Invalidate(new Rectangle(0, 0, 10, 10));
				Pump();
				// Exactly one paint, clipped to the 10×10 area, is expected: the panel must not
				// repaint the whole client area.
				Assert.Equal(new[] { new Rectangle(0, 0, 10, 10) }, clips);
				// After scrolling by 20 pixels, the blue square is expected at x 20–29. So (25,5)
				// is blue, while (35,5) to its right and (25,15) below it are still red.
				p.ScrollBuffer(new Point(20, 0), false);
				using (var bmp = new Bitmap(p.Width, p.Height))
				{
					p.DrawToBitmap(bmp, new Rectangle(Point.Empty, p.Size));
					Assert.Equal(Color.Blue.ToArgb(), Argb(bmp, 25, 5));
					Assert.Equal(Color.Red.ToArgb(), Argb(bmp, 35, 5));
					Assert.Equal(Color.Red.ToArgb(), Argb(bmp, 25, 15));
				}
			}
		}

		// The renderer draws for a shown list: under Mono, System.Drawing opening its own X display
		// before any window exists fails now and then.
		[Fact]
		public void ControlRendererDrawsGlyphsBarsAndArrows()
		{
			var r = new ControlRenderer();
			using (NewForm(new Label()))
			using (var bmp = new Bitmap(110, 40))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				// The bar is 101 wide with value 30 of maximum 60, so about half is filled. x 25
				// should be in the filled blue part and x 75 in the grey remainder.
				r.DrawProgressBar(g, new Rectangle(0, 0, 101, 10), 30, 60);
				Assert.Equal(Color.FromArgb(0, 128, 255).ToArgb(), Argb(bmp, 25, 6));
				Assert.Equal(Color.FromArgb(192, 192, 192).ToArgb(), Argb(bmp, 75, 6));
				r.DrawSortArrow(g, new Rectangle(0, 20, 10, 10), SortOrder.Ascending, SortArrowStyle.Fill, Color.Black);
				// For an ascending filled arrow in the 10×10 cell at y 20, the test expects a
				// black pixel near the bottom centre (5,28) and a white top-left corner (1,21).
				Assert.Equal(Color.Black.ToArgb(), Argb(bmp, 5, 28));
				Assert.Equal(Color.White.ToArgb(), Argb(bmp, 1, 21));
				Size cb = r.GetCheckBoxSize();
				r.DrawCheckBox(g, new Point(50, 20), CheckBoxState.CheckedNormal);
				r.DrawComboBox(g, new Point(80, 20), ComboBoxState.Normal);
				// The check box's size comes from the renderer, so the test only asks that some
				// pixel across its middle row is not white, rather than fixing an exact drawing.
				Assert.Contains(Enumerable.Range(50, cb.Width), x => Argb(bmp, x, 20 + cb.Height / 2) != Color.White.ToArgb());
				Assert.Contains(Enumerable.Range(80, 16), x => Argb(bmp, x, 28) != Color.White.ToArgb());
			}
			// A cache of two 2×3 images, apparently stacked vertically in one bitmap. Pixel (1,4)
			// lies in image 1 at (1,1), so drawing image 1 at (1,0) should put red at (2,1).
			var cache = new BitmapCache(new Size(2, 3), 2);
			((Bitmap)cache.Bitmaps).SetPixel(1, 4, Color.Red);
			using (var bmp = new Bitmap(4, 4))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				cache.DrawBitmap(g, new Point(1, 0), 1);
				Assert.Equal(Color.Red.ToArgb(), Argb(bmp, 2, 1));
			}
		}

		[Fact]
		public void PaletteEntriesAndFallbacks()
		{
			var p = new Palette();
			var ptr = new PalettePtr();
			// A default PalettePtr on a new palette resolves to a white background. A header that
			// is selected and hovered resolves to (0,224,224).
			Assert.Equal(Color.White, p.GetColor(ptr, PaletteElement.Back));
			var hdr = new PalettePtr(PaletteIndex.Header, PaletteField.Selected, PaletteHighlight.Hover);
			Assert.Equal(Color.FromArgb(0, 224, 224), p.GetColor(hdr, PaletteElement.Back));

			// Building from a single row color gives a palette with three entries. The selected
			// row background is expected to be (42,0,255), derived from (10,0,250).
			p = Palette.Build(null, null, new[] { Color.FromArgb(10, 0, 250) }, null, Color.Red, Color.Yellow);
			Assert.Equal(3, p.Count);
			var row = new PalettePtr(PaletteIndex.Row, PaletteField.Selected, PaletteHighlight.Normal);
			Assert.Equal(Color.FromArgb(42, 0, 255), p.GetColor(row, PaletteElement.Back));
			// Blending with black at weight 192 scales each channel to roughly 192/255 of the
			// first color. For example, 250·192/255 ≈ 188 and 10·192/255 ≈ 7.
			Assert.Equal(Color.FromArgb(7, 0, 188), Palette.MergeColors(Color.FromArgb(10, 0, 250), Color.Black, 192));

			// Entry 2 is replaced with an empty entry. The normal row's background then falls back
			// to white instead of the built color.
			p[2] = new PaletteEntry();
			row.Field = (int)PaletteField.Normal;
			Assert.Equal(Color.White, p.GetColor(row, PaletteElement.Back));
			var clone = (Palette)p.Clone();
			clone.SetColor(ptr, PaletteElement.Back, Color.Green);
			// Setting the default pointer's color on the clone changes the row lookup, which shows
			// the fallback path. The original palette keeps white, so Clone must copy the entries
			// rather than share them.
			Assert.Equal(Color.Green, clone.GetColor(row, PaletteElement.Back));
			Assert.Equal(Color.White, p.GetColor(row, PaletteElement.Back));
			hdr.Highlight = (int)PaletteHighlight.Normal;
			p[0].SetColor(hdr, PaletteElement.Fore, Color.Empty);
			// An empty color on entry 0's normal header foreground makes the lookup throw rather
			// than return Color.Empty.
			Assert.Throws<Exception>(() => p.GetColor(hdr, PaletteElement.Fore));
			// Removing entry 1 is rejected with ArgumentException. Removing entry 2 succeeds,
			// after which the row lookup that relied on it throws.
			Assert.Throws<ArgumentException>(() => p.RemoveAt(1));
			p.RemoveAt(2);
			Assert.Throws<Exception>(() => p.GetColor(row, PaletteElement.Back));
		}

		/// <summary>
		/// A test fixture holding a shown CsListView with Name, check box, progress and combo
		/// columns. Its callbacks record the rows painted, the items asked about and the toggles,
		/// so the tests can check how the list uses them.
		/// </summary>
		class Grid : IDisposable
		{
			public CsListView Lv = new CsListView();
			public Form Form;
			public Control List;
			public ColInfo Check, Combo;
			public bool[] Checked = new bool[3];
			public bool KeepHeight;
			/// <summary>
			/// This maps item index to row offset. It is refilled on every paint through
			/// GetRowInfoCallback, and ClickCheck reads it, so it holds the offsets of the last
			/// paint.
			/// </summary>
			public Dictionary<int, int> RowOfs = new Dictionary<int, int>();
			public List<string> Calls = new List<string>();
			public HashSet<int> Items = new HashSet<int>();

			public Grid()
			{
				Lv.AddColumn(new ColInfo("Name", ColContentType.Text, 80));
				Check = (ColInfo)Lv.AddColumn(new ColInfo("On", ColContentType.CheckBox, 60) { SortMarker = SortOrder.Ascending });
				Lv.AddColumn(new ColInfo("Load", ColContentType.Progress, 80));
				Combo = (ColInfo)Lv.AddColumn(new ColInfo("Mode", ColContentType.ComboBox, 80) { SortMarker = SortOrder.Descending });
				// When KeepHeight is set, each row reports itself as unchanged, so the list should
				// reuse its earlier height.
				Lv.GetRowInfoCallback = (s, ri) => { RowOfs[ri.ItemIndex] = ((RowInfo)ri).Ofs; if (KeepHeight) ri.Changed = false; };
				Lv.GetTextCallback = (CsListView s, int i, IColInfo c, out string t) => { Items.Add(i); t = "Item " + i; };
				// Index -1 can come from header cells, so the Checked array is only read for item
				// indexes 0 and above.
				Lv.GetCheckBoxCallback = (CsListView s, int i, IColInfo c, out CheckState cs, out string t) => { Items.Add(i); cs = i >= 0 && Checked[i] ? CheckState.Checked : CheckState.Unchecked; t = null; };
				Lv.SetCheckBoxCallback = (s, i, c) => { Items.Add(i); Calls.Add("check " + i); if (i >= 0) Checked[i] = !Checked[i]; };
				Lv.GetProgressCallabck = (CsListView s, int i, IColInfo c, out int v, out int m) => { Items.Add(i); v = i * 40; m = 100; };
				Lv.GetComboBoxCallback = (CsListView s, int i, IColInfo c, out int sel, out string[] l) => { Items.Add(i); sel = 0; l = null; };
				Lv.ItemCount = 3;
				Form = NewForm(Lv);
				// The rows are drawn on the list's single BufPanel child. Clicks go there, not to
				// the CsListView itself.
				List = Lv.Controls.OfType<BufPanel>().Single();
			}

			/// <summary>
			/// Asks the list to update and then pumps, so that RowOfs is filled by the new paint.
			/// </summary>
			public void Repaint() { Lv.UpdateList(); Pump(); }

			// Clicks the check box of an item, at the row offsets of the last paint.
			public void ClickCheck(int item) { Click(List, Check.Ofs + 8, RowOfs[item] + 9); }

			public void Dispose() { Form.Dispose(); }
		}

		[Fact]
		public void CsListViewPaintsRowsAndTogglesCheckBoxes()
		{
			using (var g = new Grid())
			{
				Assert.Equal(new[] { 0, 1, 2 }, g.RowOfs.Keys.OrderBy(k => k));
				// Rows are expected to be 19 pixels apart.
				Assert.Equal(19, g.RowOfs[1] - g.RowOfs[0]);
				g.ClickCheck(1);
				Assert.Equal(new[] { "check 1" }, g.Calls);
				Assert.True(g.Checked[1]);
				// The check column is expected to start at 81: one pixel past the 80-wide Name
				// column.
				Assert.Equal(80 + 1, g.Check.Ofs);
				g.Lv.ItemCount = 2;
				g.RowOfs.Clear();
				g.Repaint();
				// After shrinking to two items, only rows 0 and 1 may be painted.
				Assert.Equal(new[] { 0, 1 }, g.RowOfs.Keys.OrderBy(k => k));
			}
		}

		[Fact]
		public void CsListViewRowsKeepTheirHeightWhenUnchanged()
		{
			using (var g = new Grid())
			{
				g.KeepHeight = true;
				g.Repaint();
				g.Repaint();
				Assert.Equal(19, g.RowOfs[1] - g.RowOfs[0]);
				g.ClickCheck(1);
				Assert.Equal(new[] { "check 1" }, g.Calls);
			}
		}

		[Fact]
		public void CsListViewHeaderSortArrowIsNoItem()
		{
			using (var g = new Grid())
			{
				// The point halfway between the top and the first row lies in the header. For
				// example, with the first row at 23, y becomes 10.
				int y = (g.RowOfs[0] - 3) / 2;
				// This clicks 6 pixels inside the right edge of the sort-marked columns, where the
				// sort arrow is drawn. For the check column that is 81 + 60 - 6 = 135.
				Click(g.List, g.Check.Ofs + g.Check.Width - 6, y);
				Click(g.List, g.Combo.Ofs + g.Combo.Width - 6, y);
				Pump();
				// A click on a header sort arrow must never reach an item callback with index -1.
				Assert.DoesNotContain(-1, g.Items);
			}
		}

		[Fact]
		public void CsListViewForgetsRowsThatAreGone()
		{
			using (var g = new Grid())
			{
				g.Lv.ItemCount = 0;
				g.Repaint();
				// RowOfs still holds the offset of row 1 from the first paint. A click there after
				// the items are gone must not toggle anything.
				g.ClickCheck(1);
				Assert.Empty(g.Calls);
			}
		}

		class Host
		{
			public string Name; public int Val;
			/// <summary>
			/// Equality and hashing use Name only, so a new Host with the same name stands for the
			/// same list entry.
			/// </summary>
			public override bool Equals(object o) { return o is Host h && h.Name == Name; }
			public override int GetHashCode() { return Name.GetHashCode(); }
		}

		[Fact]
		public void UpdatableListViewUpdatesSortsAndSelects()
		{
			var lv = new UpdatableListView { View = View.Details };
			lv.Columns.Add("Name"); lv.Columns.Add("Val");
			// The callbacks fill an item's text, give its key, and compare two hosts by name or
			// value, negated for descending order.
			lv.SetCallbacks((u, it, o) => { it.Text = ((Host)o).Name; it.SubItems[1].Text = ((Host)o).Val.ToString(); },
				(u, o) => ((Host)o).Name,
				(u, col, order, a, b) => (col.Index == 0 ? string.Compare(((Host)a).Name, ((Host)b).Name) : ((Host)a).Val - ((Host)b).Val) * (order == SortOrder.Descending ? -1 : 1));
			Host a = new Host { Name = "a", Val = 2 }, b = new Host { Name = "b", Val = 3 }, c = new Host { Name = "c", Val = 1 };
			using (Form f = NewForm(lv))
			{
				lv.SetItems(new[] { b, c, a });
				Func<string> names = () => string.Join("", lv.Items.Cast<ListViewItem>().Select(i => i.Text + i.SubItems[1].Text));
				Assert.Equal("b3c1a2", names());
				lv.SortBy(lv.Columns[1], SortOrder.Descending);
				Assert.Equal("b3a2c1", names());
				a.Val = 9;
				lv.UpdateItem(a);
				Assert.Equal("a9", lv.GetLvItem(a).Text + lv.GetLvItem(a).SubItems[1].Text);
				Host fresh = new Host { Name = "a", Val = 7 };
				// fresh equals a by name, so it updates a's row with value 7. GetItem then returns
				// fresh as the object stored for that row.
				lv.UpdateItem(fresh);
				Assert.Equal("a7", lv.GetLvItem(a).Text + lv.GetLvItem(a).SubItems[1].Text);
				Assert.Same(fresh, lv.GetItem(lv.GetLvItem(a)));
				lv.SetItems(new[] { c, a });
				// The descending Val sort set earlier still applies to the new items, so a (9)
				// comes before c (1).
				Assert.Equal("a9c1", names());
				Assert.Null(lv.GetLvItem(b));
				// Clicking column 0 is expected to sort by name descending (c before a). A second
				// click reverses this to ascending.
				typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lv, new object[] { new ColumnClickEventArgs(0) });
				Assert.Equal("c1a9", names());
				typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lv, new object[] { new ColumnClickEventArgs(0) });
				Assert.Equal("a9c1", names());
				lv.SelectItem(a, true);
				Assert.Same(a, lv.GetSelectedItem());
				lv.SelectItems(new[] { a, c }, true);
				Assert.Equal(2, lv.GetSelectedItems().Length);
				// Passing null clears the list.
				lv.SetItems(null);
				Assert.Empty(lv.Items);
			}
		}

		[Fact]
		public void DelayedCallRunsOnTheControlThread()
		{
			var l = new Label();
			using (Form f = NewForm(l))
			using (var dc = new DelayedCall(f))
			{
				// The UI thread's id is recorded so the test can check where the callback ran.
				int ui = System.Threading.Thread.CurrentThread.ManagedThreadId, got = 0, thread = 0;
				// a callback that throws ends neither the worker nor the program
				dc.Add(new DelayedCallDelegate(() => { throw new InvalidOperationException("callback"); }));
				// The two-argument delegate gets 7 and "done" as typed parameters and sets the
				// label text. Doing that from any other thread would break WinForms' thread rule.
				dc.Add(new DelayedCallDelegate2<int, string>((n, s) => { got = n; l.Text = s; thread = System.Threading.Thread.CurrentThread.ManagedThreadId; }), 7, "done");
				DateTime t0 = DateTime.Now;
				while (got == 0 && DateTime.Now - t0 < TimeSpan.FromSeconds(5)) Pump();
				// Because got is still 0 at the 5 s timeout, this check fails rather than hanging
				// if the call never arrives.
				Assert.Equal(7, got);
				Assert.Equal(ui, thread);
				Assert.Equal("done", l.Text);
			}
		}

		[Fact]
		public void CtrlValueEditsEachType()
		{
			var cv = new CtrlValue();
			int changes = 0;
			cv.ValueChanged += (s, e) => changes++;
			using (Form f = NewForm(cv))
			{
				cv.SetData(typeof(int), 5);
				Assert.Equal(5, cv.GetValue());
				var nud = cv.Controls.OfType<NumericUpDown>().Single();
				Assert.True(nud.Visible);
				nud.Value = 7;
				Assert.Equal(7, cv.GetValue());
				// Only the change made through the NumericUpDown is counted, not SetData.
				Assert.Equal(1, changes);
				cv.SetData(typeof(DayOfWeek), DayOfWeek.Friday);
				Assert.Equal(DayOfWeek.Friday, cv.GetValue());
				// An enum value switches to another editor and hides the numeric one.
				Assert.False(nud.Visible);
				cv.SetData(typeof(string), "abc", 4, 0, null);
				var tb = cv.Controls.OfType<TextBox>().Single();
				Assert.Equal(4, tb.MaxLength);
				Assert.Equal("abc", cv.GetValue());
				tb.Text = "";
				// An emptied text box reads back as null, not "".
				Assert.Null(cv.GetValue());
				cv.SetData(typeof(bool), true);
				Assert.Equal(true, cv.GetValue());
				cv.SetData(typeof(int), 3L);
				// A long given for an int type is not taken as the value, and reads back as 0.
				Assert.Equal(0, cv.GetValue());
				cv.SetData(typeof(DateTime), new DateTime(2024, 2, 3), 0, 0, "yyyy-MM-dd");
				Assert.Equal(new DateTime(2024, 2, 3), cv.GetValue());
				// typeof(object) has no editor, and SetData throws.
				Assert.Throws<Exception>(() => cv.SetData(typeof(object), null));
			}
		}

		[Fact]
		public void DlgFieldsHoldsTextFields()
		{
			using (var d = new DlgFields())
			{
				d.SetFields(80, 200, "Name", "Port", "Note");
				d.SetValues("pc", "9");
				// The width is expected to be 292: the 80 label width plus the 200 field width,
				// and 12 more.
				Assert.Equal(292, d.ClientSize.Width);
				d.Show();
				Pump();
				// Field names are matched regardless of case. A field without a value reads back
				// as "".
				Assert.Equal("pc", d.GetField("NAME"));
				Assert.Equal("9", d.GetField("port"));
				Assert.Equal("", d.GetField("Note"));
				Find<Button>(d, "BuOk").PerformClick();
				Assert.Equal(DialogResult.OK, d.DialogResult);
				d.Close();
			}
		}

		[Fact]
		public void DlgExceptionShowsDescriptionAndDetails()
		{
			string descr = null, details = null;
			int h0 = 0, h1 = 0;
			// ShowError blocks in a modal loop. The timer's ticks run inside that loop, inspect
			// the dialog and close it with OK.
			var t = new Timer { Interval = 200 };
			t.Tick += (s, e) =>
			{
				var d = Application.OpenForms.OfType<DlgException>().FirstOrDefault();
				if (d == null) return;
				t.Stop();
				descr = Find<TextBox>(d, "TbDescr").Text;
				details = Find<TextBox>(d, "TbDetails").Text;
				h0 = d.Height;
				Find<Button>(d, "BuDetails").PerformClick();
				h1 = d.Height;
				Find<Button>(d, "BuOk").PerformClick();
			};
			t.Start();
			Assert.Equal(DialogResult.OK, DlgException.ShowError(null, "Saving failed", new Exception("boom")));
			t.Dispose();
			Assert.Equal("Saving failed\r\n\r\nMessage: boom", descr);
			Assert.StartsWith("Details: System.Exception: boom", details);
			// Clicking Details is expected to grow the dialog by exactly 250 pixels.
			Assert.Equal(250, h1 - h0);
		}

		[Fact]
		public void ImageListsCombineEveryPair()
		{
			Func<Color, Rectangle, Bitmap> img = (c, r) => { var b = new Bitmap(8, 8); using (Graphics g = Graphics.FromImage(b)) { g.Clear(Color.Magenta); using (var br = new SolidBrush(c)) g.FillRectangle(br, r); } return b; };
			var il1 = new ImageList { ImageSize = new Size(8, 8), TransparentColor = Color.Magenta, ColorDepth = ColorDepth.Depth32Bit };
			var il2 = new ImageList { ImageSize = new Size(8, 8), TransparentColor = Color.Magenta, ColorDepth = ColorDepth.Depth32Bit };
			il1.Images.Add(img(Color.Red, new Rectangle(0, 0, 8, 8)));
			il1.Images.Add(img(Color.Green, new Rectangle(0, 0, 8, 8)));
			il2.Images.Add(img(Color.Blue, new Rectangle(0, 0, 2, 2)));
			il2.Images.Add(img(Color.Yellow, new Rectangle(6, 6, 2, 2)));
			// The result holds one image for every pair, with il1's index first. Image i has
			// il1[i/2] underneath and il2[i%2] drawn over it, where its magenta is transparent.
			ImageList c = ImageLists.CombineImageList(il1, il2, false);
			Assert.Equal(4, c.Images.Count);
			Color[] under = { Color.Red, Color.Red, Color.Green, Color.Green }, over = { Color.Blue, Color.Yellow, Color.Blue, Color.Yellow };
			for (int i = 0; i < 4; i++)
			{
				var b = (Bitmap)c.Images[i];
				Assert.Equal(under[i].ToArgb(), Argb(b, 4, 4));
				Assert.Equal(over[i].ToArgb(), Argb(b, i % 2 == 0 ? 1 : 7, i % 2 == 0 ? 1 : 7));
			}
			// With the flag set, image 1's corner at (7,7) shows il1's red where il2's yellow
			// showed before.
			Assert.Equal(Color.Red.ToArgb(), Argb((Bitmap)ImageLists.CombineImageList(il1, il2, true).Images[1], 7, 7));
			// Combining with an empty second list throws.
			Assert.Throws<Exception>(() => ImageLists.CombineImageList(il1, new ImageList(), true));
		}
	}
}
