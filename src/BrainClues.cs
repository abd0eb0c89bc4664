/*
 * Holds the configured list of brain clues, loaded through the Config base, and answers two
 * lookups over it: whether completed quest steps unlock a clue that still has a question that is
 * not closed, and which clues belong to a given question.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class BrainClues : Config<BrainClues>
{
	[SerializeField]
	public List<BrainClue> m_clues = new List<BrainClue>();

	public List<BrainClue> clues
	{
		get
		{
			return m_clues;
		}
	}

	/// <summary>
	/// Returns true as soon as a completed entry matches a clue by quest step key and that clue has
	/// any question not Closed.
	/// </summary>
	public bool NewClueAvailable(List<QuestEntry> entries)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries[i].state.cur == (int)QuestEntry.STATE.COMPLETED)
			{
				for (int n = 0; n < clues.Count; n++)
				{
					if (clues[n].questStepId == entries[i].loc.key)
					{
						foreach (BrainQuestion q in clues[n].questions)
						{
							if (q.state != BrainQuestion.State.Closed)
							{
								return true;
							}
						}
						// Only the first clue with a matching step key is checked, so a later clue
						// sharing that key is never examined for this entry.
						break;
					}
				}
			}
		}
		return false;
	}

    public List<BrainClue> GetCluesForQuestion(BrainQuestion question)
    {
        List<BrainClue> clues2Return = new List<BrainClue>();
        for (int i = 0; i < clues.Count; ++i)
        {
            if (clues[i].IsInQuestion(question))
            {
                clues2Return.Add(clues[i]);
            }
        }
        return clues2Return;
    }
}
