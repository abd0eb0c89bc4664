/*
 * Serialized brain clue tied to a quest step id and to the questions it belongs to; IsFound checks
 * the completed entries of the active quest log for an entry whose localization key equals that
 * step id.
 */
using System;
using Galnovo;
using UnityEngine;
using System.Collections.Generic;


[Serializable]
public class BrainClue : BrainElement
{
    [SerializeField]
    private string m_questStepId;

    public string questStepId
    {
        get { return m_questStepId; }
        set { m_questStepId = value; }
    }

    [SerializeField]
    private List<BrainQuestion> m_questions = new List<BrainQuestion>();

    public List<BrainQuestion> questions
    {
        get { return m_questions; }
    }

    [SerializeField]
    public bool m_unfold = false;

    [SerializeField]
    public int QuestionListIndex = 0;


    /// <summary>
    /// Linear scan comparing with ==, so the result depends on how BrainQuestion defines equality.
    /// </summary>
    public bool IsInQuestion(BrainQuestion question)
    {
        for (int i = 0; i < m_questions.Count; ++i)
        {
            if (m_questions[i] == question)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Found means at least one completed active quest entry has a localization key equal to
    /// questStepId.
    /// </summary>
    public bool IsFound()
    {
        var completedQuests = Config<QuestLog>.Instance.activeQuests.GetEntries(QuestEntry.STATE.COMPLETED);

        for(int i = 0; i < completedQuests.Count; ++i)
        {
            if(completedQuests[i].loc.key == questStepId)
                return true;
        }

        return false;
    }
}
