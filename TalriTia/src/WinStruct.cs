/*
 * Defines a font record laid out byte for byte for native interop, a settings object for text
 * wrapping, and static helpers for byte/string conversion, casing, row splitting, wrapping,
 * indenting, joining, null-aware comparison, alignment mapping and lowest-bit search. StrWrapText
 * splits its input with StrSplitRows and takes its limits from WrapTextParams. StrAppendNewLine is
 * built on ObjectsListToString, and Compare for types uses CompareNulls before comparing names.
 * The helpers keep no shared state; some write into a StringBuilder the caller supplies.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace TalriTia {
	/// <summary>
	/// The header fields take 28 bytes, which leaves 64 bytes, or 32 UTF-16 chars, for the face
	/// name up to the fixed size of 92; hence at most 31 name chars plus a terminator.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 92)]
	public struct LOGFONT {
		[FieldOffset(0)]
		public Int32 lfHeight;
		[FieldOffset(4)]
		public Int32 lfWidth;
		[FieldOffset(8)]
		public Int32 lfEscapement;
		[FieldOffset(12)]
		public Int32 lfOrientation;
		[FieldOffset(16)]
		public Int32 lfWeight;
		[FieldOffset(20)]
		public byte lfItalic;
		[FieldOffset(21)]
		public byte lfUnderline;
		[FieldOffset(22)]
		public byte lfStrikeOut;
		[FieldOffset(23)]
		public byte lfCharSet;
		[FieldOffset(24)]
		public byte lfOutPrecision;
		[FieldOffset(25)]
		public byte lfClipPrecision;
		[FieldOffset(26)]
		public byte lfQuality;
		[FieldOffset(27)]
		public byte lfPitchAndFamily;
		/// <summary>
		/// Declared as one char, but it marks the start of the inline name buffer that runs to the
		/// end of the struct; the constructor writes past it through a pointer.
		/// </summary>
		[FieldOffset(28)]
		public char lfFaceName;

		public LOGFONT(String faceName, Int32 height, Int32 width) : this(faceName, height, width, 0, 0, 0) { }
		public LOGFONT(String faceName, Int32 height, Int32 width, Int32 escapement, Int32 orientation, byte quality) {
			if (String.IsNullOrEmpty(faceName)) throw new ArgumentException("Cannot be empty", "faceName");
			if (faceName.Length > 31) throw new ArgumentException("Max length is 31 chars", "faceName");
			lfHeight = height;
			lfWidth = width;
			lfEscapement = escapement;
			lfOrientation = orientation;
			lfWeight = 0;
			lfItalic = 0;
			lfUnderline = 0;
			lfStrikeOut = 0;
			// Character set, precisions and pitch are fixed here; of the options, only quality
			// comes from the caller.
			lfCharSet = 1;
			lfOutPrecision = 7;
			lfClipPrecision = 0;
			lfQuality = quality;
			lfPitchAndFamily = 242;
			unsafe
			{
				char[] chars = faceName.ToCharArray();
				// Pinning the field gives the buffer address; a 31-char name fills bytes 28 to 89
				// and its terminator takes bytes 90 and 91, the last slot.
				fixed (char* pFaceName = &lfFaceName) {
					IntPtr destPtr = new IntPtr(pFaceName);
					Marshal.Copy(chars, 0, destPtr, chars.Length);
					pFaceName[chars.Length] = '\0';
				}
			}
		}
	}

	// Helper class to specified text wrap parameters
	public class WrapTextParams {
		public int MaxLen = 80; // Wrap text to this length
		public char StrSep = '"'; // string enclosed between string separators will wrap only by string separators
		/// <summary>
		/// StrWrapText appends this before each segment its wrapping loop emits.
		/// </summary>
		public string Indent = "\t";
		public string Separators = " \t,;";

		public WrapTextParams(int maxLen) { MaxLen = maxLen; }
		public WrapTextParams(int maxLen, char strSep) : this(maxLen) { StrSep = strSep; }
		public WrapTextParams(int maxLen, string indent) : this(maxLen) { Indent = indent; }
		public WrapTextParams(int maxLen, char strSep, string indent) : this(maxLen, strSep) { Indent = indent; }
		public WrapTextParams(int maxLen, char strSep, string indent, string separators) : this(maxLen, strSep, indent) { Separators = separators; }
	}

	public static class Helpers {
		/// <summary>
		/// The IUnknown pointer from Marshal carries a reference that the caller owns and must
		/// release.
		/// </summary>
		public static IntPtr GetPtr(Object o) { return o == null ? IntPtr.Zero : Marshal.GetIUnknownForObject(o); }

		/// <summary>
		/// Each char is cut to its low 8 bits. Stop is clamped to the length but start is not, so
		/// start must lie within the string. For "abc" with start 1 and stop 10, stop becomes 3 and
		/// the result is the bytes of 'b' and 'c'. An empty range gives null, not an empty array.
		/// </summary>
		public static byte[] StrToBytes(string s, int start, int stop) {
			byte[] b = null;
			if (s != null) {
				stop = Math.Min(stop, s.Length);
				int len = stop - start;
				if (len > 0) {
					b = new byte[len];
					int i = start, j = 0;
					while (i < stop) b[j++] = (byte)s[i++];
				}
			}
			return b;
		}

		public static byte[] StrToBytes(string s) {
			if (s != null) return StrToBytes(s, 0, s.Length);
			return null;
		}

		/// <summary>
		/// Widens each byte to the char of the same code, the reverse of StrToBytes; an empty range
		/// gives null.
		/// </summary>
		public static string BytesToStr(byte[] b, int start, int stop) {
			string s = null;
			if (b != null) {
				stop = Math.Min(stop, b.Length);
				int len = stop - start;
				if (len > 0) {
					StringBuilder sb = new StringBuilder(len);
					for (int i = start; i < stop; ++i) sb.Append((Char)b[i]);
					s = sb.ToString();
				}
			}
			return s;
		}

		public static string StrValue(string s) {
			return s != null ? s : "";
		}

		/// <summary>
		/// Drops '_', space and tab, upper-cases the char after them, and lower-cases an uppercase
		/// letter whose previous char was uppercase when the next char is uppercase or a separator.
		/// The end of the string counts as uppercase ('A'). So "HTTP_SERVER" gives "HttpServer" and
		/// "my_name" gives "myName". The first char is never changed.
		/// </summary>
		public static string StrPascalCase(string s) {
			if (String.IsNullOrEmpty(s)) return s;
			StringBuilder ret = new StringBuilder();
			int len = s.Length;
			bool bWasUpper = false;
			bool bSeparator = false;
			bool bSeparated = false;
			for (int i = 0; i < len; ++i) {
				char c = s[i];
				if (c == '_' || c == ' ' || c == '\t') bSeparator = true;
				else {
					char nextChar = i < len - 1 ? s[i + 1] : 'A';
					bSeparated = (i > 0 && bWasUpper != false && (Char.IsUpper(nextChar) || nextChar == '_' || nextChar == ' ' || nextChar == '\t'));
					if (bSeparator) ret.Append(Char.ToUpper(s[i]));
					else if (bSeparated) ret.Append(Char.ToLower(s[i]));
					else ret.Append(s[i]);
					bSeparator = false;
					bSeparated = false;
				}
				bWasUpper = Char.IsUpper(c);
			}
			return ret.ToString();
		}

		public static string StrUpperChar(string s) {
			if (String.IsNullOrEmpty(s)) return s;
			int len = s.Length;
			return s.Substring(0, 1).ToUpper() + s.Substring(1, len - 1);
		}

		public static string StrLowerChar(string s) {
			if (String.IsNullOrEmpty(s)) return s;
			int len = s.Length;
			return s.Substring(0, 1).ToLower() + s.Substring(1, len - 1);
		}

		#region String-Wrap Methods
		/// <summary>
		/// Splits at '\n', dropping a '\r' just before it, and stores null for empty rows. A
		/// trailing '\n' adds no empty row. For "a\r\n\nb\n" the result is {"a", null, "b"}. Empty
		/// input gives null.
		/// </summary>
		public static string[] StrSplitRows(string s) {
			string[] rows = null;
			if (!String.IsNullOrEmpty(s)) {
				ArrayList ar = new ArrayList();
				int start = 0;
				// The loop's ++end steps past the '\n' that was found.
				for (int end = 0, len = s.Length; end < len; ++end) {
					start = end;
					end = s.IndexOf('\n', start);
					if (end < 0) end = len;
					int stop = end;
					// stop < len holds only when a '\n' was found, so a final '\r' with no '\n'
					// after it is kept.
					if (stop < len && stop > start && s[stop - 1] == '\r') --stop;
					if (stop > start) ar.Add(s.Substring(start, stop - start));
					else ar.Add(null);
				}
				if (ar.Count > 0) {
					rows = new string[ar.Count];
					ar.CopyTo(rows);
				}
			}
			return rows;
		}

		/// <summary>
		/// Rows are rejoined with "\r\n". Each row's leading whitespace, capped at MaxLen, becomes
		/// wrapIndent, which is repeated after every break inserted in that row.
		/// </summary>
		public static void StrWrapText(StringBuilder sb, string text, WrapTextParams p) {
			if (!String.IsNullOrEmpty(text)) {
				BitArray separators = new BitArray(65536);
				foreach (char sep in p.Separators) separators[sep] = true;
				string[] rows = StrSplitRows(text);
				if (rows != null) {
					bool bFirstRow = true;
					foreach (string row in rows) {
						if (bFirstRow) bFirstRow = false;
						else sb.Append("\r\n");
						if (!String.IsNullOrEmpty(row)) {
							int rowLen = row.Length, j = 0;
							for (; j < rowLen; ++j) if (j >= p.MaxLen || row[j] != ' ' && row[j] != '\t') break;
							string wrapIndent = j > 0 ? row.Substring(0, j) : null;
							j = 0;
							int charCount = 0, lineStart = 0, lineBreak = 0;
							while (j < rowLen) {
								int lastBreak = lineBreak;
								// Scans forward and records the last separator that lies outside
								// StrSep quotes. Scanning goes on past MaxLen while inside quotes,
								// or while no break beyond lineStart has been found, so a long
								// word or quoted string yields a line longer than MaxLen.
								for (bool bStr = false; j < rowLen && (bStr || charCount < p.MaxLen || lastBreak == lineStart); ++charCount, ++j) {
									char readChar = row[j];
									if (readChar == p.StrSep) bStr = !bStr;
									else if (!bStr && readChar < 256 && separators[readChar]) lastBreak = j;
								}
								// If the row ended before MaxLen, or no break was found, the whole
								// scanned span becomes the line.
								if (charCount < p.MaxLen || lastBreak <= lineStart) lastBreak = j;
								if (lastBreak > lineStart) {
									int lineLen = lastBreak - lineStart;
									// A break on whitespace is dropped. A break on another
									// separator such as ',' stays at the end of the line.
									if (lastBreak < rowLen && row[lastBreak] != ' ' && row[lastBreak] != '\t') ++lineLen;
									sb.Append(p.Indent);
									sb.Append(row.Substring(lineStart, lineLen));
									if (lastBreak < rowLen) {
										sb.Append("\r\n");
										sb.Append(wrapIndent);
									}
									// Example with MaxLen 10 and row "aaaa bbbb cccc": the break
									// at 9 emits Indent+"aaaa bbbb" and a newline; the next pass
									// reaches the row end with a count of 4 and emits
									// Indent+"cccc" with no newline.
									lineBreak = lineStart = lastBreak + 1;
									// Carries over the count of chars already scanned past the
									// break, so the next line's length starts from them.
									charCount = j - lineStart;
								}
							}
							// Appends any chars the loop left unemitted, without Indent.
							if (lineStart < rowLen) sb.Append(row.Substring(lineStart, rowLen - lineStart));
						}
					}
				}
			}
		}

		public static string StrWrapText(string s, WrapTextParams p) {
			StringBuilder sb = new StringBuilder();
			StrWrapText(sb, s, p);
			// Gives null rather than an empty string when nothing was written.
			return sb.Length > 0 ? sb.ToString() : null;
		}
		#endregion

		/// <summary>
		/// Null or empty parts are skipped, so appending to a null s yields just newLine. If both
		/// are empty the result is "", not null.
		/// </summary>
		public static void StrAppendNewLine(ref string s, string newLine) { s = ObjectsListToString("\r\n", s, newLine); }

		/// <summary>
		/// Prefixes indentStr to each line, keeping its '\n'. A line that is only "\n" or "\r\n"
		/// gets no indent, so with two spaces "a\r\n\r\nb" becomes "  a\r\n\r\n  b".
		/// </summary>
		public static void StrIndentText(StringBuilder target, string indentStr, string text) {
			if (!String.IsNullOrEmpty(text)) {
				int j, length = text.Length;
				int i = 0;
				do {
					j = text.IndexOf('\n', i, length - i);
					if (j >= 0) ++j;
					else j = length;
					if (j > i) {
						if (j > i + 2 || j == i + 2 && text[i] != '\r' || j == i + 1 && text[i] != '\n') target.Append(indentStr);
						target.Append(text, i, j - i);
					}
					i = j;
				} while (i < length);
			}
		}

		public static string StrIndentText(string indentStr, string text) {
			StringBuilder ret = new StringBuilder();
			StrIndentText(ret, indentStr, text);
			return ret.ToString();
		}

		/// <summary>
		/// Items that are null or whose ToString is empty are skipped along with their separator.
		/// prefix and suffix wrap each kept item. A null collection gives null; a collection with
		/// no kept items gives "".
		/// </summary>
		public static string ObjectsListToString(string sep, ICollection c, string prefix, string suffix) {
			StringBuilder sb = null;
			if (c != null) {
				sb = new StringBuilder();
				bool bFirstAdded = true;
				foreach (Object o in c) if (o != null) {
						string s = o.ToString();
						if (!String.IsNullOrEmpty(s)) {
							if (bFirstAdded) bFirstAdded = false;
							else if (!String.IsNullOrEmpty(sep)) sb.Append(sep);
							if (prefix != null) sb.Append(prefix);
							sb.Append(s);
							if (suffix != null) sb.Append(suffix);
						}
					}
			}
			return sb != null ? sb.ToString() : null;
		}

		public static string ObjectsListToString(string sep, ICollection c) { return ObjectsListToString(sep, c, null, null); }
		public static string ObjectsListToString(string sep, params Object[] c) { return ObjectsListToString(sep, (ICollection)c); }

		/// <summary>
		/// Returns true only when both are non-null, meaning the caller must compare them itself.
		/// Otherwise res places null after non-null.
		/// </summary>
		public static bool CompareNulls(object o1, object o2, ref int res) {
			bool res1 = false;
			if (o1 == null && o2 == null) res = 0;
			else if (o1 == null) res = 1;
			else if (o2 == null) res = -1;
			else res1 = true;
			return res1;
		}

		/// <summary>
		/// Null and empty count as equal and sort last even when descending, because descending
		/// only negates the comparison of two non-empty strings.
		/// </summary>
		public static int Compare(String s1, String s2, bool ignoreCase, bool descending) {
			int ret = 0;
			bool bEmpty1 = String.IsNullOrEmpty(s1), bEmpty2 = String.IsNullOrEmpty(s2);
			if (bEmpty1 && bEmpty2 != false) ret = 0;
			else if (bEmpty1) ret = 1;
			else if (bEmpty2) ret = -1;
			else {
				ret = String.Compare(s1, s2, ignoreCase);
				if (descending) ret = -ret;
			}
			return ret;
		}

		/// <summary>
		/// Nulls sort last whatever the direction, as with strings.
		/// </summary>
		public static int Compare(IComparable o1, IComparable o2, bool descending) {
			int ret = 0;
			if (o1 == null && o2 == null) ret = 0;
			else if (o1 == null) ret = 1;
			else if (o2 == null) ret = -1;
			else {
				ret = o1.CompareTo(o2);
				if (descending) ret = -ret;
			}
			return ret;
		}

		/// <summary>
		/// Compares the 64-bit values, so pointers order the same on 32- and 64-bit processes.
		/// </summary>
		public static int Compare(IntPtr p1, IntPtr p2, bool descending) {
			long l1 = p1.ToInt64(), l2 = p2.ToInt64();
			int ret = 0;
			if (l1 < l2) ret = -1;
			else if (l1 > l2) ret = 1;
			return !descending ? ret : -ret;
		}

		/// <summary>
		/// Orders by simple type name, ignoring case, so types with the same name in different
		/// namespaces compare equal.
		/// </summary>
		public static int Compare(Type t1, Type t2, bool descending) {
			int ret = 0;
			if (CompareNulls(t1, t2, ref ret)) ret = Compare(t1.Name, t2.Name, true, descending);
			return ret;
		}

		/// <summary>
		/// Rounds a non-negative v up to a multiple of a positive granularity: v 10 with
		/// granularity 4 gives 13/4 = 3, times 4 = 12.
		/// </summary>
		public static int ApplyGranularity(int v, int granularity) { return ((v + granularity - 1) / granularity) * granularity; }

		public static void ContentToStringAlignment(ContentAlignment ca, out StringAlignment hsa, out StringAlignment vsa) {
			switch (ca) {
			case ContentAlignment.TopLeft: hsa = StringAlignment.Near; vsa = StringAlignment.Near; break;
			case ContentAlignment.TopCenter: hsa = StringAlignment.Center; vsa = StringAlignment.Near; break;
			case ContentAlignment.TopRight: hsa = StringAlignment.Far; vsa = StringAlignment.Near; break;
			case ContentAlignment.MiddleLeft: hsa = StringAlignment.Near; vsa = StringAlignment.Center; break;
			case ContentAlignment.MiddleCenter: hsa = StringAlignment.Center; vsa = StringAlignment.Center; break;
			case ContentAlignment.MiddleRight: hsa = StringAlignment.Far; vsa = StringAlignment.Center; break;
			case ContentAlignment.BottomLeft: hsa = StringAlignment.Near; vsa = StringAlignment.Far; break;
			case ContentAlignment.BottomCenter: hsa = StringAlignment.Center; vsa = StringAlignment.Far; break;
			case ContentAlignment.BottomRight: hsa = StringAlignment.Far; vsa = StringAlignment.Far; break;
			// Unknown values fall back to top-left.
			default: hsa = StringAlignment.Near; vsa = StringAlignment.Near; break;
			}
		}

		/// <summary>
		/// Clamps to min..max with both ends included; RangeCheck below treats max as excluded.
		/// </summary>
		public static int RangeLimit(int value, int min, int max) {
			return value < min ? min : value > max ? max : value;
		}

		public static bool RangeCheck(int value, int min, int max) {
			return value >= min && value < max;
		}
	}

	public static class Bits {
		/// <summary>
		/// Isolates the lowest set bit: 12 (1100) gives 4, and 0 gives 0 because of unsigned
		/// wraparound.
		/// </summary>
		public static uint LowerBit(uint bits) { return bits & ~(bits - 1); }
		/// <summary>
		/// Binary search over masks on the isolated bit. For 0x28, LowerBit gives 0x08; 0x0F hits,
		/// 0x33 misses (+2), 0x55 misses (+1), so the result is 3. Zero gives -1.
		/// </summary>
		public static int FirstOne(byte bits) {
			if (bits == 0) return -1;
			int ret = 0;
			bits = (byte)LowerBit(bits);
			if ((bits & 0x0F) == 0) ret += 4;
			if ((bits & 0x33) == 0) ret += 2;
			if ((bits & 0x55) == 0) ret += 1;
			return ret;
		}
		/// <summary>
		/// The same search with five masks over 32 bits, giving 0 to 31, or -1 for zero.
		/// </summary>
		public static int FirstOne(uint bits) {
			if (bits == 0) return -1;
			int ret = 0;
			bits = LowerBit(bits);
			if ((bits & 0x0000FFFF) == 0) ret += 16;
			if ((bits & 0x00FF00FF) == 0) ret += 8;
			if ((bits & 0x0F0F0F0F) == 0) ret += 4;
			if ((bits & 0x33333333) == 0) ret += 2;
			if ((bits & 0x55555555) == 0) ret += 1;
			return ret;
		}
	}
}
