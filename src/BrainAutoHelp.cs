/*
 * Automatic help for the brain deduction puzzle: it looks for a clue the player has found but not
 * yet placed in the current deduction, assigns it to the first enabled clue slot and selects that
 * slot. It resigns with success at once when the brain UI is not stuck, or otherwise keeps polling
 * in Update until it is.
 */
using Galnovo;


public class BrainAutoHelp : AutoHelp
{
	bool releaseAutoHelp = false;



	public override void StartAutomaticHelp()
	{
		releaseAutoHelp = false;

		BrainQuestion question = Singleton<BrainMgr>.Instance.GetCurrentQuestion();

		BrainNodeDeduction deductionNodeMandatory = question.GetCurrentDeduction();

		// on cherche un clue qui est tj à faire
		BrainClue committedClue = null;

		// A clue node is chosen when no clue node of the deduction already holds its good clue and
		// that good clue has been found; the first such node in child order supplies the committed
		// clue.
		for(int j = 0, nj = deductionNodeMandatory.ChildCount; j < nj && committedClue == null; ++j)
		{
			var clueNodeMandatory = deductionNodeMandatory.GetChild(j) as BrainNodeClue;

			if(clueNodeMandatory != null)
			{
				bool found = false;
				for(int k = 0; k < nj && found == false; ++k)
				{
					var childCompare = deductionNodeMandatory.GetChild(k) as BrainNodeClue;

					if(childCompare != null)
					{
						found = childCompare.GameClue == clueNodeMandatory.GoodClue; // skip si ce clue est déja utilisé
					}

					if(found == false)						
						found = clueNodeMandatory.GoodClue.IsFound() == false; // skip si ce clue n'a pas déja été trouvé
				}

				if(found == false)
					committedClue = clueNodeMandatory.GoodClue;
			}
		}

		// Nothing left to place, so the help resigns without success.
		if(committedClue == null)
		{
			ResignSelf(false);
			return;
		}

		// Counts clue nodes only, so it ends as the zero-based slot position among clue children,
		// skipping other node types.
		int sequenceIndex = -1;

		for(int i = 0, n = deductionNodeMandatory.ChildCount; i < n; ++i)
		{
			var child = deductionNodeMandatory.GetChild(i);

			if(child is BrainNodeClue) // si c'est un clue
				++sequenceIndex;

			var clueChild = child as BrainNodeClue;
			if(clueChild != null && question.GetNodeState(clueChild) == BrainQuestion.NodeState.ENABLED)
			{
				var brainUI = Singleton<UIManager>.Instance.GetMenu<BrainMainUI>(UIGameDesc.Menu.BRAIN_MAIN.Val());

				if(brainUI != null)
				{
					// Animated placement runs only with pad input; the clue is assigned and the
					// node selected either way.
					if(AC.StateHandler.PadInput)
						brainUI.AutomaticPlacement(sequenceIndex, committedClue);
					
					question.SetGameClue(clueChild, committedClue);
					brainUI.SelectNode(clueChild, false);
				}
				// Set whenever a slot is filled, so Update can resign later if the brain UI is
				// still stuck now.
				releaseAutoHelp = true;

				if(brainUI != null && brainUI.IsBrainStuck() == false)
					ResignSelf(true);

				break;
			}
		}


	}

	public override void ResignAutomaticHelp()
	{
		releaseAutoHelp = false;
		ResignSelf(false);
	}

	/// <summary>
	/// Polls each frame after a placement and resigns with success once the brain UI reports it is
	/// no longer stuck.
	/// </summary>
	void Update()
	{
		if(releaseAutoHelp)
		{
			BrainMainUI brainUI = Galnovo.Singleton<Galnovo.UIManager>.Instance.GetMenu<BrainMainUI>(UIGameDesc.Menu.BRAIN_MAIN.Val());
			
			if(brainUI != null && brainUI.IsBrainStuck() == false)
			{
				ResignSelf(true);
				releaseAutoHelp = false;
			}
		}


	}
}
