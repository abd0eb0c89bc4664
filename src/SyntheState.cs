/*
 * Game state for the synthe mode, built around the SyntheGroup passed as Init's first user data;
 * Init fails when there is none. On Enter the player is hidden and cannot move, the group becomes
 * SyntheGroup.ActiveGroup and the back button is shown, and OnReady then opens the synthe menu.
 * Back input and the back signal are both forwarded to the active group. Exit restores the camera
 * from any syntheBlur component, gives the player back, removes the blur this state added and
 * clears the active group.
 */
using UnityEngine;
using System.Collections;
using Galnovo;
using com.ootii.Cameras;

public class SyntheState : SOLMEREN.GameState
{
    //****************************************************************************************
    // Properties
    //****************************************************************************************
    public override string titleLoc
    {
        get { return "state_synthe_title"; }
    }

    
    //****************************************************************************************
    // Members
    //****************************************************************************************
    private SyntheGroup     syntheReference;
    public SyntheGroup SyntheReference
    {
        get { return syntheReference;}
        set { syntheReference = value; }
    }

    private syntheBlur syntheBlurPostFX;

    private syntheFeedbackParams     SyntheParams;
    public syntheFeedbackParams syntheParams
    {
        get { return SyntheParams; }
        set { SyntheParams = value; }
    }
    //****************************************************************************************
    // Methods
    //****************************************************************************************
    protected override void     Awake()
    {
        base.Awake();
    }

    protected override bool     Init(params object[] a_userdata)
    {
        if (!base.Init(a_userdata))
            return false;

        SyntheReference = a_userdata.Length > 0 ? a_userdata[0] as SyntheGroup : null;

        this.uiFlags = EABCUIStateFlags.HideBottomRightMenu | EABCUIStateFlags.NoDynamicCursor;

		syntheParams = LoadFreezeChecker.ResourcesLoad("syntheFeedbackParams") as syntheFeedbackParams;
        return SyntheReference != null;
    }

    private static void SetPlayerStatus(bool navigation, bool visible)
    {
        ABC_InGame_GameMode gm = SOLMEREN.GameMode.Get<ABC_InGame_GameMode>();
        if (gm != null)
            gm.SetPlayerStatus(navigation, visible);
    }

    protected override void     Enter(FSMState stateFrom)
    {
        base.Enter(stateFrom);
        SetPlayerStatus(false, false);

        if (SyntheReference)
            SyntheGroup.ActiveGroup = SyntheReference;

        MainHUD.ShowButtonBack(true, true);
    }

    private void    Update()
    {
        // The right button acts as back only when interaction is allowed and time is not frozen
        // with a timeScale of 0.
        if (ABC_InGame_GameMode.CanInteract() && Time.timeScale != 0.0f && InputMatching.GetButtonDown(InputMatching.InputKey.ButtonRight))
        {
            OnButtonBack();
        }
    }

    protected override void     OnReady()
    {
        base.OnReady();

        UIManager.Instance.ShowMenu(UIGameDesc.Menu.SYNTHE.Val(), true);
    }
    
    protected override void     Exit(FSMState stateTo)
    {
        if (AC.KickStarter.mainCamera != null)
        {
            { 
                // Field of view and forward direction are read back from the blur component before
                // AddSyntheBlurComponent(false) below destroys it.
                syntheBlur syntheBlurComp = AC.KickStarter.mainCamera.GetComponent<syntheBlur>();
                if (syntheBlurComp != null)
                {
                    AC.KickStarter.mainCamera.attachedCamera._camera.fieldOfView = syntheBlurComp.getOriginalFOV();
                    AC.KickStarter.mainCamera.attachedCamera._camera.transform.forward = syntheBlurComp.getInitForward();
                }
            }
        }

        SetPlayerStatus(true, true);

        AddSyntheBlurComponent(false);

        MainHUD.ShowButtonBack(false, true);

        SyntheGroup.ActiveGroup = null;
        GameUI syntheMenu = UIManager.Instance.GetMenu<GameUI>(UIGameDesc.Menu.SYNTHE.Val());
        if (syntheMenu != null)
            syntheMenu.Pop(false);
        base.Exit(stateTo);
    }

    /// <summary>
    /// Adding only creates the blur when the main camera has none, loading its four shaders by
    /// name. Removal only touches the component this state created, resetting the camera first; a
    /// blur added elsewhere is left in place.
    /// </summary>
    public void     AddSyntheBlurComponent(bool Add)
    {
        AC.MainCamera mainCam = AC.KickStarter.mainCamera;
        syntheBlur syntheBlurComp = mainCam != null ? mainCam.GetComponent<syntheBlur>() : null;
        if (Add && syntheBlurComp == null)
        {
            syntheBlurPostFX = AC.KickStarter.mainCamera.gameObject.AddComponent<syntheBlur>();
            syntheBlurPostFX.blurShader = Shader.Find("Blur");
            syntheBlurPostFX.maskShader = Shader.Find("SyntheBlur");
            syntheBlurPostFX.blurShaderB = Shader.Find("SyntheBlur1");
            syntheBlurPostFX.blurShaderC = Shader.Find("SyntheBlur2");
            syntheBlurPostFX.Init();
        }
        else if (!Add && syntheBlurPostFX)
        {
            syntheBlurPostFX.resetMainCameraParams();
            Destroy(syntheBlurPostFX);
        }
    }

    protected override IEnumerator Load()
    {
        yield return null;
    }

    //****************************************************************************************
    // Signals accessors
    //****************************************************************************************
    /// <summary>
    /// Back button (android) / ESC key
    /// </summary>
    public override bool    OnButtonBack()
    {
        SyntheGroup.ActiveGroup.OnButtonBack();
        return true;
    }

    public override void FadeTerminated(FADE fade)
    {
        base.FadeTerminated(fade);

        // On fade in the character observation tutorial is tried first. ShowTuto calls
        // TutoFinished itself when it declines, so the group moves to INTRO either way; when the
        // tutorial opens, this returns and the title waits for that callback.
        if (fade == FADE.IN)
        {
            if (HelpPages.ShowTuto(HelpPages.Ident.CHARACTER_OBSERVATION, TutoFinished))
                return;


            // For untimed groups the environment observation tutorial is queued as a popup event
            // rather than shown at once.
            if(!SyntheGroup.ActiveGroup.isTimed)
                HelpPages.ShowTutoAsEvent(HelpPages.Ident.ENVIRONMENT_OBSERVATION, TutoFinished);
        }
        ShowGameModeTitle();
    }

    private void TutoFinished()
    {
        SyntheGroup.ActiveGroup.state = SyntheGroup.STATE.INTRO;
        ShowGameModeTitle();
    }
}
