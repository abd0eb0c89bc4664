/*
 * Holds a serialized localization key, turns it into translated text through LocalizationManager
 * and writes that text into an optional NGUI label. Each instance registers with the
 * LocalizationManager singleton if one exists at construction, and unregisters in its finalizer.
 */
using Galnovo;
using System;
using UnityEngine;

[Serializable]
public class Loc
{
	[NonSerialized]
	private UILabel m_label;

	[SerializeField]
	private string m_key = string.Empty;

	[NonSerialized]
	private string m_ref = string.Empty;

	[NonSerialized]
	private string m_txt = string.Empty;

	public UILabel uiLabel
	{
		get
		{
			return this.m_label;
		}
		set
		{
			// A new label gets the current text at once; assigning the same label again does
			// nothing.
			if (this.m_label != value)
			{
				this.m_label = value;
				this.Update();
			}
		}
	}

	public string key
	{
		get
		{
			return this.m_key;
		}
		set
		{
			this.m_key = value;
		}
	}

	public string txt
	{
		get
		{
			// m_ref holds the key string instance that was last translated. The lookup reruns only
			// when key has been set to a different string object, or after Update clears m_ref.
			if (!object.ReferenceEquals(this.m_ref, this.m_key))
			{
				this.m_txt = LocalizationManager.GetTranslationByKey(this.m_ref = this.m_key, this.m_key);
			}
			return this.m_txt;
		}
	}

	public Loc()
	{
		if (Singleton<LocalizationManager>.IsInstanced)
		{
			Singleton<LocalizationManager>.Instance.AddLoc(this);
		}
	}

	public Loc(string key)
	{
		if (Singleton<LocalizationManager>.IsInstanced)
		{
			Singleton<LocalizationManager>.Instance.AddLoc(this);
		}
		this.m_key = key;
	}

	public Loc(string key, UILabel label)
	{
		if (Singleton<LocalizationManager>.IsInstanced)
		{
			Singleton<LocalizationManager>.Instance.AddLoc(this);
		}
		this.m_key = key;
		this.uiLabel = label;
	}

	~Loc()
	{
		if (Singleton<LocalizationManager>.IsInstanced)
		{
			Singleton<LocalizationManager>.Instance.RemoveLoc(this);
		}
	}

	public void Update()
	{
		this.m_ref = string.Empty;
		if (this.m_label != null)
		{
			this.m_label.text = this.txt;
		}
	}

    public static implicit operator string(Loc loc)
    {
        // A null Loc converts to a null string.
        return loc != null ? loc.txt : null;
    }
}
