using UnityEngine;
using System;
using System.Collections.Generic;
using AC;
using Galnovo;

#region Quotas
/// <summary> Action list quotas. </summary>
[System.Serializable]
public class ActionsQuotas : Quotas
{
	/// <summary> Action lists associated </summary>
	[SerializeField] public List<AC.ActionListAsset> m_actionsLists = new List<AC.ActionListAsset>();

	/// <summary> Return the number of action list valid </summary>
	private int GetNbValidActions()
	{
		int nb = 0;

		foreach (var actionsList in m_actionsLists)
			if (!ActionListUtility.IsNullOrEmpty(actionsList)) ++nb;

		return nb;
	}

	/// <summary> Update quotas threshold according to the actions configured </summary>
	public void UpdateFromList()
	{
		int numberOfActionList = GetNbValidActions();

		// By default a quota is 1, 50% and 100% of the total amount
		bronze	= numberOfActionList > 0 ? 1 : -1;
		silver	= numberOfActionList > 1 ? numberOfActionList >> 1 : -1;
		gold	= numberOfActionList > 2 ? numberOfActionList : -1;
	}

	/// <summary> Check if the specified action list is in the action list array </summary>
	public bool Contains(AC.ActionList list)
	{
		if (ActionListUtility.IsNullOrEmpty(list)) return false;

		// Iterate on all action list and try to break when match
		foreach (var actionListAsset in m_actionsLists)
			if (ActionListUtility.Match(actionListAsset, list))
				return true;

		return false;
	}
}

/// <summary> Achievement object</summary>
[System.Serializable]
public class Achievements : Config<Achievements>
{
	[SerializeField] private List<AchievementDesc> m_list;

	[SerializeField] public Quotas m_quotasSynthes = new Quotas();
	[SerializeField] public Quotas m_quotasBrains = new Quotas();
	[SerializeField] public List<ActionsQuotas> m_quotasActions = new List<ActionsQuotas>();

	public Quotas quotasSynthes { get { return m_quotasSynthes; } }
	public Quotas quotasBrains { get { return m_quotasBrains; } }

	public List<AchievementDesc> list { get { return m_list; } }
	public int quotasActionsNb { get { return m_quotasActions != null ? m_quotasActions.Count : 0; } }
	public int count { get { return m_list != null ? m_list.Count : 0; } }

	///<summary> Acess quotas data for actions </summary>
	public ActionsQuotas quotasActions(ActionQuotasId id) { return m_quotasActions[(int)id]; }

	//
	// MonoBehaviour
	//

	private void OnEnable()
	{
		// Create all the achievement if they don't exist
		if (m_list == null)
			m_list = new List<AchievementDesc>();

		// Create quotas data if they don't exist
		var nbQuotas = Enum.GetValues(typeof(ActionQuotasId)).Length;
		if (m_quotasActions.Count < nbQuotas)
		{
			for (int iQuota = m_quotasActions.Count; iQuota < nbQuotas; ++iQuota)
				m_quotasActions.Add(new ActionsQuotas());
		}
	}

	public void RegisterLoc()
	{
		if (LocalizationManager.IsInstanced)
		{
			LocalizationManager instance = LocalizationManager.Instance;
			if (instance != null)
				instance.listeners.Add(OnLocEvent);
		}
	}

	private void OnDisable()
	{
		if (LocalizationManager.IsInstanced)
		{
			LocalizationManager instance = LocalizationManager.Instance;
			if (instance != null)
				instance.listeners.Remove(OnLocEvent);
		}
	}

	private void OnLocEvent(LOC_EVENT evt, params object[] paramsList)
	{
		switch (evt)
		{
			case LOC_EVENT.LOC_LANGUAGE_CHANGE:
			{
				for (int iAchievement = 0; iAchievement < m_list.Count; iAchievement++)
				{
					m_list[iAchievement].desc.Update();
					m_list[iAchievement].description.Update();
				}

				break;
			}
		}
	}

	/// <summary> Build the default Achievement config object </summary>
	public static void BuildDefault()
	{
		Achievements instance = Achievements.Instance;
		if (instance == null)
			return;

		// Create all the Achievements
		int nb = Enum.GetValues(typeof(ACHIEVEMENT)).Length;
		instance.m_list.Clear();
		instance.m_list.Capacity = nb;
		for (int i = 0; i < nb; ++i)
		{
			AchievementDesc achievement = new AchievementDesc((ACHIEVEMENT)i, new Loc(string.Format("trophy_desc_{0:D2}", i + 1)));
			achievement.description = new Loc("test");
			instance.m_list.Add(achievement);
		}
	}
}
#endregion

#region Observer
/// <summary> Observer created only for specific tasks </summary>
[System.Serializable]
public class ObserverWithQuestConditions : InteractionWithQuestConditions
{
	public AC.ActionListAsset	actionList;
	private bool				activated = false;
	public bool Activated { get { return activated; } set { activated = value; } }
}

/// <summary> Observer created only for specific tasks </summary>
public class ActionListObserverConditions : InteractiveConditions
{
	///<summary> Conditions of each input button that will trigger an action list </summary>
	public List<ObserverWithQuestConditions> interactionButtonsList = new List<ObserverWithQuestConditions>();

	public override InteractionWithQuestConditions InteractionButtonsListElement(int index)
		 { return interactionButtonsList[index]; }

	public override int InteractionButtonsListCount()
		 { return interactionButtonsList.Count; }

	protected override void Start()
	{ base.Start(); }

	protected override void SetInteraction(int index)
	{
		// Use to call the on interact functionality
		base.SetInteraction(index);

		// Execute the action list of only once
		var observer = InteractionButtonsListElement(index) as ObserverWithQuestConditions;
		if (!observer.Activated)
		{
			AC.AdvGame.RunActionListAsset(observer.actionList);
			observer.Activated = true;
		}
	}
}
#endregion

#region Achievements utility
/// <summary> Helper static class to manage some AdventureCreator data </summary>
public static class ActionListUtility
{
	public static bool IsNullOrEmpty(ActionListAsset asset) { return asset == null || asset.actions == null || asset.actions.Count == 0; }
	public static bool IsNullOrEmpty(ActionList list) { return list == null || list.actions == null || list.actions.Count == 0; }
	public static bool Contains(List<AC.Action> actions, AC.Action action) { return actions != null && actions.Contains(action); }
	/// <summary> Whether the running list is the asset's: made from it, or holding its actions </summary>
	public static bool Match(ActionListAsset asset, ActionList list) { return asset != null && list != null && (list.assetFile == asset || list.actions == asset.actions); }
	/// <summary> An id of the asset that stays the same from one run to the next (its name's CRC), 0 for none </summary>
	public static int GetInstanceID(ActionListAsset asset) { return asset != null ? (int)Crc32.Compute(System.Text.Encoding.UTF8.GetBytes(asset.name)) : 0; }

	/// <summary> Retrieve all the action lists of a ActionBeginCloseUp, and all the action lists referenced by the ActionBeginCloseUp </summary>
    public static List<List<AC.Action>> GetActionLists(ActionBeginCloseUp closeUp, ref List<AC.ActionListAsset> assets, ref List<List<AC.Action>> result)
	{
		if (assets == null)				assets = new List<ActionListAsset>();
		if (result == null)				result = new List<List<AC.Action>>();
		if (closeUp == null)			return result;

		// Open up action
 		var enterActionList = closeUp.enterActionList;
		var exitActionList = closeUp.exitActionList;

		// Save the close up setting
		if (enterActionList != null)
		{
			if (!assets.Contains(enterActionList)) assets.Add(enterActionList);
			GetActionLists(enterActionList.actions, ref assets, ref result);
		}
		if (exitActionList != null)
		{
			if (!assets.Contains(exitActionList)) assets.Add(exitActionList);
			GetActionLists(exitActionList.actions, ref assets, ref result);
		}

		// Return the result
		return result;
	}

	/// <summary> Get all the action lists of a ActionBeginInterrogatory, and all the action lists referenced by the ActionBeginInterrogatory </summary>
    public static List<List<AC.Action>> GetActionLists(ActionBeginInterrogatory inter, ref List<AC.ActionListAsset> assets, ref List<List<AC.Action>> result)
	{
		if (assets == null)				assets = new List<ActionListAsset>();
		if (result == null)				result = new List<List<AC.Action>>();
		if (inter == null)				return result;

		// Get interrogatory
		var interAsset = inter.linkedAsset;

		// Save the close up setting
		if (interAsset != null)
		{
			if (!assets.Contains(interAsset)) assets.Add(interAsset);
			GetActionLists(interAsset.actions, ref assets, ref result);
		}

		// Return the result
		return result;
	}

	/// <summary> Get all the up action lists that are referenced in an action list </summary>
    public static List<List<AC.Action>> GetActionLists(List<AC.Action> actionList, ref List<AC.ActionListAsset> assets, ref List<List<AC.Action>> result)
	{
		if (assets == null)				assets = new List<ActionListAsset>();
		if (result == null)				result = new List<List<AC.Action>>();

		// Register self
		if (actionList != null && !result.Contains(actionList))
			result.Add(actionList);
		else
			return result;

		// Check all action to retrieve run action lists
		foreach (var action in actionList)
		{
			if (action is ActionRunActionList)
			{
				// Cast the action
				var runActionList = action as ActionRunActionList;

				// Check i
				var normalActions = runActionList.actionList != null ? runActionList.actionList.actions : null;
				var invActions = runActionList.invActionList != null ? runActionList.invActionList.actions : null;

				// Register all sub inv action lists
				if (runActionList.invActionList != null)
				{
					if (!assets.Contains(runActionList.invActionList))
						assets.Add(runActionList.invActionList);
				}

				// Explore all sub action lists
				if (normalActions != null)
				{
					var subList = GetActionLists(normalActions, ref assets, ref result);
					foreach (var sub in subList)
						if (!result.Contains(sub))
							result.Add(sub);
				}

				if (invActions != null)
				{
					var subList = GetActionLists(invActions, ref assets, ref result);
					foreach (var sub in subList)
						if (!result.Contains(sub))
							result.Add(sub);
				}
			}
		}

		// Check sub viewers
		foreach (var action in actionList)
		{
			// If it's a viewer
			if (action is ActionBeginCloseUp)
				GetActionLists(action as ActionBeginCloseUp, ref assets, ref result);

			// If it's an interrogatory
			else if (action is ActionBeginInterrogatory)
				GetActionLists(action as ActionBeginInterrogatory, ref assets, ref result);
		}

		// Return the result
		return result;
	}


	/// <summary> Retrieve all the action list that an AC_Trigger could reference </summary>
	public static void RetrieveActionsLists(AC.AC_Trigger trigger, ref List<AC.ActionListAsset> assets, ref List<List<AC.Action>> result)
	{
		if (assets == null)			assets = new List<AC.ActionListAsset>();
		if (trigger.actions != null)		GetActionLists(trigger.actions, ref assets, ref result);
		if (trigger.assetFile != null)
		{
			assets.Add(trigger.assetFile);
			GetActionLists(trigger.assetFile.actions, ref assets, ref result);
		}
	}

	/// <summary> Retrieve all the action list that an AC.Button could reference </summary>
	public static void RetrieveActionsLists(AC.Button useButton, ref List<AC.ActionListAsset> assets, ref List<List<AC.Action>> result)
	{
		if (assets == null)			assets = new List<AC.ActionListAsset>();

		// Retrieve action list
		var actionAsset = useButton.assetFile;
		var actions = actionAsset != null ? actionAsset.actions : null;
		if (actions != null && !assets.Contains(actionAsset))
		{
			assets.Add(actionAsset);
			GetActionLists(actions, ref assets, ref result);
		}

		// Retrieve interactions
		var inter = useButton.interaction;
		var interActions = inter != null ? inter.actions : null;
		if (interActions != null)
			GetActionLists(interActions, ref assets, ref result);
	}

	/// <summary> Retrieve all the action list that a list of AC.Button could reference </summary>
	public static void RetrieveActionsLists(List<AC.Button> useButtons,
											ref List<AC.ActionListAsset> assets,
											ref List<List<AC.Action>> result)
	{
		foreach (var useButton in useButtons)
			RetrieveActionsLists(useButton, ref assets, ref result);
	}

	/// <summary> Retrieve all the action list that an Hotspot with conditions could reference </summary>
	public static void RetrieveActionsLists(HotspotConditions conditions,
											ref List<AC.ActionListAsset> assets,
											ref List<List<AC.Action>> result)
	{
		int nbInteractions = conditions != null ? conditions.InteractionButtonsListCount() : 0;
		for (int iInteraction = 0; iInteraction < nbInteractions; ++iInteraction)
		{
			var interaction = conditions.InteractionButtonsListElement(iInteraction);
			var buttonWithQuest = interaction as ButtonWithQuestConditions;

			// Get all reference
			var useButtons = buttonWithQuest != null ? buttonWithQuest.useButtons : null;
			var invButtons = buttonWithQuest != null ? buttonWithQuest.invButtons : null;
			var nbUseButtons = useButtons != null ? useButtons.Count : 0;
			var nbInvButtons = invButtons != null ? invButtons.Count : 0;

			for (int iButton = 0; iButton < nbUseButtons; ++iButton)
				RetrieveActionsLists(useButtons[iButton], ref assets, ref result);

			for (int iButton = 0; iButton < nbInvButtons; ++iButton)
				RetrieveActionsLists(invButtons[iButton], ref assets, ref result);
		}
	}

	/// <summary> Retrieve all the actions of a specific type in an action list asset </summary>
	public static T[] FindActions<T>(ActionListAsset asset) where T : AC.Action
	{
		int i = 0;
		List<T> result = new List<T>();

		if (asset != null && asset.actions != null)
			for (; i < asset.actions.Count; ++i)
				if (asset.actions[i] is T)
					result.Add((T)asset.actions[i]);

		return result.ToArray();
	}

	/// <summary> Retrieve scene name referenced in action list </summary>
	public static void RetrieveReferencedScenes(List<List<AC.Action>> actionLists, ref List<string> scenes)
	{
		foreach (var actionList in actionLists)
		{
			foreach (var action in actionList)
			{
				// Do we launch another scene ?
				if (action is ActionChangeSceneByName)
				{
					string targetSceneName = (action as ActionChangeSceneByName).SceneName;

					if (!string.IsNullOrEmpty(targetSceneName) && !scenes.Contains(targetSceneName))
						scenes.Add(targetSceneName);
				}
			}
		}
	}

	/// <summary> Checks if an action list contains a teleport action </summary>
	public static void CheckTeleport(List<List<AC.Action>> actionLists, ref bool teleport)
	{
		teleport = false;

		foreach (var actionList in actionLists)
		{
			foreach (var action in actionList)
			{
				// Do we teleport ?
				if (action is ActionTeleport)
				{
					teleport = true;
					return;
				}
			}
		}
	}
}
#endregion
