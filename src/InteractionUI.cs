/*
 * Drives the hotspot interaction menu for Adventure Creator. SetInteractions records which verbs
 * the hotspot offers and asks the UI manager to show or hide the menu. Show picks either the
 * controller pad or the pointer wheel and sizes the pad. Update turns input into one verb click:
 * with keyboard or controller, face buttons map straight to verbs; with mouse or touch, the
 * pointer's offset from its position at OnEnable moves a dot that selects the left or right
 * action, and releasing fires that action's OnClick. For pointer input, Show locks AC interaction
 * and movement and Hide unlocks them before closing.
 */
using UnityEngine;
using System.Collections.Generic;
using AC;

public class InteractionUI : GameUI
{
	/// <summary>
	/// Reticle moved by SetCrossPosition and ClampCross, positioned as an offset from the screen
	/// centre in UI units.
	/// </summary>
	public Transform crossTransform;
	/// <summary>
	/// Only its height is read: ClampCross raises the reticle by half of it.
	/// </summary>
	public BoxCollider crossCollider;

	/// <summary>
	/// Show activates exactly one of these two from the current input method: the pad for keyboard
	/// or controller, the wheel otherwise.
	/// </summary>
	public GameObject WheelObject;
	public GameObject PadObject;

    /// <summary>
    /// Update fires a verb only when its button is both isEnabled and activeInHierarchy, so the
    /// states Show sets decide what a controller press reaches.
    /// </summary>
    public UIButton useInteractionButton;
    public UIButton lookInteractionButton;
    public UIButton talkInteractionButton;
    public UIButton inventoryButton;

    /// <summary>
    /// Members are cast to int and compared with AC icon IDs, so each value must equal the iconID
    /// AC uses for that verb.
    /// </summary>
    private enum EIconID
	{
		///the "Look" icon
		IconLook = 0,
		///the "Interact" icon
		IconUse = 1,
		///the "Talk" icon
		IconTalk = 3,
		/// the "Synthe" icon
		IconSynthe = 4
	}
	
    private UIRoot uiRoot;
	/// <summary>
	/// Lets the native mouse path in Update fire at most one release after each OnEnable.
	/// </summary>
	private bool bMouseDown = false;

	//AC
	private AC.StateHandler mStateHandler;
    private AC.PlayerInteraction mPlayerInteraction;
    private AC.PlayerInput mPlayerInput;
    /// <summary>
    /// Set only once all three AC components are found, so InitAC searches again on later calls
    /// until then.
    /// </summary>
    private bool bACInit;



    /// <summary>
    /// Guards the one-time measurement of crossSize in ClampCross.
    /// </summary>
    private bool bInit;
	private Vector2 crossSize;



    protected override void OnEnable()
	{
		base.OnEnable();
		// Supplies pixelSizeAdjustment, which the cross placement methods use to convert screen
		// pixels to UI units.
		uiRoot = GetComponentInParent<UIRoot>();

        InitAC();

        // Assumes the button is held when the menu opens and takes the current pointer position as
        // the wheel centre that Update measures the dot from.
        bMouseDown = true;
        mTouchAt = Input.mousePosition;
	}
		
	protected override void OnDisable()
	{
		base.OnDisable();

        // OnEnable does not reset the selection, so clearing it here stops a release on the next
        // opening from clicking the previous selection.
        mSelectedButton = null;
        Hide();


	}

	/// <summary>
	/// For pointer input, interaction and movement stay off until Hide; the pad buttons' enabled
	/// states come from the flags of the last SetInteractions call.
	/// </summary>
	public void Show(Hotspot hotspot)
    {
        if (mStateHandler != null)
        {
            if (AC.StateHandler.instance.SettingsManager.inputMethod != InputMethod.KeyboardOrController)
            {
                mStateHandler.interactionIsOff = true;
                mStateHandler.movementIsOff = true;
            }
        }

        bool isController = AC.StateHandler.instance.SettingsManager
                            && AC.StateHandler.instance.SettingsManager.inputMethod == AC.InputMethod.KeyboardOrController;

        if (PadObject)
        {
            PadObject.SetActive(isController);

            // With an inventory item selected, only the inventory button shows and the three verb
            // buttons hide.
            bool use = (AC.RuntimeInventory.instance.selectedItem != null);
            if (inventoryButton)
            {
                inventoryButton.gameObject.SetActive(use);
            }
            if (useInteractionButton)
            {
                useInteractionButton.gameObject.SetActive(!use);
                useInteractionButton.isEnabled = useInteractionEnabled;
            }

            if (lookInteractionButton)
            {
                lookInteractionButton.gameObject.SetActive(!use);
                // The look button also stands for the synthe verb, matching Update's ButtonUp
                // handling, which falls back to OnObserve.
                lookInteractionButton.isEnabled = lookInteractionEnabled || syntheInteractionEnabled;
            }

            if (talkInteractionButton)
            {
                talkInteractionButton.gameObject.SetActive(!use);
                talkInteractionButton.isEnabled = talkInteractionEnabled;
            }
        }

        if(WheelObject)
		{
            WheelObject.SetActive(!isController);

            // Small screens get the wheel at full size, others at half scale.
            if (AndroidUtils.IsSmallScreen())
			{
                WheelObject.transform.localScale = Vector3.one;
			}
			else
			{
				WheelObject.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
			}
		}

        ApplyScale(hotspot);
        
    }

    /// <summary>
    /// FindObjectOfType scans the scene, so the results are cached and later calls return early
    /// once all three have been found.
    /// </summary>
    private void InitAC()
    {
        if (bACInit)
        {
            return;
        }

        mStateHandler = GameObject.FindObjectOfType<AC.StateHandler>();
        mPlayerInteraction = GameObject.FindObjectOfType<AC.PlayerInteraction>();
        mPlayerInput = GameObject.FindObjectOfType<AC.PlayerInput>();

        if (mStateHandler && mPlayerInteraction && mPlayerInput)
        {
            bACInit = true;
        }
    }


    [SerializeField]
    public float minimalScale = 0.5f;
    [SerializeField]
    public float maximalScale = 1.5f;
    [SerializeField]
    public float deadZone = 8f;
    [SerializeField]
    public float validThreshold = 8f;
    [SerializeField]
    public float circleRadius = 1f;
    [SerializeField]
    public float minAlpha = 0.5f;
    [SerializeField]
    public float minScale = 0.6f;
    [SerializeField]
    public float maxScale = 1.0f;
    public GameObject dot;
    public UISprite leftAction;
    public UISprite rightAction;

    private Vector3 mTouchAt;
    private UIButton mSelectedButton;
    private Vector3 mPadPos;
    private Ray mRay;


    private void Update()
    {
        // Needs InitAC to have found PlayerInteraction before the first frame.
        var activeHotspot = mPlayerInteraction.GetActiveHotspot();
        if (activeHotspot == null || (MainHUD.instance.Folded && MainHUD.instance.DraggedItem == null) || AC.StateHandler.instance.gameState != AC.GameState.Normal)
        {
            Hide();
            return;
        }

        if (AC.StateHandler.instance.SettingsManager 
            && AC.StateHandler.instance.SettingsManager.inputMethod == AC.InputMethod.KeyboardOrController)
        {
            // The buttons are tested as an else-if chain, so at most one verb fires per frame,
            // checked in the order up, down, left.
            if (InputMatching.GetButtonDown(InputMatching.InputKey.ButtonUp)
                && lookInteractionButton.isEnabled && lookInteractionButton.gameObject.activeInHierarchy)
            {
                if(lookInteractionEnabled)
                {
                    OnLookInteraction();
                }
                else if(syntheInteractionEnabled)
                {
                    OnObserve();
                }
            }
            else if (InputMatching.GetButtonDown(InputMatching.InputKey.ButtonDown)
                && talkInteractionButton.isEnabled && talkInteractionButton.gameObject.activeInHierarchy)
            {
                OnTalkInteraction();
            }
            else if (InputMatching.GetButtonDown(InputMatching.InputKey.ButtonLeft))
            {
                // Left falls back to the inventory button when the use button is hidden or
                // disabled, which Show does while an item is selected.
                if (useInteractionButton.isEnabled && useInteractionButton.gameObject.activeInHierarchy)
                {
                    OnUseInteraction();
                }
                else
                {
                    if (inventoryButton.isEnabled && inventoryButton.gameObject.activeInHierarchy)
                    {
                        OnInventoryInteraction();
                    }
                }
            }


            // Controller input stops here, so the dot and the wheel selection are never updated
            // for it.
            return;
        }

        if (QASettings.platformType == PLATFORM_TYPE.NATIVE)
        {
            if (bMouseDown)
            {
                if (!Input.GetMouseButton(0))
                {
                    bMouseDown = false;
                    // mSelectedButton is whatever SetDotPosition picked on the previous frame,
                    // since the dot is updated after this check.
                    if (mSelectedButton != null)
                    {
                        mSelectedButton.SendMessage("OnClick");
                    }

                    Hide();

                }
            }
        }
        else if (QASettings.platformType == PLATFORM_TYPE.HANDHELD)
        {
            // Only the first touch is read, and its Ended phase stands in for the mouse release.
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Ended)
                {
                    bMouseDown = false;
                    if (mSelectedButton != null)
                    {
                        mSelectedButton.SendMessage("OnClick");
                    }

                    Hide();
                }
            }
        }


        Vector3 mouse = Input.mousePosition;
        Vector3 direction = mouse - mTouchAt;
        // Keeps the dot on the wheel: with circleRadius 40, an offset of (60, 80) has length 100
        // and becomes (24, 32).
        direction = Vector3.ClampMagnitude(direction, circleRadius);
        SetDotPosition(direction);
    }

    /// <summary>
    /// The pad grows as the pointer's projected point nears the hotspot icon, clamped between
    /// minimalScale and maximalScale; a locked cursor gets maximalScale. mPadPos is reused to hold
    /// the resulting scale vector.
    /// </summary>
    private void ApplyScale(Hotspot hotspot)
    {
        // pour dissocier à 100% le curseur de la gestion du reticule
        if (mPlayerInput.IsCursorLocked())
        {
            mPadPos.x = maximalScale;
            mPadPos.y = maximalScale;
            mPadPos.z = 1;
        }
        else
        {
            // on récupère les reseignements qui nous intéressent
            Vector2 mousePos = mPlayerInput.GetMousePosition();
            Vector3 iconPos = hotspot.GetIconPosition();
            Bounds size = hotspot.GetColliderSize();

            Camera activeCamera = KickStarter.mainCamera._camera;
            mRay = activeCamera.ScreenPointToRay(mousePos);
            // The pointer ray is walked the icon's camera distance minus the near plane, giving a
            // point at about the icon's depth to measure against the icon position.
            float distance = Vector3.Distance(iconPos, activeCamera.transform.position) - activeCamera.nearClipPlane;
            mPadPos = mRay.origin + mRay.direction * distance;

            // distance entre la balle et le object
            distance = Vector3.Distance(iconPos, mPadPos);

            // addition de chacune des dimensions de l'écaille du collider
            float ExtentCollider = size.extents.x + size.extents.y + size.extents.z;

            // l'yvar est calculé comme suit - 100 moins la distance fois
            //100 divisé par l'écaille du collider - resultat en pourcentage
            float yvar = (100 - (distance * 100) / ExtentCollider);

            // final pour calculer de le tailler final de l'animation qui augmente dès lors que le curseur se trouve près de l'objet
            float finalScale = (yvar * maximalScale) / 100;

            // clamp entre la valeur minimale et la valeur maximale
            finalScale = Mathf.Clamp(finalScale, minimalScale, maximalScale);

            // valeur finale donnée au pad
            mPadPos.x = finalScale;
            // For example, extents summing to 2 and a distance of 0.5 give yvar = 100 - 25 = 75
            // and finalScale = 75 * 1.5 / 100 = 1.125; a distance at or beyond the summed extents
            // makes yvar at most 0, so the scale clamps to minimalScale.
            mPadPos.y = finalScale;
            mPadPos.z = 1;
        }

        // final - donne les tailles au pad
        if (PadObject)
        {
            PadObject.transform.localScale = mPadPos;
        }
    }

    /// <summary>
    /// Only the x offset matters: leaning one way grows that side's action and fades the other, and
    /// passing circleRadius - validThreshold selects it.
    /// </summary>
    private void SetDotPosition(Vector3 localDir)
    {
        dot.transform.localPosition = localDir;

        // The up values drive scale toward maxScale. The down values drive alpha and start at 1,
        // so inside the dead zone both actions stay opaque at minScale.
        float leftUp = 0.0f;
        float rightUp = 0.0f;

        float leftDown = 1.0f;
        float rightDown = 1.0f;

        if (localDir.x < -deadZone)
        {
            // With circleRadius 40, validThreshold 8 and deadZone 8, the ramp spans 24 units: x =
            // -20 gives leftUp = (-20 + 8) / -24 = 0.5 and rightDown = 1 - 0.125 = 0.875.
            leftUp = Mathf.Clamp((localDir.x + deadZone) / -(circleRadius - validThreshold - deadZone), 0f, 1f);
            rightDown = 1f - Mathf.Pow(leftUp, 3);
        }
        else if (localDir.x > deadZone)
        {
            rightUp = Mathf.Clamp((localDir.x - deadZone) / (circleRadius - validThreshold - deadZone), 0f, 1f);
            leftDown = 1f - Mathf.Pow(rightUp, 3);
        }

        // Selection uses its own threshold, not the ramp: with the numbers above it needs x below
        // -32 or above 32, and any smaller offset clears it.
        if (localDir.x < -(circleRadius - validThreshold))
        {
            mSelectedButton = leftAction.GetComponent<UIButton>();
        }
        else if (localDir.x > (circleRadius - validThreshold))
        {
            mSelectedButton = rightAction.GetComponent<UIButton>();
        }
        else
        {
            mSelectedButton = null;
        }


        float leftScale = Mathf.Lerp(minScale, maxScale, leftUp);
        float rightScale = Mathf.Lerp(minScale, maxScale, rightUp);
        leftAction.alpha = Mathf.Lerp(minAlpha, 1f, leftDown);
        rightAction.alpha = Mathf.Lerp(minAlpha, 1f, rightDown);

        leftAction.transform.localScale = new Vector3(leftScale, leftScale, 1.0f);
        rightAction.transform.localScale = new Vector3(rightScale, rightScale, 1.0f);

    }
   

    public void Hide()
    {
        // Running InitAC here lets the unlock work even if Hide comes before OnEnable has found
        // the components; the menu then closes through the base class.
        InitAC();
        // remet les anciennes valeurs car des objets peuvent avoir ajuster à true
        if (mStateHandler && AC.StateHandler.instance.SettingsManager.inputMethod != InputMethod.KeyboardOrController)
        {
            mStateHandler.interactionIsOff = false;
            mStateHandler.movementIsOff = false;
        }
        Close();

    }


	/// <summary>
	/// Converts a screen pixel position to an offset from the screen centre in UI units; without
	/// pad input, ClampCross recomputes and overwrites it with an on-screen position.
	/// </summary>
	public void SetCrossPosition(Vector2 mouse)
    {
		if(crossTransform == null)
		{
			return;
		}

		float posX = mouse.x - Screen.width / 2f;
		float posY = mouse.y - Screen.height / 2f;
		crossTransform.localPosition = new Vector3(posX, posY, 0f) * uiRoot.pixelSizeAdjustment;
		if(!AC.StateHandler.PadInput)
		{
			ClampCross(mouse);
		}
    }

	void ClampCross(Vector2 mouse)
	{
		if(!bInit)
		{
			// The size is measured once, so later changes to the cross's bounds are not picked up.
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(crossTransform.parent, crossTransform, true, true);
			crossSize.x = b.size.x / uiRoot.pixelSizeAdjustment;
			crossSize.y = b.size.y / uiRoot.pixelSizeAdjustment;

			bInit = true;
		}

		float right = mouse.x + crossSize.x / 2f;
		float left = mouse.x - crossSize.x / 2f;
		float up = mouse.y + crossSize.y / 2f;
		float down = mouse.y - crossSize.y / 2f;

		float posX = mouse.x;
		float posY = mouse.y;

       
        bool useColliderOffset = true;

        if (useColliderOffset)
        {
            // Only posY is shifted; the edge tests below still use bounds built from the unshifted
            // mouse.y.
            posY += crossCollider.size.y / 2;
        }

		// On a 1920-wide screen with a 100-wide cross at mouse.x 1900, right is 1950, so posX
		// becomes 1870 and then 910 from the centre.
		if(right > Screen.width)
		{
			float fixedRight = right - Screen.width;

			posX = posX - fixedRight;
		}
		else if(left < 0)
		{
			float fixedLeft = left;

			posX = posX - fixedLeft;
		}

		if(up > Screen.height)
		{
			float fixedUp = up - Screen.height;

			posY = posY - fixedUp;
		}
		else if(down < 0)
		{
			float fixedDown = down;

			posY = posY - fixedDown;
		}

		posX -= Screen.width / 2f;
		posY -= Screen.height / 2f;

		crossTransform.localPosition = new Vector3(posX, posY, 0f) * uiRoot.pixelSizeAdjustment;
	}

    /// <summary>
    /// Resets all four verb flags and sets each one whose icon ID appears in hotspotButtons; other
    /// IDs and duplicates change nothing more. Both lists are dereferenced, so neither may be null.
    /// </summary>
    public void SetInteractions(List<AC.Button> hotspotButtons, List<AC.Button> invButtons)
    {
        useInteractionEnabled = false;
        lookInteractionEnabled = false;
        talkInteractionEnabled = false;
        syntheInteractionEnabled = false;

        for (int i = 0; i < hotspotButtons.Count; i++)
        {
            AC.Button bt = hotspotButtons[i];
            switch (bt.iconID)
            {
                case (int)EIconID.IconUse:
                    {
                        useInteractionEnabled = true;
                    }
                    break;
                case (int)EIconID.IconLook:
                    {
                        lookInteractionEnabled = true;
                    }
                    break;

                case (int)EIconID.IconTalk:
                    {
                        talkInteractionEnabled = true;
                    }
                    break;

                case (int)EIconID.IconSynthe:
                    {
                        syntheInteractionEnabled = true;
                    }
                    break;

                default:
                    break;
            }
        }

        // The menu is enabled if any verb is set or any inventory button exists, so an empty
        // hotspot list with no inventory buttons hides it.
        bool enableInteraction = bUseInteractionEnabled 
                                || bLookInteractionEnabled 
                                || bSyntheInteractionEnabled 
                                || bTalkInteractionEnabled
                                || invButtons.Count != 0;

        Galnovo.Singleton<Galnovo.UIManager>.Instance.ShowMenu(UIGameDesc.Menu.INTERACTION.Val(), enableInteraction);

    }

    /// <summary>
    /// The four properties below are plain wrappers over their b-prefixed fields, so reading either
    /// gives the same value.
    /// </summary>
    private bool bUseInteractionEnabled;
    private bool useInteractionEnabled
    {
        get { return bUseInteractionEnabled; }
        set
        {
            bUseInteractionEnabled = value;
        }
    }

    private bool bLookInteractionEnabled;
    private bool lookInteractionEnabled
    {
        get { return bLookInteractionEnabled; }
        set
        {
            bLookInteractionEnabled = value;
        }
    }

    private bool bTalkInteractionEnabled;
    private bool talkInteractionEnabled
    {
        get { return bTalkInteractionEnabled; }
        set
        {
            bTalkInteractionEnabled = value;
        }
    }

    private bool bSyntheInteractionEnabled;
    private bool syntheInteractionEnabled
    {
        get { return bSyntheInteractionEnabled; }
        set
        {
            bSyntheInteractionEnabled = value;
        }
    }

    /// <summary>
    /// Fires look, or synthe when look is absent; unlike the single-verb handlers it does not hide
    /// the menu.
    /// </summary>
    public void OnActionObserve()
    {
        if (lookInteractionEnabled)
        {
            mPlayerInteraction.ClickButton(InteractionType.Use, (int)EIconID.IconLook);
        }
        else if(syntheInteractionEnabled)
        {
            mPlayerInteraction.ClickButton(InteractionType.Use, (int)EIconID.IconSynthe);
        }

    }

    /// <summary>
    /// Fires use, falling back to talk when use is absent; it leaves the menu open.
    /// </summary>
    public void OnActionInteract()
    {
        if (useInteractionEnabled)
        {
            mPlayerInteraction.ClickButton(InteractionType.Use, (int)EIconID.IconUse);
        }
        else if(talkInteractionEnabled)
        {
            mPlayerInteraction.ClickButton(InteractionType.Use, (int)EIconID.IconTalk);
        }
    }

    /// <summary>
    /// Each single-verb handler fires its verb only when enabled but always hides, so pressing a
    /// disabled verb still closes the menu.
    /// </summary>
    public void OnUseInteraction()
    {
        if(useInteractionEnabled)
        {
            mPlayerInteraction.ClickButton(InteractionType.Use, (int)EIconID.IconUse);
        }

        Hide();

    }

    public void OnLookInteraction()
    {
        if(lookInteractionEnabled)
        {
            mPlayerInteraction.ClickButton(InteractionType.Use, (int)EIconID.IconLook);
        }

        Hide();

    }

    public void OnTalkInteraction()
    {
        if (talkInteractionEnabled)
        {
            mPlayerInteraction.ClickButton(InteractionType.Use, (int)EIconID.IconTalk);
        }

        Hide();
    }

    public void OnObserve()
    {
        if (syntheInteractionEnabled)
        {
            mPlayerInteraction.ClickButton(InteractionType.Use, (int)EIconID.IconSynthe);
        }

        Hide();
    }

    public void OnInventoryInteraction()
    {
        // When interaction is not allowed this returns without hiding the menu or releasing the
        // item.
        if (!ABC_InGame_GameMode.CanInteract())
        {
            return;
        }

        MainHUD.instance.ReleaseDraggedItem(false);


    }

}
