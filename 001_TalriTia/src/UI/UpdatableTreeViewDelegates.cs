using System.Collections;
using System.Windows.Forms;

namespace TalriTia.UI
{
	/// <summary>
	/// Returns the usual comparer sign: negative, zero or positive.
	/// </summary>
	public delegate int UlvCompareItemsDelegate(UpdatableListView sender, ColumnHeader col, SortOrder sortOrder, object item1, object item2);
	/// <summary>
	/// The returned key matches existing items to data items across refreshes.
	/// </summary>
	public delegate object UlvGetItemKeyDelegate(UpdatableListView sender, object item);
	public delegate void UlvUpdateItemDelegate(UpdatableListView sender, ListViewItem lvItem, object item);

	public delegate object UtvGetItemKeyDelegate(UpdatableTreeView tv, object item);
	/// <summary>
	/// The handler appends the items for a level to the given list.
	/// </summary>
	public delegate void UtvGetItemsDelegate(UpdatableTreeView tv, UtvItemParams p, ArrayList items);
	public delegate void UtvUpdateItemDelgate(UpdatableTreeView tv, UtvItemParams p);
	/// <summary>
	/// Runs after a node is updated, with its depth and data item.
	/// </summary>
	public delegate void UtvPostUpdateItemDelegate(UpdatableTreeView tv, int level, object item, TreeNode node);

}
