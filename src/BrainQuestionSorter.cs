/*
 * Orders BrainQuestion objects by ascending state, then by the quest log GUID of each question's
 * starting step, higher GUIDs first.
 */
using System.Collections;


public class BrainQuestionSorter : IComparer
{
	// IComparer

	int IComparer.Compare(object a, object b)
	{
		BrainQuestion qa = a as BrainQuestion;
		BrainQuestion qb = b as BrainQuestion;

		// STATES
		if (qa.state < qb.state)
		{
			return -1;
		}
		else if (qa.state > qb.state)
		{
			return 1;
		}

		// GUIDS
		int ga = Config<QuestLog>.Instance.GetGuid(qa.questStepIdStart);
		int gb = Config<QuestLog>.Instance.GetGuid(qb.questStepIdStart);
		// reverse order on id !
		if (ga < gb)
		{
			return 1;
		}
		else if (ga > gb)
		{
			return -1;
		}
		return 0;
	}
}
