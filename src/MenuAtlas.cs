/*
 * Wraps one UIAtlas loaded from Resources by name: assigning filename loads a private copy and
 * releases the previous one, and the sprite helpers read size data from whatever copy is loaded.
 * The copy is hidden, unsaved and kept across scene loads, so it lives until a different or empty
 * filename is assigned.
 */
using System;
using UnityEngine;

public class MenuAtlas
{
	private string m_filename;
	private UIAtlas m_atlas;
	public string filename
	{
		get
		{
			return this.m_filename;
		}
		set
		{
			this.Load(value);
		}
	}
	public UIAtlas atlas
	{
		get
		{
			return this.m_atlas;
		}
	}
	public bool isLoaded
	{
		get
		{
			return this.m_atlas != null;
		}
	}
	/// <summary>
	/// Does nothing when the name is unchanged. A failed load still records the name, so assigning
	/// the same name again does not retry. An empty name only unloads.
	/// </summary>
	private void Load(string filename)
	{
		if (this.m_filename != filename)
		{
			this.Unload();
			if (!string.IsNullOrEmpty(filename))
			{
				UIAtlas source = Resources.Load<UIAtlas>(filename);
				if (source != null)
				{
					this.m_atlas = (UIAtlas)UnityEngine.Object.Instantiate(source);
					this.m_atlas.hideFlags = HideFlags.HideAndDontSave;
					UnityEngine.Object.DontDestroyOnLoad(this.m_atlas);
				}
			}
			this.m_filename = filename;
		}
	}
	private void Unload()
	{
		if (this.m_atlas != null)
		{
			UnityEngine.Object.DestroyImmediate(this.m_atlas);
			this.m_atlas = null;
		}
		this.m_filename = null;
	}
	public UISpriteData GetSpriteDatas(string spriteName)
	{
		if (this.m_atlas == null)
		{
			return null;
		}
		if (string.IsNullOrEmpty(spriteName))
		{
			return null;
		}
		return this.m_atlas.GetSprite(spriteName);
	}
	/// <summary>
	/// Returns the padded size when the sprite has padding and the raw size otherwise, or 1x1 when
	/// no sprite is found. Example: a 100x50 sprite with left and right padding of 2 gives 104x50.
	/// </summary>
	public Vector2 GetSpriteSize(string spriteName)
	{
		UISpriteData spriteDatas = this.GetSpriteDatas(spriteName);
		int paddingX = (spriteDatas != null && spriteDatas.hasPadding) ? (spriteDatas.paddingLeft + spriteDatas.paddingRight) : 0;
		int paddingY = (spriteDatas != null && spriteDatas.hasPadding) ? (spriteDatas.paddingTop + spriteDatas.paddingBottom) : 0;
		float width = (spriteDatas != null) ? ((float)(spriteDatas.width + paddingX)) : 1f;
		float height = (spriteDatas != null) ? ((float)(spriteDatas.height + paddingY)) : 1f;
		return new Vector2(width, height);
	}
	public float GetSpriteAspectRatio(string spriteName)
	{
		Vector2 spriteSize = this.GetSpriteSize(spriteName);
		// Width over height, or 1 when the height is zero; the 104x50 sprite gives 2.08.
		float result = (spriteSize.y > 0f) ? (spriteSize.x / spriteSize.y) : 1f;
		return result;
	}
	/// <summary>
	/// Lets a MenuAtlas be passed wherever a UIAtlas is expected; a null MenuAtlas yields null.
	/// </summary>
	public static implicit operator UIAtlas(MenuAtlas menuAtlas)
	{
		return (menuAtlas != null) ? menuAtlas.atlas : null;
	}
}
