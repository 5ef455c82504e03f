using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests.CylaTec
{
	/// <summary>
	/// Drives the program's forms: private members by reflection, and modal boxes answered in turn.
	/// </summary>
	static class Ui
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static T Get<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, All).GetValue(o);
		}

		public static void Call(object o, string name)
		{
			MethodInfo m = o.GetType().GetMethod(name, All);
			m.Invoke(o, m.GetParameters().Length == 0 ? null : new object[] { null, null });
		}

		/// <summary>
		/// Runs the action; each time a form it opens comes on top (again, once a box it opened is
		/// gone), it is handed to the next answer, or closed when none is left. Answers must not
		/// block: Click posts the click. Returns the titles of the forms handled.
		/// </summary>
		public static List<string> Modal(Action action, params Action<Form>[] answers)
		{
			List<string> seen = new List<string>();
			HashSet<Form> before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
			List<Form> opened = new List<Form>();
			Form last = null;
			int next = 0;
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 };
			timer.Tick += (s, e) =>
			{
				foreach (Form f in Application.OpenForms)
				{
					if (!before.Contains(f) && !opened.Contains(f))
						opened.Add(f);
				}
				Form top = opened.LastOrDefault(f => f.Visible && !f.IsDisposed);
				if (top != null && top != last)
				{
					last = top;
					seen.Add(top.Text);
					if (next < answers.Length)
						answers[next++](top);
					else
						top.Close();
				}
			};
			timer.Start();
			try { action(); }
			finally { timer.Dispose(); }
			return seen;
		}

		public static void Click(Control parent, string text)
		{
			Button b = Find<Button>(parent, c => c.Text.Replace("&", "") == text);
			parent.BeginInvoke((Action)b.PerformClick);
		}

		public static T Find<T>(Control parent, Func<T, bool> match) where T : Control
		{
			foreach (Control c in parent.Controls)
			{
				T t = c as T;
				if (t != null && match(t))
					return t;
				t = Find(c, match);
				if (t != null)
					return t;
			}
			return null;
		}

		public static bool Pump(Func<bool> until, int seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!until() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			return until();
		}

		/// <summary>
		/// A fresh data folder for the program (LocalApplicationData is $XDG_DATA_HOME under Mono).
		/// </summary>
		public static string NewDataHome()
		{
			string home = Path.Combine(Path.GetTempPath(), "cylatec-test-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
			return Path.Combine(home, "GalreVo", "CylaTecProFreeware");
		}
	}
}
