/*
 * Tests of the main window's live behaviour on the LAN: the host list fed by the ping engine, the
 * network-scan dialog that adds found hosts, the settings dialog that edits subnets, Refresh
 * forcing a scan, and the website link asking before it opens. Each test calls private handlers by
 * name through Ui and answers the modal dialogs in the order they open. It then checks the saved
 * files or the engine. Ui.Pump polls a condition up to a limit, because results arrive
 * asynchronously.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CsWol;
using CsWolPing;
using CylaTec;
using Xunit;

namespace Tests.CylaTec
{
	public class MainWindowTests
	{
		static string Cell(ListView list, ListViewItem item, string column)
		{
			// The column is looked up by header name rather than a fixed position.
			return item.SubItems[Ui.Get<ColumnHeader>(list, column).Index].Text;
		}

		[Fact]
		public void LiveListShowsLanHostOnAndGreysHostsOutsideTheSubnet()
		{
			string hostList;
			MainForm started = null;
			// a row without a source interface (an older hosts file) shows none, and the start goes on
			Assert.Empty(Ui.Modal(() => started = HostTests.Start(out hostList, HostTests.Row("02-77-00-00-00-02", "10.77.0.255", "10.77.0.1"),
				HostTests.Row("02-78-00-00-00-09", "10.78.0.255", "10.78.0.1"), HostTests.Row("02-79-00-00-00-09", "10.79.0.255", ""))));
			// The form is started inside Ui.Modal so that any dialog opened at start would be
			// caught; the empty result shows none opened.
			using (MainForm form = started)
			{
				ListView list = Ui.Get<ListView>(form, "_hostList");
				ListViewItem lan = null;
				// Waits for the first row whose status reads On.
				Assert.True(Ui.Pump(() => (lan = list.Items.Cast<ListViewItem>().FirstOrDefault(i => Cell(list, i, "ColStatus") == "On")) != null, 40));
				Assert.Equal("02-77-00-00-00-02", Cell(list, lan, "ColMACAddr"));
				Assert.Equal("10.77.0.2", Cell(list, lan, "ColIps"));
				Assert.NotEqual("", Cell(list, lan, "ColLastUpdate"));
				Assert.Equal("10.77.0.1", Cell(list, lan, "ColSourceInterface"));
				// A host in the engine's subnet is drawn black; one in 10.78.0.x shows N/A in
				// silver, as does the row with no source interface.
				Assert.Equal(System.Drawing.Color.Black, lan.ForeColor);
				ListViewItem other = list.Items.Cast<ListViewItem>().Single(i => Cell(list, i, "ColMACAddr") == "02-78-00-00-00-09");
				Assert.Equal("N/A", Cell(list, other, "ColStatus"));
				Assert.Equal(System.Drawing.Color.Silver, other.ForeColor);
				ListViewItem old = list.Items.Cast<ListViewItem>().Single(i => Cell(list, i, "ColMACAddr") == "02-79-00-00-00-09");
				Assert.Equal("", Cell(list, old, "ColSourceInterface"));
				Assert.Equal(System.Drawing.Color.Silver, old.ForeColor);
				form.Close();
			}
		}

		[Fact]
		public void HostDetectionAddsCheckedHostsAndWarnsWhenNothingIsNew()
		{
			string hostList;
			// a second address of this machine, on a /23: chosen as a row's interface, it gives that
			// row the /23's broadcast address
			Process.Start("ip", "addr add 10.79.0.1/23 dev wol0").WaitForExit();
			try
			{
				using (MainForm form = HostTests.Start(out hostList))
				{
					// Waits on the form's own engine until lanhost's MAC is known, so the scan
					// dialog has it to list.
					PingSocketCollection engine = Ui.Get<PingSocketCollection>(form, "_pingSocket");
					Assert.True(Ui.Pump(() => engine.HostList(0, false).ContainsKey("02-77-00-00-00-02"), 40));
					List<bool> checks = new List<bool>();
					string name = null;
					Ui.Modal(() => Ui.Call(form, "_tool_NetworkScan_Click"), f =>
					{
						BindingSource rows = Ui.Get<BindingSource>(f, "hostStateCompleteDataGridItemBindingSource");
						Ui.Call(f, "_btn_ResolveNames_Click");
						HostStateCompleteDataGridItem lan = rows.Cast<HostStateCompleteDataGridItem>().Single(i => i.MAC == "02-77-00-00-00-02");
						name = lan.HostName;
						// The Add flag is recorded after unselect (false), invert (true), and
						// unselect then select all (true).
						Ui.Call(f, "unseleToolStripMenuItem_Click");
						checks.Add(lan.Add);
						Ui.Call(f, "invertSelectionToolStripMenuItem_Click");
						checks.Add(lan.Add);
						Ui.Call(f, "unseleToolStripMenuItem_Click");
						Ui.Call(f, "selectAllToolStripMenuItem_Click");
						checks.Add(lan.Add);
						rows.Cast<HostStateCompleteDataGridItem>().Single(i => i.MAC == "02-77-00-00-00-01").SourceInterface = "10.79.0.1";
						Ui.Click(f, "Add cheked");
					});
					Assert.Equal("lanhost", name);
					Assert.Equal(new[] { false, true, true }, checks);
					string stored = File.ReadAllText(hostList);
					// Newlines and spaces are stripped so the element order can be checked
					// whatever the file's indentation.
					Assert.Contains("<BrodcastAddr>10.77.0.255</BrodcastAddr><MacAddr>02-77-00-00-00-02</MacAddr><HostName>lanhost</HostName>", stored.Replace("\n", "").Replace(" ", ""));
					Assert.Contains("<SourceInterface>10.77.0.1</SourceInterface>", stored);
					Assert.Contains("<BrodcastAddr>10.79.1.255</BrodcastAddr><MacAddr>02-77-00-00-00-01</MacAddr>", stored.Replace("\n", "").Replace(" ", ""));

					// A second scan finds only stored hosts, so a "No new host" box is the only
					// dialog.
					Assert.Equal(new[] { "No new host" }, Ui.Modal(() => Ui.Call(form, "_tool_NetworkScan_Click")));
					form.Close();
				}
			}
			finally
			{
				Process.Start("ip", "addr del 10.79.0.1/23 dev wol0").WaitForExit();
			}
		}

		[Fact]
		public void SettingsEditSubnetsAndRebuildTheEngine()
		{
			string hostList;
			using (MainForm form = HostTests.Start(out hostList))
			{
				ListView subnets = null;
				// Rows are matched by network address, so an entered host address is looked up by
				// its .0 form.
				System.Action<string> select = ip =>
				{
					foreach (ListViewItem item in subnets.Items)
						item.Selected = ((Subnet)item.Tag).MinIP.ToString() == ip;
				};
				// Each lambda answers the next dialog in turn, and seen pins the whole sequence.
				var seen = Ui.Modal(() => Ui.Call(form, "_tool_Settings_Click"),
					f =>
					{
						subnets = Ui.Get<ListView>(f, "_subnet_List");
						// A host address rather than a network address brings a warning, yet the
						// subnet is added as 10.88.0.0.
						Ui.Get<TextBox>(f, "_subnetMask").Text = "10.88.0.7";
						Ui.Click(f, "Add");
					},
					warning => warning.Close(),
					f =>
					{
						// Only three octets brings an Error box instead.
						Ui.Get<TextBox>(f, "_subnetMask").Text = "10.88.0";
						Ui.Click(f, "Add");
					},
					error => error.Close(),
					f =>
					{
						select("10.88.0.0");
						Ui.Get<TextBox>(f, "_subnetMask").Text = "10.89.0.1";
						Ui.Click(f, "Change");
					},
					warning => warning.Close(),
					f =>
					{
						select("10.89.0.0");
						Ui.Click(f, "Enable");
						// The removal is posted so it runs after this step returns, which lets the
						// next step answer the "Remove?" box it opens.
						f.BeginInvoke((System.Action)(() =>
						{
							select("10.77.0.0");
							Ui.Click(f, "Remove");
						}));
					},
					box => Ui.Click(box, "Yes"),
					f =>
					{
						Ui.Get<CheckBox>(f, "m_PingUnreachableCheck").Checked = true;
						// Worked: 5 is saved as PingHostInterval 300000, which is 5 × 60000 ms.
						Ui.Get<NumericUpDown>(f, "m_TimeUnreachable").Value = 5;
						Ui.Click(f, "Ok");
					});
				Assert.Equal(new[] { "Settings", "Warning", "Settings", "Error", "Settings", "Warning", "Settings", "Remove?", "Settings" }, seen);
				Subnet current = Ui.Get<PingSocketCollection>(form, "_pingSocket").SubnetList().Single();
				Assert.Equal("10.89.0.0/24", current.ToString());
				Assert.True(current.Enabled);
				Assert.Equal("Current subnet: 10.89.0.0/24", Ui.Get<ToolStripLabel>(form, "_labCurrentSubnet").Text);
				string settings = File.ReadAllText(Path.Combine(Path.GetDirectoryName(hostList), "settings.xml"));
				Assert.Contains("<IPAddress>10.89.0.0</IPAddress>", settings);
				Assert.DoesNotContain("10.77.0.0", settings);
				Assert.Contains("<PingHostInterval>300000</PingHostInterval>", settings);
				form.Close();
			}
		}

		[Fact]
		public void RefreshForcesScan()
		{
			string hostList;
			using (MainForm form = HostTests.Start(out hostList))
			{
				string log = Path.Combine(Path.GetDirectoryName(hostList), "log.txt");
				// Counts the log lines that contain the given text.
				System.Func<string, int> lines = text => File.ReadAllText(log).Split('\n').Count(l => l.Contains(text));
				// "Scan subnet" is logged after the engine clears its scan flag, so the refresh below is not lost.
				Assert.True(Ui.Pump(() => lines("Scan subnet") == 1, 10));
				Assert.Equal(1, lines("Complete network scan"));
				Ui.Call(form, "_tool_Refresh_Click");
				// The refresh must produce a second complete scan.
				Assert.True(Ui.Pump(() => lines("Complete network scan") == 2, 20));
				form.Close();
			}
		}

		[Fact]
		public void WebsiteLinkAsksThenOpensVendorAddress()
		{
			string hostList;
			using (MainForm form = HostTests.Start(out hostList))
			{
				// The log is removed first so that its reappearance proves the link was opened.
				File.Delete("/tmp/wol-lan/opened.log");
				Assert.Equal(new[] { "Want to visit the GalreVo website?" }, Ui.Modal(() => Ui.Call(form, "pictureBox2_Click")));
				// The picture asks the same question, and without a Yes nothing is opened.
				Assert.False(File.Exists("/tmp/wol-lan/opened.log"));
				Ui.Modal(() => Ui.Call(form, "linkLabel1_LinkClicked"), box => Ui.Click(box, "Yes"));
				Assert.True(Ui.Pump(() => File.Exists("/tmp/wol-lan/opened.log"), 10));
				// The opener log must hold exactly the vendor address followed by a newline.
				Assert.Equal("http://www.vendor.example\n", File.ReadAllText("/tmp/wol-lan/opened.log"));
				form.Close();
			}
		}
	}
}
