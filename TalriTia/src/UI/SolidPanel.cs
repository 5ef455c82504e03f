using System.Windows.Forms;

namespace TalriTia.UI
{
	/// <summary>
	/// The list view's header panel.
	/// </summary>
	public class SolidPanel : Panel
	{
	}
}
