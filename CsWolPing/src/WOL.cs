using System;
using System.Net;
using System.Net.Sockets;

namespace CsWolPing
{
	/// <summary>
	/// Wake on LAN: the magic packet sent as a UDP broadcast.
	/// </summary>
	public class WOL
	{
		/// <summary>
		/// Sends 6 bytes 0xFF then the MAC 16 times to brodcastAddr, port 9, from srcInterface.
		/// </summary>
		public static void WakeUp(string mac, string brodcastAddr, string srcInterface)
		{
			string hex = mac.Replace("-", "").Replace(":", "").Trim();
			byte[] packet = new byte[6 + 16 * 6];
			for (int i = 0; i < 6; i++)
				packet[i] = 0xFF;
			for (int i = 6; i < packet.Length; i++)
				packet[i] = Convert.ToByte(hex.Substring(((i - 6) % 6) * 2, 2), 16);
			using (UdpClient client = new UdpClient(new IPEndPoint(IPAddress.Parse(srcInterface), 0)))
			{
				client.EnableBroadcast = true;
				client.Send(packet, packet.Length, new IPEndPoint(IPAddress.Parse(brodcastAddr), 9));
			}
		}
	}
}
