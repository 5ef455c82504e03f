/*
 * Bit flags for a consistency check result that can be combined; Ok is zero, with no bits set.
 */
using System;

namespace TalriTia
{
	[Flags]
	public enum ConsistancyStatus: byte
	{
		Ok = 0x00,
		Unknown = 0x01,
		Warning = 0x02,
		Failure = 0x04,
	}

	public interface IHObjConsistant
	{
		ConsistancyInfo CI { get; }
	}
}
