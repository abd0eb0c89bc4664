/*
 * Reports each start and end of this list, and of each of its actions, to Listeners as OP.START or
 * OP.END.
 */
namespace AC
{
	public partial class ActionList
	{
		partial void OnListOperation(bool start)
		{
			Listeners.Notify(this, start ? OP.START : OP.END);
		}

		partial void OnActionOperation(Action action, bool start)
		{
			Listeners.Notify(action, start ? OP.START : OP.END);
		}
	}
}
