using System;
using System.Collections;

namespace TalriTia {

	/// <summary>Base class for parser settings</summary>
	public class ParserSettings {

		/// <summary>String delimiter character</summary>
		public char StrDel = '"';
		
		/// <summary>Section start character</summary>
		public char SectionStart = '[';

		/// <summary>Section end character</summary>
		public char SectionEnd = ']';

		/// <summary>
		/// These are the shared defaults; instances point to them until SetIdentChars gives them
		/// their own sets.
		/// </summary>
		protected static BitArray _IdentifierStartChars; //shared default set
		protected static BitArray _IdentifierChars; //shared default set
		/// <summary>
		/// Instances share the default BitArray objects, so changing the bits through these fields
		/// changes them for every instance that still uses the defaults.
		/// </summary>
		protected BitArray IdentStartChars = _IdentifierStartChars; //object's set (or _IdentifierStartChars by default)
		protected BitArray IdentChars = _IdentifierChars; //object's set (or _IdentifierChars by default)

		static ParserSettings() {
			_IdentifierStartChars = new BitArray(256);
			_IdentifierChars = new BitArray(256);
			CharToBitArray("_ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz", _IdentifierStartChars);
			CharToBitArray("_0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz.\\/", _IdentifierChars);
		}

		/// <summary>
		/// Only the low byte of each character is used as the index, and a null string leaves the
		/// array untouched.
		/// </summary>
		protected static void CharToBitArray(string s, BitArray ba) { //puts values into bit array
			if (s != null) {
				// The array is cleared first, so the string replaces the whole set rather than
				// adding to it.
				ba.Length=256;
				ba.SetAll(false);
				foreach (char c in s) ba[(byte)c] = true;
			}
		}

		/// <summary>
		/// Sets identifier characters.
		/// </summary>
		/// <param name="first">
		/// Optional. Possible first characters of the identifier. If not set, uses default (_A-Za-z)
		/// </param>
		/// <param name="others">
		/// Optional. Possible other characters of the identifier. If not set, uses default (_0-9A-Za-z./\)
		/// </param>
		public void SetIdentChars(string first, string others) {
			// A new BitArray is created so that the shared default sets are never overwritten.
			if (first != null) {
				IdentStartChars = new BitArray(256);
				CharToBitArray(first, IdentStartChars);
			} else
				IdentStartChars = _IdentifierStartChars;
			if (others != null) {
				IdentChars = new BitArray(256);
				CharToBitArray(others, IdentChars);
			} else
				IdentChars = _IdentifierChars;
		}

		/// <summary>
		/// Gets the identifier chars are set.
		/// </summary>
		/// <param name="first">Possible start characters.</param>
		/// <param name="others">Possible other characters.</param>
		public void GetIdentChars(out string first, out string others) {
			var f = new System.Text.StringBuilder();
			var o = new System.Text.StringBuilder();
			// Characters are returned in code order from 0 to 255, not in the order they were set.
			for (int j = 0; j < 256; j++) {
				if (IdentStartChars.Get(j)) f.Append((Char)j);
				if (IdentChars.Get(j)) o.Append((Char)j);
			}
			first = f.ToString();
			others = o.ToString();
		}

		/// <summary>
		/// Determines whether character is ident start char.
		/// </summary>
		/// <param name="c">Character to check</param>
		public bool IsIdentStartChar(char c) {
			// Only characters 0 to 255 can be in a set; anything higher is never an identifier
			// character.
			if (c >= 256) return false;
			return IdentStartChars.Get(c);
		}

		/// <summary>
		/// Determines whether character is ident char.
		/// </summary>
		/// <param name="c">Character to check</param>
		public bool IsIdentChar(char c) {
			if (c >= 256) return false;
			return IdentChars.Get(c);
		}
	}
}
