using System;
using System.IO;

namespace TalriTia
{
	public class LogFile : LogBase
	{
		protected string _Filename;
		protected StreamWriter _Stream;

		protected bool DeleteFile(string filename)
		{
			bool result = false;
			try
			{
				File.Delete(filename);
				result = true;
			}
			catch (Exception)
			{
				// ok, someone else can handle this error...
			}
			return result;
		}
		protected bool MoveFile(string path, string newPath)
		{
			bool res = false;
			try
			{
				File.Move(path, newPath);
				res = true;
			}
			catch(Exception)
			{
			}
			return res;
		}
		// stream specific implementation
		protected override void CloseStream()
		{
			// Closing the writer also closes the FileStream under it.
			if (_Stream != null)
				_Stream.Close();
			// _Filename is cleared, so ChangeStream must read it before calling Close.
			_Filename = null;
		}
	    // overrides ChangeStream(), updates _CurrentSize
	    protected override void ChangeStream(out long currentSize)
	    {
			lock (this)
			{
				string filename = _Filename;
				Close();
				// Any previous .old file is deleted first, so only one generation is kept.
				string oldFilename = GetOldFilename(filename);
				DeleteFile(oldFilename);
				// If the move fails the current file is deleted so that logging restarts from
				// empty; if that also fails, the size count still resets to 0.
				if (!MoveFile(filename, oldFilename))
					DeleteFile(filename);
				currentSize = 0;
				Open(filename);
			}
	 	}
		protected override bool WriteData(uint logLevel, string data, int dataLen)
		{
			bool result = false;
			if (_Stream != null)
			{
				try
				{
					_Stream.Write(data);
					// Each entry is flushed at once, so it is on disk even if the process exits
					// without Close.
					_Stream.Flush();
					result = true;
				}
				catch(Exception)
				{
					// this can't fail, can it? Who would close the stream but us?
				}
			}
			return result;
		}
		public bool Open(string filename)
		{
			bool res = false;
			lock (this)
			{
				Close();
				try
				{
					// Append keeps existing content; FileShare.Read lets other programs read the
					// log while it is being written.
					FileStream fs = new FileStream(filename, FileMode.Append, FileAccess.Write, FileShare.Read);
					_Stream = new StreamWriter(fs);
					_Filename = filename;
					res = true;
				}
				catch(Exception)
				{
					// we can handle the error ourselves, just don't leave file open
				}
			}
			return res;
		}
	}
}
