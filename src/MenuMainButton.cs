/*
 * Wraps a named child widget of a root object, holding its UIButton, its child label named "Label"
 * and a UIButtonController made for that button. The text property reads and writes the label,
 * giving null or doing nothing when there is no label. Show toggles the widget's active state when
 * the object exists.
 */
using UnityEngine;

public class MenuMainButton {

	GameObject m_obj;
	UIButton m_uiButton;
	UILabel m_uiLabel;
	UIButtonController m_controller;

	public MenuMainButton (GameObject root, string name) {
		m_obj = WidgetUtility.GetWidget (root, name);
		m_uiButton = WidgetUtility.GetWidget<UIButton> (m_obj, name);
		m_uiLabel = WidgetUtility.GetWidget<UILabel> (m_obj, "Label");
		m_controller = new UIButtonController (m_uiButton);
	}

	public GameObject obj {
		get {
			return m_obj;
		}
	}

	public UIButton button {
		get {
			return m_uiButton;
		}
	}

	public UILabel label {
		get {
			return m_uiLabel;
		}
	}

	public UIButtonController controller {
		get {
			return m_controller;
		}
	}
	public string text {
		set {
			if (m_uiLabel != null) {
				m_uiLabel.text = value;
			}
		}
		get {
			return m_uiLabel != null ? m_uiLabel.text : null;
		}
	}

	public void Show (bool show) {
		if (m_obj != null) {
			m_obj.SetActive (show);
		}
	}

}
