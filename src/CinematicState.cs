/*
 * Base state for cinematic scenes. Init finds the cinematic game mode, the first scene camera
 * without a UICamera and the dialog component, and fails if the game mode is not cinematic. Enter
 * shows the main HUD, locks the cursor (hiding it unless pad input is active) and starts
 * SceneStart, while Finish starts SceneFinish. Both coroutines and Begin are empty hooks for
 * derived states, and ShowSub displays a translated subtitle with its speaker through the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using AC;
using Galnovo;

public class CinematicState : SOLMEREN.GameState
{
	#region Attributes

	protected ABC_Cinematic_GameMode mGameMode;
	protected MainHUD mMainHUD;
	protected bool bGamePaused;
    protected AC.Dialog dialog;
	protected Animation[] mControllers;
	protected Animation mActiveClip;
	protected UnityEngine.Camera mCamera;
    protected float lastAnimationSpeed = 1.0f;

	#endregion

	#region Init

	protected override bool Init( params object[] userdata )
	{
		bool bValid = base.Init( userdata );

	    mGameMode = Singleton<Galnovo.GameManager>.Instance.GameMode as ABC_Cinematic_GameMode;
	    foreach (Camera c in Object.FindObjectsOfType<Camera>())
	    {
            // Takes the first camera without a UICamera component, so the choice depends on the
            // order FindObjectsOfType returns.
            if (c.GetComponent<UICamera>() == null) 
            {
                mCamera = c;
                break;
            }
	    }
	    // Init fails when the current game mode is not a cinematic one.
	    if (mGameMode == null)
		{
			Log.Error("Invalid Game Mode");
			return false;
		}

        dialog = GameObject.FindWithTag (Tags.gameEngine).GetComponent<Dialog>();
		return bValid;
	}

	protected override void Enter(FSMState stateFrom)
	{
		base.Enter(stateFrom);

		if (mGameMode != null)
		{
			mMainHUD = HUDManager.mainHUDScript;
			Singleton<Galnovo.UIManager>.Instance.ShowMenu( UIGameDescExt.Val(UIGameDesc.Menu.MAIN_HUD), true);	
		}
		else
		{
			Log.Error("Cinematic State - Could not find HUD");
		}

		if (PlayerInput.instance) 
		{
			PlayerInput.instance.cursorIsLocked = true;
			if (!StateHandler.PadInput)
			{
				StateHandler.instance.cursorIsOff = true;
			}
		}

		StartCoroutine(SceneStart());
	}

	protected virtual IEnumerator SceneStart()
	{
		yield return null;
	}

	protected virtual void Begin()
	{
	}

	protected virtual IEnumerator SceneFinish()
	{
		yield return null;
	}

    public void ShowSub(string key, string speaker)
    {
        if (dialog)
        {
        	string subText = LocalizationManager.GetTranslationByKey(key);
			string speakerName = LocalizationManager.GetTranslationByKey(speaker);
            // Both the text and the speaker name are translation keys, looked up before display.
            dialog.StartDialog(null, subText, key, null, false, speakerName, true, true, true);
        }
    }

    public void Finish()
    {
        StartCoroutine(SceneFinish());
    }

	#endregion

    #region Pause

    private void OnPause()
    {
        bGamePaused = true;
    }

    private void OnResume()
    {
        bGamePaused = false;
    }
	#endregion


	#region Update

	protected virtual void Update ()
	{
		// No update work happens while the paused flag is set.
		if (bGamePaused) return;
	}
	
	#endregion
}
