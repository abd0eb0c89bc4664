using System;
using UnityEngine;

// Wrapper to enable/disable a simple button collider
[Serializable]
public class ButtonComponent
{
	public UIButton button;
	public bool immutable;
	
	public ButtonComponent()
	{
		button = null;
		immutable = false;
	}
}
