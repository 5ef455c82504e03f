/*
 * The kinds of content that a list view column's cells can hold.
 */
namespace TalriTia.UI
{
	public enum ColContentType
	{
		Text,
		CheckBox,
		RadioButton,
		ComboBox,
		Progress,
		OwnerDraw,
	}
}
