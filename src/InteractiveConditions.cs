/*
 * Base for components that choose one of several interaction sets from the quest log's state. On
 * Start it evaluates the entries and registers itself with ABC_InGame_GameMode.
 * CheckWichInteractionToUse walks the entries in order and calls SetInteraction for the first one
 * that has no conditions or whose conditions all pass. Subclasses supply the entries and apply the
 * chosen one in SetInteraction.
 */
using System.Collections.Generic;

using UnityEngine;
using Galnovo;
using AC;

public abstract class InteractiveConditions : MonoBehaviour
{	
	//--------------------------------------------
	// InteractiveConditions
	//--------------------------------------------
	public abstract InteractionWithQuestConditions InteractionButtonsListElement(int index);

	public abstract int InteractionButtonsListCount();


	//--------------------------------------------
	// MonoBehaviour
	//--------------------------------------------

	protected virtual void Start() 
	{
		CheckWichInteractionToUse();

		(Singleton<GameManager>.Instance.GameMode as ABC_InGame_GameMode).AddInteractiveCondition(this);
	}
	
	public virtual void CheckWichInteractionToUse()
	{
		// The first matching entry wins, so an entry with no conditions stops the search and later
		// entries are never reached. If nothing passes, SetInteraction is not called.
		for(int i = 0; i < InteractionButtonsListCount(); i++)
		{
			// empty list ok by default
			if(InteractionButtonsListElement(i).questConditions.Count == 0)
			{
				SetInteraction(i);
				break;
			}

			bool allGood = true;
			for(int j = 0; j < InteractionButtonsListElement(i).questConditions.Count; j++)
			{
				QuestConditions questCondition = InteractionButtonsListElement(i).questConditions[j];
								
				// EQUAL passes when the quest's ID appears among the quest log entries in the
				// given State.
				if(questCondition.Operator == ComparisonOperator.EQUAL && !StepInEntries(questCondition) )
				{
					allGood = false;
					break;
				}
				else if(questCondition.Operator == ComparisonOperator.NOT_EQUAL)
				{
					QuestEntry currentQuest = Config<QuestLog>.Instance.quests.GetEntry(questCondition.QuestID);
					
					// NOT_EQUAL fails when the highest guid in the given state is at or above this
					// quest's guid. If that highest guid is 7, a quest with guid 5 fails and one
					// with guid 9 passes. An unknown QuestID passes, and any other operator is not
					// checked.
					if(currentQuest != null && MaxIdInEntries(questCondition.State) >= currentQuest.guid)
					{
						allGood = false;
						break;
					}
				}
			}
			
			if(allGood)
			{
				SetInteraction(i);
				break;
			}
		}
	}
	
	protected virtual void SetInteraction(int index)
	{
	}
	
	protected bool StepInEntries(QuestConditions questCondition)
	{
		List<QuestEntry> questEntries = Config<QuestLog>.Instance.quests.GetEntries(questCondition.State);
		
		for(int i = 0; i < questEntries.Count; i++)
		{
			if(questEntries[i].id == questCondition.QuestID)
			{
				return true;
			}
		}
		
		return false;
	}
	
	protected int MaxIdInEntries(QuestEntry.STATE state)
	{
		List<QuestEntry> questEntries = Config<QuestLog>.Instance.quests.GetEntries(state);

		// Starting at 0 means an empty state list returns 0, which never blocks a quest with a
		// positive guid.
		int maxId = 0;
		for(int i = 0; i < questEntries.Count; i++)
		{
			if(questEntries[i].guid > maxId)
				maxId = questEntries[i].guid;
		}
		
		return maxId;
	}
}
