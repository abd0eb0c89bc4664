/*
 * The automatic solver's panel (UIGameDesc.Menu.AUTO_SOLVER), shown from the HUD's hint button:
 * its button uses a clue and starts the automatic help. A clue is used each time the solver runs,
 * unless the infinite clue pack (the non-consumable store product of the pack_infinite kind, among
 * the Resources/InApp products) has been bought. Clue packs are bought through the MenuInApp beside it.
 */
using UnityEngine;
using Galnovo;

public class AutoSolverUI : GameUI
{
	public static AInAppService.EProductStatus InfiniteClueStatus()
	{
		foreach (Object obj in LoadFreezeChecker.ResourcesLoadAll("InApp", typeof(InAppElement)))
		{
			ABCNonConsommableInAppElement element = obj as ABCNonConsommableInAppElement;
			if (element != null && element.N_episode == ABCNonConsommableInAppElement.Episode.pack_infinite)
				return InAppManager.Instance.GetPreviousBuyStatus(element.ProductId);
		}
		return AInAppService.EProductStatus.TOBUY;
	}

	public static void ConsumeClue()
	{
		ABCOptions options = ABCOptions.Get();
		if (options == null || InfiniteClueStatus() == AInAppService.EProductStatus.PURCHASED)
			return;
		options.RemainingClues = Mathf.Max(0, options.remaining_clues - 1);
		options.SavePrefs();
	}

	public void OnButton_Use()
	{
		Pop(true);
		ConsumeClue();
		(Singleton<GameManager>.Instance.GameMode as ABC_InGame_GameMode).AutoSolve();
	}
}
