using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using TalriTia.Collections;

namespace TalriTia.UI
{
	/// <summary>
	/// DelayedCall type is a class that can be used to delay a call to a delegate.
	/// A worker thread created for this purpose invokes the delegates on the control's thread.
	/// </summary>
	public class DelayedCall : IDisposable
	{
		/// <summary>
		/// Runs queued delegates one at a time on the control's thread from a worker thread, waking
		/// on the event.
		/// </summary>
		protected AutoResetEvent _Event = new AutoResetEvent(false);
		protected Thread _Thread;
		protected Control _Control;
		protected DictionaryQueue<Delegate, object[]> _Callbacks = new DictionaryQueue<Delegate, object[]>();
		protected int _ThreadSleepTime = 50;
		protected int _TerminationTimeout = 5000;
		protected bool _Terminate;

		protected void ThreadProc()
		{
			while (true)
			{
				try
				{
					_Event.WaitOne();

					if (_Terminate) break;

					bool sleep = false;

					if (_Control.IsHandleCreated)
					{
						Delegate callback = null;
						object[] args = null;

						// The order removal from queue matters.
						lock (this) if (_Callbacks.Count > 0) args = _Callbacks.Dequeue(out callback);

						// Invoke blocks the worker until the callback has run on the control's
						// thread, so callbacks never overlap. A callback that throws, or a control
						// disposed meanwhile, ends neither the worker nor the program.
						if (callback != null)
						{
							try { _Control.Invoke(callback, args); }
							catch (Exception x) { System.Diagnostics.Trace.WriteLine(x.ToString()); }
						}
						else
						{
							// Re-iterate immediately only if a callback was invoked.
							sleep = true;
						}
					}
					else
					{
						// The handle is not created yet, so the signal is set again to keep
						// polling every sleep interval until it is.
						sleep = true;

						_Event.Set();
					}

					if (sleep)
					{
						int sleepTime;
						lock (this) sleepTime = _ThreadSleepTime;
						Thread.Sleep(sleepTime);
					}

					// Re-signals while work remains, because one wake-up runs only one queued
					// callback.
					lock (this) if (_Callbacks.Count > 0) _Event.Set();
				}
				catch (ThreadInterruptedException)
				{
				}
			}
		}

		protected void Start()
		{
			_Thread = new Thread(ThreadProc);
			_Thread.Start();
		}

		public int ThreadSleepTime
		{
			get { return _ThreadSleepTime; }
			set { _ThreadSleepTime = value; }
		}

		public int TerminationTimeout
		{
			get { int i; lock (this) i = _TerminationTimeout; return i; }
			set { lock (this) _TerminationTimeout = value; }
		}

		public DelayedCall(Control control)
		{
			if (control == null) throw new ArgumentException("control");

			_Control = control;

			Start();
		}

		public void Dispose()
		{
			// Set the flag before signalling so the woken thread sees it and leaves the loop.
			_Terminate = true;
			_Event.Set();
			// If the worker does not exit in time, it is interrupted.
			if (!_Thread.Join(_TerminationTimeout)) _Thread.Interrupt();
		}

		public void Add(Delegate callback, params object[] p)
		{
			if (callback == null) throw new ArgumentException("callback");

			lock (this) _Callbacks.Enqueue(callback, p);

			_Event.Set();
		}

		public void Remove(Delegate callback)
		{
			// A null callback is ignored here, whereas Add throws on it.
			if (callback != null) lock (this) _Callbacks.Remove(callback);
		}
	}
}
