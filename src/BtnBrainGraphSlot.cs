/*
 * One node of a question's deduction graph, shown either as a clue slot or as a deduction slot.
 * Init binds it to a BrainQuestion node and gives deduction nodes a BrainDeductionItem child.
 * SetGraphPosition then places it and records its link target and pad hint. UpdateState turns the
 * node state into lock textures, deduction item visibility and link widgets. The Clue setter
 * writes assignments into the question and reports them to BrainMainUI.OnChanged. Each frame
 * UpdateLinks stretches the visible link toward the target slot. Reference slots are locked and
 * report DISABLED unless their node is ACTIVATED.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BtnBrainGraphSlot : BtnElement, UITexturePatternKeys
{
	#region Delegate

	public delegate void OnChanged(BrainQuestion question, BrainNode node);

	#endregion

	#region Sprite Flags

	public enum Sprite
	{
		ENABLED  = 0,
		LOCK_CLUE = 1,
		LOCK_DEDUCTION = 2,
	}

	#endregion

	#region Table Data
	
	[SerializeField]
	private UITexturePattern m_texturePattern = null;
	
	[SerializeField]
	private UISprite m_content = null;
	
	[SerializeField]
	private float m_contentWidth = 0f;

	[SerializeField]
	private GameObject m_deductionPrefab = null;
	
	[SerializeField]
	private UITweener m_tweener = null;

    /// <summary>
    /// Platform Pad Settings
	/// Up = 0,
	/// Middle = 1,
	/// Down = 2,
    /// </summary>
	[SerializeField]
    private PlatformTexturePattern[] m_Pad = null;

	#endregion

	#region Non Serialized Data

	private BrainQuestion m_question = null;
	private BrainNode m_node = null;
	private BrainDeductionItem m_deductionItem = null;
	private BrainMainUI m_mainPage = null;
	/// <summary>
	/// Set by Init. It makes the slot locked and forces DISABLED in GetState unless the node is
	/// ACTIVATED.
	/// </summary>
	private bool m_reference = false;
	/// <summary>
	/// Re-read through OnChildrenChanged, which BtnBrainClue calls whenever it enters or leaves
	/// this slot.
	/// </summary>
	private BtnBrainClue m_child = null;
	/// <summary>
	/// Handle of the one-shot onFinished callback registered when a deduction reveal tween starts.
	/// While it is non-null, the reveal is still pending.
	/// </summary>
	private EventDelegate m_tweenDeduction = null;
	/// <summary>
	/// Stops a repeated Init from shrinking the sprites a second time.
	/// </summary>
	private bool m_handheldResized = false;

	#endregion

	#region Position

	public enum Position
	{
		None = -1,
		Up = 0,
		Middle = 1,
		Down = 2,
	}

	private Position m_pos;

	public Position GetPosition() { return m_pos; }

	#endregion

	#region Links

	/// <summary>
	/// m_default shows while the parent deduction is not ACTIVATED and m_valid once it is. m_target
	/// is assigned at runtime by SetGraphPosition.
	/// </summary>
	[Serializable]
	public class Links
	{
		public UIWidget	 m_default = null;
		public UIWidget  m_valid   = null;

		[NonSerialized]
		public BtnBrainGraphSlot m_target   = null;
	}

	[SerializeField]
	private Links m_links = new Links();

	#endregion

    #region Animations

    [SerializeField]
	private float m_minAnimSpeed = 1.0f;
	
    [SerializeField]
    private float m_maxAnimSpeed = 1.0f;

    #endregion

    #region Getters/Setters

    public BtnBrainClue Child { get { return m_child; } }
	public string[] Keys { get { return Enum.GetNames(typeof(Sprite)); } }
	public BrainNode Node { get { return m_node; } }

	/// <summary>
	/// Example: m_contentWidth 200 with content x scale 0.5 gives 100. Without m_content it stays
	/// 200.
	/// </summary>
	public float ContentWidth
	{
		get
		{ 
			return m_contentWidth * (m_content != null ? m_content.transform.localScale.x : 1f);
		}
	}

	public bool IsLocked { get { return m_reference; } }
	public bool IsClueSlot { get { return m_node is BrainNodeClue; } }
	public bool IsDeductionSlot { get { return m_node is BrainNodeDeduction; } }

	/// <summary>
	/// Refused for locked slots and when the parent deduction is ACTIVATED. Clearing with null
	/// always reaches the question, but a clue is only stored while the slot is not DISABLED. Only
	/// clue nodes are written.
	/// </summary>
	public BrainClue Clue
	{
		get
		{
			BrainNodeClue nodeClue = m_node as BrainNodeClue;
			
			return nodeClue != null ? nodeClue.GameClue : null;
		}
		
		set
		{
			if (!CanAcceptClue())
			{
				return;
			}
			
			if (value == null || GetState() != BrainQuestion.NodeState.DISABLED)
			{
				BrainNodeClue node = m_node as BrainNodeClue;
				
				if (node != null)
				{
					m_question.SetGameClue(node, value);

					if (m_tweener != null)
					{
						// The tween plays forward when a clue is placed and backward when the slot
						// is cleared.
						m_tweener.Play(value != null);
					}

					UpdateState();

					if (m_mainPage != null)
					{
						m_mainPage.OnChanged(m_question, m_node);
					}
				}
			}
		}
	}

	public bool CanAcceptClue()
	{
		if (IsLocked)
		{
			return false;
		}

		BrainNode deductionNode = m_question.Root.GetParent(m_node);

		if (m_question.GetNodeState(deductionNode) == BrainQuestion.NodeState.ACTIVATED)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Drops any pending reveal callback and jumps the tween to its end pose. The pose is 1 when
	/// the node is ACTIVATED, or ENABLED with a clue, and 0 otherwise.
	/// </summary>
	public void ResetTweenAnimation()
	{
		if (m_tweener != null)
		{
			EventDelegate.Remove(m_tweener.onFinished, m_tweenDeduction);
			m_tweenDeduction = null;

			BrainQuestion.NodeState state = GetState();
			m_tweener.Sample(state == BrainQuestion.NodeState.ACTIVATED || (state == BrainQuestion.NodeState.ENABLED && Clue != null) ? 1 : 0, true);
		}
	}

	public BrainDeduction.Deduction Deduction
	{
		get
		{
			BrainNodeDeduction nodeDeduction = m_node as BrainNodeDeduction;
			
			return nodeDeduction != null ? nodeDeduction.GameDeduction : null;
		}
	}

	public void OnChildrenChanged()
	{
		m_child = GetComponentInChildren<BtnBrainClue>();
	}
	
	public BrainQuestion.NodeState GetState()
	{		
		BrainQuestion.NodeState state = m_question.GetNodeState(m_node);
		
		if (m_reference && state != BrainQuestion.NodeState.ACTIVATED)
		{
			state = BrainQuestion.NodeState.DISABLED;
		}
		
		return state;
	}

    #endregion

    #region Main Methods

    /// <summary>
    /// Init can run again with another node. A deduction item is created once and reused, and it is
    /// destroyed if the node turns out to be a clue node.
    /// </summary>
    public void Init(int ident, BrainMainUI menuParent, GameObject dragPanel, BrainQuestion question, BrainNode node, bool reference)
	{
		base.Init(ident, menuParent.gameObject, dragPanel);
		
		m_question = question;
		m_node = node;
		m_mainPage = menuParent;
		m_reference = reference;

		if (IsDeductionSlot && m_deductionPrefab != null && m_deductionItem == null)
		{
			m_deductionItem = NGUITools.AddChild(gameObject, m_deductionPrefab).GetComponent<BrainDeductionItem>();
			m_deductionItem.transform.localPosition = Vector3.zero;
		}
		else if (IsClueSlot && m_deductionItem != null)
		{
			NGUITools.Destroy(m_deductionItem.gameObject);
			m_deductionItem = null;
		}

		UpdateState();
		UpdateLinks();
		// ResetTweenAnimation runs last. It removes the reveal callback that UpdateState may have
		// registered and samples the tween straight to its end pose.
		ResetTweenAnimation();
		if (QASettings.platformType == PLATFORM_TYPE.HANDHELD && !m_handheldResized)
		{
			var spritelist = gameObject.transform.GetComponentsInChildren<UISprite>();
			foreach(UISprite ussprite in spritelist)
			{
				ussprite.width = 70*ussprite.width/100; //avoiding Int/Float conversion
			}
			m_handheldResized = true;
		}
	}

	/// <summary>
	/// The link target must be set before UpdateState and UpdateLinks, because both depend on
	/// HasLinkTarget.
	/// </summary>
	public void SetGraphPosition(Vector3 position, BtnBrainGraphSlot linkTarget, Position pos)
	{
		m_pos = pos;
		transform.localPosition = position;
		m_links.m_target = linkTarget;

		UpdateState();
		UpdateLinks();

        PlayAnimation();

        if(AC.StateHandler.PadInput)
        {
            ActivatePad(pos);
        }
        else
        {
            DeactivatePad();
        }
	}

    /// <summary>
    /// Shows only the pad entry for this position (Up 0, Middle 1, Down 2). None (-1), or an index
    /// past the array, leaves every entry hidden.
    /// </summary>
    private void ActivatePad(Position pos)
    {
        int index = (int)pos;
        DeactivatePad();
        if (index >= 0 && index < m_Pad.Length)
        {
            m_Pad[index].gameObject.SetActive(true);
        }
    }

    private void DeactivatePad()
    {
        for (int i = 0; i < m_Pad.Length; i++)
        {
            m_Pad[i].gameObject.SetActive(false);
        }
    }

	public void UpdateState()
	{
		BrainQuestion.NodeState state = GetState();

		switch (state)
		{
			case BrainQuestion.NodeState.DISABLED:
				
				// Locked slots get the lock texture for their node kind, and any deduction reveal
				// is cancelled.
				DeductionNodeActive = false;

				if (IsClueSlot)
				{
					ChangeTexture(Sprite.LOCK_CLUE);
				}
				else if (IsDeductionSlot)
				{
					ChangeTexture(Sprite.LOCK_DEDUCTION);
				}
				else
				{
					Galnovo.Assertion.Check(false, "Invalid node");
				}

				break;
				
			case BrainQuestion.NodeState.ENABLED:
			case BrainQuestion.NodeState.ACTIVATED:

				// An enabled deduction slot with a chosen deduction plays its reveal. Every other
				// enabled slot shows the ENABLED sprite.
				if (Deduction != null)
				{
					DeductionNodeActive = true;
				}
				else
				{
					DeductionNodeActive = false;

					ChangeTexture(Sprite.ENABLED);
				}
				
				break;
				
			default:
				Galnovo.Assertion.Check(false, "Invalid state");
				break;
		}
        
		// The links follow the parent's state: the default link while the parent deduction is not
		// ACTIVATED, the valid link once it is, and neither without a link target.
		BrainNode parent = m_question.Root.GetParent(m_node);
		bool nodeIsRoot = parent == null;
		bool deductionIsActivated = m_question.GetNodeState(parent) == BrainQuestion.NodeState.ACTIVATED;

		GameUI.SetActive(m_links.m_default, HasLinkTarget && !deductionIsActivated);
		GameUI.SetActive(m_links.m_valid, HasLinkTarget && deductionIsActivated);

		if (m_deductionItem != null)
		{
			// The "next" arrows appear only on non-root deduction slots of questions that are not
			// a killer profile, and the answer text only once the node is ACTIVATED.
			bool validDed = !nodeIsRoot && IsDeductionSlot && !m_question.IsKillerProfile;
			NGUITools.SetActive(m_deductionItem.DefaultNext, validDed && state != BrainQuestion.NodeState.ACTIVATED);
			NGUITools.SetActive(m_deductionItem.ValidNext, validDed && state == BrainQuestion.NodeState.ACTIVATED);
			NGUITools.SetActive(m_deductionItem.DefaultAnswer, IsDeductionSlot && state == BrainQuestion.NodeState.ACTIVATED);

			NGUITools.SetActive(m_deductionItem.DefaultQuestion, IsDeductionSlot);

			BrainNodeDeduction ded = m_node as BrainNodeDeduction;
			SetText(m_deductionItem.DefaultQuestion, ded != null ? ded.Deductions.Title : string.Empty);
			SetText(m_deductionItem.DefaultAnswer, Deduction != null ? Deduction.Content.Title : string.Empty);
		}
	}

	public void OnHoverOver(BtnBrainClue btnClue)
	{
		if (CanAcceptClue(btnClue) && m_tweener != null)
		{
			m_tweener.Play(true);
		}
	}

	public void OnHoverOut(BtnBrainClue btnClue)
	{
		if (CanAcceptClue(btnClue) && m_tweener != null)
		{
			m_tweener.Play(false);
		}
	}

	bool HasLinkTarget { get { return m_links.m_target != null; } }

    public BtnBrainGraphSlot GetLinkTarget { get { return m_links.m_target; } }

	/// <summary>
	/// True for an empty, ENABLED clue slot. Also true for the slot holding this very clue while it
	/// is being dragged out, so the hover tween plays on its source slot too.
	/// </summary>
	bool CanAcceptClue(BtnBrainClue btnClue)
	{
		return (IsClueSlot && Clue == null && GetState() == BrainQuestion.NodeState.ENABLED) || 
			   (m_child == btnClue && btnClue.IsDragging);
	}

	/// <summary>
	/// Only affects deduction slots, and any pending reveal callback is removed first. Activating
	/// with a tweener plays it and shows the deduction item when it finishes. Without a tweener, or
	/// when deactivating, the item is toggled at once.
	/// </summary>
	bool DeductionNodeActive
	{
		set
		{
			if (IsDeductionSlot)
			{
				if (m_tweener != null)
				{
					EventDelegate.Remove(m_tweener.onFinished, m_tweenDeduction);
				}
				m_tweenDeduction = null;

				if (value && m_tweener != null)
				{
					m_tweenDeduction = EventDelegate.Add(m_tweener.onFinished, OnTweenerFinished, true);
					m_tweener.Play(value);
				}
				else
				{
					if (m_deductionItem != null)
					{
						NGUITools.SetActive(m_deductionItem.Item, value);
					}
				}
			}
		}
	}

	void OnTweenerFinished()
	{
		// The m_tweenDeduction check makes a callback that was cancelled, or replaced by a later
		// state change, do nothing.
		if (IsDeductionSlot)
		{
			if (m_tweenDeduction != null && m_deductionItem != null)
			{
				NGUITools.SetActive(m_deductionItem.Item, true);
			}
		}
	}

	void SetText(GameObject node, string text)
	{
		if (node != null)
		{
			UILabel textEx = node.GetComponentInChildren<UILabel>();

			if (textEx != null)
			{
				textEx.text = text;
			}
		}
	}

    #endregion

    #region Update Methods

    void PlayAnimation()
	{
		Animation oAnimation = this.GetComponent<Animation>();
		if(oAnimation != null)
		{
			// Min and max are reordered, so swapped inspector values still give a valid range.
			// Each state then starts at a random time in 0..1 at a random speed within that range.
			float minAnimSpeed	= Mathf.Min(m_maxAnimSpeed, m_minAnimSpeed);
			float maxAnimSpeed	= Mathf.Max(m_maxAnimSpeed, m_minAnimSpeed);
			foreach (AnimationState state in oAnimation)
			{
				state.time = UnityEngine.Random.Range(0.0f,1.0f);
				state.speed = UnityEngine.Random.Range(minAnimSpeed,maxAnimSpeed);
			}
		}

        // Play local animation
	    Galnovo.LocalAnimation localAnim = this.GetComponent<Galnovo.LocalAnimation>();
        if(localAnim != null)
        {
            localAnim.Play(PlayMode.StopAll);
        }
	}

	#endregion

    #region Unity Methods

    void Update()
	{
		UpdateLinks();
	}

	/// <summary>
	/// Example: slot at (0,0,0), target at (100,0,0) with ContentWidth 80. The end point is pulled
	/// back by 10 to (90,0,0), so the link gets local position (45,0,0) and width 90, and is
	/// rotated so its x axis points along dir. The default link wins when both links are active.
	/// </summary>
	void UpdateLinks()
	{		
		if (HasLinkTarget)
		{
			UIWidget link = null;

			if (m_links.m_default != null && m_links.m_default.gameObject.activeSelf)
			{
				link = m_links.m_default;
			}
			else if (m_links.m_valid != null && m_links.m_valid.gameObject.activeSelf)
			{
				link = m_links.m_valid;
			}

			if (link == null)
			{
				return;
			}

			Vector3 from = transform.localPosition;
			Vector3 to = m_links.m_target.transform.localPosition;
			Vector3 dir = to - from;
			Vector3 normal = dir.normalized;

			to -= normal * (0.125f  * m_links.m_target.ContentWidth);
            
			dir = to - from;
			link.transform.localPosition = 0.5f * (dir);
			link.SetDimensions(Mathf.CeilToInt(dir.magnitude), Mathf.CeilToInt(link.localSize.y));
			link.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.Cross(Vector3.forward, dir));
		}

		if (m_deductionItem != null)
		{
			// Places the "next" arrows half the content width to the right of the slot centre.
			m_deductionItem.DefaultNext.transform.localPosition = new Vector3(ContentWidth * 0.5f, 0f, 0f);
			m_deductionItem.ValidNext.transform.localPosition = new Vector3(ContentWidth * 0.5f, 0f, 0f);
		}
	}

	/// <summary>
	/// The enum values are used directly as pattern indices, matching the order Keys returns.
	/// </summary>
	void ChangeTexture(Sprite sprite)
	{
		if (m_texturePattern != null)
		{
			m_texturePattern.ChangeTexture((int)sprite);
		}
	}
    
    #endregion
}
