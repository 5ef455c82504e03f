/*
 * Describes a row: a fixed item index and type, plus settable changed flag, enabled state and
 * palette index.
 */
namespace TalriTia.UI
{
	public interface IRowInfo
	{
		int ItemIndex { get; }

		RowType Type { get; }
		bool Changed { get; set; }
		bool Enabled { get; set; }
		int PaletteIndex { get; set; }
	}
}
