/*
 * A cutscene overlay that plays the stripe tween forward or back and picks between a skip and a
 * no-skip indicator. When the stripes fold in during in-game play outside a puzzle, it also
 * toggles the main HUD if the HUD is folded and its menu is active.
 */
using UnityEngine;

public class CutsceneUI : Galnovo.UI.Page
{
	public UIPlayTween animationTween;
	public GameObject SkipGO;
	public GameObject NoSkipGO;

	private bool bVisible;

	public bool visible{ get { return bVisible; } }

	public bool IsSkipShown()
	{
		return SkipGO && SkipGO.activeInHierarchy;
	}

	public void ShowSkipButton( bool show )
	{
		if( SkipGO )
		{
			// The skip button appears only with keyboard or controller input. Otherwise both
			// indicators can end up hidden.
			SkipGO.SetActive( show && AC.StateHandler.instance.SettingsManager.inputMethod == AC.InputMethod.KeyboardOrController );
		}

		if( NoSkipGO )
		{
			NoSkipGO.SetActive( !show);
		}
	}
	
	public void ToggleStripes( bool fold, bool _skip)
	{
		bVisible            = fold;

		animationTween.Play (fold);

		ShowSkipButton( _skip );

		if(!fold)
		{
			// When unfolding, NoSkip is hidden even though ShowSkipButton has just set it.
			NoSkipGO.SetActive(false);
		}
		
		Galnovo.GameManager gameManager = Galnovo.Singleton<Galnovo.GameManager>.Instance;
		if( fold && gameManager.GameMode is ABC_InGame_GameMode && MainHUD.instance && MainHUD.instance.Folded && MainHUD.instance.IsMenuActive && !(gameManager.GameMode.CurrentState is PuzzleState) ) 
		{
			MainHUD.instance.ToggleFold();
		}
	}
}
