using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CsWolPing;
using Xunit;

namespace Tests.CsWolPing
{
	// Flushing the ARP table must not race with other tests' traffic to the LAN host.
	[CollectionDefinition("Arp", DisableParallelization = true)]
	public class ArpCollection { }

	[Collection("Arp")]
	public class ArpTests
	{
		static readonly IPAddress Host = IPAddress.Parse("10.77.0.2");

		// Sends a datagram to the LAN host and waits for its ARP entry (null slots are skipped rows).
		static IpToMacAddress[] PeerAfterTraffic()
		{
			using (UdpClient u = new UdpClient()) u.Send(new byte[1], 1, new IPEndPoint(Host, 9));
			IpToMacAddress[] peer = null;
			for (int i = 0; i < 50 && (peer == null || peer.Length == 0); i++, Thread.Sleep(100))
				peer = Arp.GetArpTable().Where(a => Host.Equals(a.IpAddress)).ToArray();
			return peer;
		}

		[Fact]
		public void ArpTableHoldsLanHostUntilFlushed()
		{
			Process p = Process.Start(new ProcessStartInfo("ip", "netns exec wol-host cat /sys/class/net/wol1/address") { RedirectStandardOutput = true, UseShellExecute = false });
			string mac = p.StandardOutput.ReadToEnd().Trim().Replace(':', '-').ToUpper();
			int wol0 = int.Parse(File.ReadAllText("/sys/class/net/wol0/ifindex"));
			foreach (Func<int> flush in new Func<int>[] { () => Arp.FlushIpNetTable(wol0), () => Arp.FlushIpNetTable2(2, wol0) })
			{
				IpToMacAddress[] peer = PeerAfterTraffic();
				Assert.Equal(mac, BitConverter.ToString(Assert.Single(peer).MacAddress));
				Assert.Equal(3, peer[0].Type);
				Assert.Equal(0, flush());
				Assert.DoesNotContain(Arp.GetArpTable(), a => Host.Equals(a.IpAddress));
			}
		}

		[Fact]
		public void GetAdaptersListsWol0AndSkipsLoopbackOnRequest()
		{
			string mac = File.ReadAllText("/sys/class/net/wol0/address").Trim().Replace(':', '-').ToUpper();
			// Sends until wol0's out counter, as the stand-in reads it (32 bits), is past 2^31.
			Func<long> sent = () => long.Parse(File.ReadAllText("/sys/class/net/wol0/statistics/tx_bytes")) % (1L << 32);
			using (UdpClient u = new UdpClient())
				while (sent() < 1L << 31)
					for (int i = 0; i < 1000; i++) u.Send(new byte[60000], 60000, new IPEndPoint(Host, 7));
			long before = sent();
			Arp.IFROW_HELPER wol0 = Assert.Single(Arp.GetAdapters(true));
			Assert.InRange(wol0.OutOctets, before, sent());
			Assert.Equal("wol0", wol0.Name);
			Assert.Equal(int.Parse(File.ReadAllText("/sys/class/net/wol0/ifindex")), wol0.Index);
			Assert.Equal(mac, wol0.PhysAddr);
			Assert.Equal(new[] { "lo", "wol0" }, Arp.GetAdapters(false).Select(a => a.Name).OrderBy(n => n));

			// Interface indexes need not run from 1: a veth pair at 90 and 91 is listed, and no
			// index that has no interface.
			Process.Start("ip", "link add wolx index 90 type veth peer name woly index 91").WaitForExit();
			try
			{
				Assert.Equal(new[] { "lo", "wol0", "wolx", "woly" }, Arp.GetAdapters(false).Select(a => a.Name).OrderBy(n => n));
			}
			finally
			{
				Process.Start("ip", "link del wolx").WaitForExit();
			}
		}
	}
}
