/*
 * Runs a stack of puzzle scenes inside an observation state and turns mouse, touch and gamepad
 * input into hotspot activations. SetupChild and BeginPuzzle load puzzle prefabs through
 * LoadPuzzle, which hides the current top puzzle, pushes the new one and applies its camera and
 * back-action stack through SetPuzzle. QuitPuzzle and PopStack undo this, destroying the top
 * instance and restoring the one below. Update turns raw input into a MouseState each frame, and
 * UpdateState raycasts on that state to activate a PuzzleHotspot. While an action list runs,
 * m_bActionListRunning blocks both steps.
 */
using Galnovo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PuzzleState : ObservationState
{
    public enum MouseState
    {
        Down = 0,
        Up,
        Clicked,
        JustDown,
    }

    /// <summary>
    /// -1 means no press is being timed. Any other value is the unscaled seconds since a mouse or
    /// touch press began.
    /// </summary>
    private float inputTimer = -1;
    /// <summary>
    /// Base press length in seconds below which a release counts as a click. Update lengthens it
    /// when the frame rate is low.
    /// </summary>
    private float minimumTimeForInteraction = 0.2f;

    //Actual puzzle instancied
    private GameObject PuzzleInstancied;

    private AC.PlayerInput playerInput;
    private AC.SettingsManager settingsManager;
    private LayerMask ignoreCollisions;

    /// <summary>
    /// Usual cycle: Up, then JustDown on a press, Down on the next frame, then Up on release. A
    /// short mouse or touch release sets Clicked instead, and UpdateState resets that to Up.
    /// </summary>
    private MouseState m_eMouseState = MouseState.Up;
    private bool bGalnovoAction;
    /// <summary>
    /// Set when an action list starts and cleared 0.2s after one ends, unless gameplay is still
    /// blocked. While it is set, Update skips input handling and UpdateState skips raycasts.
    /// </summary>
    private bool m_bActionListRunning;

    private Stack<StackablePuzzle> mPuzzleStack;
    private object beginPuzzleConfiguration;
    private ABC_GameMode.OnExitPreparationFinished m_listener;

    /// <summary>
    /// After SetPuzzle this refers to the same stack object as the top puzzle's actionLists. Pushes
    /// through RegisterBack and pops through OnBack therefore act on one shared stack.
    /// </summary>
    protected Stack<AC.ActionListAsset> mBackActions;

    #region Properties
    override public string titleLoc
    {
        // Returns a title key only when the top puzzle is of type Puzzle. It returns null for an
        // empty stack or for any other type.
        get { return mPuzzleStack != null && mPuzzleStack.Count > 0 && mPuzzleStack.Peek().puzzle.type == Puzzle.Type.Puzzle ? "state_puzzle_title" : null; }
    }

    public bool HasBackActions
    {
        get { return mBackActions.Count > 0; }
    }

    public Puzzle CurrentPuzzle
    {
        get { return mPuzzleStack.Count > 0 ? mPuzzleStack.Peek().puzzle : null; }
    }
    #endregion  // Properties

    #region State
    protected override bool Init(params object[] a_userdata)
    {
        // Both stacks are created here, so properties such as CurrentPuzzle and HasBackActions can
        // use them without null checks.
        mPuzzleStack = new Stack<StackablePuzzle>();
        mBackActions = new Stack<AC.ActionListAsset>();
        bool ret = base.Init(a_userdata);

        // Default flags. SetupChild replaces them once the first puzzle's type is known.
        uiFlags = EABCUIStateFlags.ForceInventory | EABCUIStateFlags.HideRightPanel;
        currentPuzzleHotspot = null;

        return ret;
    }

    protected override void Enter(FSMState stateFrom)
    {
        displayObservationUI = true;
        keepMainUI = true;
        m_bActionListRunning = false;
        base.Enter(stateFrom);

        // Despite its name, this mask contains only the Hotspot layer, so the raycast in
        // UpdateState hits only colliders on that layer.
        ignoreCollisions = 1 << LayerMask.NameToLayer("Hotspot");

        playerInput = GameObject.FindWithTag(Tags.gameEngine).GetComponent<AC.PlayerInput>();
        settingsManager = AC.AdvGame.GetReferences().settingsManager;

        // Hotspots are detected under the cursor only while this state is active. Exit puts
        // detection back to PlayerVicinity.
        settingsManager.hotspotDetection = AC.HotspotDetection.MouseOver;
    }

    override protected void Exit(FSMState stateTo)
    {
        // Destroys every stacked puzzle instance and empties the back actions before hotspot
        // detection is restored.
        ClearStack();
        settingsManager.hotspotDetection = AC.HotspotDetection.PlayerVicinity;
        base.Exit(stateTo);
    }

    protected override void SetupChild()
    {
        base.SetupChild();
        // The cast throws InvalidCastException if the observed object is not a PuzzleController.
        string puzzleRef = ((PuzzleController)ObjectToOberserve).PuzzleReference;
        if (string.IsNullOrEmpty( puzzleRef))
        {
            Log.Warning("Puzzle reference is empty" );
            return;
        }
        Puzzle puzzle = LoadPuzzle(puzzleRef);
        if (puzzle == null)
            return;
        PuzzleInstancied = puzzle.gameObject;
        PuzzleInstancied.tag = Tags.doNotDeactivate;

        // Zoom and Puzzle types get their own info band. Every other type, Inventory included,
        // keeps the default flags set in Init.
        if (puzzle.type == Puzzle.Type.Zoom)
        {
            uiFlags = EABCUIStateFlags.HideBottomRightMenu | EABCUIStateFlags.BandInfosZoom;
        }
        else if (puzzle.type == Puzzle.Type.Puzzle)
        {
            uiFlags = EABCUIStateFlags.ForceInventory | EABCUIStateFlags.HideRightPanel | EABCUIStateFlags.BandInfosPuzzle;
        }
        else
        {
            uiFlags = EABCUIStateFlags.ForceInventory | EABCUIStateFlags.HideRightPanel;
        }
    }

    /// <summary>
    /// With a nested puzzle open (stack count above 1), only the top puzzle is closed and the one
    /// below comes back. With one puzzle or none, the game mode is asked to pop this whole state.
    /// </summary>
    public void QuitPuzzle()
    {
        // Under pad input the cursor is unlocked and shown again before leaving.
        if (AC.StateHandler.PadInput)
        {
            AC.StateHandler.instance.cursorIsOff = false;
            AC.PlayerInput.instance.cursorIsLocked = false;
        }
        
        if (mPuzzleStack.Count > 0)
        {
            // The quit action list of the top puzzle runs before that puzzle is destroyed.
            mPuzzleStack.Peek().puzzle.RunQuitActionList();
        }

        if (mPuzzleStack.Count > 1)
        {
            Singleton<UIManager>.Instance.GetMenu<GameUI>(UIGameDesc.Menu.ITEM_VIEW.Val()).Pop(false);
            // Example: with two puzzles stacked, this destroys the top one, leaves count 1, and
            // restores the first puzzle's camera and back actions.
            PopStack(true);
            MainHUD.instance.ShowInfos(3);
        }
        else
        {
            mGameMode.PrepareStateTransition(Galnovo.GameMode.StateAction.Pop, null, null, null, false, null);
        }
    }
    #endregion  // State

    #region FSM
    public override void Terminate(FSMState stateTo)
    {
        base.Terminate(stateTo);
        Singleton<ABCGameConfigurator>.Instance.ClearDeactivatedObjectsInState<PuzzleState>();
        // Passing false destroys only the top instance and does not reactivate or set up the
        // puzzle beneath it.
        PopStack(false);
    }
    #endregion  // FSM

    #region User events

    public override bool OnButtonBack()
    {
        QuitPuzzle();
        return true;
    }

    /// <summary>
    /// Runs the most recently registered back action list. The second ShowBackButton argument is
    /// true once no entries remain.
    /// </summary>
    public void OnBack()
    {
        if (mBackActions.Count < 1)
            return;
        AC.ActionListAsset action = mBackActions.Pop();
        AC.AdvGame.RunActionListAsset(action);

        HUDManager.mainHUDScript.ShowBackButton(true, mBackActions.Count == 0);
    }

    /// <summary>
    /// Peek throws InvalidOperationException if no puzzle is loaded. The push is also visible
    /// through mBackActions because SetPuzzle aliased it to this stack.
    /// </summary>
    public void RegisterBack(AC.ActionListAsset actionList)
    {
        mPuzzleStack.Peek().actionLists.Push(actionList);
        HUDManager.mainHUDScript.ShowBackButton(true, false);
    }
    #endregion  // User events

    #region Puzzle management
    /// <summary>
    /// param is kept for OnFadeFinished, which must find an object[] there with a PuzzleController
    /// at index 0. When galnovoAction is true, no fades run and the whole load happens
    /// synchronously inside this call.
    /// </summary>
    public void BeginPuzzle(object param, ABC_GameMode.OnExitPreparationFinished listener, bool galnovoAction)
    {
        beginPuzzleConfiguration = param;
        m_listener = listener;
        bGalnovoAction = galnovoAction;
        if (bGalnovoAction)
        {
            OnFadeFinished( FADE.OUT );
        }
        else
        {
            Fade.Start(FADE.OUT, ABC_GameMode.FadeDuration, OnFadeFinished);
        }
    }

    /// <summary>
    /// Acts as a two-phase callback. On OUT it loads the puzzle and starts the fade in. On IN it
    /// calls the stored listener once and clears it, so a repeated IN callback does nothing.
    /// </summary>
    public void OnFadeFinished(FADE fade)
    {
        if (fade == FADE.OUT)
        {
            object[] configuration = beginPuzzleConfiguration as object[];
            string puzzleReference = ((PuzzleController)configuration[0]).PuzzleReference;

            LoadPuzzle(puzzleReference);

            beginPuzzleConfiguration = null;

            if (!bGalnovoAction)
            {
                Fade.Start(FADE.IN, ABC_GameMode.FadeDuration, OnFadeFinished);
            }
            else
            {
                // On the synchronous path, the listener fires inside this nested call, before
                // bGalnovoAction is reset.
                OnFadeFinished(FADE.IN);
                bGalnovoAction = false;
            }
        }
        else
        {
            if (m_listener != null)
            {
                m_listener();
                m_listener = null;
            }
        }
    }

    /// <summary>
    /// Instantiates the named resource at the origin and pushes it as the new top puzzle. It
    /// returns null after logging an error if the object lacks a Puzzle component. Inventory
    /// puzzles also refresh and show the item view menu.
    /// </summary>
    public Puzzle LoadPuzzle(string puzzleName)
    {
        GameObject go = Instantiate(LoadFreezeChecker.ResourcesLoad(puzzleName), Vector3.zero, Quaternion.identity) as GameObject;
        Puzzle puzzle = null;
        if (go != null)
            puzzle = go.GetComponent<Puzzle>();
        if (go == null || puzzle == null)
        {
            Log.Error("Invalid Puzzle!!!");
            return null;
        }

        if (puzzle.type == Puzzle.Type.Inventory)
        {
            ItemViewUI itemView = Singleton<UIManager>.Instance.GetMenu<ItemViewUI>(UIGameDesc.Menu.ITEM_VIEW.Val());
            itemView.UpdateDesc();
        
            Singleton<UIManager>.Instance.ShowMenu(UIGameDesc.Menu.ITEM_VIEW.Val(), true);
        }
        
        // Troquer avec la puzzle precedent
        if (mPuzzleStack.Count > 0)
        {
            StackablePuzzle prevPuzzle = mPuzzleStack.Peek();

            // The previous puzzle's current camera is kept so that SetPuzzle can return to the
            // same view when this puzzle is popped.
            if (currentCamera != null)
            {
                prevPuzzle.lastActiveCamera = currentCamera;
            }

            prevPuzzle.puzzle.gameObject.SetActive(false);

            if (puzzle.type == Puzzle.Type.Inventory)
            {
                MainHUD.instance.ShowInfos(0);
            }
        }
        
        StackablePuzzle newPuzzle = new StackablePuzzle();
        {
            newPuzzle.puzzle = puzzle;

            // A new puzzle starts on its first camera. That camera's starting pose is recorded so
            // SetPuzzle can reset to it later.
            newPuzzle.lastActiveCamera = puzzle.firstCamera;
            newPuzzle.firstCamStartPos = puzzle.firstCamera.transform.position;
            newPuzzle.firstCamStartRot = puzzle.firstCamera.transform.rotation;
        }
        mPuzzleStack.Push(newPuzzle);

        SetPuzzle(newPuzzle);
        return puzzle;
    }

    /// <summary>
    /// Destroys the top puzzle. Only when autoset is true and another puzzle remains does that
    /// puzzle get its camera and back actions reapplied and become active again. With autoset
    /// false, mBackActions still refers to the destroyed puzzle's stack.
    /// </summary>
    public void PopStack(bool autoset)
    {
        if (mPuzzleStack.Count > 0)
        {
            StackablePuzzle prevPuzzle = mPuzzleStack.Pop();
            ClearPuzzle(prevPuzzle.puzzle);

			if (mPuzzleStack.Count > 0 && autoset)
            {
				SetPuzzle(mPuzzleStack.Peek());
                mPuzzleStack.Peek().puzzle.gameObject.SetActive(true);
			}
		}
    }

    public void ClearStack()
    {
        // PopStack(false) removes one entry per call, so this loop empties the stack without
        // reactivating any puzzle.
        while (mPuzzleStack.Count > 0)    
            PopStack(false);

        ClearBackActions();
    }

    public void ClearBackActions()
    {
        if (mBackActions != null)
            mBackActions.Clear();
    }

    /// <summary>
    /// Makes the given entry the active view. If its last camera is the puzzle's first camera, that
    /// camera is snapped back to its recorded start pose. Otherwise it keeps the pose it had.
    /// </summary>
    void SetPuzzle(StackablePuzzle puzzle)
    {
        AC._Camera camera = puzzle.lastActiveCamera;

        // GetComponent returns null if the camera has no ObservationCameraParameter, and that null
        // is passed to SetCameraConstraint as it is.
        ObservationCameraParameter currParam = camera.GetComponent<ObservationCameraParameter>();

        if (camera == puzzle.puzzle.firstCamera)
        {
            camera.transform.position = puzzle.firstCamStartPos;
            camera.transform.rotation = puzzle.firstCamStartRot;
        }

        SetCameraConstraint(currParam);
        SetCamera(camera);

        mBackActions = puzzle.actionLists;
    }

    void ClearPuzzle(Puzzle puzzle)
    {
        // DestroyImmediate removes the instance within the same frame, before the next puzzle is
        // activated or loaded.
        if (puzzle != null)
            DestroyImmediate(puzzle.gameObject);
    }
    #endregion  // Puzzle management

    #region ObservationState
    override protected bool WillHandleMusic()
    {
        // Uses Unity's implicit bool conversion of an Object, so a destroyed or missing puzzle
        // counts as false.
        return CurrentPuzzle && CurrentPuzzle.type == Puzzle.Type.Puzzle;
    }

    override protected void OnReady()
    {
        base.OnReady();

        // The start action list of the top puzzle runs once the observation state reports it is
        // ready.
        if (mPuzzleStack.Count > 0)
        {
            mPuzzleStack.Peek().puzzle.RunStartActionList();
        }
    }

    /// <summary>
    /// Assigns the layer depth-first: all children are handled before the object itself.
    /// </summary>
    private void SetLayerRecursive(GameObject go, int layer)
    {
        for (int i = 0, imax = go.transform.childCount; i < imax; ++i)
        {
            SetLayerRecursive(go.transform.GetChild(i).gameObject, layer);
        }
        go.layer = layer;
    }

    override protected void Update()
    {
        // get the fps

        float fps = Mathf.Clamp(1 / Time.unscaledDeltaTime, 10.0f, 30.0f);

        if (inputTimer >= 0.0f)
        {
            inputTimer += Time.unscaledDeltaTime;
        }

        if (!m_bActionListRunning)
        {
            // While the game is paused this returns early, and base.Update is skipped as well.
            if (Time.timeScale == 0.0f)
                return;

            //// Update mouse state
            if (m_eMouseState == MouseState.Down)
            {
                // Leaves Down when the left mouse button is no longer held, or when pad input is
                // active and the left trigger is at or below 0.2.
                if (!Input.GetMouseButton(0) || (AC.StateHandler.PadInput && InputMatching.GetAxis(InputMatching.InputKey.AxisTriggerL) <= 0.2f))
                {
                    m_eMouseState = MouseState.Up;
                }
            }
            else if (m_eMouseState == MouseState.JustDown)
            {
                // JustDown normally lasts one frame, because GetMouseButtonDown is false on the
                // frame after the press.
                if (!Input.GetMouseButtonDown(0) || (AC.StateHandler.PadInput && InputMatching.GetAxis(InputMatching.InputKey.AxisTriggerL) > 0.2f))
                {
                    m_eMouseState = MouseState.Down;
                }
            }

            if (inputTimer == -1.0f)
            {
                // A new press is only detected when no press is being timed.
                if (Input.GetMouseButtonDown(0)
                    || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
                    || (AC.StateHandler.PadInput && InputMatching.GetAxis(InputMatching.InputKey.AxisTriggerL) > 0.2f)
                    || (AC.StateHandler.PadInput && Mathf.Abs(InputMatching.GetAxis(InputMatching.InputKey.AxisTriggerR)) > 0.2f))
                {
                    // Pad presses never start the timer, so they cannot become Clicked through the
                    // release check below.
                    if (!AC.StateHandler.PadInput)
                    {
                        inputTimer = 0.0f;
                    }
                    m_eMouseState = MouseState.JustDown;
                }
            }

            if (inputTimer != -1.0f)
            {
                // The release check counts the left mouse button or the first touch ending.
                if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
                {
                    float duration = minimumTimeForInteraction;
                    if (fps < 30.0f)
                    {
                        // HACK : Time for short duration increased based of fps proportionately. If fps is 20, the short time duration becomes 0.40 from 0.20
                        duration = minimumTimeForInteraction + ((30.0f - fps) * minimumTimeForInteraction / 10.0f);
                    }

                    // A press held at least this long is not turned into Clicked on release. Its
                    // state stays as earlier steps set it.
                    if (inputTimer < duration)
                    {
                        m_eMouseState = MouseState.Clicked;
                    }
                    inputTimer = -1.0f;
                }
            }

            // Back is triggered by a right-click on desktop, a scroll-wheel move downward or the
            // pad's right button. It only fires while interaction is allowed, the game is not
            // paused and no item is being dragged.
            if (ABC_InGame_GameMode.CanInteract() && Time.timeScale != 0 && MainHUD.instance.DraggedItem == null)
            {
                if ((QASettings.platformType == PLATFORM_TYPE.DESKTOP && Input.GetMouseButtonUp(1))
                  || Input.GetAxis("Mouse ScrollWheel") < 0 || (AC.StateHandler.PadInput && InputMatching.GetButtonDown(InputMatching.InputKey.ButtonRight)))
                {
                    HUDManager.mainHUDScript.OnButton_Back();
                }
            }
        }

        base.Update();
    }

    /// <summary>
    /// Raycasts only on JustDown or Clicked. It skips this while an action list runs, right after a
    /// popup closes, or while a hotspot is claimed through UpdateHotspotState.
    /// </summary>
    override protected void UpdateState()
    {
        base.UpdateState();

        if (!m_bActionListRunning && !MainHUD.instance.JustQuitPoup && currentPuzzleHotspot == null)
        {
            if (m_eMouseState == MouseState.JustDown || m_eMouseState == MouseState.Clicked)
            {
                Ray ray = Camera.main.ScreenPointToRay(playerInput.GetMousePosition());
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, settingsManager.hotspotRaycastLength, ignoreCollisions)
                && hit.collider && hit.collider.gameObject)
                {
                    PuzzleHotspot hotspot = hit.collider.gameObject.GetComponent<PuzzleHotspot>();
                    if (hotspot)
                    {
                        // With mouse input, a ray over UI widgets does not activate hotspots.
                        if (AC.StateHandler.PadInput || (!AC.StateHandler.PadInput && !UICamera.isOverUI))
                        {
                            // Touch hotspots need a completed click or a left-trigger magnitude
                            // above 0.2. Other hotspots fire for any mouse state that reached
                            // here, but under pad input they need the left trigger above 0.2.
                            if (hotspot is PuzzleHotspotTouch && (m_eMouseState == MouseState.Clicked || (AC.StateHandler.PadInput && Mathf.Abs(InputMatching.GetAxis(InputMatching.InputKey.AxisTriggerL)) > 0.2f))
                                || !(hotspot is PuzzleHotspotTouch) && ((!AC.StateHandler.PadInput || (AC.StateHandler.PadInput && InputMatching.GetAxis(InputMatching.InputKey.AxisTriggerL) > 0.2f))))
                            {
                                // The hotspot receives the hit point's depth from the camera in
                                // screen space.
                                hotspot.Activate(Camera.main.WorldToScreenPoint(hit.point).z);
                            }
                        }
                    }
                }
            }
        }

        // Clicked lasts for a single UpdateState, so one click cannot activate a hotspot twice.
        if(m_eMouseState == MouseState.Clicked)
        {
            m_eMouseState = MouseState.Up;
        }
    }

    /// <summary>
    /// After a fade in, Puzzle-type puzzles show the PUZZLE tutorial, with the title following when
    /// it closes, or the title at once if no tutorial opens. Other types try the ZOOM tutorial. For
    /// any other fade, the item view is popped when it is the top menu.
    /// </summary>
    override public void FadeTerminated(FADE fade)
    {
        base.FadeTerminated(fade);

        if (fade == FADE.IN)
        {
            if (CurrentPuzzle && CurrentPuzzle.type == Puzzle.Type.Puzzle)
            {
                if (HelpPages.ShowTuto(HelpPages.Ident.PUZZLE, OnTutoFinished))
                {
                    return;
                }
                else
                {
                    ShowGameModeTitle();
                }
            }
            else if (CurrentPuzzle && CurrentPuzzle.type != Puzzle.Type.Puzzle && HelpPages.ShowTuto(HelpPages.Ident.ZOOM, null))
            {
                return;
            }
        }
        else if (HUDManager.IsTopUI(UIGameDesc.Menu.ITEM_VIEW))
        {
            Singleton<UIManager>.Instance.GetMenu<GameUI>(UIGameDesc.Menu.ITEM_VIEW.Val()).Pop(false);
        }
    }

    private void OnTutoFinished()
    {
        ShowGameModeTitle();
    }
    #endregion

    override protected void OnListPlayed(AC.ActionList list, AC.OP op)
    {
        base.OnListPlayed(list, op);
        if (op == AC.OP.START)
        {
            m_bActionListRunning = true;
        }
        else if (op == AC.OP.END)
        {
            // Restarting the coroutine means only the latest END starts the 0.2s wait, so
            // overlapping list endings do not clear the flag early.
            StopCoroutine("WaitEndOfAC");
            StartCoroutine("WaitEndOfAC");
        }
    }

    private IEnumerator WaitEndOfAC()
    {
        yield return new WaitForSeconds(0.2f);

        // If gameplay is still blocked after the wait, the flag stays set until a later END
        // restarts this check.
        if(!AC.ActionListManager.instance.IsGameplayBlocked())
            m_bActionListRunning = false;
    }

    #region Hotspots
    /// <summary>
    /// Holds the hotspot currently claimed. UpdateState does not raycast while it is non-null.
    /// </summary>
    private PuzzleHotspot currentPuzzleHotspot;

    /// <summary>
    /// State 0 releases the claim only when it comes from the hotspot that holds it. States 1 and 3
    /// claim the hotspot, and any other value changes nothing.
    /// </summary>
    public void UpdateHotspotState(PuzzleHotspot hotspot, int state)
    {
        if (state == 0 && hotspot == currentPuzzleHotspot)
        {
            Debug.Log("Release puzzle hotspot");
            currentPuzzleHotspot = null;
        }
        else if (state == 1 || state == 3)
        {
            currentPuzzleHotspot = hotspot;
            Debug.Log("New puzzle hotspot : " + hotspot);
        }
    }
    #endregion // Hotspots
}


/// <summary>
/// Adds no members, so it behaves exactly like PuzzleState under a separate type.
/// </summary>
public class PuzzleStateFake : PuzzleState
{
};
