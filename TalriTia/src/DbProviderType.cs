/*
 * Names the ADO.NET provider family in use, with Unknown as zero.
 */
namespace TalriTia
{
	public enum DbProviderType: ushort
	{
		Unknown = 0,
		SqlClient,
		OleDb,
	}
}
