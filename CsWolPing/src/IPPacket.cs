using System;

namespace CsWolPing
{
	/// <summary>
	/// A received IPv4 packet: its header's addresses as IPAddress.Address holds them, and the payload.
	/// </summary>
	public class IPPacket
	{
		public uint SourceIp;
		public uint DestinationIp;
		public byte Protocol;
		public byte[] Data;

		public IPPacket(byte[] buffer, int length)
		{
			int headerLen = (buffer[0] & 0x0F) * 4;
			Protocol = buffer[9];
			SourceIp = BitConverter.ToUInt32(buffer, 12);
			DestinationIp = BitConverter.ToUInt32(buffer, 16);
			Data = new byte[Math.Max(0, length - headerLen)];
			Buffer.BlockCopy(buffer, headerLen, Data, 0, Data.Length);
		}
	}
}
