/*
 * Describes an address range by a base address and a prefix length. Its bounds are derived through
 * Validators.GetIpRange each time one of the four range properties is read. Equality and hashing
 * use only those bounds, so Enabled and the exact Ip play no part.
 */
using System;
using System.Net;

namespace CsWolPing
{
	/// <summary>
	/// An address range ip/fixedBit. Two subnets are equal when they cover the same range.
	/// </summary>
	public class Subnet : ICloneable
	{
		public IPAddress Ip { get; set; }
		public int FixedBit { get; set; }
		public bool Enabled { get; set; }

		public Subnet(IPAddress ip, int fixedBit, bool enabled)
		{
			Ip = ip;
			FixedBit = fixedBit;
			Enabled = enabled;
		}

		public IPAddress MinIP { get { IPAddress min, max; Validators.GetIpRange(Ip.GetAddressBytes(), FixedBit, out min, out max); return min; } }
		public IPAddress MaxIP { get { IPAddress min, max; Validators.GetIpRange(Ip.GetAddressBytes(), FixedBit, out min, out max); return max; } }
		public long MinIPL { get { long min, max; Validators.GetIpRange(Ip.GetAddressBytes(), FixedBit, out min, out max); return min; } }
		public long MaxIPL { get { long min, max; Validators.GetIpRange(Ip.GetAddressBytes(), FixedBit, out min, out max); return max; } }

		/// <summary>
		/// The new subnet shares the same IPAddress object as this one.
		/// </summary>
		public object Clone() { return new Subnet(Ip, FixedBit, Enabled); }

		public override bool Equals(object obj)
		{
			Subnet s = obj as Subnet;
			return s != null && s.MinIPL == MinIPL && s.MaxIPL == MaxIPL;
		}

		public override int GetHashCode() { return (MinIPL ^ MaxIPL).GetHashCode(); }

		/// <summary>
		/// Prints the start of the range, not Ip.
		/// </summary>
		public override string ToString() { return MinIP + "/" + FixedBit; }
	}
}
