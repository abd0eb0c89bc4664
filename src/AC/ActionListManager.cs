using UnityEngine;

namespace AC
{
	public partial class ActionListManager
	{
		public static ActionListManager instance { get { return KickStarter.actionListManager; } }

		public bool IsListRunning(ActionList list)
		{
			return list != null && list.IsRunning() && activeLists.Contains(list);
		}

		// Gameplay waits while a list that pauses it runs.
		public bool IsGameplayBlocked()
		{
			foreach (ActionList list in activeLists)
			{
				if (list.actionListType == ActionListType.PauseGameplay)
				{
					return true;
				}
			}
			return false;
		}

		// Closes the conversation that waits for a choice.
		public void ClearConversation()
		{
			GameObject scene = GameObject.FindWithTag(Tags.gameEngine);
			PlayerInput input = scene != null ? scene.GetComponent<PlayerInput>() : null;
			if (input != null && input.activeConversation != null)
			{
				input.activeConversation.TurnOff();
			}
		}
	}
}
