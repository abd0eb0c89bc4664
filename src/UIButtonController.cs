/*
 * Can lock a UIButton into its hover look. The button's default, hover and pressed colors are
 * saved, and STAY_HIGHLIGHTED sets all three to the saved hover color. NORMAL puts the saved
 * colors back. m_propertiesButton records which button the saved colors belong to, so that one set
 * is saved per button. Restore writes only when the colors belong to the current button, and
 * override runs only after a save.
 */
using UnityEngine;

public class UIButtonController {

	public enum BEHAVIOUR
	{
		NORMAL,
		STAY_HIGHLIGHTED,
	}

	UIButton m_button;
	UIButton m_propertiesButton;
	BEHAVIOUR m_behaviour;
	Color m_colorDefault = Color.white;
	Color m_colorHover = Color.white;
	Color m_colorPressed = Color.white;

	//=======================================
	// INIT
	
	public UIButtonController (UIButton paramButton) {
		button = paramButton;
	}
	
	//=======================================
	// PUBLIC ACCESS
	
	public UIButton button {
		set {
			// Before switching to another button, the old button gets its colors back. Then the
			// new button's colors are saved.
			if (m_button != value) {
				RestoreButtonProperties ();
				m_button = value;
				BackupButtonProperties ();
			}
		}
		get {
			return m_button;
		}
	}
	
	public BEHAVIOUR behaviour {
		set {
			if (m_behaviour != value) {
				m_behaviour = value;
				// Switching to NORMAL puts the saved colors back and clears the record of which
				// button they came from. Switching to highlighted saves the colors first, if not
				// already saved, and then overrides them.
				if (m_behaviour == BEHAVIOUR.NORMAL) {
					RestoreButtonProperties ();
				} else {
					BackupButtonProperties ();
					OverrideButtonProperties ();
				}
			}
		}
		get {
			return m_behaviour;
		}
	}
	
	public void StayHighlighted (bool stayHighlighted) {
		behaviour = stayHighlighted ? BEHAVIOUR.STAY_HIGHLIGHTED : BEHAVIOUR.NORMAL;
	}
	
	//=======================================
	// INNER
	
	void BackupButtonProperties () {
		if (m_button == null) {
			return;
		}
		// Skipping a second save keeps the true original colors, not the hover colors put on by an
		// override.
		if (m_propertiesButton == m_button) {
			return;
		}
		m_propertiesButton = m_button;
		m_colorDefault = m_button.defaultColor;
		m_colorHover = m_button.hover;
		m_colorPressed = m_button.pressed;
	}
	
	void RestoreButtonProperties () {
		if (m_button == null) {
			return;
		}
		if (m_propertiesButton != m_button) {
			return;
		}
		m_propertiesButton = null;
		m_button.defaultColor = m_colorDefault;
		m_button.hover = m_colorHover;
		m_button.pressed = m_colorPressed;
	}
	
	void OverrideButtonProperties () {
		if (m_button == null) {
			return;
		}
		if (m_propertiesButton != m_button) {
			return;
		}
		// All three states get the saved hover color, so the button looks hovered at rest, on
		// hover and when pressed.
		m_button.defaultColor = m_colorHover;
		m_button.hover = m_colorHover;
		m_button.pressed = m_colorHover;
	}
}
