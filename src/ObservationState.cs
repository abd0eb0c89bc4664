using System;
using UnityEngine;
using System.Collections.Generic;
using AC;
#pragma warning disable 1591
using Galnovo;

/// <summary>
/// Main state of the observation mode
/// </summary>
public class ObservationState : SOLMEREN.GameState
{
    #region Members

    /// <summary>
    /// Specific controller for the game mode : contains puzzle rules
    /// </summary>
    protected ObservationController objectToObserve;
    /// <summary>
    /// Instance of current environment
    /// </summary>
    protected GameObject environment = null;
    /// <summary>
    /// GameMode parent
    /// </summary>
    protected ABC_InGame_GameMode mGameMode = null;
    /// <summary>
    /// Preparation is finish boolean
    /// </summary>
    protected bool m_bPreparationFinished = false;

    protected _Camera mLastNavCam;

    /// <summary>
    /// Transform of the Main Camera
    /// </summary>
    protected Transform mainCameraTrans;
    /// <summary>
    /// A.C. state handler instance
    /// </summary>
    StateHandler acStateHandler;

    /// <summary>
    /// Current camera constraints
    /// </summary>
    private ObservationCameraParameter currentCameraConstraints;
    /// <summary>
    /// Manages trackball
    /// </summary>
    protected bool trackballEnabled;
    private bool bTrackball;
    /// <summary>
    /// Transform of object that we want to rotate
    /// </summary>
    protected Transform trackballTransform;
    /// <summary>
    /// Check to show a special UI
    /// </summary>
    protected bool displayObservationUI = false;

    protected bool keepMainUI = false;

    // Start offsets of the inverted trackball cameras from their targets
    private Dictionary<ObservationCameraParameter, Vector3> mStartPositions;

    //	mouse position memory
    private Vector2 lastMousePosition;
    //Current axis angles when using inverted camera
    private float currentYDegree;
    private float currentXDegree;
    private float lastYDegree;
    private float lastXDegree;
    protected List<Transform> GODeactived = new List<Transform>();

    protected List<string> tagsCompare = new List<string>();
    private List<string> previousTagsOfObjects = new List<string>();

    protected List<GameObject> MusicDeactivated = new List<GameObject>();
    private GameObject musicInstance;

    protected bool hideGameObjects = true;
    protected bool trackballInverted = true;

    #endregion
    #region Assessors

    public _Camera lastNavCam
    {
        get { return mLastNavCam; }
    }

    public _Camera currentCamera
    {
        get {
            return KickStarter.mainCamera.attachedCamera;
        }
    }

    protected ABC_InGame_GameMode gameMode
    {
        get { return mGameMode; }
    }

    /// <summary>
    /// Getter of specific controller for the game mode.
    /// Want to get current controller, change FirstController script.
    /// </summary>
    public virtual ObservationController ObjectToOberserve
    {
        get
        {
            return objectToObserve;
        }
        set
        {
            objectToObserve = value;
        }
    }

    #endregion Assessors
    #region public methods

    protected override bool Init(params System.Object[] a_userdata)
    {
        if(!base.Init(a_userdata))
            return false;

        if(hideGameObjects)
        {
            FillTagsList();
        }

        mGameMode = Singleton<GameManager>.Instance.GameMode as ABC_InGame_GameMode;
        //create the new dictionary which will contain the tracked cameras constraints
        mStartPositions = new Dictionary<ObservationCameraParameter, Vector3>();

        ObjectToOberserve = a_userdata.Length > 0 ? a_userdata[0] as ObservationController : null;

        acStateHandler = GameObject.FindWithTag(Tags.persistentEngine).GetComponent<StateHandler>( );
        if(acStateHandler == null)
        {
            Log.Error("Could not find A.C. State Handler");
        }

        mainCameraTrans = KickStarter.mainCamera.transform;

        SetLastNavCam();

        mGameMode.SetNavigation(false);

        return true;
    }

    protected virtual void SetLastNavCam()
    {
        mLastNavCam = KickStarter.mainCamera.lastNavCamera;
    }

    protected override void Enter(FSMState stateFrom)
    {
        base.Enter(stateFrom);
        KickStarter.player.Halt();
        Listeners.Add(new OnActionOperation(OnActionPlayed));
        Listeners.Add(new OnListOperation(OnListPlayed));
        //this boolean is used to prevent update methods -__-'
        m_bPreparationFinished = false;
    }

    /// <summary>
    /// Exit this state.
    /// </summary>
    public override void PrepareExit()
    {
        base.PrepareExit();
    }

    protected override void Exit(FSMState stateTo)
    {
        Terminate(stateTo);
        GODeactived.Clear();
        base.Exit(stateTo);
    }

    protected override System.Collections.IEnumerator Setup()
    {
        if(hideGameObjects)
        {
            FillTagObjects(true);
            DeactivateAll();
        }

        if(ObjectToOberserve)
        {
            mGameMode.SetPlayerStatus(false, !ObjectToOberserve.HideCharacter);
        }
        else
        {
            mGameMode.SetPlayerStatus(false, false);
        }

        ResetReferences();

        //display miniGame environment
        if(!string.IsNullOrEmpty(config != null ? config.environment : null))
        {
            environment = (GameObject)Instantiate(LoadFreezeChecker.ResourcesLoad(config.environment));
            SetSpecificEnvironment();
        }

        Singleton<UIManager>.Instance.ShowMenu(UIGameDesc.Menu.MAIN_HUD.Val(), keepMainUI);

        if(displayObservationUI)
        {
            HUDManager.mainHUDScript.ShowBackButton(true, true);
        }

        SetupChild();

        HandleMusic(false);

        yield return StartCoroutine(base.Setup());
    }

    void SetSpecificEnvironment()
    {
        if(environment)
        {
            Transform interactionsCollidersTransform = environment.transform.FindChild("fx_env_puzzle");
            if(interactionsCollidersTransform)
            {
                bool active = !(QASettings.platformType == PLATFORM_TYPE.HANDHELD);
                interactionsCollidersTransform.gameObject.SetActive(active);
            }
        }
    }

    protected virtual void SetupChild()
    {
    }

    public override void FadeTerminated(FADE fade)
    {
        base.FadeTerminated(fade);

        //Ask prediction that preparation is finished because fading in is terminated
        if(fade == FADE.IN)
        {
            m_bPreparationFinished = true;
        }
    }

    protected virtual void Update()
    {
        if(Profils.current != null)
        {
            Profils.current.datas.MonitorNotifications();
        }
        if(m_bPreparationFinished)
        {
            //Update trackball control if enabled
            UpdateTrackball( );
            //Update other control in child state if game state is ok
            if((acStateHandler.gameState == AC.GameState.Normal) || (acStateHandler.gameState == AC.GameState.DialogOptions))
            {
                UpdateState();
            }
        }
    }

    /// <summary>
    /// call update in child class
    /// </summary>
    protected virtual void UpdateState() {}

    /// <summary>
    /// Terminate this state.
    /// </summary>
    public virtual void Terminate(FSMState stateTo)
    {
        Listeners.Remove(new OnActionOperation(OnActionPlayed));
        Listeners.Remove(new OnListOperation(OnListPlayed));
        if(hideGameObjects)
        {
            FillTagObjects(false);
        }

        ResetReferences();

        //Destroy environment
        if(environment != null)
        {
            DestroyImmediate(environment);
        }

        MainHUD mainHUD = HUDManager.mainHUDScript;
        if(displayObservationUI && mainHUD != null)
        {
            mainHUD.ShowBackButton(false, false);
        }

        HandleMusic(true);

        //return to the last camera
        KickStarter.mainCamera.SetGameCamera(mLastNavCam);
        KickStarter.mainCamera.lastNavCamera = mLastNavCam;

        ChangePlayerStatus();
    }

    protected virtual void ChangePlayerStatus()
    {
        if(mGameMode && (
            (mGameMode.StateActionGetter != GameMode.StateAction.Pop &&
                mGameMode.SystemType == typeof(NavigationState)) ||
            (mGameMode.StateActionGetter == GameMode.StateAction.Pop && _stateFrom is NavigationState)))
        {
            mGameMode.SetPlayerStatus(true, true);
        }
    }

    protected void SetCamera(_Camera target)
    {
        KickStarter.mainCamera.SetGameCamera(target);
        bTrackball = false;
        if(trackballEnabled && trackballInverted)
        {
            if(currentCameraConstraints.targetTransform == null)
            {
                Log.Warning("Trackball cannot work, specify Transform Target on Camera Constraint");
            }
            else
            {
                Transform camTransform = target.transform;
                currentYDegree = 0;
                currentXDegree = 0;

                //try to find Y offset if exist
                Vector3 V3Cam = camTransform.position - currentCameraConstraints.targetTransform.position;
                Vector3 V3Intersection;
                if(LinePlaneIntersection(out V3Intersection, camTransform.position, camTransform.forward,
                       V3Cam, currentCameraConstraints.targetTransform.position))
                {
                    currentCameraConstraints.yOffset = V3Intersection.y - currentCameraConstraints.targetTransform.position.y;
                }

                UpdateInvertedCamera();
            }
        }
    }

    private static Vector3 SetVectorLength(Vector3 vector, float size)
    {
        //normalize the vector
        Vector3 vectorNormalized = Vector3.Normalize(vector);
        //scale the vector
        return vectorNormalized *= size;
    }

    /// <summary>
    /// give the intersection between camera forward and the plane
    /// </summary>
    /// <param name="intersection"> point of intersection</param>
    /// <param name="linePoint"> camera position </param>
    /// <param name="lineVec"> camera forward </param>
    /// <param name="planeNormal"> vector between camera position and target position</param>
    /// <param name="planePoint"> target position</param>
    /// <returns> if intersection point if finded</returns>
    private static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineVec, Vector3 planeNormal, Vector3 planePoint)
    {
        intersection = Vector3.zero;

        //calculate the distance between the linePoint and the intersection point
        float lenght;
        float dotNumerator = Vector3.Dot((planePoint - linePoint), planeNormal);
        float dotDenominator = Vector3.Dot(lineVec, planeNormal);

        //line and plane are not parallel
        if(dotDenominator!=0)
        {
            lenght = dotNumerator / dotDenominator;
            Vector3 vector = SetVectorLength(lineVec, lenght);
            //get the coordinates of the line-plane intersection point
            intersection = linePoint + vector;
            return true;
        }

        return false;
    }

    protected virtual bool WillHandleMusic() {
        return true;
    }

    /// <summary>
    /// Starts the mini-game music when activate is false, restores the scene music when it is true.
    /// </summary>
    protected virtual void HandleMusic(bool activate)
    {
        if(!activate)
        {
            GameObject music = null;
            if(config != null)
                music = config.music;
            // Setup music for minigame
            if(music != null && WillHandleMusic())
            {
                AudioSourceSpecifier[] AS = UnityEngine.Object.FindObjectsOfType<AudioSourceSpecifier>();
                for(int i = 0; i < AS.Length; i++)
                {
                    if(AS[i].category == AudioSourceCategory.Music)
                    {
                        MusicDeactivated.Add(AS[i].gameObject);
                        AS[i].gameObject.SetActive(false);
                    }
                }

                if(music)
                {
                    musicInstance = (GameObject)Instantiate(music);
                    if(musicInstance != null)
                    {
                        musicInstance.transform.parent = gameObject.transform;
                    }
                }
            }
        }
        else
        {
            // Destroy Music after mini-game
            if(musicInstance != null)
            {
                if(MusicDeactivated != null)
                {
                    for(int i = 0; i < MusicDeactivated.Count; ++i)
                    {
                        if(MusicDeactivated[i] != null)
                        {
                            MusicDeactivated[i].SetActive(true);
                        }

                    }
                    MusicDeactivated.Clear();
                }
                if(musicInstance)
                {
                    Destroy(musicInstance);
                }
            }
        }
    }

    /// <summary>
    /// Use it in manager state to clear action list variables
    /// !!should be in AC Code
    /// </summary>
    protected void ResetReferences()
    {

        if(GameObject.FindWithTag(Tags.persistentEngine) && GameObject.FindWithTag(Tags.persistentEngine).GetComponent<StateHandler>())
        {
            var state = GameObject.FindWithTag(Tags.persistentEngine).GetComponent<StateHandler>();
            state.ResetReferences();
        }
    }

    #endregion public methods

    #region private methods

    void DeactivateAll()
    {
        List<Transform> GOToCheck = new List<Transform>();
        foreach(Transform tOut in FindObjectsOfType<Transform>())
        {
            if(tOut.parent == null && !tagsCompare.Contains(tOut.tag))
            {
                GOToCheck.Add(tOut);
            }
        }
        for(int i = 0; i < GOToCheck.Count; ++i)
        {
            RecursiveDeactivate(GOToCheck[i]);
        }
    }

    /// <summary>
    /// Go Recursive to deactivate GameObject and her childs if the GameObject
    /// has the right tag
    /// </summary>
    /// <param name="t">GameObject who will be deactivated</param>
    /// <returns></returns>
    bool RecursiveDeactivate(Transform t)
    {
        var childCount = 0;
        bool bCanDeactive = true;
        while(childCount < t.childCount)
        {
            Transform tC = t.GetChild(childCount);
            if(tC.gameObject.activeSelf)
            {
                if(!tagsCompare.Contains(tC.tag) && RecursiveDeactivate(tC) && bCanDeactive)
                {
                }
                else
                {
                    bCanDeactive = false;
                }
            }

            ++childCount;
        }

        if(bCanDeactive && t.gameObject.activeSelf)
        {
            var g = t.gameObject;
            g.SetActive(false);
            GODeactived.Add(t);
        }

        return bCanDeactive;
    }

    /// <summary>
    /// Go recursive to reactivate GameObject and her childs if the GameObject
    /// is in GODeactived list
    /// </summary>
    /// <param name="GO">GameObject to reactivate</param>
    protected void ReactivateChilds(Transform GO)
    {
        for(int i = 0; i < GO.childCount; ++i)
        {
            Transform cGO = GO.GetChild(i);
            if(GODeactived.Contains(cGO))
            {
                cGO.gameObject.SetActive(true);
                GODeactived.Remove(cGO);
            }
            ReactivateChilds(cGO);
        }
    }

    protected bool CanDeactivate(Transform GO)
    {
        for(int i = 0; i < GO.childCount; ++i)
        {
            if(!CanDeactivate(GO.GetChild(i)))
            {
                return false;
            }
        }

        if(tagsCompare.Contains(GO.tag))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Add tags to the tagsList for compare
    /// </summary>
    protected virtual void FillTagsList()
    {
        tagsCompare.Add(Tags.doNotDeactivate);
        tagsCompare.Add(Tags.gameEngine);
        tagsCompare.Add(Tags.mainCamera);
        tagsCompare.Add(Tags.persistentEngine);
    }

    /// <summary>
    /// Use bFill to know if you want to replace the
    /// tag of the objects in the list or set the tag
    /// of the objects in the list.
    /// (true to replace, false to set)
    /// </summary>
    /// <param name="bFill"></param>
    protected virtual void FillTagObjects(bool bFill)
    {
        if(bFill)
        {
            previousTagsOfObjects.Clear();
        }
        if(ObjectToOberserve)
        {
        for(int i = 0; i < ObjectToOberserve.stayVisibleObjects.Count; ++i)
        {
            if(ObjectToOberserve.stayVisibleObjects[i] == null)
            {
                previousTagsOfObjects.Add(null);
            }
            else
            {
                GameObject GORef = ObjectToOberserve.stayVisibleObjects[i].gameObject;
                if(bFill)
                {
                    previousTagsOfObjects.Add(GORef.tag);
                    GORef.tag = Tags.doNotDeactivate;
                }
                else
                {
                    GORef.tag = previousTagsOfObjects[i];
                }
            }
        }
        }

        if(!bFill)
        {
            for(int i = 0; i < GODeactived.Count; ++i)
            {
                if(GODeactived[i])
                {
                    GODeactived[i].gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Set the camera contraint who will determine the angles you can go to
    /// </summary>
    /// <param name="newConstraint">the camera constraints we want</param>
    public void SetCameraConstraint(ObservationCameraParameter newConstraint)
    {
        if(newConstraint == null)
        {
            trackballEnabled = false;
            currentCameraConstraints = null;
            return;
        }

        currentCameraConstraints = newConstraint;

        trackballEnabled = currentCameraConstraints.targetTransform != null || currentCameraConstraints.useNormalTrackball;
        trackballInverted = !currentCameraConstraints.useNormalTrackball;
        mRotationPower = newConstraint.rotationPower;

        if(trackballEnabled && !trackballInverted)
        {
            trackballTransform = newConstraint.targetTransform;
        }
        else if(trackballEnabled && !mStartPositions.ContainsKey(newConstraint))
        {
            mStartPositions.Add(newConstraint, newConstraint.transform.position - newConstraint.targetTransform.position);
        }
    }

    [SerializeField]
    private float mRotationPower = 180f;

    Vector2 GetInputPosition()
    {
        if(StateHandler.instance.SettingsManager.inputMethod != InputMethod.KeyboardOrController)
        {
            return PlayerInput.instance.GetMousePosition();
        }
        else
        {
            Vector2 pos = PlayerInput.instance.GetLeftStickPosition();
            if(ABCOptions.Get().abcOptions.invertX)
                pos.x *= -1;
            if(ABCOptions.Get().abcOptions.invertY)
                pos.y *= -1;
            return pos;
        }

    }

    public void ClearLastMousePosition()
    {
        lastMousePosition = GetInputPosition();
    }

    private void UpdateRotation()
    {
        if(bTrackball)
        {
            //Since we record the change of mouse position, that define the direction of rotation
            float deltaX = GetInputPosition( ).x - lastMousePosition.x;
            float deltaY = GetInputPosition( ).y - lastMousePosition.y;
            if(trackballInverted)
                ApplyInvertedRotation(deltaX, deltaY);
            else
                ApplyNormalRotation(deltaX, deltaY);


        }
        if(trackballInverted)
            UpdateInvertedCamera();
    }

    private void ApplyInvertedRotation(float deltaX, float deltaY)
    {
        if(Mathf.Abs(deltaX) > 0)
        {
            float percentProgress = deltaX / Camera.main.pixelWidth;
            currentYDegree += percentProgress * mRotationPower;

            //Not repeat
            if(currentCameraConstraints.degreeRangeX < 360)
                currentYDegree = Mathf.Clamp(currentYDegree, currentCameraConstraints.degreeStartX, currentCameraConstraints.degreeStartX + currentCameraConstraints.degreeRangeX);

            //Repeat
            else
                currentYDegree = Mathf.Repeat(currentYDegree, 360f);
        }
        if(Mathf.Abs(deltaY)>0)
        {
            float percentProgress = deltaY / Camera.main.pixelHeight;
            currentXDegree -= percentProgress * mRotationPower;
            currentXDegree = Mathf.Clamp(currentXDegree, currentCameraConstraints.degreeStartY, currentCameraConstraints.degreeStartY + currentCameraConstraints.degreeRangeY);
        }
    }

    private void ApplyNormalRotation(float dx, float dy)
    {
        if(Math.Abs(dx)+Math.Abs(dy) < 1)
        {
            return;
        }
        Vector2 mousePos = GetInputPosition();
        Vector2 rotation = mousePos - lastMousePosition;
        if(rotation.magnitude >= 1)
        {
            if((StateHandler.instance.SettingsManager.inputMethod != InputMethod.KeyboardOrController && Input.GetMouseButton(0)) || StateHandler.instance.SettingsManager.inputMethod == InputMethod.KeyboardOrController)
            {
                var qTotal = Quaternion.identity;
                Vector3 axis = mainCameraTrans.up;
                Vector3 defaultRight = Vector3.Cross(axis, mainCameraTrans.forward);
                //rotate on axis
                if(rotation.x != 0)
                {
                    qTotal = Quaternion.AngleAxis(-rotation.x / Camera.main.pixelWidth * mRotationPower, axis);
                }

                //rotate on defaultRight
                if(rotation.y != 0)
                {
                    qTotal *= Quaternion.AngleAxis(rotation.y / Camera.main.pixelHeight * mRotationPower, defaultRight);
                }

                trackballTransform.localRotation = qTotal * trackballTransform.localRotation;
            }

        }
        lastMousePosition = mousePos;
    }

    private void UpdateInvertedCamera()
    {
        if(currentCameraConstraints.targetTransform == null)
        {
            return;
        }

        if(KickStarter.mainCamera.isSmoothChanging)
        {
            return;
        }

        Transform target = currentCameraConstraints.targetTransform;
        _Camera cam = KickStarter.mainCamera.attachedCamera;


        //if we use the normal trackball then mStartPos and mTarget will have the same values
        Vector3 startPosInverted = mStartPositions[currentCameraConstraints];

        Vector3 axisY = Vector3.up;
        Quaternion rotationY = Quaternion.AngleAxis(currentYDegree, axisY);
        startPosInverted = rotationY * startPosInverted;

        Vector3 axisX = Vector3.Cross(startPosInverted, axisY);
        Quaternion rotationX = Quaternion.AngleAxis(currentXDegree, axisX);
        startPosInverted = rotationX * startPosInverted;
        startPosInverted.y += currentCameraConstraints.yOffset;


        cam.transform.position = target.position + startPosInverted;
        cam.transform.LookAt(target.position + new Vector3(0, currentCameraConstraints.yOffset));
    }

    private void UpdateTrackball()
    {
        Vector3 vTrackball = GetInputPosition();
        CutsceneUI cutsceneUI = Singleton<UIManager>.Instance.GetMenu<CutsceneUI>(UIGameDesc.Menu.CUTSCENE.Val());
        bool bCanRotate = MainHUD.IsTopUI
            || HUDManager.IsTopUI(UIGameDesc.Menu.ITEM_VIEW)
            || HUDManager.IsTopUI(UIGameDesc.Menu.GAMEMODE_TITLE)
            || HUDManager.IsTopUI(UIGameDesc.Menu.CUTSCENE) && cutsceneUI != null && !cutsceneUI.visible;

        if(trackballEnabled && !KickStarter.mainCamera.isSmoothChanging)
        {
            //check if we can drag the object (to change the trackball mode to true)
            if((bCanRotate && 
                !MainHUD.instance.IsInventoryManipulating() ||
                StateHandler.PadInput))
            {
                if(!bTrackball && !ActionListManager.instance.IsGameplayBlocked()) {
                    if((StateHandler.instance.SettingsManager.inputMethod != InputMethod.KeyboardOrController && Input.GetMouseButtonDown(0))
                        || StateHandler.instance.SettingsManager.inputMethod == InputMethod.KeyboardOrController)
                    {
                        lastMousePosition = vTrackball;
                        bTrackball = true;
                    }
                }


                if(StateHandler.instance.SettingsManager.inputMethod != InputMethod.KeyboardOrController && Input.GetMouseButtonUp(0))
                {
                    bTrackball = false;
                }

                UpdateRotation();
            }
        }
        lastMousePosition = vTrackball;
    }

    protected virtual void OnListPlayed(AC.ActionList list, OP op)
    {
        if(op == OP.END)
        {
            AC.Action act = list.actions [list.actions.Count - 1];

            if((act is ActionCameraObs) && list.assetFile != null)
            {
                list.assetFile.actions.RemoveAt ( list.actions.Count -1 );
            }
        }
    }

    private void OnActionPlayed(AC.Action action, OP op)
    {
        //Execute camera actions for this game mode
        //DelayMovingCamera is used in ACCameraCreator to override ActionCamera or ActionRotatingCamera
        //To keep the last rotation values of the camera it's not used here
        if(op == OP.START)
        {
            if(trackballEnabled)
            {
                lastXDegree = currentXDegree;
                lastYDegree = currentYDegree;
            }
            bTrackball = false;
        }

        //When action is over
        if(op == OP.END)
        {
            bool actionIsACamera = false;
            _Camera targetCamera = null;

            //Try if this action is a "ActionCamera" or a "ActionRotateCameraAround" in order to try to get the camera constraint component
            ActionCamera actionCam = action as ActionCamera;
            if(action is ActionCamera)
            {
                actionIsACamera = true;
                targetCamera = actionCam.linkedCamera;
            }
            if(action is ActionRotateCameraAround)
            {
                actionIsACamera = true;
                targetCamera = (action as ActionRotateCameraAround).camera_obj;
            }

            //Try to find the camera constraints
            if(actionIsACamera)
            {
                //Only if active cam is specified
                ObservationCameraParameter cameraConstraint = null;
                if(actionCam != null && actionCam.returnToLast)
                {
                    cameraConstraint = KickStarter.mainCamera.lastNavCamera.GetComponent<ObservationCameraParameter>();
                }
                else if(targetCamera != null)
                {
                    cameraConstraint = targetCamera.GetComponent<ObservationCameraParameter>();
                }

                //Set specified camera constraints
                if(cameraConstraint != null)
                {
                    SetCameraConstraint(cameraConstraint);
                    currentXDegree = lastXDegree;
                    currentYDegree = lastYDegree;
                }
                else
                {
                    trackballEnabled = false;
                }

                //stop any mouse interaction
                bTrackball = false;
            }
        }
    }

    #endregion private methods
}
#pragma warning restore 1591
