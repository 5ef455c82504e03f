/*
 * Sort direction for a column, with None as the zero default.
 */
namespace TalriTia
{
	public enum DbSortOrder: sbyte
	{
		None = 0,
		Ascending,
		Descending,
	}
}
