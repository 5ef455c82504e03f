using System;
using System.Drawing;
using System.Windows.Forms;
using TalriTia.UI;

namespace TalriTiaExample
{
	// A window with TalriTia's owner-drawn grid (CsListView: text, check box and progress cells) above
	// an UpdatableListView of the same hosts; a click on a check box switches the host in both.
	// Run it under X (Xvfb will do): xvfb-run -a mono examples/TalriTia/bin/Debug/net48/TalriTiaExample.exe
	class Program
	{
		static string[] _Names = { "Server", "Printer", "Laptop", "NAS" };
		static bool[] _On = { true, false, true, false };
		static int[] _Load = { 80, 0, 35, 60 };

		[STAThread]
		static void Main()
		{
			Form form = new Form { Text = "TalriTia example", ClientSize = new Size(400, 300) };

			UpdatableListView list = new UpdatableListView { Dock = DockStyle.Fill, View = View.Details };
			list.Columns.Add("Name", 120);
			list.Columns.Add("Status", 80);
			list.Columns.Add("Load", 80);
			// Each item is a host's index, which is also its key.
			list.SetCallbacks(
				(lv, lvItem, item) =>
				{
					int i = (int)item;
					lvItem.Text = _Names[i];
					lvItem.SubItems[1].Text = _On[i] ? "On" : "Off";
					lvItem.SubItems[2].Text = _Load[i] + " %";
				},
				(lv, item) => item,
				(lv, col, order, item1, item2) =>
					(col.Index == 2 ? _Load[(int)item1] - _Load[(int)item2] : string.Compare(_Names[(int)item1], _Names[(int)item2]))
					* (order == SortOrder.Descending ? -1 : 1));
			list.SetItems(new[] { 0, 1, 2, 3 });
			list.SortBy(list.Columns[0], SortOrder.Ascending);

			CsListView grid = new CsListView { Dock = DockStyle.Top, Height = 150, Text = "Hosts" };
			grid.AddColumn(new ColInfo("Name", ColContentType.Text, 120));
			grid.AddColumn(new ColInfo("On", ColContentType.CheckBox, 50));
			grid.AddColumn(new ColInfo("Load", ColContentType.Progress, 150));
			grid.GetRowInfoCallback = (sender, rowInfo) => { };
			grid.GetTextCallback = (CsListView sender, int i, IColInfo col, out string text) => { text = _Names[i]; };
			grid.GetCheckBoxCallback = (CsListView sender, int i, IColInfo col, out CheckState state, out string text) =>
			{
				state = _On[i] ? CheckState.Checked : CheckState.Unchecked;
				text = null;
			};
			grid.SetCheckBoxCallback = (sender, i, col) =>
			{
				_On[i] = !_On[i];
				grid.UpdateRow(i);
				list.UpdateItem(i);
			};
			grid.GetProgressCallabck = (CsListView sender, int i, IColInfo col, out int val, out int max) => { val = _Load[i]; max = 100; };
			grid.ItemCount = _Names.Length;

			form.Controls.Add(list);
			form.Controls.Add(grid);
			Application.Run(form);
		}
	}
}
