/*
 * Index enums for palette tables; each Max member equals the count of entries before it, and the
 * Gray and Row members alias existing values.
 */
namespace TalriTia.UI
{
	public enum PaletteElement { Back, Fore, Max }
	public enum PaletteField { Disabled, Normal, Selected, Max, Gray = Disabled, Row = Normal }
	public enum PaletteHighlight { Normal, Hover, Max, Gray = Normal }
	public enum PaletteIndex { Header, Cell, Row }
}
