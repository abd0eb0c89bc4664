/*
 * Inspector data. A QuestConditions names a quest, a list index, a quest state and a comparison
 * operator. An InteractionWithQuestConditions groups such conditions with a reminder text.
 */
using System;
using System.Collections.Generic;

using AC;
using UnityEngine;

[Serializable]
public class QuestConditions
{
	public string QuestID;
	public int ListIndex = 0;
	public QuestEntry.STATE State = QuestEntry.STATE.ACTIVE;
	public ComparisonOperator Operator;
}

[Serializable]
public class InteractionWithQuestConditions
{	
	public string Reminder;
	public List<QuestConditions> questConditions = new List<QuestConditions>();
}
