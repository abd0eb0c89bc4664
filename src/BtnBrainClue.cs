/*
 * One clue card on the brain board. It lives in the clue list or in a graph slot, both chosen by
 * BrainMainUI.GetParent, unless Init gives it a fixed parent; then it is a display-only copy that
 * never drags. UpdateState reparents the card and notifies the old and new BtnBrainGraphSlot
 * through OnChildrenChanged. It then snaps or re-grids the position and enables dragging only for
 * found clues whose deduction is not activated in an uncompleted question. While a drag is under
 * way, Update keeps the hovered slot's highlight in sync. On drop, PlaceOnSlot either assigns the
 * clue to the slot or hands it back to BrainMainUI.ResetClue.
 */
using System.Collections.Generic;
using UnityEngine;

public class BtnBrainClue : BtnElement
{
	#region Table Data

	[SerializeField]
	private TweenAlpha   m_selection = null;

	[SerializeField]
	private GameObject   m_itemPrefab = null;

	[SerializeField]
	private GameObject   m_identifier = null;

	#endregion

	#region Non-Serialized Data

	/// <summary>
	/// Found in the visual child that Awake instantiates from m_itemPrefab. It stays null without a
	/// prefab, and the ChangeTexture overloads then do nothing.
	/// </summary>
	private UITexturePattern m_texturePattern = null;
    private UIACDragDropItem m_dragItem = null;
	/// <summary>
	/// The drag restriction the prefab came with, captured in Awake and reapplied whenever the clue
	/// is back in the list.
	/// </summary>
	private UIDragDropItem.Restriction m_dragRestriction;
	private BrainClue m_clue = null;
	private BrainQuestion m_question = null;
	private BrainMainUI m_mainPage = null;
	private bool m_selected = false;
	/// <summary>
	/// When set, the clue stays under this object, is never draggable, and is visible only while
	/// the question uses it.
	/// </summary>
	private GameObject m_parent = null;
	private bool m_drag = false;
	/// <summary>
	/// Slots that may be showing this clue's hover state; ClearHoverSlots sends OnHoverOut to each
	/// one and empties the list.
	/// </summary>
	private List<BtnBrainGraphSlot> m_hoverSlots = new List<BtnBrainGraphSlot>();

	#endregion

	#region Getters/Setters

	public BrainClue Clue { get { return m_clue; } }
	public bool IsDragging { get { return m_drag; } }

	/// <summary>
	/// Setting the value plays the selection alpha tween forward when selected and backward when
	/// deselected.
	/// </summary>
	public bool Selected
	{
		get
		{
			return m_selected;
		}
		set
		{
			m_selected = value;

			if (m_selection != null)
			{
				m_selection.Play(m_selected);
			}
		}
	}

	#endregion

	#region Public Methods

	public void Init(int id, BrainClue clue, BrainMainUI menuParent, GameObject dragPanel, BrainQuestion question, GameObject parent)
	{
		// Stores references first, because UpdateState and OnClueChanged both read m_clue,
		// m_question and m_parent.
		base.Init(id, menuParent.gameObject, dragPanel);

		m_clue = clue;
		m_question = question;
		m_mainPage = menuParent;
		m_parent = parent;

		UpdateState();
        OnClueChanged();
	}

	/// <summary>
	/// Picture indices are shifted past the BrainTextureKeys.Sprite entries, so they line up with
	/// the atlas key order that BrainTextureKeys.Keys builds.
	/// </summary>
	public void ChangeTexture(BrainElement.Picture picture)
	{
		if (m_texturePattern != null)
		{
			m_texturePattern.ChangeTexture(BrainTextureKeys.GetTextureIndex(picture));
		}
	}

	public void ChangeTexture(BrainTextureKeys.Sprite sprite)
	{
		if (m_texturePattern != null)
		{
			m_texturePattern.ChangeTexture(BrainTextureKeys.GetTextureIndex(sprite));
		}
	}

	public void UpdateState()
	{	
		BrainNodeClue clueNode;

        // Parenting
        bool isUsed = IsUsed(out clueNode);
        // A fixed parent takes priority; otherwise BrainMainUI chooses the container for this
        // clue.
        GameObject parent = m_parent != null ? m_parent : m_mainPage.GetParent(m_clue);

        // This only runs on a real parent change. The old slot is told before the card leaves and
        // the new slot after it arrives, so each re-reads its Child.
        if (parent.transform != transform.parent)
        {
            BtnBrainGraphSlot prevGraphSlot = transform.parent != null ? transform.parent.GetComponent<BtnBrainGraphSlot>() : null;

            if (prevGraphSlot != null)
            {
                prevGraphSlot.OnChildrenChanged();
            }
            
			transform.parent = parent.transform;
			NGUITools.MarkParentAsChanged(gameObject);


			BtnBrainGraphSlot newGraphSlot = parent != null ? parent.GetComponent<BtnBrainGraphSlot>() : null;

			if (newGraphSlot != null)
			{
				newGraphSlot.OnChildrenChanged();
			}
		}

        // Positioning
        if (isUsed)
        {
            // A slotted clue sits at the slot origin, and its SpringPosition is turned off so it
            // does not pull the card away from zero.
            SpringPosition sp = GetComponent<SpringPosition>();

            if (sp)
            {
                sp.enabled = false;
            }

            transform.localPosition = Vector3.zero;
        }
        else
        {
            // Back in a list, the grid re-lays out its children on its next update.
            UIGrid grid = parent.GetComponent<UIGrid>();

            if (grid != null)
            {
                grid.repositionNow = true;
            }
        }


		// Parent reset
		if (m_parent == null)
		{
			// The clue node's parent in the question tree is its deduction. While that deduction
			// is ACTIVATED, the clue stays where it is.
			BrainNode deductionNode = clueNode != null ? m_question.Root.GetParent(clueNode) : null;
			bool deductionNodeActive = deductionNode != null ? (m_question.GetNodeState(deductionNode) == BrainQuestion.NodeState.ACTIVATED) : false;
			bool isClueFound = m_clue.IsFound();

			// Example: a found clue in a slot whose deduction is ENABLED, in an uncompleted
			// question, is draggable. Once that deduction becomes ACTIVATED it is not, and a clue
			// that has not been found never is.
			DragItemActive = isClueFound && !(deductionNodeActive || m_question.IsCompleted());

			if (m_dragItem != null)
			{
				// A slotted clue drags without restriction, while a clue in the list keeps the
				// restriction captured in Awake.
				m_dragItem.restriction = isUsed ? UIDragDropItem.Restriction.None : m_dragRestriction;
			}
		}
		else
		{
			DragItemActive = false;
		}
	}

	/// <summary>
	/// Write-only; it turns the drag component on or off when one exists.
	/// </summary>
	protected bool DragItemActive
	{
		set
		{
			if (m_dragItem != null)
			{
				m_dragItem.enabled = value;
			}
		}
	}

	#endregion

	#region Unity Methods
    
	/// <summary>
	/// Builds the visual child, then caches the drag component, sets acLocalSlot to 1, registers
	/// this object as its listener and records its original restriction.
	/// </summary>
	protected void Awake()
	{
		if (m_itemPrefab != null)
		{
            GameObject child = NGUITools.AddChild(gameObject, m_itemPrefab);
            m_texturePattern = child.GetComponentInChildren< UITexturePattern>();
		}

        m_dragItem = GetComponentInChildren<UIACDragDropItem>();

		if (m_dragItem != null)
		{
            m_dragItem.acLocalSlot = 1;
			m_dragItem.RegisterListener(gameObject, true);
			m_dragRestriction = m_dragItem.restriction;
		}
		if (QASettings.platformType == PLATFORM_TYPE.HANDHELD)
		{
		    var spritelist = gameObject.transform.GetComponentsInChildren<UISprite>();
		    foreach(UISprite ussprite in spritelist)
		    {
                // On handhelds every child sprite is shrunk to 70% of its width with integer math,
                // for example 101 becomes 7070/100 = 70.
                ussprite.width = 70*ussprite.width/100; //avoiding Int/Float conversion
		    }
		}
	}
    /// <summary>
    /// Refreshes the identifier badge, the picture and the visibility. Found clues are shown by
    /// their picture and clues not yet found by CLUE_MISSING. Copies with a fixed parent are shown
    /// only while the question uses the clue.
    /// </summary>
    public void OnClueChanged()
    {
        // Clue identifier
        bool isFound = m_clue.IsFound();
        int index;
        int sameCluesCount = GetSameCluesCount(m_clue, out index);

        // The badge only appears when several clues of this question share a picture. Example:
        // three clues with the same picture, this one second in config order, gives identifier
        // texture index 1.
        if (isFound && sameCluesCount > 1)
        {
            UITexturePattern identifierTexture = m_identifier != null ? m_identifier.GetComponent<UITexturePattern>() : null;

            if (identifierTexture != null)
            {
                identifierTexture.ChangeTexture(index);
            }

            NGUITools.SetActive(m_identifier, true);
        }
        else
        {
            NGUITools.SetActive(m_identifier, false);
        }

        // Clue picture
        if (isFound)
        {
            ChangeTexture(m_clue.BrainPicture);
        }
        else
        {
            ChangeTexture(BrainTextureKeys.Sprite.CLUE_MISSING);
        }
        // Show/Hide
        BrainNodeClue clueNodeBis;

        NGUITools.SetActive(gameObject, m_parent == null || IsUsed(out clueNodeBis));
    }
    /// <summary>
    /// Delegates to the question. clueNode receives the node holding this clue when it is used.
    /// </summary>
    protected bool IsUsed(out BrainNodeClue clueNode)
    {
        clueNode = null;

        return m_question.IsUsed(m_clue, out clueNode);
    }

    /// <summary>
    /// Counts the clues configured for this question that share this clue's BrainPicture, including
    /// this clue. index receives this clue's zero-based rank among them and stays 0 if the clue is
    /// not in the list; a null clue gives a count of 0.
    /// </summary>
    protected int GetSameCluesCount(BrainClue clue, out int index)
    {
        index = 0;
        int nb = 0;

        if (clue != null)
        {
            List<BrainClue> brainClues = Config<BrainClues>.Instance.GetCluesForQuestion(m_question);

            for (int c = 0, d = brainClues.Count; c < d; c++)
            {
                if (brainClues[c].BrainPicture == clue.BrainPicture)
                {
                    if (brainClues[c] == clue)
                    {
                        index = nb;
                    }

                    nb++;
                }
            }
        }

        return nb;
    }

	/// <summary>
	/// Only acts while dragging over UI. Entering a new slot sends hover-out to the previous slots
	/// and hover-over to the new one, and UI outside any slot clears them all. Staying over the
	/// same slot changes nothing.
	/// </summary>
	protected void Update()
	{
		if (m_drag && UICamera.isOverUI)
		{
			BtnBrainGraphSlot slot = UICamera.hoveredObject.GetComponentInParent<BtnBrainGraphSlot>();

			if (slot != null)
			{
				if (!m_hoverSlots.Contains(slot))
				{
					ClearHoverSlots();

					m_hoverSlots.Add(slot);
					slot.OnHoverOver(this);
				}
			}
			else
			{
				ClearHoverSlots();
			}
		}
	}

	protected void ClearHoverSlots()
	{
		for (int s = 0; s < m_hoverSlots.Count; s++)
		{
			m_hoverSlots[s].OnHoverOut(this);
		}

		m_hoverSlots.Clear();
	}

	#endregion

	#region Ugui Methods

	/// <summary>
	/// The clue's current slot is recorded without OnHoverOver, so that moving off it later still
	/// sends it OnHoverOut.
	/// </summary>
	protected void OnItemDragStart(object param)
	{
		m_drag = true;

		GameObject parent = m_parent != null ? m_parent : m_mainPage.GetParent(m_clue);
		BtnBrainGraphSlot graphSlot = parent != null ? parent.GetComponentInChildren<BtnBrainGraphSlot>() : null;

		if (graphSlot != null && !m_hoverSlots.Contains(graphSlot))
		{
			m_hoverSlots.Add(graphSlot);
		}
	}

	/// <summary>
	/// Expects param to be an object[] holding the drag item and the drop area. Any other shape
	/// skips placement, but hover slots are still cleared. A drop outside any slot passes null,
	/// which resets the clue.
	/// </summary>
	protected void OnItemDragEnd(object param)
	{
		m_drag = false;

		object[] parameters = param as object[];

		if (parameters != null)
		{
			if (parameters.Length == 2)
			{
				UIACDragDropItem dragItem = parameters[0] as UIACDragDropItem;

				if (dragItem != null)
				{
					GameObject dropArea = parameters[1] as GameObject;

					BtnBrainGraphSlot target = dropArea != null ? dropArea.GetComponentInParent<BtnBrainGraphSlot>() : null;
					PlaceOnSlot(target);
				}
			}
		}

		ClearHoverSlots();
    }

	#endregion
	
	#region Event Methods

	/// <summary>
	/// A locked slot counts as no target. Otherwise the clue is offered through the slot's Clue
	/// setter, which may refuse it. The target.Clue check afterwards catches a refusal and sends
	/// the clue back to the list. The drop sound and NbDrops only count drops onto non-deduction
	/// nodes.
	/// </summary>
	public void PlaceOnSlot(BtnBrainGraphSlot target)
	{
        if (target != null)
        {
            if (target.IsLocked)
            {
                target = null;
            }
            else
            {
                if (!(target.Node is BrainNodeDeduction))
                {
                    m_mainPage.PlayDropClueSound();
                    m_question.NbDrops++;
                }

                target.Clue = m_clue;
                Recenter();
            }
        }

        if (target == null || target.Clue != m_clue)
        {
            Recenter();
            m_mainPage.ResetClue(Clue);
        }
        else
        {
		    // On success, UpdateState reparents the card into the slot and snaps it to the origin.
		    UpdateState();
        }
	}

    /// <summary>
    /// Recenters the drag item's grid when that grid carries a UICenterOnChild.
    /// </summary>
    void Recenter()
    {
          if (m_dragItem)
          {
            UIACDragDropItem dragItem = m_dragItem;
            if (dragItem && dragItem.grid)
            {
              UICenterOnChild center = dragItem.grid.gameObject.GetComponent<UICenterOnChild>();
              if (center)
              {
                center.Recenter();
              }
            }
          }
    }
	#endregion
}
