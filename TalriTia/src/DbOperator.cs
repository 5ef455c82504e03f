/*
 * Comparison operators stored as signed bytes and numbered from zero, with Equal first.
 */
namespace TalriTia
{
	public enum DbOperator: sbyte
	{
		Equal = 0,
		NotEqual,
		Greater,
		GreaterEqual,
		Lesser,
		LesserEqual,
	}
}
