using UnityEngine;

namespace Galnovo
{
	/*
	 * A state of a game mode's state machine: Init takes the transition's parameters (false refuses
	 * them), Enter and Exit run when it becomes or stops being the current state.
	 */
	public abstract class FSMState : MonoBehaviour
	{
		protected virtual bool Init(params object[] userdata)
		{
			return true;
		}

		protected virtual void Enter(FSMState stateFrom)
		{
		}

		protected virtual void Exit(FSMState stateTo)
		{
		}

		internal bool CallInit(object[] userdata)
		{
			return Init(userdata);
		}

		internal void CallEnter(FSMState stateFrom)
		{
			Enter(stateFrom);
		}

		internal void CallExit(FSMState stateTo)
		{
			Exit(stateTo);
		}
	}
}
