/*
 * Static helpers around the UI manager for the in-game HUD. RegisterUIGameDesc is a coroutine that
 * loads the UIGameDesc prefab, parents it under the game mode, registers it with UIManager and
 * hooks OnGamePaused as the pause listener. OnGamePaused then keeps the Adventure Creator state
 * handler and the current game state in step with UI pauses. The two properties and IsTopUI look
 * menus up by their numeric Menu index.
 */
using System;
using System.Collections;
using UnityEngine;
using Galnovo;
using System.Collections.Generic;
using AC;

public class HUDManager
{
	//---------------------------------------------------------------------------

	const string		UI_GAME_DESC_PATH	= "UIGameDesc";

	//-------------------------------------------------------------------------------
	
	public static MainHUD mainHUDScript {
		get {
			return UIManager.Instance.GetMenu<MainHUD>(UIGameDesc.Menu.MAIN_HUD.Val());
		}
	}

	public static InteractionUI interactionScript {
		get {
			return UIManager.Instance.GetMenu<InteractionUI>(UIGameDesc.Menu.INTERACTION.Val());
		}
	}

	//-------------------------------------------------------------------------------

	public static bool	IsTopUI(UIGameDesc.Menu menu)
	{
		// Returns false when no menu is displayed; otherwise compares the menu's numeric index
		// with the last one shown.
		uint lastMenu = 0;
		if(UIManager.Instance.GetLastMenuDisplayed(out lastMenu))
		{
			return menu.Val() == lastMenu;
		}
		return false;
	}

	//-------------------------------------------------------------------------------
	
	public static IEnumerator	RegisterUIGameDesc(Galnovo.GameMode mode)
	{
		ResourceRequest request = Resources.LoadAsync<GameObject>(UI_GAME_DESC_PATH);
		// The asset is only available once the request completes, so instantiation must follow
		// this yield.
		yield return request;
		GameObject uiGameDesc = UnityEngine.Object.Instantiate(request.asset) as GameObject;
		uiGameDesc.transform.parent = mode.gameObject.transform;
		UIManager.Instance.RegisterUI(uiGameDesc.GetComponent<UIGameDesc>());
		UIManager.Instance.RegisterPauseListener(new UIManager.PauseDelegate(OnGamePaused));
	}

	//-------------------------------------------------------------------------------
	
	protected	static bool		OnGamePaused(bool paused)
	{
		// Only the in-game and cinematic modes expose an AC state handler; in any other mode the
		// AC state is left untouched.
		StateHandler sh = null;
		if (GameManager.Instance.GameMode is ABC_InGame_GameMode)
		{
			sh = (GameManager.Instance.GameMode as ABC_InGame_GameMode).ACStateHandler;
		}
		else if(GameManager.Instance.GameMode is ABC_Cinematic_GameMode)
		{
			sh = (GameManager.Instance.GameMode as ABC_Cinematic_GameMode).ACStateHandler;
		}
		
		if (sh != null)
		{
			if (paused)
			{
				sh.gameState = AC.GameState.Paused;
			}
			else
			{
				sh.RestoreLastNonPausedState();
			}
		}

		// Each link is null-checked, so the OnPause/OnResume message is skipped when no manager,
		// mode or state exists.
		GameManager gameManager = GameManager.IsInstanced ? GameManager.Instance : null;
		Galnovo.GameMode gameMode = (gameManager != null) ? gameManager.GameMode : null;
		Galnovo.GameState gameState = (gameMode != null) ? gameMode.CurrentState : null;
		if(gameState != null)
		{
			gameState.SendMessage( paused ? "OnPause" : "OnResume", SendMessageOptions.DontRequireReceiver);
		}

		return false;	// no additional UIWalker
    }
}
