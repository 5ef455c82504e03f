/*
 * Aggregate functions and date-part functions, with None as zero and the rest numbered on from
 * one.
 */
using System;

namespace TalriTia
{
	public enum DbFunc: ushort
	{
		None = 0,

		Count,
		Min,
		Avg,
		Max,
		Sum,

		Day,
		Month,
		Year,
		DayOfWeek,
		DayOfYear,
		WeekOfYear,
	}
}
