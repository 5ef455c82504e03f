using System.IO;
using System.Windows.Forms;
using CsWol;
using CylaTec;
using Xunit;

namespace Tests.CylaTec
{
	public class HostTests
	{
		static void Fill(Form f, string mac, string name, string descr, string brodcast, string source)
		{
			Ui.Get<TextBox>(f, "_macAddr").Text = mac;
			Ui.Get<TextBox>(f, "_hostName").Text = name;
			Ui.Get<TextBox>(f, "_description").Text = descr;
			Ui.Get<TextBox>(f, "_brodcastAddr").Text = brodcast;
			Ui.Get<ComboBox>(f, "_sourceInterface").Text = source;
			Ui.Click(f, "OK");
		}

		static MainForm Start(out string hostList)
		{
			hostList = Path.Combine(Ui.NewDataHome(), "hostlist.xml");
			MainForm form = new MainForm();
			form.Show();
			return form;
		}

		static void Select(MainForm form, int count)
		{
			Ui.Call(form, "FillList");
			ListView list = Ui.Get<ListView>(form, "_hostList");
			for (int i = 0; i < count; i++)
				list.Items[i].Selected = true;
		}

		[Fact]
		public void AddStoresHostAsksBeforeUpdatingAndRefusesInvalidInput()
		{
			string hostList;
			using (MainForm form = Start(out hostList))
			{
				Ui.Modal(() => Ui.Call(form, "_statusAdd_Click"), f => Fill(f, "00:11:22:33:44:55", "pc", "desk", "10.77.0.255", "10.77.0.1"));
				Assert.Contains("<MacAddr>00-11-22-33-44-55</MacAddr>", File.ReadAllText(hostList));

				var seen = Ui.Modal(() => Ui.Call(form, "_strip_Add_Click"),
					f => Fill(f, "001122334455", "pc2", "desk", "10.77.0.255", "10.77.0.1"), box => Ui.Click(box, "Yes"));
				Assert.Equal("Update fields?", seen[1]);
				Assert.Contains("<HostName>pc2</HostName>", File.ReadAllText(hostList));

				seen = Ui.Modal(() => Ui.Call(form, "_statusAdd_Click"), f => Fill(f, "00-11-22", "bad", "", "10.77.0.255", "10.77.0.1"));
				Assert.Equal("Error", seen[1]);
				Assert.DoesNotContain("bad", File.ReadAllText(hostList));
				form.Close();
			}
		}
	}
}
