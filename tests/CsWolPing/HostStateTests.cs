/*
 * Unit tests for the ping library's address helpers and value types: validating and normalising IP
 * and MAC text, working out subnet ranges, copying and cloning HostState, and HostStateComplete's
 * subnet check, name resolution and MAC-based equality. They also cover the sort comparer that
 * orders addresses by number. Most checks are pure; the name checks depend on the hosts file of
 * the namespace the tests run in.
 */
using System;
using System.Collections.Generic;
using System.Net;
using CsWolPing;
using Xunit;

namespace Tests.CsWolPing
{
	public class HostStateTests
	{
		/// <summary>
		/// The normalised form every MAC check compares against: upper-case hex pairs joined by
		/// dashes.
		/// </summary>
		static readonly string Mac = "00-11-22-AA-BB-CC";

		[Fact]
		public void ValidatorsCheckAndNormaliseAddresses()
		{
			Assert.True(Validators.IsValidIP("10.77.0.2"));
			// A first octet of 0 is refused, as is any octet above 255.
			Assert.False(Validators.IsValidIP("0.77.0.2"));
			Assert.False(Validators.IsValidIP("10.77.0.256"));
			Assert.False(Validators.IsValidIP(null));
			Assert.True(Validators.IsValidMAC("00:11:22:aa:bb:cc"));
			Assert.True(Validators.IsValidMAC("001122AABBCC"));
			// Five bytes and seven bytes are both refused: a MAC must have exactly six.
			Assert.False(Validators.IsValidMAC("00-11-22-AA-BB"));
			Assert.False(Validators.IsValidMAC("001122AABBCCDD"));
			// A stray leading character makes AdjustMacAddress return null instead of being
			// stripped.
			Assert.Null(Validators.AdjustMacAddress("x00:11:22:aa:bb:cc"));
			Assert.Equal(Mac, Validators.AdjustMacAddress("00:11:22:aa:bb:cc"));
			Assert.Equal(Mac, Validators.AdjustMacAddress("001122aabbcc"));
			Assert.Null(Validators.AdjustMacAddress("not a mac"));
			// IsAdjusted is stricter than IsValidMAC: lower case, colons or no separators all
			// fail, and only the dashed upper-case form passes.
			Assert.False(Validators.IsAdjusted("00-11-22-aa-bb-cc"));
			Assert.False(Validators.IsAdjusted("00:11:22:AA:BB:CC"));
			Assert.False(Validators.IsAdjusted("001122AABBCC"));

			long lmin, lmax;
			Validators.GetIpRange(new byte[] { 10, 77, 0, 9 }, 24, out lmin, out lmax);
			Assert.Equal(0x0A4D0000L, lmin);
			Assert.Equal(0x0A4D00FFL, lmax);
			IPAddress min, max;
			// A /30 leaves two host bits, so 9 (binary 1001) falls in 8 to 11.
			Validators.GetIpRange(new byte[] { 10, 77, 0, 9 }, 30, out min, out max);
			Assert.Equal(IPAddress.Parse("10.77.0.8"), min);
			Assert.Equal(IPAddress.Parse("10.77.0.11"), max);
		}

		// The three slips: HostState's constructor dropped progressive and lastPingReply, Clone
		// dropped the name and LastPingReply, IsAdjusted refused digits and dashes.
		[Fact]
		public void HostStateKeepsProgressiveReplyAndNameAndAdjustedMacIsRecognised()
		{
			DateTime reply = new DateTime(2024, 5, 6, 7, 8, 9);
			// The constructor must keep the progressive number and last reply it is given, and
			// HostStateComplete built from it must copy them.
			HostState hs = new HostState(Mac, HostPower.On, 7, reply, reply, reply, "lanhost");
			Assert.Equal(7u, hs.Progressive);
			Assert.Equal(reply, hs.LastPingReply);

			HostStateComplete hc = new HostStateComplete(hs, "lanhost", new List<IPAddress>(), null);
			Assert.Equal(7u, hc.Progressive);
			Assert.Equal(reply, hc.LastPingReply);

			// Clone returns object, hence the cast; the name, reply and progressive number must
			// all survive it.
			HostState clone = (HostState)hs.Clone();
			Assert.Equal("lanhost", clone.HostName);
			Assert.Equal(reply, clone.LastPingReply);
			Assert.Equal(7u, clone.Progressive);

			Assert.True(Validators.IsAdjusted(Mac));
			Assert.True(Validators.IsAdjusted(Validators.AdjustMacAddress("00:11:22:aa:bb:cc")));
		}

		[Fact]
		public void HostStateCompleteSubnetNameAndEqualityByMac()
		{
			HostStateComplete a = new HostStateComplete(Mac, HostPower.On, 0, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, null,
				new List<IPAddress> { IPAddress.Parse("10.77.0.2") }, "lan host", IPAddress.Parse("10.77.0.1"));
			// a's address lies in 10.77.0.x, so only the first subnet contains it.
			Assert.True(a.IsInsideSubnet(new Subnet(IPAddress.Parse("10.77.0.0"), 24, true)));
			Assert.False(a.IsInsideSubnet(new Subnet(IPAddress.Parse("10.77.1.0"), 24, true)));

			// lanhost comes from /etc/netns/wol-pc/hosts: the tests run inside wol-pc. The network
			// address 10.77.0.0 has no name, and an address without one stands as its IP text.
			a.IPS.Insert(0, IPAddress.Parse("10.77.0.0"));
			a.ResolveHostName();
			Assert.Equal("lanhost", a.HostName);

			HostStateComplete b = new HostStateComplete(Mac, HostPower.Off, 3, DateTime.Now, DateTime.Now, DateTime.Now, "other",
				new List<IPAddress> { IPAddress.Parse("10.77.0.3") }, null, null);
			HostStateComplete c = new HostStateComplete("00-11-22-AA-BB-CD", HostPower.On, 0, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, null,
				a.IPS, null, null);
			// Equality and hash rest on the MAC alone: b differs in power, number, times, name and
			// addresses yet equals a, while c shares a's address list and differs in one MAC byte.
			Assert.Equal(a, b);
			Assert.Equal(a.GetHashCode(), b.GetHashCode());
			Assert.NotEqual(a, c);
			// A plain HostState with the same MAC is not equal to a HostStateComplete.
			Assert.False(a.Equals(new HostState(Mac, HostPower.On, 0, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, null)));
			b.ResolveHostName();
			// b's only address has no name, so the name given at construction is replaced by the
			// address text.
			Assert.Equal("10.77.0.3", b.HostName);
		}

		[Fact]
		public void SubnetsMacListsAndIpSorting()
		{
			// The subnet is taken down to its network address; equality ignores the enabled flag
			// but not the prefix length, and ToString uses MinIP.
			Subnet s = new Subnet(IPAddress.Parse("10.77.0.9"), 24, true);
			Assert.Equal(IPAddress.Parse("10.77.0.0"), s.MinIP);
			Assert.Equal(IPAddress.Parse("10.77.0.255"), s.MaxIP);
			Assert.Equal(new Subnet(IPAddress.Parse("10.77.0.0"), 24, false), s);
			Assert.NotEqual(new Subnet(IPAddress.Parse("10.77.0.0"), 25, true), s);
			Assert.Equal("10.77.0.0/24", s.ToString());

			MacAddressIps m = new MacAddressIps();
			// The setter normalises the colon form; IpsToStr joins with a space before each comma.
			m.MacAddress = "00:11:22:aa:bb:cc";
			m.Ips.Add(IPAddress.Parse("10.77.0.1"));
			m.Ips.Add(IPAddress.Parse("10.77.0.2"));
			Assert.Equal(Mac, m.MacAddress);
			Assert.Equal("10.77.0.1 ,10.77.0.2", m.IpsToStr);
			// Equal to an entry with a bare-hex MAC and no addresses, so MacAddressIps compares by
			// MAC only.
			Assert.Equal(m, new MacAddressIps { MacAddress = "001122AABBCC" });

			IpToMacAddress entry = new IpToMacAddress(IPAddress.Parse("10.77.0.2"), new byte[] { 0, 0x11, 0x22, 0xAA, 0xBB, 0xCC }, 3);
			Assert.True(entry.IsValid());
			Assert.Equal(Mac, entry.ToString());
			// A null address makes an otherwise valid entry invalid.
			Assert.False(new IpToMacAddress(null, entry.MacAddress, 3).IsValid());

			// Addresses sort by number (10.77.0.9 before 10.77.0.10), other text by ordinal order.
			IPSortingComparer cmp = new IPSortingComparer();
			Assert.Equal(-1, cmp.Compare("10.77.0.9", "10.77.0.10", false));
			Assert.Equal(1, cmp.Compare("10.77.0.9", "10.77.0.10", true));
			Assert.Equal(0, cmp.Compare("10.77.0.9", "10.77.0.9", false));
			// When a side is not an address, the result equals String.Compare of the two texts.
			Assert.Equal(String.Compare("lanhost", "10.77.0.10"), cmp.Compare("lanhost", "10.77.0.10", false));
			Assert.Equal(1, cmp.Compare(IPAddress.Parse("10.77.1.0"), IPAddress.Parse("10.77.0.255"), false));
		}
	}
}
