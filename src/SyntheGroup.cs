/*
 * Runs a sequence in which every Synthe element gathered from the dependency objects must be
 * revealed, optionally against a timer, while a blur effect on the main camera is fed the
 * elements' screen positions. A static registry holds all groups, and ActiveGroup enables only the
 * chosen group and disables the others. The state property moves through IDLE, INTRO, INTERACTION,
 * CLOSURE and COMPLETED. Each change resets the timer, starts the matching action list and calls
 * an enter handler. Update polls a per-state handler that is skipped while a started action list
 * is still running. Automatic help reveals the remaining elements one at a time after a delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Galnovo;
using SOLMEREN;
using AC;

[System.Serializable]
public class SyntheGroup : AutoHelp
{
    #region inner types

    public enum STATE
    {
        IDLE,
        INTRO,
        INTERACTION,
        CLOSURE,
        COMPLETED,
    }

    #endregion

    /// <summary>
    /// Used only as the default delay, in seconds, between reveals during automatic help.
    /// </summary>
    private const float COMPLETION_END_DELAY = 2f;

    public GameObject				    m_anchor		=	null;

    /// <summary>
    /// Built in Awake. It is reset on every state change, started only by InitTimer, and calls
    /// OnTimeOut when it runs out.
    /// </summary>
    private TimeOut m_sequenceTimeOut = null;
    /// <summary>
    /// Read once in Awake to build the timer, so later changes only alter the popup range set in
    /// InitTimer.
    /// </summary>
    public float m_seqTimeConstraint = 60f; // in seconds

    STATE							m_state			=	STATE.IDLE;
	float							m_stateDuration	=	0f;

	/// <summary>
	/// Feeds only isFatalFailure, which stops OnEnable from sending a failed once-only group back
	/// to IDLE.
	/// </summary>
	public bool						m_once			=	false;
	/// <summary>
	/// Set by UpdateTimedProperty when any element has an NPC on itself or on an ancestor.
	/// </summary>
	bool							m_timed			=	false;
	/// <summary>
	/// Set once every element has been revealed. It is cleared by ResetProgression, OnButtonBack
	/// and a hard timeout.
	/// </summary>
	bool							m_success		=	false;


	/// <summary>
	/// Root objects that are searched recursively for Synthe elements. Entries with none are
	/// removed by RetrieveDependencies.
	/// </summary>
	public List<GameObject>			m_dependencies = new List<GameObject>();

	public ActionListAsset          m_actionsOnStart            =	null;
	public ActionListAsset          m_actionsOnCompletion       =	null;
	public ActionListAsset          m_actionsOnFatalFailure     =	null;
	public ActionListAsset          m_actionsOnFailure          =   null;
    public ActionListAsset          m_actionsOnExit             =   null;
    public ActionListAsset          m_actionsOnMiniFail         =   null;

	/// <summary>
	/// While this is non-null the group counts as busy, and state handlers pause. It is cleared
	/// when the matching list ends or when the group is disabled.
	/// </summary>
	private ActionListAsset         m_currentActionsList		=	null;

	/// <summary>
	/// Its owner is set in Awake, and its value is what GetfromInstanceID matches against.
	/// </summary>
	SharedConstantId				m_constandID = new SharedConstantId();
    
    bool							m_autoHelpEnabled		=	false;


	List<Synthe>						m_synthes				=	new List<Synthe>();
	/// <summary>
	/// Revealed elements in the order they were revealed, with no duplicates, so its last entry is
	/// the most recent reveal.
	/// </summary>
	List<Synthe>						m_progression			=	new List<Synthe>();
	AutoHelpDatas					    m_autoHelp				=	new AutoHelpDatas();
    
	private static LocalInstances<SyntheGroup> m_instances = new LocalInstances<SyntheGroup>();
	public static ReadOnlyCollection<SyntheGroup> instances { get { return m_instances.List; } }
	/// <summary>
	/// Linear search by the ConstantID component value rather than the Unity instance ID. It
	/// returns the first match or null, and a group without that component reports 0.
	/// </summary>
	public static SyntheGroup GetfromInstanceID(int instanceID)
	{
		if (instances != null)
		{
			foreach (SyntheGroup ins in instances)
			{
				if ((int)ins.m_constandID == instanceID)
					return ins;
			}
		}

		return null;
	}

    private static SyntheGroup m_activeGroup = null;
    public static SyntheGroup ActiveGroup
    {
        set
        {
            // Only acts on a change. Each group's GameObject is switched on or off, which fires
            // its OnEnable or OnDisable, and setting null disables every registered group.
            if (m_activeGroup != value)
            {
                m_activeGroup = value;

                for (int i = 0, c = m_instances.List.Count; i < c; ++i)
                {
                    var group = m_instances.List[i];
                    bool activate = group == value;

                    group.enabled = activate;
                    group.gameObject.SetActive(activate);
                }
            }
        }
        get { return m_activeGroup; }
    }

    /// <summary>
    /// Tests the segment against each element's collider bounds and keeps the hit whose distance t
    /// is below the incoming tmin. It returns true whenever synthe is non-null, including one
    /// passed in by the caller.
    /// </summary>
    private bool TestHit(Vector3 rayOrigin, Vector3 rayEnd, ref float tmin, ref Synthe synthe)
	{
        int c = m_synthes.Count;
        float t = float.MaxValue;
        Vector3 nrm = Vector3.zero;
        
        for (int i = 0; i < c; ++i)
        {
            var collider = m_synthes[i].gameObject.GetComponent<Collider>();
            
            var boxCollider = collider as BoxCollider;
            if (CollisionUtils.Raycast(rayOrigin, rayEnd, boxCollider.bounds, out t, out nrm))
            {
                if (tmin > t)
                {
                    tmin = t;
                    synthe = m_synthes[i];
                }
            }
        }
		
		return synthe != null;

    }

	/// <summary>
	/// Casts a 1000-unit ray from the mouse through the main camera, but only when the active group
	/// is interactive and not busy, and sends the nearest hit element OnMouseDown.
	/// </summary>
	public static void TestHit()
	{
        if (m_activeGroup == null)
            return;

        if (!m_activeGroup.canProcessHits)
            return;

        // Test some hits
        Ray mouseRay = Camera.main.ScreenPointToRay(AC.PlayerInput.instance.GetMousePosition());
        Vector3 rayEnd = mouseRay.origin + mouseRay.direction * 1000;
		float tmin = float.MaxValue;
		Synthe controller = null;
        

        
        m_activeGroup.TestHit(mouseRay.origin, rayEnd, ref tmin, ref controller);
        
        if (controller != null)
		{
			controller.OnMouseDown();
        }
    }

    #region interface

    /// <summary>
    /// Runs after m_state has changed. If a started list is still running it returns false, and the
    /// new state's list is never started. INTRO picks the start list, COMPLETED picks the
    /// completion or exit list by m_success, and other states clear the current list. A successful
    /// completion also shows the ending title on the HUD.
    /// </summary>
    private bool RunActionList()
    {
        if (IsActionListRunning())
        {
            return false;
        }

		// Select the action list depending on the game state
		switch (m_state)
		{
			case STATE.INTRO:
				m_currentActionsList = m_actionsOnStart;
				break;

            case STATE.COMPLETED:
                m_currentActionsList = m_success ? m_actionsOnCompletion : m_actionsOnExit;
                break;

			default:
				m_currentActionsList = null;
				break;
        }

        if (m_state == SyntheGroup.STATE.COMPLETED && m_success)
        {
            var gameModeMenu = UIManager.Instance.GetMenu<GameModeTitleHUD>(UIGameDesc.Menu.GAMEMODE_TITLE.Val());
            gameModeMenu.ShowEnding("state_synthe_title", m_success, null);
        }

		// Run the corresponding actions
		if (m_currentActionsList != null)
		{
			AdvGame.RunActionListAsset(m_currentActionsList);
        }

        return true;
    }

	public STATE state
    {
        get
        {
            return m_state;
        }

		set
		{
			if( m_state != value )
			{
                m_state = value;
				m_stateDuration = 0f;
				// This stops the timer as well as zeroing it. Only InitTimer, on entering
				// INTERACTION, starts it again.
				m_sequenceTimeOut.Reset();

				if(Singleton<ABCGameConfigurator>.Instance.SyntheTimed)
				{
					PopupSyntheTimer.Show(false);
				}

				// The action list is picked before the enter handler runs, so handlers such as
				// OnEnterState_COMPLETED already see the group as busy.
				RunActionList();
				
				switch( value )
				{
					case STATE.IDLE:
						OnEnterState_IDLE();
						break;

					case STATE.INTRO:
						OnEnterState_INTRO();
						break;

					case STATE.INTERACTION:
						OnEnterState_INTERACTION();
						break;

					case STATE.CLOSURE:
						OnEnterState_CLOSURE();
						break;

					case STATE.COMPLETED:
						OnEnterState_COMPLETED();
						break;
				}

                Debug.Log(string.Format("<color=green>synthe grp <color=white>{0}</color> entered state <color=white>{1}</color></color>", name, state.ToString()));
            }
		}
    }

    private syntheBlur m_syntheBlur = null;
    private Rect previousCameraRect = new Rect(0f, 0f, 0f, 0f);

    private void Update()
    {
        if (state == STATE.INTERACTION)
        {
            // Blur parameters are pushed every interactive frame. Screen positions are
            // re-projected only when the camera's pixel rect changes, and otherwise the cheaper
            // unprojected update runs.
            setParams();

            var camera = Camera.main;
            if (camera.pixelRect.x != previousCameraRect.x || camera.pixelRect.y != previousCameraRect.y || camera.pixelRect.width != previousCameraRect.width || camera.pixelRect.height != previousCameraRect.height)
            {
                previousCameraRect = camera.pixelRect;
                setSynthePosInBlurShader(true);
            }
            setSynthePosInBlurShader(false);
        }

        // State duration keeps growing while the group is busy.
        m_stateDuration += Time.deltaTime;

		// While a started action list runs, no state handler executes. For example, INTRO only
		// advances once the start list has ended.
		if(IsBusy())
		{
			return;
		}

		switch( state )
		{
			case STATE.IDLE:
				UpdateState_IDLE();
				break;

			case STATE.INTRO:
				UpdateState_INTRO();
				break;

			case STATE.INTERACTION:
				UpdateState_INTERACTION();
				break;

			case STATE.CLOSURE:
				UpdateState_CLOSURE();
				break;

			case STATE.COMPLETED:
				UpdateState_COMPLETED();
				break;
		}
    }

	public int constantID
	{
		get { return (int)m_constandID; }
	}

	public bool isCompleted
    {
        get { return m_state == STATE.COMPLETED; }
	}

	public bool isInteractive
	{
		get { return m_state == STATE.INTERACTION; }
	}

    public int progression
    {
		get { return m_progression.Count; }
	}
	
	public int nbElements
    {
		get { return m_synthes.Count; }
	}

	public bool success
	{
		// Meaningful only after INTERACTION, since the enum order puts CLOSURE and COMPLETED above
		// it.
		get { return m_state > STATE.INTERACTION && m_success == true; }
    }

    public bool failed
    {
        get { return m_state > STATE.INTERACTION && m_success == false; }
    }

    public bool isFatalFailure
    {
        // A failure counts as fatal only for a once-only group.
        get { return m_state > STATE.INTERACTION && failed && m_once; }
    }

	public bool isAutoHelp
	{
		get { return m_autoHelp.active; }
	}

	public bool canProcessHits
	{
		get { return isInteractive && !IsBusy(); }
	}

	public bool isTimed
	{
		// Automatic help suspends the timer even for NPC-related groups.
		get { return m_timed && !isAutoHelp; }
	}
    #endregion
    
    #region private

    /// <summary>
    /// Tracks only the list this group started or the mini-fail list, not action lists run
    /// elsewhere.
    /// </summary>
    bool IsActionListRunning()
    {
        return m_currentActionsList != null;
    }

    bool IsBusy()
    {
        return IsActionListRunning();
    }

    void ResignActive()
    {
        // Clearing ActiveGroup disables every registered group, this one included.
        if (ActiveGroup == this)
        {
            ActiveGroup = null;
        }

        ResignSelf(false);
    }

    /// <summary>
    /// Depth-first collection over obj and all its descendants. Only MonoBehaviour components are
    /// checked against T, and a null list is replaced with a new one before a null obj returns
    /// early.
    /// </summary>
    static void GetComponents<T>(GameObject obj, ref List<T> result)
        where T : Component
    {
        if (result == null)
        {
            result = new List<T>();
        }

        if (obj == null)
            return;



        var components = obj.GetComponents<MonoBehaviour>();
        foreach (var comp in components)
        {
            if (comp is T)
                result.Add(comp as T);
        }

        for (int i = 0, c = obj.transform.childCount; i < c; ++i)
        {
            var child = obj.transform.GetChild(i).gameObject;
            SyntheGroup.GetComponents<T>(child, ref result);
        }
    }

	void RetrieveDependencies()
    {
        m_synthes.Clear();

        int i = 0;
        // The index only advances when a dependency is kept, because RemoveAt shifts the next
        // entry into slot i.
        while (i < m_dependencies.Count)
        {
			List<Synthe> synthes = new List<Synthe>();
			GameObject go = m_dependencies[i];
			GetComponents(go, ref synthes);
			int count = (synthes != null) ? synthes.Count : 0;

            if (count > 0)
            {
                for (int j = 0; j < count; ++j)
                {
					Synthe synthe = synthes[j];
					m_synthes.Add(synthe);
					// Each element reports back through OnClick and starts with its tooltip
					// hidden.
					synthe.listener = OnClick;
					synthe.Show(false);
				}

                ++i;
            }
            else
            {
                m_dependencies.RemoveAt(i);
            }
        }
	}

	void ActivateSyntheElements(bool activate)
    {
		for (int i = 0; i < m_synthes.Count; ++i)
		{
			var s = m_synthes[i];
			s.Activate(activate);
			s.Show(false);
		}
	}

    public void ShowSyntheElements(bool show)
    {
        for (int i = 0; i < m_synthes.Count; ++i)
        {
            var s = m_synthes[i];
            // Inactive elements are skipped, and an element whose tooltip was never created stays
            // silent.
            if (s.isActiveAndEnabled)
            {
                s.ShowTooltip(show);
            }
        }
    }

    void UpdateTimedProperty()
	{
		m_timed = false;

		for (int i = 0; i < m_synthes.Count; ++i)
		{
			if (m_synthes[i].IsNPCRelated())
			{
				m_timed = true;
				break;
			}
		}
	}

    void InitTimer()
    {
        // Untimed groups and groups under automatic help never start the timer.
        if (!isTimed)
            return;
        
        // The popup only appears when the configurator enables timed synthe, but the countdown
        // starts either way.
        if (Singleton<ABCGameConfigurator>.Instance.SyntheTimed)
        {
            PopupSyntheTimer.Show(true);
            PopupSyntheTimer.Setup(0f, m_seqTimeConstraint);
        }

        m_sequenceTimeOut.Start();
    }

    private void UpdateDependencies()
    {
        RetrieveDependencies();
		UpdateTimedProperty();
    }
    
    void UpdateProgression(Synthe synthe)
    {
		// Reveals are ignored outside INTERACTION, and an element already revealed is ignored too.
		if (!isInteractive)
			return;
        
        if ((synthe != null) && (!m_progression.Contains(synthe)))
        {
            m_progression.Add(synthe);
            synthe.Show(true);         

            // For example, with 3 elements the third distinct reveal makes the count 3, which is
            // not below 3, so m_success is set.
            if (m_progression.Count >= m_synthes.Count)
            {
                m_success = true;
            }
        }
    }

    void ResetProgression()
    {
        m_success = false;

        m_progression.Clear();

		for (int i = 0; i < m_synthes.Count; ++i)
		{
			m_synthes[i].Show(false);
		}
    }

    void OnEnterState_IDLE()
    {
        ResetProgression();
    }

    void OnEnterState_INTRO()
    {
		
	}

    void OnEnterState_INTERACTION()
	{
        // texture + particle system init
        SyntheState state = (SOLMEREN.GameMode.gameState as SyntheState);
        // The blur component is added through the current game state first, so that it can then be
        // fetched from the main camera.
        state.AddSyntheBlurComponent(true);

		MainCamera camera = KickStarter.mainCamera;
		m_syntheBlur = camera != null ? camera.GetComponent<syntheBlur>() : null;

        if (m_autoHelpEnabled)
        {
            m_syntheBlur.aideAutoEnabled = true;
        }

        // The first upload projects every element to screen space, and Update handles later
        // changes.
        setSynthePosInBlurShader(true);

		InitTimer();
	}

    void OnEnterState_CLOSURE()
	{
	}

    void OnEnterState_COMPLETED()
	{
        var game = Singleton<GameManager>.Instance.GameMode.CurrentState as SOLMEREN.GameState;
        // isAutoHelp is read before m_autoHelp.active is cleared at the end. So runs finished with
        // help resign here and are not recorded as completed in the profile.
        game.ExitInProgress = true;

		if (isAutoHelp)
		{
			ResignSelf(true);
		}

		ActivateSyntheElements(false);

		if (m_success && !isAutoHelp && Profils.current != null)
        {
			Profils.current.datas.SetSyntheCompleted(this);
		}

        m_autoHelp.active = false;
    }

    private void UpdateState_IDLE()
    {

    }

    private void UpdateState_INTRO()
    {		
		// Runs on the first frame that is not busy, so the move to INTERACTION waits for the start
		// action list to end.
		state = STATE.INTERACTION;        		
    }

    public bool IsLastSyntheDisplayed()
    {
        if (m_progression.Count >= m_synthes.Count && m_progression.Count > 0)
        {
            Synthe lastSynthe = m_progression[m_progression.Count - 1];
            SceneTooltip sceneTooltip = lastSynthe.tooltip;
            // The last element counts as displayed once its tooltip is missing, has no fade, or
            // has finished fading.
            if (sceneTooltip == null || sceneTooltip.alphaFade == null || sceneTooltip.alphaFade.finished)
            {
                return true;
            }
        }
        return false;
    }

    private void UpdateState_INTERACTION()
	{
        // After success, input is no longer processed, and CLOSURE starts only once the final
        // tooltip fade is done.
        if (m_success)
        {
            if (IsLastSyntheDisplayed())
            {
                state = STATE.CLOSURE;
            }

            return;
        }

        if (isTimed && !isAutoHelp)
        {
            if (Singleton<ABCGameConfigurator>.Instance.SyntheTimed)
            {

                // The popup shows the remaining time clamped at zero. For example, a duration of
                // 60 with time at 45 shows 15.
                PopupSyntheTimer.cur = m_sequenceTimeOut.duration >= m_sequenceTimeOut.time ? m_sequenceTimeOut.duration - m_sequenceTimeOut.time : 0f;
            }
            m_sequenceTimeOut.Update();
        }
        else if (isAutoHelp && m_autoHelp.UpdateCurPopDelay() == AutoHelpDatas.POP_DELAY.REACHED)
        {
            // Each time the delay is reached, the first queued element is revealed as if it had
            // been clicked.
            if (m_autoHelp.popList.Count > 0)
            {
                Synthe synthe = m_autoHelp.popList[0];
                m_autoHelp.popList.RemoveAt(0);
                OnClick(synthe);
            }
        }

    }


    private void UpdateState_CLOSURE()
    {
        // CLOSURE ends only when the blur reports that it has finished and zoomed back out.
        if (m_syntheBlur != null && m_syntheBlur.IsFinishedAndDezoomed())
        {
            state = STATE.COMPLETED;
        }
    }

    private void UpdateState_COMPLETED()
    {

    }

    void OnClick(Synthe synthe)
    {
        UpdateProgression(synthe);
    }

    public void OnButtonBack()
    {
		m_success = false;
        // Forces a failed completion, which runs the exit action list instead of the completion
        // list.
        state = STATE.COMPLETED;
    }
    
    void OnTimeOut()
	{
		// When the configurator enables timed synthe, a timeout ends the sequence as a failure.
		if(Singleton<ABCGameConfigurator>.Instance.SyntheTimed)
		{
			m_success = false;
			state = STATE.COMPLETED;
		}
		else
		{
			// Otherwise the mini-fail list runs when nothing else is running. Storing it pauses
			// the state handlers until it ends, and the timer restarts for another full period.
			if(IsActionListRunning() == false)
			{
				if(m_actionsOnMiniFail != null)
				{
					AdvGame.RunActionListAsset(m_actionsOnMiniFail);
				}

				m_currentActionsList = m_actionsOnMiniFail;
			}

			m_sequenceTimeOut.Restart();
		}
    }
    
    public override void StartAutomaticHelp()
    {
		// Help is refused and resigned at once unless this group is active and not yet completed.
		if (isCompleted || ActiveGroup != this)
		{
            ResignSelf(false);
			return;
		}

        m_autoHelpEnabled = true;
        // Elements are collected again before the elements not yet revealed are queued for help.
        UpdateDependencies();
		m_autoHelp.Init(m_synthes, m_progression);

		if (m_syntheBlur != null)
			m_syntheBlur.aideAutoEnabled = true;

	}
    
    public override void ResignAutomaticHelp()
    {
        // Resigning help also gives up the active group, which disables every group.
        ResignActive();
        m_autoHelpEnabled = false;

		if (m_syntheBlur != null)
			m_syntheBlur.aideAutoEnabled = false;
    }

    /// <summary>
    /// Holds the queue of elements that help will reveal, and a countdown between reveals.
    /// </summary>
    class AutoHelpDatas
    {
        public bool active = false;
        public float curDelay = 0f;

        public enum POP_DELAY
        {
            NOT_REACHED,
            REACHED
        }

        public void Init(List<Synthe> synthes, List<Synthe> progression)
        {
            popList.Clear();
            foreach (var syn in synthes)
                if (!progression.Contains(syn))
                {
                    popList.Add(syn);
                }

            curDelay = popDelay;
            active = true;
        }
        
        public void Reset()
        {            
            popList.Clear();
            curDelay = popDelay;
            active = false;
        }

        public POP_DELAY UpdateCurPopDelay()
        {
            float dt = Time.deltaTime;
            if (curDelay > dt)
            {
                curDelay -= dt;
                return POP_DELAY.NOT_REACHED;
            }
            else
            {
                // The overshoot carries into the next countdown. For example, with a popDelay of
                // 2, a curDelay of 0.01 and a dt of 0.02, the result is REACHED and curDelay
                // becomes 1.99.
                curDelay = popDelay - (dt - curDelay);
                return POP_DELAY.REACHED;
            }
        }

        public List<Synthe> popList = new List<Synthe>();
        public float popDelay = COMPLETION_END_DELAY;
    }

    #endregion
    
    #region MonoBehaviour implementation
    
	protected override void Awake()
	{
        base.Awake();
		m_instances.RegisterInstance( this );

        m_constandID.owner = gameObject;

        // The timer duration is fixed here from m_seqTimeConstraint, with OnTimeOut as its
        // callback.
        m_sequenceTimeOut = new TimeOut(m_seqTimeConstraint, OnTimeOut);

        Listeners.gameplay.Add(OnGameplayEvent);

		// The field is set directly, bypassing the state setter, so no action list or enter
		// handler runs.
		m_state		=	STATE.IDLE;
	}

	void Start()
    {
		if (m_anchor != null && m_anchor != gameObject)
		{
			transform.parent = m_anchor.transform;
			transform.position = m_anchor.transform.position;
			transform.rotation = m_anchor.transform.rotation;
		}

        UpdateDependencies();

        ResetProgression();

        // Only the active group stays enabled after setup.
        this.enabled = ActiveGroup == this;
    }

    void OnEnable()
    {
        // Any enable that is not for the active group is undone at once.
        if (ActiveGroup != this)
        {
            this.enabled = false;
            return;
        }

        Debug.Log(string.Format("<color=green><color=white>Enabling</color> synthe grp <color=white>{0}</color></color>", name));

        Listeners.Add(OnActionsListOperation);

        ActivateSyntheElements(true);

        // A failed once-only group keeps its finished state. Any other group goes back to IDLE,
        // which clears its progression through the setter.
        if (!isFatalFailure)
        {
            state = STATE.IDLE;
        }
    }

    void OnDisable()
    {
        Debug.Log(string.Format("<color=green><color=white>Disabling</color> synthe grp <color=white>{0}</color></color>", name));

        Listeners.Remove(OnActionsListOperation);

        ActivateSyntheElements(false);

        m_autoHelp.Reset();

		if(Singleton<ABCGameConfigurator>.Instance.SyntheTimed)
		{
			PopupSyntheTimer.Show(false);
		}

        // Clearing the tracked list keeps the group from being stuck busy when it is enabled
        // again.
        m_currentActionsList = null;
    }

	protected override void OnDestroy()
	{
        base.OnDestroy();
        m_instances.UnregisterInstance(this);
        Listeners.gameplay.Remove(OnGameplayEvent);

        // The static field is cleared directly, so the other groups are not disabled.
        if (this == m_activeGroup)
            m_activeGroup = null;
    }

    #endregion

    #region Interaction
    public void OnActionsListOperation(ActionList actionsList, OP operation)
    {
        if (ActiveGroup != this)
            return;

        if (m_currentActionsList == null)
        {
            return;
        }

        // Only the end of the list this group started clears the busy flag.
        if ((operation == OP.END && ActionListUtility.Match(m_currentActionsList, actionsList)))
        {
            // current action list ended...
            m_currentActionsList = null;
        }
    }
    #endregion

    #region Listeners
    private void OnGameplayEvent(GAMEPLAY_EVENT evt, params object[] paramsList)
    {
        switch (evt)
        {
            case GAMEPLAY_EVENT.START_CUT_SCENE:
                {
                    
                }
                break;
            case GAMEPLAY_EVENT.END_CUT_SCENE:
                {
                   

                }
                break;
            
        }

    }
    #endregion



    /// <summary>
    /// shader's synthe pool update
    /// </summary>
    /// <param name="projectPoi">if true, synthes will be projeted on screen space, and needs increasing computation</param>
    public void setSynthePosInBlurShader(bool projectPoi)
    {
        // Shader slot i corresponds to element i of m_synthes, and the element count is sent after
        // the slots are filled.
        if (m_syntheBlur != null)
        {
            for (int i = 0; i < m_synthes.Count; i++)
            {
                m_syntheBlur.setSyntheRef(m_synthes[i], i, projectPoi);
            }
            m_syntheBlur.setNbSynthe(m_synthes.Count);
        }
    }

    /// <summary>
    /// shader parameter update
    /// </summary>    
    public void setParams()
    {
        if (m_syntheBlur != null)
        {
            // Per-element blur parameters use the same slot indices as the position upload.
            for (int i = 0; i < m_synthes.Count; i++)
            {
                m_syntheBlur.setBlurParam(m_synthes[i], i);
            }
        }
    }
}
