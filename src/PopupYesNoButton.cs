/*
 * Wraps one named popup button. The constructor finds the named child under root, the UIButton of
 * the same name inside it, and its "Label" UILabel; Show turns the object on or off.
 */
using UnityEngine;

using Galnovo;
using Galnovo.UI;

public class PopupYesNoButton
	: Page
{
	private
	GameObject			m_obj;
	private
	UIButton			m_uiButton;
	private
	UILabel				m_uiLabel;


	public				PopupYesNoButton(GameObject root, string name)
	{
		m_obj		= WidgetUtility.GetWidget(root, name);
		m_uiButton	= WidgetUtility.GetWidget<UIButton>(m_obj, name);
		m_uiLabel	= WidgetUtility.GetWidget<UILabel>(m_obj, "Label");
	}

	public
	GameObject			obj
	{
		get {
			return m_obj;
		}
	}

	public
	UIButton			button
	{
		get {
			return m_uiButton;
		}
	}

	public
	UILabel				label
	{
		get {
			return m_uiLabel;
		}
	}

	public
	void				Show(bool show)
	{
		if(obj != null) { obj.SetActive(show); }
	}
}
