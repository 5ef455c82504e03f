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
			m.Invoke(o, m.GetParameters().Length == 0 ? null : new object[] { null, EventArgs.Empty });
		}

		/// <summary>
		/// Runs the action; each form it opens is handed to the next answer, or closed when none is
		/// left. Returns the titles of the forms that opened.
		/// </summary>
		public static List<string> Modal(Action action, params Action<Form>[] answers)
		{
			List<string> seen = new List<string>();
			HashSet<Form> known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
			int next = 0;
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 };
			timer.Tick += (s, e) =>
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
				{
					if (!known.Contains(f) && f.Visible)
					{
						known.Add(f);
						seen.Add(f.Text);
						if (next < answers.Length)
							answers[next++](f);
						else
							f.Close();
					}
				}
			};
			timer.Start();
			try { action(); }
			finally { timer.Dispose(); }
			return seen;
		}

		public static void Click(Control parent, string text)
		{
			Find<Button>(parent, b => b.Text.Replace("&", "") == text).PerformClick();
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
