/*
 * Callbacks for UpdatableTreeView that map an item to a key, fill an ArrayList with items, and
 * handle updating each item and its TreeNode.
 */
using System.Collections;
using System.Windows.Forms;

namespace TalriTia.UI
{
	public delegate object UtvGetItemKeyDelegate(UpdatableTreeView tv, object item);
	public delegate void UtvGetItemsDelegate(UpdatableTreeView tv, UtvItemParams p, ArrayList items);
	public delegate void UtvUpdateItemDelgate(UpdatableTreeView tv, UtvItemParams p);
	public delegate void UtvPostUpdateItemDelegate(UpdatableTreeView tv, int level, object item, TreeNode node);

}
