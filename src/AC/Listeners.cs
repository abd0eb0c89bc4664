/*
 * Holds one listener list for action events and one for action list events, and calls every
 * registered listener on Notify; list events for a Cutscene also reach OnCutscene.
 */
using System.Collections.Generic;

namespace AC
{
	public enum OP { START, END }

	public delegate void OnActionOperation(Action action, OP op);
	public delegate void OnListOperation(ActionList list, OP op);

	// Told when each action and each action list starts and ends.
	public static partial class Listeners
	{
		static List<OnActionOperation> s_actions = new List<OnActionOperation>();
		static List<OnListOperation> s_lists = new List<OnListOperation>();

		static partial void OnCutscene(bool start);

		public static void Add(OnActionOperation listener)
		{
			// Skipping a delegate already in the list keeps one Add from making a listener hear an
			// event twice.
			if (!s_actions.Contains(listener))
			{
				s_actions.Add(listener);
			}
		}

		public static void Add(OnListOperation listener)
		{
			if (!s_lists.Contains(listener))
			{
				s_lists.Add(listener);
			}
		}

		public static void Remove(OnActionOperation listener)
		{
			s_actions.Remove(listener);
		}

		public static void Remove(OnListOperation listener)
		{
			s_lists.Remove(listener);
		}

		public static void Notify(Action action, OP op)
		{
			// Looping over a copy lets a listener add or remove listeners during the call.
			foreach (OnActionOperation listener in s_actions.ToArray())
			{
				listener(action, op);
			}
		}

		public static void Notify(ActionList list, OP op)
		{
			foreach (OnListOperation listener in s_lists.ToArray())
			{
				listener(list, op);
			}
			// This runs after the list listeners, with true for START.
			if (list is Cutscene)
			{
				OnCutscene(op == OP.START);
			}
		}
	}
}
