/*
 * Whether a sort arrow is drawn as an outline or as a filled shape.
 */
namespace TalriTia.UI
{
	public enum SortArrowStyle
	{
		Outline,
		Fill,
	}
}
