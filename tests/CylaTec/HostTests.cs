/*
 * UI tests for the host list window. They drive MainForm through its private handlers and modal
 * dialogs by name, then read hostlist.xml to see what was saved. Start writes any given rows
 * before the form is created; Row builds one host record in the file's XML shape; Select refreshes
 * the list and selects a host by MAC. Wake-up is checked through the LAN's log file.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CsWol;
using CylaTec;
using Xunit;

namespace Tests.CylaTec
{
	public class HostTests
	{
		/// <summary>
		/// Fills the host dialog's fields by control name and presses OK; f is the dialog that
		/// Ui.Modal hands over.
		/// </summary>
		static void Fill(Form f, string mac, string name, string descr, string brodcast, string source)
		{
			Ui.Get<TextBox>(f, "_macAddr").Text = mac;
			Ui.Get<TextBox>(f, "_hostName").Text = name;
			Ui.Get<TextBox>(f, "_description").Text = descr;
			Ui.Get<TextBox>(f, "_brodcastAddr").Text = brodcast;
			Ui.Get<ComboBox>(f, "_sourceInterface").Text = source;
			Ui.Click(f, "OK");
		}

		internal static string Row(string mac, string brodcast, string source)
		{
			// The broadcast element is left out when null, giving a row without one; HostName is
			// the MAC's first two characters.
			return "<Hosts>" + (brodcast == null ? "" : "<BrodcastAddr>" + brodcast + "</BrodcastAddr>") + "<MacAddr>" + mac +
				"</MacAddr><HostName>" + mac.Substring(0, 2) + "</HostName><HostDescr>d</HostDescr><SourceInterface>" + source + "</SourceInterface></Hosts>";
		}

		/// <summary>
		/// Starts the program on a fresh data folder, with a host list when rows are given.
		/// </summary>
		internal static MainForm Start(out string hostList, params string[] rows)
		{
			// A new data folder per test keeps one test's saved hosts out of the next.
			hostList = Path.Combine(Ui.NewDataHome(), "hostlist.xml");
			if (rows.Length > 0)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(hostList));
				File.WriteAllText(hostList, "<dsHosts>" + string.Concat(rows) + "</dsHosts>");
			}
			MainForm form = new MainForm();
			form.Show();
			return form;
		}

		static void Select(MainForm form, string mac)
		{
			// FillList runs first so the items match the current hosts; a null mac matches no Tag
			// and leaves nothing selected.
			Ui.Call(form, "FillList");
			foreach (ListViewItem item in Ui.Get<ListView>(form, "_hostList").Items)
				item.Selected = item.Tag.ToString() == mac;
		}

		[Fact]
		public void AddStoresHostAsksBeforeUpdatingAndRefusesInvalidInput()
		{
			string hostList;
			using (MainForm form = Start(out hostList))
			{
				Ui.Modal(() => Ui.Call(form, "_statusAdd_Click"), f => Fill(f, "00:11:22:33:44:55", "pc", "desk", "10.77.0.255", "10.77.0.1"));
				// The colon form is saved in the dashed upper-case form.
				Assert.Contains("<MacAddr>00-11-22-33-44-55</MacAddr>", File.ReadAllText(hostList));

				// The same MAC written another way counts as the same host, so the program asks
				// "Update fields?" (seen[0] is the host dialog), and Yes saves the new name.
				var seen = Ui.Modal(() => Ui.Call(form, "_strip_Add_Click"),
					f => Fill(f, "001122334455", "pc2", "desk", "10.77.0.255", "10.77.0.1"), box => Ui.Click(box, "Yes"));
				Assert.Equal("Update fields?", seen[1]);
				Assert.Contains("<HostName>pc2</HostName>", File.ReadAllText(hostList));

				// A three-byte MAC gets an Error box and nothing is saved.
				seen = Ui.Modal(() => Ui.Call(form, "_statusAdd_Click"), f => Fill(f, "00-11-22", "bad", "", "10.77.0.255", "10.77.0.1"));
				Assert.Equal("Error", seen[1]);
				Assert.DoesNotContain("bad", File.ReadAllText(hostList));
				form.Close();
			}
		}
	
		[Fact]
		public void ChangeAndDeleteAreSaved()
		{
			string hostList;
			using (MainForm form = Start(out hostList, Row("02-77-00-00-00-02", "10.77.0.255", "10.77.0.1"), Row("00-11-22-33-44-55", "10.77.0.255", "10.77.0.1")))
			{
				Select(form, "02-77-00-00-00-02");
				string shownMac = null;
				Ui.Modal(() => Ui.Call(form, "_strip_Change_Click"), f =>
				{
					// The change dialog opens pre-filled with the selected host's MAC.
					shownMac = Ui.Get<TextBox>(f, "_macAddr").Text;
					Ui.Get<TextBox>(f, "_description").Text = "renamed";
					Ui.Click(f, "OK");
				});
				Assert.Equal("02-77-00-00-00-02", shownMac);
				Assert.Contains("<HostDescr>renamed</HostDescr>", File.ReadAllText(hostList));

				Select(form, null);
				// With nothing selected, Delete opens no dialog at all.
				Assert.Empty(Ui.Modal(() => Ui.Call(form, "_strip_Delete_Click")));
				Select(form, "00-11-22-33-44-55");
				// Delete asks once, and Yes removes only the selected host.
				Assert.Equal(new[] { "Delete?" }, Ui.Modal(() => Ui.Call(form, "_statusDelete_Click"), box => Ui.Click(box, "Yes")));
				Assert.DoesNotContain("00-11-22-33-44-55", File.ReadAllText(hostList));
				Assert.Contains("02-77-00-00-00-02", File.ReadAllText(hostList));
				form.Close();
			}
		}

		[Fact]
		public void WakeUpSendsMagicPacketOrSaysHostNotFound()
		{
			string hostList;
			using (MainForm form = Start(out hostList, Row("02-77-00-00-00-02", "10.77.0.255", "10.77.0.1"), Row("00-11-22-33-44-66", null, "10.77.0.1")))
			{
				Select(form, null);
				// With nothing selected, wake-up opens no dialog either.
				Assert.Empty(Ui.Modal(() => Ui.Call(form, "_strip_WakeUp_Click")));
				Select(form, "02-77-00-00-00-02");
				Ui.Modal(() => Ui.Call(form, "_statusWake_Click"), box => Ui.Click(box, "Yes"));
				// Polls until the LAN's log shows the packet for this MAC sent from the row's
				// source interface.
				Assert.True(Ui.Pump(() => File.ReadAllText("/tmp/wol-lan/wol.log").Contains("WOL 02-77-00-00-00-02 from 10.77.0.1"), 10));

				Select(form, "00-11-22-33-44-66");
				// This host's row has no broadcast address; after the confirmation, the program
				// reports "Host not found".
				var seen = Ui.Modal(() => Ui.Call(form, "_hostList_MouseDoubleClick"), box => Ui.Click(box, "Yes"));
				Assert.Equal(new[] { "Wake up?", "Host not found" }, seen);
				form.Close();
			}
		}
	}
}
