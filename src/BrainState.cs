/*
 * Runs the brain screen as an observation state. Entering swaps to the configured camera, shows
 * the brain menu with input off, adds a BrainAutoHelp component and sets the cursor lock for pad
 * or mouse. Setup stalls until another component sets SetupFinished, and input is enabled only
 * when a fade other than a fade-out finishes. Exit destroys the auto-help component and restores
 * the camera saved on entry.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Galnovo;
using AC;

public class BrainState : ObservationState {
    /// <summary>
    /// Camera active on entry, restored on Exit.
    /// </summary>
    AC._Camera previousCam;
    BrainAutoHelp m_autoHelp;

    private bool m_bSetupFinished;

    public BrainAutoHelp autoHelp { get { return m_autoHelp; } }

    public bool SetupFinished {
        // Write-only; Setup waits until this is true.
        set { m_bSetupFinished = value; }
    }

	protected override bool Init(params object[] a_userdata)
	{
        uiFlags = EABCUIStateFlags.HideBottomRightMenu;
        m_bContextCursor = false;

        return base.Init(a_userdata);
	}

    public override void FadeTerminated(FADE fade)
    {
        base.FadeTerminated(fade);
        // A fade-out hides the pause button, closes the brain menu and resets the HUD drag root.
        // Any other fade shows the brain tutorial and enables brain input.
        if (fade == FADE.OUT)
        {
            Singleton<Galnovo.UIManager>.Instance.ShowMenu(UIGameDescExt.Val(UIGameDesc.Menu.PAUSE_BUTTON), false);

            Galnovo.UI.Page menu = Singleton<Galnovo.UIManager>.Instance.GetMenu<BrainMainUI>(UIGameDescExt.Val(UIGameDesc.Menu.BRAIN_MAIN));            
            Singleton<Galnovo.UIManager>.Instance.CloseMenu( menu, true );

            HUDManager.mainHUDScript.ResetDragRoot();
        }
        else
        {
            HelpPages.ShowTuto(HelpPages.Ident.BRAIN);
            Singleton<Galnovo.UIManager>.Instance.GetMenu<BrainMainUI>(UIGameDescExt.Val(UIGameDesc.Menu.BRAIN_MAIN)).SetInputEnabled(true, this);
        }
    }

    protected override IEnumerator Setup() {
        // The flag is reset in each Enter, so every entry needs a fresh SetupFinished = true
        // before the base setup runs.
        while (!m_bSetupFinished) {
            yield return new WaitForEndOfFrame();
        }

        yield return StartCoroutine(base.Setup());
    }

    protected override void Enter(FSMState stateFrom)
    {
        m_bSetupFinished = false;


        this.previousCam = KickStarter.mainCamera.attachedCamera;
        
        Singleton<Galnovo.UIManager>.Instance.ShowMenu(UIGameDescExt.Val(UIGameDesc.Menu.PAUSE_BUTTON), true );

		// Input stays disabled until a fade other than a fade-out finishes.
		Singleton<Galnovo.UIManager>.Instance.GetMenu<BrainMainUI>(UIGameDescExt.Val(UIGameDesc.Menu.BRAIN_MAIN)).SetInputEnabled(false, this);
        Singleton<Galnovo.UIManager>.Instance.ShowMenu(UIGameDescExt.Val(UIGameDesc.Menu.BRAIN_MAIN), true);

		GameObject camobj = (config != null) ? config.camera : null;

		if (camobj)
		{
			AC._Camera newCam = camobj.GetComponent<AC._Camera>();
			KickStarter.mainCamera.SetGameCamera( newCam );
		}

        // A new component is added on each entry and destroyed on Exit.
        m_autoHelp = gameObject.AddComponent<BrainAutoHelp>();
        
        // If the current question is already completed, the auto-solve control is turned off.
        if (Singleton<BrainMgr>.Instance.GetCurrentQuestion().IsCompleted())
        {
            HUDManager.mainHUDScript.ManageAutoSolveActivation(false);
        }

        base.Enter(stateFrom);

		//IN PAD MODE, CURSOR HIDDEN
		if(PlayerInput.instance && StateHandler.PadInput)
        {
			// Pad input locks the cursor, and mouse input unlocks it.
			PlayerInput.instance.cursorIsLocked = true;
		}
        else if (!StateHandler.PadInput)
        {
            PlayerInput.instance.cursorIsLocked = false;
        }

        // reset left found flag if memory
        Singleton<BrainMgr>.Instance.BrainLaunchedInProgress = false;
    }

    protected override void Exit(FSMState stateTo)
    {
        base.Exit(stateTo);

        if (PlayerInput.instance)
        {
			PlayerInput.instance.cursorIsLocked = false;
			StateHandler.instance.cursorIsOff = false;
		}

        if (m_autoHelp)
        {
            UnityEngine.Object.Destroy(m_autoHelp);
        }

        if (this.previousCam)
        {
            KickStarter.mainCamera.SetGameCamera(this.previousCam);
        }
    }
}
