/*
 * Checks the general helpers. These cover the section-based text parser and its identifier
 * settings, string and bit utilities, text wrapping and indenting, the LOGFONT layout, simple type
 * names, rectangle arithmetic, the nullable value wrapper, byte sources and timeout checks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Threading;
using TalriTia;
using Xunit;

namespace Tests.TalriTia
{
	public class HelpersTests
	{
		[Fact]
		public void ParserWalksSectionsAndParsesValues()
		{
			// The blank section "[ ]" is passed over, and section names are trimmed, so "[ Two ]"
			// is found as "Two".
			var p = new Parser("[one]\r\nx = -12\r\n[ ]\r\n[ Two ]\r\nname = \"a [b]\" IP 10.0.0.1\r\n");
			string s;
			p.ResetSections();
			Assert.True(p.FindNextSection(out s));
			Assert.Equal("one", s);
			int v = 0;
			Assert.True(p.ParseIdentifier(out s) && p.SkipChar('=') && p.ParseInt(out v));
			Assert.Equal("x", s); Assert.Equal(-12, v);
			// The lookup stays within the current section, so "name" from section Two is not found
			// while the parser is in section one.
			Assert.Equal(-1, p.LookupText("name"));
			Assert.True(p.FindNextSection(out s));
			Assert.Equal("Two", s);
			Assert.False(p.FindNextSection(out s));

			// Section lookup ignores case, so "TWO" finds "Two".
			Assert.True(p.FindSection("TWO"));
			Assert.True(p.ParseIdentifier(out s) && p.SkipChar('=') && p.ParseString(out s));
			// The quoted string keeps its brackets and spaces.
			Assert.Equal("a [b]", s);
			uint ip = 0;
			// "ipx" is longer than the "IP" in the text and does not match. "ip" matches "IP"
			// because the flag allows a case difference.
			Assert.False(p.SkipText("ipx", true));
			Assert.True(p.SkipText("ip", true) && p.ParseIpAddr(out ip));
			Assert.Equal(0x0A000001u, ip);
			Assert.False(p.FindSection("three"));
		}

		[Fact]
		public void ParserSettingsIdentCharsAreOwnedPerInstance()
		{
			var ps = new ParserSettings();
			// By default letters start an identifier, digits may only follow, and a non-ASCII
			// letter is not accepted.
			Assert.True(ps.IsIdentStartChar('a') && !ps.IsIdentStartChar('1') && ps.IsIdentChar('1') && !ps.IsIdentChar('\u0161'));
			ps.SetIdentChars("#", "-#");
			string f, o;
			ps.GetIdentChars(out f, out o);
			// The new set replaces the default one, and the follow-on characters come back in code
			// order: '#' (0x23) before '-' (0x2D).
			Assert.Equal("#", f); Assert.Equal("#-", o);
			Assert.False(ps.IsIdentStartChar('a'));
			// A new instance still has the default sets, so the change above stayed with its own
			// instance.
			Assert.True(new ParserSettings().IsIdentStartChar('a'));
		}

		[Fact]
		public void HelpersStringsAndBits()
		{
			// "\r\n" and "\n" both end a row, and an empty row comes back as null.
			Assert.Equal(new[] { "a", null, "b" }, Helpers.StrSplitRows("a\r\n\nb"));
			Assert.Equal("helloWorld", Helpers.StrPascalCase("hello_world"));
			// A run of capitals is lowered except for its first letter and the last one, which
			// starts the next word.
			Assert.Equal("AbcDef", Helpers.StrPascalCase("ABCDef"));
			Assert.Equal("Ab", Helpers.StrUpperChar("ab"));
			Assert.Equal("a, 3", Helpers.ObjectsListToString(", ", "a", null, "", 3));
			Assert.Equal("ab\u00e9", Helpers.BytesToStr(Helpers.StrToBytes("xab\u00e9"), 1, 9));
			Assert.True(Helpers.Compare("b", null, true, true) < 0 && Helpers.Compare("a", "B", true, false) < 0 && Helpers.Compare("a", "B", true, true) > 0);
			// 10 is rounded up to the next multiple of 4, which is 12.
			Assert.Equal(12, Helpers.ApplyGranularity(10, 4));
			Assert.Equal(5, Helpers.RangeLimit(9, 0, 5));
			// The upper bound is exclusive, so 5 lies outside 0..5.
			Assert.False(Helpers.RangeCheck(5, 0, 5));
			// 12 is 1100 in binary, and its lowest set bit is worth 4.
			Assert.Equal(4u, Bits.LowerBit(12));
			// FirstOne gives the index of the lowest set bit, or -1 when no bit is set.
			Assert.Equal(3, Bits.FirstOne((byte)0x08));
			Assert.Equal(-1, Bits.FirstOne((byte)0));
			Assert.Equal(8, Bits.FirstOne(0x100u));
			Assert.Equal(31, Bits.FirstOne(0x80000000u));
		}

		[Fact]
		public void StrWrapTextKeepsLongWordsWhole()
		{
			var p = new WrapTextParams(10, '"', "");
			// With a width of 10, a word longer than the width is not split but placed alone on
			// its own line.
			Assert.Equal("aa bb\r\ncccccccccccccccc\r\ndd", Helpers.StrWrapText("aa bb cccccccccccccccc dd", p));
			// Text between the quote characters stays on one line even though it has spaces.
			Assert.Equal("aa,\r\n\"b b b b b\"\r\nc", Helpers.StrWrapText("aa,\"b b b b b\" c", p));
			// An empty line is kept, and "\n" line ends come out as "\r\n".
			Assert.Equal("ab\r\n\r\ncd", Helpers.StrWrapText("ab\n\ncd", new WrapTextParams(40, '"', "")));
		}

		[Fact]
		public void StrIndentTextIndentsEveryNonEmptyLine()
		{
			Assert.Equal(">ab\n>c", Helpers.StrIndentText(">", "ab\nc"));
			// Only non-empty lines get the prefix, and each line keeps its own line end.
			Assert.Equal(">a\r\n\r\n\n>b", Helpers.StrIndentText(">", "a\r\n\r\n\nb"));
		}

		[Fact]
		public void LogFontKeepsItsArguments()
		{
			var lf = new LOGFONT("Arial", 12, 5, 900, 0, 4);
			Assert.Equal(12, lf.lfHeight); Assert.Equal(5, lf.lfWidth); Assert.Equal(900, lf.lfEscapement);
			Assert.Equal(4, lf.lfQuality);
			GCHandle h = GCHandle.Alloc(new[] { lf }, GCHandleType.Pinned);
			// The face name starts at byte 28: five 4-byte ints and eight single bytes come first,
			// as in the Win32 LOGFONT layout.
			try { Assert.Equal("Arial", Marshal.PtrToStringUni(h.AddrOfPinnedObject() + 28)); }
			finally { h.Free(); }
			// The face name field holds 31 characters plus a terminator, so 32 characters are too
			// many; an empty name is rejected as well.
			Assert.Throws<ArgumentException>(() => new LOGFONT(new string('x', 32), 1, 1));
			Assert.Throws<ArgumentException>(() => new LOGFONT("", 1, 1));
		}

		[Fact]
		public void TypeHelpersSimpleNames()
		{
			// Primitives come out as C# keywords, and other types by their short names with the
			// array rank kept.
			Assert.Equal("int", TypeHelpers.TypeGetSimpleName(typeof(int)));
			Assert.Equal("string[]", TypeHelpers.TypeGetSimpleName(typeof(string[])));
			Assert.Equal("Guid", TypeHelpers.TypeGetSimpleName(typeof(Guid)));
			Assert.Equal("Guid[]", TypeHelpers.TypeGetSimpleName(typeof(Guid[])));
			Assert.Equal("int[,]", TypeHelpers.TypeGetSimpleName(typeof(int[,])));
			Assert.Equal("int[][]", TypeHelpers.TypeGetSimpleName(typeof(int[][])));
		}

		[Fact]
		public void RectanglesLayoutAndBounds()
		{
			Rectangle r = Rectangles.ByExtents(1, 2, 11, 22);
			Assert.Equal(new Rectangle(1, 2, 10, 20), r);
			// The left edge moves by 1 and the right edge by 3. From x 1 to 11 this gives x 2 to
			// 14, so the width becomes 12.
			Assert.True(Rectangles.MoveExtents(ref r, 1, 0, 3, 0));
			Assert.Equal(new Rectangle(2, 2, 12, 20), r);
			Assert.True(Rectangles.IsNull(new Rectangle(0, 0, 5, 0)));
			// Rectangles that only touch at a corner (5,5) count as near.
			Assert.True(Rectangles.IsNear(new Rectangle(0, 0, 5, 5), new Rectangle(5, 5, 1, 1)));
			r = new Rectangle(0, 0, 10, 4);
			Rectangles.LayoutRectangle(ref r, ContentAlignment.BottomRight, new Rectangle(100, 100, 50, 40), new Margins(1, 2, 3, 4));
			// Margins are left, right, top, bottom. The right limit is 150 - 2 = 148, and 148 - 10
			// gives x 138. The bottom limit is 140 - 4 = 136, and 136 - 4 gives y 132.
			Assert.Equal(new Point(138, 132), r.Location);
			Rectangles.LayoutRectangle(ref r, ContentAlignment.MiddleCenter, new Rectangle(0, 0, 51, 40), null);
			// Centring rounds down: (51 - 10) / 2 = 20.5 gives 20, and (40 - 4) / 2 = 18.
			Assert.Equal(new Point(20, 18), r.Location);
			Assert.Equal(new Rectangle(1, 3, 47, 33), Rectangles.ApplyMargins(new Margins(1, 2, 3, 4), new Rectangle(0, 0, 50, 40)));
			// The float rectangle spans 0.5..3.5. The whole pixels inside it are 1..3, and the
			// ones covering it are 0..4.
			Assert.Equal(new Rectangle(1, 1, 2, 2), Rectangles.RectInbounding(new RectangleF(0.5f, 0.5f, 3f, 3f)));
			Assert.Equal(new Rectangle(0, 0, 4, 4), Rectangles.RectOutbounding(new RectangleF(0.5f, 0.5f, 3f, 3f)));

			var list = new List<Rectangle>();
			bool opt = false;
			Rectangles.StripRects(new Rectangle(10, 0, 10, 10), new Rectangle(0, 0, 10, 5), list, ref opt);
			// Rows 0..5, covered by both rectangles, merge into one 20-wide strip, and rows 5..10
			// keep the right-hand part. The flag comes back true here and stays false for the
			// disjoint pair below.
			Assert.Equal(new[] { new Rectangle(0, 0, 20, 5), new Rectangle(10, 5, 10, 5) }, list);
			Assert.True(opt);
			list.Clear(); opt = false;
			Rectangles.StripRects(new Rectangle(0, 0, 5, 5), new Rectangle(10, 10, 5, 5), list, ref opt);
			Assert.Equal(2, list.Count);
			Assert.False(opt);
		}

		static List<Rectangle> Strip(Rectangle r1, Rectangle r2)
		{
			var list = new List<Rectangle>();
			bool opt = false;
			var t = new Thread(() => Rectangles.StripRects(r1, r2, list, ref opt));
			t.Start();
			// A call that does not return within 200 ms fails the test instead of hanging the run.
			if (!t.Join(200)) { t.Abort(); t.Join(); throw new Exception("StripRects loops"); }
			return list;
		}

		[Fact]
		public void StripRectsUsesUpAFullWidthUpperRect()
		{
			// The upper rectangle spans all of the lower one's width, so only the part of the
			// lower one below y 10 is left: y 10 to 25, height 15.
			Assert.Equal(new[] { new Rectangle(0, 0, 20, 10), new Rectangle(5, 10, 10, 15) }, Strip(new Rectangle(0, 0, 20, 10), new Rectangle(5, 5, 10, 20)));
			// A rectangle lying wholly inside the other adds nothing.
			Assert.Equal(new[] { new Rectangle(0, 0, 20, 20) }, Strip(new Rectangle(0, 0, 20, 20), new Rectangle(5, 5, 5, 5)));
		}

		[Fact]
		public void NValIsNullUntilAValueIsWritten()
		{
			NVal<int> n = 5;
			Assert.Equal(5, (int)n);
			Assert.Equal("5", new NVal<int>(n).ToString());
			var nul = NVal.Int;
			Assert.True(nul.IsNull);
			Assert.Null(nul.ToString());
			// Reading the value of a null wrapper throws, and so does clearing IsNull, since no
			// value would be left to show.
			Assert.Throws<Exception>(() => (int)nul);
			Assert.Throws<Exception>(() => n.IsNull = false);
			n.IsNull = true;
			Assert.True(new NVal<int>(n).IsNull);
		}

		[Fact]
		public void ByteSourceFromBytesAndStrings()
		{
			ByteSourceBase b = new byte[] { 1, 2, 3 }, s = "a\u0142";
			var buf = new byte[4];
			b.CopyTo(buf, 1, 1, 2);
			s.CopyTo(buf, 0, 1, 1);
			// CopyTo takes the destination offset, then the source offset, then the count. Bytes 2
			// and 3 go to slots 1 and 2, and from the string each character gives one byte, so
			// U+0142 gives its low byte 0x42.
			Assert.Equal(new byte[] { 0x42, 2, 3, 0 }, buf);
			Assert.Equal(3, b.GetCount()); Assert.Equal(2, s.GetCount()); Assert.Equal((byte)'a', s[0]);
			Assert.Equal(0, ((ByteSourceBase)(string)null).GetCount());
		}

		[Fact]
		public void TimeoutsCheckElapsedTime()
		{
			DateTime t0 = new DateTime(2024, 1, 1);
			// The limit is met once the elapsed time reaches it: 2 s against 1.5 s passes, and 10
			// ms against 10 ms passes too.
			Assert.True(Timeouts.CheckSec(t0, t0.AddSeconds(2), 1.5));
			Assert.False(Timeouts.CheckSec(t0, t0.AddSeconds(1), 2));
			Assert.True(Timeouts.CheckMs(t0, t0.AddMilliseconds(10), 10));
			// The forms without an end time measure against the current time, and a start in the
			// future never counts as elapsed.
			Assert.False(Timeouts.CheckMs(DateTime.Now.AddSeconds(5), 1));
			Assert.True(Timeouts.CheckSec(DateTime.Now.AddSeconds(-2), 1.0));
		}
	}
}
