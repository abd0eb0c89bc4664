using UnityEngine;

/*
 * The question popup of the menus and of the game (PROMPT): a text ("Texte"), an optional text
 * field, and the buttons ("Button_YES", "Button_NO", "Button_CANCEL") its style shows: YES_NO
 * shows YES and NO, CANCEL_VALIDATE shows YES (validate) and CANCEL, CANCEL shows NO alone.
 * A click, or return in the text field, hands the button to the delegate, which closes the popup.
 */
public class PopupYesNo : GameUI
{
	public enum STYLE
	{
		YES_NO,
		CANCEL_VALIDATE,
		CANCEL
	}

	public enum BUTTON
	{
		YES,
		NO,
		CANCEL
	}

	public delegate void OnButton(PopupYesNo popup, BUTTON button);

	private static readonly BUTTON[][] s_styleButtons =
	{
		new BUTTON[] { BUTTON.YES, BUTTON.NO },
		new BUTTON[] { BUTTON.YES, BUTTON.CANCEL },
		new BUTTON[] { BUTTON.NO }
	};

	public OnButton @delegate;

	private STYLE m_style;
	private string m_message = string.Empty;
	private UILabel m_text;
	private UIInput m_input;
	private PopupYesNoButton[] m_buttons;

	public STYLE style
	{
		get { return m_style; }
		set
		{
			m_style = value;
			CacheWidgets();
			for (int i = 0; i < m_buttons.Length; ++i)
			{
				m_buttons[i].Show(System.Array.IndexOf(s_styleButtons[(int)m_style], (BUTTON)i) >= 0);
			}
		}
	}

	// The question; read back, the text typed in the text field when there is one.
	public string text
	{
		get
		{
			CacheWidgets();
			return m_input != null ? m_input.value : m_message;
		}
		set
		{
			CacheWidgets();
			m_message = value;
			if (m_text != null)
			{
				m_text.text = value;
			}
			if (m_input != null)
			{
				m_input.value = string.Empty;
			}
		}
	}

	public UIInput input
	{
		get
		{
			CacheWidgets();
			return m_input;
		}
	}

	// Whether the popup's own cameras (other than its UI camera) render the page behind it again.
	public void DoubleRender(bool render)
	{
		foreach (Camera cam in GetComponentsInChildren<Camera>(true))
		{
			if (cam.GetComponent<UICamera>() == null)
			{
				cam.enabled = render;
			}
		}
	}

	private void CacheWidgets()
	{
		if (m_buttons != null)
		{
			return;
		}
		m_text = WidgetUtility.GetWidget<UILabel>(gameObject, "Texte");
		m_input = WidgetUtility.GetWidget<UIInput>(gameObject, null);
		if (m_input != null)
		{
			EventDelegate.Set(m_input.onSubmit, delegate { OnClick(BUTTON.YES); });
		}
		m_buttons = new PopupYesNoButton[(int)BUTTON.CANCEL + 1];
		for (int i = 0; i < m_buttons.Length; ++i)
		{
			BUTTON button = (BUTTON)i;
			m_buttons[i] = new PopupYesNoButton(gameObject, "Button_" + button);
			if (m_buttons[i].button != null)
			{
				EventDelegate.Set(m_buttons[i].button.onClick, delegate { OnClick(button); });
			}
		}
		style = m_style;
	}

	private void OnClick(BUTTON button)
	{
		if (@delegate != null)
		{
			@delegate(this, button);
		}
	}
}
