using System.Collections.Generic;
using Galnovo;
using UnityEngine;

/*
 * Base of the game's HUDs and popups: a UI page that pushes other menus above itself (PushUI) and
 * pops itself with them (Pop); topUI is the top shown GameUI. Its input can be locked by several
 * owners at once. Buttons set immutable keep their look when disabled (only their collider goes).
 * flags hold EABCUIFlags bits; with blurBackground the main camera is blurred while it shows.
 */
public class GameUI : Galnovo.UI.Page
{
	public EABCUIFlags flags;
	public bool blurBackground;

	private HashSet<object> m_inputLocks = new HashSet<object>();
	private HashSet<UIButton> m_immutables = new HashSet<UIButton>();

	public GameUI topUI
	{
		get { return UIManager.GetTopMenu<GameUI>(); }
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (blurBackground)
			BlurBackground();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Blur blur = blurBackground && Camera.main != null ? Camera.main.GetComponent<Blur>() : null;
		if (blur != null)
			blur.enabled = false;
	}

	public void PushUI(UIGameDesc.Menu menu, bool immediate)
	{
		UIManager.ShowMenu(menu.Val(), true, this);
	}

	public void Pop(bool immediate)
	{
		Close();
	}

	public virtual void Toggle(UIGameDesc.Menu menu)
	{
		GameUI ui = UIManager.GetMenu<GameUI>(menu.Val());
		if (ui != null && UIManager.IsMenuShown(menu.Val()))
			ui.Pop(false);
		else
			PushUI(menu, false);
	}

	public void SetInputEnabled(bool enabled, object owner)
	{
		if (enabled)
			m_inputLocks.Remove(owner);
		else
			m_inputLocks.Add(owner);
	}

	public bool IsInputEnabled()
	{
		return m_inputLocks.Count == 0;
	}

	public void BlurBackground()
	{
		Blur blur = Camera.main != null ? Camera.main.GetComponent<Blur>() : null;
		if (blur != null)
			blur.enabled = true;
	}

	public void SetImmutable(UIButton button, bool immutable)
	{
		if (immutable)
			m_immutables.Add(button);
		else
			m_immutables.Remove(button);
	}

	public void SetEnabled(UIButton button, bool enabled, bool immediate)
	{
		if (button == null)
			return;
		if (!m_immutables.Contains(button))
		{
			button.isEnabled = enabled;
			return;
		}
		Collider collider = button.GetComponent<Collider>();
		if (collider != null)
			collider.enabled = enabled;
		else
			button.enabled = enabled;
	}

	public static void SetActive(Component component, bool active)
	{
		if (component != null)
			NGUITools.SetActive(component.gameObject, active);
	}
}
