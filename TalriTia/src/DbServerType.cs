/*
 * Bit flags for database server products, one bit each, so several can be combined; Unknown is
 * zero.
 */
using System;

namespace TalriTia
{
	[Flags]
	public enum DbServerType: uint
	{
		Unknown,
		SqlServer2000	= 0x01,
		SqlServer2005	= 0x02,
		SqlServer2008	= 0x04,
		Access2000		= 0x08,
		Oracle			= 0x10,
		MySql			= 0x20,
	}
}
