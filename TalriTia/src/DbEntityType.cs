/*
 * A byte-sized tag for whether a database entity is a table or a query, with Unknown as zero.
 */
namespace TalriTia
{
	public enum DbEntityType: byte
	{
		Unknown = 0x00,
		Table = 0x01,
		Query = 0x02,
	}
}
