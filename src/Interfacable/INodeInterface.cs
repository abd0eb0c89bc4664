/*
 * A node of the intrusive Interfacable list: the list holding it and its neighbours.
 */
namespace Interfacable
{
	public interface INodeInterface
	{
		IList list { get; set; }
		INodeInterface prv { get; set; }
		INodeInterface nxt { get; set; }
	}
}
