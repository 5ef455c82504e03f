using System.Windows.Forms;

namespace TalriTia.UI
{
	/// <summary>
	/// Named by the Utv* delegates.
	/// </summary>
	public class UpdatableTreeView : TreeView
	{
	}

	public class UtvItemParams
	{
	}
}
