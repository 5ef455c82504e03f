using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using CsWolPing;
using Xunit;

namespace Tests.CsWolPing
{
	// Runs inside the stand-in LAN (wol-pc, 10.77.0.1/24; lanhost is 10.77.0.2). The engine's
	// threads pass about every 5 seconds, so the waits poll HostList up to a deadline.
	public class PingEngineTests
	{
		static HostStateComplete Host(Dictionary<string, HostStateComplete> hosts, string ip)
		{
			return hosts.Values.FirstOrDefault(h => h.IPS.Contains(IPAddress.Parse(ip)));
		}

		static Dictionary<string, HostStateComplete> WaitFor(PingSocketCollection engine, Func<Dictionary<string, HostStateComplete>, bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			Dictionary<string, HostStateComplete> hosts = engine.HostList(false);
			while (!done(hosts) && DateTime.Now < end)
			{
				Thread.Sleep(200);
				hosts = engine.HostList(false);
			}
			return hosts;
		}

		[Fact]
		public void EngineScansSubnetAndListsHostsWithMacAndStatus()
		{
			PingSocketCollection engine = new PingSocketCollection(null, 0);
			engine.AddSubnet(IPAddress.Parse("10.77.0.9"), 24, true);
			engine.AddSubnet(IPAddress.Parse("10.77.0.0"), 24, true); // same range: not added twice
			engine.AddSubnet(IPAddress.Parse("10.77.1.0"), 24, false);
			Assert.Equal(2, engine.SubnetList().Count);
			Assert.Equal(IPAddress.Parse("10.77.0.9"), engine.GetEnabledSubNet().Ip);

			engine.Start();
			try
			{
				Dictionary<string, HostStateComplete> hosts = WaitFor(engine, l => Host(l, "10.77.0.1") != null && Host(l, "10.77.0.2") != null
					&& Host(l, "10.77.0.1").Power == HostPower.On && Host(l, "10.77.0.2").Power == HostPower.On);
				HostStateComplete me = Host(hosts, "10.77.0.1"), lan = Host(hosts, "10.77.0.2");
				Assert.NotNull(me);
				Assert.NotNull(lan);
				Assert.Equal(HostPower.On, me.Power);
				Assert.Equal(HostPower.On, lan.Power);
				Assert.True(Validators.IsValidMAC(lan.MacAdrr));
				Assert.True(lan.LastPingReply > DateTime.MinValue);
				Assert.Equal(new[] { lan.MacAdrr }, engine.HostList(0, new List<string> { lan.MacAdrr }, false).Keys);

				// Every status change takes a progressive number; HostList(n) keeps the hosts above n.
				uint top = hosts.Values.Max(h => h.Progressive);
				Assert.True(top > 0);
				Assert.Empty(engine.HostList(top, false));
				Assert.Contains(hosts.Values.First(h => h.Progressive == top).MacAdrr, engine.HostList(top - 1, false).Keys);

				Assert.Equal("lanhost", engine.HostList()[lan.MacAdrr].HostName);
				Assert.Null(engine.HostList(false)[lan.MacAdrr].HostName);

				// A forced scan pings lanhost again although it answered a moment ago.
				engine.ForceSubnetScan();
				Assert.True(Host(WaitFor(engine, l => Host(l, "10.77.0.2").LastPing > lan.LastPing), "10.77.0.2").LastPing > lan.LastPing);
			}
			finally
			{
				engine.Stop();
			}
			engine.ClearSubnets();
			Assert.Empty(engine.SubnetList());
			Assert.Null(engine.GetEnabledSubNet());
			Assert.Empty(engine.HostList(false));
		}

		// 10.77.0.2/31 holds lanhost alone, and the sweep skips both ends of a range: lanhost is
		// reached only by the per-host pings. 10.77.0.0, added to this machine for the test, is On
		// and has no name, and comes first in the host table. Names are asked for once both are On;
		// a name found then is a change that HostList above the newest number reports.
		[Fact]
		public void EnginePingsEachHostAndResolvesNames()
		{
			Process.Start("ip", "addr add 10.77.0.0/32 dev wol0").WaitForExit();
			PingSocketCollection engine = new PingSocketCollection(null, 1);
			try
			{
				engine.AddSubnet(IPAddress.Parse("10.77.0.0"), 31, true);
				engine.AddSubnet(IPAddress.Parse("10.77.0.2"), 31, true);
				engine.Start();
				Dictionary<string, HostStateComplete> hosts = WaitFor(engine, l => Host(l, "10.77.0.0")?.Power == HostPower.On && Host(l, "10.77.0.2")?.Power == HostPower.On);
				Assert.Equal(HostPower.On, Host(hosts, "10.77.0.0")?.Power);
				Assert.Equal(HostPower.On, Host(hosts, "10.77.0.2")?.Power);
				uint top = hosts.Values.Max(h => h.Progressive);
				engine.AutoResolveName = true;
				HostStateComplete lan = Host(WaitFor(engine, l => Host(l, "10.77.0.2").HostName != null), "10.77.0.2");
				Assert.Equal("lanhost", lan.HostName);
				Assert.Contains(lan.MacAdrr, engine.HostList(top, false).Keys);
			}
			finally
			{
				engine.Stop();
				Process.Start("ip", "addr del 10.77.0.0/32 dev wol0").WaitForExit();
			}
		}

		[Fact]
		public void PingSocketRaisesEventForEchoReply()
		{
			NetworkInterface lo = NetworkInterface.GetAllNetworkInterfaces().First(n => n.NetworkInterfaceType == NetworkInterfaceType.Loopback);
			PingSocket ps = new PingSocket(lo, IPAddress.Loopback, null);
			Assert.True(ps.IsInThisSubnet(IPAddress.Parse("127.1.2.3")));
			Assert.False(ps.IsInThisSubnet(IPAddress.Parse("10.77.0.1")));

			ManualResetEvent replied = new ManualResetEvent(false);
			IPPacket reply = null;
			ps.onRecivedSome += (packet, sender, pingResponse) =>
			{
				if (pingResponse && sender == ps)
				{
					reply = packet;
					replied.Set();
				}
			};
			ps.SendPing(new IPEndPoint(IPAddress.Loopback, 0));
			Assert.True(replied.WaitOne(3000));
			Assert.Equal(IPAddress.Loopback, new IPAddress(reply.SourceIp));
		}

		[Fact]
		public void WakeUpSendsMagicPacket()
		{
			using (UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 9)))
			{
				listener.Client.ReceiveTimeout = 3000;
				WOL.WakeUp("00:11:22:aa:bb:cc", "127.0.0.1", "127.0.0.1");
				IPEndPoint from = null;
				byte[] data = listener.Receive(ref from);
				Assert.Equal(102, data.Length);
				Assert.Equal(Enumerable.Repeat((byte)0xFF, 6), data.Take(6));
				for (int i = 6; i < 102; i += 6)
					Assert.Equal(new byte[] { 0x00, 0x11, 0x22, 0xAA, 0xBB, 0xCC }, data.Skip(i).Take(6));
				Assert.Equal(IPAddress.Loopback, from.Address);
			}
		}
	}
}
