/*
 * One inventory slot in an NGUI drag-and-drop list, tied to an Adventure Creator runtime
 * inventory. SetData points it at a slot index and sets the item, background and outline sprites.
 * Dragging blanks the background and outline and makes the dragged object follow the pointer. Drag
 * start and release are reported to the MainHUD passed to Original and to every registered
 * listener by SendMessage. A requested animation is held back in Update until no fade is pending
 * and the game is in its navigation state.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIACDragDropItem : UIDragDropItem
{
    /// <summary>
    /// Sprite names for a filled slot's background and outline, and the sprite used to blank any of
    /// them.
    /// </summary>
    public const string s_Base_Texture = "inventory_Support";
    public const string s_Base_Stroke = "hud_stroke";
    public const string s_Empty_Texture = "pixelTransparent";

    /// <summary>
    /// Original item always remain inside the list, while duplicates are destroyed after release.
    /// </summary>
    [System.NonSerialized]
    public bool original = false;

    public UISprite baseSprite = null;
    public UISprite strokeSprite = null;

    /// <summary>
    /// Found by tag in Init; SetData indexes its localItems with acLocalSlot.
    /// </summary>
    private AC.RuntimeInventory mLocalInventory;

    private UISprite mSprite;
    private UIButton mNGUIButton;
    private Animation m_animation;
    /// <summary>
    /// Index into localItems; -1 means the slot is empty.
    /// </summary>
    public int acLocalSlot = -1;
    private bool cancelledDrop = false;

    [HideInInspector]
    public MainHUD mainHUD;

    /// <summary>
    /// Set by RequestAnim and cleared in Update once the animation has been started.
    /// </summary>
    private bool m_bAnimNeeded = false;

    [SerializeField]
    private List<GameObject> m_listeners = new List<GameObject>();

    private UIRoot m_uiRoot = null;
    private UIRoot uiRoot
    {
        get
        {
            // Looked up on first use and cached after that.
            if (m_uiRoot == null)
            {
                m_uiRoot = WidgetUtility.GetUIRoot(gameObject);
            }

            return m_uiRoot;
        }
    }

    public UIGrid grid
    {
        get
        {
            return mGrid;
        }
    }

    public bool CancelledDrop
    {
        get
        {
            return cancelledDrop;
        }
        set
        {
            cancelledDrop = value;
        }
    }

    public void Original(MainHUD hud)
    {
        mainHUD = hud;

        // mSprite is filled in Init, which Awake calls, so this warns only when the object has no
        // UISprite.
        if (mSprite == null)
        {
            Galnovo.Log.Warning("Missing UI Sprite");
        }
    }

    void Awake()
    {
        Init();

        CancelledDrop = false;
    }

    /// <summary>
    /// Each lookup runs only while its field is still unset, so Init can be called again to fill in
    /// whatever was missing, such as the inventory when its object did not exist yet.
    /// </summary>
    public void Init()
    {
        if (mSprite == null)
        {
            mSprite = GetComponent<UISprite>();
        }

        if (mNGUIButton == null)
        {
            mNGUIButton = GetComponent<UIButton>();
        }

        if (m_animation == null && transform.parent != null)
        {
            // The animation is read from the parent, not from this object.
            m_animation = transform.parent.GetComponent<Animation>();
        }

        //Workaround to avoid error "localItems" null reference when loading a save
        if (mLocalInventory == null)
        {
            GameObject go = GameObject.FindWithTag(Tags.persistentEngine);

            if (go != null)
            {
                mLocalInventory = go.GetComponent<AC.RuntimeInventory>();
            }
        }
    }

    public void PlayAnimation()
    {
        if (m_animation != null)
        {
            m_animation.enabled = true;
            m_animation.Play("FB_Inventory");
        }
    }

    public bool IsAnimPlaying()
    {
        if (m_animation == null)
        {
            return false;
        }

        return m_animation.isPlaying;
    }

    public void RequestAnim()
    {
        m_bAnimNeeded = true;
    }

    protected override void Update()
    {
        base.Update();

        // Runs only once no fade is pending, the last fade was not a fade out and the game is in
        // NavigationState; until then the request stays set and is checked again every frame.
        if (m_bAnimNeeded && !Fade.pending && Fade.previous != FADE.OUT &&  Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode.CurrentState is NavigationState)
        {
            MainHUD.instance.ToggleFold();
            PlayAnimation();

            m_bAnimNeeded = false;
        }

        ManagePositionAndScale();
    }

    public void ManagePositionAndScale()
    {
        //When dragging, manage position and size manually
        if (mDragging)
        {
            // On the first dragged frame the background and outline are blanked. The else belongs
            // to the outline check alone, so the object follows the pointer from the frame after
            // the outline is blank, or at once when there is no outline sprite.
            if (baseSprite != null && baseSprite.spriteName != s_Empty_Texture)
            {
                baseSprite.spriteName = s_Empty_Texture;
            }

            if (strokeSprite != null && strokeSprite.spriteName != s_Empty_Texture)
            {
                strokeSprite.spriteName = s_Empty_Texture;
            }
            else
            {
                // The pointer position starts at the bottom-left of the screen; subtracting half
                // the screen size moves the origin to the centre, and pixelSizeAdjustment turns
                // pixels into UI units. Example: on a 1920 by 1080 screen a pointer at (1060, 640)
                // gives (100, 100), which becomes the local position when the adjustment is 1.
                Vector3 _screenPos = AC.PlayerInput.instance.GetMousePosition();

                _screenPos.x -= Screen.width / 2f;
                _screenPos.y -= Screen.height / 2f;

                Vector3 pos = (new Vector3(_screenPos.x, _screenPos.y, 0f)) * uiRoot.pixelSizeAdjustment;
                transform.localPosition = pos;
                transform.localScale = Vector3.one;
            }
        }
    }

    public void SetData(int _acSlot)
    {
        // A slot of -1 gets blank sprites and loses its collider, so the empty slot stops
        // receiving clicks and drags. A filled slot takes its sprite from the item's atlasTexture,
        // and keeps its previous sprite when that name is empty.
        bool _hasItem = (_acSlot != -1);
        acLocalSlot = _acSlot;

        if (_hasItem)
        {
            string _tex = mLocalInventory.localItems[acLocalSlot].atlasTexture;
            baseSprite.spriteName = s_Base_Texture;
            strokeSprite.spriteName = s_Base_Stroke;

            if (!string.IsNullOrEmpty(_tex))
            {
                SetSprite(_tex);
            }
        }
        else
        {
            SetSprite(s_Empty_Texture);
            baseSprite.spriteName = s_Empty_Texture;
            strokeSprite.spriteName = s_Empty_Texture;
        }

        //Disable collider if no content
        if (!_hasItem)
        {
            gameObject.GetComponent<Collider>().enabled = false;
        }
        else
        {
            gameObject.GetComponent<Collider>().enabled = true;
        }
    }

    protected override GameObject StartDragging()
    {
        // The button's disabled colour is replaced with white around base.StartDragging and
        // restored right after, so anything base.StartDragging does with that colour sees white.
        UIButtonColor _button = gameObject.GetComponent<UIButtonColor>();
        Color _color;
        _color = new Color();
        if (_button)
        {
            _color = _button.disabledColor;
            _button.disabledColor = Color.white;
        }
        GameObject go = base.StartDragging();

        if (_button)
        {
            _button.disabledColor = _color;
        }

        // With a pad, the dragged object is told it is no longer pressed or hovered.
        if (AC.StateHandler.PadInput)
        {
            UICamera.Notify(go, "OnPress", false);
            UICamera.Notify(go, "OnHover", false);
        }

        if (go)
        {
            UIACDragDropItem item = go.GetComponent<UIACDragDropItem>();

            if (item)
            {
                // Places the dragged object at the pointer at once instead of waiting for its next
                // Update.
                item.ManagePositionAndScale();
            }
        }

        return go;
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        if (mainHUD)
        {
            mainHUD.StartDrag(this, acLocalSlot);
        }

        for (int i=0, imax=m_listeners.Count; i<imax; i++)
        {
            m_listeners[i].SendMessage("OnItemDragStart", new object[]{this});
        }
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);

        if (mainHUD)
        {
            // CancelledDrop is false from Awake on unless it has been set through the property.
            mainHUD.ReleaseDrag(false, CancelledDrop);
        }

        for (int i=0, imax=m_listeners.Count; i<imax; i++)
        {
            m_listeners[i].SendMessage("OnItemDragEnd", new object[]{this, surface});
        }
    }

    /// <summary>
    /// Gives the widget and every button state the same sprite, so hovering or pressing does not
    /// swap sprites; an empty name is ignored.
    /// </summary>
    public void SetSprite(string texName)
    {
        if (string.IsNullOrEmpty(texName))
            return;
        mSprite.spriteName = texName;
        mNGUIButton.hoverSprite = texName;
        mNGUIButton.normalSprite = texName;
        mNGUIButton.disabledSprite = texName;
        mNGUIButton.pressedSprite = texName;
    }

    /// <summary>
    /// A null listener is ignored. Registering the same object twice adds two entries, so it gets
    /// each message twice, and each unregister removes one entry.
    /// </summary>
    public void RegisterListener(GameObject listener, bool register)
    {
        if (listener != null)
        {
            if (register)
            {
                m_listeners.Add(listener);
            }
            else
            {
                m_listeners.Remove(listener);
            }
        }
    }

    public void ClearListeners()
    {
        m_listeners.Clear();
    }
}
