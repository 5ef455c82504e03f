using System;
using System.Text;
using System.IO;

namespace TalriTia
{
	/// <summary>
	/// Per-thread formatting options. Clone gives each thread its own copy, so one thread's changes
	/// do not leak into another's.
	/// </summary>
	public class LogSettings : System.ICloneable
	{
		public bool IndentNewLines = true; // if true, new lines are indented (one deeper).
													// 
		public int Indent;					// indentation level where to start
													// NOTE: this setting is combined with the indent level
													// passed as a parameter to LogString, such that
													// the effective indent is this Indent + indent parameter
													// passed to LogString.
													// 
		public bool NewLineAfterTimestamp;	// if true, a new line is added after the timestamp
		public char LineChar = '*';			// the 'decoration' line at the end/beginning of the log
		public int LineLen = 80;

		public LogSettings() {}
		public LogSettings(int indent, bool indentNewLines, bool newLineAfterTimestamp, char lineChar, int lineLen)
		{
			Indent = indent;
			IndentNewLines = indentNewLines;
			NewLineAfterTimestamp = newLineAfterTimestamp;
			LineChar = lineChar;
			LineLen = lineLen;
		}
		public object Clone()
		{
			return new LogSettings(Indent, IndentNewLines, NewLineAfterTimestamp, LineChar, LineLen);
		}
	}
	public abstract class LogBase : IDisposable
	{
		/// <summary>
		/// 0x2000000 is 32 MiB, counted in characters written. Zero or a negative value turns
		/// rollover off.
		/// </summary>
		protected long _Limit = 0x2000000;
		protected long _CurrentSize;
		protected uint _LogLevel = 0;
		protected string strNewLine = "\r\n";
		protected char _IndentChar = '\t';
		// file/stream specific:
		protected abstract void CloseStream();
		/// <summary>
		/// Returns false when nothing is written; callers then leave _CurrentSize unchanged.
		/// </summary>
		protected abstract bool WriteData(uint logLevel, string data, int dataLen);

		void IDisposable.Dispose()
		{
			Close();
		}
		/// <summary>
		/// "dir/app.log" becomes "dir/app.old.log".
		/// </summary>
		protected static string GetOldFilename(string filename)
		{
			string oldFilename = Path.GetFileNameWithoutExtension(filename);
			oldFilename += ".old";
			oldFilename += Path.GetExtension(filename);
			string dir = Path.GetDirectoryName(filename);
			if (!String.IsNullOrEmpty(dir))
				oldFilename = Path.Combine(dir, oldFilename);
			return oldFilename;
		}
		protected virtual void ChangeStream(out long currentSize)
		{
			currentSize = 0;
		}
		protected void CheckLimit()
		{
			if (_Limit > 0)
			{
				// The check runs after a write, so a file can grow past the limit by one entry
				// before it rolls over.
				if (_CurrentSize > _Limit)
					ChangeStream(out _CurrentSize);
			}
		}
		protected virtual string FormatTimestamp(DateTime ts)
		{
			return ts.ToString("yyMMdd HHmmss");
		}
		protected virtual string FormatLogLevel(uint logLevel)
		{
			return null;
		}
		protected virtual bool CheckLogLevel(uint logLevel)
		{
			// Higher numbers are more verbose; a message is written only when its level is at or
			// below _LogLevel.
			return logLevel <= _LogLevel;
		}
		// The LogString Worker:
		protected void Format(StringBuilder sb, LogSettings ls, uint logLevel, string s,
			DateTime ts, int indent)
		{
			// A null or empty message adds nothing, not even the timestamp.
			if (!String.IsNullOrEmpty(s))
			{
				string sFormattedTimestamp = null;
				string sFormattedLogLevel = FormatLogLevel(logLevel);
				// DateTime.MinValue suppresses the timestamp.
				if (ts != DateTime.MinValue)
				{
					sFormattedTimestamp = FormatTimestamp(ts);
					sb.Append(sFormattedTimestamp);
				}
				if (sFormattedLogLevel != null)
				{
					if (sFormattedTimestamp != null)
						sb.Append(' ');
					sb.Append(sFormattedLogLevel);
				}
				bool firstLine = true;
				if (sFormattedTimestamp != null || sFormattedLogLevel != null)
				{
					if (ls.NewLineAfterTimestamp)
					{
						sb.Append(strNewLine);
						if (ls.IndentNewLines)
							indent++;
					}
					else
						sb.Append(' ');
				}
				// make sure there's always a new line in the log
				// 
				Parser p = new Parser(s);
				// Lines after the first go one level deeper when IndentNewLines is set, e.g.
				// "a\nb" at indent 0 gives "a" and "\tb".
				do
				{
					string line;
					p.GetToEol(out line);
					// don't log empty lines on purpose
					// user can log the newline only by logging "\n" on the line.
					// 
					if (!String.IsNullOrEmpty(line))
					{
						sb.Append(_IndentChar, indent);
						sb.Append(line);
						sb.Append(strNewLine);
					}
					if (firstLine)
					{
						if (ls.IndentNewLines)
							indent++;
						firstLine = false;
					}
				}
				while (p.FindBol());
			}
		}
		/// <summary>
		/// Settings are kept per thread, so Indent and the other options can differ between threads
		/// that share one log.
		/// </summary>
		protected ThreadProps<LogSettings> _Settings = new ThreadProps<LogSettings>(new LogSettings());
		public LogSettings Settings { get { return _Settings.Get(); } }

		public LogBase()
		{
		}
		public void SetLimit(long limit)
		{
			lock (this)
			{
				// all Log users will loose logging...
				//
				_Limit = limit;
				// change size accordinly, so it all works fine
				CheckLimit();
			}
		}
		public void SetLogLevel(uint logLevel)
		{
			lock (this)
			{
				_LogLevel = logLevel;
			}
		}
		public void Close()
		{
			CloseStream();
		}
		public bool LogHeader(string s, DateTime timestamp)
		{
			bool result = false;
			lock (this)
			{
				LogSettings ls = _Settings.Get();
				StringBuilder sb = new StringBuilder();
				if (ls.LineChar != 0 && ls.LineLen > 0)
				{
					sb.Append(ls.LineChar, ls.LineLen);
					sb.Append(strNewLine);
				}
				Format(sb, ls, 0, s, timestamp, 0);
				if (ls.LineChar != 0 && ls.LineLen > 0)
				{
					sb.Append(ls.LineChar, ls.LineLen);
					sb.Append(strNewLine);
				}
				int len = sb.Length;
				// The length is counted in characters, not encoded bytes.
				result = WriteData(0, sb.ToString(), len);
				if (result)
				{
					_CurrentSize += len;
					CheckLimit();
				}
			}
			return result;
		}
		public bool LogHeader(string s)
		{
			return LogHeader(s, DateTime.Now);
		}
		public bool LogString(uint logLevel, string s, DateTime timestamp, int addIndent)
		{
			bool result = false;
			lock (this)
			{
				if (CheckLogLevel(logLevel))
				{
					LogSettings ls = _Settings.Get();
					StringBuilder sb = new StringBuilder();
					Format(sb, ls, logLevel, s, timestamp, ls.Indent + addIndent);

					int len = sb.Length;
					result = WriteData(0, sb.ToString(), len);
					if (result)
					{
						_CurrentSize += len;
						CheckLimit();
					}
				}
				else
					result = true;	// do not fail if log level is wrong
			}
			return result;
		}
		public bool LogString(uint logLevel, string s, DateTime timestamp)
		{
			return LogString(logLevel, s, timestamp, 0);
		}
		public bool LogString(uint logLevel, string s, int addIndent)
		{
			return LogString(logLevel, s, DateTime.Now, addIndent);
		}
		public bool LogString(uint logLevel, string s)
		{
			return LogString(logLevel, s, DateTime.Now, 0);
		}
	}
}
