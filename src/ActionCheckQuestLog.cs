/*
 * A check action that is true only when the quest log has an entry for questID whose current
 * state, compared as an int, equals questState; a missing entry counts as false.
 */
using UnityEngine;
using AC;


[System.Serializable]
public class ActionCheckQuestLog : ActionCheck
{
	public ActionCheckQuestLog ()
	{
		this.isDisplayed = true;
		title = "Gameplay: Check Quest Log";
	}


    public string questID;
    public QuestEntry.STATE questState;

    override public bool CheckCondition()
    {
        QuestEntry questEntry = Config<QuestLog>.Instance.quests.GetEntry(questID);

        if (questEntry != null && questEntry.state.cur == (int)questState)
        {
            return true;
        }
        else
        {
            return false;
        }      
    }
}
