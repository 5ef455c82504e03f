/*
 * Builds a tree of consistency reports in which each node holds a name, status flags and text, and
 * child nodes are attached with the + operator. Reading Status or Text walks the whole subtree,
 * OR-ing the statuses together and producing an indented text report. Clear resets a node so it
 * can be filled again.
 */
using System;
using System.Collections.Generic;

namespace TalriTia
{
    public class ConsistancyInfo
    {
        #region internal protected data
        protected string _Name;
        protected ConsistancyStatus _Status;
        protected string _Text;
        protected List<ConsistancyInfo> _Items;
        #endregion

        #region internal protected methods
        /// <summary>
        /// Combines this node's status with every descendant's status by bitwise OR, recursing
        /// through _Items; a node without children returns just its own status.
        /// </summary>
        protected ConsistancyStatus GetStatus()
        {
            ConsistancyStatus res = _Status;
            if (_Items != null)
                foreach (ConsistancyInfo ci in _Items)
                    res |= ci.GetStatus();
            return res;
        }

        /// <summary>
        /// Returns null when neither this node nor any descendant has text, so quiet subtrees drop
        /// out of the parent's report; otherwise returns a "Name: text" line followed by the
        /// children's reports indented one tab level.
        /// </summary>
        protected string GetText()
        {
            string res = null;
            string subText = null;
            if (_Items != null && _Items.Count > 0)
                foreach (ConsistancyInfo ci in _Items)
                    Helpers.StrAppendNewLine(ref subText, ci.GetText());
            if (!String.IsNullOrEmpty(_Text) || !String.IsNullOrEmpty(subText))
            {
                res = Helpers.ObjectsListToString(" ", String.Format("{0}:", _Name), _Text);
                Helpers.StrAppendNewLine(ref res, Helpers.StrIndentText("\t", subText));
            }
            return res;
        }
        #endregion

        #region operators
        /// <summary>
        /// Mutates and returns c1 by appending c2 to its children, so ci += child keeps the same
        /// instance. A null c2 is ignored and a null c1 throws.
        /// </summary>
        public static ConsistancyInfo operator+(ConsistancyInfo c1, ConsistancyInfo c2)
        {
            if (c1 == null) throw new ArgumentException("c1");
            if (c2 != null)
            {
                if (c1._Items == null)
                    c1._Items = new List<ConsistancyInfo>();
                c1._Items.Add(c2);
            }
            return c1;
        }
        #endregion

        #region public properties
        /// <summary>
        /// The setter ORs the value in, so setting Status can add flags but not remove them; only
        /// Clear resets it.
        /// </summary>
        public ConsistancyStatus Status { get { return GetStatus(); } set { _Status |= value; } }
        /// <summary>
        /// The setter combines the existing text and the new value with a CRLF separator instead of
        /// replacing the text.
        /// </summary>
        public string Text { get { return GetText(); } set { _Text = Helpers.ObjectsListToString("\r\n", _Text, value); } }
        #endregion

        #region constructors
        public ConsistancyInfo(string name)
        {
            _Name = name;
        }
        public ConsistancyInfo(string name, ConsistancyStatus status, string text)
            : this(name)
        {
            _Status = status;
            _Text = text;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Children are detached, not cleared recursively, so a later refill must attach fresh
        /// child reports.
        /// </summary>
        public void Clear()
        {
            _Status = ConsistancyStatus.Ok;
            _Text = null;
            if (_Items != null)
                _Items.Clear();
        }
        #endregion
    }
}
