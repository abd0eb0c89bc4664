/*
 * Pad navigation over a list of NGUI buttons. The owner calls Update each frame: a push of one of
 * the listed axes (InputMatching.InputKey flags: 17 vertical, 34 horizontal) moves the selection
 * by one, wrapping when it loops, and tells the delegate OnHoverFalse for the button left and
 * OnHoverTrue for the one reached; a horizontal push that cannot move the selection (one button,
 * or an end without looping) sends OnActivateTrue (right) or OnActivateFalse (left) instead, as
 * sliders use it. The confirm button clicks the selected button and sends OnClick. A held axis
 * moves once. The selected button is highlighted as NGUI's hover while highlighting is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

public class NavigationInput
{
	public delegate void OnButton(Trigger trigger, GameObject button);

	const int m_verticalAxes = 17;

	public OnButton @delegate;
	public bool highlightButtonOnNavigation = true;
	public bool InvertVertical;
	public bool Locked;

	List<GameObject> m_buttons = new List<GameObject>();
	bool m_loop;
	int m_axes;
	int m_selected = -1;
	int m_lastPush;
	bool m_highlight = true;

	public List<GameObject> Buttons { get { return m_buttons; } }
	public int ButtonsCount { get { return m_buttons.Count; } }
	public GameObject Button { get { return m_selected >= 0 && m_selected < m_buttons.Count ? m_buttons[m_selected] : null; } }

	/// <summary> Navigates over a copy of buttons along the axes given as InputKey flags; the first button is selected. </summary>
	public void Init(List<GameObject> buttons, bool loop, int axes)
	{
		HighlightSelectedButton(false);
		m_buttons = buttons != null ? new List<GameObject>(buttons) : new List<GameObject>();
		m_loop = loop;
		m_axes = axes;
		m_lastPush = 0;
		m_selected = m_buttons.Count > 0 ? 0 : -1;
		if (highlightButtonOnNavigation && m_highlight)
			HighlightSelectedButton(true);
	}

	public void Update()
	{
		if (Locked || m_buttons.Count == 0)
			return;

		int push = Read(m_axes & ~m_verticalAxes);
		bool horizontal = push != 0;
		if (!horizontal)
			push = InvertVertical ? Read(m_axes & m_verticalAxes) : -Read(m_axes & m_verticalAxes);
		if (push != 0 && push != m_lastPush)
			Move(push, horizontal);
		m_lastPush = push;

		if (InputMatching.GetButtonDown(InputMatching.InputKey.ButtonDown) && Button != null)
		{
			GameObject button = Button;
			UICamera.Notify(button, "OnClick", null);
			Notify(Trigger.OnClick, button);
		}
	}

	/// <summary> The direction pushed on the first of these axes out of its dead zone: 1, -1 or 0. </summary>
	int Read(int axes)
	{
		for (int bit = 1; bit <= axes; bit <<= 1)
		{
			if ((axes & bit) == 0)
				continue;
			float value = Input.GetAxisRaw(InputMatching.GetMatching((InputMatching.InputKey)bit));
			if (Mathf.Abs(value) > 0.5f)
				return value > 0 ? 1 : -1;
		}
		return 0;
	}

	void Move(int step, bool horizontal)
	{
		int next = m_selected + step;
		if (m_loop)
			next = (next + m_buttons.Count) % m_buttons.Count;
		if (next < 0 || next >= m_buttons.Count || next == m_selected)
		{
			if (horizontal && Button != null)
				Notify(step > 0 ? Trigger.OnActivateTrue : Trigger.OnActivateFalse, Button);
			return;
		}
		SetSelectedButton(next, highlightButtonOnNavigation && m_highlight);
	}

	void Notify(Trigger trigger, GameObject button)
	{
		if (@delegate != null)
			@delegate(trigger, button);
	}

	public int GetSelectedButton()
	{
		return Button != null ? m_selected : -1;
	}

	/// <summary> Selects a button, telling the delegate, and highlights it when asked. </summary>
	public void SetSelectedButton(int index, bool highlight)
	{
		if (index < 0 || index >= m_buttons.Count)
			return;
		GameObject previous = Button;
		HighlightSelectedButton(false);
		m_selected = index;
		if (previous != null && previous != Button)
			Notify(Trigger.OnHoverFalse, previous);
		Notify(Trigger.OnHoverTrue, Button);
		if (highlight)
			HighlightSelectedButton(true);
	}

	/// <summary> Selects a button without telling anyone. </summary>
	public void SetInitialValue(int index)
	{
		m_selected = m_buttons.Count > 0 ? Mathf.Clamp(index, 0, m_buttons.Count - 1) : -1;
	}

	public void SetIsLooping(bool loop)
	{
		m_loop = loop;
	}

	public void HighlightSelectedButton(bool highlight)
	{
		if (Button != null)
			UICamera.Notify(Button, "OnHover", highlight);
	}

	public void EnableButtonHighlight()
	{
		m_highlight = true;
		HighlightSelectedButton(true);
	}

	public void DisableButtonHighlight()
	{
		m_highlight = false;
		HighlightSelectedButton(false);
	}

	public void AddButton(GameObject button)
	{
		if (!m_buttons.Contains(button))
			m_buttons.Add(button);
		if (m_selected < 0)
			m_selected = 0;
	}

	public void InsertButton(int index, GameObject button)
	{
		if (m_buttons.Contains(button))
			return;
		index = Mathf.Clamp(index, 0, m_buttons.Count);
		m_buttons.Insert(index, button);
		if (m_selected < 0 || index <= m_selected)
			m_selected++;
	}

	public void RemoveButton(GameObject button)
	{
		int index = m_buttons.IndexOf(button);
		if (index < 0)
			return;
		if (index == m_selected)
			HighlightSelectedButton(false);
		m_buttons.RemoveAt(index);
		if (index < m_selected || m_selected >= m_buttons.Count)
			m_selected--;
	}

	public void Clear()
	{
		HighlightSelectedButton(false);
		m_buttons.Clear();
		m_selected = -1;
	}
}
