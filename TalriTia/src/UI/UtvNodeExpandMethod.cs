/*
 * Choices for when tree nodes are expanded: never, on first update, on new nodes, or always.
 */
namespace TalriTia.UI
{
	public enum UtvNodeExpandMethod
	{
		Never,
		OnFirstUpdate,
		OnNewNodes,
		Always,
	}
}
