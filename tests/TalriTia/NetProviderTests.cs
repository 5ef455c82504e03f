/*
 * Checks the network and database provider helpers. Checksums and built IPv4 and ICMP packets are
 * compared byte by byte and must checksum to zero. A raw-socket echo is sent to loopback.
 * Parameter naming and connection strings are checked per provider, along with finding the server
 * type and removing a parameter from a connection string.
 */
using System;
using System.Data;
using System.Net;
using System.Net.Sockets;
using TalriTia;
using Xunit;

namespace Tests.TalriTia
{
	public class NetProviderTests
	{
		[Fact]
		public void NetHelpersBuildValidPackets()
		{
			// The checksum is the ones' complement of the 16-bit sum: 0x451C gives 0xBAE3.
			Assert.Equal(0xBAE3, NetHelpers.CalcChecksum(new byte[] { 0x45, 0x1C }, 0, 2));
			// A lone odd byte counts as the high byte, 0x0100, so the result is 0xFEFF.
			Assert.Equal(0xFEFF, NetHelpers.CalcChecksum(new byte[] { 9, 0x01 }, 1, 1));
			// 0xFFFF + 0x0002 = 0x10001, and folding the carry gives 0x0002; its complement is
			// 0xFFFD.
			Assert.Equal(0xFFFD, NetHelpers.CalcChecksum(new byte[] { 0xFF, 0xFF, 0x00, 0x02 }, 0, 4));

			byte[] h = NetHelpers.BuildIPv4Header(NetHelpers.IPv4_Tos.Default, 8, 0x1234, 64, NetHelpers.IP_Protocol.ICMP, 0x0100007F, 0x0201000A, new uint[] { 0x01020304 });
			// 0x46 is version 4 with a 6-word header: 5 base words plus the one option word. The
			// total length is 24 + 8 = 32.
			Assert.Equal(new byte[] { 0x46, 0, 0, 32, 0x12, 0x34, 0, 0, 64, 1 }, new ArraySegment<byte>(h, 0, 10));
			// The addresses are given in host order, so 0x0100007F is written as the bytes
			// 127.0.0.1.
			Assert.Equal(new byte[] { 127, 0, 0, 1, 10, 0, 1, 2, 1, 2, 3, 4 }, new ArraySegment<byte>(h, 12, 12));
			Assert.Equal(0, NetHelpers.CalcChecksum(h, 0, h.Length));
			// Eleven option words plus the five base words would exceed the 15-word maximum that
			// the 4-bit length field can hold.
			Assert.Throws<ArgumentException>(() => NetHelpers.BuildIPv4Header(0, 0, 0, 1, 0, 0, 0, new uint[11]));
			// precedence in the top three bits, then delay, throughput, reliability, cost
			Assert.Equal(0x7E, NetHelpers.BuildIPv4Header(NetHelpers.IPv4_Tos.Precedence_Flash | NetHelpers.IPv4_Tos.Delay_Low | NetHelpers.IPv4_Tos.Throughput_High
				| NetHelpers.IPv4_Tos.Reliability_High | NetHelpers.IPv4_Tos.Cost_Minimize, 8, 0, 64, NetHelpers.IP_Protocol.ICMP, 0, 0, null)[1]);

			byte[] e = NetHelpers.BuildICMPv4Echo(true, 0x0102, 0x0304, new byte[] { 7, 8, 9 });
			// With the first argument true the type byte is 0 (echo reply), followed by code 0.
			// The identifier and sequence number sit at bytes 4..7 and the data at bytes 8 on.
			Assert.Equal(new byte[] { 0, 0, 1, 2, 3, 4, 7, 8, 9 }, new[] { e[0], e[1], e[4], e[5], e[6], e[7], e[8], e[9], e[10] });
			Assert.Equal(0, NetHelpers.CalcChecksum(e, 0, e.Length));
		}

		// Needs root (raw socket); talks to 127.0.0.1 only.
		[Fact]
		public void NetHelpersRawSocketGetsEchoReplyFromLoopback()
		{
			uint lo = BitConverter.ToUInt32(IPAddress.Loopback.GetAddressBytes(), 0);
			using (Socket s = NetHelpers.CreateRawSocket(AddressFamily.InterNetwork, ProtocolType.Icmp, true))
			{
				s.Bind(NetHelpers.GetLoopbackEndpoint());
				s.ReceiveTimeout = 3000;
				byte[] p = NetHelpers.BuildICMPv4Echo(false, lo, lo, 0x4321, 7, new byte[] { 1, 2, 3 });
				// 20 bytes of IP header, 8 of ICMP header and 3 of data give 31.
				Assert.Equal(31, p.Length);
				s.SendTo(p, new IPEndPoint(IPAddress.Loopback, 0));
				var buf = new byte[1500];
				bool reply = false;
				// The raw socket can also receive other ICMP packets, such as the request itself,
				// so up to five are read while looking for the matching reply.
				for (int i = 0; i < 5 && !reply; i++)
				{
					int n = s.Receive(buf);
					int hl = (buf[0] & 0xF) * 4;
					// The IP header length is read from the low nibble. A match needs an echo
					// reply (type 0) with identifier 0x4321 and the last data byte 3.
					reply = n == hl + 11 && buf[hl] == 0 && buf[hl + 4] == 0x43 && buf[hl + 5] == 0x21 && buf[hl + 10] == 3;
				}
				Assert.True(reply);
			}
		}

		[Fact]
		public void DbProviderProvidersAndServerTypes()
		{
			IDbProvider sql = DbProvider.GetProvider(DbProviderType.SqlClient);
			// SqlClient names parameters by number with "@", while OleDb uses positional "?"
			// markers.
			Assert.Equal("@1", sql.CreateParameterName(1));
			Assert.Equal(5, sql.CreateParameter("@1", 5).Value);
			// The Provider keyword is removed before the connection is built.
			using (IDbConnection c = sql.CreateConnection("Provider=SQLOLEDB;Data Source=srv"))
				Assert.Equal("Data Source=srv", c.ConnectionString);
			IDbProvider ole = DbProvider.GetProvider(DbProviderType.OleDb);
			Assert.IsType<DbProviderOleDb>(ole);
			Assert.Equal("?", ole.CreateParameterName(1));
			Assert.Throws<Exception>(() => DbProvider.GetProvider(DbProviderType.Unknown));

			DbProviderType pt;
			// The server type is read from the Provider value, which also picks the provider type;
			// a provider that is not recognised gives Unknown for both.
			Assert.Equal(DbServerType.Oracle, DbProvider.GetServerType(null, "Provider=OraOLEDB.Oracle.1;Data Source=x", out pt));
			Assert.Equal(DbProviderType.OleDb, pt);
			Assert.Equal(DbServerType.SqlServer2000, DbProvider.GetServerType(null, "sqlncli10", out pt));
			Assert.Equal(DbProviderType.SqlClient, pt);
			Assert.Equal(DbServerType.Unknown, DbProvider.GetServerType(null, "Microsoft.Jet.OLEDB.4.0", out pt));
			Assert.Equal(DbProviderType.Unknown, pt);
			Assert.Equal("a=1", DbProvider.ConnectStrRemoveParam("a=1", "Provider"));
		}

		[Fact]
		public void ConnectStrRemoveParamTakesALastParameterWithoutSemicolon()
		{
			// The key is matched without regard to case. A last parameter without a semicolon is
			// removed, and the semicolon before it stays.
			Assert.Equal("Data Source=srv;", DbProvider.ConnectStrRemoveParam("Data Source=srv;Provider=SQLOLEDB", "provider"));
			// Only a whole key matches, so "ProviderHost" inside a value is left alone.
			Assert.Equal("Data Source=ProviderHost;", DbProvider.ConnectStrRemoveParam("Data Source=ProviderHost;Provider=SQLOLEDB", "Provider"));
			// A parameter in the middle is removed together with its own semicolon, and the space
			// before it is kept.
			Assert.Equal("a=1; b=2", DbProvider.ConnectStrRemoveParam("a=1; Provider=X;b=2", "Provider"));
			using (IDbConnection c = new DbProviderSqlServer().CreateConnection("Data Source=srv;Provider=SQLOLEDB"))
				Assert.Equal("Data Source=srv;", c.ConnectionString);
		}
	}
}
