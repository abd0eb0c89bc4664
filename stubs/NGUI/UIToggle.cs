// Stand-in for NGUI: UIToggle (value, exclusive groups, onChange), the progress bar family (value, steps, onChange), UIInput, UIPopupList.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool m_isActive = true;
	bool m_started;

	public bool value
	{
		get { return m_started ? m_isActive : startsActive; }
		set
		{
			if (!m_started) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (m_started) return;
		m_started = true;
		m_isActive = !startsActive;
		Set(startsActive, false);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	public void Set(bool state, bool notify = true)
	{
		if (!m_started)
		{
			startsActive = state;
			return;
		}
		if (m_isActive == state) return;
		if (group != 0 && state)
			foreach (UIToggle t in list.ToArray())
				if (t != this && t.group == group) t.Set(false, notify);
		m_isActive = state;
		// The sprite's alpha jumps straight to 1 or 0 here, while NGUI fades it with a short tween
		// unless the toggle is set to change instantly.
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		if (notify)
		{
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public int numberOfSteps;
	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		// Only the number is kept and onChange run; no foreground, thumb or bar graphic is moved,
		// as NGUI would do.
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (mValue == v) return;
			mValue = v;
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}
}

public class UISlider : UIProgressBar
{
	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}
}

public class UIScrollBar : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
	public enum OnReturnKey
	{
		Default,
		Submit,
		NewLine,
	}

	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public int characterLimit;
	public OnReturnKey onReturnKey = OnReturnKey.Default;
	public OnValidate onValidate;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] protected string mValue = "";
	protected string mDefaultText;

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			UIInput prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (selection == this) UICamera.selectedObject = null;
		}
	}

	void Start()
	{
		if (label != null && mDefaultText == null) mDefaultText = label.text;
		UpdateLabel();
	}

	protected virtual void OnSelect(bool isSelected)
	{
		if (isSelected) selection = this;
		else if (selection == this) selection = null;
		UpdateLabel();
	}

	// Types text at the end, as each key would add it (onValidate may change or refuse a character).
	public void Insert(string text)
	{
		// NGUI inserts at the caret and replaces any selected text instead of always appending.
		foreach (char ch in text)
		{
			char c = onValidate != null ? onValidate(mValue, mValue.Length, ch) : ch;
			if (c == 0) continue;
			if (characterLimit > 0 && mValue.Length >= characterLimit) break;
			value = mValue + c;
		}
	}

	void Update()
	{
		// Only Return and keypad Enter are read; typed characters reach the value only through
		// value or Insert, unlike NGUI, which reads keyboard input itself.
		if (isSelected && onReturnKey != OnReturnKey.NewLine && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
			Submit();
	}

	public void Submit()
	{
		if (current != null) return;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = null;
	}

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) && !isSelected && mDefaultText != null ? mDefaultText : mValue;
	}
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public UILabel textLabel;
	public bool handleEvents = true;
	[SerializeField] protected string mSelectedItem;
	GameObject m_list;

	public bool isOpen { get { return m_list != null; } }

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (textLabel != null) textLabel.text = value;
			UIPopupList prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	// Opens the list: a child "Drop-down List" with one clickable label per item.
	public virtual void Show()
	{
		if (!enabled || isOpen || items.Count == 0) return;
		m_list = NGUITools.AddChild(gameObject);
		m_list.name = "Drop-down List";
		foreach (string item in items)
		{
			GameObject go = NGUITools.AddChild(m_list);
			go.name = item;
			go.AddComponent<UILabel>().text = item;
			string chosen = item;
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => { value = chosen; Close(); }));
		}
	}

	public void Close()
	{
		if (m_list != null) NGUITools.Destroy(m_list);
		m_list = null;
		handleEvents = true;
	}

	protected virtual void OnClick()
	{
		if (!handleEvents) return;
		if (isOpen) Close();
		else Show();
	}
}
