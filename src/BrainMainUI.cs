/*
 * Drives a deduction board screen: a scrollable strip of clue buttons, and for each deduction of
 * the current question a page of graph slots laid out on an elliptical arc, optionally with a
 * reference graph drawn above it. Building is deferred until the slot panel reports a clip move or
 * Update has waited a few frames, and CleanMainBrain destroys every built object on disable or
 * question change. Pointer presses go to Select; on gamepad two NavigationInput lists (horizontal
 * for free clues, vertical for slotted clues) feed Select and PlaceOnSlot. UpdateState detects a
 * valid deduction, locks input and starts a timer; Update then centers the view and calls
 * OnDeductionFinished, which either completes the question and runs its action list or unlocks
 * input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Galnovo;
using SOLMEREN;
using System;

public class BrainMainUI : GameUI 
{
	//============================
	// Composition settings
	//============================
	[System.Serializable]
	public class Ellipse
	{
		/// <summary>
		/// Angle in degrees shared equally among a deduction's clue slots in AddDeduction; the
		/// radii are the ellipse half-axes in panel units. OnEnable overwrites all three on
		/// handheld.
		/// </summary>
		[Range(0, 360)]
		public float	m_aperture		= 160f;
		public int		m_radiusX		= 250;
		public int		m_radiusY		= 200;
	}
	
	[System.Serializable]
	public class Composition
	{
		public Ellipse		m_ellipse	= new Ellipse();
	}

	/// <summary>
	/// Seconds between a valid deduction being detected in UpdateState and the centering and finish
	/// step in Update; counted in unscaled time.
	/// </summary>
	[SerializeField]
	private float 			m_deductionDuration	= 1.0f;
	[SerializeField]
	private Composition		m_composition		= new Composition();

	[SerializeField]
	private InstanciatedElementsUI	m_clues			= null;
	[SerializeField]
	private InstanciatedElementsUI	m_slots			= null;
	[SerializeField]
	private UILabel					m_title		    = null;
	[SerializeField]
	private UILabel					m_descTitle		= null;
	[SerializeField]
	private UILabel					m_descContent	= null;
	[SerializeField]
	private GameObject				m_descNode		= null;
	[SerializeField]
	private UIButton				m_back			= null;

	public GameObject				AnchorArrows	= null;

	/// <summary>
	/// Becomes true once the question is finished; it stops UpdateState from validating again and
	/// OnDeductionFinished from completing the question twice.
	/// </summary>
	private bool								m_done				= false;
	/// <summary>
	/// Select only stores elements found in m_BtnCluesList here, so this is a clue button or null.
	/// </summary>
	private BtnElement							m_selection			= null;
	/// <summary>
	/// One entry per deduction page, added from the last deduction to the first in InitMainBrain.
	/// </summary>
	private List<SlotGroup>						m_slotGroups		= new List<SlotGroup>();
	private float								m_deductionTimer	= 0.0f;
	/// <summary>
	/// Set when a completed question starts its action list; Update unlocks input and clears it
	/// once the list stops running.
	/// </summary>
	private AC.RuntimeActionList                m_runtimeActionList = null;

	private BrainQuestion 				m_question = null;
	private List<BtnBrainClue> 			m_BtnCluesList = new List<BtnBrainClue>();
	private List<BtnBrainGraphSlot>		m_BtnSlotsList = new List<BtnBrainGraphSlot>();
	
	/// <summary>
	/// m_panelInit guards InitMainBrain from running again; m_panelFrame counts the frames Update
	/// waits before forcing it.
	/// </summary>
	private UICenterOnChild				m_slotCenter	= null;
	private bool						m_panelInit		= false;
	private int							m_panelFrame    = 0;
	
	/// <summary>
	/// Localized text shown in the description when the selected clue is not found yet.
	/// </summary>
	private string						m_clueNotFound	= null;


	/// <summary>
	/// Created in Awake only when pad input is active; otherwise both stay null and the pad paths
	/// in Update are skipped.
	/// </summary>
	private NavigationInput				navInputH;
	private NavigationInput				navInputV;

	/// <summary>
	/// Last page used to rebuild navInputV, so OnCenterSlot rebuilds the vertical list only when
	/// the centered page changes.
	/// </summary>
	private GameObject				m_currentCenterOn = null;

	//============================
    // Audio
    //============================
	public AudioSource	SelectClueSound		= null;
	public AudioSource	DropClueSound		= null;
	public AudioSource	DeductionFoundSound	= null;


    //button events
	public void OnButton_Back()
	{
        // In the middle of a fade => Ignore
        if (Fade.pending) return;

        // Asks the game mode to pop the current state; input is locked whether or not the cast
        // succeeded.
        ABC_InGame_GameMode gamemode = (Singleton<GameManager>.Instance.GameMode as ABC_InGame_GameMode);
        if (gamemode)
        {
            gamemode.PrepareStateTransition(Galnovo.GameMode.StateAction.Pop);
        }
        LockInput(true);
	}

	//============================
	// Input management
	//============================
	public void OnPress(BtnElement element)
	{
		// A press selects the clue and a release clears the selection, so the description node is
		// shown only while a clue is held.
		if (IsInputEnabled())
		{
			Select(element, false);
		}
	}

	public void OnRelease(BtnElement element)
	{
		if (IsInputEnabled())
		{
			Select(null, false);
		}
	}

	//============================
	// External calls
	//============================
	public bool IsBrainStuck()
	{
		// True whenever input is disabled, for example during the deduction timer or while the
		// completion action list runs.
		return !IsInputEnabled();
	}

	/// <summary>
	/// Select only keeps clue buttons as the selection, so passing a slot button here clears the
	/// clue selection and hides the description; UpdateState then refreshes every button.
	/// </summary>
	public void SelectNode(BrainNode node, bool immediate)
	{
		for (int i = 0, iNb = m_BtnSlotsList.Count; i < iNb; ++i)
		{
			if (m_BtnSlotsList[i].Node == node)
			{
				Select(m_BtnSlotsList[i], immediate);
				break;
			}
		}
		UpdateState(false);
	}

	public override void OnPageActivation(Galnovo.UI.Page parent, uint childIndex, bool activated)
	{
		base.OnPageActivation(parent, childIndex, activated);
		// Only top-level activation (no parent page) refreshes the back button.
		if (parent != null) return;

		UpdateButtons();
	}
	
	public void OnChanged(BrainQuestion question, BrainNode node)
	{
		UpdateState(false);
	}
	
	/// <summary>
	/// Returns the slot holding the clue when the question reports it as used, otherwise the clue
	/// grid.
	/// </summary>
	public GameObject GetParent(BrainClue clue)
	{
		BrainNodeClue foundNode;
		if (m_question.IsUsed(clue, out foundNode))
		{
			for (int i = 0; i < m_BtnSlotsList.Count; i++)
			{
				if (m_BtnSlotsList[i].Clue == clue)
				{
					return m_BtnSlotsList[i].gameObject;
				}
			}
		}
		return m_clues.Grid();
	}

	/// <summary>
	/// Clears every slot holding this clue, not only the first match.
	/// </summary>
	public void ResetClue(BrainClue clue)
	{
		for (int i = 0; i < m_BtnSlotsList.Count; i++)
		{
			if (m_BtnSlotsList[i].Clue == clue)
			{
				m_BtnSlotsList[i].Clue = null;
			}
		}
	}

	//============================
	// Accessors
	//============================
	protected BrainElement SelectedElement
	{
		get { return (m_selection is BtnBrainClue)? (m_selection as BtnBrainClue).Clue : null; }
	}

	protected override void Awake()
	{
		base.Awake();

		// NavigationInput objects exist only when pad input is active at Awake time.
		if(AC.StateHandler.PadInput)
		{
			navInputH = new NavigationInput();
			navInputV = new NavigationInput();
		}

		m_clues.Init();
		m_slots.Init();

		m_slotCenter = GetComponentInChildren<UICenterOnChild>();
		if (m_slotCenter != null)
		{
			// Lets OnCenterSlot react whenever the slot scroll view settles on a page.
			m_slotCenter.onCenter = OnCenterSlot;
		}

		m_panelFrame = 0;

		// The first clip move of the slot panel triggers the deferred build through
		// OnSlotPanelUpdated.
		m_slots.Panel.onClipMove	= OnSlotPanelUpdated;
		
		m_clueNotFound = LocalizationManager.GetTranslationByKey("menu_brain_no_clue");

		m_currentCenterOn = null;

		// Anchors are looked up by child name and used only by the handheld layout in OnEnable.
		var groupObj = gameObject.transform.FindChild("Anchor_Bottom");
		if(groupObj)
		{
			bottomAnchor = groupObj.GetComponent<UIAnchor>();
		}
		
		groupObj = gameObject.transform.FindChild("Anchor_Center");
		if(groupObj)
		{
			centerAnchor = groupObj.GetComponent<UIAnchor>();
		}
	}

	UIAnchor bottomAnchor;
	UIAnchor centerAnchor;


	protected override void OnEnable()
	{
		base.OnEnable();

		// These overwrite the serialized ellipse before any build on handheld, and stay in place
		// for later builds.
		if( QASettings.platformType == PLATFORM_TYPE.HANDHELD)
		{
			m_composition.m_ellipse.m_aperture		= 170f;
			m_composition.m_ellipse.m_radiusX		= 215;
			m_composition.m_ellipse.m_radiusY		= 175;
		}
		
		// After the first build, each re-enable rebuilds at once, because OnDisable destroyed the
		// previous objects.
		if (m_panelInit)
		{
			InitMainBrain();
		}

		if(AnchorArrows)
		{
			if ( Singleton<BrainMgr>.Instance.GetNbOpenQuestions() > 1)
			{
				AnchorArrows.SetActive(false);
			}
			else
			{
				AnchorArrows.SetActive(false);
			}
		}

		// Handheld layout: shifts both anchors down, narrows clue cells and lifts the bottom
		// sprite.
		if(QASettings.platformType == PLATFORM_TYPE.HANDHELD && bottomAnchor && centerAnchor)
		{
			bottomAnchor.relativeOffset.y = -0.11f;
			centerAnchor.relativeOffset.y = -0.1f;

			if( m_clues.ScrollView )
			{
				UIGrid grid = m_clues.ScrollView.transform.GetComponentInChildren<UIGrid>();
				if(grid)
				{
					grid.cellWidth = 181f;
				}
			}

			Transform sprite = bottomAnchor.transform.FindChild("Sprite");
			if(sprite)
			{
				Vector2 position = sprite.localPosition;
				position.y = 80f;
				sprite.localPosition = position;
			}

		}

	}
	
	protected void OnSlotPanelUpdated(UIPanel panel)
	{
		if (!m_panelInit)
		{
			InitMainBrain();
		}
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();

		CleanMainBrain();
	}

	private void UpdateButtons()
	{
		// The back button is hidden while the help menu is shown.
		GameUI.SetActive(m_back, !UIManager.IsMenuShown(UIGameDescExt.Val(UIGameDesc.Menu.HELP)));
	}
	
	//============================
	private void Update()
	{
		if (!m_panelInit)
		{
			// Post-increment: m_panelFrame values 0, 1 and 2 return early, so the build is forced
			// on the fourth Update if no clip move came first.
			if (m_panelFrame++ > 2)
			{
				InitMainBrain();
			}
			else
			{
				return;
			}
		}
		
		if (m_question == null) return;

		if (m_deductionTimer > 0.0f)
		{
			// Max clamps to exactly zero, so the equality check below fires on one frame only;
			// e.g. 0.05 left and a 0.1 step gives 0.
			m_deductionTimer = Mathf.Max(m_deductionTimer - Time.unscaledDeltaTime, 0.0f);
			if (m_deductionTimer == 0.0f)
			{
                if (DeductionFoundSound) DeductionFoundSound.Play();
				// Returns false when there is no center component or no page for the current
				// deduction; the finish step then runs at once instead of after the spring motion.
				if (!CenterOnCurrentDeduction(OnDeductionFinished, true))
				{
					OnDeductionFinished();
				}
			}
		}

		if (m_runtimeActionList != null && !AC.ActionListManager.instance.IsListRunning(m_runtimeActionList))
		{
			LockInput(false);
			m_runtimeActionList = null;
		}

		// Back is triggered by right mouse release on desktop, scroll wheel down, or the pad right
		// button, but only while interaction is allowed and time is not paused.
		if( (QASettings.platformType == PLATFORM_TYPE.DESKTOP && Input.GetMouseButtonUp(1)) || Input.GetAxis("Mouse ScrollWheel") < 0 || InputMatching.GetButtonDown(InputMatching.InputKey.ButtonRight))
		{
			if( ABC_InGame_GameMode.CanInteract() && Time.timeScale != 0)
			{
				OnButton_Back();
			}
		}

		if(navInputH != null && navInputV != null)
		{
			if(navInputV != null) navInputV.Update();
			if(navInputH != null) navInputH.Update();

			// Pad buttons Down, Left and Up place the highlighted clue on the slot at position
			// Down, Middle and Up.
			if( IsInputEnabled() && m_question.state != BrainQuestion.State.Finished)
			{
				if(InputMatching.GetButtonUp(InputMatching.InputKey.ButtonDown))
				{
					PlaceOnSlot(BtnBrainGraphSlot.Position.Down, null);
				}
				else if(InputMatching.GetButtonUp(InputMatching.InputKey.ButtonLeft))
				{
					PlaceOnSlot(BtnBrainGraphSlot.Position.Middle, null);
				}
				else if(InputMatching.GetButtonUp(InputMatching.InputKey.ButtonUp))
				{
					PlaceOnSlot(BtnBrainGraphSlot.Position.Up, null);
				}
			}
		}
	}

	/// <summary>
	/// Maps a child index to a slot position: 0 gives Up; 1 gives Middle only when the deduction
	/// has more than two clue children; anything else gives Down. E.g. with two clues, index 1
	/// gives Down.
	/// </summary>
	public void AutomaticPlacement(int childIndex, BrainClue clue)
	{
		BrainQuestion question			= Singleton<BrainMgr>.Instance.GetCurrentQuestion();
		BrainNodeDeduction deduction	= question.GetCurrentDeduction();
		BtnBrainGraphSlot.Position position		= BtnBrainGraphSlot.Position.Down;

		if(childIndex == 0)
		{
			position = BtnBrainGraphSlot.Position.Up;
		}
		else if(childIndex == 1 && deduction.ClueChildCount>2)
		{
			position = BtnBrainGraphSlot.Position.Middle;
		}

		PlaceOnSlot(position, clue);
	}

    //============================
    private void PlaceOnSlot(BtnBrainGraphSlot.Position pos, BrainClue automatic)
	{
		// The target slot is the one on the current question's page whose position matches, or
		// null.
		BtnBrainGraphSlot target = GetSlotAtPosition(pos);

		bool isAutoPlacement = automatic != null;

		// If the slot accepts clues and is not disabled: manual placement uses the button
		// highlighted in navInputH unless that list is locked, while automatic placement searches
		// navInputH for the button of the given clue. Only found clues are dropped.
		if ( target != null && target.CanAcceptClue() && target.GetState() != BrainQuestion.NodeState.DISABLED )
		{
			bool drop = false;

			GameObject selectedButton = navInputH.Button;

			if(isAutoPlacement)
			{
				// Every button in navInputH must carry a BtnBrainClue component.
				for(int i=0; i< navInputH.Buttons.Count; ++i)
				{
					GameObject button = navInputH.Buttons[i];
					
					BtnBrainClue scriptButton = button.GetComponent<BtnBrainClue>();
					
					if(scriptButton.Clue == automatic)
					{
						selectedButton = button;
						break;
					}
				}
			}

			if(selectedButton != null)
			{
				if( (!isAutoPlacement && !navInputH.Locked) || isAutoPlacement)
				{
					BtnBrainClue scriptClue = selectedButton.GetComponent<BtnBrainClue>();
					if( scriptClue && scriptClue.Clue.IsFound() )
					{
						// empeche de drop une clue sur le meme slot
						drop = true;

						// The slot's previous clue returns to the horizontal list before the new
						// one enters the vertical list; the moved button leaves navInputH last.
						ReplaceClueInNavigationInput(target);

						InsertClueInNavigationInput(target, selectedButton);

						// For automatic placement only the navigation lists are updated here.
						if(!isAutoPlacement)
						{
							scriptClue.PlaceOnSlot(target);
						}
						
						navInputH.RemoveButton(selectedButton);

					}
				}
			}

			// When nothing was dropped, the slot's clue goes back to the horizontal list and the
			// slot is emptied, so pressing a slot button without a valid clue clears it.
			if(drop == false)
			{
				ReplaceClueInNavigationInput(target);

				target.Clue = null;
			}
		}

	}

	/// <summary>
	/// Moves the button of the slot's current clue from navInputV back into navInputH, kept sorted
	/// by Id: it goes before the first button with a larger Id, else at the end. E.g. Ids 2,5,9 and
	/// returning 6 gives 2,5,6,9.
	/// </summary>
	private void ReplaceClueInNavigationInput(BtnBrainGraphSlot target)
	{
		BrainClue targetClue = target.Clue;

		// on remet ce bouton ou il faut dans le navInput
		if(targetClue != null)
		{
			for( int i = 0; i< m_BtnCluesList.Count; ++i)
			{
				// on inverse, on remet le bouton moins son slot dans le navInputH
				if(m_BtnCluesList[i].Clue == targetClue)
				{
					navInputV.RemoveButton(m_BtnCluesList[i].gameObject);
					
					List<GameObject> list = navInputH.Buttons;
					
					bool insert = false;
					
					for(int j=0; j<list.Count; j++)
					{
						BtnBrainClue clue = list[j].GetComponent<BtnBrainClue>();
						
						int idClueInNavInput = m_BtnCluesList[i].Id;
						int idClueInList = clue.Id;

						if(idClueInNavInput < idClueInList)
						{
							insert = true;

							navInputH.InsertButton(j, m_BtnCluesList[i].gameObject);
							break;
						}
					}
					
					if(insert == false){
						navInputH.AddButton(m_BtnCluesList[i].gameObject);
					}
					
					// Re-enables center-on-click, which is disabled while the button sits in a
					// slot.
					m_BtnCluesList[i].gameObject.GetComponent<UICenterOnClick>().enabled = true;

					break;
				}
			}
		}
	}

	/// <summary>
	/// Inserts into the vertical list by slot position. With two entries the position value is the
	/// index; with one, Down goes first, Up last, Middle last if the Down slot holds a clue, else
	/// first; with zero or three or more it appends. Center-on-click is then disabled.
	/// </summary>
	private void InsertClueInNavigationInput(BtnBrainGraphSlot target, GameObject toAdd)
	{
		if(navInputV.ButtonsCount == 2)
		{
			navInputV.InsertButton((int)target.GetPosition(), toAdd);
		}
		else if(navInputV.ButtonsCount == 1)
		{
			if(target.GetPosition() == BtnBrainGraphSlot.Position.Down)
			{
				navInputV.InsertButton(0, toAdd);
			}
			else if(target.GetPosition() == BtnBrainGraphSlot.Position.Up)
			{
				navInputV.AddButton(toAdd);
			}
			else // Position == Middle
			{
				BtnBrainGraphSlot slotBelow = GetSlotAtPosition(BtnBrainGraphSlot.Position.Down);
				
				if(slotBelow && slotBelow.Clue != null)
				{
					navInputV.AddButton(toAdd);
				}
				else 
				{
					navInputV.InsertButton(0, toAdd);
				}
			}
		}
		else
		{
			navInputV.AddButton(toAdd);
		}
		
		toAdd.GetComponent<UICenterOnClick>().enabled = false;
	}

	private BtnBrainGraphSlot GetSlotAtPosition(BtnBrainGraphSlot.Position pos)
	{
		// Clue slots are matched to the current page by comparing the linked deduction's title
		// with the question subtitle; the first slot with the wanted position wins.
		string parentName = (string) m_question.GetSubTitle();

		for(int j= 0 ; j< m_BtnSlotsList.Count; ++j)
		{
			if(m_BtnSlotsList[j].IsClueSlot)
			{
				BtnBrainGraphSlot questionSlot = m_BtnSlotsList[j].GetLinkTarget;
				
				if(questionSlot)
				{
					string linkName = (string) ((BrainNodeDeduction)questionSlot.Node).Deductions.Title;
					
					if(parentName == linkName)
					{
						if(m_BtnSlotsList[j].GetPosition() == pos)
						{
							return m_BtnSlotsList[j];
						}
					}
				}
			}
		}

		return null;
	}

	//============================
	private void UpdateState(bool init)
	{
		if (m_question == null) return;

		//Validate immediately if a deduction is ok.
		if (!m_done)
		{
			// The first valid option of the current deduction becomes its GameDeduction, and only
			// when the deduction is ENABLED.
			BrainNodeDeduction deduction	= m_question.GetCurrentDeduction();
			BrainQuestion.NodeState state	= m_question.GetNodeState(deduction);
			if (state == BrainQuestion.NodeState.ENABLED)
			{
				for (int i = 0, count = deduction.Deductions.DeductionCount; i < count; ++i)
				{
					if (deduction.Deductions.GetDeduction(i).Valid)
					{
						deduction.GameDeduction = deduction.Deductions.GetDeduction(i);
						break;
					}
				}

				if (deduction.GameDeduction != null && deduction.GameDeduction.Valid)
				{
					// On a valid deduction: lock input, start the timer, empty the vertical pad
					// list, deselect, and mark the game state as exiting until OnDeductionFinished
					// resets it.
					LockInput(true);
					m_deductionTimer		= m_deductionDuration;

					if(AC.StateHandler.PadInput)
					{
						navInputV.Clear();
					}

					Select(null, false);

                    (Singleton<GameManager>.Instance.GameMode.CurrentState as SOLMEREN.GameState).ExitInProgress = true;
				}
			}
		}

		for (int i = 0; i < m_BtnCluesList.Count; ++i)
		{
			m_BtnCluesList[i].UpdateState();
		}
		
		for (int i = 0; i < m_BtnSlotsList.Count; ++i)
		{
			// Reset the tweenAnimation component on all slots.
			if (init)
			{
				m_BtnSlotsList[i].ResetTweenAnimation();
			}
			
			m_BtnSlotsList[i].UpdateState();
		}
	}

	/// <summary>
	/// Toggles UI input and every drag-scroll component under this object together.
	/// </summary>
	private void LockInput(bool locked)
	{
		SetInputEnabled(!locked, this);
		UIABCDragScrollView[] colliders = GetComponentsInChildren<UIABCDragScrollView>();
		for (int i = 0; i < colliders.Length; ++i)
		{
			colliders[i].enabled = !locked;
		}
	}
	
	private void InitMainBrain()
	{
		// Set before the null check so Update and OnSlotPanelUpdated don't retry when there is no
		// current question.
		m_panelInit						= true;
		
		m_question = Singleton<BrainMgr>.Instance.GetCurrentQuestion();
		if (m_question == null)
		{
			return;
		}
		
		// Smooth grid animation is turned off during the build so Reposition below snaps, then the
		// saved values are restored.
		bool clueScrollSmooth			= m_clues.GridComponent != null ? m_clues.GridComponent.animateSmoothly : false;
		bool slotScrollSmooth			= m_slots.GridComponent != null ? m_slots.GridComponent.animateSmoothly : false;
		if (m_clues.GridComponent != null) m_clues.GridComponent.animateSmoothly = false;
		if (m_slots.GridComponent != null) m_slots.GridComponent.animateSmoothly = false;

		m_done							= (m_question.state == BrainQuestion.State.Finished);

		// Clue buttons are reused by index when they exist, otherwise instantiated.
		List<BrainClue> clues			= Config<BrainClues>.Instance.GetCluesForQuestion(m_question);
		for (int i = 0; i < clues.Count; ++i)
		{
			AddBrainClue(i, clues[i], m_question, null);
		}
		
		List<BrainNodeDeduction> mainDeductions		= m_question.GetDeductions();
		List<BrainNodeDeduction> killerDeductions	= m_question.KillerReference != null ? m_question.KillerReference.GetDeductions() : null;

		// The reference graph is used only when it has as many deductions as the main one;
		// otherwise it is logged and dropped.
		if (killerDeductions != null && killerDeductions.Count != mainDeductions.Count)
		{
			Log.Error("Invalid killer profile reference");
			killerDeductions						= null;
		}
		
		// With a reference graph, the main graph sits a quarter panel height below the clip center
		// and the reference a quarter above; e.g. height 400 gives -100 and +100.
		float	yPos			= m_slots.Panel.finalClipRegion.y;
		float	panelHeight		= m_slots.Panel.finalClipRegion.w;
		// Built from the last deduction, so Page_0 holds the last deduction.
		for (int i = mainDeductions.Count - 1; i >= 0; --i)
		{
			GameObject page	= NGUITools.AddChild(m_slots.Grid());
			page.name		= "Page_" + m_slotGroups.Count;

			m_slotGroups.Add(new SlotGroup(page, mainDeductions[i]));
			AddDeduction(page, m_question, mainDeductions[i], yPos - (killerDeductions != null ? panelHeight * 0.25f : 0.0f), false);

			if (killerDeductions != null)
			{
				AddDeduction(page, m_question.KillerReference, killerDeductions[i], yPos + panelHeight * 0.25f, true);
			}
		}
		
		Select(null, true);

		UpdateTitle();
		UpdateState(true);

		LockInput(false);

		//Update buttons for the HideLastPage Rule.
		UpdateButtons();
		//this is so that UIGrid would resituate panels immediately (i.e. - UIPanel.UpdateLayout gets called)
		//		otherwise ScrollbarsDependOnState would hide it on the first even already
		if (m_clues.GridComponent != null)
		{
			m_clues.GridComponent.Reposition();
			m_clues.GridComponent.animateSmoothly = clueScrollSmooth;
		}
		if (m_slots.GridComponent != null)
		{
			m_slots.GridComponent.Reposition();
			m_slots.GridComponent.animateSmoothly = slotScrollSmooth;
		}

		if (m_clues.ScrollView != null)
		{
			m_clues.ScrollView.ResetPosition();
		}
		if (m_slots.ScrollView != null)
		{
			m_slots.ScrollView.ResetPosition();
		}

		// Snaps without animation to the page of the current deduction.
		CenterOnCurrentDeduction(null, false);

		BrainState state = (Singleton<GameManager>.Instance.GameMode.CurrentState as BrainState);
		if (state)
		{
			state.SetupFinished = true;
		}

		// Pad setup: buttons already in slots form the reversed, vertically inverted list; all
		// other clue buttons form the horizontal list.
		if(AC.StateHandler.PadInput )
		{
			List<BtnBrainClue> listCluesInSlots = new List<BtnBrainClue>();
			
			List<GameObject> listSlotInNavInput = new List<GameObject>();
			
			List<GameObject> listBrainCluesInNavInput = new List<GameObject>();
			
			for( int i =0; i <m_BtnSlotsList.Count; i++)
			{
				if(m_BtnSlotsList[i].Child != null)
				{
					listCluesInSlots.Add(m_BtnSlotsList[i].Child);

					m_BtnSlotsList[i].Child.gameObject.GetComponent<UICenterOnClick>().enabled = false;

					listSlotInNavInput.Add(m_BtnSlotsList[i].Child.gameObject);
				}
			}

			listSlotInNavInput.Reverse();

			navInputV.InvertVertical = true;
			navInputV.@delegate = OnSelectButtonV;
			navInputV.Init(listSlotInNavInput, true, 17); // true : center since it's the first value

		
			for( int i =0; i <m_BtnCluesList.Count; i++)
			{
				if (!listCluesInSlots.Contains(m_BtnCluesList[i])) // not in listScripbuttons in slots
				{
					listBrainCluesInNavInput.Add(m_BtnCluesList[i].gameObject);
				}
			}

			navInputH.@delegate = OnSelectButtonH;
			navInputH.Init(listBrainCluesInNavInput, true, 34);

			StartCoroutine("CenterFirstClue");

		}
		
	}

	/// <summary>
	/// Waits two end-of-frames before highlighting the middle clue: ButtonsCount / 2, so 5 gives 2
	/// and 4 gives 2.
	/// </summary>
	private IEnumerator CenterFirstClue()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if(navInputH != null)
		{
			navInputH.SetInitialValue((navInputH.ButtonsCount / 2 ));
		}
	}

	private void UpdateTitle()
	{
		if (m_title != null && m_question != null)
		{
			m_title.text = (string)m_question.GetSubTitle();
		}
	}

	/// <summary>
	/// Places the deduction node at x = radiusX / 2 (0 with no clues) and each clue i at angle
	/// aperture/2 - step*(i+0.5), where step = aperture/count, with x = nodeX - radiusX*cos and y =
	/// yPos + radiusY*sin. E.g. 160 degrees, two clues, radii 250/200: angles 40 and -40, clues at
	/// x about -66.5, y about ±128.6.
	/// </summary>
	private BtnBrainGraphSlot AddDeduction(GameObject page, BrainQuestion question, BrainNodeDeduction deduction, float yPos, bool reference)
	{
		List<BrainNodeClue> clues = GetClues(deduction);

		List<Transform> graphObjects = new List<Transform>();
		
		Vector3 deductionPos = new Vector3(clues.Count > 0 ? m_composition.m_ellipse.m_radiusX / 2f : 0, yPos);
		BtnBrainGraphSlot nodeSlot	= CreateGraphItem(question, deduction, page, reference);
		nodeSlot.SetGraphPosition(deductionPos, null, BtnBrainGraphSlot.Position.None);
		graphObjects.Add(nodeSlot.transform);

		float dirStep					= clues.Count > 0 ? m_composition.m_ellipse.m_aperture / clues.Count : 0;
		float minX						= deductionPos.x;
		for (int i = 0, count = clues.Count; i < count; ++i)
		{
			float startAngle			= m_composition.m_ellipse.m_aperture * 0.5f;
			float rad					= ((startAngle - dirStep * (0.5f + i)) * Mathf.PI / 180);
			Vector3 pos					= deductionPos;
			pos.x						-= m_composition.m_ellipse.m_radiusX * Mathf.Cos(rad);
			pos.y						+= m_composition.m_ellipse.m_radiusY * Mathf.Sin(rad);

			BtnBrainGraphSlot clueSlot	= CreateGraphItem( question, clues[i], page, reference);
			BtnBrainGraphSlot.Position position;
			// One clue is Middle, two are Up then Down, and more use the index cast to a position.
			if(clues.Count == 1)
			{
				position = BtnBrainGraphSlot.Position.Middle;
			}
			else if(clues.Count == 2)
			{
				position = i == 0 ? BtnBrainGraphSlot.Position.Up : BtnBrainGraphSlot.Position.Down;
			}
			else 
			{
				position = (BtnBrainGraphSlot.Position)i;
			}
			clueSlot.SetGraphPosition(pos, nodeSlot, position);
			graphObjects.Add(clueSlot.transform);

			minX						= Mathf.Min(minX, pos.x);
		}

		// mid is halfway between the leftmost clue and the node; subtracting it centers the graph.
		// From the example above, mid = 29.25, giving node at 95.75 and clues at -95.75. With no
		// clues, mid is 0 and nothing moves.
		float mid							= minX + (deductionPos.x - minX) * 0.5f;
		if (mid != 0)
		{
			for (int i = 0, count = graphObjects.Count; i < count; ++i)
			{
				graphObjects[i].localPosition -= new Vector3(mid, 0, 0);
			}
		}

        return nodeSlot;
	}

	/// <summary>
	/// Keeps only the children that are clue nodes, in child order.
	/// </summary>
	private List<BrainNodeClue> GetClues(BrainNodeDeduction deduction)
	{
		List<BrainNodeClue> clues = new List<BrainNodeClue>();
		for (int i = 0, count = deduction.ChildCount; i < count; ++i)
		{
			BrainNodeClue clue = deduction.GetChild(i) as BrainNodeClue;
			if (clue != null)
			{
				clues.Add(clue);
			}
		}
		return clues;
	}
	
	/// <summary>
	/// Destroys every clue button, slot and page, so the next InitMainBrain builds from empty
	/// lists; PrepareNext yields a frame before rebuilding.
	/// </summary>
	private void CleanMainBrain()
	{
		//clean clues
		
		for (int iBtn = 0; iBtn < m_BtnCluesList.Count; ++iBtn)
		{
			Destroy(m_BtnCluesList[iBtn].gameObject);
		}
		m_BtnCluesList.Clear();
		
		//clean slots
		for (int iBtn = 0; iBtn < m_BtnSlotsList.Count; ++iBtn)
		{
			Destroy(m_BtnSlotsList[iBtn].gameObject);
		}
		m_BtnSlotsList.Clear();
		
		//clean slot groups
		for (int i = 0; i < m_slotGroups.Count; ++i)
		{
			Destroy(m_slotGroups[i].m_root);
		}
		m_slotGroups.Clear();
	}
	
	/// <summary>
	/// Reuses the button at index or instantiates and inserts one; parent is null for strip clues
	/// and the slot object for reference clues.
	/// </summary>
	private void AddBrainClue(int index, BrainClue clue, BrainQuestion question, GameObject parent)
	{
		BtnBrainClue box = null;
		if (index >= m_BtnCluesList.Count)
		{
			GameObject newObj = m_clues.InstantiateElement();
			if (newObj)
			{
				box = newObj.GetComponent<BtnBrainClue>();
				if (box != null) 
				{
					m_BtnCluesList.Insert(index, box);
				}
			}
		}
		else
		{
			box = m_BtnCluesList[index];
		}
		
		if (box != null)
		{
			box.Init(index, clue, this, m_clues.m_oScrollPanel, question, parent);
		}
	}

	/// <summary>
	/// Reuses the slot already bound to this node, else instantiates one on the page; returns null
	/// if instantiation yields no slot component.
	/// </summary>
	private BtnBrainGraphSlot CreateGraphItem(BrainQuestion question, BrainNode node, GameObject parent, bool reference)
	{	
		int newIndex = -1;
		
		for (int i = 0, count = m_BtnSlotsList.Count; i < count && newIndex < 0; ++i)
		{
			if (m_BtnSlotsList[i].Node == node)
			{
				newIndex = i;
			}
		}

		if  (newIndex < 0)
		{		
			GameObject newObj = m_slots.InstantiateElement(parent);
			
			BtnBrainGraphSlot brainGraph	= newObj != null ? newObj.GetComponent<BtnBrainGraphSlot>() : null;
			if (brainGraph != null)
			{
				m_BtnSlotsList.Add(brainGraph);
				newIndex 					= m_BtnSlotsList.Count - 1;
			}
		}
		
		if (newIndex >= 0)
		{
			m_BtnSlotsList[newIndex].Init(newIndex, this, m_slots.m_oScrollPanel, question, node, reference);

			// A reference clue node also gets a clue button for its GoodClue, appended to the clue
			// list and parented to the slot.
			if (reference && node is BrainNodeClue)
			{
				AddBrainClue(m_BtnCluesList.Count, (node as BrainNodeClue).GoodClue, question, m_BtnSlotsList[newIndex].gameObject);
			}
		}

		return newIndex >= 0 ? m_BtnSlotsList[newIndex] : null;
	}
	
	/// <summary>
	/// Dismisses an active brain auto-help. If the question is now complete: mark finished, log the
	/// drop count, notify the manager and profile, and run the action list, leaving input locked.
	/// Otherwise input is unlocked, the exit flag cleared and HUD buttons enabled.
	/// </summary>
	private void OnDeductionFinished()
	{
		UpdateTitle();

        if (AutoHelp.activeInstance != null && AutoHelp.activeInstance is BrainAutoHelp)
        {
            BrainAutoHelp autoHelp = (AutoHelp.activeInstance as BrainAutoHelp);
            autoHelp.ResignSelf(true);
        }

		if (!m_done && m_question != null && m_question.IsCompleted())
		{
			m_done								= true;
			m_question.SetState(BrainQuestion.State.Finished);
			EventHitBuilder googleAnalyticsEvent	= new EventHitBuilder()
				.SetEventCategory("Brain")
				.SetEventAction(m_question.name)
				.SetEventLabel("Number of clues moved")
				.SetEventValue(m_question.NbDrops);

			ABCEntryPoint.GoogleAnalytics.LogEvent(googleAnalyticsEvent);
			
			Singleton<BrainMgr>.Instance.OnQuestionStateChanged();
			if (Profils.current != null)
			{
				Profils.current.datas.SetBrainCompleted(m_question.ActionList);
			}

			if (m_question.ActionList != null)
			{
				m_runtimeActionList				= AC.AdvGame.RunActionListAsset(m_question.ActionList);
			}
		}
		else
		{
			LockInput(false);
            (Singleton<GameManager>.Instance.GameMode.CurrentState as SOLMEREN.GameState).ExitInProgress = false;

			MainHUD.instance.ManageButtonActivation(true);
		}
	}
	
	private void Select(BtnElement element, bool immediate)
	{
		// A repeated non-null selection is ignored; null always refreshes.
		if (m_selection == element && element != null) return;
		
		m_selection = null;
		bool clueFound = false;
		
		for (int i = 0, iNb = m_BtnCluesList.Count; i < iNb; ++i)
		{
			m_BtnCluesList[i].Selected = m_BtnCluesList[i] == element;
			if (m_BtnCluesList[i].Selected)
			{
				m_selection = element;
				clueFound = (m_BtnCluesList[i].Clue != null && m_BtnCluesList[i].Clue.IsFound());
			}
		}
		
		BrainElement selectedElement		= SelectedElement;
		if (m_descTitle != null)
		{
			// Narrator and title are shown only for found clues; unfound clues show m_clueNotFound
			// and an empty heading.
			m_descTitle.text				= selectedElement != null && clueFound ? selectedElement.Narrator.txt : string.Empty;
		}
		
		if (m_descContent != null && selectedElement != null)
		{
			m_descContent.text				= clueFound ? selectedElement.Title.txt : m_clueNotFound;
            if (SelectClueSound) SelectClueSound.Play();

		}
		
		if (m_descNode != null)
		{
			m_descNode.SetActive(SelectedElement != null);
		}
	}
	
	//============================
	private void OnCenterSlot(GameObject centeredObject)
	{
		if (m_slotCenter == null)
			return;

		// Recenters on the current deduction when nothing is centered or the centered page has an
		// ACTIVATED child; an unknown centered object does neither.
		bool enableNext		= m_slotCenter.centeredObject == null;
		for (int i = 0, count = m_slotGroups.Count; i < count && !enableNext; ++i){
			if (m_slotCenter.centeredObject == m_slotGroups[i].m_root)
			{
				List<BrainNodeClue> notInitializedNodes = new List<BrainNodeClue>();

				for (int j = 0, jCount = m_slotGroups[i].m_deduction.ChildCount; j < jCount; ++j)
				{
					BrainNode clue						= m_slotGroups[i].m_deduction.GetChild(j);
					BrainQuestion.NodeState nodeState	= m_question.GetNodeState(clue);
					if (nodeState == BrainQuestion.NodeState.ACTIVATED)
					{
						enableNext						= true;
					}
					else if(clue is BrainNodeClue)
					{
						notInitializedNodes.Add(clue as BrainNodeClue);
					}
				}

				// only init if collection changed
				if(m_slotCenter.centeredObject != m_currentCenterOn)
				{	
					m_currentCenterOn = m_slotCenter.centeredObject;

					List<GameObject> listScriptButtons = new List<GameObject>();
					
					for( int j=0; j< notInitializedNodes.Count; j++)
					{
						for( int k=0; k<m_BtnCluesList.Count; ++k)
						{
							if(notInitializedNodes[j].GameClue == m_BtnCluesList[k].Clue)
							{
								listScriptButtons.Add(m_BtnCluesList[k].gameObject);
								break;
							}
						}

					}

					listScriptButtons.Reverse();

					if(navInputV != null && AC.StateHandler.PadInput)
					{
						navInputV.Init(listScriptButtons, true, 17);
					}
				}
				break;
			}
		}

		if (enableNext)
		{
			CenterOnCurrentDeduction(null, true);
		}

	}
	
	/// <summary>
	/// Returns true when a page for the current deduction exists and centering started or snapped.
	/// </summary>
	private bool CenterOnCurrentDeduction(SpringPanel.OnFinished onFinished, bool smooth)
	{
		if (m_slotCenter != null)
		{
			if (m_question == null)
			{
				m_question					= Singleton<BrainMgr>.Instance.GetCurrentQuestion();
			}

			BrainNodeDeduction	currentDeduction	= m_question.GetCurrentDeduction();

			for (int i = 0, count = m_slotGroups.Count; i < count; ++i)
			{
				if (currentDeduction == m_slotGroups[i].m_deduction)
				{
					if (smooth)
					{
						// onCenter is detached during CenterOn so OnCenterSlot is not called for
						// this move, then reattached; onFinished receives the callback for the end
						// of the spring.
						m_slotCenter.onCenter		= null;
						m_slotCenter.onFinished		= onFinished;
						m_slotCenter.CenterOn(m_slotGroups[i].m_root.transform);
						m_slotCenter.onCenter		+= OnCenterSlot;
					}
					else if (m_slots.ScrollView != null)
					{
						Vector3[] worldCorners		= m_slots.ScrollView.panel.worldCorners;
						// Corners 0 and 2 are opposite corners of the panel, so their average is
						// its world-space center.
						Vector3 panelCenter			= (worldCorners[2] + worldCorners[0]) * 0.5f;

						CenterOn(m_slots.ScrollView, m_slotGroups[i].m_root.transform, panelCenter);
						m_currentCenterOn			= m_slotGroups[i].m_root;
					}
					return true;
				}
			}

		}
		return false;
		
	}
	
	/// <summary>
	/// Moves the panel transform by the target's offset from the center and adds the same offset to
	/// clipOffset, so the visible region stays in place while the content shifts. Axes the scroll
	/// view can't move along are zeroed.
	/// </summary>
	private void CenterOn(UIScrollView scrollView, Transform target, Vector3 panelCenter)
	{
		if (target != null && scrollView != null && scrollView.panel != null && scrollView.panel != null)
		{
			Transform t				= scrollView.panel.cachedTransform;
			Vector3 localPanelTarget= t.InverseTransformPoint(target.position);
			Vector3 localPanelCenter= t.InverseTransformPoint(panelCenter);
			Vector3 displayVec		= localPanelTarget - localPanelCenter;
			
			if (!scrollView.canMoveHorizontally)
				displayVec.x = 0f;
			
			if (!scrollView.canMoveVertically)
				displayVec.y = 0f;
			
			displayVec.z			= 0f;
			t.localPosition			-= displayVec;
			
			Vector4 co				= scrollView.panel.clipOffset;
			co.x					+= displayVec.x;
			co.y					+= displayVec.y;
			scrollView.panel.clipOffset = co;
		}
	}
	
	//============================
	public void OnButtonUp()
	{
		// Up shows the previous question and Down the next; both fade out, clean, wait a frame,
		// rebuild, then fade in.
		Singleton<BrainMgr>.Instance.PrevQuestion();
		ChangeQuestion();
	}
	
	//============================
	public void OnButtonDown()
	{
		Singleton<BrainMgr>.Instance.NextQuestion();
		ChangeQuestion();
	}
	
	//============================
	private void ChangeQuestion()
	{
		Fade.Start(FADE.OUT, ABC_GameMode.FadeDuration, FadeTerminated);
	}
	//============================
	private void FadeTerminated(FADE fade)
	{
		if (fade == FADE.OUT)
		{
			CleanMainBrain();
			StartCoroutine("PrepareNext");
		}
	}
	//============================
	private IEnumerator PrepareNext()
	{
		yield return new WaitForEndOfFrame();
		InitMainBrain();
		Fade.Start(FADE.IN, ABC_GameMode.FadeDuration);



	}

	//============================
	// Audio
	//============================
	public void PlayDropClueSound()
	{
		if( DropClueSound)
		{
			DropClueSound.Play();
		}
	}

    //============================
    private void OnSelectButtonH(AnimationOrTween.Trigger trigger, GameObject button)
    {
		// Hovering a horizontal button locks vertical navigation, sends OnClick to the button and
		// selects it; leaving clears the selection. OnSelectButtonV mirrors this.
		if( trigger == AnimationOrTween.Trigger.OnHoverTrue)
		{
			navInputV.Locked = true;
			BtnElement element = button.GetComponent<BtnElement>();
			UICamera.Notify(element.gameObject, "OnClick", true);

			Select(element, false);
		}
		else if( trigger == AnimationOrTween.Trigger.OnHoverFalse)
		{
			Select(null, false);
		}
    }
    
    //============================
    private void OnSelectButtonV(AnimationOrTween.Trigger trigger, GameObject button)
    {
		if( trigger == AnimationOrTween.Trigger.OnHoverTrue)
		{
			navInputH.Locked = true;
			BtnElement element = button.GetComponent<BtnElement>();
			UICamera.Notify(element.gameObject, "OnClick", true);

			Select(element, false);
		}
		else if( trigger == AnimationOrTween.Trigger.OnHoverFalse)
		{
			Select(null, false);
		}
    }

	/// <summary>
	/// Pairs a page root object with the deduction drawn on it; OnCenterSlot and
	/// CenterOnCurrentDeduction use it to map between pages and deductions.
	/// </summary>
	public class SlotGroup
	{
		public GameObject			m_root;
		public BrainNodeDeduction	m_deduction;

		//============================
		public SlotGroup(GameObject root, BrainNodeDeduction deduction)
		{
			m_root			= root;
			m_deduction		= deduction;
		}
	}
}
