/*
 * Lets a container accept a child that is typed only as HObjBase.
 */
namespace TalriTia
{
	public interface IHObjChildren
	{
		void Add(HObjBase child);
	}
}
