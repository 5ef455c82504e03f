/*
 * The kinds of row an IRowInfo can describe: column header, filter or ordinary row.
 */
namespace TalriTia.UI
{
	public enum RowType
	{
		ColHeader,
		Filter,
		Row,
	}
}
