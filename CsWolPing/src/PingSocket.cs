/*
 * Sends ICMP echo requests from one local IPv4 address over a raw socket and reads every arriving
 * packet on a background thread. Each packet is parsed into an IPPacket and raised through
 * onRecivedSome with a flag for whether it is an echo reply. The constructor's mask lookup feeds
 * IsInThisSubnet, and Close ends the reader.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using TalriTia;

namespace CsWolPing
{
	/// <summary>
	/// A raw ICMP socket on one local address: sends echo requests and raises onRecivedSome for
	/// each packet received, read on a background thread.
	/// </summary>
	public class PingSocket
	{
		/// <summary>
		/// Raised on the receive thread, not on the thread that created the socket.
		/// </summary>
		public event RecivedSomeEventHandler onRecivedSome;

		private Socket _socket;
		private IPAddress _localIp;
		private IPAddress _mask;
		private LogFile _log;
		private ushort _sequence;

		public PingSocket(NetworkInterface adapter, IPAddress localIp, LogFile log)
		{
			this._localIp = localIp;
			this._log = log;
			foreach (UnicastIPAddressInformation u in adapter.GetIPProperties().UnicastAddresses)
			{
				// When no entry matches, _mask stays null and IsInThisSubnet returns false for
				// every address.
				if (u.Address.Equals(localIp))
					this._mask = u.IPv4Mask;
			}
			this._socket = NetHelpers.CreateRawSocket(AddressFamily.InterNetwork, ProtocolType.Icmp, false);
			this._socket.Bind(new IPEndPoint(localIp, 0));
			Thread t = new Thread(Receive);
			t.IsBackground = true;
			t.Start();
		}

		public bool IsInThisSubnet(IPAddress ip)
		{
			if (this._mask == null || ip.AddressFamily != AddressFamily.InterNetwork)
				return false;
			return (ip.Address & this._mask.Address) == (this._localIp.Address & this._mask.Address);
		}

		public void SendPing(IPEndPoint ep)
		{
			// The sequence number wraps from 65535 to 0.
			byte[] packet = NetHelpers.BuildICMPv4Echo(false, (ushort)Environment.TickCount, this._sequence++, new byte[32]);
			this._socket.SendTo(packet, ep);
		}

		/// <summary>
		/// Closes the socket, which ends the receive thread.
		/// </summary>
		public void Close()
		{
			this._socket.Close();
		}

		private void Receive()
		{
			byte[] buffer = new byte[65536];
			while (true)
			{
				int len;
				try
				{
					len = this._socket.Receive(buffer);
				}
				catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
				{
					return;
				}
				IPPacket packet = new IPPacket(buffer, len);
				// Data[0] is the ICMP type, and 0 means echo reply.
				bool pingResponse = packet.Protocol == (byte)ProtocolType.Icmp && packet.Data.Length > 0 && packet.Data[0] == 0;
				if (onRecivedSome != null)
					onRecivedSome(packet, this, pingResponse);
			}
		}
	}
}
