// Stand-in for NGUI: UIButtonColor and UIButton react to hover, press and click messages (state, colour, sprite, onClick).
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public GameObject tweenTarget;
	public Color hover = new Color(0.88f, 0.78f, 0.59f);
	public Color pressed = new Color(0.72f, 0.64f, 0.48f);
	public Color disabledColor = Color.grey;
	protected Color mDefaultColor;
	protected State mState = State.Normal;
	protected bool mInitDone;

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set { Init(); mDefaultColor = value; if (mState == State.Normal) SetState(State.Normal, true); }
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	protected void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = w != null ? w.color : Color.white;
	}

	protected virtual void OnEnable()
	{
		if (mInitDone) SetState(isEnabled ? State.Normal : State.Disabled, true);
	}

	protected virtual void OnHover(bool isOver)
	{
		if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : (UICamera.hoveredObject == gameObject ? State.Hover : State.Normal), false);
	}

	public virtual void SetState(State state, bool instant)
	{
		Init();
		mState = state;
		UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		// The colour is set at once whatever instant says; NGUI's UIButtonColor tweens it over its
		// duration unless instant is true.
		if (w != null)
			w.color = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor;
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] protected string mNormalSprite;

	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			if (mState == State.Normal) SetState(State.Normal, true);
		}
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		UISprite sp = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
		if (sp == null) return;
		if (mNormalSprite == null) mNormalSprite = sp.spriteName;
		string name = state == State.Hover ? hoverSprite : state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : mNormalSprite;
		if (!string.IsNullOrEmpty(name)) sp.spriteName = name;
	}
}
