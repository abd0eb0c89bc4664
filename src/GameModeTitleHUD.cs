/*
 * A title overlay for the start and end of a game mode. ShowIntroduction and ShowEnding set the
 * localization keys, choose which title object is active, show the GAMEMODE_TITLE menu and store
 * an optional callback. Hide removes that menu from the UI manager's states, hides it, then runs
 * the callback once. The listener on the start title's "TitleRestitution" child calls Hide when
 * its animation ends.
 */
using UnityEngine;

public class GameModeTitleHUD : GameUI
{
	public Transform startTitle, endTitle;
	public UIABCLocalize titleLocalizationStart, titleLocalizationEnd, victoryLocalizationEnd;
	public delegate void AnimCallback();
	
	private AnimCallback mEndDelegate = null;
	
	public void ShowIntroduction(string locKey)
	{
		ShowIntroduction( locKey, null);
	}
	
	public void ShowIntroduction(string locKey, AnimCallback endCallback)
	{
		Transform inLeft = startTitle.transform.Find("TitleRestitution");
		// OnShow zeroes the listener's saved time before activation triggers its OnEnable, so the
		// intro plays from the start.
		inLeft.GetComponent<GameModeTitleHUDEventListener>().OnShow();
		NGUITools.SetActive(startTitle.gameObject,true);
		NGUITools.SetActive(endTitle.gameObject,false);
		
		titleLocalizationStart.key = locKey;
		titleLocalizationEnd.key = locKey;
		
		mEndDelegate = endCallback;
		
		Galnovo.Singleton<Galnovo.UIManager>.Instance.ShowMenu( UIGameDesc.Menu.GAMEMODE_TITLE.Val(), true );
	}
	
	public void ShowEnding(string locKey, bool success, AnimCallback endCallback)
	{
		NGUITools.SetActive(startTitle.gameObject,false);
		NGUITools.SetActive(endTitle.gameObject,true);
		
		titleLocalizationEnd.key = locKey;
		victoryLocalizationEnd.key = success ? "state_end_success" : "state_end_failure";
		
		mEndDelegate = endCallback;
		Galnovo.Singleton<Galnovo.UIManager>.Instance.ShowMenu( UIGameDesc.Menu.GAMEMODE_TITLE.Val(), true );
	}
	
	void Update()
	{
	}	
	
	public void Hide()
	{
		uint desc = UIGameDesc.Menu.GAMEMODE_TITLE.Val();
		Galnovo.Singleton<Galnovo.UIManager>.Instance.RemoveMenuFromStates(desc);

		Galnovo.Singleton<Galnovo.UIManager>.Instance.ShowMenu( desc, false);
		
		if (mEndDelegate != null)
		{
			// The callback is cleared before it is invoked. This way, a callback that shows the
			// title again keeps its new callback, and a nested Hide does not run the old one
			// twice.
			AnimCallback callback = mEndDelegate;
			mEndDelegate = null;
			callback();
		}
	}
}
