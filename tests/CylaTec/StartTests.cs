/*
 * Starts and closes the main form twice against a fresh data folder. The first run must write the
 * settings, host list and log files, and it must leave the ping engine's sockets deaf. The second
 * run reads edited files back and rewrites them: an added enabled subnet is switched off, and a
 * bare MAC is stored hyphenated in upper case.
 */
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using CsWolPing;
using CylaTec;
using Xunit;

namespace Tests.CylaTec
{
	public class StartTests
	{
		[Fact]
		public void FirstStartWritesSettingsAndLaterStartsReadThem()
		{
			string dir = Ui.NewDataHome();
			PingSocketCollection engine;
			using (MainForm form = new MainForm())
			{
				form.Show();
				Assert.Equal("Current subnet: 10.77.0.0/24", Ui.Get<ToolStripLabel>(form, "_labCurrentSubnet").Text);
				// The engine is fetched by reflection before closing, so its sockets can still be
				// reached once the form is gone.
				engine = Ui.Get<PingSocketCollection>(form, "_pingSocket");
				form.Close();
			}
			// closing stopped the engine's receive threads: its sockets take no more packets
			int received = 0;
			foreach (PingSocket ps in engine)
				ps.onRecivedSome += (packet, sender, pingResponse) => received++;
			// A real ping to a host on the subnet shown above must succeed. The half-second wait
			// gives any live receive thread time to raise the event, so a count of zero means none
			// is running.
			Assert.Equal(IPStatus.Success, new Ping().Send(IPAddress.Parse("10.77.0.2"), 3000).Status);
			Thread.Sleep(500);
			Assert.Equal(0, received);
			string settings = File.ReadAllText(Path.Combine(dir, "settings.xml"));
			Assert.Contains("<IPAddress>10.77.0.0</IPAddress>", settings);
			Assert.Contains("<PingHostInterval>0</PingHostInterval>", settings);
			Assert.True(File.Exists(Path.Combine(dir, "hostlist.xml")));
			Assert.Contains("Closing CylaTec freeware", File.ReadAllText(Path.Combine(dir, "log.txt")));

			// a second start switches off extra enabled subnets and normalises stored MACs
			File.WriteAllText(Path.Combine(dir, "settings.xml"), settings.Replace("</Settings>",
				"</Settings><Subnet><IPAddress>10.78.0.0</IPAddress><FixedBit>24</FixedBit><Enabled>true</Enabled></Subnet>"));
			// The MAC is written without separators and in lower case, so that the normalised form
			// checked below can only come from the second start.
			File.WriteAllText(Path.Combine(dir, "hostlist.xml"), "<dsHosts><Hosts><BrodcastAddr>10.77.0.255</BrodcastAddr>" +
				"<MacAddr>001122aabbcc</MacAddr><SourceInterface>10.77.0.1</SourceInterface></Hosts></dsHosts>");
			using (MainForm form = new MainForm())
			{
				form.Show();
				form.Close();
			}
			Assert.Contains("<Enabled>false</Enabled>", File.ReadAllText(Path.Combine(dir, "settings.xml")));
			Assert.Contains("<MacAddr>00-11-22-AA-BB-CC</MacAddr>", File.ReadAllText(Path.Combine(dir, "hostlist.xml")));
		}
	}
}
