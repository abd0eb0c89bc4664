using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provide a list of GUI sprites in a texture atlas that can be played with animations
/// </summary>
public class BrainTextureKeys : MonoBehaviour, UITexturePatternKeys
{
	#region Sprite Flags

	public enum Sprite
	{
		CLUE_MISSING = 0,
	}

	#endregion

	#region Mandatory Overriden Method
	/// <summary>
	/// Get a list of name for each TexturePattern textures
	/// </summary>
	public string[] Keys 
	{
		get
		{
			List<string> keys = new List<string>();

			keys.AddRange(Enum.GetNames(typeof(Sprite)));
			keys.AddRange(Enum.GetNames(typeof(BrainElement.Picture)));

			return keys.ToArray();
		}
	}

    public static int GetTextureIndex(Sprite sprite)
    {
        return (int)sprite;
    }

    public static int GetTextureIndex(BrainElement.Picture picture)
    {
        return Enum.GetValues(typeof(Sprite)).Length + (int)picture;
    }

	#endregion
}
