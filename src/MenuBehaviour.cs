/*
 * Base for menu screens: it gives each menu its own MenuAtlas, overridable hooks for widget
 * caching, localization and back handling, and a blur setter that looks up the scene's
 * centeredBlur again on every call.
 */
using UnityEngine;

public class MenuBehaviour : MonoBehaviour
{
	private centeredBlur mBlur;
	protected bool realOpenning = false;

	private MenuAtlas m_atlas = new MenuAtlas();
	protected void SetBlur(bool lightBlur)
	{
		GetBlur();
		if (mBlur != null)
		{
			mBlur.SetDistRatio(lightBlur);
		}
	}
	protected MenuAtlas atlas
	{
		get
		{
			return this.m_atlas;
		}
	}
	public virtual void CacheWidgetsDependencies()
	{
	}
	public virtual void UpdateLocalizations()
	{
	}
	public virtual bool OnButtonBack()
	{
		return false;
	}
	public virtual void UI_ButtonBack()
	{
		MenuMode.Menus.Back();
	}
	void GetBlur()
	{
		mBlur = GameObject.FindObjectOfType<centeredBlur>();
	}

	protected virtual void OnDisable()
	{
		realOpenning = true;
	}
}
