// Stand-in for NGUI: UILabel, UISprite, UITexture, UIAtlas and UISpriteData keep their text, sprite and texture data.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	[SerializeField] protected string mText = "";
	public int fontSize = 16;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	string m_processedText;

	public string text
	{
		get { return mText; }
		set
		{
			if (mText == value) return;
			mText = value ?? "";
			MarkAsChanged();
		}
	}

	// The text as it is shown (no wrapping is done here).
	public string processedText
	{
		get
		{
			if (m_processedText == null) ProcessText();
			return m_processedText;
		}
	}

	public override void MarkAsChanged()
	{
		// Only the cached text is cleared; NGUI's UILabel also calls the widget's MarkAsChanged so
		// the label is redrawn.
		m_processedText = null;
	}

	public void ProcessText()
	{
		m_processedText = mText;
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	[SerializeField] protected string mSpriteName = "";

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName == value) return;
			mSpriteName = value ?? "";
			MarkAsChanged();
		}
	}

	public bool isValid { get { return GetAtlasSprite() != null; } }

	public UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(mSpriteName) : null; }

	// Takes the size of the sprite in the atlas.
	public void MakePixelPerfect()
	{
		UISpriteData sd = GetAtlasSprite();
		if (sd != null)
			SetDimensions(sd.width + sd.paddingLeft + sd.paddingRight, sd.height + sd.paddingTop + sd.paddingBottom);
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (!string.IsNullOrEmpty(name))
			foreach (UISpriteData sd in spriteList)
				if (sd.name == name) return sd;
		return null;
	}

}

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width;
	public int height;
	public int paddingLeft;
	public int paddingRight;
	public int paddingTop;
	public int paddingBottom;

	public bool hasPadding { get { return (paddingLeft | paddingRight | paddingTop | paddingBottom) != 0; } }
}
