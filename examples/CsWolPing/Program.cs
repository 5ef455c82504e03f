using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using CsWolPing;

namespace CsWolPingExample
{
	// Runs the ping engine on the stand-in LAN's subnet, lists the hosts it finds and wakes one.
	// Run it inside the stand-in LAN: bash stubs/lan.sh run mono examples/CsWolPing/bin/Debug/net48/CsWolPingExample.exe
	class Program
	{
		static void Main()
		{
			PingSocketCollection engine = new PingSocketCollection(null, 0);
			engine.AddSubnet(IPAddress.Parse("10.77.0.0"), 24, true);
			engine.Start();

			// The engine sweeps the subnet at once, then reads the ARP table and updates the
			// status about every 5 seconds.
			Dictionary<string, HostStateComplete> hosts = engine.HostList();
			for (int i = 0; i < 15 && !(hosts.Count > 1 && AllOn(hosts)); i++)
			{
				Thread.Sleep(1000);
				hosts = engine.HostList();
			}
			engine.Stop();

			string toWake = null;
			foreach (HostStateComplete h in hosts.Values)
			{
				Console.WriteLine("{0}  {1,-3}  {2}  {3}", h.MacAdrr, h.Power, h.HostName, string.Join(", ", h.IPS));
				if (!h.IPS.Contains(IPAddress.Parse("10.77.0.1")))
					toWake = h.MacAdrr;
			}
			if (toWake != null)
			{
				WOL.WakeUp(toWake, "10.77.0.255", "10.77.0.1");
				Console.WriteLine("Magic packet sent to " + toWake);
			}
		}

		static bool AllOn(Dictionary<string, HostStateComplete> hosts)
		{
			foreach (HostStateComplete h in hosts.Values)
				if (h.Power != HostPower.On)
					return false;
			return true;
		}
	}
}
