/*
 * Scans a string with a forward cursor (_Start) bounded by a limit (_Stop), inside a current
 * section range that itself sits inside the whole range given to Assign. A section header is a
 * line starting with the settings' section-start character, followed by a name closed by the
 * section-end character on the same line. FindNextSection narrows the range to the text up to the
 * next header line. Skip, Check and Parse methods first skip blanks, line breaks included, then
 * match at the cursor, and they advance past the match only on success. Characters between two
 * string delimiters count as quoted, so line ends and searched characters inside them are ignored.
 */
using System;

namespace TalriTia
{
    public class Parser
    {
        #region LowLevelNavigation methods

        /// <summary>
        /// Three nested ranges over _Text: the whole range from Assign (_TextStart, _TextStop), the
        /// current section (_SectionStart, _SectionStop), and the cursor with its limit.
        /// </summary>
        protected string _Text;
        protected int _TextStart;
        protected int _TextStop;
        protected int _SectionStart;
        protected int _SectionStop;
        /// <summary>
        /// _Start is the read cursor. _Stop is the limit that forward scans respect; SetStopToEol
        /// narrows it to a line end, and ResetStop sets it back to the section stop.
        /// </summary>
        protected int _Start;
        protected int _Stop;

        protected bool IsSpace(char c)
        {
            return c == ' ' || c == '\t';
        }
        
        /// <summary>
        /// Uses Char.IsWhiteSpace, so line breaks count as blanks, unlike IsSpace, which accepts
        /// only space and tab.
        /// </summary>
        protected bool IsBlank(char c)
        {
            return Char.IsWhiteSpace(c);
        }

        protected bool IsEol(char c)
        {
            return c == '\r' || c == '\n';
        }

        /// <summary>
        /// Moves back to the first character of the line containing start, never before the section
        /// start.
        /// </summary>
        protected int FindBolR(int start)
        {
            while (start > _SectionStart && !IsEol(_Text[start - 1 ]))
                start--;
            return start;
        }

        /// <summary>
        /// Scans forward to the first CR or LF outside a quoted run, or to _Stop. Each string
        /// delimiter toggles the quoted state, so a quote left open carries the scan across line
        /// breaks up to _Stop.
        /// </summary>
        protected int FindEol(int start)
        {
            bool strDel = false;
            while (start < _Stop && (strDel || !IsEol(_Text[start])))
            {
                if (_Text[start] == _Settings.StrDel)
                    strDel = !strDel;
                start++;
            }
            return start;
        }

        protected void SetStopToEol()
        {
            _Stop = FindEol(_Start);
        }

        protected void ResetStop()
        {
            _Stop = _SectionStop;
        }

        /// <summary>
        /// Checks each line from the cursor on for a header: the section-start character after
        /// optional blanks, then a section-end character on the same line, with a non-empty trimmed
        /// name between them. On success the cursor sits just after the section-end character, and
        /// linePos is the position the scan of that line began from. On failure the cursor returns
        /// to where it was. A header with an empty name is passed over.
        /// </summary>
        protected bool FindSectionName(out string sectionName, out int linePos)
        {
            sectionName = null;
            linePos = 0;
            bool res = false;
            int pos = _Start;
            do 
            {
                linePos = _Start;
                if (SkipChar(_Settings.SectionStart))
                {
                    // Limits the search for the section-end character to the current line;
                    // ResetStop restores the section limit afterwards.
                    SetStopToEol();
                    int start = _Start;
                    bool sectionEndFound = FindChar(_Settings.SectionEnd);
                    ResetStop();
                    if (sectionEndFound)
                    {
                        string secName = _Text.Substring(start, _Start - start).Trim();
                        _Start++;
                        if (secName.Length > 0)
                        {
                            sectionName = secName;
                            res = true;
                            break;
                        }
                    }
                }
            } while (FindBol());

            if (!res)
                _Start = pos;
            return res;
        }

        #endregion

        #region general navigation methods

        public string Text { get { return _Text; } }
        public int Start { get { return _Start; } }
        public int Stop { get { return _Stop; } }
 
        /// <summary>
        /// Supplies the string delimiter, the section-start and section-end characters and the
        /// identifier character tests.
        /// </summary>
        protected ParserSettings _Settings = new ParserSettings();

        public Parser(string text, int start, int stop)
        {
            Assign(text, start, stop);
        }

        public Parser(string text, int start)
        {
            Assign(text, start);
        }

        public Parser(string text)
        {
            Assign(text);
        }

        /// <summary>
        /// Returns the cursor and limit to the current section bounds.
        /// </summary>
        public void Reset()
        {
            _Start = _SectionStart;
            _Stop = _SectionStop;
        }

        #endregion

        #region section navigation methods

        /// <summary>
        /// Sets the whole range, the section and the cursor to the same bounds, so the full range
        /// acts as one section until sections are searched.
        /// </summary>
        public void Assign(string text, int start, int stop)
        {
            _Text = text;
            _TextStart = _SectionStart = _Start = start;
            _TextStop = _SectionStop = _Stop = stop;
        }

        public void Assign(string text, int start)
        {
            // A null text gives an empty range.
            Assign(text, start, text != null ? text.Length : 0);
        }

        public void Assign(string text)
        {
            Assign(text, 0, text != null ? text.Length : 0);
        }

        /// <summary>
        /// Collapses the section to the text start, so the next FindNextSection scans from the
        /// beginning.
        /// </summary>
        public void ResetSections()
        {
            _SectionStart = _SectionStop = _TextStart;
        }

        /// <summary>
        /// Searches from the end of the previous section for the next header. The section then
        /// spans from just after that header to the start of the following header's line, or to the
        /// end of the text. Returns false when no header is left.
        /// </summary>
        public bool FindNextSection(out string sectionName)
        {
            sectionName = null;
            bool res = false;
            _SectionStart = _Start = _SectionStop;
            _SectionStop = _Stop = _TextStop;
            int linePos;
            if (FindSectionName(out sectionName, out linePos))
            {
                _SectionStart = _Start;
                string nextSectionName;
                // This second search only finds the boundary; the cursor is moved back to the
                // section start afterwards.
                if (FindSectionName(out nextSectionName, out linePos))
                    _SectionStop = linePos;
                else
                    _SectionStop = _Stop;
                _Start = _SectionStart;
                _Stop = _SectionStop;
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Restarts from the text start and stops at the first section whose name matches, ignoring
        /// case. On failure the section state is whatever the last search left.
        /// </summary>
        public bool FindSection(string sectionName)
        {
            bool res = false;
            ResetSections();
            string name;
            while (FindNextSection(out name)) 
            {
                bool eq = String.Compare(sectionName, name, true) == 0;
                res = eq;
                if (eq)
                    break;
            }
            return res;
        }

        #endregion

        #region skip methods

        /// <summary>
        /// Consumes one line break: CRLF, a lone CR or a lone LF.
        /// </summary>
        public bool SkipEol()
        {
            int start = _Start;
            if (_Start < _Stop && _Text[_Start] == '\r')
                _Start++;
            if (_Start < _Stop && _Text[_Start] == '\n')
                _Start++;
            return _Start > start;
        }

        public bool SkipSpaces()
        {
            int start = _Start;
            while (_Start < _Stop && IsSpace(_Text[_Start]))
                ++_Start;
            return _Start > start;
        }

        /// <summary>
        /// Moves backward over spaces and tabs, never before the section start.
        /// </summary>
        public bool SkipSpacesR()
        {
            int start = _Start;
            while (_Start > _SectionStart && IsSpace(_Text[_Start - 1]))
                --_Start;
            return _Start < start;
        }

        public bool SkipBlanks()
        {
            int start = _Start;
            while (_Start < _Stop && (IsBlank(_Text[_Start]) || _Text[_Start] == '\r' || _Text[_Start] == '\n'))
                ++_Start;
            return _Start > start;
        }

        public bool SkipBlanksR()
        {
            int start = _Start;
            while (_Start > _SectionStart && (IsBlank(_Text[_Start - 1]) || _Text[_Start - 1] == '\r' || _Text[_Start - 1] == '\n'))
                --_Start;
            return _Start < start;
        }

        /// <summary>
        /// Blanks, line breaks included, are skipped even when the character does not match, so the
        /// cursor can move on a false result.
        /// </summary>
        public bool SkipChar(char c, bool ignoreCase)
        {
            SkipBlanks();
            if (_Start < _Stop && (_Text[_Start] == c || (ignoreCase && Char.ToUpper(_Text[_Start]) == Char.ToUpper(c))))
            {
                ++_Start;
                return true;
            }
            return false;
        }

        public bool SkipChar(char c)
        {
            return SkipChar(c, false);
        }

        /// <summary>
        /// Needs all len characters before _Stop. A null or empty s returns false after the blanks
        /// are skipped.
        /// </summary>
        public bool SkipText(string s, bool ignoreCase)
        {
            bool res = false;
            SkipBlanks();
            if (!String.IsNullOrEmpty(s)) 
            {
                int len = s.Length;
                res = _Start <= _Stop - len && String.Compare(s, _Text.Substring(_Start, len), ignoreCase) == 0;
                if (res)
                    _Start += len;
            }
            return res;
        }

        public bool SkipText(string s)
        {
            return SkipText(s, false);
        }

        /// <summary>
        /// Clamps len to the characters left before _Stop and returns the count actually skipped.
        /// </summary>
        public int SkipText(int len)
        {
            len = Math.Min(len, _Stop - _Start);
            _Start += len;
            return len;
        }

        #endregion

        #region check methods

        /// <summary>
        /// Does not consume the character, but like SkipChar it moves the cursor past leading
        /// blanks.
        /// </summary>
        public bool CheckChar(char c, bool ignoreCase)
        {
            SkipBlanks();
            return (_Start < _Stop && (_Text[_Start] == c || (ignoreCase && Char.ToUpper(_Text[_Start]) == Char.ToUpper(c))));
        }

        public bool CheckChar(char c)
        {
            return CheckChar(c, false);
        }

        public bool CheckText(string s, bool ignoreCase)
        {
            bool res = false;
            SkipBlanks();
            if (!String.IsNullOrEmpty(s)) 
            {
                int len = s.Length;
                res = _Start <= _Stop - len && String.Compare(s, _Text.Substring(_Start, len), ignoreCase) == 0;
            }
            return res;
        }

        public bool CheckText(string s)
        {
            return CheckText(s, false);
        }

        /// <summary>
        /// Clamped like SkipText(int). text is null when nothing is left, and the cursor does not
        /// move, unlike in ReadText.
        /// </summary>
        public int CopyText(int len, out string text)
        {
            len = Math.Min(len, _Stop - _Start);
            if (len > 0)
                text = _Text.Substring(_Start, len);
            else
                text = null;
            return len;
        }

        public int ReadText(int len, out string text)
        {
            len = CopyText(len, out text);
            _Start += len;
            return len;
        }

        #endregion

        #region find methods

        /// <summary>
        /// Moves to the start of the next line. Returns false on the last line, where no line break
        /// is left to skip before _Stop.
        /// </summary>
        public bool FindBol()
        {
            FindEol();
            return SkipEol();
        }

        public void FindBolR()
        {
            while (_Start > _SectionStart && !IsEol(_Text[_Start - 1 ]))
                --_Start;
        }

        public void FindEol()
        {
            _Start = FindEol(_Start);
        }

        /// <summary>
        /// Returns the position of the first c at or after the cursor outside a quoted run, or -1.
        /// The scan starts unquoted at the cursor, and an unclosed quote hides everything after it.
        /// Searching for the delimiter itself works because the match test comes before the toggle:
        /// outside a quote the scan stops at the first delimiter, which ParseString uses to find
        /// the closing one.
        /// </summary>
        public int LookupChar(char c, bool ignoreCase)
        {
            int res = -1;
            bool strDel = false;
            char upperC = Char.ToUpper(c);
            int pos = _Start;
            for (; pos < _Stop && (strDel || _Text[pos] != c && (!ignoreCase || Char.ToUpper(_Text[pos]) != upperC)); pos++) 
            {
                if (_Text[pos] == _Settings.StrDel)
                    strDel = !strDel;
            } 
            if (pos < _Stop && !strDel)
                res = pos;
            return res;
        }

        public int LookupChar(char c)
        {
            return LookupChar(c, false);
        }

        /// <summary>
        /// Tries each occurrence of s's first character found by FindChar and matches the whole of
        /// s there, otherwise moving one character on. The cursor is restored afterwards, so only
        /// the position or -1 is returned.
        /// </summary>
        public int LookupText(string s, bool ignoreCase)
        {
            int res = -1;
            if (!String.IsNullOrEmpty(s))
            {
                int start = _Start;
                while (FindChar(s[0], ignoreCase))
                {
                    int pos = _Start;
                    if (SkipText(s, ignoreCase))
                    {
                        res = pos;
                        break;
                    }
                    ++_Start;
                }
                _Start = start;
            }
            return res;
        }

        public int LookupText(string s)
        {
            return LookupText(s, false);
        }

        /// <summary>
        /// Moves the cursor onto c, not past it; the cursor is unchanged when c is not found.
        /// </summary>
        public bool FindChar(char c, bool ignoreCase)
        {
            int pos = LookupChar(c, ignoreCase);
            if (pos >= 0)
            {
                _Start = pos;
                return true;
            }
            return false;
        }

        public bool FindChar(char c)
        {
            return FindChar(c, false);
        }

        public bool FindText(string s, bool ignoreCase)
        {
            int pos = LookupText(s, ignoreCase);
            if (pos >= 0)
            {
                _Start = pos;
                return true;
            }
            return false;
        }

        public bool FindText(string s)
        {
            return FindText(s, false);
        }
        #endregion

        #region parse methods

        /// <summary>
        /// Reads an identifier made of a start character and the identifier characters that follow,
        /// as the settings define them. Apart from the blanks skipped first, the cursor advances
        /// only on success.
        /// </summary>
        public bool ParseIdentifier(out string identifier)
        {
            identifier = null;
            SkipBlanks();
            int pos = _Start;
            if (pos < _Stop)
            {
                if (_Settings.IsIdentStartChar(_Text[pos]))
                    do
                        ++pos;
                    while (pos < _Stop && _Settings.IsIdentChar(_Text[pos]));
                if (pos > _Start)
                {
                    identifier = _Text.Substring(_Start, pos - _Start);
                    _Start = pos;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the text between two string delimiters and leaves the cursor after the closing
        /// one. Without a closing delimiter it returns false, with the cursor just after the
        /// opening one.
        /// </summary>
        public bool ParseString(out string s)
        {
            s = null;
            bool res = false;
            if (SkipChar(_Settings.StrDel))
            {
                int pos = _Start;
                if (FindChar(_Settings.StrDel))
                {
                    s = _Text.Substring(pos, _Start - pos);
                    _Start++;
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Takes the run of digits at the cursor and parses it. An empty run or an out-of-range
        /// value fails and leaves the cursor after the skipped blanks.
        /// </summary>
        public bool ParseULong(out ulong val)
        {
            SkipBlanks();
            int pos = _Start;
            while (pos < _Stop && Char.IsDigit(_Text[pos]))
                ++pos;
            bool res = UInt64.TryParse(_Text.Substring(_Start, pos - _Start), out val);
            if (res)
                _Start = pos;
            return res;
        }

        /// <summary>
        /// Allows one leading minus sign: for "  -12x" it returns -12 with the cursor on 'x', while
        /// a lone '-' fails.
        /// </summary>
        public bool ParseLong(out long val)
        {
            SkipBlanks();
            int pos = _Start;
            if (pos < _Stop && _Text[pos] == '-')
                pos++;
            while (pos < _Stop && Char.IsDigit(_Text[pos]))
                ++pos;
            bool res = Int64.TryParse(_Text.Substring(_Start, pos - _Start), out val);
            if (res)
                _Start = pos;
            return res;
        }

        public bool ParseUInt(out uint val)
        {
            SkipBlanks();
            int pos = _Start;
            while (pos < _Stop && Char.IsDigit(_Text[pos]))
                ++pos;
            bool res = UInt32.TryParse(_Text.Substring(_Start, pos - _Start), out val);
            if (res)
                _Start = pos;
            return res;
        }

        public bool ParseInt(out int val)
        {
            SkipBlanks();
            int pos = _Start;
            if (pos < _Stop && _Text[pos] == '-')
                pos++;
            while (pos < _Stop && Char.IsDigit(_Text[pos]))
                ++pos;
            bool res = Int32.TryParse(_Text.Substring(_Start, pos - _Start), out val);
            if (res)
                _Start = pos;
            return res;
        }

        public bool ParseUShort(out UInt16 val)
        {
            SkipBlanks();
            int pos = _Start;
            while (pos < _Stop && Char.IsDigit(_Text[pos]))
                ++pos;
            bool res = UInt16.TryParse(_Text.Substring(_Start, pos - _Start), out val);
            if (res)
                _Start = pos;
            return res;
        }

        public bool ParseShort(out short val)
        {
            SkipBlanks();
            int pos = _Start;
            if (pos < _Stop && _Text[pos] == '-')
                pos++;
            while (pos < _Stop && Char.IsDigit(_Text[pos]))
                ++pos;
            bool res = Int16.TryParse(_Text.Substring(_Start, pos - _Start), out val);
            if (res)
                _Start = pos;
            return res;
        }

        /// <summary>
        /// For "300" the digit run overflows a byte, so TryParse fails and the cursor stays on '3'.
        /// </summary>
        public bool ParseByte(out byte val)
        {
            SkipBlanks();
            int pos = _Start;
            while (pos < _Stop && Char.IsDigit(_Text[pos]))
                ++pos;
            bool res = Byte.TryParse(_Text.Substring(_Start, pos - _Start), out val);
            if (res)
                _Start = pos;
            return res;
        }

        public bool ParseSByte(out sbyte val)
        {
            SkipBlanks();
            int pos = _Start;
            if (pos < _Stop && _Text[pos] == '-')
                pos++;            
            while (pos < _Stop && Char.IsDigit(_Text[pos]))
                ++pos;
            bool res = SByte.TryParse(_Text.Substring(_Start, pos - _Start), out val);
            if (res)
                _Start = pos;
            return res;
        }

        public bool ParseIpAddr(out uint addr)
        {
            byte n4, n3, n2, n1;
            n4 = n3 = n2 = n1 = 0;
            SetStopToEol();
            bool res =  ParseByte(out n4) && SkipChar('.') &&
                        ParseByte(out n3) && SkipChar('.') &&
                        ParseByte(out n2) && SkipChar('.') &&
                        ParseByte(out n1);
            ResetStop();
            addr = ((uint)n4 << 24) | ((uint)n3 << 16) | ((uint)n2 << 8) | (uint)n1;
            return res;
        }

        #endregion

        #region misc methods

        /// <summary>
        /// Returns the whole line around the cursor, from its start (not before the section start)
        /// to its end (not past _Stop), or null if that line is empty. The cursor does not move.
        /// </summary>
        public void GetCurrentRow(out string row)
        {
            row = null;
            int start = FindBolR(_Start);
            int end = FindEol(_Start);
            if (end > start)
                row = _Text.Substring(start, end - start);
        }

        /// <summary>
        /// Same as GetCurrentRow but starting at the cursor.
        /// </summary>
        public void GetToEol(out string row)
        {
            row = null;
            int end = FindEol(_Start);
            if (end > _Start)
                row = _Text.Substring(_Start, end - _Start);
        }

        #endregion
    }
}
