using System;
using System.Collections.Generic;
using System.Linq;
using Galnovo;
using UnityEngine;
using AC;
#if UNITY_IOS && !UNITY_EDITOR
using UnityEngine.iOS;
#endif


public class MainHUD : GameUI
{
	public enum HaloType
	{
		Objective,
		Brain,
		Character,
		Timeline
	}

	public const string s_Item_Highlight_Suffix = "_s";
	private const string placerHolderController = "PlaceHolder_Controller";

	public GameObject rightPanelContainer;
	public UIButton foldButton;
	public UIButton hintButton;
	public UIButton[] rightPanelButtons;
	public UIButton backButton;
	public UIButton closeButton;
	public UILabel backLabel;
	public UIButton[] inventoryButtons;

	public UIPanel hintClipPanel;
	public UIPanel hintClipPanelPad;
	public float hintEmptyOffset;
	public float hintFullOffset;

	public GameObject inventoryParent;

	public GameObject saveIndicator;

	public UITweener hintTween;

	public UISprite objectivesHalo;
	public UISprite charSheetHalo;
	public UISprite timelineHalo;
	public UISprite brainHalo;
	public UISprite foldHalo;

	public UIPlayTween tweenFold;
	public UIPlayTween tweenInventory;
	public UIPlayTween tweenRightPanel;
	public UIPlayTween tweenPanelObjectives;
	public UIPlayTween tweenPanelCharSheet;

	public GameObject bottomRightMenu;

	public GameObject PadClosedFold;
	public GameObject PadOpenedFold;

	public GameObject ArrowFold;
    public GameObject PuzzleInfos;
    public GameObject InventoryInfos;
    public GameObject ZoomInfos;

    public GameObject PuzzleInfoDrag;
    public GameObject PuzzleInfoClick;
    public UISprite PuzzleBG;
    public Transform PuzzleBGRightTargetNone;
    public Transform PuzzleBGRightTargetClick;
    public Transform PuzzleBGRightTargetDrag;

    public enum PadInfos
    {
        Puzzle = 1,
        Inventory = 2,
        Zoom = 4
    }
	private UIDragDropRoot		mDragDropRoot;
	private UIACDragDropItem[]	mItems;
	private UIACDragDropItem	mDraggedItem;
	private bool				bFoldOnEnable;
	private bool				bLockInv;
	private bool				bFolded;
	private bool				bInventory;
	private bool				bRightPanel;
	private UIPlayTween			mLastPanelTween;
	private EventDelegate		hintTweenFinished;

	public bool JustQuitPoup { get { return m_bJustQuitPopup; } }
	public bool Folded		 { get { return bFolded; } }
	public bool IsMenuActive { get { return bottomRightMenu.activeInHierarchy; } }
	public UIACDragDropItem DraggedItem { get { return mDraggedItem; } }

	private RuntimeInventory	mLocalInventory;
	private PlayerInteraction	mPlayerInteraction;
    private PlayerInput mPlayerInput;

	private int					mDraggedSlot;
	private readonly uint[]		mNonBlockingMenu;

	private Galnovo.SoundSequenceController inventorySound;
	private TweenColor			tweenColor;

	public MainHUD()
	{
		var subtitles			= UIGameDescExt.Val(UIGameDesc.Menu.SUBTITLES);
		mNonBlockingMenu		= new [] { subtitles };
	}

	public TweenColor TweenColor
	{
		get
		{
			if (tweenColor == null)
				tweenColor		= foldButton.GetComponent<TweenColor>();
			return tweenColor;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		mLocalInventory			= null;
		mPlayerInput			= null;
		mPlayerInteraction		= null;
		mDragDropRoot			= null;
		mItems					= null;
		mDraggedItem			= null;
		mDraggedSlot			= -1;
        var transformPuzzTop = transform.FindChild("PUZZ_GEN_TOP");
        if (transformPuzzTop)
            inventorySound = transformPuzzTop.GetComponent<Galnovo.SoundSequenceController>();

		if (Profils.current != null)
		{
			var datas			= Profils.current.datas;
			if (datas != null)
			{
				for (int halo = 0; halo < Enum.GetValues(typeof(HaloType)).Length; halo++)
				{
					var v		= datas.GetHaloFlag((HaloType)halo);
					SetFoldHalo((HaloType)halo, v);
				}
			}
		}

		tweenColor = foldButton.GetComponent<TweenColor>();
	}

	protected void OnDestroy()
	{
		Config<QuestLog>.Instance.activeQuests.RemoveListener(OnObjectivesUpdated);
	}

	protected void Start()
	{
		SetImmutable(foldButton, true);
		for (int i = 0; i < rightPanelButtons.Length; ++i)
			SetImmutable(rightPanelButtons[i], true);
		foreach (var button in inventoryParent.GetComponentsInChildren<UIButton>())
			SetImmutable(button, true);

		bFoldOnEnable			= false;
		bFolded					= false;
		bInventory				= false;
		bRightPanel				= false;

		Config<QuestLog>.Instance.activeQuests.AddListener(OnObjectivesUpdated);
		InitAdventureCreator();

		if (hintTweenFinished == null)
			hintTweenFinished	= new EventDelegate(OnHintTweenEnded);
		hintTween.onFinished.Add(hintTweenFinished);
	}

	private void OnHintTweenEnded()
	{
	}

	public static MainHUD instance
	{
		get
		{
			var manager			= Singleton<UIManager>.IsInstanced ? Singleton<UIManager>.Instance : null;
			return (manager != null) ? manager.GetMenu<MainHUD>(UIGameDescExt.Val(UIGameDesc.Menu.MAIN_HUD)) : null;
		}
	}

	public UIACDragDropItem[]	items
	{
		get
		{
			return mItems;
		}
	}

	public static void ShowButtonBack(bool show, bool cross)
	{
		var hud					= instance;
		if (hud != null && !StateHandler.PadInput)
			hud.ShowBackButton(show, cross);
	}

	public int CurrentPadLeftButtonActivated
	{
		get
		{
			return currentPadLeftButtonActivated;
		}
	}

	private int currentPadRightButtonActivated				= -1;
	private int currentPadLeftButtonActivated				= -1;
    private List<string> padNames                           = new List<string>();
    private bool currentAxisInUse;
    private bool isPadConnected                             = true;
    private int ShowedPadInfos;
    private bool firstUpdate                                = true;

    private bool m_bJustQuitPopup;
	private void Update()
	{
		if ((mLocalInventory == null) || (mPlayerInput == null) || (mPlayerInteraction == null))
			InitAdventureCreator();

        var profil = Singleton<Profils>.Instance.activeProfil;
        if (profil != null)
            SetAutoSolveValue(profil.datas.autoHelp);

		m_bJustQuitPopup		= false;

        if (StateHandler.PadInput)
        {
            padNames.Clear();
            string[] tempPadNames = Input.GetJoystickNames();
            for (int i = 0; i < tempPadNames.Length; i++)
            {
                if(tempPadNames[i] != String.Empty && tempPadNames[i] != null)
                {
                    padNames.Add(tempPadNames[i]);
                }
            }

            if (!IsOnePadConnected() && isPadConnected)
            {
                Cursor.visible = true;
                OnPadDisconnected();
                return;
            }
            else if (IsOnePadConnected())
            {
                isPadConnected = true;
                Cursor.visible = false;                
            }

            if (!PadAxis())
                currentAxisInUse = false;

            if (bFolded || bLockInv)
            {
                if (bottomRightMenu.gameObject.activeSelf)
                {
                    if (InputMatching.GetButtonDown(InputMatching.InputKey.ButtonRight) && Time.timeScale != 0f)
                    {
                        if (!bLockInv)
                        {
                            if (TweenColor)
                                TweenColor.from = Color.white;
                            ToggleFold();
                        }
                        else ReleaseDraggedItem(true);
                    }
                    else if (bottomRightMenu.gameObject.activeSelf)
                    {
                        int previousIndex = -2;
                        bool right = false;
                        if (Input.GetAxisRaw(InputMatching.GetMatching(InputMatching.InputKey.AxisDPadV)) > 0.7f && !currentAxisInUse && !bLockInv)
                        {
                            previousIndex = currentPadRightButtonActivated;
                            ManageActivationPanelPad(false, false);
                            right = true;
                            currentPadRightButtonActivated++;
                        }
                        else if (Input.GetAxisRaw(InputMatching.GetMatching(InputMatching.InputKey.AxisDPadV)) < -0.7f && !currentAxisInUse && !bLockInv)
                        {
                            previousIndex = currentPadRightButtonActivated;
                            ManageActivationPanelPad(false, false);
                            right = true;
                            currentPadRightButtonActivated--;
                        }
                        else if (Input.GetAxisRaw(InputMatching.GetMatching(InputMatching.InputKey.AxisDPadH)) < -0.7f && !currentAxisInUse && mLocalInventory.localItems.Count > 0)
                        {
                            previousIndex = currentPadLeftButtonActivated;
                            ManageActivationPanelPad(true, false);
                            currentPadLeftButtonActivated++;
                        }
                        else if (Input.GetAxisRaw(InputMatching.GetMatching(InputMatching.InputKey.AxisDPadH)) > 0.7f && !currentAxisInUse && mLocalInventory.localItems.Count > 0)
                        {
                            previousIndex = currentPadLeftButtonActivated;
                            ManageActivationPanelPad(true, false);
                            currentPadLeftButtonActivated--;
                        }
                        
                        ManageHoveredObjects(previousIndex, right);

                        if (InputMatching.GetButtonUp(InputMatching.InputKey.ButtonDown))
                        {
                            if (currentPadRightButtonActivated != -1)
                                UICamera.Notify(rightPanelButtons[currentPadRightButtonActivated].gameObject, "OnClick", true);
                            else if (currentPadLeftButtonActivated != -1 && currentPadLeftButtonActivated < mLocalInventory.localItems.Count && currentPadLeftButtonActivated != mDraggedSlot)
                            {
                                var puzzle = Singleton<GameManager>.Instance.GameMode.CurrentState as PuzzleState;
                                if (puzzle != null && puzzle.CurrentPuzzle != null && puzzle.CurrentPuzzle.type != Puzzle.Type.Inventory || puzzle == null)
                                {
                                    ReleaseDraggedItem(true);
                                    UICamera.Notify(inventoryButtons[currentPadLeftButtonActivated].gameObject, "StartDragging", true);
                                }
                            }
                        }
                        else if (InputMatching.GetButtonUp(InputMatching.InputKey.ButtonUp))
                        {
                            if (currentPadLeftButtonActivated != -1 && currentPadLeftButtonActivated < mLocalInventory.localItems.Count)
                                UICamera.Notify(inventoryButtons[currentPadLeftButtonActivated].gameObject, "OnClick", true);
                        }

                    }
                }
            }
            else if (!bFolded && PadAxis() && !bLockInv && bottomRightMenu.gameObject.activeSelf && ManualFold())
                currentAxisInUse = true;
        }

        firstUpdate = false;
    }

    private void ManageHoveredObjects(int previousIndex, bool right)
    {
        if (previousIndex != -2)
        {
            currentAxisInUse = true;
            if (right)
            {
                if (previousIndex != -1)
                    UICamera.Notify(rightPanelButtons[previousIndex].gameObject, "OnHover", false);
                currentPadRightButtonActivated = Mathf.Clamp(currentPadRightButtonActivated, 0, rightPanelButtons.Length - 1);
                UICamera.Notify(rightPanelButtons[currentPadRightButtonActivated].gameObject, "OnHover", true);
            }
            else
            {
                currentPadLeftButtonActivated = Mathf.Clamp(currentPadLeftButtonActivated, -1, mLocalInventory.localItems.Count);
                if (currentPadLeftButtonActivated != previousIndex)
                {
                    Puzzle puzzle = null;
                    bool ignoreInfos = false;
                    if(Singleton<GameManager>.Instance != null && Singleton<GameManager>.Instance.GameMode != null && Singleton<GameManager>.Instance.GameMode.CurrentState as PuzzleState != null)
                        puzzle = ((PuzzleState)Singleton<GameManager>.Instance.GameMode.CurrentState).CurrentPuzzle;

                    if(puzzle == null || puzzle.type != Puzzle.Type.Inventory)
                        ignoreInfos = true;

                    if (previousIndex != -1 && previousIndex != mLocalInventory.localItems.Count)
                        UICamera.Notify(inventoryButtons[previousIndex].gameObject, "OnHover", false);
                    else if(currentPadLeftButtonActivated != -1 && currentPadLeftButtonActivated != mLocalInventory.localItems.Count && ignoreInfos)
                    {
                        ShowedPadInfos |= (int)PadInfos.Inventory;
                        ShowInfos(ShowedPadInfos);
                    }

                    if (currentPadLeftButtonActivated != -1 && currentPadLeftButtonActivated != mLocalInventory.localItems.Count)
                        UICamera.Notify(inventoryButtons[currentPadLeftButtonActivated].gameObject, "OnHover", true);
                    else
                    {
                        ShowedPadInfos &= ~(int)PadInfos.Inventory;
                        ShowInfos(ShowedPadInfos);
                    }
                        
                }
            }      
        }
    }
    
    private void ManageActivationPanelPad(bool right, bool activate)
    {
        if (right && currentPadRightButtonActivated != -1)
        {
            UICamera.Notify(rightPanelButtons[currentPadRightButtonActivated].gameObject, "OnHover", activate);
            if (!activate)
                currentPadRightButtonActivated = -1;
        }
        else if (!right && currentPadLeftButtonActivated != -1)
        {
            UICamera.Notify(inventoryButtons[currentPadLeftButtonActivated].gameObject, "OnHover", activate);
            if (!activate)
            {
                currentPadLeftButtonActivated = -1;
                ShowedPadInfos &= ~(int)PadInfos.Inventory;
            }
            else
            {
                Puzzle puzzle = null;
                if (Singleton<GameManager>.Instance != null && Singleton<GameManager>.Instance.GameMode != null && Singleton<GameManager>.Instance.GameMode.CurrentState as PuzzleState != null)
                    puzzle = ((PuzzleState)Singleton<GameManager>.Instance.GameMode.CurrentState).CurrentPuzzle;
                if(puzzle == null || puzzle.type != Puzzle.Type.Inventory)
                    ShowedPadInfos |= (int)PadInfos.Inventory;
            }
            ShowInfos(ShowedPadInfos);
        }
    }

    private bool PadAxis()
    {
        return Input.GetAxisRaw(InputMatching.GetMatching(InputMatching.InputKey.AxisDPadH)) != 0f || Input.GetAxisRaw(InputMatching.GetMatching(InputMatching.InputKey.AxisDPadV)) != 0f;
    }
    
	protected override void OnEnable()
	{
		base.OnEnable();
		SetSaveIndicator(false);

		Listeners.Add(OnACAction);
		Listeners.Add(OnACActionList);

		ArrowFold.SetActive(!StateHandler.PadInput);
		PadOpenedFold.transform.parent.gameObject.SetActive(StateHandler.PadInput);

        if (bFoldOnEnable)
        {
            ToggleFold();
            bFoldOnEnable = false;
        }
        else if (StateHandler.PadInput)
        {
            PadOpenedFold.SetActive(bFolded);
            PadClosedFold.SetActive(!bFolded);
            if (bFolded)
            {
                ManageActivationPanelPad(true, true);
                ManageActivationPanelPad(false, true);
            }
        }
        UpdateInventory();
    }

	protected override void OnDisable()
	{
		base.OnDisable();

        // Destroy the dragged object, which can remain if the player quits while dragging.
        DisableDraggedItem();

		Listeners.Remove(OnACAction);
		Listeners.Remove(OnACActionList);

        firstUpdate = true;
	}

    public void DisableDraggedItem()
    {
        if (mDraggedItem != null)
        {
            UnityEngine.Object.Destroy(mDraggedItem.gameObject);
            mDraggedItem = null;
        }

        if (mDraggedSlot != -1)
            ReleaseDrag(true, true);
    }

	protected void SetNavigation(bool status)
	{
		var mode				= Singleton<GameManager>.Instance.GameMode as ABC_InGame_GameMode;
		if (mode != null)
			mode.SetNavigation(status);
		// Bypass Mouse Over check
		mPlayerInput.mouseOverMenu	= !status;
	}

	public void InitAdventureCreator()
	{
		InitPersistentEngine();
		InitGameEngine();
	}

	private void InitPersistentEngine()
	{
		if (mLocalInventory != null)
			return;

		var go					= GameObject.FindWithTag(Tags.persistentEngine);
		if (go != null)
		{
			mLocalInventory		= go.GetComponent<RuntimeInventory>();
			if (mLocalInventory != null)
			{
				InitInventory();
				UpdateInventory();
			}
		}
	}

	private void InitGameEngine()
	{
		if ((mPlayerInteraction != null) && (mPlayerInput != null))
			return;

		var go					= GameObject.FindWithTag(Tags.gameEngine);
		if (go != null)
		{
			mPlayerInteraction	= go.GetComponent<PlayerInteraction>();
            mPlayerInput		= go.GetComponent<PlayerInput>();
		}
	}

	public bool IsInventoryAnimPlaying()
	{
		foreach (UIACDragDropItem iACDragDrop in mItems)
		{
			if (iACDragDrop.IsAnimPlaying())
			{
				return true;
			}
		}
		return false;
	}

	private void InitInventory()
	{
		mDraggedSlot			= -1;

		if (mDragDropRoot == null)
			mDragDropRoot		= GetComponentInChildren<UIDragDropRoot>();

        if (mItems == null || mItems.Length != 5)
			mItems				= GetComponentsInChildren<UIACDragDropItem>(true);

        for (int i = 0; i < mItems.Length; ++i)
        {
            mItems[i].Original(this);
            mItems[i].Init();
        }
	}

	public static bool IsTopUI
	{
		get
		{
			for (uint menu = 0, max = (uint)Singleton<UIManager>.Instance.MenusCount; menu < max; ++menu)
			{
				// Do not take continuous pages and subwindows into account
				switch ((UIGameDesc.Menu)menu)
				{
				case UIGameDesc.Menu.SUBTITLES:
				case UIGameDesc.Menu.CUTSCENE:
				case UIGameDesc.Menu.PAUSE_BUTTON:
				case UIGameDesc.Menu.SCENE_TITLE:
				case UIGameDesc.Menu.CLOSEUP:
				case UIGameDesc.Menu.MAIN_HUD:
				case UIGameDesc.Menu.EVENT:
					break;
				default:
					if (Singleton<UIManager>.Instance.IsMenuShown(menu))
						return false;
					break;
				}
			}
			return Singleton<UIManager>.Instance.IsMenuShown(UIGameDescExt.Val(UIGameDesc.Menu.MAIN_HUD));
		}
	}

	public override void Toggle(UIGameDesc.Menu newUI)
	{
		if (HUDManager.IsTopUI(newUI))
		{
			var menu		= Singleton<UIManager>.Instance.GetMenu<GameUI>(UIGameDescExt.Val(newUI));
			menu.Pop(false);
		}
		else
		{
			if (topUI != null && !IsTopUI)
			{
				topUI.Pop(false);
			}
			PushUI(newUI, false);
		}
	}

	private bool IsCurrentMenuBlocking()
	{
		uint lastMenu;
		if (UIManager.GetLastMenuDisplayed(out lastMenu) && mNonBlockingMenu.Contains(lastMenu))
			return false;
		return !IsTopUI;
	}

	public void SetFoldHalo(HaloType type, bool value)
	{
		GameObject go			= null;
		switch (type)
		{
		case HaloType.Objective:
			go					= objectivesHalo.gameObject; break;
		case HaloType.Brain:
			go					= brainHalo.gameObject;	break;
		case HaloType.Character:
			go					= charSheetHalo.gameObject;	break;
		case HaloType.Timeline:
			go					= timelineHalo.gameObject;	break;
		}
		NGUITools.SetActive(go, value);

		if (Profils.current != null)
			Profils.current.datas.SetHaloFlag(type, value);

		// Determine if main folding halo should also be seen
		if (value)
		{
			SetFoldHalo(value);
		}
		else if (!objectivesHalo.gameObject.activeInHierarchy && !brainHalo.gameObject.activeInHierarchy && !charSheetHalo.gameObject.activeInHierarchy && !timelineHalo.gameObject.activeInHierarchy)
		{
			SetFoldHalo(false);
		}
	}

	private void OnObjectivesUpdated(List<QuestEntry> entries)
	{
		for (int i = 0; i < entries.Count; ++i)
		{
			QuestEntry e = entries[i];
			if (e.isObjective)
                SetFoldHalo(HaloType.Objective, true);
		}
	}

	public void OnTimelineUpdated()
	{
		SetFoldHalo(HaloType.Timeline, true);
	}

	public void OnCharSheetUpdated()
	{
		SetFoldHalo(HaloType.Character, true);
	}

	public void OnBrainUpdated()
	{
		SetFoldHalo(HaloType.Brain, true);
	}
	
	private void SetFoldHalo(bool enableFold)
	{
		if (!bFolded)
		{
			NGUITools.SetActive(foldHalo.gameObject, enableFold);
		}
	}

	private void OnConfirmationPopup(PopupYesNo popup, PopupYesNo.BUTTON button)
	{
		isPadConnected = true;
		m_bJustQuitPopup		= true;
		if (button == PopupYesNo.BUTTON.YES)
		{
#if !UNITY_EDITOR && UNITY_IOS
		if(ReplayKit.isRecording){
		Debug.Log("[ReplayKit] Stop Recording (Cancel)");
		ReplayKit.StopRecording(true);
		ABCEntryPoint.DisplayReplayKitVideo();
		}
#endif

			var mode			= Singleton<GameManager>.Instance.GameMode as ABC_GameMode;
			if (mode)
			{
				var xx			= mode.CurrentState as SOLMEREN.GameState;
				if (xx is PuzzleState)
				{
					Singleton<ABCGameConfigurator>.Instance.quitPuzzleByPause   = true;
					var puzzle  = (xx as PuzzleState).CurrentPuzzle;
					var eventBuilder = new EventHitBuilder()
						.SetEventCategory("Puzzle")
						.SetEventAction(puzzle.name)
						.SetEventLabel("Quit");
					ABCEntryPoint.GoogleAnalytics.LogEvent(eventBuilder);
					var state	= mode.CurrentState as PuzzleState;
					state.CurrentPuzzle.RunQuitActionList();
					mode.PrepareStateTransition(GameMode.StateAction.Pop);
					topUI.Pop(false);
				}
				// Return to main menu
				else
				{
					Singleton<ABCGameConfigurator>.Instance.menuWhereToGo = 0;
					mode.QuitGame(MenuMode.MENU.QUESTLOG);
				}
			}
		}
		else
			topUI.Pop(false);
	}
    
    public void OnPadReconnectionEvent(PopupReconnectPad popup, bool padReconnectionEvent)
    {
		Debug.LogError("OnPadReconnectionEvents");
		m_bJustQuitPopup		= true;
        topUI.Pop(false);
        isPadConnected = true;
    }

	private void ToggleRightPanel(bool status)
	{
		tweenRightPanel.Play(status);
		bRightPanel				= status;
	}

	public void ToggleFold()
	{
        var showFold = true;
		// Check if one of inventory, mission is open => closing that one first
		if (bInventory != bFolded)
		{
            ToggleInventory(bFolded);
            showFold = false;
		}
		if (bRightPanel != bFolded)
		{
			ToggleRightPanel(bFolded);
			showFold = false;
		}

		if (showFold)
		{
			bFolded				= !bFolded;
			ToggleRightPanel(bFolded);
            ToggleInventory(bFolded);
			tweenFold.Play(bFolded);

			if (PlayerInput.instance && StateHandler.PadInput)
                PlayerInput.instance.cursorIsLocked = bFolded;
		}

		//On PC
		if (StateHandler.instance.SettingsManager.inputMethod == InputMethod.KeyboardOrController)
		{
			PadOpenedFold.SetActive(bFolded);
			PadClosedFold.SetActive(!bFolded);

			if (bFolded)
			{
				currentPadRightButtonActivated = 0;
				currentPadLeftButtonActivated = -1;
				UICamera.Notify(rightPanelButtons[currentPadRightButtonActivated].gameObject, "OnHover", true);
			}
			else
			{
				ManageActivationPanelPad(true, false);
				ManageActivationPanelPad(false, false);
				ReleaseDraggedItem(true);
            }
		}
	}

	public void ReleaseDraggedItem(bool cancel)
	{
		if (mDraggedItem != null)
		{
			mDraggedItem.CancelledDrop	= cancel;
			UICamera.Notify(mDraggedItem.gameObject, "OnDragEnd", true);
		}
	}

	public void Fold()
	{
		// Check if one of inventory, mission is open => closing that one first
		if (bInventory)
		{
			ToggleInventory(false);
		}
		if (bRightPanel)
		{
			ToggleRightPanel(false);
		}
		if (bFolded)
		{
			bFolded				= false;
			tweenFold.Play(false);
		}
	}

	private void TogglePanel(UIGameDesc.Menu menu)
	{
		bool hud				= HUDManager.IsTopUI(menu);
		Toggle(menu);
		if (hud && !bInventory)
		{
			ToggleInventory(true);
		}
	}
	
	public override void OnPageActivation(Galnovo.UI.Page parent, uint childIndex, bool activated)
	{
		base.OnPageActivation(parent, childIndex, activated);
		if (parent != null)
			return;

		var ui					= UIManager.GetMenu<GameUI>(childIndex);
		if (ui != null)
		{
			if (ui.flags.HasProperty(EABCUIFlags.HideBottomRightMenu))
			{
				SetActive(bottomRightMenu.transform, !activated);
			}

			if (!activated && ui.flags.HasProperty(EABCUIFlags.UnfoldBottomRightOnHide) && !bFolded)
			{
				ToggleFold();
			}
		}

		if (!activated)
		{
			switch ((UIGameDesc.Menu)childIndex)
			{
			case UIGameDesc.Menu.HELP:
				SetSaveIndicator(false);
				break;
			case UIGameDesc.Menu.BRAIN_MAIN:
				if (bFolded)
				{
					ToggleFold();
				}
				break;
			default:
				break;
			}
		}
	}

	private bool HelpPageDisplayed
	{
		get
		{
			return UIManager.IsMenuShown(UIGameDescExt.Val(UIGameDesc.Menu.HELP));
		}
	}

	private bool IsPanelUI(UIGameDesc.Menu menu)
	{
		return menu == UIGameDesc.Menu.CHARACTER_SHEET || menu == UIGameDesc.Menu.OBJECTIVE;
	}
	
	public void UpdateInventory()
	{
		if (mLocalInventory == null)
			return;

		int localInvSize		= mLocalInventory.localItems.Count;
		for (int i = 0; i < 5; ++i)
		{
			int i2				= 4 - i;
			int id				= (i < localInvSize) ? i : -1;
			mItems[i2].SetData(id);
		}
	}

	private void ExamineSlot(int slotID)
	{
		if (!ABC_InGame_GameMode.CanInteract())
			return;
		if (mItems[slotID].acLocalSlot < 0 || mItems[slotID].acLocalSlot >= mLocalInventory.localItems.Count)
		{
			return;
		}
		var item				= mLocalInventory.localItems[mItems[slotID].acLocalSlot];
		var item_view			= Singleton<UIManager>.Instance.GetMenu<ItemViewUI>(UIGameDescExt.Val(UIGameDesc.Menu.ITEM_VIEW));
		bool sameItem			= (item_view != null) && (item_view.currentItem == item);
		if (!sameItem && (item_view != null))
		{
            item_view.LoadItem(item);

			var mode = Singleton<GameManager>.Instance.GameMode as ABC_GameMode;
			var state = mode.CurrentState;
			var eventBuilder = new EventHitBuilder()
				.SetEventCategory("HUD")
				.SetEventAction("Item 3D Zoom")
				.SetEventLabel(item.label);
			ABCEntryPoint.GoogleAnalytics.LogEvent(eventBuilder);

			object[] parms = {
				item.controller == null ? null : item.controller,
				true};

			if (state is PuzzleState)
			{
				PuzzleState puzzleState = (PuzzleState)state;
				if ((puzzleState.CurrentPuzzle != null) && (puzzleState.CurrentPuzzle.type == Puzzle.Type.Inventory))
				{
					puzzleState.PopStack(false);
				}
				// Kills the dragging item to prevent one from bringing it out of the inventory without resetting it and possibly bugging the GUI
				DisableDraggedItem();
				puzzleState.BeginPuzzle(parms, null, false);
			}
			else
			{
				mode.PrepareStateTransition(GameMode.StateAction.Push, typeof(PuzzleState), ExitPreparationExamineSlot, null, false, parms);
			}
		}
	}

	private void ExitPreparationExamineSlot()
	{
		if (!HUDManager.IsTopUI(UIGameDesc.Menu.ITEM_VIEW))
		{
			ItemViewUI item_view = Singleton<UIManager>.Instance.GetMenu<ItemViewUI>(UIGameDescExt.Val(UIGameDesc.Menu.ITEM_VIEW));
			item_view.UpdateDesc();
			Toggle(UIGameDesc.Menu.ITEM_VIEW);
		}
	}

	#region AutoSolve related

	private void SetAutoSolveValue(float value)
	{
		float autoHelpTotal = Mathf.Lerp(hintEmptyOffset, hintFullOffset, value);
        UIPanel panel = StateHandler.PadInput ? hintClipPanelPad : hintClipPanel;
		Vector2 aux = panel.clipOffset;
        aux.y = autoHelpTotal;
        if (value >= 1f)
            panel.alpha = 1f;
        else
            panel.alpha = 0.5f;
		panel.clipOffset = aux;
	}

    private bool IsAutoSolveReady()
    {
        UIPanel panel = StateHandler.PadInput ? hintClipPanelPad : hintClipPanel;
        if (panel.clipOffset.y == hintFullOffset)
        {         
            return true;
        }
        return false;
    }

	#endregion

	private void OnACAction(AC.Action action, AC.OP op)
	{
		if ((op == AC.OP.END) && (action is AC.ActionInventorySet))
		{
			AC.ActionInventorySet acAction = (action as AC.ActionInventorySet);
			UpdateInventory();

			if (!bLockInv)
			{
				if ((acAction.invAction == AC.InvAction.Remove) && bInventory)
					ToggleFold();
				else if (acAction.invAction == AC.InvAction.Add && !bFolded)
					ToggleFold();
			}
		}
	}

	private void OnACActionList(AC.ActionList actionList, AC.OP op)
	{
		bool activate =		(op == AC.OP.END) ||
                            (actionList.actionListType == ActionListType.RunInBackground);

        ManageButtonActivation(activate);
    }

	public void ShowBottomRightMenu(bool show)
	{
		SetActive(bottomRightMenu.transform, show);
	}

    bool IsOnePadConnected()
    {
        if (padNames.Count == 0)
        {
            return false;
        }

        return true;
    }

    void OnPadDisconnected()
    {
        isPadConnected              = false;
        PushUI(UIGameDesc.Menu.PAUSE, false);
    }

    void OnPadReconnected()
    {
        isPadConnected              = true;        
    }

	public void ToggleInventory(bool status)
	{
		if (status)
		{
			UpdateInventory();
		}
		tweenInventory.Play(status);
		bInventory				= status;
	}

	public void ShowBackButton(bool enable, bool cross)
	{
		if (!StateHandler.PadInput)
		{
			NGUITools.SetActive(backButton.gameObject, !cross && enable);
			NGUITools.SetActive(closeButton.gameObject, cross && enable);
		}
		else
		{
            if(!cross && enable)				
                backLabel.text = LocalizationManager.GetTranslationByKey("menu_pause_return");
			else if (cross && enable)
				backLabel.text = LocalizationManager.GetTranslationByKey("menu_pause_quit");
		}
	}

	private void HideBackButton()
	{
		NGUITools.SetActive(backButton.gameObject, false);
		NGUITools.SetActive(closeButton.gameObject, false);
	}

	public void ManageAutoSolveActivation(bool activate)
	{
		ManageButtonActivation(activate, hintButton);
	}

	private void ManageButtonActivation(bool activate, UIButton button)
	{
		if (button.isEnabled && !activate)
			SetEnabled(button, activate, true);
		else if (!button.isEnabled && activate)
			SetEnabled(button, activate, true);
	}

	public void ManageInventoryActivation(bool activate)
	{
		for (int i = 0; i < inventoryButtons.Length; ++i)
		{
			if ((activate && mLocalInventory.localItems.Count > i) || !activate)
			{
				ManageButtonActivation(activate, inventoryButtons[i]);
			}
		}
	}

	public void ManageButtonActivation(bool activate)
	{
		var gameState			= Singleton<GameManager>.Instance.GameMode.CurrentState as SOLMEREN.GameState;
		if (activate && (AC.ActionListManager.instance.IsGameplayBlocked() || (gameState && gameState.ExitInProgress)))
			return;

		ManageButtonActivation(activate, foldButton);

		if (!StateHandler.PadInput)
		{
			ManageButtonActivation(activate, closeButton);
			ManageButtonActivation(activate, backButton);
		}

		for (int i = 0; i < rightPanelButtons.Length; ++i)
		{
			ManageButtonActivation(activate, rightPanelButtons[i]);
		}

		ManageInventoryActivation(activate);

        if(activate)
        {
            if (Singleton<AutomaticHelp>.Instance.CurrentState != AutomaticHelp.State.Idle || mPlayerInput.activeConversation != null)
                return;
        }
		ManageAutoSolveActivation(activate);
    }

	public void LockInventory(bool lockInventory)
	{
		bLockInv				= lockInventory;
		if (!bInventory && lockInventory)
		{
			ToggleInventory(true);
			if (mLocalInventory.localItems.Count > 0)
			{
				currentPadLeftButtonActivated = 0;
				ManageActivationPanelPad(false, true);
			}
		}
		else if (bInventory && !lockInventory && !bFolded)
        {
            ToggleInventory(false);
        }
	}

	public void ResetDragRoot()
	{
		if (mDragDropRoot != null)
		{
			UIDragDropRoot.root			= mDragDropRoot.transform;
		}
		else
		{
			Log.Error("Missing Drag Drop Root!");
		}
	}

	public void SetOnHotspot(bool on)
	{
		if ((mDraggedItem != null) && (mDraggedSlot != -1))
		{
			var item				= mLocalInventory.localItems[mDraggedSlot];
			string spr				= item.atlasTexture;
			if (on)
				spr					+= s_Item_Highlight_Suffix;
			mDraggedItem.SetSprite(spr);
		}
	}

	public void StartDrag(UIACDragDropItem clone, int acLocalSlot)
	{
        if (StateHandler.instance.SettingsManager.inputMethod != InputMethod.KeyboardOrController)
        {
            SetNavigation(false);
            KickStarter.player.EndPath();
        }

        if (acLocalSlot != -1 && mDraggedSlot == -1)
		{
			mDraggedSlot		= acLocalSlot;
			mDraggedItem		= clone;
			var item			= mLocalInventory.localItems[acLocalSlot];
			mLocalInventory.selectedItem = item;
		}
	}

	public void ReleaseDrag(bool ignoreHotspots, bool cancelled)
	{
		if (mDraggedSlot != -1)
		{
			if (!cancelled)
			{
				var item			= mLocalInventory.localItems[mDraggedSlot];
				var hotspot			= mPlayerInteraction.GetActiveHotspot();
				if (hotspot != null)
				{
					if (!ignoreHotspots)
					{
						if (mPlayerInteraction.ClickButton(AC.InteractionType.Inventory, -1, item.id) && inventorySound)
						{
							inventorySound.Play();
                            ManageActivationPanelPad(false, false);
                            ManageHoveredObjects(currentPadRightButtonActivated, true);
                        }
                        else if (currentPadLeftButtonActivated != -1)
                            UICamera.Notify(inventoryButtons[currentPadLeftButtonActivated].gameObject, "OnHover", true);
                    }
				}
			}
			mDraggedSlot		= -1;
			mDraggedItem		= null;
			mLocalInventory.selectedItem = null;
            if (cancelled && currentPadLeftButtonActivated != -1)
                UICamera.Notify(inventoryButtons[currentPadLeftButtonActivated].gameObject, "OnHover", true);
        }

        if (StateHandler.instance.SettingsManager.inputMethod != AC.InputMethod.KeyboardOrController)
        {
            SetNavigation(true);
        }
	}

	public bool IsInventoryManipulating()
	{
		if (mDraggedSlot != -1 && mDraggedItem != null)
		{
			return true;
		}
		else
			return false;
	}

	public void OnButton_AutoSolve()
	{
		if (ActionListManager.instance.IsGameplayBlocked())
			return;

		HelpPages.ShowTuto(HelpPages.Ident.HINT, OnTutoHintClosed);
    }

	public void OnTutoHintClosed()
	{
		if (Singleton<AutomaticHelp>.Instance.CurrentState == AutomaticHelp.State.Idle)
		{
			if (bFolded)
				ToggleFold();
			UIManager.ShowMenu(UIGameDescExt.Val(UIGameDesc.Menu.AUTO_SOLVER), !UIManager.IsMenuShown(UIGameDescExt.Val(UIGameDesc.Menu.AUTO_SOLVER)));
		}
	}

	public void OnButton_Fold() { ManualFold(); }
    bool ManualFold()
	{
		var cutsceneUI			= UIManager.GetMenu<CutsceneUI>(UIGameDescExt.Val(UIGameDesc.Menu.CUTSCENE));
		if (UIManager.IsMenuShown(UIGameDescExt.Val(UIGameDesc.Menu.CUTSCENE)) && cutsceneUI.visible)
			return false;

		if (!Singleton<AutomaticHelp>.Instance.IsAvailable())
			return false;

		SetFoldHalo(false);
		ToggleFold();
        return true;
    }

	public void OnButton_Objectives()
	{
		if (!CanActivateHUDButton(HaloType.Objective))
			return;

        TogglePanel(UIGameDesc.Menu.OBJECTIVE);

		// Adds a hit event when player display hud Objectives
		var eventBuilder			= new EventHitBuilder()
			.SetEventCategory("HUD")
			.SetEventAction("Objectives");
		ABCEntryPoint.GoogleAnalytics.LogEvent(eventBuilder);
	}

	public void OnButton_Timeline()
	{
		if (!CanActivateHUDButton(HaloType.Timeline))
			return;

		ShowQuitConfirmationPopup("menu_hud_timeline");
	}

	public void OnButton_CharSheet()
	{
		if (!CanActivateHUDButton(HaloType.Character))
			return;

		TogglePanel(UIGameDesc.Menu.CHARACTER_SHEET);

		// Adds a hit event when player display hud Char Sheet
		var eventBuilder			= new EventHitBuilder()
			.SetEventCategory("HUD")
			.SetEventAction("Character Sheet");
		ABCEntryPoint.GoogleAnalytics.LogEvent(eventBuilder);
	}

	public void OnButton_Brain()
	{
		if (!CanActivateHUDButton(HaloType.Brain))
			return;

		if (mLastPanelTween != null)
		{
			var previousPanel	= mLastPanelTween.GetComponent<UITweener>();
			previousPanel.ResetToBeginning();
			mLastPanelTween		= null;
		}

		if (bFolded)
		{
			ToggleFold();
		}
		Toggle(UIGameDesc.Menu.BRAIN_QUESTION);
	}

	private bool CanActivateHUDButton(HaloType type)
	{
		if (AC.ActionListManager.instance.IsGameplayBlocked())
			return false;

		if (mPlayerInput.activeConversation != null)
			return false;

		SetFoldHalo(type, false);
		return true;
	}

	public void OnButton_Item1() { ExamineSlot(0); }
    public void OnButton_Item2() { ExamineSlot(1); }
	public void OnButton_Item3() { ExamineSlot(2); }
	public void OnButton_Item4() { ExamineSlot(3); }
	public void OnButton_Item5() { ExamineSlot(4); }

	public bool OnButton_Back()
	{
		if (ActionListManager.instance.IsGameplayBlocked())
			return false;

		Input.ResetInputAxes();

		SOLMEREN.GameState state		= Singleton<GameManager>.Instance.GameMode.CurrentState as SOLMEREN.GameState;
		ObservationState observationState = state as ObservationState;
		if (observationState != null)
		{
			var puzz			= state as PuzzleState;
			if (puzz)
			{
				if (puzz.HasBackActions)
				{
					puzz.OnBack();
					return true;
				}
				else if (puzz.CurrentPuzzle && puzz.CurrentPuzzle.type == default(Puzzle.Type))
				{
					ShowQuitConfirmationPopup("menu_puzzle_pup_warning");
					return true;
				}
			}
		}
		ABC_InGame_GameMode mode = SOLMEREN.GameMode.Get<ABC_InGame_GameMode>();
		if (mode.OnButtonBack())
			return true;
		return true;
	}

	public void ShowQuitConfirmationPopup(string key)
	{
		GameUI ui = this;
		if (topUI != null)
			ui = topUI;
		ui.PushUI(UIGameDesc.Menu.PROMPT, false);
		var prompt = Singleton<UIManager>.Instance.GetMenu<PopupYesNo>(UIGameDescExt.Val(UIGameDesc.Menu.PROMPT));
		prompt.@delegate			= OnConfirmationPopup;
		prompt.text					= LocalizationManager.GetTranslationByKey(key);
	}

    public void SetPuzzleTuto(int type)
    {
        switch(type)
        {
            case 1: if (PuzzleInfoDrag != null)
                        PuzzleInfoDrag.SetActive(true);
                    if (PuzzleInfoClick != null)
                        PuzzleInfoClick.SetActive(false);
                    if(PuzzleBG != null && PuzzleBGRightTargetDrag != null)
                    {
                        PuzzleBG.rightAnchor.Set(PuzzleBGRightTargetDrag, 1, 33);
                        PuzzleBG.ResetAnchors();
                        PuzzleBG.Invalidate (true);
                    }

                    break;
            case 2: if (PuzzleInfoDrag != null)
                        PuzzleInfoDrag.SetActive(false);
                    if (PuzzleInfoClick != null)
                        PuzzleInfoClick.SetActive(true);
                    if (PuzzleBG != null && PuzzleBGRightTargetClick != null)
                    {
                        PuzzleBG.rightAnchor.Set(PuzzleBGRightTargetClick, 1, 33);
                        PuzzleBG.ResetAnchors();
                        PuzzleBG.Invalidate(true);
                    }
                    break;
            default:
                    if (PuzzleInfoDrag != null)
                        PuzzleInfoDrag.SetActive(false);
                    if (PuzzleInfoClick != null)
                        PuzzleInfoClick.SetActive(false);
                    if (PuzzleBG != null && PuzzleBGRightTargetNone != null)
                    {
                        PuzzleBG.rightAnchor.Set(PuzzleBGRightTargetNone, 1, 33);
                        PuzzleBG.ResetAnchors();
                        PuzzleBG.Invalidate(true);
                    }
                    break;
        }
    }

    public void ShowInfos(int infos)
    {
        ShowedPadInfos = infos;

        if (PuzzleInfos)
            PuzzleInfos.SetActive((infos & (int)PadInfos.Puzzle) != 0 && StateHandler.PadInput);
        if (InventoryInfos)
        {
            InventoryInfos.SetActive((infos & (int)PadInfos.Inventory) != 0 && StateHandler.PadInput);

            var inventoryTween = InventoryInfos.GetComponent<TweenPosition>();
            if(inventoryTween)
            {
                if (inventoryTweenOnFinished == null)
                    inventoryTweenOnFinished = new EventDelegate(OnInventoryTweenFinished);
                inventoryTween.AddOnFinished(inventoryTweenOnFinished);

                if ((infos & (int)PadInfos.Inventory) != 0 && ((infos & (int)PadInfos.Puzzle) != 0 || Singleton<GameManager>.Instance.GameMode.CurrentState as CloseUpState != null) && StateHandler.PadInput)                   
                    inventoryTween.PlayForward();
                else
                    inventoryTween.PlayReverse();
            }
        }
        if (ZoomInfos)
            ZoomInfos.SetActive((infos & (int)PadInfos.Zoom) != 0 && StateHandler.PadInput);
    }

    private EventDelegate inventoryTweenOnFinished;
    private void OnInventoryTweenFinished()
    {
        UIWidget[] widgets = InventoryInfos.GetComponentsInChildren<UIWidget>();

        foreach (var wid in widgets)
            wid.MarkAsChanged();

        var tweenPos = InventoryInfos.GetComponent<TweenPosition>();
        if(tweenPos)
            tweenPos.RemoveOnFinished(inventoryTweenOnFinished);
    }

	public void OnExamineClose()
	{
	}

	public void OnToggleInventory()
	{
	}

	public void OnToggleObjective()
	{
	}

	public void ShowObservation(bool visible)
	{
		ShowBackButton(visible, false);
	}

	public void ClearObservation()
	{
	}

	public bool HasItem(int itemID)
	{
		return mLocalInventory != null && mLocalInventory.GetItem(itemID) != null;
	}

	public void ShowInventory()
	{
		if (!bInventory)
			ToggleInventory(true);
	}

	public void OnBack()
	{
	}

	public void SetSaveIndicator(bool status)
	{
		if (saveIndicator != null)
		{
			bool popped = false;
			if (!saveIndicator.activeSelf && status)
				popped			= HelpPages.ShowTutoAsEvent(HelpPages.Ident.SAVE);
			if (!popped)
				NGUITools.SetActive(saveIndicator, status);
		}
	}

	public void ForceUIUpdate(GameObject root)
	{
		UISprite[] sprites		= root.GetComponentsInChildren<UISprite>();
		foreach (UISprite s in sprites)
			s.MarkAsChanged();
	}
}
