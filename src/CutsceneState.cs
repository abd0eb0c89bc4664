/*
 * Runs a cutscene. Entering shows the cutscene menu, turns the stripes on, makes the player's
 * rigidbody kinematic and locks and hides the cursor, and Exit reverses each of these. Leaving
 * takes two steps: OnExit flags the exit and turns the stripes off, and when the UI tween finishes
 * the state calls CallbackAction. Each frame the current profile's notifications are monitored.
 */
using System.Collections.Generic;
using UnityEngine;
using AC;
using Galnovo;
using DG.Tweening;
using Type = System.Type;

public class CutsceneState : SOLMEREN.GameState
{
    private CutsceneUI mUIScript;
    private bool bExit;
    EventDelegate tweenCompleteDelegate;

    protected override bool Init( params object[] userdata )
    {
        UIManager uiManager = Singleton<UIManager>.Instance;
        mUIScript = uiManager.GetMenu<CutsceneUI>(UIGameDescExt.Val(UIGameDesc.Menu.CUTSCENE));

        m_bContextCursor = false;

        // Created once and reused, so Exit removes the same delegate instance that Enter added.
        if (tweenCompleteDelegate == null)
        {
            tweenCompleteDelegate = new EventDelegate(this.OnTweenComplete);
        }

        if (mUIScript == null) 
        {
            Log.Error("Could not find CutScene UI script on UI");
        }

        uiFlags = EABCUIStateFlags.HideMainHUD | EABCUIStateFlags.NoDynamicCursor;

        return base.Init( userdata );
    }
    #region Enter/Exit State

    protected override void Enter(FSMState stateFrom)
    {
        base.Enter(stateFrom);
		
		//Does Not use Navigation per se, but still want to control player movement when in cutscene
		ABC_InGame_GameMode gameMode = Singleton<Galnovo.GameManager>.Instance.GameMode as ABC_InGame_GameMode;
		
		// Movement and player rendering stay enabled during the cutscene.
		gameMode.SetPlayerStatus( true, true);
	
        // blocked cursor

        UIManager uiManager = Singleton<UIManager>.Instance;        
        uiManager.ShowMenu(UIGameDescExt.Val(UIGameDesc.Menu.CUTSCENE), true);

        if (mUIScript != null)
        {
            mUIScript.animationTween.onFinished.Add(tweenCompleteDelegate);
            mUIScript.ToggleStripes(true,false);
        }

        // The player's body stays kinematic until Exit resets it.
        KickStarter.player.rigidBody.isKinematic = true;

        bExit = false;
		if (PlayerInput.instance) {
			PlayerInput.instance.cursorIsLocked = true;
			StateHandler.instance.cursorIsOff = true;
		}
    }

    protected override void Exit(FSMState stateTo)
    {
        base.Exit( stateTo );
		
		if (mUIScript != null) {
			mUIScript.animationTween.onFinished.Remove(tweenCompleteDelegate);
		}

        UIManager uiManager = Singleton<UIManager>.Instance;
		
		if (PlayerInput.instance) {
			PlayerInput.instance.cursorIsLocked = false;
			StateHandler.instance.cursorIsOff = false;
		}
		

        uiManager.ShowMenu(UIGameDescExt.Val(UIGameDesc.Menu.CUTSCENE), false);

		KickStarter.player.rigidBody.isKinematic = false;
    }
    #endregion


	#region Button exit
    public void OnExit()
    {
        bExit = true;
        mUIScript.ToggleStripes(false, false);
    }

    private void OnTweenComplete()
    {
        // Tweens that finish without a pending exit, such as the stripes opening on entry, are
        // ignored.
        if (bExit)
        {
            CallbackAction();
        }
    }

    /// <summary>
    /// Left empty, so entering this state does not fade in.
    /// </summary>
    protected override void StartFadeIn()
    {
		// don't need to fade in Observation, we should be already black
    }
	#endregion


	void Update()
	{
		if (Profils.current != null)
		{
			Profils.current.datas.MonitorNotifications();
		}
	}
}
